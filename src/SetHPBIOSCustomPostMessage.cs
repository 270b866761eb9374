/*
 * Writes a custom POST message into the Custom_Post_Message conrep section for each connection
 * record. ProcessCommand fills the parameter maps, lets CheckInputByServSpecific skip a record,
 * runs the get command and stores the message with SaveConrepValue3. If the record's status is
 * still OK after that, the set command pushes the file and the conrep output file is checked for a
 * load error. Exceptions are stored on the record.
 */
using System.Collections.Generic;
using System.Management.Automation;

namespace SelviDor
{
    /// <summary>
    /// <para type="synopsis">Configures the custom POST message. e.g.: SelviDor\SetHPBIOSCustomPostMessage "172.16.47.16" "Administrator" "admin" "Welcome Setup"</para>
    /// <para type="description">Configures the custom POST message.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSCustomPostMessage")]
    public class SetHPBIOSCustomPostMessage : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing field for CustomPostMessage. ProcessCommand reads the text from the record's
        /// Parameters entry.
        /// </summary>
        private object m_CustomPostMessage;

        /// <summary>
        /// <para type="description">Customize the message displayed during the start up process. Specify a string of up to 60 characters.</para>
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateLength(1, 60)]
        public object CustomPostMessage
        {
            get { return m_CustomPostMessage; }
            set { m_CustomPostMessage = value; }
        }

        public SetHPBIOSCustomPostMessage()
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
                    // The maps are filled before the check, which is called with the same
                    // parameter key.
                    InitInputMapping(sshConnectionRecord);

                    // A rejected record is skipped with no further change in this method.
                    if (!CheckInputByServSpecific(sshConnectionRecord, "CustomPostMessage"))
                    {
                        continue;
                    }
          
                    Results = new List<string>();
                    
                    // The get command runs whether or not a message was given.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(sshConnectionRecord);

                    StringTheSame = false;

                    if (sshConnectionRecord.Parameters["CustomPostMessage"] != null)
                    {
                        sshConnectionRecord.ConrepName.Add("Custom_Post_Message");
                        // The section name passed is the entry added just above, so here it is
                        // always Custom_Post_Message. A false return marks the record as an error,
                        // which skips the push.
                        StringTheSame = SaveConrepValue3(sshConnectionRecord, ref Results, "CustomPostMessage", sshConnectionRecord.ConrepName[sshConnectionRecord.ConrepName.Count - 1], sshConnectionRecord.Parameters["CustomPostMessage"].ToString());
                        if (StringTheSame)
                        {
                            sshConnectionRecord.Result = Results;
                        }
                        else
                        {
                            sshConnectionRecord.Status = SelviDortatus.Error;
                        }
                    }                    

                    // Also reached with status still OK when no message was given. In that
                    // case the push runs without an edit from this cmdlet.
                    if (sshConnectionRecord.Status == SelviDortatus.OK)
                    {
                        ErrorMSg = "";

                        // push to get configured results
                        HPBIOSNet.GetInstance().ExecuteSetCommand(sshConnectionRecord);
                        // ErrorMSg is passed by reference to CheckLoadConrepStatus, which can
                        // supply the text added when the load fails.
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
                        // The generic not-supported message is added only if nothing has explained
                        // the error yet.
                        if(sshConnectionRecord.ListMessage.Count == 0)
                            sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "CustomPostMessage"));
                    }
                }
                catch (System.Exception exc)
                {
                    // The exception is stored on the record so the other records still run.
                    sshConnectionRecord.RecordException = exc;
                }
            }
        }

        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string>() { "CustomPostMessage" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail TempPara;
            TempPara = (ParameterDetail)m_InputData["CustomPostMessage"];
            TempPara.parameterNeedInput = true;
        }
        /// <summary>
        /// Registers the RCU name list, an empty value translation table and the conrep section
        /// name for this parameter.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("CustomPostMessage", new List<string>() { "133" });
            oar.ParameterMapConrepValueToRcuValues.Add("CustomPostMessage", new Dictionary<string, string>());
            oar.ParameterMapToConrepName.Add("CustomPostMessage", new List<string>() { "Custom_Post_Message" });
        }
     }
}
