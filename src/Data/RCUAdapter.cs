using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

namespace SelviDor.Data
{
    /// <summary>
    /// Reads BIOS feature settings from the RCU data file that the ForGetSet script writes into the
    /// connection's share folder when run in RCU_GET mode.
    /// </summary>
    internal class RCUAdapter : IDataAdapter
    {
        /// <summary>
        /// One feature parsed from the RCU data file. CurrentVal and SysDefaultVal hold option ids
        /// for option features and literal values for number and string features.
        /// </summary>
        public class RCUData
        {
            private string featureName = null;
            private int featureID = 0;

            private string currentVal = null;
            private string sysDefaultVal = null;
            private string featureType = null;
            private List<string> validOptions = null;

            public string FeatureName
            {
                get
                {
                    return featureName;
                }
                set
                {
                    this.featureName = value;
                }
            }

            public int FeatureId
            {
                get
                {
                    return this.featureID;
                }
                set
                {
                    this.featureID = value;
                }
            }

            public string FeatureType
            {
                get
                {
                    return this.featureType;
                }
                set
                {
                    this.featureType = value;
                }
            }
            
            public string SysDefaultVal
            {
                get
                {
                    return this.sysDefaultVal;
                }
                set
                {
                    this.sysDefaultVal = value;
                }
            }

            public string CurrentVal
            {
                get
                {
                    return this.currentVal;
                }
                set
                {
                    this.currentVal = value;
                }
            }

            public List<string> ValidOptions
            {
                get
                {
                    return this.validOptions;
                }
                set
                {
                    this.validOptions = value;
                }
            }

            /// <summary>
            /// ValidOptions starts as an empty list so Select can add to it without a null check.
            /// </summary>
            public RCUData()
            {
                this.validOptions = new List<string>();
            }
        }

