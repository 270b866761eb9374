/*
 * Defines a PowerShell cmdlet that sets the BIOS interface mode on servers whose platform number
 * is below 9, with no processor check. Each record gets its mappings registered and its input
 * checked, and the current settings are fetched before the platform test. The user's choice is
 * translated to a conrep value string, saved under BIOS_Interface_Mode, applied with the set
 * command while the status is OK and verified through the conrep output file. Servers at platform
 * 9 or above receive the platform-not-met error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Set, "HPBIOSInterfaceMode")]
    public class SetHPBIOSInterfaceMode : HPBIOSGetSetCmdletBase
    {
        private Object m_InterfaceMode;

        /// <summary>
        /// ValidateSet allows Auto, Command-Line and Full-Screen, which ProcessCommand translates
        /// to the stored conrep strings.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Auto", "Command-Line", "Full-Screen")]
        public Object InterfaceMode
        {
            get { return m_InterfaceMode; }
            set { m_InterfaceMode = value; }
        }

        public SetHPBIOSInterfaceMode()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord ConnectionRecord in HPBIOSRecords)
            {
                try
                {
                    // check user input is valid
                    this.InitInputMapping(ConnectionRecord);
                    // InitInputMapping runs first so this record's mappings exist before the
                    // check; a failed check skips the record.
                    if (!CheckInputByServSpecific(ConnectionRecord, "InterfaceMode"))
                        continue;

                    List<string> results = new List<string>();

                    // get curent InterfaceMode value
                    HPBIOSNet.GetInstance().ExecuteGetCommand(ConnectionRecord);

                    // set new InterfaceMode value
                    bool mainResult = false;
                    // The get command has already run at this point, even for platforms that are
                    // then rejected.
                    int platformnum = HPBIOSUtil.GetServerPlatformNum(ConnectionRecord.Connection.ConnectionInfo.OriginatingPlatform);
                    // Example: platform 8 goes on to the save, while platform 9 is rejected.
                    if (platformnum < 9)
                    {
                        ConnectionRecord.ConrepName.Add("BIOS_Interface_Mode");
                        if (ConnectionRecord.Parameters["InterfaceMode"] != null)
                        {
                            string valueString = "";
                            // Case-insensitive translation: auto becomes Auto Mode, command-line
                            // becomes CLI Mode and full-screen becomes Full Screen Mode; any other
                            // text leaves valueString empty.
                            if (ConnectionRecord.Parameters["InterfaceMode"].ToString().ToLower().Equals("auto"))
                                valueString = "Auto Mode";
                            else if (ConnectionRecord.Parameters["InterfaceMode"].ToString().ToLower().Equals("command-line"))
                                valueString = "CLI Mode";
                            else if (ConnectionRecord.Parameters["InterfaceMode"].ToString().ToLower().Equals("full-screen"))
                                valueString = "Full Screen Mode";

                            // Saves under the BIOS_Interface_Mode name appended above.
                            mainResult = SaveConrepValue(ConnectionRecord, ref results,
                                "InterfaceMode",
                                ConnectionRecord.ConrepName[ConnectionRecord.ConrepName.Count - 1],
                                valueString);
                            // The saved lines become Result only on success; otherwise the record
                            // is marked as an error.
                            if (mainResult)
                            {
                                ConnectionRecord.Result = results;
                            }
                            else
                            {
                                ConnectionRecord.Status = SelviDortatus.Error;
                            }
                        }

                        // if set execution status is still passed, get result and get result message values
                        if (ConnectionRecord.Status == SelviDortatus.OK)
                        {
                            // Holds the failure text from CheckLoadConrepStatus.
                            string msg = "";
                            // set current parameter
                            HPBIOSNet.GetInstance().ExecuteSetCommand(ConnectionRecord);
                            // Reads the conrep output file after the set command; on failure its
                            // message is kept on the record.
                            if (!CheckLoadConrepStatus(ConnectionRecord.Connection.ConnectionInfo.ConrepOutputFile, ref msg))
                            {
                                ConnectionRecord.Status = SelviDortatus.Error;
                                ConnectionRecord.ListMessage.Add(msg);
                            }
                        }
                        else if (ConnectionRecord.ListMessage.Count == 0)
                        {
                            // Falls back to the platform-not-met message only when no earlier step
                            // left a message.
                            ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "InterfaceMode"));
                        }
                    }
                    else
                    {
                        // Platform 9 or above is refused with the platform-not-met message, and no
                        // save or set is attempted.
                        ConnectionRecord.ConrepName.Add("BIOS_Interface_Mode");

                        ConnectionRecord.Status = SelviDortatus.Error;
                        ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "InterfaceMode"));
                    }
                }
                catch (Exception exception)
                {
                    // Stored per record, so the loop continues with the next server.
                    ConnectionRecord.RecordException = exception;
                }
            }
        }


        /// <summary>
        /// Registers the rcu name, the conrep-to-rcu value pairs and the BIOS_Interface_Mode conrep
        /// name for this record.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("InterfaceMode", new List<string> { "149" });

            // initial the Parameter conrep value and rcu value mapping dictionary,and add all conrep value and rcu value mapping relations
            oar.ParameterMapConrepValueToRcuValues.Add("InterfaceMode", new Dictionary<string, string>());
            // Only Auto Mode and CLI Mode are given rcu equivalents; Full Screen Mode has no entry
            // in this mapping.
            oar.ParameterMapConrepValueToRcuValues["InterfaceMode"].Add("Auto Mode", "Auto");
            oar.ParameterMapConrepValueToRcuValues["InterfaceMode"].Add("CLI Mode", "Command-Line");

            // the new conrep.dat name append to the conrep names
            oar.ParameterMapToConrepName.Add("InterfaceMode", new List<string> { "BIOS_Interface_Mode" });
        }

        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "InterfaceMode" });
        }

        /// <summary>
        /// Marks InterfaceMode as needing input and lists the values accepted for it.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail parameterInfo;

            // Get input other parameter info
            parameterInfo = (ParameterDetail)m_InputData["InterfaceMode"];

            // flag if other parameter need user input value
            parameterInfo.parameterNeedInput = true;

            // flag if other parameter need to user validate values
            parameterInfo.parameterValidateValues = new InsertedStringDictionary();
            // The allowed values mirror the ValidateSet; the conrep strings differ from them and
            // are produced in ProcessCommand.
            parameterInfo.parameterValidateValues.Add("Auto", "Auto");
            parameterInfo.parameterValidateValues.Add("Command-Line", "Command-Line");
            parameterInfo.parameterValidateValues.Add("Full-Screen", "Full-Screen");
        }
    }
}
