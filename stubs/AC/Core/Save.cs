// Stand-in for Adventure Creator's save system: SaveSystem, SaveFile, iSaveFileHandler, ConstantID, ConstantIDManager, Remember and Serializer (AC stand-in; see README).
// A save is one JSON text: the global variables, then each Remember component's SaveData() under its constant ID. The installed iSaveFileHandler stores it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

namespace AC
{
    /** What a save handler does (the game's SaveFileHandler_FurySdk implements it). */
    public partial interface iSaveFileHandler
    {
        string GetDefaultSaveLabel(int saveID);
        void DeleteAll(int profileID);
        bool Delete(SaveFile saveFile);
        void SaveRaw(string fullFilename, string dataToSave);
        void LoadRaw(string fullFilename, Func<string, int> onLoad);
        void Save(SaveFile saveFile, string dataToSave);
        void Load(SaveFile saveFile, bool doLog);
        void Import(SaveFile saveFile, bool doLog);
        Task<List<SaveFile>> GatherSaveFiles(int profileID);
        List<SaveFile> GatherImportFiles(int profileID, int boolID, string separateProjectName, string separateFilePrefix);
        void SaveScreenshot(SaveFile saveFile);
    }

    /** One save slot as the handler lists it. */
    public partial class SaveFile
    {
        public int saveID;
        public int profileID;
        public string label;
        public string fileName;
        public bool isAutoSave;
        public Texture2D screenShot;
        public string screenshotFilename;
        public int updatedTime;
        /** Game-added: the save came from a version that can't be loaded. */
        public bool incompatibleVersion;
        /** Game-added: when it was saved. */
        public DateTime dateTime;
        /** Game-added: the in-game day it was saved on. */
        public int inGameDay;

        public SaveFile(int saveID, int profileID, string label, string fileName, bool isAutoSave, Texture2D screenShot, string screenshotFilename = "", int updatedTime = 0)
        {
            this.saveID = saveID;
            this.profileID = profileID;
            this.label = label;
            this.fileName = fileName;
            this.isAutoSave = isAutoSave;
            this.screenShot = screenShot;
            this.screenshotFilename = screenshotFilename;
            this.updatedTime = updatedTime;
        }

        /** Game-added: a save file known by its screenshot's file name. */
        public SaveFile(int saveID, int profileID, string label, string fileName, bool isAutoSave, string screenshotFilename, int updatedTime = 0) : this(saveID, profileID, label, fileName, isAutoSave, (Texture2D)null, screenshotFilename, updatedTime) { }
    }

    /** The text that one save holds. */
    [Serializable]
    public partial class SaveData
    {
        public string version = "1";
        public string label = "";
        public long dateTimeTicks;
        public int inGameDay;
        public string sceneName = "";
        public List<SaveVar> globals = new List<SaveVar>();
        public List<SaveRemember> remembers = new List<SaveRemember>();
    }

    [Serializable]
    public partial class SaveVar
    {
        public int id;
        public int val;
        public float floatVal;
        public string textVal;
    }

    [Serializable]
    public partial class SaveRemember
    {
        public int id;
        public string type;
        public string data;
    }

    /**
     * Saves and loads games through the installed iSaveFileHandler. SaveGame gathers the global variables and each
     * Remember's SaveData() by constant ID; LoadGame gives them back (LoadData) and raises the load events.
     */
    public partial class SaveSystem : MonoBehaviour
    {
        static iSaveFileHandler saveFileHandler;
        public static iSaveFileHandler SaveFileHandler { get { return saveFileHandler; } set { saveFileHandler = value; } }

        public LoadingGame loadingGame = LoadingGame.No;
        public List<SaveFile> foundSaveFiles = new List<SaveFile>();
        public bool IsGatheringSaveFiles { get; private set; }
        public static bool HasLoadedSaveFiles { get; private set; }
        public static bool HasLoadedVariables { get; private set; }

        static SaveSystem() { Engine.Resetting += () => { saveFileHandler = null; HasLoadedSaveFiles = false; HasLoadedVariables = false; }; }

