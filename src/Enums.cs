/// <summary>
/// These are plain enums shared across the game. Several members carry System.ComponentModel
/// Description attributes, which only code reading them by reflection sees. Three enums include a
/// count member whose value equals the number of members declared before it. ControllerButton lists
/// ten controller inputs with default values 0 to 9.
/// </summary>
public enum ControllerButton { A, B, X, Y, BumperLeft, BumperRight, StickLeft, StickRight, LeftTrigger, RightTrigger };

/// <summary>
/// Values 0 to 2 in declared order, so default(Gender) is HeHim.
/// </summary>
public enum Gender { HeHim, SheHer, TheyThem }

/// <summary>
/// Descriptions hold display text that can differ from the member name, such as "Wood (Outdoors)"
/// for WoodOutdoors. Members count up from 0 in order, so None is 16, not 0, and
/// default(GroundType) is Wood.
/// </summary>
public enum GroundType
{
    [System.ComponentModel.Description("Wood")]            Wood,
    [System.ComponentModel.Description("Wood (Outdoors)")] WoodOutdoors,
    [System.ComponentModel.Description("Carpet")] Carpet,
    [System.ComponentModel.Description("Grass")] Grass,
    [System.ComponentModel.Description("Gravel")] Gravel,
    [System.ComponentModel.Description("Puddle")] Puddle,
    [System.ComponentModel.Description("Wood (Hollow)")] WoodHollow,
    [System.ComponentModel.Description("Forest")] Forest,
    [System.ComponentModel.Description("Concrete")] Concrete,
    [System.ComponentModel.Description("Concrete (Outdoors)")] ConcreteOutdoors,
    [System.ComponentModel.Description("Stone")] Stone,
    [System.ComponentModel.Description("Stone (Outdoors)")] StoneOutdoors,
    [System.ComponentModel.Description("Dirt")] Dirt,
    [System.ComponentModel.Description("Mud")] Mud,
    [System.ComponentModel.Description("Asphalt")] Asphalt,
    [System.ComponentModel.Description("Metal")] Metal,
    [System.ComponentModel.Description("None")] None,
    [System.ComponentModel.Description("Glass")] Glass,
    [System.ComponentModel.Description("HardFloorIndoors")] HardFloorIndoors,
    [System.ComponentModel.Description("MarbleIndoors")] MarbleIndoors,
    [System.ComponentModel.Description("CarpetHardIndoors")] CarpetHardIndoors,
    [System.ComponentModel.Description("BarefootWood")] BarefootWood,
    [System.ComponentModel.Description("FloorGlassShards")] FloorGlassShards,
    /// <summary>
    /// Count is 23, the number of surface members before it, and carries no Description.
    /// </summary>
    Count
}

/// <summary>
/// Without a Flags attribute, AnyTime is an ordinary member with value 2, not DayTime combined with
/// NightTime, which would be 1.
/// </summary>
public enum TimeOfDay { DayTime, NightTime, AnyTime }

/// <summary>
/// Count is 3 because Rainy, Cloudy and Night precede it, and it has no Description; Sunny follows
/// at 4, so a loop from 0 to Count stops before Sunny.
/// </summary>
public enum Weather { [System.ComponentModel.Description("Rainy")] Rainy, [System.ComponentModel.Description("Cloudy")] Cloudy, [System.ComponentModel.Description("Night")] Night, Count, [System.ComponentModel.Description("Sunny")] Sunny }

/// <summary>
/// ASCII is 0 and Hex is 1, so the default is ASCII.
/// </summary>
public enum MemoryFilterMode
{
    ASCII,
    Hex
}

