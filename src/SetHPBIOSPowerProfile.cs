/*
 * Defines a PowerShell Set cmdlet that writes the HP_Power_Profile conrep entry on each server
 * record it processes. ProcessCommand adds the parameter's maps to each record and validates the
 * input. Only when Profile was given does it read current settings, stage the value with
 * SaveConrepValue, write it with ExecuteSetCommand and check the conrep output file. The maps
 * translate each accepted short name into a longer text, and the base-class overrides at the end
 * register the same pairs as parameter properties. Errors stay on each record as a status, a
 * message or an exception.
 */
namespace SelviDor
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;

    [Cmdlet(VerbsCommon.Set, "HPBIOSPowerProfile")]
    public class SetHPBIOSPowerProfile : HPBIOSGetSetCmdletBase
    {
        #region Fields and Properties
        private object m_Profile;

        /// <summary>
        /// Bound by position 1 or by pipeline property name. PowerShell rejects values outside the
        /// ValidateSet, so only the four profile names reach the maps below.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Balanced", "Minimum_Power", "Maximum_Performance", "Custom")]
        public object Profile
        {
            get { return m_Profile; }
            set
            {
                m_Profile = value;
            }
        }

        #endregion

        #region Constructors
        public SetHPBIOSPowerProfile()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }
        #endregion

        #region Overriden Methods
        // PS commands processing function.
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // Each element is cast to HPBIOSSSHConnectionRecord by the foreach. A mismatched type
            // throws before the try, so that exception ends the loop instead of being stored on a
            // record.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // The maps are added before validation, and once per record, because a
                    // repeated Dictionary.Add on the same record throws.
                    InitInputMapping(oar);
                    if (!CheckInputByServSpecific(oar, "Profile"))
                    {
                        continue;
                    }
                    // A record without Profile gets no Get and no Set, and its status is left as
                    // it was.
                    if (oar.Parameters["Profile"] != null)
                    {
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        List<string> listConrep = new List<string>();
                        oar.ConrepName.Add("HP_Power_Profile");

                        // Example: Minimum_Power is staged under HP_Power_Profile, and the
                        // record's map pairs it with the text Minimum Power Usage.
                        if (SaveConrepValue(oar, ref listConrep, "Profile", "HP_Power_Profile", oar.Parameters["Profile"].ToString()))
                        {
                            oar.Result = listConrep;

                            string strErrorMessage = "";
                            HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                            // If the conrep output file passes the check, the loop moves on.
                            // Otherwise the record turns Error and gets the message filled through
                            // ref.
                            if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref strErrorMessage))
                            {
                                continue;
                            }
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(strErrorMessage);
                        }
                        else
                        {
                            // If a message is already on the record, this branch changes nothing,
                            // and the status stays as the save left it.
                            if (oar.ListMessage.Count == 0)
                            {
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "Profile"));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    oar.RecordException = ex;
                }
            }
        }

        /// <summary>
        /// The value map's keys are the same four names the parameter accepts. Each one maps to its
        /// longer text, and Custom maps to itself.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("Profile", new List<string> { "210" });
            oar.ParameterMapConrepValueToRcuValues.Add("Profile", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["Profile"].Add("Balanced", "Balanced Power and Performance");
            oar.ParameterMapConrepValueToRcuValues["Profile"].Add("Minimum_Power", "Minimum Power Usage");
            oar.ParameterMapConrepValueToRcuValues["Profile"].Add("Maximum_Performance", "Maximum Performance");
            oar.ParameterMapConrepValueToRcuValues["Profile"].Add("Custom", "Custom");
            oar.ParameterMapToConrepName.Add("Profile", new List<string> { "HP_Power_Profile" });

        }

        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string> { "Profile" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            // This reads the stored ParameterDetail for Profile and overwrites its fields. The
            // m_InputData entry must already exist and be a ParameterDetail, or the indexer or the
            // cast throws.
            ParameterDetail oParameterDetail = (ParameterDetail)m_InputData["Profile"];
            oParameterDetail.parameterNeedInput = true;
            oParameterDetail.parameterMapToConrepName = new List<string> { "HP_Power_Profile" };
            oParameterDetail.parameterMapToRCUName = "IXVEVO Power Profile";
            oParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            oParameterDetail.parameterValidateValues.Add("Balanced", "Balanced");
            oParameterDetail.parameterValidateValues.Add("Minimum_Power", "Minimum_Power");
            oParameterDetail.parameterValidateValues.Add("Maximum_Performance", "Maximum_Performance");
            oParameterDetail.parameterValidateValues.Add("Custom", "Custom");
            // These are the same four pairs as the record map in InitInputMapping, and the two
            // lists must stay in step.
            oParameterDetail.parameterMapConrepValueToRCUValues = new InsertedStringDictionary();
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("Balanced", "Balanced Power and Performance");
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("Minimum_Power", "Minimum Power Usage");
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("Maximum_Performance", "Maximum Performance");
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("Custom", "Custom");
        }
        #endregion
    }
}
