/*
 * Sets the Data_Direct_I/O conrep value for each connection record, but only on servers whose
 * processor manufacturer contains INTEL, ignoring case. For those servers, ProcessCommand fills
 * the parameter maps, lets CheckInputByServSpecific skip the record, runs the get command and
 * writes the value with SaveConrepValue. A successful write leads to the set command and a check
 * of the conrep output file. Other processors get a processor-not-supported error. Exceptions are
 * stored on the record.
 */
using System.Collections.Generic;
using System.Management.Automation;

namespace SelviDor
{
    /// <summary>
    /// <para type="synopsis">Configures the data direct input/output (DDIO) features. e.g.: SelviDor\SetHPBIOSDataDirectIO "172.16.47.16" "Administrator" "admin" Enabled</para>
    /// <para type="description">Configures the data direct input/output (DDIO) features.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSDataDirectIO")]
    public class SetHPBIOSDataDirectIO : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing field for DataDirectIO. ProcessCommand reads the value from the record's
        /// Parameters entry.
        /// </summary>
        private object m_DataDirectIO;

        /// <summary>
        /// <para type="description">Control the data direct input/output feature. Valid parameter value is Enabled or Disabled.</para>
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object DataDirectIO
        {
            get { return m_DataDirectIO; }
            set { m_DataDirectIO = value; }
        }

        public SetHPBIOSDataDirectIO()
        {
            // Marks the cmdlet as a set operation for the shared base class.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<string> Results;
            bool StringTheSame;
            string ErrorMSg;

            foreach (HPBIOSSSHConnectionRecord sshConnectionRecord in HPBIOSRecords)
            {
                try
                {
                    // ToUpper makes the match case-insensitive, so "Intel" and "GenuineIntel" both
                    // pass.
                    if (sshConnectionRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {
                        InitInputMapping(sshConnectionRecord);

                        // A rejected record is skipped with no further change in this method.
                        if (!CheckInputByServSpecific(sshConnectionRecord, "DataDirectIO"))
                        {
                            continue;
                        }

                        Results = new List<string>();

                        // StringTheSame starts false, so a missing DataDirectIO value ends in the
                        // error branch below.
                        StringTheSame = false;

                        HPBIOSNet.GetInstance().ExecuteGetCommand(sshConnectionRecord);

                        if (sshConnectionRecord.Parameters["DataDirectIO"] != null)
                        {
                            sshConnectionRecord.ConrepName.Add("Data_Direct_I/O");
                            // The section name is taken from the entry just added to ConrepName.
                            StringTheSame = SaveConrepValue(sshConnectionRecord, ref Results, sshConnectionRecord.Connection.ConnectionInfo.ConrepDataFile, sshConnectionRecord.ConrepName[sshConnectionRecord.ConrepName.Count - 1], sshConnectionRecord.Parameters["DataDirectIO"].ToString());
                        }

                        // A missing value marks the record as an error here, unlike the cmdlets
                        // that leave such a record untouched.
                        if (StringTheSame)
                        {
                            sshConnectionRecord.Result = Results;
                        }
                        else
                        {
                            sshConnectionRecord.Status = SelviDortatus.Error;
                        }

                        if (sshConnectionRecord.Status == SelviDortatus.OK)
                        {
                            // ErrorMSg is passed by reference to CheckLoadConrepStatus, which can
                            // supply the load error text.
                            ErrorMSg = "";

                            // push to get configured results
                            HPBIOSNet.GetInstance().ExecuteSetCommand(sshConnectionRecord);
                            if (CheckLoadConrepStatus(sshConnectionRecord.Connection.ConnectionInfo.ConrepOutputFile, ref ErrorMSg))
                            {
                            }
                            else
                            {
                                sshConnectionRecord.Status = SelviDortatus.Error;
                                sshConnectionRecord.ListMessage.Add(ErrorMSg);
                            }
                        }
                        else
                        {
                            // The generic platform message is added only if no other message
                            // explains the error.
                            if (sshConnectionRecord.ListMessage.Count == 0)
                                sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "DataDirectIO"));
                        }
                    }
                    else
                    {
                        // The section name is still recorded on rejection, together with the
                        // processor-specific message.
                        sshConnectionRecord.ConrepName.Add("Data_Direct_I/O");
                        sshConnectionRecord.Status = SelviDortatus.Error;
                        sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "DataDirectIO"));
                    }
                   
                }
                catch (System.Exception exc)
                {
                    // The exception is stored on the record so the remaining records are
                    // processed.
                    sshConnectionRecord.RecordException = exc;
                }
            }
        }
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // Registers the RCU name list, an empty value translation table and the conrep section
            // name for this parameter.
            oar.ParameterMapToRcuName.Add("DataDirectIO", new List<string>() { "307" });
            oar.ParameterMapConrepValueToRcuValues.Add("DataDirectIO", new Dictionary<string, string>());
            oar.ParameterMapToConrepName.Add("DataDirectIO", new List<string>() { "Data_Direct_I/O" });
        }

        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string>() { "DataDirectIO" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail TempPara;
            TempPara = (ParameterDetail)m_InputData["DataDirectIO"];
            TempPara.parameterNeedInput = true;
            // Each allowed value maps to itself, in line with the ValidateSet on the property.
            TempPara.parameterValidateValues = new InsertedStringDictionary();
            TempPara.parameterValidateValues.Add("Enabled", "Enabled");
            TempPara.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
