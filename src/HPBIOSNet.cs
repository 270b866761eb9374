/*
 * Drives BIOS configuration reads and writes on local or remote machines by launching batch
 * scripts on the target and then polling result files that the scripts write into a shared folder.
 * A caller first passes a record to CreateHPBIOSConnection. That method resolves the address,
 * picks credentials, and tries a local logon, a WMI connection or an SSH shell in turn. The chosen
 * connection is registered with its password in two static collections, and GetConnectionReady
 * then sets share paths, runs ExecuteInitCommand and checks the platform. ExecuteSetCommand reuses
 * the timestamp and file paths stored on the connection by the latest ExecuteGetCommand, so a get
 * must come first. Result files are tracked per connection, and older ones are deleted whenever
 * new ones are registered, all under one shared lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Management;
using System.Management.Automation;
using System.IO;
using System.Threading;
using System.Xml;

using Renci.SshNet;

namespace SelviDor
{
    /// <summary>
    /// Only one instance exists, obtained through GetInstance, because the constructor is private.
    /// Connection state lives in static fields, so the static RetrieveCredential sees the same
    /// registrations as the instance methods.
    /// </summary>
    public class HPBIOSNet
    {
        /*
        function for create HPBIOSConnection as Singleton Design pattern
        **/
        private HPBIOSNet()
        {
        }

        /// <summary>
        /// The finalizer has an empty body, so SSH clients and resources are released only through
        /// DisconnectHPBIOSConnection or DisconnectAllHPBIOSConnections.
        /// </summary>
        ~HPBIOSNet()
        {
        }

        /// <summary>
        /// Created lazily by GetInstance and never reset anywhere in this class.
        /// </summary>
        private static HPBIOSNet _uniqueInstance;

        /// <summary>
        /// Takes the lock on every call, so two threads asking at once still get the same object.
        /// The return reads the field after the lock is released, and by then it is non-null.
        /// </summary>
        public static HPBIOSNet GetInstance()
        {
            lock (locker)
            {
                if (_uniqueInstance == null)
                {
                    _uniqueInstance = new HPBIOSNet();
                }
            }
            return _uniqueInstance;
        }

        /*
        This function is for reading data when executing an HPBIOS get/set/init command. 
        **/
        private string ReadShellStream(ShellStream s, int wait_time_before_reading = 0)
        {
            // Stays empty when no data is waiting, so callers can append the result without
            // checking for null.
            string retString = "";

            // A positive wait gives the remote shell time to produce output before the single
            // non-blocking availability check below.
            if (wait_time_before_reading > 0)
            {
                Thread.Sleep(wait_time_before_reading);
            }
            // Only what is buffered at this moment is read. Output arriving later is left for the
            // next call, which is why callers loop or append extra reads.
            if (s.DataAvailable)
            {
                retString = s.Read();
            }

            return retString;
        }

        /*
        This function is for writing a command to target when excuting an HPBIOS get/set/init command. 
        **/
        private void WriteShellStream(String cmd, ShellStream s)
        {
            // Write command
            s.WriteLine(cmd);
        }

        /// <summary>
        /// Prepares the target and runs ForCheckEnv.bat on it with a fresh timestamp, so that PCI
        /// info, environment and, for WinPE, flag files appear under min_conrep in the share.
        /// Returns true when the script was launched (LocalHost, Windows) or its flag file showed
        /// up (iLOWinPE). Any other target type returns false.
        /// </summary>
        public bool ExecuteInitCommand(HPBIOSSSHConnectionRecord oar)
        {
            // The timestamp is 18 digits of local time, down to ten-thousandths of a second,
            // followed by the managed thread id; for thread 7 the text ends in that 7. Adding the
            // thread id keeps names distinct when two threads start in the same tick, and every
            // file name for this run embeds the value.
            oar.Connection.ConnectionInfo.ExecutionTimeString = String.Format("{0:yyyyMMddHHmmssffff}{1}", DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId);
            // The leading underscore joins the timestamp to file base names, giving for example
            // env_<stamp>.txt. The same text is passed to the batch scripts as the run id.
            string timestampstring = "_" + oar.Connection.ConnectionInfo.ExecutionTimeString;

            HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Executing Init operation to {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
            // Paths are built with backslashes against ShareFolder, which GetConnectionReady sets
            // before it calls this method.
            oar.Connection.ConnectionInfo.TargetPCIInfoFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\pci_info" + timestampstring + ".reg";
            oar.Connection.ConnectionInfo.TargetEnvDataFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\env" + timestampstring + ".txt";
            if (oar.Connection.TargetType == HPBIOSTargetType.iLOWinPE)
            {
                // The WinPE side creates this flag file once the script has reached the share; it
                // is the host's only sign that the remote command ran.
                oar.Connection.ConnectionInfo.WinPEFlagFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\" + timestampstring + ".flag.txt";
            }
            // First deletes flag and conrep files left from earlier runs of this connection, then
            // records the new paths for the next cleanup.
            AddNewConnectionFilesAndRemoveOldFiles(oar.Connection, true);
            string cmd = "";
            if (oar.Connection.TargetType == HPBIOSTargetType.LocalHost)
            {
                // The script path is quoted because ShareFolder is a local install path that may
                // contain spaces.
                cmd = "\"" + Path.Combine(oar.Connection.ConnectionInfo.ShareFolder, "scripts\\ForCheckEnv.bat") + "\" LocalHost " + timestampstring;
                HPBIOSUtil.RunCommandLine(cmd, 30000);
                return true;
            }
            else if (oar.Connection.TargetType == HPBIOSTargetType.iLOWinPE)
            {
                // Attempt counter for the do-while below. It allows up to six sends, but a flag
                // check follows only the first five, and the success test further down requires
                // the flag to have been found within those five.
                int count = 0;
                do
                {
                    count++;
                    // Clearing the console first keeps earlier output from mixing with the replies
                    // to the next commands.
                    InvokeSSHCommand((HPBIOSSSHConnection)oar.Connection, "cls", 1000);
                    // Maps the host share from WinPE as Guest. Piping echo feeds an empty line to
                    // any prompt net use raises, so the remote console does not sit waiting for
                    // input.
                    cmd = "echo | net use * " + oar.Connection.ConnectionInfo.ShareFolderForRemote + " /user:Guest";
                    InvokeSSHCommand((HPBIOSSSHConnection)oar.Connection, cmd, 1000);
                    // Passes the share path as WinPE sees it, the run id, and the host address
                    // that GetConnectionReady read from that share path.
                    cmd = oar.Connection.ConnectionInfo.ShareFolderForRemote + "\\scripts\\ForCheckEnv.bat WinPE " + timestampstring + " " + oar.Connection.ConnectionInfo.ClientIPForWinPE;
                    InvokeSSHCommand((HPBIOSSSHConnection)oar.Connection, cmd, 1000);
                }
                while (count <= 5 && !CheckWinPEFlagFile(oar));

                // Recover Guest account
                if (HPBIOSUtil.isGuestAccountRemoved)
                {
                    // Runs only when HPBIOSUtil flagged that Guest had been taken out of the
                    // network logon deny right. The script exports the local security policy with
                    // SecEdit to currpolicy.inf, returns the SeDenyNetworkLogonRight line or an
                    // empty string, and deletes the export.
                    RunPSSript psc = new RunPSSript();
                    string script = "param()  $returndata=@(); $returnstring=\"\"; SecEdit /export /cfg currpolicy.inf > $null; $allcontent = Get-Content currpolicy.inf -Raw; if($allcontent.Contains(\"SeDenyNetworkLogonRight\")) {  $lines = Get-Content currpolicy.inf; for($i=0; $i -lt $lines.Length; $i++) { if($lines[$i].Contains(\"SeDenyNetworkLogonRight\")) {  $returnstring = $lines[$i];   break; } } } try {Remove-Item .\\currpolicy.inf; } catch {} $returndata += $returnstring;  return $returndata;";
                    psc.AddScript(script);
                    // Exactly one result is expected because the script returns a one-element
                    // array.
                    if (psc.RunPSScriptSync() && psc.Results.Count == 1)
                    {
                        // Strips the right name and splits the rest at commas. For example,
                        // 'SeDenyNetworkLogonRight = Guest,Other' gives [Guest, Other], and an
                        // empty line gives an empty array.
                        string[] items = Convert.ToString(psc.Results.ElementAt(0).BaseObject).Replace("SeDenyNetworkLogonRight =", "").Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        // Guest is put back into the deny right only when it is not already
                        // listed; the comparison ignores case.
                        if (items == null || !items.Contains("Guest", StringComparer.OrdinalIgnoreCase))
                        {
                            // A result of 0 counts as success and clears the flag, so later init
                            // runs skip this block. On failure the flag stays set and the next
                            // init tries again.
                            long result = Utility.LsaUtility.SetAccountRight("Guest", "SeDenyNetworkLogonRight", true);
                            if (result == 0)
                            {
                                HPBIOSUtil.isGuestAccountRemoved = false;
                                HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Success to restore the Guest account in the network denial list ", oar.IP));
                            }
                            else
                            {
                                HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Fail to restore the Guest account in the network denial list ", oar.IP));
                            }
                        }
                    }
                }

                // count stays at 5 or less only when CheckWinPEFlagFile succeeded. After a sixth
                // send count is 6, and execution falls through to return false.
                if (count <= 5)
                {
                    return true;
                }
            }
            else if (oar.Connection.TargetType == HPBIOSTargetType.Windows)
            {
                // The password stored at registration is needed both for mapping the admin share
                // and for the WMI call below.
                string passwdstring = RetrieveCredential(oar.Connection);
                // Maps the target's share with the user's credentials only when it is not
                // reachable yet. The values go in as script parameters rather than being pasted
                // into the command text.
                if (!Directory.Exists(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ShareFolderForRemote)))
                {
                    RunPSSript netuse = new RunPSSript();
                    netuse.AddScript(@"param($share, $user, $pass) & net use $share $pass ""/User:$user""");
                    netuse.AddInputParam("share", HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ShareFolderForRemote));
                    netuse.AddInputParam("user", oar.Connection.ConnectionInfo.Username);
                    netuse.AddInputParam("pass", passwdstring);
                    netuse.RunPSScriptSync();
                }

                // Creates the tools folder on the target through the share when it is absent, so
                // robocopy has a destination.
                if (!Directory.Exists(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ShareFolder)))
                {
                    cmd = "md " + HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ShareFolder);
                    HPBIOSUtil.RunCommandLine(cmd, 30000);
                }
                // Copies the whole local tools tree, subfolders included, to the target, so the
                // scripts run there are the host's copies.
                cmd = String.Format("robocopy \"{0}\" {1} /s /e", HPBIOSUtil.GetHPBIOSInstallToolsPathWithoutEndingSlash(), HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ShareFolder));
                HPBIOSUtil.RunCommandLine(cmd, 30000);
                cmd = String.Format("del  \"{0}\\min_conrep\\history.log\"", HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ShareFolder));
                HPBIOSUtil.RunCommandLine(cmd, 30000);

                // For using Hyper-V WMI to create remote process
                RunPSSript psc = new RunPSSript();
                // Starts ForCheckEnv.bat on the target through Win32_Process.Create under the
                // given credentials. It then polls Get-Process every 500 ms until that process id
                // is gone, so RunPSScriptSync returns only after the script ends, or at once if
                // creation failed. The fixed c:\SelviDor_Tools path is the folder that ShareFolder
                // reaches through c$.
                string script = @"param($user, $pass, $target, $id) $secpasswd = ConvertTo-SecureString $pass -AsPlainText -Force; $mycreds = New-Object System.Management.Automation.PSCredential($user, $secpasswd); $ret = invoke-wmimethod -path win32_process -name create -argumentlist ""cmd.exe /c `""c:\SelviDor_Tools\scripts\ForCheckEnv.bat Windows $id`"""" -ComputerName $target -Credential $mycreds; if($ret.ReturnValue -eq 0) {while($true) { $process = Get-Process -Id $ret.ProcessId -ComputerName $target; if($process -eq $null) { break; } else { sleep -Milliseconds 500; }  } }";
                psc.AddScript(script);
                psc.AddInputParam("user", oar.Connection.ConnectionInfo.Username);
                psc.AddInputParam("pass", passwdstring);
                psc.AddInputParam("target", oar.Connection.IP);
                psc.AddInputParam("id", timestampstring);
                psc.RunPSScriptSync();
                // Returns true without looking at the script's return value or output files; the
                // adapter refresh in GetConnectionReady is what shows whether the target is
                // usable.
                return true;
            }
            // Reached for an unknown target type, or for an iLOWinPE run whose flag file never
            // appeared within the first five attempts.
            return false;
        }

        public bool CheckWinPEFlagFile(HPBIOSSSHConnectionRecord oar)
        {
            // Polls every 200 ms for the WinPE flag file and gives up after 100 checks. The
            // counter adds only the time slept, not time spent in File.Exists on a network path,
            // so the real wait can exceed 20 seconds. An empty flag path never matches, so the
            // full wait runs.
            long count = 0;
            while (count < 20000)
            {
                Thread.Sleep(200);
                count += 200;
                if (oar.Connection != null && oar.Connection.ConnectionInfo.WinPEFlagFile != "" && File.Exists(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.WinPEFlagFile)))
                {
                    HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Success to find flag file for {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
                    return true;
                }
            }
            HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Fail to find flag file for {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));

            return false;
        }
        
        // This function is for checking if the HPBIOS execution finishes.
        public bool CheckForConrepExecution(HPBIOSSSHConnectionRecord oar)
        {
            // Polls every 400 ms up to 600 times, roughly four minutes of sleep. The decision
            // depends on two files the script writes, the output log and the XML data file, and
            // both must exist before either is read.
            long count = 0;
            while (count < 240000) // Wait time should less than timeout defined in Hyper-v WMI connection
            {
                Thread.Sleep(400);
                count += 400;
                // An empty output path never matches, so an unset ConrepOutputFile makes the
                // method wait for the whole timeout.
                if (oar.Connection != null && oar.Connection.ConnectionInfo.ConrepOutputFile != "" && File.Exists(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepOutputFile))
                    && File.Exists(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile)))
                {                    
                    // A read can fail while the remote script is still writing. The IOException is
                    // swallowed and the next poll retries.
                    try
                    {
                        string content = File.ReadAllText(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepOutputFile));
                        // There are three outcomes. A return code line decides success or failure;
                        // a 'done' line without a code means the script finished without reporting
                        // one; neither line means keep waiting.
                        if (content.Contains("Conrep Return Code:"))
                        {
                            // Code 0 alone is not enough: the data file must also end its root
                            // element, with the tag in either case shown. Until that tag appears,
                            // polling continues or runs out of time.
                            if (content.Contains("Conrep Return Code: 0"))
                            {
                                //But data file is incomplete, which happends in some cases.
                                string conrepContent = File.ReadAllText(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                                if (conrepContent.Contains("</Conrep>") || conrepContent.Contains("</conrep>"))
                                {
                                    HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Success to check Conrep execution on {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
               
                                    return true;
                                }
                            }
                            else
                            {
                                // Any return code other than 0 fails at once. The leading digit in
                                // the log text tells the three failure paths apart: 1 for a
                                // non-zero code, 2 for a finished run without a code, 3 for a
                                // timeout.
                                HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("1Fail to check Conrep execution on {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
               
                                return false;
                            }
                        }
                        else if (content.Contains("done for conrep execution ..."))
                        {
                            HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("2Fail to check Conrep execution on {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
               
                            return false;
                        }
                    }
                    catch (IOException) { }
                }
            }

            // Reached after 240000 ms of sleep without a decision. A run that reported code 0 but
            // never completed its data file also ends here.
            HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("3Fail to check Conrep execution on {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));

            return false;
        }

        // This function is for checking if the RCU executed
        public bool CheckForRCUExecution(HPBIOSSSHConnectionRecord oar)
        {
            // Uses the same polling scheme as CheckForConrepExecution, in 400 ms steps up to 600
            // checks, but for the RCU output and data files and the Hprcu markers.
            long count = 0;
            while (count < 240000)
            {
                Thread.Sleep(400);
                count += 400;
                if (oar.Connection != null && oar.Connection.ConnectionInfo.RcuOutputFile != "" &&
                      File.Exists(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.RcuOutputFile))
                    && File.Exists(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.RcuDataFile)))
                { 
                    try
                    {
                        string content = File.ReadAllText(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.RcuOutputFile));
                        if (content.Contains("Hprcu Return Code:"))
                        {
                            if (content.Contains("Hprcu Return Code: 0"))
                            {
                                //But data file is incomplete, which happends in some cases.
                                string conrepContent = File.ReadAllText(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.RcuDataFile));
                                // Lower-casing the whole data file makes the closing tag check
                                // ignore case, so </HPRCU> and </Hprcu> both match.
                                if (conrepContent.ToLower().Contains("</hprcu>"))
                                {
                                    HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Success to check RCU execution on {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
               
                                    return true;
                                }
                            }
                            else
                            {
                                HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("1Fail to check RCU execution on {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
               
                                return false;
                            }
                        }
                        else if (content.Contains("done for rcu execution ..."))
                        {
                            HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("2Fail to check RCU execution on {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
               
                            return false;
                        }
                    }
                    catch (IOException) { }
               }
            }
            // Timeout path. A zero return code with a data file that lacks its closing tag also
            // ends up here.
            HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("3Fail to check RCU execution on {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
            
            return false;
        }
        /// <summary>
        /// Returns true whenever the environment file exists, whether or not it has a PNAME line.
        /// Only the first PNAME= line is used, and its text after the prefix becomes ProcessorInfo;
        /// for example, 'PNAME=abc' gives 'abc'.
        /// </summary>
        private bool ReadTargetEnvInfo(HPBIOSSSHConnectionRecord oar)
        {
            if (oar.Connection != null && oar.Connection.ConnectionInfo.TargetEnvDataFile != "" && File.Exists(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.TargetEnvDataFile)))          
            {
                string[] lines = File.ReadAllLines(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.TargetEnvDataFile));
                foreach (string line in lines)
                {
                    if (line.StartsWith("PNAME="))
                    {
                        oar.Connection.ConnectionInfo.ProcessorInfo = line.Substring("PNAME=".Length);
                        return true;
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Loads the Conrep data file and copies five attributes of its root element into
        /// ConnectionInfo; absent attributes leave the earlier values in place. Returns false when
        /// the file is absent or the root is not named exactly Conrep, and lets XML or I/O
        /// exceptions reach the caller's handler.
        /// </summary>
        private bool ReadHeaderInConrepDataFile(HPBIOSSSHConnectionRecord oar)
        {            
            if (oar.Connection != null && oar.Connection.ConnectionInfo.ConrepDataFile != "" && File.Exists(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile)))            
            {
                //load the document
                XmlDocument doc = new XmlDocument();
                // With no resolver set, external DTDs and entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile)); 
                //select the header
                XmlNode root = doc.SelectSingleNode("/Conrep");
                if (root != null)
                {
                    // Attribute names are compared case-sensitively, and any other attributes are
                    // ignored.
                    foreach (XmlNode attr in root.Attributes)
                    {
                        if (attr.Name == "version")
                        {
                            oar.Connection.ConnectionInfo.ConrepVersion = attr.Value;
                        }
                        if (attr.Name == "originating_platform")
                        {
                            oar.Connection.ConnectionInfo.OriginatingPlatform = attr.Value;
                        }
                        if (attr.Name == "originating_family")
                        {
                            oar.Connection.ConnectionInfo.OriginatingFamily = attr.Value;
                        }
                        if (attr.Name == "originating_romdate")
                        {
                            oar.Connection.ConnectionInfo.OriginatingRomDate = attr.Value;
                        }
                        if (attr.Name == "originating_processor_manufacturer")
                        {
                            oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer = attr.Value;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /*
        This function is for invoking HPBIOS get operation
        **/
        public bool ExecuteGetCommand(HPBIOSSSHConnectionRecord oar)
        {
            // Fails fast with a localized message when the connection no longer responds, before
            // any timestamp or file is touched.
            if (!oar.Connection.Test())
            {
                throw new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_CONN_DISCONNECT"));
            }
            // Each get receives a new timestamp, so its files never collide with earlier runs;
            // ExecuteSetCommand later reuses this value.
            oar.Connection.ConnectionInfo.ExecutionTimeString = String.Format("{0:yyyyMMddHHmmssffff}{1}", DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId);
            HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Executing CONREP get operation to {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
 
            string timestampstring = "_" + oar.Connection.ConnectionInfo.ExecutionTimeString;
            string cmd = "";
            //For LocalHost
            if (oar.Connection.TargetType == HPBIOSTargetType.LocalHost)
            {
                
                // The CONREP_GET argument selects the read operation in ForGetSet.bat; for
                // LocalHost the script runs directly on this machine.
                cmd = "\"" + Path.Combine(oar.Connection.ConnectionInfo.ShareFolder, "scripts\\ForGetSet.bat") + "\" LocalHost " + timestampstring + " " + "CONREP_GET";
                HPBIOSUtil.RunCommandLine(cmd, 30000);
                // Paths are set after the script returns but before polling. The data file is
                // conrep_<stamp>.dat and the log is conrep_output_<stamp>.txt.
                oar.Connection.ConnectionInfo.ConrepDataFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\conrep" + timestampstring + ".dat";
                oar.Connection.ConnectionInfo.ConrepOutputFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\conrep_output" + timestampstring + ".txt";
                // Deletes the previous run's flag, data and log files, then records the new ones
                // for the next cleanup.
                AddNewConnectionFilesAndRemoveOldFiles(oar.Connection, true);
                return CheckForConrepExecution(oar);
            }
            /*for HPBIOS via iLO */
            else if (oar.Connection.TargetType == HPBIOSTargetType.iLOWinPE)
            {
                // Here the paths are set and registered before sending, because the remote script
                // writes the flag file that CheckWinPEFlagFile waits for.
                oar.Connection.ConnectionInfo.ConrepDataFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\conrep" + timestampstring + ".dat";
                oar.Connection.ConnectionInfo.ConrepOutputFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\conrep_output" + timestampstring + ".txt";
                oar.Connection.ConnectionInfo.WinPEFlagFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\" + timestampstring + ".flag.txt";
                AddNewConnectionFilesAndRemoveOldFiles(oar.Connection, true);              
                cmd = oar.Connection.ConnectionInfo.ShareFolderForRemote + "\\scripts\\ForGetSet.bat WinPE " + timestampstring + " " + "CONREP_GET " + oar.Connection.ConnectionInfo.ClientIPForWinPE;
                // The loop allows up to four sends. Success needs the flag file to appear after
                // one of the first three.
                int count = 0;
                do {
                    count++;
                    InvokeSSHCommand((HPBIOSSSHConnection)oar.Connection, cmd, 1000);
                }
                while (count <= 3 && !CheckWinPEFlagFile(oar));
                // When count reached 4, the retry loop ended without the flag; because &&
                // short-circuits, the result is then false without polling for Conrep output.
                if (count <= 3 && CheckForConrepExecution(oar))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            /*for HPBIOS under windows via WMI*/
            else if (oar.Connection.TargetType == HPBIOSTargetType.Windows)
            {
                // For using Hyper-V WMI to create remote process
                RunPSSript psc = new RunPSSript();
                // Same remote start-and-wait pattern as in ExecuteInitCommand, running
                // ForGetSet.bat with CONREP_GET on the target.
                string script = @"param($user, $pass, $target, $id) $secpasswd = ConvertTo-SecureString $pass -AsPlainText -Force; $mycreds = New-Object System.Management.Automation.PSCredential($user, $secpasswd); $ret = invoke-wmimethod -path win32_process -name create -argumentlist ""cmd.exe /c `""c:\SelviDor_Tools\scripts\ForGetSet.bat Windows $id CONREP_GET`"""" -ComputerName $target -Credential $mycreds; if($ret.ReturnValue -eq 0) {while($true) { $process = Get-Process -Id $ret.ProcessId -ComputerName $target; if($process -eq $null) { break; } else { sleep -Milliseconds 500; }  } }";
                psc.AddScript(script);
                string passwdstring = RetrieveCredential(oar.Connection);
                psc.AddInputParam("user", oar.Connection.ConnectionInfo.Username);
                psc.AddInputParam("pass", passwdstring);
                psc.AddInputParam("target", oar.Connection.IP);
                psc.AddInputParam("id", timestampstring);
                psc.RunPSScriptSync();
                // File names are registered only after the remote process has finished, and are
                // then polled through the share path held in ShareFolder.
                oar.Connection.ConnectionInfo.ConrepDataFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\conrep" + timestampstring + ".dat";
                oar.Connection.ConnectionInfo.ConrepOutputFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\conrep_output" + timestampstring + ".txt";
                AddNewConnectionFilesAndRemoveOldFiles(oar.Connection, true);
                if (CheckForConrepExecution(oar))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // Unknown target types do nothing and report failure.
            return false;
        }

        /*
        This function is for invoking HPBIOS Set operation
        **/
        public bool ExecuteSetCommand(HPBIOSSSHConnectionRecord oar)
        {
            // Same connection test as the get, reported by throwing rather than by returning
            // false.
            if (!oar.Connection.Test())
            {
                throw new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_CONN_DISCONNECT"));
            }
            // No new timestamp here: the set works on files named with the latest
            // ExecuteGetCommand's timestamp, and polls the output and data paths that the get
            // stored. Running a set without an earlier get leaves those paths unset.
            string timestampstring = "_" + oar.Connection.ConnectionInfo.ExecutionTimeString;
            HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Executing CONREP Set operation to {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));

            string cmd = "";
            if (oar.Connection.TargetType == HPBIOSTargetType.LocalHost)
            {
                // The CONREP_SET argument selects the write operation in ForGetSet.bat.
                cmd = "\"" + Path.Combine(oar.Connection.ConnectionInfo.ShareFolder, "scripts\\ForGetSet.bat") + "\" LocalHost " + timestampstring + " " + "CONREP_SET";
                HPBIOSUtil.RunCommandLine(cmd, 30000);
                return CheckForConrepExecution(oar);
            }
            else if (oar.Connection.TargetType == HPBIOSTargetType.iLOWinPE)
            {
                // Sent once, without the retry loop and flag-file wait that the get uses.
                cmd = oar.Connection.ConnectionInfo.ShareFolderForRemote + "\\scripts\\ForGetSet.bat WinPE " + timestampstring + " " + "CONREP_SET " + oar.Connection.ConnectionInfo.ClientIPForWinPE;
                InvokeSSHCommand((HPBIOSSSHConnection)oar.Connection, cmd, 1000);
                if (CheckForConrepExecution(oar))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            /*for HPBIOS under windows via WMI*/
            else if (oar.Connection.TargetType == HPBIOSTargetType.Windows)
            {
                // For using Hyper-V WMI to create remote process
                RunPSSript psc = new RunPSSript();
                // The argument list is wrapped in @() here, so the command line is passed as a
                // one-element array instead of a plain string.
                string script = @"param($user, $pass, $target, $id) $secpasswd = ConvertTo-SecureString $pass -AsPlainText -Force; $mycreds = New-Object System.Management.Automation.PSCredential($user, $secpasswd); $ret = invoke-wmimethod -path win32_process -name create -argumentlist @(""cmd.exe /c `""c:\SelviDor_Tools\scripts\ForGetSet.bat Windows $id CONREP_SET`"""") -ComputerName $target -Credential $mycreds; if($ret.ReturnValue -eq 0) {while($true) { $process = Get-Process -Id $ret.ProcessId -ComputerName $target; if($process -eq $null) { break; } else { sleep -Milliseconds 500; }  } }";
                psc.AddScript(script);
                string passwdstring = RetrieveCredential(oar.Connection);
                psc.AddInputParam("user", oar.Connection.ConnectionInfo.Username);
                psc.AddInputParam("pass", passwdstring);
                psc.AddInputParam("target", oar.Connection.IP);
                psc.AddInputParam("id", timestampstring);
                psc.RunPSScriptSync();

                // Success depends on CheckForConrepExecution finding a result in the output and
                // data files at the paths the get set.
                if (CheckForConrepExecution(oar))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        /*
        This is the start point for creating an HPBIOSConnection with the invoker

        **/
        public void CreateHPBIOSConnection(HPBIOSSSHConnectionRecord oar)
        {
            // Errors are not thrown to the caller: every failure ends up in oar.RecordException
            // and, on most paths, in oar.Message.
            try
            {
                // With neither an address nor a name, an exception without a message is recorded
                // and nothing is attempted.
                if (oar.IP == "" && (oar.Hostname == ""))
                {
                    oar.RecordException = new Exception();
                    return;
                }
                //try to be compatible with supporting for IP and hostname
                try
                {
                    // Fills in whichever of IP or hostname is empty. When a name has several
                    // addresses, the first one returned is used.
                    if (oar.IP != "" && oar.Hostname == "")
                    {
                        oar.Hostname = System.Net.Dns.GetHostEntry(oar.IP).HostName;
                    }
                    if (oar.Hostname != "" && oar.IP == "")
                    {
                        System.Net.IPAddress[] info = System.Net.Dns.GetHostAddresses(oar.Hostname);
                        if (info.Length > 0)
                        {
                            oar.IP = info[0].ToString();
                        }
                    }
                }
                catch // if HOST cannot resolve, then we think it's using IP address just not reachable
                {
                }

                // IP can still be empty here if only a hostname was given and it did not resolve.
                string ip = oar.IP;
                string username = "";
                string password = "";
                // To get username and password;
                if (oar.Parameters["Username"] != null && oar.Parameters["Password"] != null)
                {
                    username = oar.Parameters["Username"].ToString();
                    password = oar.Parameters["Password"].ToString();
                }
                else if (oar.Parameters["Credential"] != null)
                {
                    // Credential is used only when the Username and Password pair is not complete.
                    HPBIOSUtil.RetrieveUserPassFromCredential((PSCredential)(oar.Parameters["Credential"]), ref username, ref password);
                }
                else
                {
                    // Neither input form is complete, so the message names both accepted forms.
                    oar.RecordException = new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_USE_CREDENTIAL_INPUT"),"Username/Password", "Credential"));
                    return;
                }
                // Defaults are SSH port 22 and a 120 second connect timeout; each can be
                // overridden from Parameters.
                int port = 22;
                int timeout = 120;
                // Cast the parameters back to their original data types
                if (oar.Parameters["Port"] != null)
                {
                    port = Convert.ToInt32(oar.Parameters["Port"]);
                }

                if (oar.Parameters["Timeout"] != null)
                {
                    timeout = Convert.ToInt32(oar.Parameters["Timeout"]);
                }

                //try to connect different target one by one;
                Exception failedwmicreate = null;
                // failedwmicreate keeps the WMI error so it can stand in for an SSH timeout
                // message later.
                HPBIOSConnection tmpcon = null;
                // A local address skips WMI and SSH entirely, and the local user logon alone
                // decides the outcome.
                if (HPBIOSUtil.IsLocalhost(ip))
                {
                    tmpcon = CreateLocalWINConnection(username, password);
                    if (tmpcon != null)
                    {
                        // The object returned by CreateLocalWINConnection only signals that the
                        // logon worked. A new local connection is built and registered with an
                        // empty password.
                        tmpcon = new HPBIOSLOCALWINConnection();
                        tmpcon.TargetType = HPBIOSTargetType.LocalHost;
                        tmpcon.IP = ip;
                        tmpcon.Hostname = oar.Hostname;

                        AddConnectionAndCredential(tmpcon, "");
                        oar.Connection = tmpcon;
                        GetConnectionReady(oar);
                        return;
                    }
                    else
                    {
                        oar.RecordException = new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_FAIL_TO_CREATE_LOCAL_CONNECTION"));
                        return;
                    }
                }

                // WMI comes next. An access-denied error is recorded and stops further attempts,
                // while any other error is kept and SSH is tried.
                try
                {
                    tmpcon = CreateWMIConnection(ip, username, password);
                    if (tmpcon != null)
                    {
                        tmpcon.TargetType = HPBIOSTargetType.Windows;
                        tmpcon.IP = ip;
                        tmpcon.Hostname = oar.Hostname;
                        tmpcon.ConnectionInfo.Username = username;
                        // Registering stores the password for later RetrieveCredential calls made
                        // by the init, get and set commands.
                        AddConnectionAndCredential(tmpcon, password);
                        oar.Connection = tmpcon;
                        GetConnectionReady(oar);            
                        return;
                    }
                }
                catch (UnauthorizedAccessException ue)
                {
                    oar.RecordException = ue;
                    oar.Message = ue.Message;
                    return;
                }
                catch (Exception e)
                {
                    failedwmicreate = e;
                }

                // SSH is the last option, reached when WMI returned null or threw something other
                // than access denied.
                try
                {
                    // CreateiLOSSHConnection throws when the shell banner lacks 'iLO', so only
                    // such shells get this far.
                    tmpcon = CreateiLOSSHConnection(ip, username, password, port, timeout);
                    if (tmpcon != null)
                    {
                        HPBIOSSSHConnection tmpcon2 = (HPBIOSSSHConnection)tmpcon;

                        tmpcon2.IP = ip;
                        tmpcon2.Hostname = oar.Hostname;
                        tmpcon2.ConnectionInfo.Username = username;
                        AddConnectionAndCredential(tmpcon2, password);
                        oar.Connection = tmpcon2;
                        GetConnectionReady(oar);
                    }
                }
                catch (Renci.SshNet.Common.SshAuthenticationException sae)
                {
                    // Authentication failures are reported with the library's own message.
                    oar.RecordException = sae;
                    oar.Message = sae.Message;
                }
                catch (Exception e)
                {
                    // To eleminate the confusing message for WinPE session when wmi authentication fails. 
                    if (e.Message.Contains("A connection attempt failed because the connected party did not properly respond after a period of time"))
                    {
                        // A connect timeout from SSH is replaced by the saved WMI error, which is
                        // reported instead of the SSH message.
                        oar.RecordException = failedwmicreate;
                        oar.Message = failedwmicreate.Message;
                    }
                    else
                    {
                        oar.RecordException = e;
                        oar.Message = e.Message;
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the inner handlers, such as an exception thrown by the
                // local logon.
                oar.RecordException = e;
                oar.Message = e.Message;
            }
        }

        /*
        This function is for GetConnectionReady

        **/
        private bool GetConnectionReady(HPBIOSSSHConnectionRecord oar)
        {
            // Without a connection there is nothing to prepare.
            if (oar.Connection == null)
            {
                return false;
            }

            try
            {
                // Each target type gets its own ShareFolder: the local tools path for LocalHost, a
                // local path plus a network share for WinPE, or the target's c$ admin share for
                // Windows.
                if (oar.Connection.TargetType == HPBIOSTargetType.LocalHost)
                {
                    oar.Connection.ConnectionInfo.ShareFolder = HPBIOSUtil.GetHPBIOSInstallToolsPathWithoutEndingSlash();
                }
                else if (oar.Connection.TargetType == HPBIOSTargetType.iLOWinPE)
                {
                    // Switches the SSH session into the WinPE command prompt. On failure, the VSP
                    // message stored on the connection becomes the recorded error.
                    bool isrun = GetInstance().RuniLOVSPToWinPEConsole((HPBIOSSSHConnection)oar.Connection);
                    if (isrun)
                    {
                        // WinPE maps the host share as Guest, so preparation stops early when
                        // Guest may not log on over the network.
                        if (!HPBIOSUtil.IsAccountAllowAccess("Guest"))
                        {
                            throw new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_GUEST_DENIED_FROM_NETWORK"));
                        }
                        oar.Connection.ConnectionInfo.ShareFolder = HPBIOSUtil.GetHPBIOSInstallToolsPathWithoutEndingSlash();
                        // Shares the local tools folder for everyone and keeps the UNC path that
                        // WinPE uses. The client IP is then read from that same path.
                        oar.Connection.ConnectionInfo.ShareFolderForRemote = HPBIOSUtil.CreateLocalShareForEveryone(oar.Connection.ConnectionInfo.ShareFolder);
                        oar.Connection.ConnectionInfo.ClientIPForWinPE = HPBIOSUtil.ReadIPHostFromUNCPath(oar.Connection.ConnectionInfo.ShareFolderForRemote);
                    }
                    else
                    {
                        oar.RecordException = new Exception(((HPBIOSSSHConnection)oar.Connection).ConnectionInfo.ShellReturnMessage);
                        DisconnectHPBIOSConnection(oar.Connection);
                        return false;
                    }
                }
                else if (oar.Connection.TargetType == HPBIOSTargetType.Windows)
                {
                    // Windows targets use the admin share c$, so the c:\SelviDor_Tools path inside
                    // the PowerShell scripts points at this same folder.
                    oar.Connection.ConnectionInfo.ShareFolder = "\\\\" + oar.Connection.IP + "\\c$\\SelviDor_Tools";
                    oar.Connection.ConnectionInfo.ShareFolderForRemote = "\\\\" + oar.Connection.IP + "\\c$";
                }
                // For updating the latest version of WinPE tools and execute the init from WinPE
                if (!GetInstance().ExecuteInitCommand(oar))
                {
                    // A failed init disconnects and unregisters the connection, so it is not left
                    // half prepared.
                    HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Fail to Execute init operation to {0} ", oar.IP));
                    oar.RecordException = new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_FAIL_TO_EXECUTE_COMMANDS"));
                    DisconnectHPBIOSConnection(oar.Connection);
                    return false;
                }
                HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("Success to Execute init operation to {0} ", oar.IP));
                // Add Check For supported categories
                Data.IDataAdapter adapter = new Data.ConrepAdapter();
                // Refreshing through the Conrep adapter must report SUCCESS before the header and
                // environment files are read.
                Data.AData retObj = adapter.Refresh(oar);
                if (retObj.Status == SelviDor.Data.ADataReCode.SUCCESS)
                {
                    ReadHeaderInConrepDataFile(oar);
                    ReadTargetEnvInfo(oar);
                    // The platform number comes from HPBIOSUtil, applied to the
                    // originating_platform attribute read just above.
                    int platformnum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Platforms numbered 7 or lower are rejected. Number 8 is rejected when its
                    // name contains dl580 in any case; for example, a number 8 platform with
                    // 'DL580' in its name fails, while other number 8 platforms continue.
                    if (platformnum <= 7 || (platformnum == 8 && oar.Connection.ConnectionInfo.OriginatingPlatform.ToLower().Contains("dl580")))
                    {
                        oar.RecordException = new Exception(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_SUPPORT"), oar.Connection.ConnectionInfo.OriginatingPlatform));
                        DisconnectHPBIOSConnection(oar.Connection);
                        return false;
                    }
                    // Platform 8 also needs a successful RCU refresh, and a failure disconnects as
                    // on the other error paths.
                    if (platformnum == 8)
                    {
                        Data.IDataAdapter adapter_rcu = new Data.RCUAdapter();   
                        Data.AData retObj_rcu = adapter_rcu.Refresh(oar);
                        if (retObj_rcu.Status != SelviDor.Data.ADataReCode.SUCCESS)
                        {
                            oar.RecordException = new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_FAIL_TO_EXECUTE_COMMANDS"));
                            DisconnectHPBIOSConnection(oar.Connection);
                            return false;
                        }
                    }
                    // For G9
                    else if(platformnum > 8 )
                    {
                        // Above 8, the REST data for the family and ROM date is loaded and the
                        // method returns with no further checks.
                        HPBIOSGEN9Data.GetInstance().LoadRESTData(oar.Connection.ConnectionInfo.OriginatingFamily, oar.Connection.ConnectionInfo.OriginatingRomDate);
                        return true;
                    }
                }
                else
                {
                    // A failed Conrep refresh counts as a failed command and ends the connection.
                    oar.RecordException = new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_FAIL_TO_EXECUTE_COMMANDS"));
                    DisconnectHPBIOSConnection(oar.Connection);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Unexpected errors also mark the record's status as Error, which the other
                // failure paths here do not set.
                oar.RecordException = e;
                oar.Status = SelviDortatus.Error;
                oar.Message = e.Message;
                DisconnectHPBIOSConnection(oar.Connection);
                return false;
            }
            return true;
        }

        /*
        This function is for disconnecting all HPBIOS target connections
        **/
        public bool DisconnectAllHPBIOSConnections()
        {
            // Both collections change together under resourcelocker, and each connection's
            // resource is closed before the connection itself disconnects.
            lock (resourcelocker)
            {
                // Connections without a resource entry are still disconnected.
                foreach (HPBIOSConnection conn in m_Connections)
                {
                    if (m_DictConnectionResources.ContainsKey(conn))
                    {
                        m_DictConnectionResources[conn].Close();
                    }
                    conn.Disconnect();
                }
                // Clearing after the loop avoids changing the list while it is being enumerated.
                m_Connections.Clear();
                m_DictConnectionResources.Clear();
            }

            return true;
        }

        /*
        This function is for disconnecting one particularl connection
        **/
        public bool DisconnectHPBIOSConnection(HPBIOSConnection conn)
        {
            int i;
            // Removes only the first matching list entry; the resource is closed and dropped under
            // the same lock.
            lock (resourcelocker)
            {
                for (i = 0; i < m_Connections.Count; i++)
                {
                    if (m_Connections[i] == conn)
                    {
                        m_Connections.RemoveAt(i);
                        break;
                    }
                }
                if (m_DictConnectionResources.ContainsKey(conn))
                {
                    m_DictConnectionResources[conn].Close();
                    m_DictConnectionResources.Remove(conn);
                }
            }
            // Disconnect runs outside the lock, so a slow disconnect does not hold up other
            // threads that register or look up connections. It runs even for a connection that was
            // not registered.
            conn.Disconnect();
            conn = null;

            return true;
        }

        /*
        This function is for creating ILO SSH Connection
        **/
        private HPBIOSConnection CreateiLOSSHConnection(string ip, string username, string password, int port, int timeout)
        {
            // Password authentication only, with the caller's timeout in seconds applied to the
            // connection.
            Renci.SshNet.ConnectionInfo sshConInfo = new Renci.SshNet.PasswordConnectionInfo(ip, port, username, password);            
            sshConInfo.Timeout = TimeSpan.FromSeconds(timeout);
            Renci.SshNet.SshClient ssh = null;
            ssh = new Renci.SshNet.SshClient(sshConInfo);
            // Sends a keep-alive every 10 seconds while the session is otherwise idle.
            ssh.KeepAliveInterval = TimeSpan.FromSeconds(10);
            // Connect throws on bad credentials or timeouts, and CreateHPBIOSConnection sorts
            // these exceptions by type.
            ssh.Connect();        
            // Opens an interactive shell with a VT-UTF8 terminal of 100 by 100 characters and a
            // 9999 byte buffer; all later commands go through this stream.
            Renci.SshNet.ShellStream shellStream = ssh.CreateShellStream("VT-UTF8", 100, 100, 800, 600, 9999);
            
            // Waits 2 seconds for the login banner before the first read.
            string result = ReadShellStream(shellStream, 2000);
            // In this non-verbatim string, \b is a backspace character, so the pattern accepts
            // output ending in '>' optionally followed by backspaces. The counter grows by 510 per
            // pass while each pass sleeps 500 ms, so at most 118 extra reads are made, for counter
            // values 0 to 59670.
            for (long wait_time_before_check_regx = 0; !System.Text.RegularExpressions.Regex.IsMatch(result.TrimEnd(), ">\b*$") && wait_time_before_check_regx < 60000; wait_time_before_check_regx += 500 + 10)
            {
                result += ReadShellStream(shellStream, 500);
            }
            // Only a banner containing 'iLO' is accepted. The collected text is kept on the
            // connection as its shell message.
            if (result.Contains("iLO"))
            {
                HPBIOSSSHConnection sshcon = new HPBIOSSSHConnection(ssh, shellStream);
                sshcon.ConnectionInfo.ShellReturnMessage = result;
                return sshcon;
            }
            else
            {
                // close the connection
                ssh.Disconnect();
                // Any other SSH server is disconnected and rejected with a message naming the
                // expected target kind.
                throw new Exception(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_CONNECT_TARGET_NOT_SUPPOT"), ip, "iLO"));
            }
        }

        /*
        This function is for creating WMI Connection for HPBIOS on host OS
        **/
        private HPBIOSConnection CreateLocalWINConnection(string username, string password)
        {
            try
            {
                string loginusername = username;
                string loginuserdomain = "LocalServer";
                if (username.Contains("\\"))
                {
                    string[] items = username.Split(new string[] { "\\" }, StringSplitOptions.None);
                    loginuserdomain = items[0];
                    loginusername = items[1];
                }
                // Returns null on a rejected logon, which CreateHPBIOSConnection turns into a
                // local connection error.
                if (HPBIOSUtil.LogOnUser(loginuserdomain, loginusername, password))
                {
                    HPBIOSLOCALWINConnection tmpcon = new HPBIOSLOCALWINConnection();
                    return tmpcon;
                }
                return null;
            }
            catch (Exception e)
            {
                // Rethrown so the caller's outer handler records the error.
                throw e;
            }
        }

        /*
        This function is for creating WMI Connection for HPBIOS on Windows
        **/
        private HPBIOSConnection CreateWMIConnection(string ip, string username, string password)
        {
            try
            {
                // Connects to the root\cimv2 namespace on the target with the given credentials.
                // The scope only tests reachability and is not kept.
                ConnectionOptions connectionOptions = new ConnectionOptions();
                ManagementPath path = new ManagementPath();
                connectionOptions.Username = username;
                connectionOptions.Password = password;
                path.NamespacePath = "root\\cimv2";
                path.Server = ip;

                //setup the ManagementScope
                ManagementScope scope = new ManagementScope(path, connectionOptions);
                // Bad credentials surface here as UnauthorizedAccessException, which the caller
                // treats as final.
                scope.Connect();

                ////check the connection
                if (!scope.IsConnected)
                {
                    // A null result makes CreateHPBIOSConnection go on to try SSH.
                    return null;
                }

                HPBIOSWMIConnection tmpcon = new HPBIOSWMIConnection();
                return tmpcon;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Moves the SSH session from the management CLI into a WinPE command prompt on the serial
        /// console, and returns whether it got there. On success ShellReturnMessage is cleared and
        /// later commands are typed into that prompt; on failure it holds the reason.
        /// </summary>
        public bool RuniLOVSPToWinPEConsole(HPBIOSSSHConnection sshcon)
        {
            try
            {
                string result = "";
                // run vsp connection
                string ret = InvokeSSHCommand(sshcon, "vsp",6000);
                // The vsp output decides the path. A SAC> prompt needs a cmd channel opened first,
                // and any other text is checked for a plain drive prompt.
                result = ret;
                if (ret.Contains("SAC>"))
                {
                    // The cmd command makes SAC create a channel and print its name after
                    // 'Channel:'.
                    string ret2 = InvokeSSHCommand(sshcon, "cmd", 2000);
                    // Reads in 500 ms steps until the text ends with the SAC> prompt, optionally
                    // followed by backspaces. The loop has no limit on the number of reads.
                    while (!System.Text.RegularExpressions.Regex.IsMatch(ret2, "SAC>\b*$"))
                    {
                        ret2 += ReadShellStream(sshcon.ConnectionInfo.ShellStream, 500);
                    }
                    result += ret2;
                    if (ret2.Contains("Channel:"))
                    {
                        // The channel name is the text after 'Channel:' up to the next carriage
                        // return; for example, 'Channel: Cmd0001\r\n' yields 'Cmd0001'.
                        string tmpchstr = ret2.Substring(ret2.IndexOf("Channel:") + "Channel:".Length).TrimStart();
                        // If no carriage return follows, Substring throws and the catch below
                        // records that message.
                        tmpchstr = tmpchstr.Substring(0, tmpchstr.IndexOf("\r"));
                        // run to WinPE console
                        string ret3 = InvokeSSHCommand(sshcon, "ch -sn " + tmpchstr, 6000);
                        // When SAC asks for a key to show the channel, an empty line is sent to
                        // switch to it.
                        if (ret3.Contains("Use any other key to view this channel"))
                        {
                            ret3 = InvokeSSHCommand(sshcon, "", 2000);
                        }
                        // Gives the console two more seconds when the prompt text has not arrived
                        // yet.
                        if (!ret3.Contains("system32"))
                        {
                            ret3 += ReadShellStream(sshcon.ConnectionInfo.ShellStream, 2000);
                        }
                        result += ret3;
                        // WinPE runs from drive X:, so output with X: and system32 marks the right
                        // console; the screen is then cleared.
                        if (ret3.Contains("X:") && ret3.Contains("system32"))
                        {
                            result += InvokeSSHCommand(sshcon, "cls", 2000);
                            sshcon.ConnectionInfo.ShellReturnMessage = "";
                            return true;
                        }
                    }
                }
                else
                {
                    // Outside SAC the session may already show a command prompt, and clearing the
                    // screen makes it print that prompt again.
                    ret += InvokeSSHCommand(sshcon, "cls", 2000);
                }
                // A drive path together with '>' in the text counts as an open command prompt.
                if (ret.Contains(":\\") && ret.Contains(">"))
                {
                    InvokeSSHCommand(sshcon, "cls", 2000);
                    sshcon.ConnectionInfo.ShellReturnMessage = "";
                    return true;
                }
                // Parsing the error message from VSP session
                if( ret.Contains("Virtual Serial Port is not enabled")) 
                {
                    // Known VSP messages are turned into specific texts, and anything else gets
                    // the generic EMS hint.
                    sshcon.ConnectionInfo.ShellReturnMessage = String.Format("{0}\n{1}" , "Virtual Serial Port is not enabled." , HPBIOSSingletonResource.GetInstance().GetString("MSG_ILO_VSP_EMS_NOT_CORRECT"));
                }
                else if (ret.Contains("in use by another session"))
                {
                    sshcon.ConnectionInfo.ShellReturnMessage = "Virtual Serial Port is currently in use by another session";
                } 
                else if (ret.Contains("Starting virtual serial port.") && ret.Contains("Press 'ESC (' to return to the CLI Session"))
                {
                   sshcon.ConnectionInfo.ShellReturnMessage = HPBIOSSingletonResource.GetInstance().GetString("MSG_ILO_VSP_EMS_NOT_CORRECT");
                }
                else
                {
                    sshcon.ConnectionInfo.ShellReturnMessage = HPBIOSSingletonResource.GetInstance().GetString("MSG_ILO_VSP_EMS_NOT_CORRECT");
                }
                return false;
            }
            catch (Exception e)
            {
                // Any exception ends with false, and its message becomes the reason.
                sshcon.ConnectionInfo.ShellReturnMessage = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Acts only on registered connections, under the shared lock. It first deletes the flag
        /// files and conrep data and log files recorded for this connection, then records every
        /// non-empty file path currently held on the connection.
        /// </summary>
        public void AddNewConnectionFilesAndRemoveOldFiles(HPBIOSConnection tmpcon, bool isRemovedOldFile = true)
        {
            lock (resourcelocker)
            {
                if (tmpcon != null && m_DictConnectionResources.ContainsKey(tmpcon))
                {
                    if (isRemovedOldFile) // remove old flag file and data file
                    {
                        List<string> tmpar = new List<string>();
                        foreach (string file in m_DictConnectionResources[tmpcon].UsedFiles)
                        {
                            try
                            {
                                // The '\min_conrep\conrep_' test matches both conrep_<stamp>.dat
                                // and conrep_output_<stamp>.txt, because the timestamp text starts
                                // with an underscore. env and pci_info files do not match and are
                                // kept.
                                if (file.Contains(".flag.txt") ||
                                    file.Contains("\\min_conrep\\conrep_") ||
                                    file.Contains("\\min_conrep\\conrep_output_") )
                                {
                                    // A file leaves the list only after its delete call returns.
                                    // If deletion throws, the entry stays and is tried again on
                                    // the next call.
                                    File.Delete(HPBIOSUtil.ConvertUNCPath(file));
                                    tmpar.Add(file);
                                }
                            }
                            catch
                            {
                            }
                        }
                        // Removal happens in a second loop because the list cannot change while it
                        // is being enumerated.
                        foreach (string ff in tmpar)
                        {
                            try
                            {
                                m_DictConnectionResources[tmpcon].UsedFiles.Remove(ff);
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Paths are appended without checking the list, so the same path can be
                    // recorded more than once across calls.
                    if (tmpcon.ConnectionInfo.TargetPCIInfoFile != "")
                    {
                        m_DictConnectionResources[tmpcon].UsedFiles.Add(tmpcon.ConnectionInfo.TargetPCIInfoFile);
                    }
                    if (tmpcon.ConnectionInfo.TargetEnvDataFile != "")
                    {
                        m_DictConnectionResources[tmpcon].UsedFiles.Add(tmpcon.ConnectionInfo.TargetEnvDataFile);
                    }
                    if (tmpcon.ConnectionInfo.ConrepOutputFile != "")
                    {
                        m_DictConnectionResources[tmpcon].UsedFiles.Add(tmpcon.ConnectionInfo.ConrepOutputFile);
                    }
                    if (tmpcon.ConnectionInfo.ConrepDataFile != "")
                    {
                        m_DictConnectionResources[tmpcon].UsedFiles.Add(tmpcon.ConnectionInfo.ConrepDataFile);
                    }
                    if (tmpcon.ConnectionInfo.RcuDataFile != "")
                    {
                        m_DictConnectionResources[tmpcon].UsedFiles.Add(tmpcon.ConnectionInfo.RcuDataFile);
                    }
                    if (tmpcon.ConnectionInfo.RcuOutputFile != "")
                    {
                        m_DictConnectionResources[tmpcon].UsedFiles.Add(tmpcon.ConnectionInfo.RcuOutputFile);
                    }
                    if (tmpcon.ConnectionInfo.WinPEFlagFile != "")
                    {
                        m_DictConnectionResources[tmpcon].UsedFiles.Add(tmpcon.ConnectionInfo.WinPEFlagFile);
                    }
                }
            }
        }

        /// <summary>
        /// Records a connection with a new resource holding its password. Dictionary.Add throws if
        /// the same connection is already registered.
        /// </summary>
        private void AddConnectionAndCredential(HPBIOSConnection tmpcon, string password)
        {
            lock (resourcelocker)
            {
                m_Connections.Add(tmpcon);
                m_DictConnectionResources.Add(tmpcon, new HPBIOSConnectionResource(password));
            }
        }

        /// <summary>
        /// Static, so a stored password can be read without the instance. Returns an empty string
        /// for null or unregistered connections.
        /// </summary>
        public static string RetrieveCredential(HPBIOSConnection tmpcon)
        {
            if (tmpcon == null)
            {
                return "";
            }
            lock (resourcelocker)
            {
                if (m_DictConnectionResources.ContainsKey(tmpcon))
                {
                    return m_DictConnectionResources[tmpcon].Password;
                }
            }
            return "";
        }

        /// <summary>
        /// Sends one line to the SSH shell and returns what was buffered after the wait; output
        /// arriving later is not included.
        /// </summary>
        public string InvokeSSHCommand(HPBIOSSSHConnection sshcon, string command, int wait_time_before_reading = 1000)
        {
            try
            {
                string result = "";

                // Drains stale output first, so the returned text belongs to this command.
                ReadShellStream(sshcon.ConnectionInfo.ShellStream, 0);
                WriteShellStream(command, sshcon.ConnectionInfo.ShellStream);
                if (wait_time_before_reading > 0)
                {
                    Thread.Sleep(wait_time_before_reading);
                }
                result = ReadShellStream(sshcon.ConnectionInfo.ShellStream, 0);
                return result;
            }
            catch (Exception)
            {
                // Any exception becomes the text 'error'. Callers search the result for prompts,
                // so a failure shows up only as a prompt they did not find.
                return "error";
            }
        }

        /// <summary>
        /// Guards only the creation of the single instance.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Guards m_Connections and m_DictConnectionResources together, and every read or change of
        /// either one takes it.
        /// </summary>
        private static readonly object resourcelocker = new object();

        //Definitions of HPBIOSConnection and password
        private static readonly List<HPBIOSConnection> m_Connections = new List<HPBIOSConnection>();
        /// <summary>
        /// Maps each registered connection to its resource, which holds the password and the list
        /// of result files; the list above keeps the same connections in registration order for
        /// disconnecting.
        /// </summary>
        private static readonly Dictionary<HPBIOSConnection, HPBIOSConnectionResource> m_DictConnectionResources = new Dictionary<HPBIOSConnection, HPBIOSConnectionResource>();
    }
}
