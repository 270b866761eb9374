/*
 * Bundles a log file path, an untyped cmdlet reference and a list of records of any HPBIOSRecord
 * subtype. The constructor starts the list empty and the cmdlet null, and LogFile stays null until
 * it is set.
 */
using System;
using System.Collections.Generic;

namespace SelviDor
{
    public class HPBIOSSSHConnectionRecordExtentsion
    {
        public HPBIOSSSHConnectionRecordExtentsion() 
        {
            m_ThisCmdlet = null;
            m_HPBIOSRecords = new List<HPBIOSRecord>();
        }

        String m_LogFile;
        /// <summary>
        /// This is typed as object, so any caller-supplied cmdlet instance fits and users must cast
        /// it back themselves.
        /// </summary>
        System.Object m_ThisCmdlet;
        List<HPBIOSRecord> m_HPBIOSRecords;

        public String LogFile { get => m_LogFile; set => m_LogFile = value; }
        public System.Object ThisCmdlet { get => m_ThisCmdlet; set => m_ThisCmdlet = value; }
        public List<HPBIOSRecord> HPBIOSRecords { get => m_HPBIOSRecords; set => m_HPBIOSRecords = value; }
    }
}
