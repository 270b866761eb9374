/*
 * Collects the state of one SSH connection target: its IP and host name, conrep names and values,
 * parameter lookup maps, messages and results. The constructor makes every collection empty and
 * sets IP and Hostname to empty strings, because the Connection setter uses the empty string to
 * detect an unset value. Assigning a Connection copies its IP and Hostname only into fields that
 * are still empty. Messages build up through AddStatusMessage, which never touches Status.
 */
using System;
using System.Collections.Generic;

namespace SelviDor
{
    public class HPBIOSSSHConnectionRecord : HPBIOSRecord
    {
        HPBIOSConnection m_Connection;
        String m_IP;
        String m_Hostname;
        List<String> m_ConrepName;
        List<String> m_ConrepValue;
        Dictionary<String, String> m_ConrepDat;
        Dictionary<String, List<System.Management.Automation.PSObject>> m_ConrepDatList;
        Dictionary<String, String> m_NotReplaceList;
        Dictionary<String, String> m_NotReplaceNameList;
        Dictionary<String, List<String>> m_ParameterMapToConrepName;
        Dictionary<String, List<String>> m_ParameterMapToRCUName;
        Dictionary<String, Dictionary<String, String>> m_ParameterMapConrepValueToRCUValues;
        List<String> m_ListMessage;
        List<String> m_Result;

        /// <summary>
        /// Storing null clears only the connection. IP and Hostname keep whatever they held before.
        /// </summary>
        public HPBIOSConnection Connection 
        { 
            get => m_Connection;
            set 
            {
                m_Connection = value;
                if (m_Connection != null)
                {
                    // The copy happens only while m_IP is exactly "", so a value set earlier wins.
                    // For example, if IP was assigned before the connection, it is kept. If IP was
                    // set to null, it is never filled from the connection. A connection whose IP
                    // is "" leaves the field empty.
                    if (m_IP == "" && m_Connection.IP != "") 
                    {
                        m_IP = m_Connection.IP;
                    }
                    // Follows the same rule as IP, applied on its own, so one field can be copied
                    // while the other is kept.
                    if (m_Hostname == "" && m_Connection.Hostname != "")
                    {
                        m_Hostname = m_Connection.Hostname;
                    }
                }
            }
        }
        public String IP { get => m_IP; set => m_IP = value; }
        public String Hostname { get => m_Hostname; set => m_Hostname = value; }
        public List<String> ConrepName { get => m_ConrepName; set => m_ConrepName = value; }
        public List<String> ConrepValue { get => m_ConrepValue; set => m_ConrepValue = value; }
        public Dictionary<String, String> ConrepDat { get => m_ConrepDat; set => m_ConrepDat = value; }
        public Dictionary<String, List<System.Management.Automation.PSObject>> ConrepDatList { get => m_ConrepDatList; set => m_ConrepDatList = value; }

        public Dictionary<String, String> NotReplaceList { get => m_NotReplaceList; set => m_NotReplaceList = value; }

        public Dictionary<String, String> NotReplaceNameList { get => m_NotReplaceNameList; set => m_NotReplaceNameList = value; }

        /// <summary>
        /// Each parameter key maps to a list of names, so one parameter can stand for several
        /// names.
        /// </summary>
        public Dictionary<String, List<string>> ParameterMapToConrepName { get => m_ParameterMapToConrepName; set => m_ParameterMapToConrepName = value; }
        public Dictionary<String, List<string>> ParameterMapToRcuName { get => m_ParameterMapToRCUName; set => m_ParameterMapToRCUName = value; }
        /// <summary>
        /// This is a two-level lookup. The outer key is a parameter and the inner map pairs one
        /// value string with another for that parameter.
        /// </summary>
        public Dictionary<String, Dictionary<String, String>> ParameterMapConrepValueToRcuValues { get => m_ParameterMapConrepValueToRCUValues; set => m_ParameterMapConrepValueToRCUValues = value; }

        public List<string> ListMessage { get => m_ListMessage; set => m_ListMessage = value; }
        public List<string> Result { get => m_Result; set => m_Result = value; }

        public HPBIOSSSHConnectionRecord() 
        {
            m_Connection = null;
            // These must be "" and not null, or the Connection setter's equality checks would
            // never copy the connection's values.
            m_IP = "";
            m_Hostname = "";
            // This is set through the property, which has the same effect as assigning the field.
            Result = new List<string>();
            m_ConrepName = new List<string>();
            m_ConrepValue = new List<string>();
            m_ListMessage = new List<string>();
            m_NotReplaceList = new Dictionary<string, string>();
            m_NotReplaceNameList = new Dictionary<string, string>();
            m_ConrepDatList = new Dictionary<string, List<System.Management.Automation.PSObject>>();
            m_ConrepDat = new Dictionary<string, string>();
            m_ParameterMapToConrepName = new Dictionary<string, List<string>>();
            m_ParameterMapToRCUName = new Dictionary<string, List<string>>();
            m_ParameterMapConrepValueToRCUValues = new Dictionary<string, Dictionary<string, string>>();
        }

        /// <summary>
        /// The first real message replaces a null, empty or default "OK" Message; later ones are
        /// appended on new lines. For example, "OK" then "a" gives "a", and adding "b" gives
        /// "a\nb". Status is left unchanged. The "OK" literal must match
        /// SelviDortatus.OK.ToString().
        /// </summary>
        public void AddStatusMessage(String newMsg)
        {
            if (Message == null || Message.Equals("") || Message.Equals("OK"))
            {
                Message = newMsg;
            }
            else
            {
                Message = Message + "\n" + newMsg;
            }
        }
    }
}
