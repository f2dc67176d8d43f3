using UnityEngine;
using AC;
using System.Collections.Generic;
using System.Linq;
using DrariRel.FurySDK;
using _System = System; //Added to because the FurySDK has a local namespace called: 'System'

namespace DrariRel
{
	/// <summary>
	/// A subclass of iSaveFileHandler used to save and load data in the DrariRel environment.
	/// </summary>
	public class SaveFileHandler_FurySdk : iSaveFileHandler
	{
		private const string AUTOSAVE_LABEL = "Autosave";
		private const string SAVE_LABEL = "Save ";
		private const int TASK_DELAY_MS = 5;
		
		private static Dictionary<int, SaveFile> SaveFileCache = new Dictionary<int, SaveFile>();
		private IStorageContainer Storage(int profileID) => Platform.SDK.Storage(new ContainerID(profileID.ToString()));

		/// <summary>
		/// Gets the default label for a save file.
		/// </summary>
		/// <param name="saveID">The ID of the save file</param>
		/// <returns></returns>
		public string GetDefaultSaveLabel(int saveID)
		{
			string defaultLabel = SAVE_LABEL + saveID.ToString();
			if (saveID == 0) defaultLabel = KickStarter.runtimeLanguages.GetTranslation(AUTOSAVE_LABEL);
			return defaultLabel;
		}

		/// <summary>
		/// Deletes all save game files which use the current save path and filename settings.
		/// </summary>
		/// <param name="profileID">The current profile ID</param>
		public async void DeleteAll(int profileID)
		{
			var saveFiles = await GatherSaveFiles(profileID);
			
			foreach (SaveFile saveFile in saveFiles) {
				Delete(saveFile);
			}
		}


		/// <summary>
		/// Deletes a given save game file.
		/// </summary>
		public bool Delete(SaveFile saveFile)
		{
			string fullFilename = saveFile.fileName;
			if (!string.IsNullOrEmpty (fullFilename))
			{
				Storage(saveFile.profileID).Delete(saveFile.fileName);
				ACDebug.Log("File deleted: " + fullFilename);
				
				if (KickStarter.settingsManager.takeSaveScreenshots) {
					Storage(saveFile.profileID).Delete(saveFile.screenshotFilename);
				}

				RemoveSaveFileFromCache(saveFile.saveID);
				return true;
			}

			return false;
		}


		/// <summary>
		/// Saves a data string to the given full filename.
		/// </summary>
		/// <param name="fullFilename">The filename and path to save the file to</param>
		/// <param name="dataToSave">The data to save</param>
		public async void SaveRaw(string fullFilename, string dataToSave)
		{
			try
			{
				await SaveAsync(0, fullFilename, dataToSave);
				ACDebug.Log("File written: " + fullFilename);
			}
			catch (_System.Exception _exception)
			{
				ACDebug.LogWarning("Could not save data to file '" + fullFilename + "'. Exception: " + _exception);
			}
		}

		/// <summary>
		/// <para>Loads a raw string from the given full filename.</para>
		/// <para>If a callback is passed, it will be performed afterwards.</para>
		/// <para>The callback function should take an input for the string loaded.</para>
		/// </summary>
		/// <param name="fullFilename">The filename and path to load the file from</param>
		/// <param name="onLoad">A function to run when the data string has been loaded</param>
		public async void LoadRaw(string fullFilename, _System.Func<string,int> onLoad)
		{
			try
			{
				var request = Storage(0).LoadText(fullFilename);
				await WaitForRequestCompleted(request);
				onLoad(request.Result);
			}
			catch (_System.Exception _exception)
			{
				ACDebug.LogWarning("Could not load data from file '" + fullFilename + "'. Exception: " + _exception);
				onLoad(_System.String.Empty);
			}
		}
		
		
		/// <summary>
		/// Saves a given save file.
		/// </summary>
		/// <param name="saveFile">The metadata for for the current save file</param>
		/// <param name="dataToSave">The data to save</param>
		public async void Save(SaveFile saveFile, string dataToSave)
		{
			saveFile.fileName = GetSaveFilename(saveFile.saveID, saveFile.profileID);
			
			try
			{
				await SaveAsync(saveFile.profileID, saveFile.fileName, dataToSave);
				ACDebug.Log("File written: " + saveFile.fileName);
				
				CacheSaveFile(saveFile);
				KickStarter.saveSystem.OnFinishSaveRequest(saveFile, true, _System.String.Empty);
			}
			catch (_System.Exception exception)
			{
				ACDebug.LogWarning("Could not save data to file '" + saveFile.fileName + "'. Exception: " + exception);
				KickStarter.saveSystem.OnFinishSaveRequest(saveFile, false, exception.Message);
			}
		}
		
