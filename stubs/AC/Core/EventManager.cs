// Stand-in for Adventure Creator's EventManager: the events the game subscribes to, each raised by its Call_ method (AC stand-in; see README).
using UnityEngine;

namespace AC
{
    public partial class EventManager : MonoBehaviour
    {
        public delegate void Delegate_NoParameters();
        public delegate void Delegate_Generic();
        public delegate bool Delegate_Bool();
        public delegate void Delegate_Int(int value);
        public delegate void Delegate_SaveFile(SaveFile saveFile);
        public delegate void Delegate_SaveID(int saveID, string message);
        public delegate void Delegate_GameState(GameState gameState);
        public delegate void Delegate_Variable(GVar variable);
        public delegate void Delegate_VariableLink(GVar variable, Variables variables);
        public delegate void Delegate_OnMenuTurn(Menu menu, bool isInstant);
        public delegate void Delegate_OnMenu(Menu menu);
        public delegate void Delegate_OnMenuElementClick(Menu menu, MenuElement element, int slot, int buttonPressed);
        public delegate void Delegate_OnMouseOverMenu(Menu menu, MenuElement element, int slot);
        public delegate void Delegate_OnMenuElementShift(MenuElement element, AC_ShiftInventory shiftType);
        public delegate void Delegate_StartSpeech(Speech speech, Char speakingCharacter, string speechText, int lineID);
        public delegate void Delegate_Character(Char character);
        public delegate void Delegate_CharacterPath(Char character, Paths path);
        public delegate void Delegate_Inventory(InvItem invItem);
        public delegate void Delegate_InventoryCount(InvItem invItem, int count);
        public delegate void Delegate_OnRunTrigger(AC_Trigger trigger, GameObject collidingObject);
        public delegate void Delegate_NavMesh(NavigationMesh navMesh);

        /// <summary>
        /// In this stub these events are instance members, so listeners must subscribe on a
        /// particular EventManager object. In AC the events are static and are subscribed to
        /// through the EventManager class itself.
        /// </summary>
        public event Delegate_NoParameters OnStartScene, OnBeforeChangeScene, OnDeleteSave, OnSFXVolumeChanged;
        public event Delegate_Generic OnFinishLoading;
        public event Delegate_SaveFile OnBeforeLoading, OnFinishSaving, OnBeforeSaving;
        public event Delegate_SaveID OnFailLoading, OnFailSaving;
        public event Delegate_Int OnChangeLanguage, OnNavigationOrderChanged;
        public event Delegate_GameState OnEnterGameState, OnExitGameState;
        public event Delegate_Variable OnVariableChange;
        public event Delegate_VariableLink OnUploadVariable, OnDownloadVariable;
        public event Delegate_OnMenuTurn OnMenuTurnOn, OnMenuTurnOff;
        public event Delegate_OnMenu OnMenuForceOff;
        public event Delegate_OnMenuElementClick OnMenuElementClick;
        public event Delegate_OnMouseOverMenu OnMouseOverMenu;
        public event Delegate_OnMenuElementShift OnMenuElementShift;
        public event Delegate_Bool OnSelectMenuElement;
        public event Delegate_StartSpeech OnStartSpeech;
        public event Delegate_Character OnStopSpeech, OnPlayerStartControllerMove, OnPlayerStopControllerMove;
        public event Delegate_CharacterPath OnCharacterSetPath, OnCharacterEndPath;
        public event Delegate_Inventory OnInventorySelect, OnInventoryDeselect;
        public event Delegate_InventoryCount OnInventoryAdd, OnInventoryRemove;
        public event Delegate_OnRunTrigger OnRunTrigger;
        public event Delegate_NavMesh OnNavMeshHolesChanged;

