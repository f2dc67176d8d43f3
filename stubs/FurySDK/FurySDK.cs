// Stand-in for the FurySDK console platform layer (DrariRel.Platform, DrariRel.FurySDK, DrariRel.FurySDK.Platform.SDK, Fury):
// storage containers as folders under Application.persistentDataPath/FurySDK, achievements in memory, OpenURL only logs.
// No sign-in, store or network (package stand-in; see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace DrariRel
{
    // Entry point: SDK is null until the platform has initialised (on the first frame after boot or reset); then OnSDKInit fires.
    public static partial class Platform
    {
        public static FurySDK.Platform.SDK SDK { get; private set; }
        public static event System.Action OnSDKInit;

        // Containers live under the host's data folder (Engine.DataFolder, through Application.persistentDataPath).
        internal static string Root { get { return Path.Combine(Application.persistentDataPath, "FurySDK"); } }

        static Platform()
        {
            Engine.Ticking += Initialize;
            Engine.Resetting += () =>
            {
                SDK = null;
                OnSDKInit = null;
            };
        }

        // Engine.Boot calls this, which runs the static constructor, so the platform initialises on the next frame.
        [RuntimeInitializeOnLoadMethod]
        static void Boot() { }

        static void Initialize()
        {
            if (SDK != null)
            {
                return;
            }
            SDK = new FurySDK.Platform.SDK();
            OnSDKInit?.Invoke();
        }
    }
}

namespace DrariRel.FurySDK
{
    public enum AsyncRequestState { NotStarted, Running, Completed, Error }

    public interface IAsyncRequest
    {
        AsyncRequestState State { get; }
        Exception Error { get; }
    }

    public interface IAsyncRequest<T> : IAsyncRequest
    {
        T Result { get; }
    }

    // File access is immediate here, so a request is done (Completed or Error) when it is handed out.
    public sealed partial class AsyncRequest<T> : IAsyncRequest<T>
    {
        public AsyncRequestState State { get; }
        public Exception Error { get; }
        public T Result { get; }

        internal AsyncRequest(Func<T> work)
        {
            try
            {
                Result = work();
                State = AsyncRequestState.Completed;
            }
            catch (Exception e)
            {
                Error = e;
                State = AsyncRequestState.Error;
            }
        }
    }

    public partial struct ContainerID
    {
        public string Value { get; }
        public ContainerID(string value) { Value = value; }
        public override string ToString() { return Value; }
    }

    public partial struct AchievementID
    {
        public string Value { get; }
        public AchievementID(string value) { Value = value; }
        public static explicit operator AchievementID(string value) { return new AchievementID(value); }
        public override string ToString() { return Value; }
    }

    public interface IStorageContainer
    {
        IAsyncRequest<bool> Delete(string fileName);
        IAsyncRequest<bool> SaveText(string fileName, string text);
        IAsyncRequest<bool> SaveBytes(string fileName, byte[] bytes);
        IAsyncRequest<string> LoadText(string fileName);
        IAsyncRequest<List<string>> LoadTexts(List<string> fileNames);
        IAsyncRequest<List<byte[]>> LoadBytes(List<string> fileNames);
        IAsyncRequest<IList<string>> ListFiles(bool recursive);
    }

    // A container is a folder named after its ContainerID; file names are paths relative to it.
    public sealed partial class FileStorageContainer : IStorageContainer
    {
        readonly string folder;

        public FileStorageContainer(ContainerID id)
        {
            folder = Path.Combine(global::DrariRel.Platform.Root, id.Value ?? "");
        }

        string PathOf(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("Empty storage file name");
            }
            return Path.Combine(folder, fileName);
        }

        bool Write(string fileName, Action<string> write)
        {
            string path = PathOf(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            write(path);
            return true;
        }

        // True when a file was there to delete.
        public IAsyncRequest<bool> Delete(string fileName)
        {
            return new AsyncRequest<bool>(() =>
            {
                string path = PathOf(fileName);
                bool existed = File.Exists(path);
                File.Delete(path);
                return existed;
            });
        }

        public IAsyncRequest<bool> SaveText(string fileName, string text)
        {
            return new AsyncRequest<bool>(() => Write(fileName, p => File.WriteAllText(p, text ?? "")));
        }

        public IAsyncRequest<bool> SaveBytes(string fileName, byte[] bytes)
        {
            return new AsyncRequest<bool>(() => Write(fileName, p => File.WriteAllBytes(p, bytes ?? new byte[0])));
        }

        // A missing file ends the request in the Error state.
        public IAsyncRequest<string> LoadText(string fileName)
        {
            return new AsyncRequest<string>(() => File.ReadAllText(PathOf(fileName)));
        }

        public IAsyncRequest<List<string>> LoadTexts(List<string> fileNames)
        {
            return new AsyncRequest<List<string>>(() => fileNames.Select(f => File.ReadAllText(PathOf(f))).ToList());
        }

        public IAsyncRequest<List<byte[]>> LoadBytes(List<string> fileNames)
        {
            return new AsyncRequest<List<byte[]>>(() => fileNames.Select(f => File.ReadAllBytes(PathOf(f))).ToList());
        }

        // The container's file names relative to it, with '/' separators, sorted.
        public IAsyncRequest<IList<string>> ListFiles(bool recursive)
        {
            return new AsyncRequest<IList<string>>(() => !Directory.Exists(folder) ? new List<string>()
                : Directory.GetFiles(folder, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                    .Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal).ToList());
        }
    }
}

namespace DrariRel.FurySDK.Platform
{
    // The platform services: storage, achievements (in memory until the next reset), URLs (logged only).
    public partial class SDK
    {
        readonly Dictionary<string, int> achievements = new Dictionary<string, int>();

        public IStorageContainer Storage(ContainerID id)
        {
            return new FileStorageContainer(id);
        }

        public void SetAchievementProgress(AchievementID id, int progress)
        {
            achievements[id.Value] = progress;
        }

        public void LockAchievement(AchievementID id)
        {
            achievements.Remove(id.Value);
        }

        // The progress last set for an achievement (0 when locked or never set), for the host (Engine.AchievementProgress).
        internal int GetAchievementProgress(AchievementID id)
        {
            return achievements.TryGetValue(id.Value, out int p) ? p : 0;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }
}

// Only `using`-ed by src (MulticolumnList): the namespace exists, nothing in it is called.
namespace Fury
{
}
