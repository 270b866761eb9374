/*
 * Models a session with a target machine and the per-session state that the data adapters read and
 * write. HPBIOSConnection holds the target type, address and an HPBIOSConnectionInfo of paths,
 * platform facts and SSH objects. Each subclass fixes its target type in Init and defines Test and
 * Disconnect for its transport: a local flag, an SSH client, or a WMI credential plus a mapped
 * share. Init doubles as the reset step, so every Disconnect ends by clearing the info fields.
 * Test on SSH and WMI connections can itself ask HPBIOSNet to disconnect the connection when the
 * target looks unreachable.
 */
using System;
using Renci.SshNet;
using System.Management;

namespace SelviDor
{
    public abstract class HPBIOSConnection
    {
        /// <summary>
        /// The info object is created before Init because Init calls its Init. Since Init is
        /// virtual, a subclass override runs here, before the subclass constructor body.
        /// </summary>
        public HPBIOSConnection()
        {
            m_ConnectionInfo = new HPBIOSConnectionInfo();
            Init();
        }
        public HPBIOSTargetType TargetType { get { return m_targetType; } internal set { m_targetType = value; } }
        public String IP { get; internal set; }
        public String Hostname { get; internal set; }
        /// <summary>
        /// Calls Test on every read, so on SSH and WMI connections merely reading it can log and
        /// trigger a disconnect.
        /// </summary>
        public Boolean IsConnected { get { return Test(); } }
        public HPBIOSConnectionInfo ConnectionInfo { get { return m_ConnectionInfo; } internal set { m_ConnectionInfo = value; } }
        protected virtual void Init()
        {
            m_targetType = HPBIOSTargetType.Unknown;
            m_ConnectionInfo.Init();
        }

        public virtual Boolean Test()
        {
            return true;
        }

        public virtual void Disconnect()
        {
            Init();
        }

        ~HPBIOSConnection()
        {
        }



        private HPBIOSConnectionInfo m_ConnectionInfo;
		private HPBIOSTargetType m_targetType;

    }

    /// <summary>
    /// Setters are internal, so only this assembly fills these values. Init sets every string to ""
    /// rather than null, which the WMI Test's == "" checks and the adapters' path concatenation
    /// expect.
    /// </summary>
    public class HPBIOSConnectionInfo
    {
        public HPBIOSConnectionInfo()
        {
            Init();
        }
        public String Username { get { return m_Username; } internal set { m_Username = value; } }
        public String ConrepVersion { get { return m_ConrepVersion; } internal set { m_ConrepVersion = value; } }
        public String OriginatingPlatform { get { return m_OriginatingPlatform; } internal set { m_OriginatingPlatform = value; } }
        public String OriginatingFamily { get { return m_OriginatingFamily; } internal set { m_OriginatingFamily = value; } }
        public String OriginatingRomDate { get { return m_OriginatingRomDate; } internal set { m_OriginatingRomDate = value; } }
        public String OriginatingProcessorManufacturer { get { return m_OriginatingProcessorManufacturer; } internal set { m_OriginatingProcessorManufacturer = value; } }
        public String ProcessorInfo { get { return m_ProcessorInfo; } internal set { m_ProcessorInfo = value; } }
        public String ShareFolder { get { return m_ShareFolder; } internal set { m_ShareFolder = value; } }
        public String ShareFolderForRemote { get { return m_ShareFolderForRemote; } internal set { m_ShareFolderForRemote = value; } }
        public String ClientIPForWinPE { get { return m_ClientIPForWinPE; } internal set { m_ClientIPForWinPE = value; } }
        public String ExecutionTimeString { get { return m_ConrepExecutionTimeString; } internal set { m_ConrepExecutionTimeString = value; } }
        public String ConrepDataFile { get { return m_conrepDataFile; } internal set { m_conrepDataFile = value; } }
        public String ConrepOutputFile { get; internal set; }
        public String RcuDataFile { get; internal set; }
        public String RcuOutputFile { get; internal set; }
        public String WinPEFlagFile { get; internal set; }
        public String TargetEnvDataFile { get { return m_TargetEnvDataFile; } internal set { m_TargetEnvDataFile = value; } }
        public String TargetPCIInfoFile { get { return m_TargetPCIInfoFile; } internal set { m_TargetPCIInfoFile = value; } }
        public SshClient SshClient { get { return m_sshClient; } internal set { m_sshClient = value; } }
        public ShellStream ShellStream { get { return m_shellStream; } internal set { m_shellStream = value; } }
        public String ShellReturnMessage { get { return m_returnMessage; } internal set { m_returnMessage = value; } }
        /// <summary>
        /// Drops the SSH client and shell stream without disconnecting them.
        /// HPBIOSSSHConnection.Disconnect closes the client before calling this.
        /// </summary>
        public void Init()
        {
            m_ShareFolder = "";
            m_ShareFolderForRemote = "";
            m_ClientIPForWinPE = "";
            m_conrepDataFile = "";
            WinPEFlagFile = "";
            ConrepOutputFile = "";
            RcuDataFile = "";
            RcuOutputFile = "";
            m_TargetEnvDataFile = "";
            m_TargetPCIInfoFile = "";
            m_Username = "";
            m_ConrepVersion = "";
            m_OriginatingPlatform = "";
            m_OriginatingFamily = "";
            m_OriginatingRomDate = "";
            m_OriginatingProcessorManufacturer = "";
            m_ProcessorInfo = "";
            m_ConrepExecutionTimeString = "";
            m_returnMessage = "";
            m_sshClient = null;
            m_shellStream = null;
        }