        public string GetSaveExtension() { return ".save"; }

        public string GenerateSaveSuffix(int saveID, int profileID = -1)
        {
            return (profileID > 0 ? "_" + profileID : "") + "_" + saveID;
        }

        public async Task GatherSaveFiles()
        {
            if (saveFileHandler == null)
            {
                foundSaveFiles = new List<SaveFile>();
                HasLoadedSaveFiles = true;
                return;
            }
            IsGatheringSaveFiles = true;
            try
            {
                List<SaveFile> files = await saveFileHandler.GatherSaveFiles(Options.GetActiveProfileID());
                foundSaveFiles = files != null ? files.OrderBy(f => f.saveID).ToList() : new List<SaveFile>();
            }
            finally
            {
                IsGatheringSaveFiles = false;
                HasLoadedSaveFiles = true;
            }
        }

        public int GetNumSaves() { return foundSaveFiles.Count; }

        SaveFile Find(int saveID) { return KickStarter.saveSystem.foundSaveFiles.Find(f => f.saveID == saveID); }

        public static bool DoesSaveExist(int saveID) { return KickStarter.saveSystem.Find(saveID) != null; }
        public static string GetSaveSlotLabel(int saveID) { SaveFile f = KickStarter.saveSystem.Find(saveID); return f != null ? f.label : (saveFileHandler != null ? saveFileHandler.GetDefaultSaveLabel(saveID) : ""); }
        public static Texture2D GetSaveSlotScreenshot(int saveID) { SaveFile f = KickStarter.saveSystem.Find(saveID); return f != null ? f.screenShot : null; }
        public static DateTime GetSaveSlotDateTime(int saveID) { SaveFile f = KickStarter.saveSystem.Find(saveID); return f != null ? f.dateTime : DateTime.MinValue; }
        /** Game-added: the in-game day stored with a save. */
        public static int GetSaveSlotInGameDay(int saveID) { SaveFile f = KickStarter.saveSystem.Find(saveID); return f != null ? f.inGameDay : 0; }

        /** Game-added: fills a save file's label, time, day and version state from its saved text (null: unreadable). */
        public static void CopyMetaData(string saveFileData, SaveFile saveFile)
        {
            if (saveFile == null) return;
            SaveData data = null;
            try { data = string.IsNullOrEmpty(saveFileData) ? null : Serializer.LoadScriptData<SaveData>(saveFileData); } catch (Exception) { data = null; }
            if (data == null)
            {
                saveFile.incompatibleVersion = saveFileData != null;
                return;
            }
            if (!string.IsNullOrEmpty(data.label)) saveFile.label = data.label;
            saveFile.dateTime = new DateTime(data.dateTimeTicks);
            saveFile.inGameDay = data.inGameDay;
            saveFile.incompatibleVersion = data.version != new SaveData().version;
        }

        /// <summary>
        /// In this stub, boolID is ignored and any non-empty data passes. In Adventure Creator, the
        /// import check also requires the Global Boolean with that ID to be true in the imported
        /// data.
        /// </summary>
        public bool DoImportCheck(string data, int boolID) { return !string.IsNullOrEmpty(data); }

        /** Game-added: hands a screenshot (a blank texture of the screen's size) to the callback. */
        public void CreateScreenshot(Action<Texture2D> callback)
        {
            if (callback != null) callback(new Texture2D(Screen.width, Screen.height));
        }

        public static void SaveGame(int saveID, int profileID = -1, bool overwriteLabel = false, bool updateLabel = false, string newLabel = "", Texture2D screenshot = null)
        {
            KickStarter.saveSystem.DoSave(saveID, profileID, overwriteLabel, newLabel, screenshot);
        }

        /** Game-added: saves to the first free slot. */
        public static void SaveNewGame(bool overwriteLabel = false, string newLabel = "", Texture2D screenshot = null)
        {
            SaveSystem s = KickStarter.saveSystem;
            int id = 1;
            while (s.foundSaveFiles.Exists(f => f.saveID == id)) id++;
            s.DoSave(id, -1, overwriteLabel, newLabel, screenshot);
        }

