/*
 * Defines a PowerShell cmdlet that sets the HyperTransport frequency on each connected server
 * whose processor manufacturer string contains AMD. For each record it registers the parameter
 * mappings, validates the input, fetches the current settings and saves the requested value under
 * a conrep name chosen by platform number. It then runs the set command and checks the conrep
 * output file. Platform number 7 also needs its ROM family to pass CheckRomFamily against a fixed
 * list. Failures are recorded on the record itself as an error status and a message, or as a
 * stored exception, so one server's failure does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace SelviDor
{
    /// <summary>
    /// Exposed to PowerShell as Set-HPBIOSHyperTransport; the base class supplies the get/set
    /// plumbing, and this class overrides record processing and parameter setup.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSHyperTransport")]
    public class SetHPBIOSHyperTransport : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing store for the Frequency parameter; ProcessCommand reads the requested value from
        /// each record's Parameters entry rather than from this field.
        /// </summary>
        private Object m_Frequency;

        /// <summary>
        /// Optional, positional and bindable by property name from pipeline input; ValidateSet
        /// rejects anything other than HT1 or HT3 at binding time.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("HT1", "HT3")]
        public Object Frequency
        {
            get { return m_Frequency; }
            set { m_Frequency = value; }
        }

        public SetHPBIOSHyperTransport()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// Handles each connection record on its own: a record is left untouched when Frequency is
        /// null, is skipped when the server-specific check fails, and has any exception stored on
        /// it before the loop moves on.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord ConnectionRecord in HPBIOSRecords)
            {
                try
                {
                    // Stays false unless SaveConrepValue runs and succeeds; a false value marks
                    // the record as an error.
                    bool checkResult = false;
                    // ROM families accepted for platform number 7; the list is rebuilt for every
                    // record.
                    List<string> checkRomFamily = new List<string>();

                    checkRomFamily.Add("A16");
                    checkRomFamily.Add("A18");
                    checkRomFamily.Add("A19");
                    checkRomFamily.Add("A20");
                    checkRomFamily.Add("A24");
                    checkRomFamily.Add("A31");

                    // Set HyperTransport Frequency value
                    if (ConnectionRecord.Parameters["Frequency"] != null)
                    {
                        // The platform number drives both the conrep name and the ROM family
                        // requirement below.
                        int platformnum = HPBIOSUtil.GetServerPlatformNum(ConnectionRecord.Connection.ConnectionInfo.OriginatingPlatform);

                        // Upper-cased and trimmed so the AMD test ignores case and surrounding
                        // spaces.
                        string processorManufacturer = ConnectionRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();
                        // check server support the parameter
                        if (processorManufacturer.Contains("AMD"))
                        {
                            // check user input is valid
                            this.InitInputMapping(ConnectionRecord);
                            // InitInputMapping runs first so this record's mapping entries are in
                            // place before the check; a failed check skips the record without
                            // further status changes here.
                            if (!CheckInputByServSpecific(ConnectionRecord, "Frequency"))
                                continue;

                            // get curent Frequency value
                            HPBIOSNet.GetInstance().ExecuteGetCommand(ConnectionRecord);

                            // set new Frequency value
                            List<string> results = new List<string>();
                            string conrepValueName = null;
                            // Example: platform 7 selects HyperTransport_G7; any other number,
                            // such as 8, selects HyperTransport.
                            if (platformnum == 7)
                                conrepValueName = "HyperTransport_G7";
                            else
                                conrepValueName = "HyperTransport";
                            // Added before saving; on the failure path below, a second
                            // HyperTransport entry is appended as well.
                            ConnectionRecord.ConrepName.Add(conrepValueName);
                            if (conrepValueName.Equals("HyperTransport_G7"))
                            {
                                // A platform 7 server whose ROM family fails CheckRomFamily is
                                // marked as an error without saving, which routes it to the
                                // not-met message below.
                                if (CheckRomFamily(ConnectionRecord.Connection.ConnectionInfo.OriginatingFamily, checkRomFamily))
                                    checkResult = SaveConrepValue(ConnectionRecord, ref results, "Frequency", conrepValueName, ConnectionRecord.Parameters["Frequency"].ToString());
                                else
                                    ConnectionRecord.Status = SelviDortatus.Error;
                            }
                            else
                                checkResult = SaveConrepValue(ConnectionRecord, ref results, "Frequency", conrepValueName, ConnectionRecord.Parameters["Frequency"].ToString());
                            // Only a successful save puts the saved lines into Result; otherwise
                            // the record becomes an error.
                            if (checkResult)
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
                                // Receives the failure text from CheckLoadConrepStatus.
                                string msg = "";
                                // set current parameter
                                HPBIOSNet.GetInstance().ExecuteSetCommand(ConnectionRecord);
                                // The set command is followed by a check of the conrep output
                                // file; a failed check turns the record into an error and keeps
                                // its message.
                                if (!CheckLoadConrepStatus(ConnectionRecord.Connection.ConnectionInfo.ConrepOutputFile, ref msg))
                                {
                                    ConnectionRecord.Status = SelviDortatus.Error;
                                    ConnectionRecord.ListMessage.Add(msg);
                                }
                            }
                            else
                            {
                                // Reached whenever the status is no longer OK, whether from a
                                // failed save, the ROM family rule or an earlier step; the record
                                // gets the platform-not-met message for Frequency.
                                ConnectionRecord.ConrepName.Add("HyperTransport");
                                ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "Frequency"));
                            }
                        }
                        else
                        {
                            // Non-AMD processors are rejected with the processor-not-met message,
                            // and no get or set command is run.
                            ConnectionRecord.ConrepName.Add("HyperTransport");

                            ConnectionRecord.Status = SelviDortatus.Error;
                            ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "Frequency"));
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Stored rather than rethrown, so the remaining records are still processed.
                    ConnectionRecord.RecordException = exception;
                }
            }
        }

        /// <summary>
        /// Registers on the given record the rcu name entry, the conrep-to-rcu value pairs and the
        /// conrep name for Frequency; it runs once per record, before CheckInputByServSpecific.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("Frequency", new List<string> { "246" });

            // initial the Parameter conrep value and rcu value mapping dictionary,and add all conrep value and rcu value mapping relations
            oar.ParameterMapConrepValueToRcuValues.Add("Frequency", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["Frequency"].Add("HT1", "HT power savings mode");
            oar.ParameterMapConrepValueToRcuValues["Frequency"].Add("HT3", "HT full performance mode");


            // the new conrep.dat name append to the conrep names
            oar.ParameterMapToConrepName.Add("Frequency", new List<string> { "HyperTransport" });
        }

        /// <summary>
        /// Declares Frequency as this cmdlet's only extra parameter;
        /// InitAllOtherParameterProperties then looks it up under the same key.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "Frequency" });
        }

        /// <summary>
        /// Casts the entry that InitAllOtherParameters registered, so the key here must match the
        /// name given there.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail parameterInfo;

            // Get input parameter info
            parameterInfo = (ParameterDetail)m_InputData["Frequency"];

            // flag if Frequency need user input value
            parameterInfo.parameterNeedInput = true;

            // flag if Frequency need to user validate values
            parameterInfo.parameterValidateValues = new InsertedStringDictionary();
            // The allowed values mirror the ValidateSet on the Frequency property.
            parameterInfo.parameterValidateValues.Add("HT1", "HT1");
            parameterInfo.parameterValidateValues.Add("HT3", "HT3");
        }
    }
}
