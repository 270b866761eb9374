/*
 * Sets a server's boot mode to UEFI or legacy BIOS through the conrep data file. For each record,
 * ProcessCommand fills the parameter maps, lets CheckInputByServSpecific skip the record, and goes
 * on only when the platform number is above 8. It then runs the get command, picks the section
 * name by processor family and writes the value with SaveConrepValue. Finally it pushes the file
 * with the set command and checks the conrep output file for a load error. Failures are left on
 * the record as an error status, a message or a stored exception.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using Renci.SshNet;

namespace SelviDor
{
    /// <summary>
    /// <para type="synopsis">Configures the boot mode of a server to legacy BIOS mode or UEFI mode. e.g.: SelviDor\SetHPBIOSBootMode "172.16.47.16" "Administrator" "admin" Legacy_BIOS_Mode</para>
    /// <para type="description">Configures the boot mode of a server to legacy BIOS mode or UEFI mode.</para> 
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSBootMode")]
    public class SetHPBIOSBootMode : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing field for BootMode. ProcessCommand uses the record's Parameters entry under the
        /// same key.
        /// </summary>
        private object m_BootMode;

        /// <summary>
        /// <para type="description">The boot mode of a server. Valid parameter value is Legacy_BIOS_Mode or UEFI_Mode.</para>
        /// </summary>
        [ValidateSet("UEFI_Mode", "Legacy_BIOS_Mode")]
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object BootMode
        {
            get { return m_BootMode; }
            set { m_BootMode = value; }
        }

        public SetHPBIOSBootMode()
        {
            // Marks the cmdlet as a set operation for the shared base class.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int iPlatformNum;
            List<string> Results;
            string ErrorMSg;
            foreach (HPBIOSSSHConnectionRecord sshConnectionRecord in HPBIOSRecords)
            {
                try
                {
                    // Runs before the check, so the record's maps already hold the BootMode
                    // entries when CheckInputByServSpecific is called with that key.
                    InitInputMapping(sshConnectionRecord);

                    // A rejected record is skipped with no further status change in this method.
                    if (!CheckInputByServSpecific(sshConnectionRecord, "BootMode"))
                    {
                        continue;
                    }

                    // Without a BootMode value the record is left untouched.
                    if (sshConnectionRecord.Parameters["BootMode"] != null)
                    {
                        iPlatformNum = HPBIOSUtil.GetServerPlatformNum(sshConnectionRecord.Connection.ConnectionInfo.OriginatingPlatform);
                        // Platforms numbered 8 or below get the not-supported error, and no get or
                        // set command runs for them.
                        if (iPlatformNum > 8)
                        {
                            HPBIOSNet.GetInstance().ExecuteGetCommand(sshConnectionRecord);

                            Results = new List<string>();
                            string RecordName = "";
                            // The P87 family uses a different section name. InitInputMapping makes
                            // the same choice, so the map and this call agree.
                            if (sshConnectionRecord.Connection.ConnectionInfo.OriginatingFamily.ToUpper().Equals("P87"))
                                RecordName = "Boot_Mode_P87";
                            else
                                RecordName = "Boot_Mode";
                            sshConnectionRecord.ConrepName.Add(RecordName);
                            // The edit is made through SaveConrepValue, and the set command runs
                            // only when it returns true.
                            if (SaveConrepValue(sshConnectionRecord, ref Results, "BootMode", RecordName, sshConnectionRecord.Parameters["BootMode"].ToString()))
                            {

                                sshConnectionRecord.Result = Results;
                                // ErrorMSg is passed by reference to CheckLoadConrepStatus, which
                                // can supply the load error text added below.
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
                                // When SaveConrepValue returns false and a message is already
                                // present, the record's status is not changed here. Otherwise the
                                // generic message and the error status are added.
                                if (sshConnectionRecord.ListMessage.Count == 0)
                                {
                                    sshConnectionRecord.Status = SelviDortatus.Error;
                                    sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "BootMode"));
                                }
                            }
                        }
                        else
                        {
                            // The parameter name, not the section name, is recorded for this
                            // rejected record.
                            sshConnectionRecord.ConrepName.Add("BootMode");
                            sshConnectionRecord.Status = SelviDortatus.Error;
                            sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "BootMode"));
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    // The exception is stored on the record, so the remaining records are still
                    // processed.
                    sshConnectionRecord.RecordException = exc;
                }
            }
        }

        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // Registers the parameter in three maps: an empty RCU name list, an empty value
            // translation table and the conrep section name for the record's family.
            oar.ParameterMapToRcuName.Add("BootMode", new List<string>());
            oar.ParameterMapConrepValueToRcuValues.Add("BootMode", new Dictionary<string, string>());
            if (oar.Connection.ConnectionInfo.OriginatingFamily.ToUpper().Equals("P87"))
            {
                oar.ParameterMapToConrepName.Add("BootMode", new List<string>() { "Boot_Mode_P87" });
            }
            else
            {
                oar.ParameterMapToConrepName.Add("BootMode", new List<string>() { "Boot_Mode" });
            }
        }

        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string>() { "BootMode" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail TempPara;
            TempPara = (ParameterDetail)m_InputData["BootMode"];
            TempPara.parameterNeedInput = true;
            // Each allowed value maps to itself, and the pair matches the ValidateSet on the
            // property.
            TempPara.parameterValidateValues = new InsertedStringDictionary();
            TempPara.parameterValidateValues.Add("UEFI_Mode", "UEFI_Mode");
            TempPara.parameterValidateValues.Add("Legacy_BIOS_Mode", "Legacy_BIOS_Mode");
        }
    }
}
