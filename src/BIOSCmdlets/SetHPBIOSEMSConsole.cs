/*
 * Applies the EMS console setting (Disabled, COM1 or COM2) to the BIOS of each server record that
 * has an SSH connection. For each record, ProcessCommand fills the record's mapping tables, checks
 * the input, and runs the get command. It then loads the conrep data XML and confirms that the
 * EMS_Console section exists. SaveAll stores the value, and the set command runs only if the
 * record's status is still OK. Failures set Error with a message, and thrown exceptions are stored
 * on the record, so one bad server does not stop the rest.
 */
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text;
using System.Xml;

namespace SelviDor.BIOSCmdlets
{
   #region Commandlet 實作部分
   [Cmdlet(VerbsCommon.Set, "HPBIOSEMSConsole")]
    public class SetHPBIOSEMSConsole : HPBIOSGetSetCmdletBase
    {
        private Object m_EMSConsole;

        /// <summary>
        /// PowerShell rejects any value outside these three strings before the cmdlet runs. The
        /// value can also bind by name from a piped object that has an EMSConsole property.
        /// </summary>
        [ValidateSetAttribute(new String[] { "Disabled", "COM1", "COM2" })]
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public Object EMSConsole
        {
            get { return m_EMSConsole; }
            set { m_EMSConsole = value; }
        }

        public SetHPBIOSEMSConsole()
        {
            // Records the SET type on the inherited CmdletType member when the cmdlet is
            // constructed.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // The foreach casts each record to HPBIOSSSHConnectionRecord. The try/catch in the
            // body means an error on one record leaves the other records to be processed.
            foreach (HPBIOSSSHConnectionRecord hpbiosRecord in HPBIOSRecords)
            {
                try
                {
                    // The mappings must be filled first, because CheckParasNodeExist and SaveAll
                    // read ParameterMapToConrepName. Calling this twice on the same record would
                    // add duplicate keys, and that exception lands in the catch below.
                    InitInputMapping(hpbiosRecord);

                    if (!CheckInputByServSpecific(hpbiosRecord, "EMSConsole"))
                    {
                        continue;
                    }

                    StringBuilder sbUnknown = new StringBuilder();

                    int platformNum = HPBIOSUtil.GetServerPlatformNum(hpbiosRecord.Connection.ConnectionInfo.OriginatingPlatform);
                    // Calling ToUpper on a null manufacturer or family throws, and the catch
                    // stores that exception on the record.
                    string processor = hpbiosRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();
                    string romFamily = hpbiosRecord.Connection.ConnectionInfo.OriginatingFamily.ToUpper().Trim();

                    //Check whether all input parameters are all support by the current platform
                    if (!CheckParasRationality(platformNum, processor, romFamily, hpbiosRecord))
                    {
                        hpbiosRecord.ConrepName.Add(HPBIOSCmdletName.HPBIOSCmdlet_SET_BOOT_ORDER);
                        hpbiosRecord.Status = SelviDortatus.Error;
                        continue;
                    }

                    List<string> result = new List<String>();

                    HPBIOSNet.GetInstance().ExecuteGetCommand(hpbiosRecord);

                    //Load conrep dat into inner xml data
                    XmlDocument myConrepDataXml = new XmlDocument();
                    // Load throws if the converted path cannot be read. The record then keeps the
                    // exception instead of getting an Error message.
                    myConrepDataXml.Load(HPBIOSUtil.ConvertUNCPath(hpbiosRecord.Connection.ConnectionInfo.ConrepDataFile));

                    if (!CheckParasNodeExist(sbUnknown, platformNum, processor, romFamily, hpbiosRecord, myConrepDataXml))
                    {
                        hpbiosRecord.ConrepName.Add(HPBIOSCmdletName.HPBIOSCmdlet_SET_BOOT_ORDER);
                        hpbiosRecord.Status = SelviDortatus.Error;
                        // The missing names are built as "EMSConsole," and the trailing comma is
                        // trimmed, so the message shows "EMSConsole".
                        hpbiosRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), sbUnknown.ToString().TrimEnd(',')));
                        continue;
                    }

                    if (!SaveAll(platformNum, processor, romFamily, hpbiosRecord, myConrepDataXml, result))
                    {
                        hpbiosRecord.Status = SelviDortatus.Error;
                    }

