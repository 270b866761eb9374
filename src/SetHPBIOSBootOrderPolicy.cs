/*
 * Sets the Boot_Order_Policy value in the conrep data file for each connection record.
 * ProcessCommand fills the parameter maps, lets CheckInputByServSpecific skip a record, and goes
 * on only on platforms numbered above 8. It runs the get command and writes the chosen policy with
 * SaveConrepValue. It then pushes the file with the set command and checks the conrep output file
 * for a load error. Outcomes are left on the record as Result, Status, messages or a stored
 * exception.
 */
using System.Collections.Generic;
using System.Management.Automation;

namespace SelviDor
{
    /// <summary>
    /// <para type="synopsis">Configures the Boot Order Policy value. e.g.: SelviDor\SetHPBIOSBootOrderPolicy "172.16.47.16" "Administrator" "admin" Reset_After_Failed</para>
    /// <para type="description">Configures the Boot Order Policy.</para> 
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSBootOrderPolicy")]
    public class SetHPBIOSBootOrderPolicy : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing field for BootOrderPolicy. ProcessCommand reads the value from the record's
        /// Parameters entry instead.
        /// </summary>
        private object m_BootOrderPolicy;

        /// <summary>
        /// <para type="description">Configure the boot order policy. Valid parameter value is Reset_After_Failed, Attempt_Once or Retry_Indefinitely.</para>
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Retry_Indefinitely", "Attempt_Once", "Reset_After_Failed")]
        public object BootOrderPolicy
        {
            get { return m_BootOrderPolicy; }
            set { m_BootOrderPolicy = value; }
        }

        public SetHPBIOSBootOrderPolicy()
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
                    // The maps are filled first, so they hold the BootOrderPolicy entries when the
                    // check runs.
                    InitInputMapping(sshConnectionRecord);

                    // A record the check rejects is skipped with no further change in this method.
                    if (!CheckInputByServSpecific(sshConnectionRecord, "BootOrderPolicy"))
                    {
                        continue;
                    }

                    // With no policy value the record is left untouched.
                    if (sshConnectionRecord.Parameters["BootOrderPolicy"] != null)
                    {
                        iPlatformNum = HPBIOSUtil.GetServerPlatformNum(sshConnectionRecord.Connection.ConnectionInfo.OriginatingPlatform);
                        // Platforms numbered 8 or below get the not-supported error before any get
                        // or set command.
                        if (iPlatformNum > 8)
                        {
                            HPBIOSNet.GetInstance().ExecuteGetCommand(sshConnectionRecord);

                            Results = new List<string>();
                            // The section name is recorded on the record before the write, on both
                            // this path and the rejection path.
                            sshConnectionRecord.ConrepName.Add("Boot_Order_Policy");

                            // The set command runs only when SaveConrepValue returns true.
                            if (SaveConrepValue(sshConnectionRecord, ref Results, "BootOrderPolicy", "Boot_Order_Policy", sshConnectionRecord.Parameters["BootOrderPolicy"].ToString()))
                            {

                                sshConnectionRecord.Result = Results;
                                // ErrorMSg is passed by reference to CheckLoadConrepStatus, which
                                // can supply the load error text.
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
                                // An existing message is left as it is, and in that case the
                                // status is not changed here either.
                                if (sshConnectionRecord.ListMessage.Count == 0)
                                {
                                    sshConnectionRecord.Status = SelviDortatus.Error;
                                    sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "BootOrderPolicy"));
                                }
                            }
                        }
                        else
                        {
                            sshConnectionRecord.ConrepName.Add("Boot_Order_Policy");
                            sshConnectionRecord.Status = SelviDortatus.Error;
                            sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "BootOrderPolicy"));
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    // The exception is stored on the record so the loop continues with the next
                    // one.
                    sshConnectionRecord.RecordException = exc;
                }
            }
        }

        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // Registers an empty RCU name list, an empty value translation table and the section
            // name for the parameter.
            oar.ParameterMapToRcuName.Add("BootOrderPolicy", new List<string>());
            oar.ParameterMapConrepValueToRcuValues.Add("BootOrderPolicy", new Dictionary<string, string>());
            oar.ParameterMapToConrepName.Add("BootOrderPolicy", new List<string>() { "Boot_Order_Policy" });
        }

        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string>() { "BootOrderPolicy" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail TempPara;
            TempPara = (ParameterDetail)m_InputData["BootOrderPolicy"];
            TempPara.parameterNeedInput = true;
            // Each of the three allowed policies maps to itself, in line with the ValidateSet on
            // the property.
            TempPara.parameterValidateValues = new InsertedStringDictionary();
            TempPara.parameterValidateValues.Add("Retry_Indefinitely", "Retry_Indefinitely");
            TempPara.parameterValidateValues.Add("Attempt_Once", "Attempt_Once");
            TempPara.parameterValidateValues.Add("Reset_After_Failed", "Reset_After_Failed");
        }
    }
}
