/*
 * Reads processor power settings for each record. The set of names depends on the upper-cased,
 * trimmed manufacturer string and the platform number. After the get command runs, each lookup
 * appends a name and its value at the same index, and many names are then renamed. Some values are
 * mapped to Enabled, Disabled or Slow. For an INTEL record on platform 8, the energy bias setting
 * is read only when the private helper confirms, from the RCU XML data file, that feature 308 has
 * the expected name. Exceptions are kept on the record, and later records still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Management.Automation;
using System.Resources;

namespace SelviDor { 
    [Cmdlet(VerbsCommon.Get, "HPBIOSProcessorPower")]
    public class GetHPBIOSProcessorPower : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSProcessorPower()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        /// <summary>
        /// Loads the record's RcuDataFile as XML. It returns true only when the first feature_name
        /// under the feature with the given id exactly equals rcuFeaturename. An XPath error is
        /// recorded on the record, while other load errors propagate to the caller's catch.
        /// </summary>
        private Boolean ConrepToRCUValidation(HPBIOSSSHConnectionRecord oar, int rcuFeatureID, String rcuFeaturename)
        {               
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // file.
            doc.XmlResolver = null;
            XmlNodeList xmlNode = null;

            try
            {
                doc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.RcuDataFile));
                // For id 308, the query becomes /hprcu/feature[@feature_id='308']/feature_name.
                xmlNode = doc.SelectNodes(String.Format("/hprcu/feature[@feature_id='{0}']/feature_name", rcuFeatureID));
            }
            catch (System.Xml.XPath.XPathException ex)
            {
                oar.RecordException = ex;                
            }


            // String.Equals here is ordinal and case-sensitive, so "energy/performance bias" would
            // not match "Energy/Performance Bias". Only the first matching node is compared.
            if (xmlNode.Count > 0 && xmlNode[0].InnerText.Equals(rcuFeaturename))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platformNum;
            String processorManufacturer;
            List<String> result;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Upper-casing and trimming once lets every later Contains check match INTEL
                    // or AMD in any case.
                    processorManufacturer = oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();
                    result = new List<String>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    if (processorManufacturer.Contains("INTEL"))
                    {
                        oar.ConrepName.Add("Intel_Minimum_Processor_Idle_Power_State");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "MinimumProcessorIdlePowerCoreState";
                    }

                    // Platforms 7 and 8 read the same AMD idle-state key but report it
                    // differently: on 7 the raw value is kept under
                    // MinimumProcessorIdlePowerState, while on 8 it becomes Enabled/Disabled
                    // flags.
                    if (platformNum == 7 && processorManufacturer.Contains("AMD"))
                    {
                        oar.ConrepName.Add("AMD_Minimum_Processor_Idle_Power_State");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "MinimumProcessorIdlePowerState";
                    }
                    if (platformNum == 8 && processorManufacturer.Contains("AMD"))
                    {
                        oar.ConrepName.Add("AMD_Minimum_Processor_Idle_Power_State");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "MinimumProcessorIdlePowerCoreC6State";
                        if (oar.ConrepValue[oar.ConrepValue.Count - 1] != null)
                        {
                            // A value of c6_state, in any case and with surrounding spaces
                            // allowed, becomes Enabled; any other non-null value becomes Disabled,
                            // and null stays null.
                            if (oar.ConrepValue[oar.ConrepValue.Count - 1].ToLower().Trim().Equals("c6_state"))
                            {
                                oar.ConrepValue[oar.ConrepValue.Count - 1] = "Enabled";
                            }
                            else
                            {
                                oar.ConrepValue[oar.ConrepValue.Count - 1] = "Disabled";
                            }
                        }
                    }
                    // The same AMD key is looked up a second time, so platform 8 gets two entries
                    // from one setting. The second entry flags whether the value equals c1e_state.
                    if (platformNum == 8 && processorManufacturer.Contains("AMD"))
                    {
                        oar.ConrepName.Add("AMD_Minimum_Processor_Idle_Power_State");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "MinimumProcessorIdlePowerC1eState";
                        if (oar.ConrepValue[oar.ConrepValue.Count - 1] != null)
                        {
                            if (oar.ConrepValue[oar.ConrepValue.Count - 1].ToLower().Trim().Equals("c1e_state"))
                            {
                                oar.ConrepValue[oar.ConrepValue.Count - 1] = "Enabled";
                            }
                            else
                            {
                                oar.ConrepValue[oar.ConrepValue.Count - 1] = "Disabled";
                            }
                        }
                    }

                    if (processorManufacturer.Contains("INTEL"))
                    {
                        oar.ConrepName.Add("Intel_Minimum_Processor_Idle_Power_Package_State");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "MinimumProcessorIdlePowerPackageState";
                    }

                    if (platformNum >= 8 && processorManufacturer.Contains("INTEL"))
                    {
                        // The Gen8-named key is used for platform 8 and the Gen9 key for any
                        // platform above 8.
                        if (platformNum == 8)
                        {
                            oar.ConrepName.Add("Energy_Performance_Bias");
                        }
                        else
                        {
                            oar.ConrepName.Add("Energy_Performance_Bias_Gen9");
                        }
                        // && binds before ||, so the value is read on platform 8 when the RCU
                        // check passes, or on platform 9 without any check. On platform 10 neither
                        // condition holds, so a null value is stored under
                        // Energy_Performance_Bias_Gen9.
                        if (platformNum == 8 && ConrepToRCUValidation(oar, 308, "Energy/Performance Bias") || platformNum == 9)
                        {
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "EnergyPerformanceBias";
                        }
                        else
                        {
                            // The null keeps ConrepValue the same length as ConrepName. The name
                            // is left as its lookup key.
                            oar.ConrepValue.Add(null);
                        }
                    }
                    
                    oar.ConrepName.Add("Dynamic_Power_Savings_Mode_Response");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    if (oar.ConrepValue[oar.ConrepValue.Count - 1] != null)
                    {
                        // Only SLOW_GEN8 (any case, trimmed) is mapped, to Slow; other values pass
                        // through unchanged. The name is renamed whether or not the value was
                        // null.
                        if (oar.ConrepValue[oar.ConrepValue.Count - 1].ToUpper().Trim().Equals("SLOW_GEN8"))
                        {
                            oar.ConrepValue[oar.ConrepValue.Count - 1] = "Slow";
                        }
                    }
                    oar.ConrepName[oar.ConrepName.Count - 1] = "DynamicPowerSavingsModeResponse";

                    // Collaborative power control is read for any INTEL record, and for AMD only
                    // on platform 8.
                    if (processorManufacturer.Contains("INTEL") || (platformNum == 8 && processorManufacturer.Contains("AMD")))
                    {
                        oar.ConrepName.Add("Collaborative_Power_Control");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "CollaborativePowerControl";
                    }

                    oar.Result = result;
                }
                catch (Exception ex)
                {
                    oar.RecordException = ex;
                }
            }
        }
    }
}