        public void Call_OnStartScene() { OnStartScene?.Invoke(); }
        public void Call_OnDeleteSave() { OnDeleteSave?.Invoke(); }
        public void Call_OnSFXVolumeChanged() { OnSFXVolumeChanged?.Invoke(); }
        public void Call_OnFinishLoading() { OnFinishLoading?.Invoke(); }
        public void Call_OnBeforeLoading(SaveFile saveFile) { OnBeforeLoading?.Invoke(saveFile); }
        public void Call_OnBeforeSaving(SaveFile saveFile) { OnBeforeSaving?.Invoke(saveFile); }
        public void Call_OnFinishSaving(SaveFile saveFile) { OnFinishSaving?.Invoke(saveFile); }
        public void Call_OnFailLoading(int saveID, string message) { OnFailLoading?.Invoke(saveID, message); }
        public void Call_OnFailSaving(int saveID, string message) { OnFailSaving?.Invoke(saveID, message); }
        public void Call_OnChangeLanguage(int language) { OnChangeLanguage?.Invoke(language); }
        public void Call_OnNavigationOrderChanged(int order) { OnNavigationOrderChanged?.Invoke(order); }
        public void Call_OnEnterGameState(GameState state) { OnEnterGameState?.Invoke(state); }
        public void Call_OnExitGameState(GameState state) { OnExitGameState?.Invoke(state); }
        public void Call_OnVariableChange(GVar variable) { OnVariableChange?.Invoke(variable); }
        public void Call_OnUploadVariable(GVar variable, Variables variables) { OnUploadVariable?.Invoke(variable, variables); }
        public void Call_OnDownloadVariable(GVar variable, Variables variables) { OnDownloadVariable?.Invoke(variable, variables); }
        public void Call_OnMenuTurnOn(Menu menu, bool isInstant) { OnMenuTurnOn?.Invoke(menu, isInstant); }
        public void Call_OnMenuTurnOff(Menu menu, bool isInstant) { OnMenuTurnOff?.Invoke(menu, isInstant); }
        public void Call_OnMenuForceOff(Menu menu) { OnMenuForceOff?.Invoke(menu); }
        public void Call_OnMenuElementClick(Menu menu, MenuElement element, int slot, int buttonPressed) { OnMenuElementClick?.Invoke(menu, element, slot, buttonPressed); }
        public void Call_OnMenuElementShift(MenuElement element, AC_ShiftInventory shiftType) { OnMenuElementShift?.Invoke(element, shiftType); }

        // True if any listener handled the selection (each listener is asked in turn).
        public bool Call_OnSelectMenuElement()
        {
            bool handled = false;
            if (OnSelectMenuElement != null)
            {
                foreach (Delegate_Bool d in OnSelectMenuElement.GetInvocationList())
                {
                    handled |= d();
                }
            }
            return handled;
        }

        public void Call_OnStartSpeech(Speech speech, Char speakingCharacter, string speechText, int lineID) { OnStartSpeech?.Invoke(speech, speakingCharacter, speechText, lineID); }
        public void Call_OnStopSpeech(Char speakingCharacter) { OnStopSpeech?.Invoke(speakingCharacter); }
        public void Call_OnBeforeChangeScene() { OnBeforeChangeScene?.Invoke(); }
        public void Call_OnCharacterSetPath(Char character, Paths path) { OnCharacterSetPath?.Invoke(character, path); }
        public void Call_OnCharacterEndPath(Char character, Paths path) { OnCharacterEndPath?.Invoke(character, path); }
        public void Call_OnPlayerStartControllerMove(Char player) { OnPlayerStartControllerMove?.Invoke(player); }
        public void Call_OnPlayerStopControllerMove(Char player) { OnPlayerStopControllerMove?.Invoke(player); }
        public void Call_OnInventorySelect(InvItem invItem) { OnInventorySelect?.Invoke(invItem); }
        public void Call_OnInventoryDeselect(InvItem invItem) { OnInventoryDeselect?.Invoke(invItem); }
        public void Call_OnInventoryAdd(InvItem invItem, int count) { OnInventoryAdd?.Invoke(invItem, count); }
        public void Call_OnInventoryRemove(InvItem invItem, int count) { OnInventoryRemove?.Invoke(invItem, count); }
        public void Call_OnRunTrigger(AC_Trigger trigger, GameObject collidingObject) { OnRunTrigger?.Invoke(trigger, collidingObject); }
        public void Call_OnNavMeshHolesChanged(NavigationMesh navMesh) { OnNavMeshHolesChanged?.Invoke(navMesh); }
    }
}
