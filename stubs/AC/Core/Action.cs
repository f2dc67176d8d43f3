// Stand-in for Adventure Creator's Action, ActionCheck, ActionCheckMultiple and ActionParameter: the base of every step an ActionList runs (AC stand-in; see README).
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
    [System.Serializable]
    public partial class Action : ScriptableObject
    {
        public bool isDisplayed;
        public bool isEnabled = true;
        public bool isRunning;
        public bool hasRun;
        public int numSockets = 1;
        /** Where flow goes when no ending is set (endings[0] wins when present). */
        public ResultAction endAction = ResultAction.Continue;
        public int skipAction = -1;
        public Action skipActionActual;
        public Cutscene linkedCutscene;
        public ActionListAsset linkedAsset;
        public List<ActionEnd> endings = new List<ActionEnd>();
        [System.NonSerialized] public ActionList parentList;
        protected float defaultPauseTime = 0.1f;

        public virtual ActionCategory category { get { return ActionCategory.Custom; } }
        public virtual bool isUseable { get { return true; } }
        public virtual void OnCreation() { }
        public virtual string title { get { return GetType().Name; } }
        public virtual string description { get { return ""; } }

        public virtual void AssignParentList(ActionList actionList) { parentList = actionList; }
        public virtual void Reset(ActionList actionList) { isRunning = false; }
        public virtual void AssignValues(List<ActionParameter> parameters) { AssignValues(); AssignGameValues(parameters); }
        partial void AssignGameValues(List<ActionParameter> parameters);
        public virtual void AssignValues() { }
        public virtual float Run() { isRunning = false; return 0f; }
        public virtual void Skip() { Run(); }

        public virtual ActionEnd End(List<Action> actions)
        {
            if (endings.Count > 0)
            {
                return endings[0];
            }
            return new ActionEnd { resultAction = endAction, skipAction = skipAction, skipActionActual = skipActionActual, linkedCutscene = linkedCutscene, linkedAsset = linkedAsset };
        }

        public virtual IEnumerable<ActionEnd> GetAllOutputs(List<Action> actions)
        {
            if (endings.Count > 0)
            {
                return new List<ActionEnd>(endings);
            }
            return new List<ActionEnd> { End(actions) };
        }

        /** Game-added: runs a WaitInAction. True means "pause": the caller returns w.Time and is run again after it; the next call finishes the wait. */
        public bool PlayWait(WaitInAction w)
        {
            if (!w.PlayedWait)
            {
                w.Start();
                isRunning = true;
                return true;
            }
            if (w.JustFinished)
            {
                w.Complete();
                isRunning = false;
            }
            return false;
        }

        protected ActionEnd GenerateStopActionEnd() { return new ActionEnd { resultAction = ResultAction.Stop }; }

        protected void Log(string message, Object context = null) { ACDebug.Log((parentList != null ? parentList.name + ": " : "") + message, context); }

        // ---- parameter helpers ----

        public static ActionParameter GetParameterWithID(List<ActionParameter> parameters, int id)
        {
            if (parameters == null || id < 0)
            {
                return null;
            }
            return parameters.Find(p => p.ID == id);
        }

        protected string AssignString(List<ActionParameter> parameters, int parameterID, string field)
        {
            ActionParameter p = GetParameterWithID(parameters, parameterID);
            return p != null && p.parameterType == ParameterType.String ? p.stringValue : field;
        }

        protected int AssignLineID(List<ActionParameter> parameters, int parameterID, int field)
        {
            ActionParameter p = GetParameterWithID(parameters, parameterID);
            return p != null && p.parameterType == ParameterType.String ? p.stringLineID : field;
        }

        protected float AssignFloat(List<ActionParameter> parameters, int parameterID, float field)
        {
            ActionParameter p = GetParameterWithID(parameters, parameterID);
            if (p == null) return field;
            if (p.parameterType == ParameterType.Float) return p.floatValue;
            if (p.parameterType == ParameterType.Integer) return p.intValue;
            return field;
        }

        protected int AssignInvItemID(List<ActionParameter> parameters, int parameterID, int field)
        {
            ActionParameter p = GetParameterWithID(parameters, parameterID);
            return p != null && p.parameterType == ParameterType.InventoryItem ? p.intValue : field;
        }

        protected GVar AssignVariable(List<ActionParameter> parameters, int parameterID, GVar field)
        {
            ActionParameter p = GetParameterWithID(parameters, parameterID);
            if (p == null) return field;
            if (p.parameterType == ParameterType.GlobalVariable) return GlobalVariables.GetVariable(p.intValue);
            if (p.parameterType == ParameterType.LocalVariable) return LocalVariables.GetVariable(p.intValue);
            if (p.parameterType == ParameterType.ComponentVariable && p.variables != null) return p.variables.GetVariable(p.intValue);
            return field;
        }

        protected GameObject AssignGameObject(List<ActionParameter> parameters, int parameterID, int constantID, GameObject field)
        {
            return AssignGameObjectStatic(parameters, parameterID, constantID, field);
        }

        public static GameObject AssignGameObjectStatic(List<ActionParameter> parameters, int parameterID, int constantID, GameObject field)
        {
            ActionParameter p = GetParameterWithID(parameters, parameterID);
            if (p != null && p.parameterType == ParameterType.GameObject)
            {
                if (p.gameObject != null) return p.gameObject;
                if (p.intValue != 0) return ConstantID.GetGameObject(p.intValue);
                return null;
            }
            if (constantID != 0)
            {
                GameObject found = ConstantID.GetGameObject(constantID);
                if (found != null) return found;
            }
            return field;
        }

        protected T AssignObject<T>(List<ActionParameter> parameters, int parameterID, T field) where T : Object
        {
            return AssignObjectStatic(parameters, parameterID, field);
        }

        public static T AssignObjectStatic<T>(List<ActionParameter> parameters, int parameterID, T field) where T : Object
        {
            ActionParameter p = GetParameterWithID(parameters, parameterID);
            if (p != null && (p.parameterType == ParameterType.UnityObject || p.parameterType == ParameterType.GameObject))
            {
                if (p.objectValue is T t) return t;
                if (p.gameObject != null && typeof(Component).IsAssignableFrom(typeof(T))) return p.gameObject.GetComponent(typeof(T)) as T;
                return null;
            }
            return field;
        }

        protected T AssignComponent<T>(List<ActionParameter> parameters, int parameterID, int constantID, T field, bool doLog = true, bool objectCanBeSelf = false) where T : Component
        {
            T found = AssignComponentStatic(parameters, parameterID, constantID, field, doLog);
            if (found == null && objectCanBeSelf && parentList != null) found = parentList.GetComponent<T>();
            return found;
        }

        protected T AssignComponent<T>(int constantID, T field) where T : Component
        {
            return AssignComponentStatic(null, -1, constantID, field, true);
        }

        public static T AssignComponentStatic<T>(List<ActionParameter> parameters, int parameterID, int constantID, T field, bool doLog = true) where T : Component
        {
            ActionParameter p = GetParameterWithID(parameters, parameterID);
            if (p != null && p.parameterType == ParameterType.GameObject)
            {
                if (p.gameObject != null) return p.gameObject.GetComponent<T>();
                if (p.intValue != 0) return ConstantID.GetComponent<T>(p.intValue);
                return null;
            }
            if (constantID != 0)
            {
                T found = ConstantID.GetComponent<T>(constantID);
                if (found != null) return found;
            }
            return field;
        }
    }

    /** An Action with two outcomes: CheckCondition true takes endings[0] (default continue), false endings[1] (default stop). */
    [System.Serializable]
    public partial class ActionCheck : Action
    {
        public ActionCheck() { numSockets = 2; }

        public virtual bool CheckCondition() { return false; }

        public override ActionEnd End(List<Action> actions)
        {
            return ProcessResult(CheckCondition(), actions);
        }

        protected ActionEnd ProcessResult(bool result, List<Action> actions)
        {
            int i = result ? 0 : 1;
            if (endings.Count > i)
            {
                return endings[i];
            }
            return new ActionEnd { resultAction = result ? ResultAction.Continue : ResultAction.Stop };
        }
    }

    /** An Action with numSockets outcomes, chosen by End through ProcessResult(i); endings[i] is the chosen socket's link (stop when unset). */
    [System.Serializable]
    public partial class ActionCheckMultiple : Action
    {
        public ActionCheckMultiple() { numSockets = 2; }

        public override ActionEnd End(List<Action> actions)
        {
            return ProcessResult(0, actions);
        }

        protected ActionEnd ProcessResult(int i, List<Action> actions)
        {
            if (i >= 0 && i < endings.Count)
            {
                return endings[i];
            }
            return GenerateStopActionEnd();
        }
    }

    /** A value handed to an ActionList's actions, found by ID. */
    [System.Serializable]
    public partial class ActionParameter
    {
        public string label = "";
        public int ID;
        public ParameterType parameterType = ParameterType.GameObject;
        public int intValue = -1;
        public float floatValue;
        public string stringValue = "";
        public int stringLineID = -1;
        public bool shouldTranslate;
        public GameObject gameObject;
        public Object objectValue;
        public Vector3 vector3Value;
        public Variables variables;
        public string description = "";

        public ActionParameter(int id) { ID = id; label = "Parameter " + id; }

        public ActionParameter(ActionParameter source, bool alsoCopyValues)
        {
            label = source.label;
            ID = source.ID;
            parameterType = source.parameterType;
            description = source.description;
            if (alsoCopyValues)
            {
                CopyValues(source);
            }
        }

        public void CopyValues(ActionParameter source)
        {
            intValue = source.intValue;
            floatValue = source.floatValue;
            stringValue = source.stringValue;
            stringLineID = source.stringLineID;
            shouldTranslate = source.shouldTranslate;
            gameObject = source.gameObject;
            objectValue = source.objectValue;
            vector3Value = source.vector3Value;
            variables = source.variables;
        }

        public void SetValue(int value) { intValue = value; }
        public void SetValue(string value) { stringValue = value; }
        public void SetValue(Object value) { objectValue = value; gameObject = value as GameObject; }
        public void SetValue(GameObject value) { gameObject = value; objectValue = value; }

        /** Game-added: sets the value that matches the given object's type. */
        public void SetValue(object value)
        {
            switch (value)
            {
                case null: gameObject = null; objectValue = null; break;
                case int i: intValue = i; break;
                case bool b: intValue = b ? 1 : 0; break;
                case float f: floatValue = f; break;
                case double d: floatValue = (float)d; break;
                case string s: stringValue = s; break;
                case Vector3 v: vector3Value = v; break;
                case GameObject g: SetValue(g); break;
                case Object o: SetValue(o); break;
                default: stringValue = value.ToString(); break;
            }
        }

        public bool IsIntegerBased()
        {
            return parameterType == ParameterType.Integer || parameterType == ParameterType.Boolean || parameterType == ParameterType.InventoryItem || parameterType == ParameterType.GlobalVariable || parameterType == ParameterType.LocalVariable;
        }

        public string GetValueAsString()
        {
            switch (parameterType)
            {
                case ParameterType.String: return stringValue;
                case ParameterType.Float: return floatValue.ToString();
                case ParameterType.Boolean: return (intValue == 1).ToString();
                case ParameterType.Vector3: return vector3Value.ToString();
                case ParameterType.GameObject: return gameObject != null ? gameObject.name : "";
                case ParameterType.UnityObject: return objectValue != null ? objectValue.name : "";
                default: return intValue.ToString();
            }
        }
    }
}