        /// <summary>
        /// Runs ForGetSet in RCU_GET mode on the target, records where the output files will be,
        /// and checks the run. Returns FAILURE with a message instead of throwing.
        /// </summary>
        public AData Refresh(HPBIOSSSHConnectionRecord oar)
        {
            AData ret = new AData();
            try
            {
                if (!oar.Connection.Test())
                {
                    throw new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_CONN_DISCONNECT"));
                }

                //generate the execution id
                oar.Connection.ConnectionInfo.ExecutionTimeString = String.Format("{0:yyyyMMddHHmmssffff}{1}", System.DateTime.Now, oar.IP.Replace(".", ""));
                // The stamp is stored before the id and file paths are built, so the command, the
                // flag file and both result files share one stamp (time, then the address digits).
                HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("2Executing RCU get operation to {0} and timestamp is {1}",
                                                                    oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));

                // The leading underscore is part of every file name, so a stamp S gives "rcuS.dat"
                // as "rcu_S.dat" and "rcu_output_S.txt".
                string id = "_" + oar.Connection.ConnectionInfo.ExecutionTimeString;
                string cmd = "";
                if (oar.Connection.TargetType == HPBIOSTargetType.LocalHost)
                {
                    // The script path is quoted because the local share folder may contain spaces.
                    cmd = "\"" + Path.Combine(oar.Connection.ConnectionInfo.ShareFolder, "scripts\\ForGetSet.bat") + "\"" + " LocalHost " + id + " RCU_GET";
                    HPBIOSUtil.RunCommandLine(cmd, 30000);
                }
                else if (oar.Connection.TargetType == HPBIOSTargetType.iLOWinPE)
                {
                                        //run ssh client to call ForGetSet script
                    cmd = oar.Connection.ConnectionInfo.ShareFolderForRemote + "\\" + "scripts\\ForGetSet.bat" + " WinPE " + id + " RCU_GET" + " " + oar.Connection.ConnectionInfo.ClientIPForWinPE;
                    // The flag file path is set only for the WinPE target, after the SSH command
                    // has been sent.
                    HPBIOSNet.GetInstance().InvokeSSHCommand((HPBIOSSSHConnection)oar.Connection, cmd,1000);

                    //after executing, we need to get the flag file
                    oar.Connection.ConnectionInfo.WinPEFlagFile = oar.Connection.ConnectionInfo.ShareFolder + "\\" + "min_conrep\\" + id + ".flag.txt";
                }
                else if (oar.Connection.TargetType == HPBIOSTargetType.Windows)
                {
                    RunPSSript myrunPS = new RunPSSript();
                    // The script starts ForGetSet on the remote host through Win32_Process.Create.
                    // It then polls Get-Process every 500 ms until that process is gone, so the
                    // sync call returns only after the batch file ends. If Create returns nonzero,
                    // the script does not wait.
                    string myPSscript = "param($user, $pass, $target, $id) $secpasswd = ConvertTo-SecureString $pass -AsPlainText -Force; $mycreds = New-Object System.Management.Automation.PSCredential($user, $secpasswd); $ret = invoke-wmimethod -path win32_process -name create -argumentlist \"cmd.exe /c `\"c:\\SelviDor_Tools\\scripts\\ForGetSet.bat Windows $id RCU_GET`\"\" -ComputerName $target -Credential $mycreds; if($ret.ReturnValue -eq 0) {while($true) { $process = Get-Process -Id $ret.ProcessId -ComputerName $target; if($process -eq $null) { break; } else { sleep -Milliseconds 500; }  } }";
                    myrunPS.AddScript(myPSscript);
                    string pwd = HPBIOSNet.RetrieveCredential(oar.Connection);
                    myrunPS.AddInputParam("user", oar.Connection.ConnectionInfo.Username);
                    myrunPS.AddInputParam("pass", pwd);
                    myrunPS.AddInputParam("target", oar.Connection.IP);
                    myrunPS.AddInputParam("id", id);
                    myrunPS.RunPSScriptSync();
                }
                //after executing, we need to get the output file and data file path
                oar.Connection.ConnectionInfo.RcuDataFile = oar.Connection.ConnectionInfo.ShareFolder + "\\" + "min_conrep\\" + "rcu" + id + ".dat";
                // These paths are set for every target type, including one that matched no branch
                // above.
                oar.Connection.ConnectionInfo.RcuOutputFile = oar.Connection.ConnectionInfo.ShareFolder + "\\" + "min_conrep\\" + "rcu_output" + id + ".txt";

                // This is called only after the new file paths are stored on the connection info,
                // so it sees this run's names.
                HPBIOSNet.GetInstance().AddNewConnectionFilesAndRemoveOldFiles(oar.Connection, false);

                // A failed check returns FAILURE with a fixed message. Any exception above is
                // caught below and returns its message instead.
                if (!HPBIOSNet.GetInstance().CheckForRCUExecution(oar))
                {
                    ret.Status = ADataReCode.FAILURE;
                    ret.Msg.Add("CheckForRCUExecution failure");
                    return ret;
                }
            }
            catch (Exception exc)
            {
                ret.Status = ADataReCode.FAILURE;
                ret.Msg.Add(exc.Message);
                return ret;
            }

                    ret.Status = ADataReCode.SUCCESS;
            return ret;
        }

        public AData Commit(HPBIOSSSHConnectionRecord oar)
        {
            return null;
        }