        private String m_ConrepExecutionTimeString;
        private String m_ConrepVersion;
        private String m_OriginatingFamily;
        private String m_OriginatingPlatform;
        private String m_OriginatingProcessorManufacturer;
        private String m_OriginatingRomDate;
        private String m_ProcessorInfo;
        private String m_ShareFolder;
        private String m_ShareFolderForRemote;
        private String m_ClientIPForWinPE;
        private String m_TargetEnvDataFile;
        private String m_TargetPCIInfoFile;
        private String m_Username;
        private String m_conrepDataFile;
        private String m_returnMessage;
        private ShellStream m_shellStream;
        private SshClient m_sshClient;
    }

    /// <summary>
    /// Local-machine connection where being connected is only a flag: true from the constructor,
    /// false after Disconnect. Nothing in this class sets it back to true.
    /// </summary>
    public class HPBIOSLOCALWINConnection : HPBIOSConnection
    {
        public HPBIOSLOCALWINConnection()
        {
            // Init runs twice, once from the base constructor and once here.
            m_Connected = true;
            Init();
        }
        protected override void Init()
        {
            base.Init();
            this.TargetType = HPBIOSTargetType.LocalHost;
        }

        public override void Disconnect()
        {
            m_Connected = false;
            Init();
        }
        public override Boolean Test()
        {
            return m_Connected;
        }

        ~HPBIOSLOCALWINConnection()
        {
        }

        private Boolean m_Connected;

    }

    public class HPBIOSSSHConnection : HPBIOSConnection
    {
        /// <summary>
        /// The client and stream are stored after Init because Init resets them to null.
        /// </summary>
        public HPBIOSSSHConnection(SshClient c, ShellStream s)
        {
            Init();
            this.ConnectionInfo.SshClient = c;
            this.ConnectionInfo.ShellStream = s;
        } 
        public HPBIOSSSHConnection()
        {
            Init();
        }

        protected override void Init()
        {
            base.Init();
            this.TargetType = HPBIOSTargetType.iLOWinPE;
        }

        /// <summary>
        /// A disconnected client, or the exception from a null client, logs a message and asks
        /// HPBIOSNet to disconnect this connection before returning false.
        /// </summary>
        public override Boolean Test()
        {
            try
            {
                if (this.ConnectionInfo.SshClient.IsConnected == true)
                {
                    return true;
                }
                else
                {
                    HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("SSH target {0} is disconnected",this.IP));
                    HPBIOSNet.GetInstance().DisconnectHPBIOSConnection(this);
                    return false;
                }
            }
            catch(Exception)
            {
                HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("SSH target {0} is disconnected2", this.IP));
                HPBIOSNet.GetInstance().DisconnectHPBIOSConnection(this);
                return false;
            }
        }
        /// <summary>
        /// Disconnects and disposes the client if one is present, then resets. If either call
        /// throws, Init still runs, so the fields are cleared either way.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                if (this.ConnectionInfo.SshClient != null)
                {
                    HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("SSH target {0} actively disconnect the connection", this.IP));
                    this.ConnectionInfo.SshClient.Disconnect();
                    this.ConnectionInfo.SshClient.Dispose();
                }
                Init();
            }
            catch
            {
                Init();
            }
        }

        /// <summary>
        /// Same cleanup as Disconnect, run by the garbage collector, without the log message.
        /// </summary>
        ~HPBIOSSSHConnection()
        {
            try
            {
                if (this.ConnectionInfo.SshClient != null)
                {
                    this.ConnectionInfo.SshClient.Disconnect();
                    this.ConnectionInfo.SshClient.Dispose();
                }
                Init();
            }
            catch
            {
                Init();
            }
        }

    }

    public class HPBIOSWMIConnection : HPBIOSConnection
    {
        public HPBIOSWMIConnection()
        {
            Init();
        }
        protected override void Init()
        {
            base.Init();
            this.TargetType = HPBIOSTargetType.Windows;
        }

        /// <summary>
        /// Connected means the username, IP and stored credential are all non-empty and the share
        /// folder is set and exists as a directory after ConvertUNCPath. Missing credentials only
        /// return false, while an unreachable share or any exception also asks HPBIOSNet to
        /// disconnect.
        /// </summary>
        public override Boolean Test()
        {
            try
            {
                if (this.ConnectionInfo.Username == "" || this.IP == "" || "" == HPBIOSNet.RetrieveCredential(this))
                {
                    HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("WMI target {0} is disconnected", this.IP));
                    return false;
                }

                if (this.ConnectionInfo.ShareFolder != "" && System.IO.Directory.Exists(HPBIOSUtil.ConvertUNCPath(this.ConnectionInfo.ShareFolder)))
                {
                    return true;
                }
                else
                {
                    HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("WMI target {0} is disconnected2", this.IP));
                    HPBIOSNet.GetInstance().DisconnectHPBIOSConnection(this);
                    return false;
                }
            }
            catch
            {
                HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("WMI target {0} is disconnected3", this.IP));
                HPBIOSNet.GetInstance().DisconnectHPBIOSConnection(this);
                return false;
            }
        }
        public override void Disconnect()
        {
            // The mapped share is removed with net use /DELETE only when a share folder was set;
            // Init then clears it.
            if (this.ConnectionInfo.ShareFolder != "")
            {
                HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("WMI target {0} actively disconnect the connection", this.IP));
                HPBIOSUtil.RunCommandLine("net use " + this.ConnectionInfo.ShareFolder + "  /DELETE", 30000);
            }
            Init();
        }

        ~HPBIOSWMIConnection()
        {
        }

    }
}
