/*
 * Sets the memory protection mode in the BIOS settings of each connected server record. Mirrored
 * mode is rejected on platform 8 before any mapping or check. Otherwise the value is staged under
 * the Gen8 setting name on platforms 8 and above, or under Memory_Protection below 8. A failed
 * first staging is retried under Memory_Protection. The set command and the output-file check run
 * only when the status stays OK, and any exception is stored on the record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;

namespace SelviDor
{
    /// <summary>
    /// This cmdlet is a setting BIOS options cmdlet
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSAdvancedMemoryProtection")]
    public class SetHPBIOSAdvancedMemoryProtection : HPBIOSGetSetCmdletBase
    {
        #region statice member
        #endregion

        #region local constants
        #endregion

        #region private members
        /// <summary>
        /// Backing field typed Object. ProcessCommand reads the value from each record's Parameters
        /// collection instead.
        /// </summary>
        private Object m_AdvancedMemoryProtection;
        #endregion

        #region parameters

        /// <summary>
        /// PowerShell's ValidateSet ignores case by default, so values such as
        /// "advanced_ecc_support" are accepted.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Advanced_ECC_Support", "Online_Spare_with_Advanced_ECC", "Mirrored_Memory_with_Advanced_ECC_Support")]
        public Object AdvancedMemoryProtection
        {
            get
            {
                return (m_AdvancedMemoryProtection);
            }
            set { m_AdvancedMemoryProtection = value; }
        }
        #endregion

        #region Constructor
        public SetHPBIOSAdvancedMemoryProtection()
            : base()
        {
            // Records the SET cmdlet type on the instance during construction.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        #endregion

        #region Override

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int PlatformNum;
            bool blResult;
            List<String> listResult;
            String strLoadConrepStatusMessage;
            // The cast to the SSH record type happens in the foreach, outside the try block.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    PlatformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // The value is upper-cased and trimmed before comparing. Example:
                    // "Mirrored_Memory_with_Advanced_ECC_Support" on platform 8 is rejected, while
                    // on platform 9 it continues.
                    if (oar.Parameters["AdvancedMemoryProtection"].ToString().ToUpper().Trim() == "MIRRORED_MEMORY_WITH_ADVANCED_ECC_SUPPORT" && PlatformNum == 8)
                    {
                        // An empty setting name is recorded because no setting was chosen.
                        oar.ConrepName.Add("");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"), oar.Parameters["AdvancedMemoryProtection"].ToString(), "AdvancedMemoryProtection", oar.Connection.ConnectionInfo.OriginatingPlatform));

                        continue;
                    }

                    //Init Other Parameters' value;
                    InitInputMapping(oar);

                    //Judge whether need Continue
                    if (!CheckInputByServSpecific(oar, "AdvancedMemoryProtection"))
                    {
                        continue;
                    }
                    blResult = false;

                    listResult = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    // Example: platform 8 or 9 uses Advanced_Memory_Protection_Gen8, while
                    // platform 7 uses Memory_Protection.
                    if (PlatformNum >= 8)
                    {
                        oar.ConrepName.Add("Advanced_Memory_Protection_Gen8");
                        blResult = SaveConrepValue(oar, ref listResult, "AdvancedMemoryProtection", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AdvancedMemoryProtection"].ToString());
                    }
                    else
                    {
                        oar.ConrepName.Add("Memory_Protection");
                        blResult = SaveConrepValue(oar, ref listResult, "AdvancedMemoryProtection", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AdvancedMemoryProtection"].ToString());
                    }
                    // Any failed first attempt is retried under Memory_Protection, even below
                    // platform 8 where that name was already tried. Each attempt appends an entry
                    // to ConrepName.
                    if (!blResult)
                    {
                        oar.ConrepName.Add("Memory_Protection");
                        blResult = SaveConrepValue(oar, ref listResult, "AdvancedMemoryProtection", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AdvancedMemoryProtection"].ToString());
                    }
                    if (blResult)
                    {
                        oar.Result = listResult;
                    }
                    else
                    {
                        oar.Status = SelviDortatus.Error;
                    }


                    // The set command runs only when staging succeeded and nothing else marked the
                    // record as Error.
                    if (oar.Status == SelviDortatus.OK)
                    {
                        strLoadConrepStatusMessage = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                        if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref strLoadConrepStatusMessage))
                        {
                            continue;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(strLoadConrepStatusMessage);
                            continue;
                        }
                    }
                    else
                    {
                        // The generic platform message is added only if no earlier step recorded a
                        // message.
                        if (oar.ListMessage.Count == 0)
                        {
                            oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "AdvancedMemoryProtection"));
                        }
                    }

                }
                catch (Exception ee)
                {
                    oar.RecordException = (ee);

                }
            }

        }
        /// <summary>
        /// Only two of the three allowed values have translation entries, and only the Gen8 setting
        /// name is mapped.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("AdvancedMemoryProtection", new List<string> { "64" });
            oar.ParameterMapConrepValueToRcuValues.Add("AdvancedMemoryProtection", new Dictionary<string, string> { });
            oar.ParameterMapConrepValueToRcuValues["AdvancedMemoryProtection"].Add("Advanced_ECC_Support", "Advanced ECC Support");
            oar.ParameterMapConrepValueToRcuValues["AdvancedMemoryProtection"].Add("Online_Spare_with_Advanced_ECC", "Online Spare with Advanced ECC Support");
            oar.ParameterMapToConrepName.Add("AdvancedMemoryProtection", new List<string> { "Advanced_Memory_Protection_Gen8" });
        }

        #region InitAllProperties

        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string> { "AdvancedMemoryProtection" });
        }
        /// <summary>
        /// Unlike the admin fields, this parameter is marked as needing input. Its allowed values
        /// are keyed by themselves in insertion order.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail pm = new ParameterDetail();
            pm = (ParameterDetail)m_InputData["AdvancedMemoryProtection"];
            pm.parameterNeedInput = true;
            pm.parameterValidateValues = new InsertedStringDictionary();

            pm.parameterValidateValues.Add("Advanced_ECC_Support", "Advanced_ECC_Support");
            pm.parameterValidateValues.Add("Online_Spare_with_Advanced_ECC", "Online_Spare_with_Advanced_ECC");
            pm.parameterValidateValues.Add("Mirrored_Memory_with_Advanced_ECC_Support", "Mirrored_Memory_with_Advanced_ECC_Support");
        }

        #endregion

        #endregion
    }
}