        /// <summary>
        /// Looks up one feature in the last refreshed RCU data file, by numeric id or by name.
        /// Refresh must have run first so RcuDataFile is set.
        /// </summary>
        public AData Select(HPBIOSSSHConnectionRecord oar, string selectString)
        {
            AData ret = new AData();
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.RcuDataFile));

                XmlNodeList lstNode = null;
                try
                {
                    // Text that parses as an Int16 is matched on feature_id, for example "42".
                    // Non-numeric text, or a number outside -32768..32767, throws and falls
                    // through to the name match.
                    int id = Convert.ToInt16(selectString);
                    lstNode = doc.SelectNodes(String.Format("/hprcu/feature[@feature_id='{0}']", id));
                }
                catch
                {
                    // The name must equal the feature_name child text exactly, because XPath
                    // comparison is case-sensitive.
                    lstNode = doc.SelectNodes(String.Format("/hprcu/feature[feature_name='{0}']", selectString));
                }

                // No match gives FAILURE with "Null node".
                if (lstNode == null || lstNode.Count == 0)
                {
                    ret.Status = ADataReCode.FAILURE;
                    ret.Msg.Add("Null node");
                    return ret;
                }

                foreach (XmlNode node in lstNode)
                {
                    RCUData rcudata = new RCUData();

                    //Handle the attributes in feature node element
                    if (node.Attributes != null)
                    {
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            // feature_type must be present. The switch on FeatureType below
                            // dereferences it, so a feature without it throws and the outer catch
                            // returns FAILURE.
                            if (attribute.Name.ToLower().Trim() == "feature_type")
                            {
                                rcudata.FeatureType = attribute.Value;
                            }
                            else if (attribute.Name.ToLower().Trim() == "feature_id")
                            {
                                // An id outside the Int16 range throws here and fails the whole
                                // Select.
                                rcudata.FeatureId = Convert.ToInt16 (attribute.Value);
                            }
                            else if (attribute.Name.ToLower().Trim() == "selected_option_id")
                            {
                                rcudata.CurrentVal = attribute.Value;
                            }
                            else if (attribute.Name.ToLower().Trim() == "sys_default_option_id")
                            {
                                rcudata.SysDefaultVal = attribute.Value;
                            }
                            else if (attribute.Name.ToLower().Trim() == "string_max_length")
                            {
                                // The attribute name is kept as the key, so a limit of 64 is
                                // stored as "string_max_length:64".
                                rcudata.ValidOptions.Add(String.Format("{0}:{1}", attribute.Name, attribute.Value));
                            }
                        }
                    }
                    else
                    {
                        ret.Status = ADataReCode.FAILURE;
                        ret.Msg.Add("Null node");
                        return ret;
                    }

                    foreach (XmlNode subnode in node.ChildNodes)
                    {
                        if (subnode.Name.ToLower().Trim() == "feature_name")
                        {
                            rcudata.FeatureName = subnode.InnerText;
                            continue;
                        }

                        // feature_name is handled before this switch, so it is accepted whatever
                        // the feature type.
                        switch (rcudata.FeatureType.ToLower().Trim())
                        {
                            case "option":
                                {
                                    if (subnode.Name.ToLower().Trim() == "option")
                                    {//handle them
                                        string optionid = "";
                                        if (subnode.Attributes != null)
                                        {
                                            foreach (XmlAttribute attribute in subnode.Attributes)
                                            {
                                                if (attribute.Name.ToLower().Trim() == "option_id")
                                                {
                                                    optionid = attribute.Value;
                                                }
                                            }
                                        }

                                        if (optionid != "")
                                        {
                                            // Each option is stored as "id:text", for example
                                            // "2:Enabled". The text comes from the option's first
                                            // child, and options without an option_id are skipped.
                                            rcudata.ValidOptions.Add(String.Format("{0}:{1}", optionid, subnode.FirstChild.InnerText));
                                        }
                                    }
                                }
                                break;
                            case "number":
                                {
                                    if (subnode.Name.ToLower().Trim() == "feature_value")
                                    {
                                        rcudata.CurrentVal = subnode.InnerText;
                                    }
                                    else if (subnode.Name.ToLower().Trim() == "feature_value_sys_default")
                                    {
                                        rcudata.SysDefaultVal = subnode.InnerText;
                                    }
                                }
                                break;
                            case "string":
                                {
                                    if (subnode.Name.ToLower().Trim() == "feature_value")
                                    {
                                        rcudata.CurrentVal = subnode.InnerText;
                                    }
                                    else if (subnode.Name.ToLower().Trim() == "feature_value_sys_default")
                                    {
                                        rcudata.SysDefaultVal = subnode.InnerText;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    ret.DataObjects.Add(rcudata);
                }
            }
            catch (Exception exc)
            {
                ret.Status = ADataReCode.FAILURE;
                ret.Msg.Add(exc.Message);
                return ret;
            }

            // SUCCESS is set only when exactly one feature was built. Several matching features
            // leave the status unset here.
            if (ret.DataObjects.Count == 1)
                ret.Status = ADataReCode.SUCCESS;

            return ret;
        }

        public AData Update(HPBIOSSSHConnectionRecord oar, string selectString, string inputValue)
        {
            return null;
        }
    }
}