                    // Only a record still OK is written to the server. A failed SaveAll sets
                    // Error, so a partial value is never applied.
                    if (hpbiosRecord.Status == SelviDortatus.OK)
                    {
                        string strConrepOutput = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(hpbiosRecord);

                        // 檢查執行結果
                        if (!CheckLoadConrepStatus(hpbiosRecord.Connection.ConnectionInfo.ConrepOutputFile, ref strConrepOutput))
                        {
                            hpbiosRecord.Status = SelviDortatus.Error;
                            hpbiosRecord.ListMessage.Add(strConrepOutput);
                            continue;
                        }

                    }
                }
                catch (Exception e)
                {
                    // The exception is kept on the record rather than rethrown, and Status is left
                    // unchanged here.
                    hpbiosRecord.RecordException = e;
                    continue;
                }
            }
        }

        //Init parameters mapping
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            //Map [HPBIOSCmdletInputValue : RCUParamName]
            oar.ParameterMapToRcuName.Add("EMSConsole", new List<string> { "148" });

            //Mapping [HPBIOSCmdletInputValue : RCUParaValue]
            oar.ParameterMapConrepValueToRcuValues.Add("EMSConsole", new Dictionary<string, string>());
            // Cmdlet values map to the spelling with a space, for example COM1 becomes "COM 1".
            // Disabled stays unchanged.
            oar.ParameterMapConrepValueToRcuValues["EMSConsole"].Add("COM1", "COM 1");
            oar.ParameterMapConrepValueToRcuValues["EMSConsole"].Add("COM2", "COM 2");
            oar.ParameterMapConrepValueToRcuValues["EMSConsole"].Add("Disabled", "Disabled");

            //Mapping [HPBIOSCmdletInputValue : ConrepXmlParameterName]
            oar.ParameterMapToConrepName.Add("EMSConsole", new List<string> { "EMS_Console" });
        }

        /// <summary>
        /// This adds the EMSConsole entry that InitAllOtherParameterProperties later reads from
        /// m_InputData.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            //increase the new parameters into list
            AddParameterList(new List<string>() { "EMSConsole" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            //Init parameter property one by one
            ParameterDetail curPara = new ParameterDetail();

            // The ParameterDetail created just above is replaced by the stored entry, so these
            // settings change the object held in m_InputData. The cast throws if that entry is
            // missing.
            curPara = (ParameterDetail)m_InputData["EMSConsole"];
            curPara.parameterNeedInput = true;
            // These validate values repeat the three values allowed by ValidateSetAttribute.
            curPara.parameterValidateValues = new InsertedStringDictionary();
            curPara.parameterValidateValues.Add("Disabled", "Disabled");
            curPara.parameterValidateValues.Add("COM1", "COM1");
            curPara.parameterValidateValues.Add("COM2", "COM2");
        }

        private bool CheckParasRationality(int platformNumber, string processor, string romfamily, HPBIOSSSHConnectionRecord oar)
        {
            // Every combination is accepted, so this check never rejects a record in
            // ProcessCommand.
            return true;
        }

        //Check nodes exist or not in conrep.dat
        private bool CheckParasNodeExist(StringBuilder _saveConrepFailurePara, int platformNumber, string processor, string romfamily, HPBIOSSSHConnectionRecord oar, XmlDocument conrepXml)
        {
            string para = "";
            try
            {
                para = "EMSConsole";
                // A section is searched only when a value was given and a conrep name list is
                // mapped for it.
                if (oar.Parameters[para] != null && oar.ParameterMapToConrepName[para] != null)
                {
                    bool paraPXExistInConrepOrNot = false;
                    foreach (String nodePare in oar.ParameterMapToConrepName[para])
                    {
                        // The XPath matches sections by their name attribute, here
                        // /Conrep/Section[@name='EMS_Console']. If any mapped name matches, the
                        // flag is set.
                        XmlNodeList nodeListPXE = conrepXml.SelectNodes(string.Format("/Conrep/Section[@name='{0}']", nodePare));
                        if (nodeListPXE.Count != 0)
                        {
                            paraPXExistInConrepOrNot = true;
                            continue;
                        }
                    }

                    if (!paraPXExistInConrepOrNot)
                    {
                        _saveConrepFailurePara.Append(String.Format("{0},", para));
                    }
                }

                // A non-empty builder means at least one supplied parameter has no matching
                // section.
                if (_saveConrepFailurePara.ToString() != "")
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //save all values for parameters into cache file
        private bool SaveAll(int platformNumber, string processor, string romfamily, HPBIOSSSHConnectionRecord oar, XmlDocument conrepXml, List<string> result)
        {
            string para = "";
            try
            {
                para = "EMSConsole";
                // If no value was given, nothing is saved and true is returned. ProcessCommand
                // then still runs the set command on a record that is OK.
                if (oar.Parameters[para] != null)
                {
                    oar.ConrepName.Add(para);
                    // SaveConrepValue2 receives the mapped conrep names and the value's string
                    // form, and fills result through ref. Only a successful save assigns result to
                    // oar.Result.
                    if (SaveConrepValue2(oar, ref result, para, oar.ParameterMapToConrepName[para], oar.Parameters[para].ToString()))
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
    #endregion
}