		private async _System.Threading.Tasks.Task SaveAsync(int profileID, string fullFilename, string dataToSave)
		{
			var request = Storage(profileID).SaveText(fullFilename, dataToSave);
			await WaitForRequestCompleted(request);
			
			if (request.State == AsyncRequestState.Error){
				throw request.Error;
			}
		}
		
		private async _System.Threading.Tasks.Task SaveAsync(int profileID, string fullFilename, byte[] bytes)
		{
			var request = Storage(profileID).SaveBytes(fullFilename, bytes);
			await WaitForRequestCompleted(request);
			
			if (request.State == AsyncRequestState.Error){
				throw request.Error;
			}
		}

		/// <summary>
		/// Loads a given save file.
		/// </summary>
		/// <param name="saveFile">The metadata for for the current save file</param>
		/// <param name="doLog">If false, then the file-loading is kept private</param>
		public async void Load(SaveFile saveFile, bool doLog)
		{
			var data = await LoadAsync(saveFile.profileID, saveFile.fileName);
			if (doLog && data != _System.String.Empty) {
				ACDebug.Log("File read: " + saveFile.fileName);
			}
			
			KickStarter.saveSystem.ReceiveDataToLoad(saveFile, data);
		}

		/// <summary>
		/// Loads a given save file for import purposes.
		/// </summary>
		/// <param name="saveFile">The metadata for for the current save file</param>
		/// <param name="doLog">If false, then the file-loading is kept private</param>
		public async void Import(SaveFile saveFile, bool doLog)
		{
			var data = await LoadAsync(saveFile.profileID, saveFile.fileName);
			if (doLog && data != _System.String.Empty) {
				ACDebug.Log("File read: " + saveFile.fileName);
			}
			
			KickStarter.saveSystem.ReceiveDataToImport(saveFile, data);
		}
		
		private async _System.Threading.Tasks.Task<string> LoadAsync(int profileID, string fullFilename)
		{
			var request = Storage(profileID).LoadText(fullFilename);
			await WaitForRequestCompleted(request);

			if (request.State == AsyncRequestState.Completed)
			{
				return request.Result;
			}
			else
			{
				ACDebug.LogError(request.Error);
				return _System.String.Empty;
			}
		}

		/// <summary> Loads all Save Files for a given Profile</summary>
		/// <param name="profileID">Profile ID</param>
		/// <returns>Save Files List</returns>
		public async _System.Threading.Tasks.Task<List<SaveFile>> GatherSaveFiles(int profileID)
		{
			return await GatherSaveFiles(profileID, false, -1, string.Empty, string.Empty);
		}

		/// <summary>
		/// Gathers all Save Files for a given Profile (list only, no data)
		/// </summary>
		/// <param name="profileID">Profile ID</param>
		/// <param name="boolID">Two files are compatible for importing if their boolID-th boolean fields match</param>
		/// <param name="separateProjectName">Project-specific file will either have this name as prefix (if it's importing) or be ignored</param>
		/// <param name="separateFilePrefix">Project-specific file prefix (always used for loading, used for importing if 'separateProjectName' is provided)</param>
		/// <returns>List of project's save files.</returns>
		public List<SaveFile> GatherImportFiles(int profileID, int boolID, string separateProjectName, string separateFilePrefix)
		{
			if (!string.IsNullOrEmpty(separateProjectName) && !string.IsNullOrEmpty(separateFilePrefix)) {
				return GatherSaveFiles(profileID, true, boolID, separateProjectName, separateFilePrefix).Result;
			} else {
				return null;
			}
		}

