/*
 * Writes four free-text administrator contact fields into the BIOS settings of each connected
 * server record. For each record it first rejects a pager number on platforms numbered above 8. It
 * then registers the parameter-to-setting maps and runs a server-specific check on each input.
 * Next it reads the current settings and stages each supplied value under its setting name,
 * sharing one result list. Only if every staging succeeds does it run the set command and check
 * its output file. Failed parameter names are joined into one message, and an exception is stored
 * on its record while the loop goes on.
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
    [Cmdlet(VerbsCommon.Set, "HPBIOSAdminInfo")]
    public class SetHPBIOSAdminInfo : HPBIOSGetSetCmdletBase
    {
        #region statice member

        #endregion

        #region local constants
        #endregion

        #region private members
        /// <summary>
        /// Backing fields are typed Object so any bound value is accepted. ProcessCommand reads the
        /// values from each record's Parameters collection, not from these fields.
        /// </summary>
        private Object m_AdminName;
        private Object m_AdminPhoneNumber;
        private Object m_AdminPagerNumber;
        private Object m_AdminOtherInfo;
        #endregion

        #region parameters

        //AdminName,AdminPhoneNumber,AdminPagerNumber,AdminOtherInfo
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateLength(1, 28)]
        public Object AdminName
        {
            // Bound by position 1 or by pipeline property name. ValidateLength limits the value to
            // 1–28 characters before this setter runs.
            get
            {
                return (m_AdminName);
            }
            set { m_AdminName = value; }
        }
        /// <summary>
        /// Position 2, with the same 1–28 character rule. It is staged under the IMD_AdminPhone
        /// setting.
        /// </summary>
        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateLength(1, 28)]
        public Object AdminPhoneNumber
        {
            get
            {
                return (m_AdminPhoneNumber);
            }
            set { m_AdminPhoneNumber = value; }
        }
        /// <summary>
        /// Position 3. ProcessCommand rejects this parameter outright on platforms numbered above
        /// 8, before any other check.
        /// </summary>
        [Parameter(Position = 3, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateLength(1, 28)]
        public Object AdminPagerNumber
        {
            get
            {
                return (m_AdminPagerNumber);
            }
            set { m_AdminPagerNumber = value; }
        }
        /// <summary>
        /// Position 4. It is staged under the IMD_AdminMisc setting.
        /// </summary>
        [Parameter(Position = 4, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateLength(1, 28)]
        public Object AdminOtherInfo
        {
            get
            {
                return (m_AdminOtherInfo);
            }
            set { m_AdminOtherInfo = value; }
        }
        #endregion

        #region Constructor
        public SetHPBIOSAdminInfo()
            : base()
        {
            // Records the SET cmdlet type on the instance during construction.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        #endregion

        #region Override

        /// <summary>
        /// Handles each record on its own, so a failure on one record does not stop the others.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int PlatformNum;
            String strMessage;
            List<String> listResult;
            bool blResult1;
            bool blResult2;
            bool blResult3;
            bool blResult4;
            String strLoadConrepStatusMessage;
            // The foreach casts each HPBIOSRecord to the SSH record type, and that cast happens
            // outside the try block.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {

                try
                {
                    PlatformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Example: on platform 9 with a pager number given, the record is marked
                    // Error, its message names AdminPagerNumber and it is skipped. On platform 8
                    // it passes. No mappings are registered for a skipped record.
                    if (oar.Parameters["AdminPagerNumber"] != null && PlatformNum > 8)
                    {
                        // The pager setting name is recorded on the record even though nothing is
                        // staged for it.
                        oar.ConrepName.Add("IMD_AdminPager");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "AdminPagerNumber"));
                        continue;
                    }


                    //Init Other Parameters' value;
                    InitInputMapping(oar);


                    //Judge whether need Continue
                    if (!CheckInputByServSpecific(oar, "AdminName") ||
                        !CheckInputByServSpecific(oar, "AdminPhoneNumber") ||
                        !CheckInputByServSpecific(oar, "AdminPagerNumber") ||
                        !CheckInputByServSpecific(oar, "AdminOtherInfo"))
                    {
                        // The checks short-circuit: once one fails, the later ones are not run,
                        // and the record is skipped without reading or setting anything.
                        continue;
                    }
                    // strMessage collects the failed parameter names in the order AdminName,
                    // AdminPhoneNumber, AdminPagerNumber, AdminOtherInfo. For example, "AdminName,
                    // AdminPagerNumber".
                    strMessage = null;

                    // All four saves share this one list, so Result ends up holding the entries
                    // from every successful save.
                    listResult = new List<string>();
                    // The current settings are fetched before any SaveConrepValue3 call stages a
                    // new value.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    if (oar.Parameters["AdminName"] != null)
                    {
                        blResult1 = false;
                        oar.ConrepName.Add("IMD_AdminName");
                        // The setting name just appended is passed as the last ConrepName entry,
                        // so the Add must come first.
                        blResult1 = SaveConrepValue3(oar, ref listResult, "AdminName", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AdminName"].ToString());
                        if (blResult1)
                        {
                            // Result is assigned the same shared list after each success, so
                            // repeated assignments do no harm.
                            oar.Result = listResult;
                        }
                        else
                        {
                            // Marking Error here does not stop the remaining parameters from being
                            // staged. It only blocks the set command below.
                            oar.Status = SelviDortatus.Error;
                            strMessage = "AdminName";
                        }
                    }
                    if (oar.Parameters["AdminPhoneNumber"] != null)
                    {
                        blResult2 = false;
                        oar.ConrepName.Add("IMD_AdminPhone");
                        blResult2 = SaveConrepValue3(oar, ref listResult, "AdminPhoneNumber", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AdminPhoneNumber"].ToString());
                        if (blResult2)
                        {
                            oar.Result = listResult;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (strMessage == null)
                            {
                                strMessage = "AdminPhoneNumber";
                            }
                            else
                            {
                                // Example: if AdminName already failed, a failed phone number
                                // makes the message "AdminName, AdminPhoneNumber".
                                strMessage = String.Format("{0}, AdminPhoneNumber", strMessage);
                            }
                        }
                    }

                    if (oar.Parameters["AdminPagerNumber"] != null)
                    {
                        blResult3 = false;
                        oar.ConrepName.Add("IMD_AdminPager");
                        blResult3 = SaveConrepValue3(oar, ref listResult, "AdminPagerNumber", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AdminPagerNumber"].ToString());
                        if (blResult3)
                        {
                            oar.Result = listResult;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (strMessage == null)
                            {
                                strMessage = "AdminPagerNumber";
                            }
                            else
                            {
                                strMessage = String.Format("{0}, AdminPagerNumber", strMessage);
                            }
                        }
                    }

                    if (oar.Parameters["AdminOtherInfo"] != null)
                    {
                        blResult4 = false;
                        oar.ConrepName.Add("IMD_AdminMisc");
                        blResult4 = SaveConrepValue3(oar, ref listResult, "AdminOtherInfo", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AdminOtherInfo"].ToString());
                        if (blResult4)
                        {
                            oar.Result = listResult;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (strMessage == null)
                            {
                                strMessage = "AdminOtherInfo";
                            }
                            else
                            {
                                strMessage = String.Format("{0}, AdminOtherInfo", strMessage);
                            }
                        }
                    }



                    // ExecuteSetCommand runs only if no parameter failed. A single failed staging
                    // means the set command is never called for this record.
                    if (oar.Status == SelviDortatus.OK)
                    {
                        strLoadConrepStatusMessage = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                        // CheckLoadConrepStatus inspects the conrep output file. If it returns
                        // false, the message it filled in is added to the record as an error.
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
                        // The generic message is added only when nothing earlier added one. If the
                        // Error status came from elsewhere, strMessage may still be null here.
                        if (oar.ListMessage.Count == 0)
                        {
                            oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strMessage));
                        }
                    }


                }
                catch (Exception ee)
                {
                    // The exception is kept on the record instead of being rethrown, so the next
                    // record is still processed.
                    oar.RecordException = (ee);

                }
            }

        }

        /// <summary>
        /// Fills three maps for each parameter: the numeric ids listed, an empty value-translation
        /// dictionary for these free-text fields, and the setting names used in ProcessCommand.
        /// Dictionary Add throws on a duplicate key, so each record can be mapped only once.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("AdminName", new List<string> { "108" });
            oar.ParameterMapConrepValueToRcuValues.Add("AdminName", new Dictionary<string, string> { });
            oar.ParameterMapToRcuName.Add("AdminPhoneNumber", new List<string> { "110" });
            oar.ParameterMapConrepValueToRcuValues.Add("AdminPhoneNumber", new Dictionary<string, string> { });
            oar.ParameterMapToRcuName.Add("AdminPagerNumber", new List<string> { "112" });
            oar.ParameterMapConrepValueToRcuValues.Add("AdminPagerNumber", new Dictionary<string, string> { });
            oar.ParameterMapToRcuName.Add("AdminOtherInfo", new List<string> { "114" });
            oar.ParameterMapConrepValueToRcuValues.Add("AdminOtherInfo", new Dictionary<string, string> { });
            oar.ParameterMapToConrepName.Add("AdminName", new List<string> { "IMD_AdminName" });
            oar.ParameterMapToConrepName.Add("AdminPhoneNumber", new List<string> { "IMD_AdminPhone" });
            oar.ParameterMapToConrepName.Add("AdminPagerNumber", new List<string> { "IMD_AdminPager" });
            oar.ParameterMapToConrepName.Add("AdminOtherInfo", new List<string> { "IMD_AdminMisc" });
         }

        #region InitAllProperties

        /// <summary>
        /// Registers each of the four names with its own AddParameterList call.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string> { "AdminName" });
            AddParameterList(new List<string> { "AdminPhoneNumber" });
            AddParameterList(new List<string> { "AdminPagerNumber" });
            AddParameterList(new List<string> { "AdminOtherInfo" });
        }
        /// <summary>
        /// Marks all four entries as not needing input, because each parameter is optional. Each
        /// cast assumes InitAllOtherParameters has already added the key.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail pm = new ParameterDetail();

            pm = (ParameterDetail)m_InputData["AdminName"];
            pm.parameterNeedInput = false;
            pm = (ParameterDetail)m_InputData["AdminPhoneNumber"];
            pm.parameterNeedInput = false;
            pm = (ParameterDetail)m_InputData["AdminPagerNumber"];
            pm.parameterNeedInput = false;
            pm = (ParameterDetail)m_InputData["AdminOtherInfo"];
            pm.parameterNeedInput = false;

        }

        #endregion

        #endregion
    }
}
