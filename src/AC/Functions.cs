/// <summary>
/// Declares the shared enumerations and small interfaces that other game and engine code reads or
/// implements; no methods or state live here. The global-namespace enums give explicit numbers to
/// clues, code-entry outcomes, note kinds, phone entries, puzzle flags, tasks, tools and tool
/// outcomes, and most attach display text through System.ComponentModel.Description, which is read
/// by reflection rather than by ToString. Every one of them except eNoteType ends in a TOTAL or NUM
/// member equal to the count of real members, so that value can size arrays or bound loops. The AC
/// namespace enums use implicit numbering from zero in declaration order, and its interfaces only
/// declare the members implementers must supply. Reordering members or changing values changes
/// which integer each name maps to for any code that casts between these enums and int.
/// </summary>
public enum eClue
{
	/// <summary>
	/// The Description string and the identifier are independent: reflection over the attribute
	/// yields the display text, while ToString or Enum.Parse work with the identifier, so renaming
	/// one never changes the other.
	/// </summary>
	[System.ComponentModel.Description("The Soothsayer")]Soothsayer = 0,
	[System.ComponentModel.Description("Art's new lead?")]ArtsNewLead = 1,
	[System.ComponentModel.Description("Debra Sinclair")]DebraSinclair = 2,
	[System.ComponentModel.Description("Jane Doe")]JaneDoe = 3,
	[System.ComponentModel.Description("Benedict Townsend")]BenedictTownsend = 4,
	[System.ComponentModel.Description("Eric Holloway")]EricHolloway = 5,
	[System.ComponentModel.Description("Rose Taylor")]RoseTaylor = 6,
	[System.ComponentModel.Description("Pyre")]Pyre = 7,
	/// <summary>
	/// This member carries StringVariable instead of Description, so a lookup for
	/// DescriptionAttribute on it finds nothing; any text shown for it must come through that other
	/// attribute.
	/// </summary>
	[StringVariable( "CalendarNote" )]CalendarNote = 8,
	[System.ComponentModel.Description("Hannah Verdoux")]HannahVerdoux = 9,
	[System.ComponentModel.Description("Club of Hearts")]ClubOfHearts = 10,
	[System.ComponentModel.Description("Azure Sky Motel")]AzureSkyMotel = 11,
	[System.ComponentModel.Description("Orson Taylor")]JohnTaylor = 12,
	[System.ComponentModel.Description("Scrying Mirrors")]ScryingMirror = 13,
	[System.ComponentModel.Description("King of Kings")]KingOfKings = 14,
	[System.ComponentModel.Description("Rose's Lover")]RosesLover = 15,
	[System.ComponentModel.Description("Rose's Lover — Discharged?")]RosesLoverDischarged = 16,
	[System.ComponentModel.Description("Rockport Royal")]RockportRoyal = 17,
	[System.ComponentModel.Description("\"RW\"")]RW = 18,
	[System.ComponentModel.Description("Tabitha Caldwell")]TabithaCaldwell = 19,
	[System.ComponentModel.Description("\"Faze\"")]Faze = 20,
	[System.ComponentModel.Description("Corey \"Faze\" Finnegan")]CoreyFinnegan = 21,
	[System.ComponentModel.Description("Rachel Wang")]RachelWong = 22,
	[System.ComponentModel.Description("Pyre Dealers")]PyreDealers = 23,
	[System.ComponentModel.Description("Pyre Dealer (Scarred Woman)")]ScarredWoman = 24,
	[System.ComponentModel.Description("Pyre Dealer (Bald Man)")]DealerMan = 25,
	[System.ComponentModel.Description("Scarred Woman — Faith?")]Faith = 26,
	[System.ComponentModel.Description("Faith Cyrene")]FaithCyrene = 27,
	[System.ComponentModel.Description("\"Vic\"")]Vic = 28,
	[System.ComponentModel.Description("Victor Cooper")]VictorCooper = 29,
	[System.ComponentModel.Description("Wiktor Kopernik")]WiktorKopernik = 30,
	[System.ComponentModel.Description("Patient Escape")]Escape = 31,
	[System.ComponentModel.Description("Andrea Hall")]AndreaHall = 32,
	[System.ComponentModel.Description("Scarlet")]Scarlet = 33,
	[System.ComponentModel.Description("Red Floppies")]RedFloppies = 34,
	[System.ComponentModel.Description("Marla Stone")]MarlaStone = 35,
	[System.ComponentModel.Description("JK")]JK = 36,
	[System.ComponentModel.Description("Hard Drive Encryption")]HardDriveEncryption = 37,
	/// <summary>
	/// The sentinel equals the number of real clues: values 0 through 37 give 38. It has no
	/// Description. A new clue should take 38 and move this to 39; otherwise the new value collides
	/// with the sentinel, or falls outside loops and arrays bounded by it.
	/// </summary>
	TOTAL_NUM_CLUES = 38
}

