using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
using SelviDor.Utility;

namespace SelviDor
{
    public static class HPBIOSUtil
    {
        /// <summary>
        /// This class contains utility functions for use by the SelviDor Modules.
        /// </summary>

        const int LOGON32_LOGON_INTERACTIVE = 2;
        const int LOGON32_LOGON_NETWORK = 3;
        const int LOGON32_LOGON_BATCH = 4;
        const int LOGON32_LOGON_SERVICE = 5;
        const int LOGON32_LOGON_UNLOCK = 7;
        const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;
        const int LOGON32_LOGON_NEW_CREDENTIALS = 9;

        const int LOGON32_PROVIDER_DEFAULT = 0;

        public static bool isGuestAccountRemoved;
        
        //advapi32.dll
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(
            string lpszUsername,
            string lpszDomain,
            string lpszPassword,
            int dwLogonType,
            int dwLogonProvider,
            out IntPtr phToken
        );

        //Kernel32.dll
        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern int GetLastError();

        [DllImport("Kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);


        //Return: 
        //     True for the logon succeeding.

        public static bool LogOnUser(string sDomain, string sUser, string sPassword)
        {
            IntPtr handle;    //id token
            int cnt = 0;
            bool loggedOn = false;

            while (!loggedOn && cnt < 2) //The maximal retries cnt is 2
            {
                loggedOn = HPBIOSUtil.LogonUser(sUser, sDomain, sPassword, LOGON32_LOGON_INTERACTIVE,
                        LOGON32_PROVIDER_DEFAULT, out handle);
                if (loggedOn)
                {
                    CloseHandle(handle);
                    return true;
                }

                int logonCode = GetLastError();

                switch (logonCode)
                {
                    case 1326://0x052E ERROR_LOGON_FAILURE ---There password is wrong
                        return false;

                    //****  we see this wrong sometimes *****/
                    case 126://0x07E  ERROR_MOD_NOT_FOUND ---The module can be found, sometimes the ntlm authentication failed
                        {
                            cnt++;
                            if (cnt > 2)
                                return false;
                            continue;
                        }

                    case 1314://0x0522 ERROR_PRIVILEGE_NOT_HELD ---not hold the privilege, don't hold the SE_TCB_NAME Privilege
                        return false;

                    default:
                        return false;
                }

            }
            return false;
        }

        /// <summary>
        /// Return: 
        ///     True for compare OK.
        /// </summary>
        /// <param name="removeCharacters"></param>
        /// <returns></returns>
        public static bool ContainsString(string src, string target, string[] removeCharacters)
        {
            foreach (string c in removeCharacters)
            {
                // Remove invisible charactor
                src = src.Replace(c, string.Empty);
                target = target.Replace(c, string.Empty);
            }

            if ((src.Contains(target) || target.Contains(src)))
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }
        
        /// <summary>
        /// This function is used to detect whether the machine is local machine.
        /// </summary>
        /// <param name="hostNameOrAddress"></param>
        /// <returns></returns>
        public static bool IsLocalhost(string hostNameOrAddress)
        {

            if (string.IsNullOrEmpty(hostNameOrAddress)) return false;
            try
            {
                IPAddress[] hostIPs = Dns.GetHostAddresses(hostNameOrAddress);
                IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());
                return hostIPs.Any(hostIP =>
                {
                    return IPAddress.IsLoopback(hostIP) || localIPs.Contains(hostIP);
                });
            }
            catch
            {
                return false;
            }
        }


        public static int GetServerPlatformNum(string platformInfo)
        {
            int num = 0;

            try
            {
                Match m0 = Regex.Match(platformInfo, @"Gen\d+|G\d+");
                Match m1 = Regex.Match(m0.Value, @"\d+");
                if (m1.Success)
                { 
                    return Convert.ToInt32(m1.Value); 
                }
            }
            catch 
            {
                return num;
            }

            return num;
        }
        #region Share folder function
        /// <summary>
        /// Read the IP or host name specified in UNC path
        /// If UNC path has the IP address
        /// </summary>
        /// <param name="path">UNC path </param>
        /// <returns>string: return IP from the path</returns>
        public static string ReadIPHostFromUNCPath(string path)
        {
            string newPath = path;
            if (path.StartsWith(@"\\"))
            {
                newPath = newPath.Substring(2);
                newPath = newPath.Substring(0, newPath.IndexOf(@"\"));
            }

            return newPath;
        }

        /// <summary>
        /// Check if the specified account is allowed to access from network. We can set the Local security policy
        /// by using the commad: "Secedit /export /cfg C:\user_rigths.inf".
        /// 
        /// Return: 
        ///     True means the specidief account is allowed for network access;
        ///     False means the specidief account is forbiden for network access.
        /// 
        /// </summary>
        /// <param name="account">the specified  account</param>
        /// <returns>return: True means the specidief account is allowed for network access;
        ///     False means the specidief account is forbiden for network access.</returns>
        public static bool IsAccountAllowAccess(string account)
        {

            lock (locker)
            {
                RunPSSript runPS = new RunPSSript();
                string cmd = "param()  $returndata=@(); $returnstring=\"\"; SecEdit /export /cfg currpolicy.inf > $null; " +
                        "$allcontent = Get-Content currpolicy.inf -Raw; if($allcontent.Contains(\"SeDenyNetworkLogonRight\")) {  $lines = Get-Content currpolicy.inf; for($i=0; $i -lt $lines.Length; $i++) { if($lines[$i].Contains(\"SeDenyNetworkLogonRight\")) {  $returnstring = $lines[$i];   break; } } } " +
                        "try {Remove-Item .\\currpolicy.inf; } catch {} " +
                        "$returndata += $returnstring; " +
                        " return $returndata;";

                runPS.AddScript(cmd);

                if (runPS.RunPSScriptSync())
                {
                    if (runPS.Results.Count == 1)
                    {
                        string[] results = Convert.ToString(runPS.Results.ElementAt<PSObject>(0).BaseObject).Replace("SeDenyNetworkLogonRight =", "").Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (results != null && results.Contains<string>("Guest", StringComparer.OrdinalIgnoreCase))
                        {
                            /* Start:  Processing if the denial list has the Guest account */
                            long ret = LsaUtility.SetAccountRight("Guest", "SeDenyNetworkLogonRight", false);
                            if (ret == 0) /* The retult depend on the localized OS environment  */
                            {
                                isGuestAccountRemoved = true;        /* we removed the Guest from the network denial list. */
                                HPBIOSSingletonResource.GetInstance().WriteLog("Success to remove the Guest account from the network denial list.");
                                return true;  /* We pass if the Guest account via the network has been removed from the network denial list. */
                            }
                            else
                            {
                                /* We cannot remove the Guest; the Guest account is in the network denial list. */
                                isGuestAccountRemoved = false;
                                HPBIOSSingletonResource.GetInstance().WriteLog("Value of Management client's Local security policy item \"User Rights Assignment-->Deny access to this computer from the network\" is " + string.Join(",", results) + ".");
                                return false;  /* We fail if the Guest account via the network is in the network denial list. */
                            }
                            /* End:  Processing if the denial list has the Guest account */
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
                return true; /* We pass if the Guest account via the network is not in the network denial list. */
            }

        }

        /// <summary>
        /// Create a share and grant full control for Everyone. 
        /// Note: the share can be created only one time.
        ///     Because the local folder for share sometimes will can be cleard 
        ///     at the end of  module running.
        /// For example, by closing powershell, the folder may be removed.
        /// </summary>
        /// <param name="path">Local path to create the share</param>
        /// <returns>Return the UNC path</returns>
        public static string CreateLocalShareForEveryone(string path)
        {
            string cmd;
            lock (locker)
            {
            
                if (m_static_local_share == null || m_static_local_share == "")
                {
                    cmd = "net user guest /active:yes";
                    HPBIOSUtil.RunCommandLine(cmd);


                    cmd = "share hpbiosshare=\"" + path + "\" /GRANT:Everyone,FULL";            
                    RunProgram("net.exe", cmd);

                    cmd = "\"" + path + "\" /grant Everyone:F /inheritance:e /T";
                    RunProgram("icacls.exe", cmd);

                    string ip = HPBIOSSingletonResource.GetInstance().GetLocalIP();
                    string UNCPath = "\\\\" + ip + "\\hpbiosshare";

                    m_static_local_share = UNCPath;
                }
                return m_static_local_share;
            }
        }


        /// <summary>
        /// Convert the normal UNC path to cross-platform UNC path.
        /// An IPv6 host is converted to its ipv6-literal.net form, other paths stay unchanged.
        /// </summary>
        /// <param name="UNCPath">the path to convert</param>
        /// <returns>cross-platform UNC path</returns>
        public static string ConvertUNCPath(string UNCPath)
        {
            string convertPath = UNCPath;
            if (convertPath.StartsWith(@"\\") && convertPath.Contains(":"))
            {
                int index = convertPath.IndexOf(@"\", 2);

                if (index > 0)
                {
                    string head = convertPath.Substring(0, index);
                    convertPath = convertPath.Substring(index);
                    head = head.Replace(":", "-");
                    head = head.Replace("%", "s");
                    convertPath = head + ".ipv6-literal.net" + convertPath;
                }
            }
            return convertPath;
        }

        /// <summary>
        /// Convert PSCredential to username and password
        /// </summary>
        /// <param name="cred">PSCredenial</param>
        /// <param name="username">username of the PSCredenial</param>
        /// <param name="password">username of the PSCredenial</param>
        public static void RetrieveUserPassFromCredential(PSCredential cred, ref string username, ref string password)
        {
            username = cred.UserName;
            password = "";
            IntPtr ptr = Marshal.SecureStringToBSTR(cred.Password);
            try
            {
                password = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.FreeBSTR(ptr);
            }
        }

        #endregion

        /// <summary>
        /// Return:
        ///   the path where SelviDor_Tools is located for run
        /// </summary>
        public static string GetHPBIOSInstallToolsPath()
        {
            try
            {
                string env = System.Environment.GetEnvironmentVariable("ProgramFiles");  
                return env + "\\MellaDor\\PowerShell\\Modules\\SelviDor\\Tools\\";
            }
            catch (Exception)
            {
                return "C:\\Program Files\\MellaDor\\PowerShell\\Modules\\SelviDor\\Tools\\";
            }
        }

        /// <summary>
        /// Return:
        ///   the path where SelviDor_Tools is located for run
        /// </summary>
        public static string GetHPBIOSInstallToolsPathWithoutEndingSlash()
        {
            try
            {
                string env = System.Environment.GetEnvironmentVariable("ProgramFiles");
                return env + "\\MellaDor\\PowerShell\\Modules\\SelviDor\\Tools";
            }
            catch (Exception)
            {
                return "C:\\Program Files\\MellaDor\\PowerShell\\Modules\\SelviDor\\Tools";
            }
        }

        static private string m_static_local_share = "";
        static private readonly object locker = new object();


        
        /// <summary>
        /// Run the command line
        /// 
        ///     OutputDataReceived is called many times. Need a global StringBuilder output here to store part of the output log data
        ///     ErrorDataReceived is called many times. Need a global StringBuilder output here to store part of the output log data
        /// </summary>
        /// <param name="cmd">The command line to run</param>
        /// <returns>Run result of the cmd</returns>
        public static string RunCommandLine(string cmd, int timeout = 30000)
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.Arguments = "/C " + cmd;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;

                StringBuilder output = new StringBuilder();
                StringBuilder error = new StringBuilder();


                DataReceivedEventHandler OutputDataReceivedDelegate = null;
                DataReceivedEventHandler ErrorDataReceivedDelegate = null;


                using (AutoResetEvent outputWaitHandle = new AutoResetEvent(false))
                using (AutoResetEvent errorWaitHandle = new AutoResetEvent(false))
                {
                    if(OutputDataReceivedDelegate == null)
                        OutputDataReceivedDelegate = delegate(object sender, DataReceivedEventArgs e)
                        {
                            if (e.Data == null)
                            {
                                outputWaitHandle.Set();
                            }
                            else
                            {
                                output.AppendLine(e.Data);
                            }
                        };
                    p.OutputDataReceived += OutputDataReceivedDelegate;

                    if (ErrorDataReceivedDelegate == null)
                        ErrorDataReceivedDelegate = delegate(object sender, DataReceivedEventArgs e)
                        {
                            if (e.Data == null)
                            {
                                errorWaitHandle.Set();
                            }
                            else
                            {
                                error.AppendLine(e.Data);
                            }
                        };
                    p.ErrorDataReceived += ErrorDataReceivedDelegate;


                    p.Start();

                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();

                    if (p.WaitForExit(timeout) &&
                        outputWaitHandle.WaitOne(timeout))
                    {
                        errorWaitHandle.WaitOne(timeout);
                    }


                    p.OutputDataReceived -= OutputDataReceivedDelegate;
                    p.OutputDataReceived -= ErrorDataReceivedDelegate;
                }


                return output.ToString() + error.ToString();
            }
        }


        /// <summary>
        /// Execute the XCopy command and return the output of the command in string.
        /// If starting the command fails, the exception message is returned.
        /// </summary>
        /// <param name="xcopy_cmd">The specifed script</param>
        /// <param name="milliseconds">Value&lt;=0 for infinite waiting and 
        /// Value>0 for waiting with a specified timeout</param>
        /// <returns>Return the output of the script</returns>
        static public string RunXCopyCommand(string xcopy_cmd, int milliseconds = -1)
        {
            string output = "";

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.UseShellExecute = false;


                //For example the xcopy_cmd is :: xcopy g:\test b:\

                // xcopy_cmd = C:\Windows\system32\cmd.exe /c xcopy g:\test b:\
                // use cmd to start xcopy_cmd. Note: cmd /c means terminate after done. 
                startInfo.FileName = "cmd.exe"; 
                startInfo.Arguments = "/C " + xcopy_cmd;

                startInfo.RedirectStandardOutput = true;

                using (Process process = Process.Start(startInfo))
                {
                    var readTask = process.StandardOutput.ReadToEndAsync();
                    if (milliseconds <= 0)
                    {
                        process.WaitForExit();
                        output = readTask.Result;
                    }
                    else
                    {
                        if (process.WaitForExit(milliseconds) && readTask.Wait(milliseconds))
                        {
                            output = readTask.Result;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                output = ex.Message;
            }

            return (output);
        }

        /// <summary>
        /// Grant a user the permission to all files and sub-folders.
        /// </summary>
        /// <param name="FolderPath">the directory to change</param>
        /// <param name="username">the user to change</param>
        /// <returns>success or not</returns>
        public static bool SetFolderPermissionToUser(string FolderPath, string username)
        {
            DirectoryInfo dfo = new DirectoryInfo(FolderPath);
            DirectorySecurity sec = dfo.GetAccessControl();
            sec.AddAccessRule(new FileSystemAccessRule(username, FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow));
            dfo.SetAccessControl(sec);
            return true;
        }

        public static bool SetFolderPermissionToUser2(string FolderPath, string username)
        {
            ManagementObject __securitySetting =
                new ManagementObject(String.Format("Win32_LogicalFileSecuritySetting.Path='{0}'",
                FolderPath));
            //should be something like: 'File=\"Server\\\\folder1\"
            ManagementBaseObject __outParams = __securitySetting.InvokeMethod(
                "GetSecurityDescriptor", null, null);
            if ((uint)__outParams.Properties["ReturnValue"].Value != 0)
                return false;
            ManagementBaseObject __descriptor =
                (ManagementBaseObject)__outParams.Properties["Descriptor"].Value;
            List<ManagementBaseObject> __dacl =
                new List<ManagementBaseObject>();
            ManagementBaseObject[] __existingDacl =
                __descriptor.Properties["Dacl"].Value as ManagementBaseObject[];
            if (__existingDacl != null)
                __dacl.AddRange(__existingDacl);
            ManagementClass __trusteeClass = new ManagementClass("win32_trustee");
            __trusteeClass.Properties["Name"].Value = username;
            __trusteeClass.Properties["Domain"].Value = null;//if you use it you will get problems with the user, pass null to find all kind of users
            ManagementClass __aceClass =
                new ManagementClass("win32_ace");
            __aceClass.Properties["AccessMask"].Value = 2097151;
            __aceClass.Properties["AceFlags"].Value =
                (AceFlags.ObjectInheritAce | AceFlags.ContainerInheritAce | AceFlags.NoPropagateInheritAce);
            __aceClass.Properties["AceType"].Value =
                AceType.AccessAllowed;
            __aceClass.Properties["Trustee"].Value = __trusteeClass;
            __dacl.Add(__aceClass);
            ManagementBaseObject __setMethodParams =
                __securitySetting.GetMethodParameters("SetSecurityDescriptor");
            __descriptor.Properties["Dacl"].Value = __dacl.ToArray();
            __setMethodParams["Descriptor"] = __descriptor;
            ManagementBaseObject __setOutParams =
                __securitySetting.InvokeMethod("SetSecurityDescriptor", __setMethodParams, null);
            uint ret = (uint)__setOutParams.Properties["ReturnValue"].Value;
            if (ret == 0)
            {
                return true;
            }
            return false;
        }

        public static bool SetFolderPermissionToUser3(string FolderPath, string username)
        {
            string cmd = "\"" + FolderPath + "\" /grant \"" + username + ":(OI)(CI)F\"";
            RunProgram("icacls.exe", cmd);
            return true;
        }

        private static void RunProgram(string fileName, string arguments, int timeout = 30000)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            using (Process p = Process.Start(startInfo))
            {
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit(timeout);
            }
        }
    }

}
