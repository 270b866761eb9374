using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Management.Automation;

namespace SelviDor.Data
{
    /// <summary>
    /// This class is an adapter for CYBEZOConrepCommand.
    /// </summary>
    internal class ConrepAdapter : IDataAdapter
    {
        /// <summary>
        /// Query conrep data file - ConrepAdapter.refresh()
        /// </summary>
        /// <returns>AData
        /// AData.Status - ADataReCode:success or fail
        /// AData.Msg    - error message
        /// AData.DtaObject - null
        /// </returns>
        public AData Refresh(HPBIOSSSHConnectionRecord oar)
        {
            AData aData = new AData();
            try
            {
                if (!oar.Connection.Test())
                {
                    throw new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_CONN_DISCONNECT"));
                }

                oar.Connection.ConnectionInfo.ExecutionTimeString = String.Format("{0:yyyyMMddHHmmssffff}{1}", DateTime.Now, oar.IP.Replace(".", ""));
                HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("2Executing CONREP get operation to {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));

                string timestamp = "_" + oar.Connection.ConnectionInfo.ExecutionTimeString;
                string cmd = "";

                bool RefreshOK = true;
                //========================Get Conrep data ============================
                //BIOS is accessible
                if (oar.Connection.TargetType == HPBIOSTargetType.LocalHost)
                {
                    cmd = "\"" + Path.Combine(oar.Connection.ConnectionInfo.ShareFolder, "scripts\\ForGetSet.bat") + "\" LocalHost " + timestamp + " CONREP_GET";
                    HPBIOSUtil.RunCommandLine(cmd);
                }

                //Target is WinPE3
                if (oar.Connection.TargetType == HPBIOSTargetType.iLOWinPE)
                {
                    //Caution: In WinPE3, it is not impossible that we meet missing conrepout file.
                    // Because I copy the flag file in ForGetSet.bat. But in the conrepout directory, 
                    // there is another process Clear_Folder run periodically to delete LeastOldFiles,
                    // So need to check if the falg file exits here. If not, re-execute ForGetSet.bat
                    // until it is OK.
                    oar.Connection.ConnectionInfo.WinPEFlagFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\" + timestamp + ".flag.txt";

                    cmd = oar.Connection.ConnectionInfo.ShareFolderForRemote + "\\scripts\\ForGetSet.bat WinPE " + timestamp + " CONREP_GET " + oar.Connection.ConnectionInfo.ClientIPForWinPE;

                    int n = 0;
                    do
                    {
                        n++;
                        HPBIOSNet.GetInstance().InvokeSSHCommand((HPBIOSSSHConnection)oar.Connection, cmd, 1000);

                    } while (n <= 3 && !HPBIOSNet.GetInstance().CheckWinPEFlagFile(oar));

                    if (n > 3)
                    {
                        RefreshOK = false;
                    }
                }

                //Target is Windows
                if (oar.Connection.TargetType == HPBIOSTargetType.Windows)
                {
                    RunPSSript ps = new RunPSSript();
                    string psCMD = "param($user, $pass, $target, $id) "
                        + "$secpasswd = ConvertTo-SecureString $pass -AsPlainText -Force; "
                        + "$mycreds = New-Object System.Management.Automation.PSCredential($user, $secpasswd); "
                        + "$ret = invoke-wmimethod -path win32_process -name create -argumentlist \"cmd.exe /c `\"c:\\SelviDor_Tools\\scripts\\ForGetSet.bat Windows $id CONREP_GET`\"\" -ComputerName $target -Credential $mycreds; "
                        + "if($ret.ReturnValue -eq 0) {while($true) { $process = Get-Process -Id $ret.ProcessId -ComputerName $target; if($process -eq $null) { break; } else { sleep -Milliseconds 500; }  } }";

                    ps.AddScript(psCMD);
                    string pass = HPBIOSNet.RetrieveCredential(oar.Connection);
                    ps.AddInputParam("user", oar.Connection.ConnectionInfo.Username);
                    ps.AddInputParam("pass", pass);
                    ps.AddInputParam("target", oar.Connection.IP);
                    ps.AddInputParam("id", timestamp);
                    ps.RunPSScriptSync();
                }

                //====================Read Conrep data file======================
                
                oar.Connection.ConnectionInfo.ConrepDataFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\conrep" + timestamp + ".dat";
                oar.Connection.ConnectionInfo.ConrepOutputFile = oar.Connection.ConnectionInfo.ShareFolder + "\\min_conrep\\conrep_output" + timestamp + ".txt";

                HPBIOSNet.GetInstance().AddNewConnectionFilesAndRemoveOldFiles(oar.Connection, true);

                if (!RefreshOK)
                {
                    aData.Status = ADataReCode.FAILURE;
                    aData.Msg.Add("fail for WinPE");
                    return aData;
                }
                //========================Check Conrep execution status============================
                if (!HPBIOSNet.GetInstance().CheckForConrepExecution(oar))
                {
                    aData.Status = ADataReCode.FAILURE;
                    aData.Msg.Add("CheckForConrepExecution failure");
                    return aData;
                }

            }
            catch (Exception eAggregate)
            {
                aData.Status = ADataReCode.FAILURE;
                aData.Msg.Add(eAggregate.Message);
                return aData;
            }

            aData.Status = ADataReCode.SUCCESS;
            return aData;
        }

        /// <summary>
        /// commit conrep data file - ConrepAdapter.commit()
        /// </summary>
        /// <returns>AData
        /// AData.Status - ADataReCode:success or fail
        /// AData.Msg    - error message
        /// AData.DtaObject - null
        /// </returns>
        public AData Commit(HPBIOSSSHConnectionRecord oar)
        {
            AData aData = new AData();
            try
            {
                if (!oar.Connection.Test())
                {
                    throw new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_CONN_DISCONNECT"));
                }

                string timestamp = "_" + oar.Connection.ConnectionInfo.ExecutionTimeString;

                HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("2Executing CONREP commit operation to {0} and timestamp is {1}", oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));

                string cmd = "";

                //========================Set Conrep data ============================
                //BIOS is accessible
                if (oar.Connection.TargetType == HPBIOSTargetType.LocalHost)
                {
                    cmd = "\"" + Path.Combine(oar.Connection.ConnectionInfo.ShareFolder, "scripts\\ForGetSet.bat") + "\" LocalHost " + timestamp + " CONREP_SET";
                    HPBIOSUtil.RunCommandLine(cmd);
                }

                //Target is WinPE3
                if (oar.Connection.TargetType == HPBIOSTargetType.iLOWinPE)
                {
                    cmd = oar.Connection.ConnectionInfo.ShareFolderForRemote + "\\scripts\\ForGetSet.bat WinPE " + timestamp + " CONREP_SET " + oar.Connection.ConnectionInfo.ClientIPForWinPE;

                    HPBIOSNet.GetInstance().InvokeSSHCommand((HPBIOSSSHConnection)oar.Connection, cmd, 1000);
                }

                //Target is Windows
                if (oar.Connection.TargetType == HPBIOSTargetType.Windows)
                {
                    RunPSSript ps = new RunPSSript();
                    string psCMD = "param($user, $pass, $target, $id) "
                        + "$secpasswd = ConvertTo-SecureString $pass -AsPlainText -Force; "
                        + "$mycreds = New-Object System.Management.Automation.PSCredential($user, $secpasswd); "
                        + "$ret = invoke-wmimethod -path win32_process -name create -argumentlist @(\"cmd.exe /c `\"c:\\SelviDor_Tools\\scripts\\ForGetSet.bat Windows $id CONREP_SET`\"\") -ComputerName $target -Credential $mycreds; "
                        + "if($ret.ReturnValue -eq 0) {while($true) { $process = Get-Process -Id $ret.ProcessId -ComputerName $target; if($process -eq $null) { break; } else { sleep -Milliseconds 500; }  } }";

                    ps.AddScript(psCMD);
                    string pass = HPBIOSNet.RetrieveCredential(oar.Connection);
                    ps.AddInputParam("user", oar.Connection.ConnectionInfo.Username);
                    ps.AddInputParam("pass", pass);
                    ps.AddInputParam("target", oar.Connection.IP);
                    ps.AddInputParam("id", timestamp);
                    ps.RunPSScriptSync();

                }

                //======================Check Conrep execution status, and load result============================
                if (!HPBIOSNet.GetInstance().CheckForConrepExecution(oar))
                {
                    aData.Status = ADataReCode.FAILURE;
                    aData.Msg.Add("CheckForConrepExecution failure");
                    return aData;
                }

                if (!CheckLoadConrepStatus(oar))
                {
                    aData.Status = ADataReCode.FAILURE;
                    aData.Msg.Add("CheckLoadConrepStatus failure");
                    return aData;
                }
            }
            catch (Exception eAggregate)
            {
                aData.Status = ADataReCode.FAILURE;
                aData.Msg.Add(eAggregate.Message);
                return aData;
            }

            aData.Status = ADataReCode.SUCCESS;
            return aData;
        }