/// <summary>
/// No member has a Description, so any text for these outcomes must be produced elsewhere; values
/// run 0 to 8 with no gaps.
/// </summary>
public enum eCodeResult
{
	ContainsLetters = 0,
	UsesInvalidPrefix = 1,
	UsesIncomingPrefix = 2,
	CorrectPrefixRestInvalid = 3,
	CorrectPrefixValidSuffix = 4,
	IncorrectData = 5,
	FullyCorrect = 6,
	SequenceCorrect = 7,
	WrongSequence = 8,
	/// <summary>
	/// Equals the count of outcomes, 0 through 8, so an array sized by it has one slot per outcome.
	/// </summary>
	NUM_CODE_RESULTS = 9
}

/// <summary>
/// The only enum here with no count member; code needing its size must use Enum.GetValues, which
/// returns three values.
/// </summary>
public enum eNoteType
{
	Contact = 0,
	Clue = 1,
	Task = 2
}

/// <summary>
/// Each Description holds the whole display string, label and number together, so changing what is
/// shown means editing the attribute text itself.
/// </summary>
public enum ePhoneNumber
{
	[System.ComponentModel.Description("Azure Sky Motel 555-693163")]AzureSkyMotel = 0,
	[System.ComponentModel.Description("Orson Taylor 555-851364")]JohnTaylor = 1,
	[System.ComponentModel.Description("Josh Office 555-101012")]JoshuaEverett = 2,
	[System.ComponentModel.Description("Eileen Office 555-206421")]EileenSummers = 3,
	[System.ComponentModel.Description("JK 555-611537")]JK = 4,
	[System.ComponentModel.Description("My Office 555-142062")]RainInvestigations = 5,
	/// <summary>
	/// Counts entries 0 through 5, giving 6.
	/// </summary>
	TOTAL_NUM_NUMBERS = 6
}

/// <summary>
/// Holds a single real member, so a collection sized by TOTAL_PUZZLE_FLAGS has exactly one slot, at
/// index 0.
/// </summary>
public enum ePuzzleFlag
{
	[System.ComponentModel.Description("Flag")]Flag = 0,
	TOTAL_PUZZLE_FLAGS = 1
}

