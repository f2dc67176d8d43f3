// Stand-in for Adventure Creator's ActionList, Cutscene, ActionListAsset, RuntimeActionList, ActiveList, ActionListManager, ActionListAssetManager and AdvGame: lists of Actions run over frames (AC stand-in; see README).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
    /**
     * A list of Actions in the scene. Interact runs them as a coroutine: each action gets AssignValues(parameters),
     * then Run; while it says isRunning, the list waits the seconds Run returned (a frame when negative) and runs it again.
     * End then picks the next action (continue, skip to one, stop, or hand over to another list). A PauseGameplay list
     * puts the game into the Cutscene state while it runs.
     */
    public partial class ActionList : MonoBehaviour, IActionList
    {
        public List<Action> actions = new List<Action>();
        public ActionListSource source = ActionListSource.InScene;
        public ActionListAsset assetFile;
        public ActionListType actionListType = ActionListType.PauseGameplay;
        public bool useParameters;
        public List<ActionParameter> parameters = new List<ActionParameter>();
        public bool isSkippable = true;
        public bool unfreezePauseMenus = true;
        public bool runWhilePaused;
        public bool runAsDuplicate;
        public bool isDuplicateCopy;
        public Conversation conversation;
        [System.NonSerialized] public bool isSkipping;

        Coroutine running;
        bool isRunningList;
        internal Action currentAction;
        internal ActionListAsset runningAsset;

        /** The actions it runs: its own, or its asset's when source is AssetFile. */
        public List<Action> Actions { get { return source == ActionListSource.AssetFile && assetFile != null ? assetFile.actions : actions; } }
        public bool UsesParametersActual { get { return source == ActionListSource.AssetFile && assetFile != null ? assetFile.useParameters : useParameters; } }
        public List<ActionParameter> Parameters { get { return source == ActionListSource.AssetFile && assetFile != null ? assetFile.parameters : parameters; } }
        List<ActionParameter> RunParameters { get { return source == ActionListSource.AssetFile && assetFile != null ? assetFile.GetParameters() : (useParameters ? parameters : null); } }

        public virtual void Interact() { Interact(0, true); }

        /// <summary>
        /// The addToSkipQueue argument is ignored in this stub. AC uses it to decide whether the
        /// running list joins its skip queue.
        /// </summary>
        public void Interact(int index, bool addToSkipQueue)
        {
            if (Actions.Count == 0 || index < 0 || index >= Actions.Count)
            {
                return;
            }
            Kill();
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            isSkipping = false;
            foreach (Action a in Actions)
            {
                if (a != null)
                {
                    a.Reset(this);
                }
            }
            KickStarter.actionListManager.AddToList(this, runningAsset);
            KickStarter.stateHandler.SetCorrectState();
            isRunningList = true;
            Coroutine c = StartCoroutine(RunFrom(Actions[index]));
            running = isRunningList ? c : null;
        }

        public void Interact(int parameterID, int value)
        {
            ActionParameter p = GetParameter(parameterID);
            if (p != null) p.SetValue(value);
            Interact();
        }

        IEnumerator RunFrom(Action action)
        {
            int guard = 0;
            while (action != null && guard++ < 100000)
            {
                currentAction = action;
                Action next = null;
                if (action.isEnabled)
                {
                    action.AssignParentList(this);
                    action.AssignValues(RunParameters);
                    action.isRunning = false;
                    float wait = action.Run();
                    if (wait != 0f)
                    {
                        while (action.isRunning)
                        {
                            if (wait < 0f)
                            {
                                yield return null;
                            }
                            else if (runWhilePaused)
                            {
                                yield return new WaitForSecondsRealtime(wait);
                            }
                            else
                            {
                                yield return new WaitForSeconds(wait);
                            }
                            wait = action.Run();
                        }
                    }
                    action.hasRun = true;
                }
                if (!StepOn(action, out next))
                {
                    break;
                }
                action = next;
            }
            currentAction = null;
            running = null;
            isRunningList = false;
            Finish();
        }

        // Finds the step after a run or skipped one (a disabled step passes on to the next in the list): false when the list stops here.
        bool StepOn(Action action, out Action next)
        {
            if (!action.isEnabled)
            {
                int i = Actions.IndexOf(action);
                next = i >= 0 && i + 1 < Actions.Count ? Actions[i + 1] : null;
                return true;
            }
            return FollowEnd(action, action.End(Actions), out next);
        }

        // Resolves an ending: false when the list stops here (after handing over to another list, if set).
        bool FollowEnd(Action action, ActionEnd end, out Action next)
        {
            next = null;
            if (end == null)
            {
                return false;
            }
            switch (end.resultAction)
            {
                case ResultAction.Continue:
                    next = end.GetConnectedAction(action, Actions);
                    return next != null;
                case ResultAction.Skip:
                    next = end.skipActionActual;
                    if ((next == null || !Actions.Contains(next)) && end.skipAction >= 0 && end.skipAction < Actions.Count)
                    {
                        next = Actions[end.skipAction];
                    }
                    return next != null;
                case ResultAction.RunCutscene:
                    if (end.linkedAsset != null)
                    {
                        AdvGame.RunActionListAsset(end.linkedAsset);
                    }
                    else if (end.linkedCutscene != null)
                    {
                        end.linkedCutscene.Interact();
                    }
                    return false;
                default:
                    return false;
            }
        }

        void Finish()
        {
            KickStarter.actionListManager.EndList(this);
            UpdateState();
            if (runningAsset != null && this is RuntimeActionList)
            {
                Destroy(gameObject);
            }
        }

        /** Runs Skip on the current action and on every action that follows it, then ends the list. */
        public virtual void Skip()
        {
            if (!isRunningList || currentAction == null)
            {
                return;
            }
            if (running != null) StopCoroutine(running);
            running = null;
            isRunningList = false;
            SkipFrom(currentAction);
        }

        /** Runs the list by skipping: each action from the index gets Skip instead of Run. */
        public void SkipFrom(int index)
        {
            if (index < 0 || index >= Actions.Count) return;
            Kill();
            foreach (Action a in Actions) if (a != null) a.Reset(this);
            KickStarter.actionListManager.AddToList(this, runningAsset);
            SkipFrom(Actions[index]);
        }

        void SkipFrom(Action action)
        {
            isSkipping = true;
            int guard = 0;
            while (action != null && guard++ < 1000)
            {
                currentAction = action;
                Action next = null;
                if (action.isEnabled)
                {
                    action.AssignParentList(this);
                    action.AssignValues(RunParameters);
                    action.Skip();
                    action.isRunning = false;
                }
                if (!StepOn(action, out next))
                {
                    break;
                }
                action = next;
            }
            currentAction = null;
            isSkipping = false;
            Finish();
        }

        public void Kill()
        {
            if (running != null)
            {
                StopCoroutine(running);
                running = null;
            }
            isRunningList = false;
            if (currentAction != null)
            {
                currentAction.isRunning = false;
                currentAction = null;
            }
            if (KickStarter.actionListManager != null)
            {
                KickStarter.actionListManager.EndList(this);
                UpdateState();
            }
        }

        static void UpdateState()
        {
            if (KickStarter.stateHandler != null) KickStarter.stateHandler.SetCorrectState();
        }

        public bool AreActionsRunning() { return isRunningList; }

        public ActionParameter GetParameter(int id)
        {
            List<ActionParameter> ps = source == ActionListSource.AssetFile && assetFile != null ? assetFile.parameters : parameters;
            return ps != null ? ps.Find(p => p.ID == id) : null;
        }

        void OnDestroy() { Kill(); }
    }

    public partial class Cutscene : ActionList { }

    /** The scene object AC makes to run an ActionListAsset (removed when it ends). */
    public partial class RuntimeActionList : ActionList
    {
        public void DownloadActions(ActionListAsset asset, Conversation conversation, int index, bool doSkip, bool addToSkipQueue, bool dontRun = false)
        {
            runningAsset = asset;
            actions = asset.actions;
            actionListType = asset.actionListType;
            useParameters = asset.useParameters;
            parameters = asset.parameters;
            isSkippable = asset.isSkippable;
            unfreezePauseMenus = asset.unfreezePauseMenus;
            runWhilePaused = asset.runWhilePaused;
            this.conversation = conversation;
            if (dontRun)
            {
                return;
            }
            if (doSkip)
            {
                SkipFrom(index);
            }
            else
            {
                Interact(index, addToSkipQueue);
            }
        }
    }

    /** A list of Actions stored as an asset; running it makes a RuntimeActionList in the scene. */
    public partial class ActionListAsset : ScriptableObject, IActionList
    {
        public List<Action> actions = new List<Action>();
        public bool isSkippable = true;
        public ActionListType actionListType = ActionListType.PauseGameplay;
        public bool unfreezePauseMenus = true;
        public bool runWhilePaused;
        public bool useParameters;
        public List<ActionParameter> parameters = new List<ActionParameter>();
        public bool canRunMultipleInstances;

        public List<Action> Actions { get { return actions; } }
        public bool UsesParametersActual { get { return useParameters; } }
        public List<ActionParameter> Parameters { get { return parameters; } }
        internal List<ActionParameter> GetParameters() { return useParameters ? parameters : null; }

        public RuntimeActionList Interact() { return AdvGame.RunActionListAsset(this); }

        /** Game-added: runs with the string parameter of the given ID set. */
        public RuntimeActionList Interact(int parameterID, string parameterValue)
        {
            ActionParameter p = GetParameter(parameterID);
            if (p != null) p.SetValue(parameterValue);
            return AdvGame.RunActionListAsset(this);
        }

        public void KillAllInstances() { KickStarter.actionListAssetManager.EndAssetList(this); }

        public ActionParameter GetParameter(int id) { return parameters.Find(p => p.ID == id); }
    }

    /** A running list as the managers record it. */
    public partial class ActiveList
    {
        public ActionList actionList;
        public ActionListAsset actionListAsset;

        public ActiveList(ActionList actionList, ActionListAsset asset)
        {
            this.actionList = actionList;
            actionListAsset = asset;
        }

        public bool IsFor(ActionList list) { return list != null && actionList == list; }
        public bool IsFor(ActionListAsset asset) { return asset != null && actionListAsset == asset; }
    }

    /** Keeps the scene lists that are running, and tells whether one blocks gameplay. */
    public partial class ActionListManager : MonoBehaviour
    {
        public List<ActiveList> activeLists = new List<ActiveList>();

        internal void AddToList(ActionList list, ActionListAsset asset)
        {
            if (asset != null)
            {
                KickStarter.actionListAssetManager.AddToList(list, asset);
                return;
            }
            if (!activeLists.Exists(a => a.IsFor(list)))
            {
                activeLists.Add(new ActiveList(list, null));
            }
        }

        public void EndList(ActionList list)
        {
            if (list == null) return;
            if (list.AreActionsRunning())
            {
                list.Kill(); // stops it, then comes back here to drop it from the records
                return;
            }
            if (activeLists.RemoveAll(a => a.actionList == list) == 0)
            {
                KickStarter.actionListAssetManager.Remove(list);
            }
        }

        public bool IsListRunning(ActionList list) { return list != null && activeLists.Exists(a => a.actionList == list); }

        public bool IsGameplayBlocked()
        {
            return Blocking(activeLists) || Blocking(KickStarter.actionListAssetManager.activeLists);
        }

        internal static bool Blocking(List<ActiveList> lists)
        {
            return lists.Exists(a => a.actionList != null && a.actionList.actionListType == ActionListType.PauseGameplay);
        }
    }

    /** Keeps the asset lists that are running. */
    public partial class ActionListAssetManager : MonoBehaviour
    {
        public List<ActiveList> activeLists = new List<ActiveList>();

        internal void AddToList(ActionList list, ActionListAsset asset)
        {
            if (!activeLists.Exists(a => a.actionList == list))
            {
                activeLists.Add(new ActiveList(list, asset));
            }
        }

        internal void Remove(ActionList list) { activeLists.RemoveAll(a => a.actionList == list); }

        public bool IsListRunning(ActionListAsset asset) { return asset != null && activeLists.Exists(a => a.actionListAsset == asset); }

        public void EndAssetList(ActionListAsset asset, Action _action = null, bool forceEndAll = false)
        {
            foreach (ActiveList a in activeLists.FindAll(x => x.actionListAsset == asset))
            {
                if (a.actionList != null) a.actionList.Kill();
            }
            activeLists.RemoveAll(x => x.actionListAsset == asset);
        }
    }

    /** AC's static helpers (running assets, tokens, directions...). */
    public static partial class AdvGame
    {
        public static RuntimeActionList RunActionListAsset(ActionListAsset asset) { return RunActionListAsset(asset, null, 0, false, true); }

        public static RuntimeActionList RunActionListAsset(ActionListAsset asset, int parameterID, int parameterValue)
        {
            if (asset != null && parameterID >= 0)
            {
                ActionParameter p = asset.GetParameter(parameterID);
                if (p != null) p.SetValue(parameterValue);
            }
            return RunActionListAsset(asset, null, 0, false, true);
        }

        public static RuntimeActionList RunActionListAsset(ActionListAsset asset, Conversation endConversation, int i, bool doSkip, bool addToSkipQueue)
        {
            if (asset == null || asset.actions.Count == 0)
            {
                return null;
            }
            if (!asset.canRunMultipleInstances)
            {
                KickStarter.actionListAssetManager.EndAssetList(asset);
            }
            // Asset lists outlive scene changes, as AC's do.
            GameObject go = new GameObject(asset.name);
            Object.DontDestroyOnLoad(go);
            RuntimeActionList list = go.AddComponent<RuntimeActionList>();
            list.DownloadActions(asset, endConversation, i, doSkip, addToSkipQueue);
            return list;
        }

        public static RuntimeActionList SkipActionListAsset(ActionListAsset asset) { return RunActionListAsset(asset, null, 0, true, false); }

        public static References GetReferences() { return References.instance; }

        /** Replaces [var:ID], [localvar:ID], [param:ID] and [compvar:ConstantID:ID] (that object's Variables) tokens with their values. */
        public static string ConvertTokens(string text, int languageNumber, LocalVariables localVariables = null, List<ActionParameter> parameters = null)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0)
            {
                return text;
            }
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\[(var|localvar|param|paramlabel|compvar):(-?\d+)(?::(\d+))?\]", m =>
            {
                int id = int.Parse(m.Groups[2].Value);
                switch (m.Groups[1].Value)
                {
                    case "var":
                        GVar g = GlobalVariables.GetVariable(id);
                        return g != null ? g.GetValue(languageNumber) : m.Value;
                    case "localvar":
                        GVar l = LocalVariables.GetVariable(id, localVariables);
                        return l != null ? l.GetValue(languageNumber) : m.Value;
                    case "compvar":
                        Variables c = ConstantID.GetComponent<Variables>(id);
                        GVar v = c != null && m.Groups[3].Success ? c.GetVariable(int.Parse(m.Groups[3].Value)) : null;
                        return v != null ? v.GetValue(languageNumber) : m.Value;
                    default:
                        ActionParameter p = parameters != null ? parameters.Find(x => x.ID == id) : null;
                        return p == null ? m.Value : m.Groups[1].Value == "paramlabel" ? p.label : p.GetValueAsString();
                }
            });
            return text;
        }

        /** The screen direction from one world point to another, as a unit vector in the XY plane. */
        public static Vector2 GetScreenDirection(Vector3 originWorldPosition, Vector3 targetWorldPosition)
        {
            // This stub uses the world x and y difference as it stands, with no camera projection.
            // AC compares the two points' positions on screen. A difference of (3, 4) gives (0.6,
            // 0.8), and equal x and y give zero.
            Vector2 d = new Vector2(targetWorldPosition.x - originWorldPosition.x, targetWorldPosition.y - originWorldPosition.y);
            return d.sqrMagnitude > 0f ? d.normalized : Vector2.zero;
        }
    }

    /** The asset references AdvGame.GetReferences gives (the managers). */
    public partial class References
    {
        /// <summary>
        /// Each read makes a new object that forwards to KickStarter. In AC, GetReferences returns
        /// the References asset loaded from Resources.
        /// </summary>
        internal static References instance { get { return new References(); } }

        public SpeechManager speechManager { get { return KickStarter.speechManager; } }
    }
}
