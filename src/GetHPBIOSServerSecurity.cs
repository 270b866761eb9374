/*
 * Reads boot-prompt and TPM security settings for each server record, appending raw conrep names
 * and their values to the record's parallel lists and relabelling most names afterward. Which F11
 * prompt name is read depends on the platform number, the platform string and the processor maker.
 * Which TPM names are read depends on whether the platform number is 8, above 8 or below 8. For
 * platform 8, each TPM setting is read only when TPMSupportCheckForGen8 finds its feature in the
 * record's RCU XML file. Errors on a record are stored on it, and processing continues with the
 * next record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Xml;
namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSServerSecurity")]
    public class GetHPBIOSServerSecurity : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSServerSecurity()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<string> result;
            int platform_num;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {                    
                    result = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    platform_num = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Intelligent_Provisioning_F10_Prompt is read for every platform and keeps its
                    // raw name.
                    oar.ConrepName.Add("Intelligent_Provisioning_F10_Prompt");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    // The UEFI prompt name is used for platform numbers above 8. It is also used
                    // for any platform string containing DL580 GEN8 in any letter case, even
                    // though that platform's number is 8. Other platforms fall back to a name
                    // chosen by processor maker.
                    if (platform_num > 8 || oar.Connection.ConnectionInfo.OriginatingPlatform.ToUpper().Contains("DL580 GEN8"))
                    {
                        oar.ConrepName.Add("F11_Boot_Menu_Prompt_UEFI");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "F11BootMenuPrompt";

                    }
                    else if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Contains("intel"))
                    {
                        oar.ConrepName.Add("Intel_F11_Boot_Menu_Prompt");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "F11BootMenuPrompt";
                    }
                    else
                    {
                        // Reached for every maker string that does not contain intel in any case,
                        // not only for AMD ones.
                        oar.ConrepName.Add("AMD_F11_Boot_Menu_Prompt");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "F11BootMenuPrompt";
                    }

                    // Platform 8 reads each Gen8 TPM setting only if the RCU file lists it. Above
                    // 8, the three Gen9 names are read unconditionally. Below 8, no TPM setting is
                    // added.
                    if (platform_num == 8)
                    {
                        // The RCU feature ids 182, 183 and 184 are checked before reading
                        // functionality, visibility and expansion-ROM measuring, respectively.
                        if (TPMSupportCheckForGen8(oar, "182"))
                        {
                            oar.ConrepName.Add("TPM_Functionality_Gen8");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "TPMFunctionality";
                        }
                        if (TPMSupportCheckForGen8(oar, "183"))
                        {
                            oar.ConrepName.Add("TPM_Visibility_Gen8");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "TPMVisibility";
                            // Visibility values are mapped case-insensitively, so UNHIDE becomes
                            // Visible and Hide becomes Hidden, and any other value is left as
                            // read. A null value makes ToLower throw, and the outer catch records
                            // that exception on the record.
                            if (oar.ConrepValue[oar.ConrepValue.Count - 1].ToLower().Equals("unhide"))
                            {
                                oar.ConrepValue[oar.ConrepValue.Count - 1] = "Visible";
                            }
                            else if (oar.ConrepValue[oar.ConrepValue.Count - 1].ToLower().Equals("hide"))
                            {
                                oar.ConrepValue[oar.ConrepValue.Count - 1] = "Hidden";
                            }
                        }
                        if (TPMSupportCheckForGen8(oar, "184"))
                        {
                            oar.ConrepName.Add("TPM_Expansion_ROM_Measuring_Gen8");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "TPMExpansionROMMeasuring";
                        }
                    }
                    else if (platform_num > 8)
                    {
                        // On platforms above 8, TPM_Binding_Gen9 is read as well, and the
                        // visibility value is not remapped.
                        oar.ConrepName.Add("TPM_12_Functionality_Gen9");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "TPMFunctionality";

                        oar.ConrepName.Add("TPM_12_Visibility_Gen9");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "TPMVisibility";

                        oar.ConrepName.Add("TPM_Binding_Gen9");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "TPMBinding";
                    }

                    oar.Result = result;
                }
                catch(Exception ex)
                {
                    oar.RecordException = ex;
                }
                
            }
        }
        /// <summary>
        /// get TPM Functionality,TPM visibility, TPM Expansion ROM Measuring for Gen8 or lower
        /// </summary>
        /// <param name="oar">HPBIOSSSHConnectionRecord</param>
        /// <param name="selectString">Search RCU file by id </param>
        /// <returns></returns>
        private bool TPMSupportCheckForGen8(HPBIOSSSHConnectionRecord oar, string selectString)
        {
            // A new document is loaded on every call, so each of the three Gen8 checks reads the
            // RCU file again.
            XmlDocument m_rcu_xmlDoc = new XmlDocument();
            XmlNodeList selectedNodes=null;
            try{
                m_rcu_xmlDoc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.RcuDataFile));
                // The id string is parsed as a 16-bit integer, so "182" produces the query
                // /hprcu/feature[@feature_id='182']. A non-numeric or out-of-range string throws
                // and sends control to the catch.
                int id=Convert.ToInt16(selectString);
                selectedNodes = m_rcu_xmlDoc.SelectNodes(String.Format("/hprcu/feature[@feature_id='{0}']",id));
            }
            catch{
                // The fallback matches a feature whose feature_name child equals the raw string.
                // It also runs when Load itself threw, in which case it queries the document as it
                // stands after the failed load.
                selectedNodes = m_rcu_xmlDoc.SelectNodes(String.Format("/hprcu/feature[feature_name='{0}']", selectString));
            }
            // A single match is enough to count as support. Null or an empty list makes the caller
            // skip that setting.
            if (selectedNodes == null || selectedNodes.Count ==0)//rcu not support
            {
                return false;
            }

            return true;
        }
    }//end of class
}