/// <summary>
/// Values follow declaration order from 0 to 66 without gaps, and the Description text is what a
/// player-facing list would show; identifiers and text need not match word for word, so match
/// members by value or identifier, not by their text.
/// </summary>
public enum eTask
{
	[System.ComponentModel.Description("Research the Soothsayer")]VisitLibrary = 0,
	[System.ComponentModel.Description("Get 4th victim articles")]FindJaneDoeMicrofilm = 1,
	[System.ComponentModel.Description("Get 3rd victim articles")]FindDeaconMicrofilm = 2,
	[System.ComponentModel.Description("Get 2nd victim articles")]FindEricMicrofilm = 3,
	[System.ComponentModel.Description("Get 1st victim articles")]FindRoseMicrofilm = 4,
	[System.ComponentModel.Description("Follow up on clues")]LookUpClues = 5,
	[System.ComponentModel.Description("Learn more at the Gazette")]SnoopAtGazette = 6,
	[System.ComponentModel.Description("Find Art's new lead")]FindArtsLead = 7,
	[System.ComponentModel.Description("Turn E against Art")]MakeEHateArt = 8,
	[System.ComponentModel.Description("Talk to Lionel")]LionelPyre = 9,
	[System.ComponentModel.Description("Look up club at office")]LookupClub = 10,
	[System.ComponentModel.Description("Investigate Debra's cabin")]VisitBearCreek = 11,
	[System.ComponentModel.Description("Find a way inside cabin")]FindWayInsideCabin = 12,
	[System.ComponentModel.Description("Deal with Randy's stupid quiz")]DealWithQuiz = 13,
	[System.ComponentModel.Description("Dust shard for prints")]SwipeShard = 14,
	[System.ComponentModel.Description("Investigate Verdant Street")]VisitVerdant = 15,
	[System.ComponentModel.Description("Identify RW")]IdentifyRW = 16,
	[System.ComponentModel.Description("Earn Rachel's trust")]EarnRachelsTrust = 17,
	[System.ComponentModel.Description("Investigate Constance Hill")]VisitConstanceHill = 18,
	[System.ComponentModel.Description("Ask Meadow about mirrors")]SeeMeadow = 19,
	[System.ComponentModel.Description("Realign my fucking chakras")]RealignChakras = 20,
	[System.ComponentModel.Description("Find fire, earth, wind area")]FindChakraSpot = 21,
	[System.ComponentModel.Description("Investigate church")]VisitChurch = 22,
	[System.ComponentModel.Description("Assist with car repair")]HelpFixCar = 23,
	[System.ComponentModel.Description("Discuss case with Lucas")]TradeInfoLucas = 24,
	[System.ComponentModel.Description("Investigate flower shop")]VisitTabbys = 25,
	[System.ComponentModel.Description("Get obsidian mirror")]GetObsidianMirror = 26,
	[System.ComponentModel.Description("Investigate Rose at Engstrom")]VisitEngstroms = 27,
	[System.ComponentModel.Description("Get \"Rockport Royals\"")]GetRockports = 28,
	[System.ComponentModel.Description("Duplicate Royals look")]FixRockportSmell = 29,
	[System.ComponentModel.Description("Duplicate Royals flavor")]FixRockportLook = 30,
	[System.ComponentModel.Description("Talk to Hannah Verdoux")]TalkToHannah = 31,
	[System.ComponentModel.Description("Gain access to poetry club")]GainClubAccess = 32,
	[System.ComponentModel.Description("Realign my chakras AGAIN")]RealignChakra = 33,
	[System.ComponentModel.Description("Find place \"bathed in green\"")]FindGreenSpot = 34,
	[System.ComponentModel.Description("Impress Hannah with poem")]ImpressPoem = 35,
	[System.ComponentModel.Description("Trade info with Lucas")]LucasEvening3 = 36,
	[System.ComponentModel.Description("Talk to Corey Finnegan")]FindCorey = 37,
	[System.ComponentModel.Description("Identify male dealer")]MaleDealer = 38,
	[System.ComponentModel.Description("Identify female dealer")]FemaleDealer = 39,
	[System.ComponentModel.Description("Check on Rachel")]CheckOnRachel = 40,
	[System.ComponentModel.Description("Investigate Onyx Row")]OnyxRoad = 41,
	[System.ComponentModel.Description("Investigate Longhorn PI")]LonghornPI = 42,
	[System.ComponentModel.Description("Arrange meeting with JK")]MeetCode = 43,
	[System.ComponentModel.Description("Decipher pager code")]PagerCode = 44,
	[System.ComponentModel.Description("Meet with JK")]MeetJK = 45,
	[System.ComponentModel.Description("Investigate Andrea Hall")]AndreaKCU = 46,
	[System.ComponentModel.Description("Crack Andrea's PC")]CrackPC = 47,
	[System.ComponentModel.Description("Get second PC")]SecondPC = 48,
	[System.ComponentModel.Description("Connect FlyWire cable")]ConnectComputers = 49,
	[System.ComponentModel.Description("Enable DMA on Andrea's PC")]EnableDMA = 50,
	[System.ComponentModel.Description("Install CD apps on laptop")]InstallApps = 51,
	[System.ComponentModel.Description("Capture password signature")]CapturePW = 52,
	[System.ComponentModel.Description("Decrypt password signature")]DecryptPW = 53,
	[System.ComponentModel.Description("Look for gun at crash site")]GetGun = 54,
	[System.ComponentModel.Description("Retrieve gun from drain")]CollectGun = 55,
	[System.ComponentModel.Description("Get ammo for gun")]GetAmmo = 56,
	[System.ComponentModel.Description("Talk to Chief Ranger")]RangerStation = 57,
	[System.ComponentModel.Description("Track down Ranger Cooper")]TrackDownCooper = 58,
	[System.ComponentModel.Description("Investigate Cooper's cabin")]InvestigateCabin = 59,
	[System.ComponentModel.Description("Investigate Tabby's Garden")]TabbysGarden = 60,
	[System.ComponentModel.Description("Investigate Engstrom's")]EngstromDay6 = 61,
	[System.ComponentModel.Description("Get Mom's Engstrom file")]GetMomsFile = 62,
	[System.ComponentModel.Description("Get Oscar out of the way")]GetRidOfOscar = 63,
	[System.ComponentModel.Description("Investigate Marla Stone")]MarlaStone = 64,
	[System.ComponentModel.Description("Find info on Soothsayer")]InfoSoothsayer = 65,
	[System.ComponentModel.Description("Locate mine hideout")]InvestigateMines = 66,
	/// <summary>
	/// Counts tasks 0 through 66, giving 67; a new task takes 67 and moves this sentinel to 68.
	/// </summary>
	TOTAL_NUM_TASKS = 67
}

