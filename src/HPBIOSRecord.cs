/*
 * Abstract base for result records. Each record starts with Status OK, a Message holding that
 * status's name and an empty Parameters table, and the Exception slot stays null until a caller
 * sets it.
 */
using System;
using System.Collections;

namespace SelviDor
{
    public abstract class HPBIOSRecord
    {
        private SelviDortatus m_Status;
        private String m_Message;
        private Hashtable m_Parameters;
        private Exception m_e;

        public SelviDortatus Status { get => m_Status; set => m_Status = value; }
        public String Message { get => m_Message; set => m_Message = value; }
        public Hashtable Parameters { get => m_Parameters; set => m_Parameters = value; }

        public HPBIOSRecord()
        {
            m_Status = SelviDortatus.OK;
            // Message starts as the enum name of OK, which is the default text that
            // AddStatusMessage in the connection record overwrites.
            m_Message = SelviDortatus.OK.ToString();
            m_Parameters = new Hashtable();
        }

        public Exception RecordException { get => m_e; set => m_e = value; }
    }
}
