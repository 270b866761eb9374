/*
 * Defines a PowerShell cmdlet that enables or disables Intel Performance Counter Monitor on
 * servers whose processor manufacturer string contains INTEL. It registers the mapping, runs the
 * server-specific input check with the number 8 and fetches the current settings. It then saves
 * the value under Intel_Performance_Counter_Monitor and, while the status is OK, runs the set
 * command and inspects the conrep output file. Non-Intel servers, failures and exceptions are
 * recorded on the individual record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Set, "HPBIOSIntelPCM")]
    public class SetHPBIOSIntelPCM : HPBIOSGetSetCmdletBase
    {
        private Object m_IntelPCM;

        /// <summary>
        /// Optional and bindable from pipeline properties; ValidateSet limits values to Enabled or
        /// Disabled.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public Object IntelPCM
        {
            get { return m_IntelPCM; }
            set { m_IntelPCM = value; }
        }

        public SetHPBIOSIntelPCM()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord ConnectionRecord in HPBIOSRecords)
            {
                try
                {

                    // Set Intel PCM value
                    if (ConnectionRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {

                        // check user input is valid
                        this.InitInputMapping(ConnectionRecord);
                        // An array holding 8 is passed to the server-specific check along with the
                        // parameter name; a false result skips the record.
                        if (!CheckInputByServSpecific(ConnectionRecord, "IntelPCM", new int[] { 8}))
                            continue;

                        List<string> results = new List<string>();
                        // Remains false when IntelPCM is null, so such a record ends as an error.
                        bool mainResult = false;

                        // get curent Intel PCM value
                        HPBIOSNet.GetInstance().ExecuteGetCommand(ConnectionRecord);

                        // set new Intel PCM value
                        if (ConnectionRecord.Parameters["IntelPCM"] != null)
                        {
                            // Appended before the save, whose conrep name argument is this last
                            // entry.
                            ConnectionRecord.ConrepName.Add("Intel_Performance_Counter_Monitor");
                            mainResult = SaveConrepValue(ConnectionRecord, ref results,
                                "IntelPCM",
                                ConnectionRecord.ConrepName[ConnectionRecord.ConrepName.Count - 1],
                                ConnectionRecord.Parameters["IntelPCM"].ToString());
                        }

                        // The saved lines become the record's Result only on success.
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
                            string msg = "";
                            // set current parameter
                            HPBIOSNet.GetInstance().ExecuteSetCommand(ConnectionRecord);
                            // Runs only while the status is OK; a failed conrep output file check
                            // adds its message and marks the error.
                            if (!CheckLoadConrepStatus(ConnectionRecord.Connection.ConnectionInfo.ConrepOutputFile, ref msg))
                            {
                                ConnectionRecord.Status = SelviDortatus.Error;
                                ConnectionRecord.ListMessage.Add(msg);
                            }
                        }
                        else if (ConnectionRecord.ListMessage.Count == 0)
                        {
                            // The generic platform message is used only when nothing more specific
                            // was recorded.
                            ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "IntelPCM"));
                        }
                    }
                    else
                    {
                        // On a processor mismatch the conrep name is still recorded, alongside the
                        // processor-not-met error.
                        ConnectionRecord.ConrepName.Add("Intel_Performance_Counter_Monitor");

                        ConnectionRecord.Status = SelviDortatus.Error;
                        ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "IntelPCM"));
                    }
                }
                catch (Exception exception)
                {
                    // Stored per record, so the loop goes on to the next server.
                    ConnectionRecord.RecordException = exception;
                }
            }
        }


        /// <summary>
        /// Registers only the conrep name mapping; no rcu name or value mapping is added for
        /// IntelPCM.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            //ConrepName
            oar.ParameterMapToConrepName.Add("IntelPCM", new List<string> { "Intel_Performance_Counter_Monitor" });
        }

        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "IntelPCM" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail parameterInfo;

            // Get input parameter info
            parameterInfo = (ParameterDetail)m_InputData["IntelPCM"];

            // flag if Intel PCM  need user input value
            parameterInfo.parameterNeedInput = true;

            // flag if Intel PCM  need to user validate values
            parameterInfo.parameterValidateValues = new InsertedStringDictionary();
            // The allowed values mirror the property's ValidateSet.
            parameterInfo.parameterValidateValues.Add("Enabled", "Enabled");
            parameterInfo.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