/// <summary>
/// Every Description here repeats its identifier exactly, so the attribute text and ToString give
/// the same string for each tool.
/// </summary>
public enum eTool
{
	[System.ComponentModel.Description("HexKeys")]HexKeys = 0,
	[System.ComponentModel.Description("AdjWrench")]AdjWrench = 1,
	[System.ComponentModel.Description("Multimeter")]Multimeter = 2,
	[System.ComponentModel.Description("Mallet")]Mallet = 3,
	[System.ComponentModel.Description("ScrewCrossSmall")]ScrewCrossSmall = 4,
	[System.ComponentModel.Description("ScrewFlatSmall")]ScrewFlatSmall = 5,
	[System.ComponentModel.Description("ScrewCrossBig")]ScrewCrossBig = 6,
	[System.ComponentModel.Description("ScrewFlatBig")]ScrewFlatBig = 7,
	[System.ComponentModel.Description("PliersCroc")]PliersCroc = 8,
	[System.ComponentModel.Description("PliersCut")]PliersCut = 9,
	[System.ComponentModel.Description("PliersGeneric")]PliersGeneric = 10,
	[System.ComponentModel.Description("Wrench8")]Wrench8 = 11,
	[System.ComponentModel.Description("Wrench9")]Wrench9 = 12,
	[System.ComponentModel.Description("Wrench10")]Wrench10 = 13,
	[System.ComponentModel.Description("Wrench11")]Wrench11 = 14,
	[System.ComponentModel.Description("Wrench12")]Wrench12 = 15,
	[System.ComponentModel.Description("Wrench13")]Wrench13 = 16,
	[System.ComponentModel.Description("Rag")]Rag = 17,
	[System.ComponentModel.Description("Tape")]Tape = 18,
	/// <summary>
	/// Counts tools 0 through 18, giving 19.
	/// </summary>
	TOTAL_NUM_TOOLS = 19
}

/// <summary>
/// As with eTool, each Description matches its identifier.
/// </summary>
public enum eToolResult
{
	[System.ComponentModel.Description("Failure")]Failure = 0,
	[System.ComponentModel.Description("Success")]Success = 1,
	[System.ComponentModel.Description("Checkpoint")]Checkpoint = 2,
	[System.ComponentModel.Description("AllDone")]AllDone = 3,
	[System.ComponentModel.Description("WrongNumber")]WrongNumber = 4,
	[System.ComponentModel.Description("NoSelected")]NoSelected = 5,
	/// <summary>
	/// Counts outcomes 0 through 5, giving 6; it is not an outcome itself.
	/// </summary>
	TOTAL_NUM_TOOL_RESULTS = 6
}