        /// <summary>
        /// select conrep data file - ConrepAdapter.select(OAerOExecutionRecordBase oar, String selectString)
        /// </summary>
        /// <param name="selectString">xml xpath,eg.//Section[@name='Password_Control']/Entry[@name='Setting_Menu_Password_Security_Level']/Value</param>
        /// <returns>AData
        /// AData.Status - ADataReCode:success or fail
        /// AData.Msg    - error message
        /// AData.DtaObject - element value collection(key-Attribute name,value-element innertext)
        /// </returns>
        public AData Select(HPBIOSSSHConnectionRecord oar, string selectString)
        {
            AData aData = new AData();
            try
            {
                XmlDocument xDocument = new XmlDocument();
                xDocument.XmlResolver = null;
                xDocument.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                XmlNodeList nodeLists = xDocument.SelectNodes(string.Format("/Conrep/Section[{0}]", selectString));
                if (nodeLists == null || nodeLists.Count == 0)
                {
                    aData.Status = ADataReCode.FAILURE;
                    aData.Msg.Add("Invalid node");
                    return aData;
                }
                foreach (XmlNode xNode in nodeLists)
                {

                    Dictionary<string, string> dicNodeEntry = new Dictionary<string, string>();
                    if (xNode.Attributes != null)
                    {
                        foreach (XmlAttribute xAttr in xNode.Attributes)
                        {
                            if (xAttr.Name.ToLower().Trim() == "name")
                            {
                                dicNodeEntry.Add(xAttr.Value, xNode.InnerText);
                                //2014--3-31 add for return the find result
                                oar.Result.Add(xNode.OuterXml);
                            }
                        }
                        aData.DataObjects.Add(dicNodeEntry);
                    }
                    else
                    {
                        aData.Status = ADataReCode.FAILURE;
                        aData.Msg.Add("Invalid node");
                        return aData;
                    }
                }
            }
            catch (Exception eAggregate)
            {
                aData.Status = ADataReCode.FAILURE;
                aData.Msg.Add(eAggregate.Message);
                return aData;
            }
            aData.Status = ADataReCode.SUCCESS;
            return aData;
        }

