/*
 * Pairs a StringDictionary, whose keys ignore case, with a list of keys kept in insertion order
 * and original case, so accepted values can be listed and dumped in the order they were added.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace SelviDor
{
    public class InsertedStringDictionary
    {
        List<string> m_keyList = null;

        private StringDictionary m_stringDict = null;

        public InsertedStringDictionary()
        {
            m_stringDict = new StringDictionary();
            m_keyList = new List<string>();
        }

        /// <summary>
        /// StringDictionary.Add throws if the key already exists in any case, before the key list
        /// grows.
        /// </summary>
        public void Add(string key, string value)
        {
            m_stringDict.Add(key, value);
            m_keyList.Add(key);
        }

        public bool ContainsKey(string key)
        {
            return m_stringDict.ContainsKey(key);
        }

        /// <summary>
        /// Joins keys with commas in insertion order, such as "on,off"; an empty dictionary gives
        /// "".
        /// </summary>
        public string GetKeysString()
        {
            string strRet = "";

            foreach (string key in m_keyList)
            {
                if (strRet == "")
                {
                    strRet = key;
                }
                else
                {
                    strRet = strRet + "," + key;
                }
            }

            return strRet;
        }

        public Dictionary<string,string> DumpDicData()
        {
            Dictionary<string, string> dicData = new Dictionary<string, string>();
            foreach (string key in m_keyList)
            {
                // The lookup ignores case, while the new Dictionary keeps the original key text
                // and compares keys case-sensitively.
                dicData.Add(key, m_stringDict[key]);
            }
            return dicData;
        }


        public int Count
        {
            get
            {
                return m_stringDict.Count;
            }
        }

        public object this[string key]
        {
            get
            {
                // A missing key gives null from StringDictionary; a null key throws, and the catch
                // returns null for it too.
                try
                {
                    return m_stringDict[key];
                }
                catch
                {
                    return null;
                }
                
            }
            set
            {
                // Setting works like Add, so assigning to an existing key throws instead of
                // replacing the value.
                m_stringDict.Add(key, (string)value);
                m_keyList.Add(key);
                
            }
        }
    }
}