        void DoSave(int saveID, int profileID, bool overwriteLabel, string newLabel, Texture2D screenshot)
        {
            if (profileID < 0) profileID = Options.GetActiveProfileID();
            SaveFile existing = Find(saveID);
            string label = overwriteLabel && !string.IsNullOrEmpty(newLabel) ? newLabel : existing != null ? existing.label : (saveFileHandler != null ? saveFileHandler.GetDefaultSaveLabel(saveID) : "Save " + saveID);
            SaveFile file = new SaveFile(saveID, profileID, label, "", saveID == 0, screenshot) { dateTime = DateTime.Now };
            KickStarter.eventManager.Call_OnBeforeSaving(file);
            string data = GatherData(file);
            if (saveFileHandler == null)
            {
                OnFinishSaveRequest(file, false, "No save file handler is installed.");
                return;
            }
            if (KickStarter.settingsManager.takeSaveScreenshots && screenshot != null)
            {
                saveFileHandler.SaveScreenshot(file);
            }
            saveFileHandler.Save(file, data);
        }

        string GatherData(SaveFile file)
        {
            SaveData data = new SaveData
            {
                label = file.label,
                dateTimeTicks = file.dateTime.Ticks,
                sceneName = UnityVersionHandler.GetCurrentSceneName(),
            };
            foreach (GVar v in GlobalVariables.GetAllVars())
            {
                data.globals.Add(new SaveVar { id = v.id, val = v.val, floatVal = v.floatVal, textVal = v.textVal });
            }
            GVar day = GlobalVariables.GetVariable(0);
            data.inGameDay = day != null ? day.val : 0;
            file.inGameDay = data.inGameDay;
            foreach (Remember r in FindObjectsOfType<Remember>(true))
            {
                if (r.savePrevented) continue;
                data.remembers.Add(new SaveRemember { id = r.constantID, type = r.GetType().Name, data = r.SaveData() });
            }
            return Serializer.SaveScriptData<SaveData>(data);
        }

        public void OnFinishSaveRequest(SaveFile saveFile, bool wasSuccesful, string errorMessage = "")
        {
            if (wasSuccesful)
            {
                int i = foundSaveFiles.FindIndex(f => f.saveID == saveFile.saveID);
                if (i >= 0) foundSaveFiles[i] = saveFile; else foundSaveFiles.Add(saveFile);
                KickStarter.eventManager.Call_OnFinishSaving(saveFile);
            }
            else
            {
                KickStarter.eventManager.Call_OnFailSaving(saveFile != null ? saveFile.saveID : -1, errorMessage);
            }
        }

        public static void LoadGame(int saveID) { LoadGame(saveID, -1, false); }

        public static void LoadGame(int saveID, int profileID, bool doLog)
        {
            SaveSystem s = KickStarter.saveSystem;
            SaveFile file = s.Find(saveID);
            if (file == null || saveFileHandler == null)
            {
                KickStarter.eventManager.Call_OnFailLoading(saveID, "No save file with ID " + saveID);
                return;
            }
            KickStarter.eventManager.Call_OnBeforeLoading(file);
            s.loadingGame = LoadingGame.InSameScene;
            saveFileHandler.Load(file, doLog);
        }

        public static void ContinueGame()
        {
            SaveSystem s = KickStarter.saveSystem;
            SaveFile latest = s.foundSaveFiles.OrderByDescending(f => f.dateTime).FirstOrDefault();
            if (latest != null) LoadGame(latest.saveID);
        }

