/*
 * Defines a PowerShell cmdlet that enables or disables the Intel NIC DMA channel setting on
 * servers whose processor manufacturer string contains INTEL. Each record gets its mappings
 * registered and its input checked, then the current settings are fetched and the requested value
 * is saved under Intel_NIC_DMA_Channels. The set command runs only while the record status is
 * still OK, followed by a check of the conrep output file. Other processors, failed saves and
 * exceptions are recorded on the record, and processing continues with the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Management.Automation.Runspaces;


namespace SelviDor
{
    [Cmdlet(VerbsCommon.Set, "HPBIOSIntelNICDMAChannel")]
    public class SetHPBIOSIntelNICDMAChannel : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing field for IntelNICDMAChannel; ProcessCommand reads the record's Parameters entry
        /// instead.
        /// </summary>
        private Object m_IntelNICDMAChannels;

        /// <summary>
        /// The Alias lets callers use the plural name IntelNICDMAChannels; ValidateSet limits
        /// values to Enabled or Disabled.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        [Alias("IntelNICDMAChannels")]
        public Object IntelNICDMAChannel
        {
            get { return m_IntelNICDMAChannels; }
            set { m_IntelNICDMAChannels = value; }
        }

        public SetHPBIOSIntelNICDMAChannel()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // Declared outside the loop but reset for each Intel record before use.
            List<string> results;
            bool mainResult;

            foreach (HPBIOSSSHConnectionRecord ConnectionRecord in HPBIOSRecords)
            {
                try
                {

                    // Set IntelNICDMAChannel value
                    if (ConnectionRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {

                        // check user input is valid
                        this.InitInputMapping(ConnectionRecord);
                        // InitInputMapping runs first so this record's mappings exist before the
                        // check; a failed check skips the record.
                        if (!CheckInputByServSpecific(ConnectionRecord, "IntelNICDMAChannel"))
                            continue;


                        results = new List<string>();
                        mainResult = false;

                        // get curent IntelNICDMAChannel value
                        HPBIOSNet.GetInstance().ExecuteGetCommand(ConnectionRecord);

                        // set new IntelNICDMAChannel value
                        if (ConnectionRecord.Parameters["IntelNICDMAChannel"] != null)
                        {
                            ConnectionRecord.ConrepName.Add("Intel_NIC_DMA_Channels");
                            // Passes the conrep name just appended, which is the last entry in
                            // ConrepName.
                            mainResult = SaveConrepValue(ConnectionRecord, ref results,
                                "IntelNICDMAChannel",
                                ConnectionRecord.ConrepName[ConnectionRecord.ConrepName.Count - 1],
                                ConnectionRecord.Parameters["IntelNICDMAChannel"].ToString());
                        }

                        // When no IntelNICDMAChannel value was given, mainResult is still false
                        // here, and the record is marked as an error.
                        if (mainResult)
                        {
                            ConnectionRecord.Result = results;
                        }
                        else
                        {
                            ConnectionRecord.Status = SelviDortatus.Error;
                        }

                        // if set execution status is still passed, get result and get result message values
                        if (ConnectionRecord.Status == SelviDortatus.OK)
                        {
                            // Holds the failure text from CheckLoadConrepStatus.
                            string msg = "";
                            // set current parameter
                            HPBIOSNet.GetInstance().ExecuteSetCommand(ConnectionRecord);
                            // The set command's outcome is judged from the conrep output file; a
                            // failure adds that file's message.
                            if (!CheckLoadConrepStatus(ConnectionRecord.Connection.ConnectionInfo.ConrepOutputFile, ref msg))
                            {
                                ConnectionRecord.Status = SelviDortatus.Error;
                                ConnectionRecord.ListMessage.Add(msg);
                            }
                        }
                        else if (ConnectionRecord.ListMessage.Count == 0)
                        {
                            // Falls back to the platform-not-met message only when no earlier step
                            // left a message.
                            ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "IntelNICDMAChannel"));
                        }
                    }
                    else
                    {
                        // Non-Intel processors get the conrep name recorded along with the
                        // processor-not-met error, without any get or set command.
                        ConnectionRecord.ConrepName.Add("Intel_NIC_DMA_Channels");

                        ConnectionRecord.Status = SelviDortatus.Error;
                        ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "IntelNICDMAChannel"));
                    }
                }
                catch (Exception exception)
                {
                    // Stored per record, so the other servers are still processed.
                    ConnectionRecord.RecordException = exception;
                }
            }
        }

        /// <summary>
        /// Registers the rcu name, an empty value mapping and the Intel_NIC_DMA_Channels conrep
        /// name for this record.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("IntelNICDMAChannel", new List<string> { "190" });

            // initial the Parameter conrep value and rcu value mapping dictionary, and add all conrep value and rcu value mapping relations
            oar.ParameterMapConrepValueToRcuValues.Add("IntelNICDMAChannel", new Dictionary<string, string>());

            // the new conrep.dat name append to the conrep names
            oar.ParameterMapToConrepName.Add("IntelNICDMAChannel", new List<string> { "Intel_NIC_DMA_Channels" });
        }

        /// <summary>
        /// IntelNICDMAChannel is the key used by InitAllOtherParameterProperties and ProcessCommand
        /// alike.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "IntelNICDMAChannel" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail parameterInfo;

            // Get input parameter info
            parameterInfo = (ParameterDetail)m_InputData["IntelNICDMAChannel"];

            // flag if IntelNICDMAChannel need user input value
            parameterInfo.parameterNeedInput = true;

            // flag if IntelNICDMAChannel need to user validate values
            parameterInfo.parameterValidateValues = new InsertedStringDictionary();
            // The allowed values mirror the property's ValidateSet.
            parameterInfo.parameterValidateValues.Add("Enabled", "Enabled");
            parameterInfo.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
