/*
 * Wraps a Hashtable with a list of keys in insertion order, so Values returns entries in the order
 * they were first added. InputParameters records which keys were given a ParameterDetail that
 * carries an actual value.
 */
using System.Collections.Generic;
using System.Collections;
using System.Management.Automation;

namespace SelviDor
{
    public class InsertedHashTable
    {
        private HashSet<string> m_InputParamSet;
        private Hashtable m_hashTable = null;
        private List<string> m_keyList = null;
        public InsertedHashTable()
        {
            m_hashTable = new Hashtable();
            m_keyList = new List<string>();
            m_InputParamSet = new HashSet<string>();
        }

        public HashSet<string> InputParameters
        {
            get
            {
                return m_InputParamSet;
            }
        }
        /// <summary>
        /// Hashtable.Add throws on a duplicate key before the key list changes, keeping the two in
        /// step. A key joins InputParameters when its ParameterDetail has a non-null
        /// parameterValue, though a SwitchParameter counts only if IsPresent. For a value that is
        /// not a ParameterDetail, or is null, the cast or the property read throws; the exception
        /// is caught and the entry stays stored.
        /// </summary>
        public void Add(string key, object value)
        {
            m_hashTable.Add(key, value);
            m_keyList.Add(key);
            try
            {
                ParameterDetail pdParamDetail = (ParameterDetail)value;
                if (pdParamDetail.parameterValue != null)
                {
                    string varTypeName = pdParamDetail.parameterValue.GetType().ToString();
                    if (varTypeName == "System.Management.Automation.SwitchParameter")
                    {
                        if (((SwitchParameter)pdParamDetail.parameterValue).IsPresent)
                        {
                            m_InputParamSet.Add(key);
                        }
                    }
                    else
                    {
                        m_InputParamSet.Add(key);
                    }
                }
            }
            catch
            { }
        }

        public bool ContainsKey(string key)
        {
            return m_hashTable.ContainsKey(key);
        }

        public System.Collections.ICollection Values
        {
            get
            {
                List<object> _values = new List<object>();
                foreach (string key in m_keyList)
                {
                    _values.Add(m_hashTable[key]);
                }
                return _values;
            }
        }

        public int Count
        {
            get
            {
                return m_hashTable.Count;
            }
        }

        public object this[string key]
        {
            get
            {
                // A missing key returns null.
                return m_hashTable[key];
            }

            // Overwrites or adds the entry, appending the key only when a linear scan finds it
            // new; unlike Add, it never touches InputParameters.
            set
            {
                m_hashTable[key] = value;
                bool bExist = false;
                foreach (string exKey in m_keyList)
                {
                    if (exKey == key)
                    {
                        bExist = true;
                        break;
                    }
                }
                if (bExist == false)
                {
                    m_keyList.Add(key);
                }
            }
        }
    }
}