        public void ReceiveDataToLoad(SaveFile saveFile, string saveFileContents)
        {
            SaveData data = null;
            try { data = string.IsNullOrEmpty(saveFileContents) ? null : Serializer.LoadScriptData<SaveData>(saveFileContents); } catch (Exception) { data = null; }
            if (data == null)
            {
                loadingGame = LoadingGame.No;
                KickStarter.eventManager.Call_OnFailLoading(saveFile != null ? saveFile.saveID : -1, "Could not read the save data");
                return;
            }
            foreach (SaveVar sv in data.globals)
            {
                GVar v = GlobalVariables.GetVariable(sv.id);
                if (v == null) continue;
                v.val = sv.val;
                v.floatVal = sv.floatVal;
                v.textVal = sv.textVal;
            }
            HasLoadedVariables = true;
            foreach (Remember r in FindObjectsOfType<Remember>(true))
            {
                SaveRemember sr = data.remembers.Find(x => x.id == r.constantID && x.type == r.GetType().Name);
                if (sr != null) r.LoadData(sr.data, true);
            }
            loadingGame = LoadingGame.No;
            KickStarter.eventManager.Call_OnFinishLoading();
        }

        /// <summary>
        /// In this stub, the body is empty, so an import changes nothing. In Adventure Creator,
        /// this method reads the imported save's global variables into the current game.
        /// </summary>
        public void ReceiveDataToImport(SaveFile saveFile, string saveFileContents) { }

        public void DeleteSave(int saveID) { DeleteSave(saveID, -1, true); }

        public void DeleteSave(int saveID, int profileID, bool updateMenus)
        {
            SaveFile file = Find(saveID);
            if (file == null || saveFileHandler == null) return;
            if (saveFileHandler.Delete(file))
            {
                foundSaveFiles.Remove(file);
                KickStarter.eventManager.Call_OnDeleteSave();
            }
        }
    }

    /** Gives a scene object a number that stays the same between runs (saves and parameters find objects by it). */
    public partial class ConstantID : MonoBehaviour
    {
        public int constantID;

        public static T GetComponent<T>(int constantID) where T : Component
        {
            if (constantID == 0) return null;
            foreach (ConstantID c in FindObjectsOfType<ConstantID>(true))
            {
                if (c.constantID == constantID)
                {
                    T t = c.GetComponent<T>();
                    if (t != null) return t;
                }
            }
            return null;
        }

        public static GameObject GetGameObject(int constantID)
        {
            if (constantID == 0) return null;
            ConstantID c = FindObjectsOfType<ConstantID>(true).FirstOrDefault(x => x.constantID == constantID);
            return c != null ? c.gameObject : null;
        }
    }

    /** Keeps the constant-ID objects that must be found while inactive. */
    public partial class ConstantIDManager : MonoBehaviour
    {
        readonly List<ConstantID> registered = new List<ConstantID>();

        public void Register(ConstantID constantID) { if (constantID != null && !registered.Contains(constantID)) registered.Add(constantID); }
    }

    /** A component whose state goes into saves (SaveData) and comes back on load (LoadData). */
    public partial class Remember : ConstantID
    {
        public bool savePrevented;
        [NonSerialized] public bool stayRegistered;
        public bool SavePrevented { get { return savePrevented; } set { savePrevented = value; } }

        public virtual string SaveData() { return ""; }
        public virtual void LoadData(string stringData) { }
        public virtual void LoadData(string stringData, bool restoringSaveFile) { LoadData(stringData); }

        protected bool GameIsPlaying() { return Application.isPlaying; }

        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    /** Remembers a Variables component's values (by ID) in saves. */
    public partial class RememberVariables : Remember
    {
        public bool LoadedData { get; private set; }

        public override string SaveData()
        {
            Variables v = GetComponent<Variables>();
            List<SaveVar> list = new List<SaveVar>();
            if (v != null) foreach (GVar g in v.vars) list.Add(new SaveVar { id = g.id, val = g.val, floatVal = g.floatVal, textVal = g.textVal });
            return Serializer.SaveScriptData(new VariablesSave { objectID = constantID, savePrevented = savePrevented, vars = list });
        }

        public override void LoadData(string stringData)
        {
            VariablesSave data = Serializer.LoadScriptData<VariablesSave>(stringData);
            Variables v = GetComponent<Variables>();
            if (data == null || v == null) return;
            foreach (SaveVar sv in data.vars)
            {
                GVar g = v.vars.Find(x => x.id == sv.id);
                if (g == null) continue;
                g.val = sv.val;
                g.floatVal = sv.floatVal;
                g.textVal = sv.textVal;
            }
            LoadedData = true;
        }
    }