/// <summary>
/// Most descriptions repeat the member name; the seven FinishDay and FinishGame entries add a
/// leading digit from 1 to 7, so ordinal sorting of the strings places them first and in that
/// order.
/// </summary>
public enum eAchievement
{
    [System.ComponentModel.Description("1FinishDay1")] FinishDay1,
    [System.ComponentModel.Description("2FinishDay2")] FinishDay2,
    [System.ComponentModel.Description("3FinishDay3")] FinishDay3,
    [System.ComponentModel.Description("4FinishDay4")] FinishDay4,
    [System.ComponentModel.Description("5FinishDay5")] FinishDay5,
    [System.ComponentModel.Description("6FinishDay6")] FinishDay6,
    [System.ComponentModel.Description("7FinishGame")] FinishGame,
    [System.ComponentModel.Description("CuteAsAButton")] CuteAsAButton,
    [System.ComponentModel.Description("ScissorSister")] ScissorSister,
    [System.ComponentModel.Description("Pacifist")] Pacifist,
    [System.ComponentModel.Description("Frankenstein")] Frankenstein,
    [System.ComponentModel.Description("CatNut")] CatNut,
    [System.ComponentModel.Description("CatPhoto")] CatPhoto,
    [System.ComponentModel.Description("RandyChakra")] RandyChakra,
    [System.ComponentModel.Description("CabinFever")] CabinFever,
    [System.ComponentModel.Description("EnjoyingScenery")] EnjoyingScenery,
    [System.ComponentModel.Description("PetThrice")] PetThrice,
    [System.ComponentModel.Description("FinishPager")] FinishPager,
    [System.ComponentModel.Description("FinishPoem")] FinishPoem,
    [System.ComponentModel.Description("FinishHacking")] FinishHacking,
    [System.ComponentModel.Description("FinishArticles")] FinishArticles,
    [System.ComponentModel.Description("FinishCar")] FinishCar,
    [System.ComponentModel.Description("FinishQuiz")] FinishQuiz,
    [System.ComponentModel.Description("FailQuiz")] FailQuiz,
    [System.ComponentModel.Description("FinishSmokes")] FinishSmokes,
    [System.ComponentModel.Description("BurnPoem")] BurnPoem,
    [System.ComponentModel.Description("Habit")] Habit,
    [System.ComponentModel.Description("Zentastic")] Zentastic,
    [System.ComponentModel.Description("PoemNonConform")] PoemNonConform,
    [System.ComponentModel.Description("PoemHuman")] PoemHuman,
    [System.ComponentModel.Description("PoemStruggle")] PoemStruggle,
    [System.ComponentModel.Description("LockpickKatmobile")] LockpickKatmobile,
    [System.ComponentModel.Description("StealPriestCar")] StealPriestCar,
    [System.ComponentModel.Description("SoothsayerPhonebook")] SoothsayerPhonebook,
    [System.ComponentModel.Description("BibleComputer")] BibleComputer,
    [System.ComponentModel.Description("VisitTomLots")] VisitTomLots,
    [System.ComponentModel.Description("Blasphemous")] Blasphemous,
    [System.ComponentModel.Description("TrafficLights")] TrafficLights,
    [System.ComponentModel.Description("MirrorShard")] MirrorShard,
    [System.ComponentModel.Description("CheckGraffitiTwice")] CheckGraffitiTwice,
    [System.ComponentModel.Description("WrongBullets")] WrongBullets,
    [System.ComponentModel.Description("TeaFlavor")] TeaFlavor,
    [System.ComponentModel.Description("ViewGreener")] ViewGreener,
    [System.ComponentModel.Description("MasterOfLament")] MasterOfLament,
    [System.ComponentModel.Description("MasterOfReason")] MasterOfReason,
    [System.ComponentModel.Description("MasterOfBelief")] MasterOfBelief,
    [System.ComponentModel.Description("DumpsterFire")] DumpsterFire,
    [System.ComponentModel.Description("DiscardPills")] DiscardPills,
    [System.ComponentModel.Description("LighterWhiskey")] LighterWhiskey,
    [System.ComponentModel.Description("AlmostTrueToHerWord")] AlmostTrueToHerWord,
    [System.ComponentModel.Description("DogCase")] DogCase,
    [System.ComponentModel.Description("TomDead")] TomDead,
    [System.ComponentModel.Description("RealDaughter")] RealDaughter,
    [System.ComponentModel.Description("GunOfRevenge")] GunOfRevenge,
    [System.ComponentModel.Description("FlewTheCoop")] FlewTheCoop,
    [System.ComponentModel.Description("TreasureHunter")] TreasureHunter,
    [System.ComponentModel.Description("FridgeMagnet")] FridgeMagnet,
    [System.ComponentModel.Description("MagnetComputer")] MagnetComputer,
    [System.ComponentModel.Description("ChakraInitiate")] ChakraInitiate,
    [System.ComponentModel.Description("EnteredClub")] EnteredClub,
    [System.ComponentModel.Description("Bullseye")] Bullseye,
    [System.ComponentModel.Description("DeadTabby")] DeadTabby,
    [System.ComponentModel.Description("TauntQueen")] TauntQueen,
    [System.ComponentModel.Description("PostZapClarity")] PostZapClarity,
    [System.ComponentModel.Description("DoubleZapRedux")] DoubleZapRedux,
    /// <summary>
    /// ACHIEVEMENT_COUNT is 65, the number of achievements declared above it, and it has no
    /// Description.
    /// </summary>
    ACHIEVEMENT_COUNT
}
