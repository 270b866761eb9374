/*
 * Enables or disables the Embedded UEFI Shell through the Embedded_UEFI_Shell conrep section.
 * ProcessCommand maps the parameter to that section, lets CheckInputByServSpecific skip a record
 * and runs the get command. When a value is given on a platform numbered above 8, it writes the
 * value with SaveConrepValue. If the record is still OK afterwards, the set command pushes the
 * file and the conrep output file is checked for a load error. Exceptions are stored on the
 * record.
 */
using System.Collections.Generic;
using System.Management.Automation;

namespace SelviDor
{
    /// <summary>
    /// <para type="synopsis">Configures the state of the Embedded UEFI Shell. e.g.: SelviDor\SetHPBIOSEmbeddedUEFIShell "172.16.47.16" "Administrator" "admin" Enabled</para>
    /// <para type="description">Configures the state of the Embedded UEFI Shell.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSEmbeddedUEFIShell")]
    public class SetHPBIOSEmbeddedUEFIShell : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing field for EmbeddedUEFIShell. ProcessCommand reads the value from the record's
        /// Parameters entry.
        /// </summary>
        private object m_EmbeddedUEFIShell;

        /// <summary>
        /// <para type="description">Specify the state of the Embedded UEFI Shell. Valid parameter value is Disabled or Enabled.</para>
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object EmbeddedUEFIShell
        {
            get { return m_EmbeddedUEFIShell; }
            set { m_EmbeddedUEFIShell = value; }
        }

        public SetHPBIOSEmbeddedUEFIShell()
        {
            // Marks the cmdlet as a set operation for the shared base class.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<string> Results;
            int iPlatformNum;
            bool StringTheSame;
            string ErrorMSg;
            foreach (HPBIOSSSHConnectionRecord sshConnectionRecord in HPBIOSRecords)
            {
                try
                {
                    // Only the conrep section map is filled for this parameter.
                    InitInputMapping(sshConnectionRecord);

                    // The extra argument 8 is passed to CheckInputByServSpecific as given, and a
                    // false result skips the record.
                    if (!CheckInputByServSpecific(sshConnectionRecord, "EmbeddedUEFIShell", 8))
                    {
                        continue;
                    }

                    Results = new List<string>();

                    // Unlike the boot mode and boot order policy cmdlets, this runs the get
                    // command before the platform check.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(sshConnectionRecord);

                    iPlatformNum = HPBIOSUtil.GetServerPlatformNum(sshConnectionRecord.Connection.ConnectionInfo.OriginatingPlatform);

                    if (sshConnectionRecord.Parameters["EmbeddedUEFIShell"] != null)
                    {
                        sshConnectionRecord.ConrepName.Add("Embedded_UEFI_Shell");

                        // Platforms 8 and below get the error and continue at once, which keeps
                        // the fallback message below from being added a second time.
                        if (iPlatformNum > 8)
                        {
                            StringTheSame=false;
                            // The section name passed is the entry just added to ConrepName, and a
                            // false return marks the record as an error.
                            StringTheSame = SaveConrepValue(sshConnectionRecord, ref Results, "EmbeddedUEFIShell", sshConnectionRecord.ConrepName[sshConnectionRecord.ConrepName.Count - 1], sshConnectionRecord.Parameters["EmbeddedUEFIShell"].ToString());
                            if (StringTheSame)
                            {
                                sshConnectionRecord.Result = Results;
                            }
                            else
                            {
                                sshConnectionRecord.Status = SelviDortatus.Error;
                            }
                        }
                        else
                        {
                            sshConnectionRecord.Status = SelviDortatus.Error;
                            sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "EmbeddedUEFIShell"));
                            continue;
                        }
                    }

                    // Also reached when no value was given, in which case the push runs without an
                    // edit from this cmdlet.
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
                        // The generic message is added only when no other message is already
                        // present.
                        if (sshConnectionRecord.ListMessage.Count == 0)
                            sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "EmbeddedUEFIShell"));
                    }
                }
                catch (System.Exception exc)
                {
                    // The exception is stored on the record so the loop continues.
                    sshConnectionRecord.RecordException = exc;
                }
            }
        }
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToConrepName.Add("EmbeddedUEFIShell", new List<string>() { "Embedded_UEFI_Shell" });
        }

        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string>() { "EmbeddedUEFIShell" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail TempPara;
            TempPara = (ParameterDetail)m_InputData["EmbeddedUEFIShell"];
            TempPara.parameterNeedInput = true;
            // Each allowed value maps to itself, in line with the ValidateSet on the property.
            TempPara.parameterValidateValues = new InsertedStringDictionary();
            TempPara.parameterValidateValues.Add("Enabled", "Enabled");
            TempPara.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