    [Serializable]
    public partial class VariablesSave : RememberData
    {
        public List<SaveVar> vars = new List<SaveVar>();
    }

    /** Turns save data into text and back: JSON of the public and [SerializeField] fields. */
    public static partial class Serializer
    {
        public static string SaveScriptData<T>(T data) where T : class
        {
            return data == null ? "" : Json.Write(data);
        }

        public static T LoadScriptData<T>(string stringData) where T : class
        {
            if (string.IsNullOrEmpty(stringData)) return null;
            try
            {
                return (T)Json.Read(stringData, typeof(T));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /** JSON of an object's public and [SerializeField] fields (lists, arrays, enums, numbers, strings, bools, nested classes). */
        internal static class Json
        {
            static IEnumerable<FieldInfo> Fields(Type t)
            {
                List<FieldInfo> all = new List<FieldInfo>();
                for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
                {
                    List<FieldInfo> own = new List<FieldInfo>();
                    foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsInitOnly) continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) own.Add(f);
                    }
                    all.InsertRange(0, own);
                }
                return all;
            }

            public static string Write(object o)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                WriteValue(sb, o);
                return sb.ToString();
            }

            static void WriteValue(System.Text.StringBuilder sb, object o)
            {
                switch (o)
                {
                    case null: sb.Append("null"); return;
                    case string s: sb.Append(System.Text.Json.JsonSerializer.Serialize(s)); return;
                    case bool b: sb.Append(b ? "true" : "false"); return;
                    case Enum e: sb.Append(Convert.ToInt64(e)); return;
                    case float f: sb.Append(f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); return;
                    case double d: sb.Append(d.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); return;
                    case IConvertible c when o.GetType().IsPrimitive || o is decimal: sb.Append(Convert.ToString(c, System.Globalization.CultureInfo.InvariantCulture)); return;
                    case System.Collections.IEnumerable list:
                        sb.Append('[');
                        bool first = true;
                        foreach (object item in list) { if (!first) sb.Append(','); first = false; WriteValue(sb, item); }
                        sb.Append(']');
                        return;
                }
                sb.Append('{');
                bool firstField = true;
                foreach (FieldInfo f in Fields(o.GetType()))
                {
                    if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
                    if (!firstField) sb.Append(',');
                    firstField = false;
                    sb.Append(System.Text.Json.JsonSerializer.Serialize(f.Name)).Append(':');
                    WriteValue(sb, f.GetValue(o));
                }
                sb.Append('}');
            }

            public static object Read(string text, Type t)
            {
                using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(text))
                {
                    return ReadValue(doc.RootElement, t);
                }
            }

            static object ReadValue(System.Text.Json.JsonElement e, Type t)
            {
                if (e.ValueKind == System.Text.Json.JsonValueKind.Null) return null;
                if (t == typeof(string)) return e.GetString();
                if (t == typeof(bool)) return e.GetBoolean();
                if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
                if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(e.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
                if (t.IsArray)
                {
                    Type et = t.GetElementType();
                    Array a = Array.CreateInstance(et, e.GetArrayLength());
                    int i = 0;
                    foreach (System.Text.Json.JsonElement x in e.EnumerateArray()) a.SetValue(ReadValue(x, et), i++);
                    return a;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    System.Collections.IList l = (System.Collections.IList)Activator.CreateInstance(t);
                    Type et = t.GetGenericArguments()[0];
                    foreach (System.Text.Json.JsonElement x in e.EnumerateArray()) l.Add(ReadValue(x, et));
                    return l;
                }
                object o = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in Fields(t))
                {
                    if (e.TryGetProperty(f.Name, out System.Text.Json.JsonElement v)) f.SetValue(o, ReadValue(v, f.FieldType));
                }
                return o;
            }
        }
    }
}
