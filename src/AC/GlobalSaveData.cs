/*
 * Save record whose arrays its constructor sizes for notes, phone numbers and locations, plus a
 * Remember component that stores nothing.
 */
using System;

namespace AC
{
    [Serializable]
    public class GlobalSaveData : RememberData
    {
        public byte[] m_lNotes;
        public byte[] m_lPhoneNumbers;
        public bool[] m_bLocationsAdded;
        public bool[] m_bLocationsGreyedOut;

        /// <summary>
        /// Both location arrays use numLocations, so index i refers to the same location in each.
        /// </summary>
        public GlobalSaveData(int numNotes, int numPhoneNumbers, int numLocations)
        {
            m_lNotes = new byte[numNotes];
            m_lPhoneNumbers = new byte[numPhoneNumbers];
            m_bLocationsAdded = new bool[numLocations];
            m_bLocationsGreyedOut = new bool[numLocations];
        }
    }

    public class RememberGlobals : Remember
    {
        /// <summary>
        /// Returns an empty string, and LoadData ignores its input, so this component persists no
        /// state.
        /// </summary>
        public override string SaveData()
        {
            return "";
        }

        public override void LoadData(string stringData)
        {
        }
    }
}
