/*
 * Get cmdlet that gathers several memory power settings per record into the parallel ConrepName
 * and ConrepValue lists, picking setting names by processor manufacturer, platform number and
 * family. Maximum_Memory_Bus_Frequency is always read. Channel and memory interleaving, DIMM
 * voltage preference and memory power savings mode follow depending on the platform, and DIMM idle
 * power saving is read only for platform 7 with family P65, P66 or I25. For platform 8, some
 * settings are read only if MemoryPowerSupportCheckForGen8 finds the matching feature in the RCU
 * data file, and above 8 a table entry of N/A suppresses the read. Skipped settings get a null
 * value so names and values stay paired.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace SelviDor
{
    /// <summary>
    /// GetHPBIOSMemoryPower
    /// </summary>
    [Cmdlet("Get", "HPBIOSMemoryPower")]
    public class GetHPBIOSMemoryPower : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSMemoryPower
        /// </summary>
        public GetHPBIOSMemoryPower()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        /// <summary>
        /// Process command
        /// </summary>
        /// <param name="HPBIOSRecords">Cmdlet environment</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platformNum;
            string processor;
            string family;
            List<string> records;
            string value;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // Processor and family are upper-cased and trimmed once, so the later Contains
                    // and Equals checks ignore case and surrounding spaces.
                    platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    processor = oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();
                    family = oar.Connection.ConnectionInfo.OriginatingFamily.ToUpper().Trim();
                    records = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);


                    // Read unconditionally, so this is always the first name and value pair the
                    // cmdlet adds.
                    oar.ConrepName.Add("Maximum_Memory_Bus_Frequency");
                    oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));

                    // Channel interleaving applies only to INTEL processors on platform 8 or
                    // higher; other records get no entry for it at all.
                    if (platformNum >= 8 && processor.Contains("INTEL"))
                    {
                        if (platformNum == 8)
                        {
                            oar.ConrepName.Add("Channel_Interleaving_Gen8");
                            // Platform 8 reads the value only if feature id 187 in the RCU file is
                            // named exactly Channel Interleaving. Otherwise a null value keeps
                            // names and values paired.
                            if (MemoryPowerSupportCheckForGen8(oar, 187, "Channel Interleaving"))
                            {
                                oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            }
                            else
                            {
                                oar.ConrepValue.Add(null);
                            }
                            // The output name replaces the lookup name once the value has been
                            // read.
                            oar.ConrepName[oar.ConrepName.Count - 1] = "ChannelInterleaving";
                        }
                        else if (platformNum > 8)
                        {
                            // Platforms above 8 read the same _Gen8 name without the RCU support
                            // check.
                            oar.ConrepName.Add("Channel_Interleaving_Gen8");
                            oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "ChannelInterleaving";
                        }
                    }

                    // For INTEL, only platform 8 and above add a memory interleaving entry; lower
                    // platforms match neither branch and add nothing.
                    if (processor.Contains("INTEL"))
                    {
                        //Gen8
                        if (platformNum == 8)
                        {
                            oar.ConrepName.Add("Memory_Interleaving");
                            if (MemoryPowerSupportCheckForGen8(oar, 187, "Memory Interleaving"))
                            {
                                oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                            }
                            else
                            {
                                oar.ConrepValue.Add(null);
                            }
                            oar.ConrepName[oar.ConrepName.Count - 1] = "MemoryInterleaving";
                        }
                        //Gen9
                        else if (platformNum > 8)
                        {
                            oar.ConrepName.Add("Memory_Interleaving");

                            // A table value of N/A means the setting is not read, and a null
                            // placeholder is stored instead.
                            value = HPBIOSGEN9Data.GetInstance().DicConrepName2RESTName["Memory_Interleaving"];
                            if (value.Equals("N/A"))
                            {
                                oar.ConrepValue.Add(null);
                            }
                            else
                            {
                                oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            }

                            oar.ConrepName[oar.ConrepName.Count - 1] = "MemoryInterleaving";
                        }
                    }
                    else
                    {
                        //Gen7
                        if (platformNum <= 7)
                        {
                            // Non-INTEL records use the AMD names: platform 7 or lower reads
                            // AMD_Memory_Interleaving, and higher platforms read the _Gen8
                            // variant. Both are renamed MemoryInterleaving.
                            oar.ConrepName.Add("AMD_Memory_Interleaving");
                            oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "MemoryInterleaving";
                        }
                        else
                        {
                            oar.ConrepName.Add("AMD_Memory_Interleaving_Gen8");
                            oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "MemoryInterleaving";
                        }
                    }

                    if (platformNum == 7)
                    {
                        // Family codes are compared after the upper-case trim, so p65 also
                        // matches.
                        if (family.Equals("P65") || family.Equals("P66") || family.Equals("I25"))
                        {
                            // No rename follows, so this entry keeps its setting name in output.
                            oar.ConrepName.Add("DIMM_Idle_Power_Saving_Mode");
                            oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                        }
                    }

                    // The voltage name is always added. The value chosen below depends only on the
                    // platform number and the support tables, not on which name was added.
                    if (processor.Contains("INTEL"))
                    {
                        oar.ConrepName.Add("Intel_DIMM_Voltage_Preference");
                        
                    }
                    else
                    {
                        oar.ConrepName.Add("AMD_DIMM_Voltage_Preference");
                    }

                    // Above platform 8, the table entry for the Intel key decides, and N/A stores
                    // null. Platform 8 reads the value only when feature id 293 is named DIMM
                    // Voltage Preference. Every other case, including platform 7 and below, stores
                    // null.
                    if (platformNum > 8 && HPBIOSGEN9Data.GetInstance().DicConrepName2RESTName["Intel_DIMM_Voltage_Preference"].Equals("N/A"))
                    {
                        oar.ConrepValue.Add(null);
                    }
                    else if (platformNum == 8 && MemoryPowerSupportCheckForGen8(oar, 293, "DIMM Voltage Preference"))
                    {
                        oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                    }
                    else
                    {
                        oar.ConrepValue.Add(null);
                    }
                    // Count - 1 is the voltage entry just added, whatever its lookup name was.
                    oar.ConrepName[oar.ConrepName.Count - 1] = "DIMMVoltagePreference";

                    

                    if (platformNum >= 8)
                    {
                        //Check Support
                        oar.ConrepName.Add("Memory_Power_Savings_Mode");
                        // && binds tighter than ||, so platform 8 needs feature id 314 to match.
                        // Platform 9 reads the value directly, and 10 or more stores null. The
                        // support check is only called when the platform is 8.
                        if (platformNum == 8 && MemoryPowerSupportCheckForGen8(oar, 314, "Memory Power Savings Mode")
                            || platformNum == 9)
                        {
                            oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        }
                        else
                        {
                            oar.ConrepValue.Add(null);
                        }
                    }

                    // Result is set however many values are null; this cmdlet sets no error status
                    // for skipped settings.
                    oar.Result = records;
                }
                catch (Exception e)
                {
                    oar.RecordException = e;
                }
            }
        }

        /// <summary>
        /// MemoryPowerSupportCheckForGen8
        /// </summary>
        private bool MemoryPowerSupportCheckForGen8(HPBIOSSSHConnectionRecord oar,int rcuFeatureId,string rcuFeatureName)
        {
            // Loads the RCU data file and selects the feature_name under the feature whose
            // feature_id equals the given id. It returns true only if the first match's text
            // equals the given name exactly. Example: id 187 with text Channel Interleaving
            // passes, while different text, different letter case or no matching node returns
            // false.
            XmlDocument xmldoc = new XmlDocument();
            XmlNodeList list = null;
            try
            {
                xmldoc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.RcuDataFile));
                // The id is formatted into the XPath, producing for example
                // /hprcu/feature[@feature_id='187']/feature_name.
                list = xmldoc.SelectNodes(string.Format("/hprcu/feature[@feature_id='{0}']/feature_name", rcuFeatureId));
            }
            catch (XPathException e)
            {
                // Only XPathException is caught and stored on the record here. Load failures of
                // other exception types propagate to the catch in ProcessCommand.
                oar.RecordException = e;
            }
            if (list.Count > 0 && list[0].InnerText.Equals(rcuFeatureName))
            {
                return true;
            }
            return false;
        }
    }
}
