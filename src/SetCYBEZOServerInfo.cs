/*
 * Implements a PowerShell Set cmdlet that writes server identification text, asset-tag protection
 * and the power-on logo switch to each target record. For each record, ProcessCommand fills the
 * parameter maps with InitInputMapping, runs CheckInputByServSpecific for all six parameters,
 * loads the current conrep data with ExecuteGetCommand, then stages each supplied parameter under
 * a conrep name appended to ConrepName. ServerName, ServerPrimaryOS and ServerOtherInfo go through
 * SaveConrepValue3, and AssetTagProtection and PowerOnLogo through SaveConrepValue. ServerAssetTag
 * uses SaveConrepValue3 below platform 9 and SaveConrepValue from 9 up. Any staging failure marks
 * the record Error and skips ExecuteSetCommand; otherwise the set runs and its output file is
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;

namespace SelviDor
{
    /// <summary>
    /// Four of the six parameters are free text whose length PowerShell checks at binding: 1 to 28
    /// characters, or up to 42 for ServerPrimaryOS. The other two are limited by ValidateSet.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "CYBEZOServerInfo")]
    public class SetCYBEZOServerInfo : HPBIOSGetSetCmdletBase
    {
        public SetCYBEZOServerInfo()
        {
            // Assigned in the constructor, so the SET type is fixed before any processing can
            // start.
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        private Object m_ServerName;

        /// <summary>
        /// A 29-character name is rejected at binding before ProcessCommand runs, and an empty
        /// string fails the minimum length of 1.
        /// </summary>
        [ValidateLength(1, 28)]
        [Parameter(
            Position = 1,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object ServerName
        {
            get { return m_ServerName; }
            set { m_ServerName = value; }
        }


        private Object m_ServerAssetTag;

        [ValidateLength(1, 28)]
        [Parameter(
            Position = 2,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object ServerAssetTag
        {
            get { return m_ServerAssetTag; }
            set { m_ServerAssetTag = value; }
        }


        private Object m_AssetTagProtection;

        /// <summary>
        /// Written to Asset_Tag_Protection below platform 9 and to Asset_Tag_Protection_UEFI from 9
        /// up.
        /// </summary>
        [ValidateSet("Locked", "Unlocked")]
        [Parameter(
            Position = 3,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object AssetTagProtection
        {
            get { return m_AssetTagProtection; }
            set { m_AssetTagProtection = value; }
        }


        private Object m_ServerPrimaryOS;

        /// <summary>
        /// ServerPrimaryOS is the only text parameter allowed up to 42 characters.
        /// </summary>
        [ValidateLength(1, 42)]
        [Parameter(
            Position = 4,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object ServerPrimaryOS
        {
            get { return m_ServerPrimaryOS; }
            set { m_ServerPrimaryOS = value; }
        }


        private Object m_ServerOtherInfo;

        [ValidateLength(1, 28)]
        [Parameter(
            Position = 5,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object ServerOtherInfo
        {
            get { return m_ServerOtherInfo; }
            set { m_ServerOtherInfo = value; }
        }


        private Object m_PowerOnLogo;

        [ValidateSet("Enabled", "Disabled")]
        [Parameter(
            Position = 6,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object PowerOnLogo
        {
            get { return m_PowerOnLogo; }
            set { m_PowerOnLogo = value; }
        }

        /// <summary>
        /// Records are handled one at a time, and a failure or exception on one record is recorded
        /// on it without stopping the loop. This method has no platform check before the input
        /// checks; the platform number is read after ExecuteGetCommand and affects only the two
        /// asset-tag parameters.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> CYBEZORecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in CYBEZORecords)
            {
                try
                {
                    InitInputMapping(oar);
                    // The || chain stops at the first failing check and skips the record before
                    // any conrep data is loaded.
                    if (!CheckInputByServSpecific(oar, "ServerName") || !CheckInputByServSpecific(oar, "ServerAssetTag") || !CheckInputByServSpecific(oar, "AssetTagProtection")
                        || !CheckInputByServSpecific(oar, "ServerPrimaryOS") || !CheckInputByServSpecific(oar, "ServerOtherInfo") || !CheckInputByServSpecific(oar, "PowerOnLogo"))
                    {
                        continue;
                    }

                    List<string> ListResultSet = new List<string>();
                    //Call get cmd to load conrep xml
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    // failParas gathers the comma-separated names of parameters that failed to
                    // stage, for example 'ServerName, PowerOnLogo'.
                    StringBuilder failParas = new StringBuilder();
                    // This value picks between the IMD_ and _UEFI conrep names for the asset-tag
                    // settings, with 9 as the dividing point.
                    int platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    if (oar.Parameters["ServerName"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("IMD_ServerName");
                        // The text is passed unchanged, and the conrep name is the ConrepName
                        // element appended on the line above.
                        bRet = SaveConrepValue3(oar, ref ListResultSet, "ServerName", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["ServerName"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            // This is the first block, so failParas is still empty and needs no
                            // comma.
                            failParas.Append("ServerName");
                        }
                    }
                    if (oar.Parameters["ServerAssetTag"] != null)
                    {
                        bool bRet = false;
                        // Example: platform 8 stages IMD_ServerAssetTag through SaveConrepValue3,
                        // while platform 9 stages Asset_Tag_UEFI through SaveConrepValue. Both
                        // paths share the result handling that follows.
                        if (platformNum < 9)
                        {
                            oar.ConrepName.Add("IMD_ServerAssetTag");
                            bRet = SaveConrepValue3(oar, ref ListResultSet, "ServerAssetTag", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["ServerAssetTag"].ToString());
                        }
                        else
                        {
                            oar.ConrepName.Add("Asset_Tag_UEFI");
                            bRet = SaveConrepValue(oar, ref ListResultSet, "ServerAssetTag", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["ServerAssetTag"].ToString());
                        }                        
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("ServerAssetTag");
                            }
                            else
                            {
                                failParas.Append(", ServerAssetTag");
                            }
                        }
                    }
                    if (oar.Parameters["AssetTagProtection"] != null)
                    {
                        bool bRet = false;
                        // Same platform split as the asset tag, but both branches stage through
                        // SaveConrepValue.
                        if (platformNum < 9)
                        {
                            oar.ConrepName.Add("Asset_Tag_Protection");
                        }
                        else
                        {
                            oar.ConrepName.Add("Asset_Tag_Protection_UEFI");
                        }                      
                        bRet = SaveConrepValue(oar, ref ListResultSet, "AssetTagProtection", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AssetTagProtection"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("AssetTagProtection");
                            }
                            else
                            {
                                failParas.Append(", AssetTagProtection");
                            }
                        }
                    }
                    if (oar.Parameters["ServerPrimaryOS"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("IMD_ServerPrimaryOS");
                        bRet = SaveConrepValue3(oar, ref ListResultSet, "ServerPrimaryOS", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["ServerPrimaryOS"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("ServerPrimaryOS");
                            }
                            else
                            {
                                failParas.Append(", ServerPrimaryOS");
                            }
                        }
                    }
                    // The parameter and conrep names differ here: ServerOtherInfo is staged as
                    // IMD_ServerMiscInfo.
                    if (oar.Parameters["ServerOtherInfo"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("IMD_ServerMiscInfo");
                        bRet = SaveConrepValue3(oar, ref ListResultSet, "ServerOtherInfo", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["ServerOtherInfo"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("ServerOtherInfo");
                            }
                            else
                            {
                                failParas.Append(", ServerOtherInfo");
                            }
                        }
                    }
                    if (oar.Parameters["PowerOnLogo"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("Power-on_Logo");
                        bRet = SaveConrepValue(oar, ref ListResultSet, "PowerOnLogo", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["PowerOnLogo"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("PowerOnLogo");
                            }
                            else
                            {
                                failParas.Append(", PowerOnLogo");
                            }
                        }
                    }
                    // Set runs only while Status is still OK, so a single staging failure above
                    // keeps every parameter of this record from being written.
                    if (oar.Status == SelviDortatus.OK)
                    {
                        string loadResult = "";
                        //Do Set is there is no error hanpened above
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                        // The Set result is read back from the conrep output file; on failure,
                        // loadResult carries the message added to the record.
                        if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref loadResult))
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(loadResult);
                        }
                    }
                    else
                    {                        
                        // A message already on the record wins. Otherwise the platform message is
                        // formatted with failParas, for example 'ServerAssetTag,
                        // AssetTagProtection'.
                        if (oar.ListMessage.Count == 0)
                        {
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), failParas));
                        }        
                    }
                }
                catch (Exception e)
                {
                    // Storing the exception on the record lets the loop continue with the
                    // remaining records.
                    oar.RecordException = e;
                    continue;
                }
            }
        }

        /// <summary>
        /// Create the parameter and conrep mapping which not same for DL and SL
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            //========== ServerName
            oar.ParameterMapToRcuName.Add("ServerName", new List<string>() { "100" });
            // All six value dictionaries stay empty, so no parameter of this cmdlet has a value
            // translation table.
            oar.ParameterMapConrepValueToRcuValues.Add("ServerName", new Dictionary<string, string>());

            //========== ServerAssetTag
            oar.ParameterMapToRcuName.Add("ServerAssetTag", new List<string>() { "102" });
            oar.ParameterMapConrepValueToRcuValues.Add("ServerAssetTag", new Dictionary<string, string>());

            //========== AssetTagProtection
            oar.ParameterMapToRcuName.Add("AssetTagProtection", new List<string>() { "254" });
            oar.ParameterMapConrepValueToRcuValues.Add("AssetTagProtection", new Dictionary<string, string>());

            //========== ServerPrimaryOS
            oar.ParameterMapToRcuName.Add("ServerPrimaryOS", new List<string>() { "104" });
            oar.ParameterMapConrepValueToRcuValues.Add("ServerPrimaryOS", new Dictionary<string, string>());

            //========== ServerOtherInfo
            oar.ParameterMapToRcuName.Add("ServerOtherInfo", new List<string>() { "106" });
            oar.ParameterMapConrepValueToRcuValues.Add("ServerOtherInfo", new Dictionary<string, string>());

            //========== PowerOnLogo
            oar.ParameterMapToRcuName.Add("PowerOnLogo", new List<string>() { "69" });
            oar.ParameterMapConrepValueToRcuValues.Add("PowerOnLogo", new Dictionary<string, string>());

            // One conrep name per parameter, mostly the IMD_ names ProcessCommand appends, such as
            // ServerOtherInfo to IMD_ServerMiscInfo.
            oar.ParameterMapToConrepName.Add("ServerName", new List<string>() { "IMD_ServerName" });
            oar.ParameterMapToConrepName.Add("ServerAssetTag", new List<string>() { "IMD_ServerAssetTag" });
            oar.ParameterMapToConrepName.Add("AssetTagProtection", new List<string>() { "Asset_Tag_Protection_UEFI" });
            oar.ParameterMapToConrepName.Add("ServerPrimaryOS", new List<string>() { "IMD_ServerPrimaryOS" });
            oar.ParameterMapToConrepName.Add("ServerOtherInfo", new List<string>() { "IMD_ServerMiscInfo" });
            oar.ParameterMapToConrepName.Add("PowerOnLogo", new List<string>() { "Power-on_Logo" });
        }

        /// <summary>
        /// Init all parameters.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            //========== ServerName
            AddParameterList(new List<string>() { "ServerName" });

            //========== ServerAssetTag
            AddParameterList(new List<string>() { "ServerAssetTag" });

            //========== AssetTagProtection
            AddParameterList(new List<string>() { "AssetTagProtection" });

            //========== ServerPrimaryOS
            AddParameterList(new List<string>() { "ServerPrimaryOS" });

            //========== ServerOtherInfo
            AddParameterList(new List<string>() { "ServerOtherInfo" });

            //========== PowerOnLogo
            AddParameterList(new List<string>() { "PowerOnLogo" });
        }

        /// <summary>
        /// Init all parameter's properties, other parameter means the parameter is not related with server special.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            // The four text parameters only have parameterNeedInput cleared and get no
            // accepted-value list; their limits come from ValidateLength on the properties.
            ParameterDetail pd = null;
            //========== ServerName
            pd = (ParameterDetail)m_InputData["ServerName"];
            pd.parameterNeedInput = false;

            //========== ServerAssetTag
            pd = (ParameterDetail)m_InputData["ServerAssetTag"];
            pd.parameterNeedInput = false;

            //========== AssetTagProtection
            pd = (ParameterDetail)m_InputData["AssetTagProtection"];
            pd.parameterNeedInput = false;
            // Locked and Unlocked each map to themselves, matching the ValidateSet on
            // AssetTagProtection.
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Locked", "Locked");
            pd.parameterValidateValues.Add("Unlocked", "Unlocked");

            //========== ServerPrimaryOS
            pd = (ParameterDetail)m_InputData["ServerPrimaryOS"];
            pd.parameterNeedInput = false;

            //========== ServerOtherInfo
            pd = (ParameterDetail)m_InputData["ServerOtherInfo"];
            pd.parameterNeedInput = false;

            //========== PowerOnLogo
            pd = (ParameterDetail)m_InputData["PowerOnLogo"];
            pd.parameterNeedInput = false;
            // PowerOnLogo gets the same Enabled and Disabled pair as its ValidateSet.
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