		/// <summary>
		/// <para>Gathers all Save Files for a given Profile (list only, no data)</para>
		/// <para>This differs between loading and importing: loading will gather save files expected to have the game's prefix; importing might use a separate prefix (if it comes from a different project)</para>
		/// </summary>
		/// <param name="profileID">Profile ID</param>
		/// <param name="isImport">True is true if we're importing, false if we're loading</param>
		/// <param name="boolID">Import only: two files are compatible for importing if their boolID-th boolean fields match</param>
		/// <param name="separateProductName">Import only: project-specific file will either have this name as prefix (if it's importing) or be ignored</param>
		/// <param name="separateFilePrefix">Both loading and importing use it if it's not null or empty</param>
		/// <returns>List of save files</returns>
		protected async _System.Threading.Tasks.Task<List<SaveFile>> GatherSaveFiles(int profileID, bool isImport, int boolID, string separateProductName, string separateFilePrefix)
		{
			string filePrefix = isImport ? separateFilePrefix : KickStarter.settingsManager.SavePrefix;
			List<SaveFile> gatheredFiles = SaveFileCache.Values.Where(x => x.fileName == filePrefix + KickStarter.saveSystem.GenerateSaveSuffix(x.saveID, profileID) + KickStarter.saveSystem.GetSaveExtension()).ToList();
			IList<string> files = await ListFilesAsync(profileID, false);
			
			for (int i = 0; i < KickStarter.settingsManager.maxSaves; i++)
			{
				if (!gatheredFiles.Exists(x => x.saveID == i)) {
					string endPath = filePrefix + KickStarter.saveSystem.GenerateSaveSuffix (i, profileID);
					string filenameWithExtension = endPath + KickStarter.saveSystem.GetSaveExtension();
					if (files.SingleOrDefault(x => x.Contains(filenameWithExtension)) != null) {
                        //For import: file must be read to check whether it "version" is one that can be "upgraded" (is older than the current one)
                        if (isImport && boolID >= 0) {
                            string data = await LoadFile(profileID, filenameWithExtension, false);
                            if (!KickStarter.saveSystem.DoImportCheck(data, boolID)) {
                                continue;
                            }
                        }

						bool isAutosave = false;
						string label = (isImport ? "Import " : SAVE_LABEL) + i.ToString ();
						if (i == 0) {
							label = AUTOSAVE_LABEL;
							isAutosave = true;
						}
						
						string screenshot = string.Empty;
						if (KickStarter.settingsManager.takeSaveScreenshots) {
							screenshot = endPath + ".jpg";
						}

                        gatheredFiles.Add(new SaveFile(i, profileID, label, filenameWithExtension, isAutosave, screenshot));
					}
				}
			}
			
			await ReadMetaData(gatheredFiles);
			if (KickStarter.settingsManager.takeSaveScreenshots) {
				await LoadScreenshot(gatheredFiles);
			}

			return gatheredFiles.Where(x => x.incompatibleVersion == false).ToList();
		}
		
		private async _System.Threading.Tasks.Task ReadMetaData(List<SaveFile> saveFiles)
		{
			List<SaveFile> filteredSaves = saveFiles.Where(x => SaveFileCache.ContainsValue(x) == false).ToList();
			if (filteredSaves.Count == 0) return;

			try
			{
				List<string> saveFileData = await LoadFiles(saveFiles[0].profileID, filteredSaves.Select(x => x.fileName).ToList());
				for (int j = 0; j < saveFileData.Count; j++)
				{
					SaveSystem.CopyMetaData(saveFileData[j], filteredSaves[j]);
					CacheSaveFile(filteredSaves[j]);
				}
			}
			catch (_System.Exception _exception)
			{
				ACDebug.LogWarning($"Unable to read saves metadata because {_exception}");
				
				foreach (SaveFile saveFile in saveFiles){
					SaveSystem.CopyMetaData(null, saveFile);
				}
			}
		}
		
		private async _System.Threading.Tasks.Task<IList<string>> ListFilesAsync(int profileID, bool recursive)
		{
			var request = Storage(profileID).ListFiles(recursive);
			await WaitForRequestCompleted(request);

			if (request.State == AsyncRequestState.Completed)
			{
				return request.Result;
			}
			else
			{
				ACDebug.LogError(request.Error);
				return new List<string>();
			}
		}

		/// <summary>
		/// Saves a given save file's screenshot.
		/// </summary>
		/// <param name="saveFile">The SaveFile data associated with the screenshot</param>
		public async void SaveScreenshot(SaveFile saveFile)
		{
			if (saveFile.screenShot != null)
			{
				saveFile.screenshotFilename = GetSaveFilename(saveFile.saveID, saveFile.profileID, ".jpg");
				try
				{
					byte[] bytes = saveFile.screenShot.EncodeToJPG();
			
					await SaveAsync(saveFile.profileID, saveFile.screenshotFilename, bytes);
					ACDebug.Log("Saved screenshot: " + saveFile.screenshotFilename);
				}
				catch (_System.Exception _exception)
				{
					ACDebug.LogWarning("Could not save data to file '" + saveFile.screenshotFilename + "'. Exception: " + _exception);
				}
			}
			else
			{
				ACDebug.LogWarning("Cannot save screenshot - SaveFile's screenshot variable is null.");
			}
		}
		
