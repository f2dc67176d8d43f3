// Stand-in for Adventure Creator's GVar, GlobalVariables, LocalVariables, RuntimeVariables and VariablesManager: global and local variables by ID and label, with their change events (AC stand-in; see README).
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
    /** One variable: its type and value. Upload raises OnUploadVariable (its value goes out to whatever listens), Download raises OnDownloadVariable (listeners may set it). */
    [System.Serializable]
    public partial class GVar : ITranslatable
    {
        public string label = "";
        public int id;
        public VariableType type = VariableType.Integer;
        public int val;
        public float floatVal;
        public string textVal = "";
        public Vector3 vector3Val;
        public string[] popUps = new string[0];
        public bool updateLinkOnStart;
        public int textValLineID = -1;
        [System.NonSerialized] public string[] runtimeTranslations;

        public GVar() { }
        public GVar(int id) { this.id = id; label = ""; }

        public GVar(GVar assetVar)
        {
            label = assetVar.label;
            id = assetVar.id;
            type = assetVar.type;
            val = assetVar.val;
            floatVal = assetVar.floatVal;
            textVal = assetVar.textVal;
            vector3Val = assetVar.vector3Val;
            popUps = assetVar.popUps;
            updateLinkOnStart = assetVar.updateLinkOnStart;
            textValLineID = assetVar.textValLineID;
        }

        public int IntegerValue { get { return val; } set { SetValue(value); } }
        public bool BooleanValue { get { return val == 1; } set { SetValue(value ? 1 : 0); } }
        public float FloatValue { get { return floatVal; } set { SetFloatValue(value); } }
        public string TextValue { get { return textVal; } set { SetStringValue(value); } }

        public void SetValue(int newValue)
        {
            int old = val;
            val = newValue;
            if (old != newValue) Changed();
        }

        /** Sets (SetValue), adds (IncreaseByValue) or picks a random value below (SetAsRandom) an integer value. */
        public void SetValue(int newValue, SetVarMethod setVarMethod)
        {
            switch (setVarMethod)
            {
                case SetVarMethod.IncreaseByValue: SetValue(val + newValue); break;
                case SetVarMethod.SetAsRandom: SetValue(Random.Range(0, newValue)); break;
                default: SetValue(newValue); break;
            }
        }

        public void SetFloatValue(float newValue)
        {
            float old = floatVal;
            floatVal = newValue;
            if (old != newValue) Changed();
        }

        public void SetStringValue(string newValue, int lineID = -1)
        {
            string old = textVal;
            textVal = newValue;
            textValLineID = lineID;
            if (old != newValue) Changed();
        }

        void Changed()
        {
            if (KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnVariableChange(this);
            }
        }

        /** Game-added: the value as an object of its type (int, bool, float, string, Vector3). */
        public object GetValue()
        {
            switch (type)
            {
                case VariableType.Boolean: return val == 1;
                case VariableType.Float: return floatVal;
                case VariableType.String: return textVal;
                case VariableType.Vector3: return vector3Val;
                default: return val;
            }
        }

        /** The value as text, in the given language. */
        public string GetValue(int languageNumber)
        {
            switch (type)
            {
                case VariableType.Boolean: return val == 1 ? "True" : "False";
                case VariableType.Float: return floatVal.ToString();
                case VariableType.String:
                    if (languageNumber > 0 && runtimeTranslations != null && languageNumber - 1 < runtimeTranslations.Length && !string.IsNullOrEmpty(runtimeTranslations[languageNumber - 1]))
                    {
                        return runtimeTranslations[languageNumber - 1];
                    }
                    return textVal;
                case VariableType.PopUp: return val >= 0 && val < popUps.Length ? popUps[val] : "";
                case VariableType.Vector3: return "(" + vector3Val.x + ", " + vector3Val.y + ", " + vector3Val.z + ")";
                default: return val.ToString();
            }
        }

        public string GetValueString() { return GetValue(Options.GetLanguage()); }
        public string GetValueString(int languageNumber) { return GetValue(languageNumber); }

        /// <summary>
        /// In this stub Upload and Download ignore the location and variables arguments and raise
        /// their event for every variable whenever an event manager exists. Adventure Creator
        /// raises these events only for variables linked to a custom script, and has no such link
        /// setting here.
        /// </summary>
        public void Upload(VariableLocation location = VariableLocation.Global, Variables variables = null)
        {
            if (KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnUploadVariable(this, variables);
            }
        }

        public void Download(VariableLocation location = VariableLocation.Global, Variables variables = null)
        {
            if (KickStarter.eventManager != null)
            {
                KickStarter.eventManager.Call_OnDownloadVariable(this, variables);
            }
        }

        public void CreateRuntimeTranslations()
        {
            runtimeTranslations = null;
            if (type == VariableType.String && textValLineID >= 0 && KickStarter.runtimeLanguages != null)
            {
                runtimeTranslations = KickStarter.runtimeLanguages.GetTranslations(textValLineID);
            }
        }

        public string GetTranslatableString(int index) { return textVal; }
        public int GetTranslationID(int index) { return textValLineID; }
    }

    /** The global variables: the runtime copies of the VariablesManager's list. */
    public static partial class GlobalVariables
    {
        static List<GVar> vars;

        internal static void Clear() { vars = null; }

        public static List<GVar> GetAllVars()
        {
            if (vars == null)
            {
                vars = new List<GVar>();
            }
            // Runtime copies of the manager's variables (those added to it later join too).
            List<GVar> source = KickStarter.variablesManager.vars;
            if (vars.Count < source.Count)
            {
                foreach (GVar v in source)
                {
                    if (!vars.Exists(x => x.id == v.id)) vars.Add(new GVar(v));
                }
            }
            return vars;
        }

        public static GVar GetVariable(int id, bool synchronise = false)
        {
            GVar v = GetAllVars().Find(x => x.id == id);
            if (v != null && synchronise) v.Download();
            return v;
        }

        public static GVar GetVariable(string label, bool synchronise = false)
        {
            GVar v = GetAllVars().Find(x => x.label == label);
            if (v != null && synchronise) v.Download();
            return v;
        }

        public static int GetIntegerValue(int id, bool synchronise = true) { GVar v = GetVariable(id, synchronise); return v != null ? v.val : 0; }
        public static bool GetBooleanValue(int id, bool synchronise = true) { GVar v = GetVariable(id, synchronise); return v != null && v.val == 1; }
        public static bool GetBooleanValue(string label, bool synchronise = true) { GVar v = GetVariable(label, synchronise); return v != null && v.val == 1; }

        public static void SetIntegerValue(int id, int value, bool synchronise = true) { Set(GetVariable(id), v => v.SetValue(value), synchronise); }
        public static void SetBooleanValue(int id, bool value, bool synchronise = true) { Set(GetVariable(id), v => v.SetValue(value ? 1 : 0), synchronise); }
        public static void SetFloatValue(int id, float value, bool synchronise = true) { Set(GetVariable(id), v => v.SetFloatValue(value), synchronise); }

        static void Set(GVar v, System.Action<GVar> set, bool synchronise)
        {
            if (v == null) return;
            set(v);
            if (synchronise) v.Upload(VariableLocation.Global);
        }
    }

    /** The scene's local variables (a component in the scene, found through KickStarter.localVariables). */
    public partial class LocalVariables : MonoBehaviour, ITranslatable
    {
        public List<GVar> localVars = new List<GVar>();

        static LocalVariables Scene { get { return KickStarter.localVariables; } }

        public static GVar GetVariable(int id, LocalVariables localVariables = null)
        {
            LocalVariables lv = localVariables != null ? localVariables : Scene;
            return lv != null ? lv.localVars.Find(x => x.id == id) : null;
        }

        public static GVar GetVariable(string label, LocalVariables localVariables = null)
        {
            LocalVariables lv = localVariables != null ? localVariables : Scene;
            return lv != null ? lv.localVars.Find(x => x.label == label) : null;
        }

        public static int GetIntegerValue(string label) { GVar v = GetVariable(label); return v != null ? v.val : 0; }
        public static void SetIntegerValue(string label, int value) { GVar v = GetVariable(label); if (v != null) v.SetValue(value); }
        public static void SetStringValue(int id, string value) { GVar v = GetVariable(id); if (v != null) v.SetStringValue(value); }

        public string GetTranslatableString(int index) { return localVars[index].GetTranslatableString(index); }
        public int GetTranslationID(int index) { return localVars[index].GetTranslationID(index); }
    }

    /** A spoken line as the speech log keeps it. */
    public partial struct SpeechLog
    {
        public string fullText;
        public string speakerName;
        public int lineID;
    }

    /** Runtime variable data: the speech log. */
    public partial class RuntimeVariables : MonoBehaviour
    {
        readonly List<SpeechLog> speechLog = new List<SpeechLog>();

        public void AddToSpeechLog(SpeechLog log) { speechLog.Add(log); }
    }

    /** AC's variables asset: the global variables' starting values. */
    public partial class VariablesManager : ScriptableObject
    {
        public List<GVar> vars = new List<GVar>();
    }
}
