/*
 * Saves and restores a GameObject's active state. Awake registers an object whose startState isn't
 * On with the constant ID list and then deactivates it. If the state handler doesn't exist yet,
 * LateUpdate does both once it appears. Loaded data overrides the start state, and loadedData
 * stops Awake from applying startState again.
 */
using UnityEngine;

namespace AC
{
    /**
      * <summary>Add this to any gameObject to make its active state rememberable.</summary>
      */
    [AddComponentMenu("Adventure Creator/Save system/Remember Enabled")]
    public class RememberEnabled : Remember
    {
        public AC_OnOff startState;

        // Data
        private bool loadedData;

        /// <summary>
        /// Set when Awake had to register before the state handler existed; LateUpdate then
        /// registers the object and deactivates it.
        /// </summary>
        private bool queuedRegister = false;

        public void Awake()
        {
            stayRegistered = true;
            // Skipped when LoadData has already run, so the saved state wins over startState.
            if (!loadedData)
            {
                if (GameIsPlaying())
                {
                    if (startState != AC_OnOff.On)
                    {
                        // Inactive, but only register if StateHandler has been initialised
                        if (KickStarter.stateHandler)
                        {
                            KickStarter.constantIDs.Register(this);
                        }
                        else
                        {
                            queuedRegister = true;
                        }
                        // The object stays active while registration is queued; LateUpdate
                        // deactivates it only after registering.
                        if (!queuedRegister)
                        {
                            gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        public override string SaveData()
        {
            EnabledData enabledData = new EnabledData();
            enabledData.objectID = constantID;
            enabledData.savePrevented = savePrevented;
            enabledData.isEnabled = gameObject.activeSelf;

            return Serializer.SaveScriptData<EnabledData>(enabledData);
        }

        public override void LoadData(string stringData)
        {
            EnabledData data = Serializer.LoadScriptData<EnabledData>(stringData);
            // Nothing was loaded, so loadedData is cleared and a later Awake applies startState.
            if (data == null)
            {
                loadedData = false;
                return;
            }

            SavePrevented = data.savePrevented;
            if (savePrevented)
            {
                return;
            }

            // A disabled object is registered only if the state handler already exists; unlike
            // Awake, nothing is queued here.
            gameObject.SetActive(data.isEnabled);
            if (!data.isEnabled)
            {
                // Only register if StateHandler has  been initialised
                if (KickStarter.stateHandler)
                {
                    KickStarter.constantIDs.Register(this);
                }
            }
            
            loadedData = true;
        }

        void LateUpdate()
        {
            if (queuedRegister)
            {
                // Only register if StateHandler has  been initialised
                if (KickStarter.stateHandler)
                {
                    KickStarter.constantIDs.Register(this);
                    queuedRegister = false;
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
