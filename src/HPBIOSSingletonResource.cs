/*
 * Keeps one shared instance, created on first use under a lock, that serves message strings from
 * the assembly's embedded resources, appends timestamped lines to a history log, reports whether
 * the TestBIOS environment variable is set and holds a local IPv4 address found at construction.
 * Setup failures in the constructor are swallowed, leaving the log writer null or the address
 * empty.
 */
using System;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Management.Automation;
using System.Xml.Serialization;
using System.Security;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;

namespace SelviDor
{
    public class HPBIOSSingletonResource
    {
        private static HPBIOSSingletonResource _uniqueInstance;
        private static readonly object locker = new object();
        private static readonly object loglocker = new object();
        StreamWriter m_logWriter = null;
        ~HPBIOSSingletonResource()
        {
            if (m_logWriter != null)
            {
                m_logWriter.Close();
            }
        }


        private ResourceManager _s_rm;
        private Boolean _s_IsTestSupported;
        private String _ip;
        private HPBIOSSingletonResource()
        {
            _s_rm = null;
            _s_IsTestSupported = false;
            _ip = "";
            try
            {
                // Opened in append mode under the path from HPBIOSUtil; if this fails, m_logWriter
                // stays null and WriteLog writes nothing.
                m_logWriter = new StreamWriter(System.IO.Path.Combine(HPBIOSUtil.GetHPBIOSInstallToolsPath(),"min_conrep\\history.log"), true);
            }
            catch
            {
            }
            try
            {
                // The resources and the test flag are set before the socket work in the same try
                // block, so a socket failure leaves both in place.
                _s_rm = new ResourceManager("SelviDor.Resource.SelviDor", Assembly.GetExecutingAssembly());
                _s_IsTestSupported = (null == System.Environment.GetEnvironmentVariable("TestBIOS")) ? false : true;
                Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP);
                try
                {
                    // Connecting a UDP socket sends nothing; it makes the OS pick the local
                    // address it would route through, which LocalEndPoint then reports. Any
                    // failure leaves _ip empty.
                    sock.Connect("10.0.2.4", 65530);
                    IPEndPoint endPoint = sock.LocalEndPoint as IPEndPoint;
                    _ip = endPoint.Address.ToString();
                }
                finally
                {
                    if (sock != null)
                    {
                        ((IDisposable)sock).Dispose();
                    }
                }
            }
            catch
            {
                
            }
       }

        public static HPBIOSSingletonResource GetInstance()
        {
            lock (locker)
            {
                
                if (_uniqueInstance == null)
                {
                    _uniqueInstance = new HPBIOSSingletonResource();
                }
            }
            return _uniqueInstance;
        }
        public void WriteLog(string msg)
        {
            lock (loglocker)
            {
                if(m_logWriter != null)
                {
                    // Each line is flushed at once, and the separate loglocker keeps lines from
                    // concurrent callers from interleaving.
                    m_logWriter.WriteLine(String.Format("[{0:yyyy-MM-dd HH:mm:ss.ffff}] {1}", System.DateTime.Now, msg));
                    m_logWriter.Flush();
                }
             
               

            }
        }

        public string GetString(string MsgID)
        {
            // A missing ID yields "" rather than null, so callers that format the message get
            // empty text.
            string strValue = _s_rm.GetString(MsgID);
            if (strValue != null)
            {
                return strValue;
            }
            return "";
        }

        public Boolean IsTestSupported()
        {
            return _s_IsTestSupported;
        }

        public String GetLocalIP()
        {
            return _ip;
        }

    }
}