namespace AC
{
	/// <summary>
	/// Apart from AnimPlayModeBase and BoolValue, no AC enum sets values, so each member's integer
	/// is its zero-based position; inserting a member mid-list shifts every later value by one.
	/// </summary>
	public enum AC_2DFrameFlipping { None, LeftMirrorsRight, RightMirrorsLeft }
	public enum AC_ButtonClickType { TurnOffMenu, Crossfade, CrossfadeAll, OffsetElementSlot, RunActionList, CustomScript, OffsetJournal, SimulateInput }
	public enum AC_CycleType { Language, CustomScript, Variable }
	public enum AC_Direction { None, Up, Down, Left, Right }
	/// <summary>
	/// Shares member names with ConversationDisplayType but not their order: IconOnly is 0 here and
	/// 1 there, so an int cast between the two swaps IconOnly and TextOnly.
	/// </summary>
	public enum AC_DisplayType { IconOnly, TextOnly, IconAndText }
	public enum AC_GraphicType { Normal, DialoguePortrait, DocumentTexture }
	public enum AC_InputType { AlphaNumeric, NumbericOnly, AllowSpecialCharacters }
	public enum AC_InteractionMethod { ContextSensitive, ChooseInteractionThenHotspot, ChooseHotspotThenInteraction, CustomScript }
	public enum AC_InventoryBoxType { Default, HotspotBased, CustomScript, DisplaySelected, DisplayLastSelected, Container, CollectedDocuments }
	public enum AC_LabelType { Normal, Hotspot, DialogueLine, DialogueSpeaker, GlobalVariable, ActiveSaveProfile, InventoryProperty, DocumentTitle, ComponentVariable, None }
	public enum AC_NavigationMethod { UnityNavigation, meshCollider, PolygonCollider, Custom }
	public enum AC_OnOff { On, Off }
	public enum AC_PathType { Loop, PingPong, ForwardOnly, IsRandom, ReverseOnly }
	/// <summary>
	/// Aligned is 1 here, while in AC_PositionType2 it is 0, so the two enums cannot be converted
	/// through their integer values.
	/// </summary>
	public enum AC_PositionType { Centred, Aligned, Manual, FollowCursor, AppearAtCursorAndFreeze, OnHotspot, AboveSpeakingCharacter, AbovePlayer }
	public enum AC_PositionType2 { Aligned, AbsolutePixels, RelativeToMenuSize }
	public enum AC_SaveListType { Save, Load, Import }
	public enum AC_ShiftInventory { ShiftPrevious, ShiftNext }
	public enum AC_SizeType { Automatic, Manual, AbsolutePixels }
	public enum AC_SliderType { Speech, Music, SFX, CustomScript, FloatVariable, Master }
	public enum AC_TextType { Speech, Hotspot, DialogueOption, InventoryItem, CursorIcon, MenuElement, HotspotPrefix, JournalEntry, InventoryItemProperty, Variable, Character, Document, Custom, Objective }
	public enum AC_TimerType { Conversation, QuickTimeEventProgress, QuickTimeEventRemaining, LoadingProgress }
	public enum AC_ToggleType { Subtitles, CustomScript, Variable }
	public enum ActionCategory { ActionList, Camera, Character, Container, Dialogue, Document, Engine, Hotspot, Input, Inventory, Menu, Moveable, Object, Objective, Player, Save, Scene, Sound, ThirdParty, Variable, Custom }
	public enum ActionListEditorScrollWheel { PansWindow, ZoomsWindow }
	public enum ActionListSource { InScene, AssetFile }
	public enum ActionListType { PauseGameplay, RunInBackground }
	public enum AlignDragMovement { AlignToCamera, AlignToPlane }
	public enum AlignType { YAxisOnly, CopyFullRotation }
	public enum AngleSnapping { None, NinetyDegrees, FortyFiveDegrees }
	public enum AnimLayer { Base, UpperBody, LeftArm, RightArm, Neck, Head, Face, Mouth }
	/// <summary>
	/// PlayCustom is 0 here but 1 in AnimMethodMecanim, and BlendShape is 2 in both; an int cast
	/// between them keeps BlendShape but maps StopCustom onto PlayCustom.
	/// </summary>
	public enum AnimMethod { PlayCustom, StopCustom, BlendShape }
	public enum AnimMethodCharMecanim { ChangeParameterValue, SetStandard, PlayCustom }
	public enum AnimMethodMecanim { ChangeParameterValue, PlayCustom, BlendShape }
	public enum AnimPlayMode { PlayOnce, PlayOnceAndClamp, Loop }
	/// <summary>
	/// Starting at 1 makes PlayOnceAndClamp 1 and Loop 2, the same numbers those names have in
	/// AnimPlayMode, so an int cast from this enum to AnimPlayMode keeps the meaning; the reverse
	/// cast fails only for PlayOnce, which is 0 and has no member here.
	/// </summary>
	public enum AnimPlayModeBase { PlayOnceAndClamp = 1, Loop }
	public enum AnimStandard { Idle, Walk, Run, Talk }
	public enum AnimatedCameraType { PlayWhenActive, SyncWithTargetMovement }
	public enum AnimationEngine { Legacy, Sprites2DToolkit, SpritesUnity, Mecanim, SpritesUnityComplex, Custom }
	public enum AppearType { Manual, MouseOver, DuringConversation, OnInputKey, OnInteraction, OnHotspot, WhenSpeechPlays, DuringGameplay, OnContainer, WhileLoading, DuringCutscene, WhileInventorySelected, ExceptWhenPaused, DuringGameplayAndConversations, OnViewDocument }
	public enum ArrowPromptType { KeyOnly, ClickOnly, KeyAndClick }
	public enum AutoManual { Automatic, Manual }
	public enum BoolCondition { EqualTo, NotEqualTo }
	/// <summary>
	/// Numbers are given explicitly, so default(BoolValue) and an uninitialised field are False
	/// (0), even though True is declared first.
	/// </summary>
	public enum BoolValue { True = 1, False = 0 }
	/// <summary>
	/// The first four members share names and values with CameraRotConstrainType; value 4 is
	/// SideScrolling here and LookAtTarget there, and 5 exists only here.
	/// </summary>
	public enum CameraLocConstrainType { TargetX, TargetZ, TargetAcrossScreen, TargetIntoScreen, SideScrolling, TargetHeight }
	public enum CameraPerspective { TwoD, TwoPointFiveD, ThreeD }
	public enum CameraRotConstrainType { TargetX, TargetZ, TargetAcrossScreen, TargetIntoScreen, LookAtTarget }
	public enum CameraShakeEffect { Translate, Rotate, TranslateAndRotate }
	public enum CameraSplitOrientation { Horizontal, Vertical, Overlay }
	public enum CancelInteractions { CursorLeavesMenuOrHotspot, CursorLeavesMenu, ClickOffMenu, ViaScriptOnly }
	public enum ChangeNavMeshMethod { ChangeNavMesh, ChangeNumberOfHoles }
	public enum ChangeType { Enable, Disable }
	public enum CharDirection { Up, Down, Left, Right, UpLeft, DownLeft, UpRight, DownRight }
	public enum CharFaceType { Body, Head }
	public enum CharState { Idle, Custom, Move, Decelerate }
	public enum CharacterEvasion { None, OnlyStationaryCharacters, AllCharacters }
	public enum CharacterEvasionPoints { Four, Eight, Sixteen }
	public enum CheckVisState { InScene, InCamera }
	public enum ChooseSceneBy { Number, Name }
	public enum ConversationAction { ReturnToConversation, Stop, RunOtherConversation }
	public enum ConversationDisplayType { TextOnly, IconOnly, IconAndText }
	/// <summary>
	/// W comes first, so W is 0 and X, Y, Z are 1 to 3, not 0 to 2.
	/// </summary>
	public enum Coord { W, X, Y, Z }
	public enum CraftingElementType { Ingredients, Output }
	public enum CursorDisplay { Always, OnlyWhenPaused, Never }
	public enum CursorRendering { Software, Hardware }
	public enum CycleUIBasis { Button, Dropdown }
	public enum DebugWindowDisplays { Never, EditorOnly, EditorAndBuild }
	public enum DeleteProfileType { ActiveProfile, SetSlotIndex, SlotIndexFromVariable, SetProfileID }
	public enum DirectMovementType { RelativeToCamera, TankControls }
	public enum DirectTouchScreen { DragBased, CustomInput }
	public enum DisplayActionsInEditor { ArrangedHorizontally, ArrangedVertically }
	public enum DoubleClickMovement { MakesPlayerRun, RequiredToWalk, Disabled }
	public enum DoubleClickingHotspot { MakesPlayerRun, TriggersInteractionInstantly, DoesNothing }
	public enum DragElementType { EntireMenu, SingleElement }
	public enum DragMode { LockToTrack, RotateOnly, MoveAlongPlane }
	public enum DragMovementCalculation { DragVector, CursorPosition }
	public enum DragRotationType { None, Roll, Screw }
	/// <summary>
	/// None is 0 and is therefore the default for an unset field.
	/// </summary>
	public enum DragState { None, Player, Inventory, PreInventory, Menu, ScreenArrows, Moveable, _Camera }
	public enum ElementOrientation { Horizontal, Vertical, Grid }
	public enum Enabled { Enable, Disable, ChangePlayerAction }
	public enum FadeType { fadeIn, fadeOut }
	public enum FileAccessState { Before, After, Fail }
	public enum FilterSpeechLine { Type, Text, Scene, Speaker, Description, ID, All }
	public enum FirstPersonHeadBobMethod { BuiltIn, CustomAnimation, CustomScript }
	public enum FirstPersonTouchScreen { TouchControlsTurningOnly, OneTouchToMoveAndTurn, OneTouchToTurnAndTwoTouchesToMove, CustomInput }
	public enum ForceGameplayCursor { None, KeepLocked, KeepUnlocked }
	public enum GameObjectParameterReferences { ReferencePrefab, ReferenceSceneInstance }
	public enum GameState { Normal, Cutscene, DialogOptions, Paused }
	public enum GameTextSorting { None, ByID, ByDescription }
	public enum GetVarMethod { EnteredValue, GlobalVariable, LocalVariable, ComponentVariable }
	public enum GlobalLocal { Global, Local }
	public enum Hand { Left, Right }
	public enum HeadFacing { None, Hotspot, Manual }
	public enum HighlightState { None, Normal, Flash, Pulse, On }
	public enum HighlightType { Enable, Disable, PulseOnce, PulseContinually }
	public enum HotspotDetection { MouseOver, PlayerVicinity, CustomScript }
	public enum HotspotIcon { Texture, UseIcon }
	public enum HotspotIconDisplay { Never, Always, OnlyWhenHighlighting, OnlyWhenFlashing, ViaScriptOnly }
	public enum HotspotInteraction { Use, Inventory, Dialogue, Note }
	public enum HotspotsInVicinity { NearestOnly, CycleMultiple, ShowAll }
	/// <summary>
	/// Declares what an action list exposes: a name, whether parameters are in use, and the action
	/// and parameter lists; GetInstanceID matches the method on Unity objects, so a
	/// UnityEngine.Object subclass satisfies that member without extra code.
	/// </summary>
	public interface IActionList { string name { get; } bool UsesParametersActual { get; } System.Collections.Generic.List<AC.Action> Actions { get; } System.Collections.Generic.List<AC.ActionParameter> Parameters { get; } int GetInstanceID(); }
	/// <summary>
	/// Ends receives the actions and a skip flag and returns an array of ActionEnd; isRunning has
	/// both accessors, so callers may set it as well as read it.
	/// </summary>
	public interface IMultipleEnds { ActionEnd[] Ends(System.Collections.Generic.List<Action> actions, bool doSkip); bool isRunning { get; set; } }
	/// <summary>
	/// Declares a pair of hooks with no arguments and no return value; nothing here fixes when or
	/// in what order they are called.
	/// </summary>
	public interface ISave { void PreSave(); void PostLoad(); }
	/// <summary>
	/// Parallels ISave with separate methods, so one class can implement both interfaces without
	/// the names clashing.
	/// </summary>
	public interface ISaveOptions { void PreSaveOptions(); void PostLoadOptions(); }
	/// <summary>
	/// Implementers receive the new AC.GameState value, one of Normal, Cutscene, DialogOptions or
	/// Paused.
	/// </summary>
	public interface IStateChange { void OnStateChange(AC.GameState newGameState); }
	/// <summary>
	/// Both methods take an index, so one implementer can expose several strings, each with its own
	/// translation ID.
	/// </summary>
	public interface ITranslatable
	{
		string GetTranslatableString(int index);
		int GetTranslationID(int index);
		/// <summary>
		/// Info is a struct nested in the interface; in a default instance both strings are null,
		/// the three flags are false and Type is AC_TextType.Speech, since that member is 0.
		/// </summary>
		public struct Info { public string Owner; public bool OwnerIsPlayer; public AC.AC_TextType Type; public bool ForceUniqueID; public string TagToMergeIDOn; public bool CanBeLipSynced; }
	}
	public enum InputCheckType { Button, Axis, SingleTapOrClick, DoubleTapOrClick }
	public enum InputMethod { MouseAndKeyboard, KeyboardOrController, TouchScreen }
	/// <summary>
	/// Declaration order fixes EqualTo at 0 and MoreThan at 3, so a default IntCondition means
	/// EqualTo.
	/// </summary>
	public enum IntCondition { EqualTo, NotEqualTo, LessThan, MoreThan }
}
