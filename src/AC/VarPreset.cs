/*
 * Stores a named snapshot of variable values, with one PresetValue copying the id and values of
 * one GVar. UpdateCollection keeps the snapshot in step with a variable list: it adds entries for
 * new variables and removes entries whose variable is gone. GetPresetValue finds an entry by
 * variable, creating it if missing, or by id, returning null if missing.
 */
using AC;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AC
{

	[System.Serializable]
	public class VarPreset
	{
	    public string label;
		public int ID;
        public List<PresetValue> presetValues = new List<PresetValue>();

        /// <summary>
        /// ID starts at zero and goes up by one each time it equals the current entry of idArray in
        /// a single pass. Example: {0, 1} yields 2.
        /// </summary>
        public VarPreset(List<GVar> _vars, int[] idArray)
        {
            presetValues = new List<PresetValue>();
            presetValues.Clear();
            foreach (GVar gVar in _vars)
            {
                presetValues.Add(new PresetValue(gVar));
            }
            foreach (int unavailableID in idArray)
            {
                if (ID == unavailableID)
                {
                    ID++;
                }
            }
            label = "New preset";
        }

        public void UpdateCollection(List<GVar> _vars)
        {
            foreach (GVar gVar in _vars)
            {
                bool found = false;
                foreach (PresetValue presetValue in presetValues)
                {
                    if (presetValue.id == gVar.id)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    presetValues.Add(new PresetValue(gVar));
                }
            }

            // Stepping i back after RemoveAt keeps the index on the element that shifted into slot
            // i, so it is not skipped.
            for (int i = 0; i < presetValues.Count; i++)
            {
                bool found = false;
                foreach (GVar var in _vars)
                {
                    if (presetValues[i].id == var.id)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    presetValues.RemoveAt(i);
                    i--;
                }
            }
        }

        public void UpdateCollection(GVar _var)
        {
            bool found = false;
            foreach (PresetValue presetValue in presetValues)
            {
                if (presetValue.id == _var.id)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                presetValues.Add(new PresetValue(_var));
            }
        }

        /// <summary>
        /// A missing entry is created from the variable's current values and added, so this lookup
        /// can grow the list.
        /// </summary>
        public PresetValue GetPresetValue(GVar _var)
        {
            foreach (PresetValue presetValue in presetValues)
            {
                if (presetValue.id == _var.id)
                {
                    return presetValue;
                }
            }
            PresetValue _presetValue = new PresetValue(_var);
            presetValues.Add(_presetValue);
            return _presetValue;
        }

        /// <summary>
        /// Unlike the GVar overload, a missing id adds nothing and returns null.
        /// </summary>
        public PresetValue GetPresetValue(int variableID)
        {
            foreach (PresetValue presetValue in presetValues)
            {
                if (presetValue.id == variableID)
                {
                    return presetValue;
                }
            }
            return null;
        }


    }



    /// <summary>
    /// Copies every value field of the variable, whatever its type, so one entry can restore any
    /// kind of variable.
    /// </summary>
    [System.Serializable]
    public class PresetValue
    {
        public int id;
        public int val;
        public float floatVal;
        public string textVal;
        public Vector3 vector3Val;

        public PresetValue(GVar _gVar)
        {
            id = _gVar.id;
            val = _gVar.val;
            floatVal = _gVar.floatVal;
            textVal = _gVar.textVal;
            vector3Val = _gVar.vector3Val;
        }
    }


}