		/// <summary>
		/// Loads the screenshot of a given save file.
		/// </summary>
		/// <param name="saveFiles">The SaveFile data associated with the screenshot</param>
		protected async _System.Threading.Tasks.Task LoadScreenshot(List<SaveFile> saveFiles)
		{
			List<SaveFile> filteredSaves = saveFiles.Where(x => x.screenShot == null).ToList();
			if (filteredSaves.Count == 0) return;
			
			var request = Storage(saveFiles[0].profileID).LoadBytes(filteredSaves.Select(o => o.screenshotFilename).ToList());
			await WaitForRequestCompleted(request);
			List<byte[]> screenshots = request.Result;
			
			if (request.State == AsyncRequestState.Completed)
			{
				for (int i = 0; i < filteredSaves.Count; i++)
				{
					SaveFile saveFile = filteredSaves[i];
					var _texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
					_texture.LoadImage(screenshots[i]);
					
					saveFile.screenShot = _texture;
				}
			}
			else
			{
				filteredSaves.ForEach(x => { x.screenShot = null; });
			}
		}

		private void CacheSaveFile(SaveFile saveFile)
		{
			saveFile.screenShot = CopyScreenshot(saveFile);
			
			if (SaveFileCache.ContainsKey(saveFile.saveID)) {
				DestroyOldScreenshot(saveFile.saveID);
				SaveFileCache[saveFile.saveID] = saveFile;
			} else {
				SaveFileCache.Add(saveFile.saveID, saveFile);
			}
		}
		
		private void RemoveSaveFileFromCache(int saveFileID)
		{
			if (SaveFileCache.ContainsKey(saveFileID)) {
				DestroyOldScreenshot(saveFileID);
				SaveFileCache.Remove(saveFileID);
			}
		}

		private static Texture2D CopyScreenshot(SaveFile saveFile)
		{
			if (saveFile.screenShot == null) return null;
			
			Texture2D _texture = saveFile.screenShot;
			Texture2D _copiedTexture = new Texture2D(_texture.width, _texture.height, TextureFormat.RGB24, false);
			Graphics.CopyTexture(saveFile.screenShot, _copiedTexture);
			
			return _copiedTexture;
		}
		
		private static void DestroyOldScreenshot(int saveFileID)
		{
			Texture2D _texture = SaveFileCache[saveFileID].screenShot;
			
			if(_texture != null) {
				UnityEngine.Object.Destroy(_texture);
			}
		}
		
		protected string GetSaveFilename(int saveID, int profileID = -1, string extensionOverride = "")
		{
			if (profileID == -1) profileID = Options.GetActiveProfileID ();
			string saveExtension = !string.IsNullOrEmpty(extensionOverride) ? extensionOverride : KickStarter.saveSystem.GetSaveExtension();
			
			return KickStarter.settingsManager.SavePrefix + KickStarter.saveSystem.GenerateSaveSuffix (saveID, profileID) + saveExtension;
		}

		/// <summary> <para>Loads the data of an individual Save File.</para>
		/// <para>This should return an empty string if the file was not read properly, or could not be found.</para>
		/// </summary>
		/// <param name="profileID">Save file profile ID</param>
		/// <param name="fullFilename">The filename and path of the save file</param>
		/// <param name="doLog">If false, then the file-loading is kept private</param>
		/// <returns>Save data</returns>
		protected async _System.Threading.Tasks.Task<string> LoadFile(int profileID, string fullFilename, bool doLog = true)
		{
			string data = string.Empty;
			var request = Storage(profileID).LoadText(fullFilename);
			await WaitForRequestCompleted(request);

			if (request.State == AsyncRequestState.Completed)
			{
				data = request.Result;
				
				if (doLog) {
					ACDebug.Log("File Read: " + fullFilename);
				}
			}

			return data;
		}
		
		/// <summary> Loads the data of multiple Save Files.</summary>
		/// <param name="profileID">Save file profile ID</param>
		/// <param name="fullFilenames">Save files filenames and paths</param>
		/// <returns>Save data</returns>
		protected async _System.Threading.Tasks.Task<List<string>> LoadFiles(int profileID, List<string> fullFilenames)
		{
			List<string> data = Enumerable.Range(0, fullFilenames.Count).Select(x => string.Empty).ToList();
			var request = Storage(profileID).LoadTexts(fullFilenames);
			await WaitForRequestCompleted(request);

			if (request.State == AsyncRequestState.Completed)
			{
				data = request.Result;
			}

			return data;
		}

		private async _System.Threading.Tasks.Task WaitForRequestCompleted(IAsyncRequest request)
		{
			while (request.State == AsyncRequestState.NotStarted
				|| request.State == AsyncRequestState.Running) {
				await _System.Threading.Tasks.Task.Delay(TASK_DELAY_MS);
				}
		}
	}
}
