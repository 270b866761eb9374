/*
 * Sets the QPI bandwidth and snoop BIOS options on each connected server record as a PowerShell
 * Set cmdlet. ProcessCommand handles each record on its own. It rejects any processor whose
 * manufacturer does not contain INTEL and rejects snoop configuration on platform 8. It then fills
 * the record's mapping tables, runs the input checks and a GET, saves each supplied value under a
 * Conrep name, and issues a SET only when nothing failed. The Conrep name for bandwidth is chosen
 * by comparing the record's family against a fixed family list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelviDor
{
    // Change QPI Settings
    [System.Management.Automation.Cmdlet("Set", "HPBIOSQPI")]
    public class SetHPBIOSQPI : HPBIOSGetSetCmdletBase
    {
        // Parameter QPIBandwidthOptimization 
        private object m_QPIBandwidthOptimization = null;
        /// <summary>
        /// ValidateSet limits the value to the three listed names, the same set that
        /// InitAllOtherParameterProperties registers. InitInputMapping maps each name to its spaced
        /// Rcu form, for example Optimized_for_IO to 'Optimized for I/O'.
        /// </summary>
        [System.Management.Automation.ValidateSet(
            "Balanced",
            "Optimized_for_Memory",
            "Optimized_for_IO"
            )]
        [System.Management.Automation.ParameterAttribute(Position = 1,
                                                         ValueFromPipelineByPropertyName = true,
                                                         Mandatory = false)]
        public object QPIBandwidthOptimization
        {
            get
            {
                return m_QPIBandwidthOptimization;
            }
            set
            {
                m_QPIBandwidthOptimization = value;
            }
        }

        // Parameter QPISnoopConfiguration 
        private object m_QPISnoopConfiguration = null;
        /// <summary>
        /// Snoop configuration has no Position, so it can be bound only by name or from the
        /// pipeline. ProcessCommand rejects it on platform 8.
        /// </summary>
        [System.Management.Automation.ValidateSet(
            "Standard",
            "Early_Snoop",
            "Cluster_on_Die"
            )]
        [System.Management.Automation.ParameterAttribute(ValueFromPipelineByPropertyName = true,
                                                         Mandatory = false)]
        public object QPISnoopConfiguration
        {
            get
            {
                return m_QPISnoopConfiguration;
            }
            set
            {
                m_QPISnoopConfiguration = value;
            }
        }

        // Set specific parameters
        public SetHPBIOSQPI()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        #region Override methods of HPBIOSCmdletBase
        /// <summary>
        /// Process the command
        /// </summary>
        protected override void ProcessCommand(System.Collections.Generic.List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // Only the snoop check below uses serverNum, comparing it against 8.
                    int serverNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);

                    // Every QPI setting requires the manufacturer, upper-cased and trimmed, to
                    // contain INTEL. Any other processor falls to the else branch and gets
                    // MSG_PROCESSOR_NOT_MEET without a GET or SET.
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim().Contains("INTEL"))
                    {

                        // Snoop configuration on platform 8 fails the whole record at once with
                        // its own message, before mapping, checks or GET. Any bandwidth value
                        // given in the same call is not applied either.
                        if (oar.Parameters["QPISnoopConfiguration"] != null && serverNum == 8)
                        {
                            oar.ConrepName.Add("QPI_Snoop_Configuration");
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "QPISnoopConfiguration"));
                            // continue skips only this record; the following records are still
                            // processed.
                            continue;
                        }

                        // Mapping tables are filled only for Intel records that passed the snoop
                        // check, and this happens before CheckInputByServSpecific reads the
                        // record.
                        InitInputMapping(oar);

                        if (!CheckInputByServSpecific(oar, "QPIBandwidthOptimization"))
                        {
                            continue;
                        }
                        if (!CheckInputByServSpecific(oar, "QPISnoopConfiguration"))
                        {
                            continue;
                        }

                        // cpuMessageBuilder collects the names of parameters whose save fails,
                        // separated by commas. For example, it holds 'QPIBandwidthOptimization,
                        // QPISnoopConfiguration' when both saves fail.
                        StringBuilder cpuMessageBuilder = new StringBuilder();
                        List<string> convertedList = new List<string>();

                        // Family codes that CheckRomFamily compares with the record's
                        // OriginatingFamily to choose the bandwidth Conrep name. The list is
                        // rebuilt for each record.
                        List<string> bigFamilySetList = new List<string>();

                        bigFamilySetList.Add("R02");
                        bigFamilySetList.Add("P62");
                        bigFamilySetList.Add("P63");
                        bigFamilySetList.Add("P64");
                        bigFamilySetList.Add("P67");
                        bigFamilySetList.Add("P68");
                        bigFamilySetList.Add("P69");
                        bigFamilySetList.Add("D22");
                        bigFamilySetList.Add("I21");
                        bigFamilySetList.Add("I22");
                        bigFamilySetList.Add("I24");
                        bigFamilySetList.Add("I26");
                        bigFamilySetList.Add("I27");
                        bigFamilySetList.Add("I28");
                        bigFamilySetList.Add("I29");
                        bigFamilySetList.Add("W07");
                        
                        //  Perform the GET command to init Result
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        
                        if (oar.Parameters["QPIBandwidthOptimization"] != null)
                        {
                            bool saveResult = false;
                            // A family found in the list saves under QPI_Bandwidth_Optimization.
                            // Any other family saves under QPI_Bandwidth_Optimization_Gen8, the
                            // only name InitInputMapping registers. Both branches handle success
                            // and failure the same way.
                            if (CheckRomFamily(oar.Connection.ConnectionInfo.OriginatingFamily, bigFamilySetList))
                            {
                                oar.ConrepName.Add("QPI_Bandwidth_Optimization");

                                saveResult = SaveConrepValue(oar, ref convertedList, "QPIBandwidthOptimization", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["QPIBandwidthOptimization"].ToString());

                                if (saveResult)
                                {
                                    oar.Result = convertedList;
                                }
                                else
                                {
                                    oar.Status = SelviDortatus.Error;
                                    // Bandwidth is handled first, so its name is appended with no
                                    // separator.
                                    cpuMessageBuilder.Append("QPIBandwidthOptimization");
                                }
                            }
                            else
                            {
                                oar.ConrepName.Add("QPI_Bandwidth_Optimization_Gen8");
                                saveResult = SaveConrepValue(oar, ref convertedList, "QPIBandwidthOptimization", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["QPIBandwidthOptimization"].ToString());
                                
                                if (saveResult)
                                {
                                    oar.Result = convertedList;
                                }
                                else
                                {
                                    oar.Status = SelviDortatus.Error;
                                    cpuMessageBuilder.Append("QPIBandwidthOptimization");
                                }
                            }
                        }

                        if (oar.Parameters["QPISnoopConfiguration"] != null)
                        {
                            bool saveResult = false;

                            oar.ConrepName.Add("QPI_Snoop_Configuration");
                            saveResult = SaveConrepValue(oar, ref convertedList, "QPISnoopConfiguration", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["QPISnoopConfiguration"].ToString());

                            if (saveResult)
                            {
                                oar.Result = convertedList;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                // A separator is needed only if the bandwidth save already failed.
                                if (cpuMessageBuilder.Length == 0)
                                {
                                    cpuMessageBuilder.Append("QPISnoopConfiguration");
                                }
                                else
                                {
                                    cpuMessageBuilder.Append(", QPISnoopConfiguration");
                                }
                            }
                        }

                        //  Perform the SET command
                        if (oar.Status == SelviDortatus.OK)
                        {
                            // SET runs only when neither save failed. CheckLoadConrepStatus then
                            // reads the Conrep output file and fills bmcMessage by ref, and that
                            // text becomes the record's message only on failure.
                            string bmcMessage = "";
                            HPBIOSNet.GetInstance().ExecuteSetCommand(oar);

                            //  Check if the loadconrep executed successful
                            if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref bmcMessage))
                            {
                                continue;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(bmcMessage);
                            }
                        }
                        else
                        {
                            if (oar.ListMessage.Count == 0)
                            {
                                // After a save failure, the names in the builder go into the
                                // message, but only if the record has no message yet.
                                oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), cpuMessageBuilder));
                            }
                        }
                    }
                    else
                    {
                        // A non-Intel record is marked Error under the bandwidth Conrep name,
                        // whichever parameters were given.
                        oar.ConrepName.Add("QPI_Bandwidth_Optimization");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET")));
                    }
                }
                catch (Exception exp)
                {
                    // Exceptions are kept on the record, and the loop goes on to the next one.
                    oar.RecordException = exp;
                }   //  End the Try/Catch clause
            }   //  End the foreach clause
        }   //  End Function


        // Define all the necessary mapping fields for the parameters' input.
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            //  Register the parameter mapping fields.

            oar.ParameterMapToRcuName.Add("QPIBandwidthOptimization", new List<string>() { "295" });  // Define the mapping Rcu value of the parameter.
            // Bandwidth optimization is the only parameter here with Rcu values, and its Rcu name
            // list holds a single numeric entry.
            oar.ParameterMapConrepValueToRcuValues.Add("QPIBandwidthOptimization", new Dictionary<string, string>());
            //  Define the mapping between the Conrep setting and the Rcu values of the parameter
            oar.ParameterMapConrepValueToRcuValues["QPIBandwidthOptimization"].Add("Balanced", "Balanced");
            oar.ParameterMapConrepValueToRcuValues["QPIBandwidthOptimization"].Add("Optimized_for_Memory", "Optimized for Memory");
            oar.ParameterMapConrepValueToRcuValues["QPIBandwidthOptimization"].Add("Optimized_for_IO", "Optimized for I/O");


            // Snoop configuration gets an empty Rcu name list and an empty value dictionary,
            // leaving only its Conrep name mapping.
            oar.ParameterMapToRcuName.Add("QPISnoopConfiguration", new List<string>());  // Define the mapping Rcu value of the parameter.
            oar.ParameterMapConrepValueToRcuValues.Add("QPISnoopConfiguration", new Dictionary<string, string>());

            // Define the mapping file between the parameters and the Conrep file
            oar.ParameterMapToConrepName.Add("QPIBandwidthOptimization", new List<string>() {"QPI_Bandwidth_Optimization_Gen8"});  // Define the mapping Conrep file
            oar.ParameterMapToConrepName.Add("QPISnoopConfiguration", new List<string>() {"QPI_Snoop_Configuration"});  // Define the mapping Conrep file

        }
        #endregion

        #region Override methods
        /// <summary>
        /// Registers the two names as separate one-item lists. The order differs from the property
        /// positions, but each name is looked up by its key later.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "QPISnoopConfiguration" });
            this.AddParameterList(new List<string> { "QPIBandwidthOptimization" });
        }
        protected override void InitAllOtherParameterProperties()
        {
            // Each registered name's ParameterDetail is marked as not needing input and given a
            // fresh set of accepted values that matches the property's ValidateSet.
            ParameterDetail pDetail = (ParameterDetail)this.m_InputData["QPISnoopConfiguration"];
            pDetail.parameterNeedInput = false;
            pDetail.parameterValidateValues = new InsertedStringDictionary();
            // Define the accepted value of the parameter.
            pDetail.parameterValidateValues.Add("Standard", "Standard");
            pDetail.parameterValidateValues.Add("Early_Snoop", "Early_Snoop");
            pDetail.parameterValidateValues.Add("Cluster_on_Die", "Cluster_on_Die");

            pDetail = (ParameterDetail)this.m_InputData["QPIBandwidthOptimization"];
            pDetail.parameterNeedInput = false;
            pDetail.parameterValidateValues = new InsertedStringDictionary();
            // Define the accepted value of the parameter.
            pDetail.parameterValidateValues.Add("Balanced", "Balanced");
            pDetail.parameterValidateValues.Add("Optimized_for_Memory", "Optimized_for_Memory");
            pDetail.parameterValidateValues.Add("Optimized_for_IO", "Optimized_for_IO");
        }
        #endregion
    }
}
