/*
 * Defines a PowerShell Set cmdlet that writes the Dynamic_Power_Capping_Functionality conrep entry
 * on each server record handed to ProcessCommand. For every record it first rejects platform
 * numbers below 8 when the value is given. It then adds the parameter's maps to the record,
 * validates the input, reads current settings with ExecuteGetCommand and stages the new value with
 * SaveConrepValue. Only if the record's status is still OK does it write with ExecuteSetCommand
 * and check the conrep output file. Each failure stays on that record as a status, a message or an
 * exception, and the loop goes on to the next record. InitAllOtherParameters and
 * InitAllOtherParameterProperties register the parameter name and its accepted values.
 */
namespace SelviDor
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;

    [Cmdlet(VerbsCommon.Set, "HPBIOSPowerCapping")]
    public class SetHPBIOSPowerCapping : HPBIOSGetSetCmdletBase
    {
        #region Fields and Properties
        private object m_DynamicPowerCapping;
        /// <summary>
        /// Bound by position 1 or from a pipeline object's property of the same name. PowerShell
        /// rejects any value outside the ValidateSet before binding, so only Auto, Enabled or
        /// Disabled can arrive here.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Auto", "Enabled", "Disabled")]
        public object DynamicPowerCapping
        {
            get { return m_DynamicPowerCapping; }
            set { m_DynamicPowerCapping = value; }
        }
        #endregion

        #region Constructors
        public SetHPBIOSPowerCapping()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }
        #endregion

        #region Overriden Methods
        // PS commands processing function.
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // The foreach casts each element to HPBIOSSSHConnectionRecord. An element of another
            // type throws InvalidCastException at the cast, outside the per-record try, so it ends
            // the whole loop.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    int nPlatformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    string strFamily = oar.Connection.ConnectionInfo.OriginatingFamily.ToUpper().Trim();
                    string strPlatformMessage = null;
                    string strInputMessage = null;
                    // Example: a record with platform number 7 and DynamicPowerCapping set gets
                    // the conrep name added, is marked Error and is skipped below. With platform
                    // number 8 or higher it goes on to validation.
                    if (oar.Parameters["DynamicPowerCapping"] != null && nPlatformNum < 8)
                    {
                        oar.ConrepName.Add("Dynamic_Power_Capping_Functionality");
                        oar.Status = SelviDortatus.Error;
                        if (strPlatformMessage == null)
                        {
                            strPlatformMessage = "DynamicPowerCapping";
                        }
                        else
                        {
                            strPlatformMessage = string.Format("{0}, {1}", strPlatformMessage, "DynamicPowerCapping");
                        }
                    }
                    // This also catches a record that was already in Error when it arrived. Such a
                    // record is skipped, and it gets the platform message only if the check above
                    // set one.
                    if (oar.Status == SelviDortatus.Error)
                    {
                        if (strPlatformMessage != null)
                        {
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strPlatformMessage));
                        }
                        continue;
                    }

                    // The maps must be added before this record is passed to
                    // CheckInputByServSpecific and SaveConrepValue. A second call on the same
                    // record throws from Dictionary.Add on the repeated key, and the catch below
                    // records that exception.
                    InitInputMapping(oar);
                    // A failed check skips the record without adding any message here.
                    if (!CheckInputByServSpecific(oar, "DynamicPowerCapping"))
                    {
                        continue;
                    }

                    List<string> listConrep = new List<string>();

                    // The Get runs even when DynamicPowerCapping was not given.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    if (oar.Parameters["DynamicPowerCapping"] != null)
                    {
                        oar.ConrepName.Add("Dynamic_Power_Capping_Functionality");

                        // The name just added is the last ConrepName entry. On success, the staged
                        // list becomes the record's Result.
                        if (SaveConrepValue(oar, ref listConrep, "DynamicPowerCapping", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["DynamicPowerCapping"].ToString()))
                        {
                            oar.Result = listConrep;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;

                            if (strInputMessage == null)
                            {
                                strInputMessage = "DynamicPowerCapping";
                            }
                            else
                            {
                                strInputMessage = string.Format("{0}, {1}", strInputMessage, "DynamicPowerCapping");
                            }
                        }
                    }

                    // The generic message is added only when nothing has put a message on the
                    // record yet. A message added during the save is kept as the only one.
                    if (strInputMessage != null && oar.ListMessage.Count == 0)
                    {
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strInputMessage));
                    }

                    // The Set runs only for a record still OK. If CheckLoadConrepStatus returns
                    // true, the loop moves to the next record. If it returns false, the record is
                    // marked Error and gets the text that check filled through the ref argument.
                    if (oar.Status == SelviDortatus.OK)
                    {
                        string strErrorMessage = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);

                        if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref strErrorMessage))
                        {
                            continue;
                        }
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(strErrorMessage);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is stored on its own record, and the loop continues with the
                    // next one.
                    oar.RecordException = ex;
                }

            }
        }

        /// <summary>
        /// Adds three keyed entries to the record's own maps: an identifier list, an empty
        /// value-translation dictionary and the conrep entry name.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("DynamicPowerCapping", new List<string> { "309" });
            oar.ParameterMapConrepValueToRcuValues.Add("DynamicPowerCapping", new Dictionary<string, string>());
            oar.ParameterMapToConrepName.Add("DynamicPowerCapping", new List<string> { "Dynamic_Power_Capping_Functionality" });
        }

        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string> { "DynamicPowerCapping" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail oParameterDetail = new ParameterDetail();

            // The ParameterDetail built just above is discarded and replaced by the entry already
            // stored in m_InputData under this parameter's name.
            oParameterDetail = (ParameterDetail)m_InputData["DynamicPowerCapping"];
            oParameterDetail.parameterNeedInput = true;
            oParameterDetail.parameterMapToConrepName = new List<string> { "Dynamic_Power_Capping_Functionality" };
            oParameterDetail.parameterMapToRCUName = "Dynamic Power Capping Functionality";
            // Both dictionaries pair each accepted value with itself, so Auto stays Auto in the
            // staged value and in the translated text.
            oParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            oParameterDetail.parameterValidateValues.Add("Auto", "Auto");
            oParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            oParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            oParameterDetail.parameterMapConrepValueToRCUValues = new InsertedStringDictionary();
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("Auto", "Auto");
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("Enabled", "Enabled");
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("Disabled", "Disabled");
        }
        #endregion
    }
}
