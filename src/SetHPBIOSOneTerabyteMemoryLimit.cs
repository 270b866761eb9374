/*
 * A PowerShell cmdlet that sets the one-terabyte memory limit setting on each connection record
 * the base class passes to ProcessCommand. For each record it checks the platform number, ROM
 * family and processor vendor, and records an error for any mismatch. When all checks pass, it
 * fills the record's mapping tables and validates the input. It then reads the current settings,
 * saves the requested value and runs the set command. The result is confirmed from the conrep
 * output file, and failures and exceptions are stored on the record so the loop can move on to the
 * next one.
 */
using System.Management.Automation;
using System.Collections.Generic;
using System;
namespace SelviDor
{
    [Cmdlet(
 "Set",
"HPBIOSOneTerabyteMemoryLimit"
    )]
    public class SetHPBIOSOneTerabyteMemoryLimit : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Holds the raw bound value; typed as object, so the only check on it is the ValidateSet
        /// below.
        /// </summary>
        private object m_OneTerabyt_MemoryLimit;
        /// <summary>
        /// The same two values are listed again as parameterValidateValues in
        /// InitAllOtherParameterProperties, so both lists must change together.
        /// </summary>
        [ValidateSetAttribute(
new string[]{
"Limit_memory_to_below_1TB",
"Enable_all_memory"}
)]
        [Parameter(Position=1, ValueFromPipelineByPropertyName=true, Mandatory=false)]
        public object OneTerabyt_MemoryLimit
        {
            get { return m_OneTerabyt_MemoryLimit; }
            set { m_OneTerabyt_MemoryLimit = value; }
        }
        public SetHPBIOSOneTerabyteMemoryLimit()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try{
                    // Only platform numbers of 8 or less pass the test below: a result of 8
                    // continues, while 9 falls through to the platform error in the final else
                    // branch.
                    int iServerPlateformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    List<string> setSupportFamily = new List<string>();
                    setSupportFamily.Add("A16");
                    if(iServerPlateformNum <= 8 && CheckRomFamily(oar.Connection.ConnectionInfo.OriginatingFamily, setSupportFamily))
                    {
                        // Uppercasing before Contains makes the vendor match case-insensitive.
                        if(oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("AMD"))
                        {
                            // Uses Dictionary.Add, so calling this twice on the same record would
                            // throw ArgumentException for the duplicate key.
                            InitInputMapping(oar);
                            if (!CheckInputByServSpecific(oar, "OneTerabyt_MemoryLimit"))
                            {
                                // Skips the rest of this record, leaving its status and messages
                                // as the check set them.
                                continue;
                            }
                            List<string> listFactRule = new List<string>();
                            HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                            bool bOneTerabyt_MemoryLimit = false;
                            // The name is appended first so that the following call can read it
                            // back as the last list element.
                            oar.ConrepName.Add("One_Terabyte_Memory_Limit");
                            // A true result makes listFactRule the record's Result, while false
                            // marks the record as an error.
                            bOneTerabyt_MemoryLimit = SaveConrepValue(oar, ref listFactRule, "OneTerabyt_MemoryLimit",oar.ConrepName[oar.ConrepName.Count-1], oar.Parameters["OneTerabyt_MemoryLimit"].ToString());
                            if (bOneTerabyt_MemoryLimit)
                            {
                                oar.Result = listFactRule;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                            }
                    
                            // This tests the record's status rather than the local flag, so an
                            // error already on the record also blocks the set.
                            if (oar.Status == SelviDortatus.OK)    //All results are OK
                            {
                                string[] errorMsg = new string[1]{""};
                                HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                                // The set counts as successful only if the conrep output file
                                // checks out, and errorMsg[0] receives the failure text.
                                if(!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref errorMsg[0]))
                                {
                                    oar.Status = SelviDortatus.Error;
                                    oar.ListMessage.Add(errorMsg[0]);
                                }
                            }
                            else
                            {
                                oar.ConrepName.Add("One_Terabyte_Memory_Limit");
                                // The generic message is added only when the list is empty, so any
                                // more specific message written earlier is kept.
                                if(oar.ListMessage.Count == 0)
                                {		     
                                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "OneTerabyt_MemoryLimit"));
                                }
                            }
                        }
                        else
                        {
                            oar.ConrepName.Add("One_Terabyte_Memory_Limit");
                            oar.Status = SelviDortatus.Error;
                            // The parameter name is formatted into the resource string for the
                            // unsupported-processor case.
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "OneTerabyt_MemoryLimit"));
                        }
                    }
                    else
                    {
                        oar.ConrepName.Add("One_Terabyte_Memory_Limit");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "OneTerabyt_MemoryLimit"));
                    }
                }
                catch (System.Exception ex)
                {
                    // Storing the exception instead of rethrowing lets the remaining records still
                    // be processed.
                    oar.RecordException = ex;
                }
            }
        }
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("OneTerabyt_MemoryLimit", new List<string>() { "83" });
            oar.ParameterMapConrepValueToRcuValues.Add("OneTerabyt_MemoryLimit", new Dictionary<string, string>());
            // Maps each accepted input value to the display text for the setting, for example
            // Enable_all_memory to "Enable all memory".
            oar.ParameterMapConrepValueToRcuValues["OneTerabyt_MemoryLimit"].Add("Limit_memory_to_below_1TB", "Limit memory to below 1TB");
            oar.ParameterMapConrepValueToRcuValues["OneTerabyt_MemoryLimit"].Add("Enable_all_memory", "Enable all memory");
            oar.ParameterMapToConrepName.Add("OneTerabyt_MemoryLimit", new List<string>() { "One_Terabyte_Memory_Limit" });
        }
        protected override void InitAllOtherParameters()
        {
            AddParameterList(
new List<string>()
{
"OneTerabyt_MemoryLimit"
}
);
        }
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail pr;
            // The cast assumes the entry for this name exists and holds a ParameterDetail.
            pr = (ParameterDetail)this.m_InputData["OneTerabyt_MemoryLimit"];
            pr.parameterNeedInput = true;
            // Keys and values are identical, mirroring the ValidateSet list on the property.
            pr.parameterValidateValues = new InsertedStringDictionary();
            pr.parameterValidateValues.Add("Limit_memory_to_below_1TB", "Limit_memory_to_below_1TB");
            pr.parameterValidateValues.Add("Enable_all_memory", "Enable_all_memory");
        }
    }
}
