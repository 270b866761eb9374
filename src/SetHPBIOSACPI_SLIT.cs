/*
 * Sets the ACPI system locality information table option on each server record whose processor
 * maker contains Intel. For each record, the parameter is mapped to RCU and conrep names and
 * checked by CheckInputByServSpecific. It is then written with SaveConrepValue under a G7 or Gen8
 * conrep name and applied with the set command, whose output file is checked for success. Records
 * with other processor makers get an error with the processor message, and exceptions are stored
 * on the record. The two Init overrides register the parameter and its allowed values with the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Set, "HPBIOSACPI_SLIT")]
    public class SetHPBIOSACPI_SLIT : HPBIOSGetSetCmdletBase
    {
        public SetHPBIOSACPI_SLIT()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;

        }
        /// <summary>
        /// Backing field for the cmdlet parameter. It is typed object, so its value reaches the
        /// conrep write through ToString.
        /// </summary>
        private object m_SystemLocalityInformationTable;
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object SystemLocalityInformationTable
        {
            get { return m_SystemLocalityInformationTable; }
            set { m_SystemLocalityInformationTable = value; }
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {

            int serverPlatform;
            bool isSave;
            List<string> result;
            string totalMessage;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    serverPlatform = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    InitInputMapping(oar);
                    // A record that fails the server-specific input check is skipped with no
                    // further work here.
                    if(!CheckInputByServSpecific(oar, "SystemLocalityInformationTable"))
                        continue;

                    isSave = false;
                    result = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {
                        // If the parameter was not supplied, an Intel record gets no write, no
                        // result and no status change.
                        if (oar.Parameters["SystemLocalityInformationTable"] != null)
                        {
                            // Platforms numbered 7 or lower write the G7 conrep name, and 8 and
                            // above write the Gen8 name.
                            if (serverPlatform <= 7)
                            {
                                oar.ConrepName.Add("System_Locality_Information_Table_G7");
                            }
                            else
                            {
                                oar.ConrepName.Add("System_Locality_Information_Table_Gen8");
                            }

                            isSave = SaveConrepValue(oar, ref result, "SystemLocalityInformationTable", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["SystemLocalityInformationTable"].ToString());
                            
                            //add message or not                                                        
                            if (isSave)
                            {

                                oar.Result = result;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                            }

                            // The set command runs only while status is still OK; a failed save
                            // has already changed it to Error.
                            if (oar.Status == SelviDortatus.OK)
                            {
                                totalMessage = "";
                                HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                                // On success the loop continues to the next record without
                                // touching status or messages.
                                if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref totalMessage))
                                    continue;
                                else
                                {
                                    oar.Status = SelviDortatus.Error;
                                    oar.ListMessage.Add(totalMessage);
                                }
                            }
                            else if (oar.ListMessage.Count == 0)
                            {
                                // The generic platform message is added only when no earlier step
                                // left a message.
                                oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "SystemLocalityInformationTable"));
                            }
                        }
                    }
                    else
                    {
                        // The Gen8 name is added to this record even though nothing is read or
                        // written for it.
                        oar.ConrepName.Add("System_Locality_Information_Table_Gen8");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "SystemLocalityInformationTable"));
                    }
                }
                catch (Exception ex)
                {
                    oar.RecordException = ex;
                }

            }
        }

        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // AMD makers, matched case-insensitively after trimming, map to RCU id 229, and every
            // other maker maps to 311. The conrep mapping lists only the Gen8 name, whatever the
            // platform.
            if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim().Contains("AMD"))
            {
                oar.ParameterMapToRcuName.Add("SystemLocalityInformationTable", new List<string>() { "229" });
                oar.ParameterMapConrepValueToRcuValues.Add("SystemLocalityInformationTable", new Dictionary<string, string>());
            }
            else//Intel
            {
                oar.ParameterMapToRcuName.Add("SystemLocalityInformationTable", new List<string>() { "311" });
                oar.ParameterMapConrepValueToRcuValues.Add("SystemLocalityInformationTable", new Dictionary<string, string>());
            }
            oar.ParameterMapToConrepName.Add("SystemLocalityInformationTable", new List<string>() { "System_Locality_Information_Table_Gen8" });
        }
        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string> { "SystemLocalityInformationTable" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            // Expects InitAllOtherParameters to have registered this name in m_InputData. The
            // allowed values match the ValidateSet on the property.
            ParameterDetail pd = (ParameterDetail)m_InputData["SystemLocalityInformationTable"];
            pd.parameterNeedInput = true;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");            
        }        
    }//end of class
}
