/*
 * Defines a PowerShell Set cmdlet that writes the HP_Power_Regulator conrep entry on each server
 * record it processes. Each record gets its maps added and its input validated. When Regulator is
 * given, current settings are read, the value is staged through SaveConrepValue, written with
 * ExecuteSetCommand and confirmed from the conrep output file. The accepted parameter names differ
 * from the stored conrep values, and the two dictionaries in InitAllOtherParameterProperties link
 * them. Failures are kept per record as a status, a message or an exception.
 */
namespace SelviDor
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;

    [Cmdlet(VerbsCommon.Set, "HPBIOSPowerRegulator")]
    public class SetHPBIOSPowerRegulator : HPBIOSGetSetCmdletBase
    {
        #region Fields and Properties
        private object m_Regulator;

        /// <summary>
        /// Bound by position 1 or by pipeline property name. PowerShell lets only the four
        /// ValidateSet names through, and these are not the stored values; see
        /// InitAllOtherParameterProperties.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("OS_Control", "Static_Low_Power", "Dynamic_Power_Savings", "Static_High_Performance")]
        public object Regulator
        {
            get { return m_Regulator; }
            set
            {
                m_Regulator = value;
            }
        }
        #endregion

        #region Constructors
        public SetHPBIOSPowerRegulator()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }
        #endregion

        #region Overriden Methods
        // PS commands processing function.
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // The foreach casts each element to HPBIOSSSHConnectionRecord before the try begins,
            // so a record of another type throws out of the whole loop.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // The maps must exist before validation. They are added once per record,
                    // because Dictionary.Add throws on a key that is already present.
                    InitInputMapping(oar);
                    if (!CheckInputByServSpecific(oar, "Regulator"))
                    {
                        continue;
                    }
                    // Without Regulator, the record gets no Get and no Set, and its status is
                    // unchanged.
                    if (oar.Parameters["Regulator"] != null)
                    {
                        if (!CheckInputByServSpecific(oar, "Regulator"))
                        {
                            continue;
                        }
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        List<string> listConrep = new List<string>();
                        oar.ConrepName.Add("HP_Power_Regulator");
                        // The parameter name, the conrep name and the bound value are passed to
                        // SaveConrepValue. On success, the staged list becomes Result and the Set
                        // follows.
                        if (SaveConrepValue(oar, ref listConrep, "Regulator", "HP_Power_Regulator", oar.Parameters["Regulator"].ToString()))
                        {
                            oar.Result = listConrep;

                            string strErrorMessage = "";
                            HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                            // A true result moves on to the next record. A false one marks the
                            // record Error and adds the text set through ref.
                            if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref strErrorMessage))
                            {
                                continue;
                            }
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(strErrorMessage);
                        }
                        else
                        {
                            // The generic message and the Error status are added only if no
                            // message is on the record yet.
                            if (oar.ListMessage.Count == 0)
                            {
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "Regulator"));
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
        /// The value map is keyed by the stored conrep names, such as OS_Control_Mode, not by the
        /// names the parameter accepts.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("Regulator", new List<string> { "140" });
            oar.ParameterMapConrepValueToRcuValues.Add("Regulator", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["Regulator"].Add("OS_Control_Mode", "OS Control Mode");
            oar.ParameterMapConrepValueToRcuValues["Regulator"].Add("HP_Static_Low_Power_Mode", "IXVEVO Static Low Power Mode");
            oar.ParameterMapConrepValueToRcuValues["Regulator"].Add("HP_Dynamic_Power_Savings_Mode", "IXVEVO Dynamic Power Savings Mode");
            oar.ParameterMapConrepValueToRcuValues["Regulator"].Add("HP_Static_High_Performance_Mode", "IXVEVO Static High Performance Mode");
            oar.ParameterMapToConrepName.Add("Regulator", new List<string> { "HP_Power_Regulator" });
        }

        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string> { "Regulator" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            // The m_InputData entry for Regulator must already exist and be a ParameterDetail, or
            // this line throws.
            ParameterDetail oParameterDetail = (ParameterDetail)m_InputData["Regulator"];
            oParameterDetail.parameterNeedInput = true;
            oParameterDetail.parameterMapToConrepName = new List<string> { "HP_Power_Regulator" };
            oParameterDetail.parameterMapToRCUName = "IXVEVO Power Regulator";
            // Each accepted input maps to a stored conrep value, which then maps to display text.
            // Example: OS_Control becomes OS_Control_Mode, and that is paired with OS Control
            // Mode.
            oParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            oParameterDetail.parameterValidateValues.Add("OS_Control", "OS_Control_Mode");
            oParameterDetail.parameterValidateValues.Add("Static_Low_Power", "HP_Static_Low_Power_Mode");
            oParameterDetail.parameterValidateValues.Add("Dynamic_Power_Savings", "HP_Dynamic_Power_Savings_Mode");
            oParameterDetail.parameterValidateValues.Add("Static_High_Performance", "HP_Static_High_Performance_Mode");
            // These keys must match the record map keys in InitInputMapping, so a change to one
            // list needs the same change in the other.
            oParameterDetail.parameterMapConrepValueToRCUValues = new InsertedStringDictionary();
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("OS_Control_Mode", "OS Control Mode");
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("HP_Static_Low_Power_Mode", "IXVEVO Static Low Power Mode");
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("HP_Dynamic_Power_Savings_Mode", "IXVEVO Dynamic Power Savings Mode");
            oParameterDetail.parameterMapConrepValueToRCUValues.Add("HP_Static_High_Performance_Mode", "IXVEVO Static High Performance Mode");
        }
        #endregion
    }
}