        /// <summary>
        /// update conrep data file - ConrepAdapter.update(OAerOExecutionRecordBase oar, String selectString, string inputValue)
        /// </summary>
        /// <param name="selectString">xml xpath,eg.//Section[@name='Password_Control']/Entry[@name='Setting_Menu_Password_Security_Level']/Value</param>
        ///  <param name="inputValue">the element value you want to update</param>
        /// <returns>AData
        /// AData.Status - ADataReCode:success or fail
        /// AData.Msg    - error message
        /// AData.DtaObject - null
        /// </returns>
        public AData Update(HPBIOSSSHConnectionRecord oar, string selectString, string inputValue)
        {
            HPBIOSSingletonResource.GetInstance().WriteLog(String.Format("2Executing CONREP update operation to {0} {1}={2} and timestamp is {3}", oar.IP, selectString, inputValue, oar.Connection.ConnectionInfo.ExecutionTimeString));

            AData aData = new AData();
            try
            {
                XmlDocument xDocument = new XmlDocument();
                xDocument.XmlResolver = null;
                xDocument.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                XmlNodeList nodeLists = xDocument.SelectNodes(string.Format("/Conrep/Section[{0}]", selectString));
                if (nodeLists.Count == 0)
                {
                    aData.Status = ADataReCode.FAILURE;
                    aData.Msg.Add("Null node");
                    return aData;
                }
                foreach (XmlNode xNode in nodeLists)
                {
                    xNode.InnerText = inputValue;
                    xNode.InnerXml = inputValue;
                    xDocument.Save(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                    //2014--3-31 add for return the find result
                    oar.Result.Add(xNode.OuterXml);
                }
            }
            catch (Exception eAggregate)
            {
                aData.Status = ADataReCode.FAILURE;
                aData.Msg.Add(eAggregate.Message);
                return aData;
            }
            aData.Status = ADataReCode.SUCCESS;
            return aData;
        }

        private Boolean CheckLoadConrepStatus(HPBIOSSSHConnectionRecord oar)
        {
            string sError = "";
            try
            {
                StreamReader sReaderLoad = new StreamReader(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepOutputFile), System.Text.Encoding.Default);
                string output = sReaderLoad.ReadToEnd();
                sReaderLoad.Close();
                //return true if "conrep return code" is 0;
                if (output.ToUpper().Contains("CONREP RETURN CODE: 0"))
                {
                    return true;
                }
                //return false if  "conrep return code" not is 0;
                //get ERROR

                int iStartLine = 0;
                int iEndLine = 0;

                string[] outputLine = output.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                int i;
                for (i = 0; i < outputLine.Length; i++)
                {
                    if (outputLine[i].ToLower().Contains("loading configuration data from"))
                    {
                        iStartLine = i;
                    }
                    if (outputLine[i].ToLower().Contains("conrep return code"))
                    {
                        iEndLine = i;
                    }
                }
                if (iEndLine > iStartLine + 1)
                {
                    for (i = iStartLine + 1; i < iEndLine; i++)
                    {
                        if (!(outputLine[i].ToLower().Equals("\r")))
                        {
                            sError = string.Format("{0}{1}", sError, outputLine[i].Replace("ERROR:", "").Trim());
                        }
                    }
                    //Trim withespace from the start
                    sError.TrimStart();
                }
                else
                {
                    sError = "";
                }

                oar.Status = SelviDortatus.Error;
                oar.ListMessage.Add(sError);

                return false;

            }
            catch
            {
                return false;
            }
        }
    }
}
