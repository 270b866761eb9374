/*
 * Implements the Set-HPBIOSSerialConsole cmdlet, which writes the serial console port, emulation
 * mode and baud rate to each target server's BIOS through conrep data. For every connection
 * record, ProcessCommand fills the record's parameter-to-name maps and checks the inputs against
 * the server. It then runs the get command, loads the resulting conrep XML and confirms that a
 * Section exists for each requested setting. SaveAll stages each supplied value, and the set
 * command runs only while the record's status is still OK; the conrep output file is checked
 * afterwards. Any failure marks that record as Error, and processing moves on to the next record.
 */
using System;
using System.Management.Automation;
using System.Collections.Generic;
using System.Xml;
using System.Text;

using Renci.SshNet;
using SelviDor;

namespace SelviDor.BIOSCmdlets
{
    [Cmdlet(VerbsCommon.Set, "HPBIOSSerialConsole")]
    public class SetHPBIOSSerialConsole : HPBIOSGetSetCmdletBase
    {
        #region Cmdlet parameter
        /// <summary>
        /// Each property is held as an object, and its ValidateSet limits accepted values to the
        /// listed strings. The same lists are registered again as validate values in
        /// InitAllOtherParameterProperties.
        /// </summary>
        private object m_ConsolePort;
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, Position = 1)]
        [ValidateSet(new String[] { "Auto", "Disabled",
                                        "COM1", "COM2" })]
        public object ConsolePort
        {
            get { return m_ConsolePort; }
            set { m_ConsolePort = value; }
        }

        private object m_EmulationMode;
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, Position = 2)]
        [ValidateSet(new String[] { "VT100", "ANSI",
                                        "VT100+" })]
        public object EmulationMode
        {
            get { return m_EmulationMode; }
            set { m_EmulationMode = value; }
        }

        /// <summary>
        /// Baud rates are validated as strings, so a value such as 9600 is matched in its text form
        /// against the set.
        /// </summary>
        private object m_BaudRate;
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, Position = 3)]
        [ValidateSet(new String[] { "9600", "19200",
                                        "57600", "115200" })]
        public object BaudRate
        {
            get { return m_BaudRate; }
            set { m_BaudRate = value; }
        }
        #endregion

        public SetHPBIOSSerialConsole()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // Each record is handled inside its own try block. An exception is stored on that
            // record's RecordException, and the loop continues with the next server.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // The maps must be filled first, because SaveAll later reads
                    // ParameterMapToConrepName for each supplied parameter.
                    InitInputMapping(oar);

                    // If any of the three inputs fails the server-specific check, the record is
                    // skipped before the get or set command runs. The conditions are evaluated
                    // left to right and stop at the first false.
                    if (CheckInputByServSpecific(oar, "ConsolePort") == false ||
                        CheckInputByServSpecific(oar, "BaudRate") == false ||
                        CheckInputByServSpecific(oar, "EmulationMode") == false)
                    {
                        continue;
                    }

                    StringBuilder _saveConrepFailurePara = new StringBuilder();
                    // Platform number, processor maker and ROM family are worked out here, with
                    // maker and family upper-cased and trimmed. They are only passed on to the
                    // checks and to SaveAll below.
                    int platformNumber = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    string processor = oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();
                    string romfamily = oar.Connection.ConnectionInfo.OriginatingFamily.ToUpper().Trim();

                    if (!CheckParasRationality(platformNumber, processor, romfamily, oar))
                    {
                        // A rejected record gets an empty ConrepName entry along with the Error
                        // status.
                        oar.ConrepName.Add("");
                        oar.Status = SelviDortatus.Error;
                        continue;
                    }

                    List<String> result = new List<String>();

                    // The get command runs before ConrepDataFile is loaded, and the loaded
                    // document is what the section check reads.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    XmlDocument pConrepXMLDoc = new XmlDocument();
                    pConrepXMLDoc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                    // if not one of the parameters can find in conrep file
                    if (CheckParasNodeExist(_saveConrepFailurePara, platformNumber, processor, romfamily, oar, pConrepXMLDoc) == false)
                    {
                        // When a requested setting has no matching Section, the names collected by
                        // CheckParasNodeExist go into the MSG_PLATFORM_NOT_MEET_SET message with
                        // the trailing comma trimmed. For example, 'ConsolePort,BaudRate,' becomes
                        // 'ConsolePort,BaudRate'.
                        oar.ConrepName.Add("");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString(
                            "MSG_PLATFORM_NOT_MEET_SET"), _saveConrepFailurePara.ToString().TrimEnd(new char[] { ',' })));
                        continue;
                    }

                    // SaveAll stops at the first parameter it cannot save. Values saved before
                    // that stay on the record, but the Error status set here keeps the set command
                    // from running.
                    if (SaveAll(platformNumber, processor, romfamily, oar, pConrepXMLDoc, result) == false)
                    {
                        oar.Status = SelviDortatus.Error;
                    }

                    // The set command runs only while no earlier step has marked the record as
                    // Error. Afterwards the conrep output file decides the final status, and on
                    // failure its message is added to ListMessage.
                    if (oar.Status == SelviDortatus.OK)
                    {
                        string returnMessage = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);

                        // check status of load conrep command:
                        if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref returnMessage))
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(returnMessage);
                        }
                    }
                    
                }
                catch (Exception e)
                {
                    oar.RecordException = e;
                }
            }
        }

        /// <summary>
        ///     InitInputMapping 
        /// </summary>
        /// <param name="oar"></param>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {        
            #region SerialConsole Input Parameter

            // pParameterMapToRcuName
            // BIOS_Console <->      145
            // BIOS_Type <->         null
            // BIOS_Baud_Rate <->    146
            oar.ParameterMapToRcuName.Add("ConsolePort", new List<string>() { "145" });
            // ConsolePort and BaudRate each map to one RCU name, while EmulationMode maps to an
            // empty list.
            oar.ParameterMapToRcuName.Add("EmulationMode", new List<string>() {  });
            oar.ParameterMapToRcuName.Add("BaudRate", new List<string>() { "146" });
            // pParameterMapConrepValueToRcuValues
            // key: BIOS_Console, value: Disabled
            // key: BIOS_Console, value: COM 1
            // key: BIOS_Console, value: COM 2
            // key: BIOS_Console, value: Auto
            // key: BIOS_Type, value: null
            // key: BIOS_Baud_Rate, value: null
            oar.ParameterMapConrepValueToRcuValues.Add("ConsolePort", new Dictionary<string, string>());
            // Only ConsolePort translates values: COM1 becomes 'COM 1' and COM2 becomes 'COM 2',
            // while Disabled and Auto pass through unchanged. EmulationMode and BaudRate get empty
            // maps.
            oar.ParameterMapConrepValueToRcuValues["ConsolePort"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["ConsolePort"].Add("COM1", "COM 1");
            oar.ParameterMapConrepValueToRcuValues["ConsolePort"].Add("COM2", "COM 2");
            oar.ParameterMapConrepValueToRcuValues["ConsolePort"].Add("Auto", "Auto");
            oar.ParameterMapConrepValueToRcuValues.Add("EmulationMode", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues.Add("BaudRate", new Dictionary<string, string>());

            // output 
            oar.ParameterMapToConrepName.Add("ConsolePort", new List<string>() { "BIOS_Console" });
            // SaveAll passes these conrep section names to SaveConrepValue2; for example, BaudRate
            // is saved under BIOS_Baud_Rate.
            oar.ParameterMapToConrepName.Add("EmulationMode", new List<string>() { "BIOS_Type" });
            oar.ParameterMapToConrepName.Add("BaudRate", new List<string>() { "BIOS_Baud_Rate" });
            #endregion

        }

        /// <summary>
        ///     Initialize all parameters besides parameter 'Force' and 'FilePath'
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            // The names here must match the keys that InitAllOtherParameterProperties reads from
            // m_InputData.
            AddParameterList(new List<string>() { "ConsolePort", "EmulationMode", "BaudRate" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail param = new ParameterDetail();
            // Each detail object is taken from m_InputData and edited in place. None of the three
            // is marked as needing input, which matches Mandatory = false, and each validate list
            // repeats its property's ValidateSet.
            param = (ParameterDetail)m_InputData["ConsolePort"];
            param.parameterNeedInput = false;
            param.parameterValidateValues = new InsertedStringDictionary();
            param.parameterValidateValues.Add("Auto",
                                                    "Auto");
            param.parameterValidateValues.Add("Disabled",
                                                    "Disabled");
            param.parameterValidateValues.Add("COM1",
                                                    "COM1");
            param.parameterValidateValues.Add("COM2",
                                                    "COM2");

            param = new ParameterDetail();
            param = (ParameterDetail)m_InputData["EmulationMode"];
            param.parameterNeedInput = false;
            param.parameterValidateValues = new InsertedStringDictionary();
            param.parameterValidateValues.Add("VT100",
                                                    "VT100");
            param.parameterValidateValues.Add("ANSI",
                                                    "ANSI");
            param.parameterValidateValues.Add("VT100+",
                                                    "VT100+");

            param = new ParameterDetail();
            param = (ParameterDetail)m_InputData["BaudRate"];
            param.parameterNeedInput = false;
            param.parameterValidateValues = new InsertedStringDictionary();
            param.parameterValidateValues.Add("9600",
                                                    "9600");
            param.parameterValidateValues.Add("19200",
                                                    "19200");
            param.parameterValidateValues.Add("57600",
                                                    "57600");
            param.parameterValidateValues.Add("115200",
                                                    "115200");
        }
        private bool CheckParasRationality(int platformNumber, string processor, string romfamily, HPBIOSSSHConnectionRecord oar)
        {
            return true;
        }
        /// <summary>
        /// Returns true only when no supplied parameter is missing from the conrep XML. Each
        /// missing parameter is appended to the caller's builder as 'Name,' so the caller can
        /// report all of them at once.
        /// </summary>
        private bool CheckParasNodeExist(StringBuilder _saveConrepFailurePara, int platformNumber, string processor, string romfamily,
                                            HPBIOSSSHConnectionRecord oar, XmlDocument conrepXml)
        {
            string strFailurePara = "";
            try
            {
                strFailurePara = "ConsolePort";
                // A parameter is checked only when the caller supplied it and its ParameterDetail
                // carries conrep names. It counts as found if at least one of those names matches
                // the name attribute of a Section element under Conrep.
                if (oar.Parameters[strFailurePara] != null && ((ParameterDetail)m_InputData[strFailurePara]).parameterMapToConrepName != null)
                {
                    bool findCamNode = false;
                    foreach (string subeName in ((ParameterDetail)m_InputData[strFailurePara]).parameterMapToConrepName)
                    {
                        if (conrepXml.SelectNodes(string.Format("/Conrep/Section[@name='{0}']", subeName)).Count > 0)
                        {
                            findCamNode = true;
                        }
                    }
                    if (findCamNode == false)
                    {
                        _saveConrepFailurePara.Append(string.Format("{0},", strFailurePara));
                    }
                }

                strFailurePara = "EmulationMode";
                if (oar.Parameters[strFailurePara] != null && ((ParameterDetail)m_InputData[strFailurePara]).parameterMapToConrepName != null)
                {
                    bool findCamNode = false;
                    foreach (string subeName in ((ParameterDetail)m_InputData[strFailurePara]).parameterMapToConrepName)
                    {
                        if (conrepXml.SelectNodes(string.Format("/Conrep/Section[@name='{0}']", subeName)).Count > 0)
                        {
                            findCamNode = true;
                        }
                    }
                    if (findCamNode == false)
                    {
                        _saveConrepFailurePara.Append(string.Format("{0},", strFailurePara));
                    }
                }

                strFailurePara = "BaudRate";
                if (oar.Parameters[strFailurePara] != null && ((ParameterDetail)m_InputData[strFailurePara]).parameterMapToConrepName != null)
                {
                    bool findCamNode = false;
                    foreach (string subeName in ((ParameterDetail)m_InputData[strFailurePara]).parameterMapToConrepName)
                    {
                        if (conrepXml.SelectNodes(string.Format("/Conrep/Section[@name='{0}']", subeName)).Count > 0)
                        {
                            findCamNode = true;
                        }
                    }
                    if (findCamNode == false)
                    {
                        _saveConrepFailurePara.Append(string.Format("{0},", strFailurePara));
                    }
                }

            }
            catch (Exception)
            {
                // Any exception during the queries returns false, and the builder then holds only
                // the names appended before the exception.
                return false;
            }

            if (_saveConrepFailurePara.ToString() != "")
                return false;
            return true;
        }

        /// <summary>
        /// Saves the supplied parameters in the fixed order ConsolePort, EmulationMode, BaudRate,
        /// all into one result list. Returns false on the first failed save or on any exception.
        /// </summary>
        private bool SaveAll(int platformNumber, string processor, string romfamily, HPBIOSSSHConnectionRecord oar, XmlDocument conrepXml
            , List<String> result)
        {
            string strFailurePara = "";
            try
            {
                strFailurePara = "ConsolePort";
                if (oar.Parameters[strFailurePara] != null)
                {
                    // The parameter name is recorded in ConrepName before the save is attempted,
                    // so it stays there even if SaveConrepValue2 fails.
                    oar.ConrepName.Add(strFailurePara);
                    if (SaveConrepValue2(oar, ref result, strFailurePara, oar.ParameterMapToConrepName[strFailurePara]
                        , oar.Parameters[strFailurePara].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                strFailurePara = "EmulationMode";
                if (oar.Parameters[strFailurePara] != null)
                {
                    oar.ConrepName.Add(strFailurePara);
                    if (SaveConrepValue2(oar, ref result, strFailurePara, oar.ParameterMapToConrepName[strFailurePara]
                        , oar.Parameters[strFailurePara].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                strFailurePara = "BaudRate";
                if (oar.Parameters[strFailurePara] != null)
                {
                    oar.ConrepName.Add(strFailurePara);
                    if (SaveConrepValue2(oar, ref result, strFailurePara, oar.ParameterMapToConrepName[strFailurePara]
                        , oar.Parameters[strFailurePara].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
