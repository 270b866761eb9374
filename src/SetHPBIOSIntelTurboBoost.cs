/*
 * Defines a PowerShell cmdlet that enables or disables the Intel Turbo Boost optimization setting
 * on servers whose processor manufacturer string contains INTEL, storing it under the conrep name
 * Intel_Turbo_Boost_Optimization_Gen8. After registering the mapping and passing the
 * server-specific check with the numbers 8 and 9, it fetches the current settings and saves the
 * value only when one was supplied. The set command and the conrep output check then run whenever
 * the status is still OK. Non-Intel servers and exceptions are recorded on the individual record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Set, "HPBIOSIntelTurboBoost")]
    public class SetHPBIOSIntelTurboBoost : HPBIOSGetSetCmdletBase
    {
        private Object m_IntelTurboBoost;

        /// <summary>
        /// Optional and bindable from pipeline properties; ValidateSet limits values to Enabled or
        /// Disabled.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public Object IntelTurboBoost
        {
            get { return m_IntelTurboBoost; }
            set { m_IntelTurboBoost = value; }
        }

        public SetHPBIOSIntelTurboBoost()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord ConnectionRecord in HPBIOSRecords)
            {
                try
                {

                    // Set Intel Turbo Boost value
                    if (ConnectionRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {

                        // check user input is valid
                        this.InitInputMapping(ConnectionRecord);
                        // Passes the numbers 8 and 9 with the parameter name to the
                        // server-specific check; a false result skips the record.
                        if (!CheckInputByServSpecific(ConnectionRecord, "IntelTurboBoost", new int[] { 8, 9 }))
                            continue;

                        // set new other value
                        if (ConnectionRecord.Parameters["IntelTurboBoost"] != null)
                        {
                            // Here the conrep name, the get command and the save all sit inside
                            // the null test, so a record without a value gets none of them.
                            ConnectionRecord.ConrepName.Add("Intel_Turbo_Boost_Optimization_Gen8");
                            bool mainResult = false;

                            // get curent other value
                            List<string> results = new List<string>();
                            // The current settings are fetched just before the save that uses
                            // them.
                            HPBIOSNet.GetInstance().ExecuteGetCommand(ConnectionRecord);
                            mainResult = SaveConrepValue(ConnectionRecord, ref results,
                                "IntelTurboBoost",
                                ConnectionRecord.ConrepName[ConnectionRecord.ConrepName.Count - 1],
                                ConnectionRecord.Parameters["IntelTurboBoost"].ToString());

                            // A failed save marks the error; when IntelTurboBoost was null, this
                            // block is skipped and the status is left unchanged.
                            if (mainResult)
                            {
                                ConnectionRecord.Result = results;
                            }
                            else
                            {
                                ConnectionRecord.Status = SelviDortatus.Error;
                            }
                        }

                        // if set execution status is still passed, get result and get result message values
                        if (ConnectionRecord.Status == SelviDortatus.OK)
                        {
                            // Because the status is not touched for a null value, this set step
                            // can run even when nothing was saved.
                            string msg = "";
                            // set current parameter
                            HPBIOSNet.GetInstance().ExecuteSetCommand(ConnectionRecord);
                            // Reads the conrep output file after the set command; on failure its
                            // message is kept on the record.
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
                            ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "IntelTurboBoost"));
                        }
                    }
                    else
                    {
                        // On a processor mismatch the conrep name is still recorded, alongside the
                        // processor-not-met error.
                        ConnectionRecord.ConrepName.Add("Intel_Turbo_Boost_Optimization_Gen8");

                        ConnectionRecord.Status = SelviDortatus.Error;
                        ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "IntelTurboBoost"));
                    }

                }
                catch (Exception exception)
                {
                    // Stored per record, so the remaining servers are still processed.
                    ConnectionRecord.RecordException = exception;
                }
            }
        }


        /// <summary>
        /// Only the conrep name mapping is registered for this parameter.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            //ConrepName
            oar.ParameterMapToConrepName.Add("IntelTurboBoost", new List<string> { "Intel_Turbo_Boost_Optimization_Gen8" });
        }

        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "IntelTurboBoost" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            // The new ParameterDetail is replaced at once by the entry from m_InputData, and only
            // that entry is modified.
            ParameterDetail info = new ParameterDetail();

            // Get input other parameter info
            info = (ParameterDetail)m_InputData["IntelTurboBoost"];

            // flag if other parameter need user input value
            info.parameterNeedInput = true;

            // flag if other parameter need to user validate values
            info.parameterValidateValues = new InsertedStringDictionary();
            // The allowed values mirror the property's ValidateSet.
            info.parameterValidateValues.Add("Enabled", "Enabled");
            info.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
