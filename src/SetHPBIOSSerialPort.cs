/*
 * Sets the serial-port BIOS options (embedded port, virtual port and embedded port connector) on
 * each connected server as a PowerShell cmdlet. For each connection record, ProcessCommand first
 * rejects inputs the platform cannot take. It then fills the record's name and value maps, reads
 * the current settings, and stages conrep name/value pairs in the record, moving the other port
 * aside when a requested COM port is already taken. Only a record whose status is still OK goes on
 * to the set command and the conrep output check. Problems are written into each record's status,
 * messages or exception, so the loop moves on to the next record.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;
using Renci.SshNet;

namespace SelviDor
{
    /// <summary>
    /// Cmdlet exposed as Set-HPBIOSSerialPort; the base class supplies the record list that
    /// ProcessCommand walks and calls the Init overrides below.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSSerialPort")]
    public class SetHPBIOSSerialPort : HPBIOSGetSetCmdletBase
    {
        #region Inputs

        /// <summary>
        /// Backing field for EmbeddedSerialPort; it stays null when the parameter is not given, and
        /// null is how the rest of the code tells "leave unchanged".
        /// </summary>
        private Object m_EmbeddedSerialPort;

        /// <summary>
        /// The same four values appear in InitAllOtherParameterProperties; ProcessCommand splits
        /// the non-Disabled forms on the underscore, so a new value must keep the PORT_IRQ shape to
        /// be saved.
        /// </summary>
        [ValidateSet("COM1_IRQ4", "COM2_IRQ3", "COM3_IRQ5", "Disabled")]
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public Object EmbeddedSerialPort
        {
            get { return this.m_EmbeddedSerialPort; }
            set { this.m_EmbeddedSerialPort = value; }
        }

        private Object m_VirtualSerialPort;

        /// <summary>
        /// Shares the embedded port's value set, which lets ProcessCommand compare the two ports'
        /// COM parts directly.
        /// </summary>
        [ValidateSet("COM1_IRQ4", "COM2_IRQ3", "COM3_IRQ5", "Disabled")]
        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public Object VirtualSerialPort
        {
            get { return this.m_VirtualSerialPort; }
            set { this.m_VirtualSerialPort = value; }
        }

        private Object m_EmbeddedSerialPortConnector;

        /// <summary>
        /// Only two connector values are accepted; ProcessCommand passes the chosen string to
        /// SaveConrepValue as given.
        /// </summary>
        [ValidateSet("Automatically_Switch_to_SUV", "Front_Serial_Port")]
        [Parameter(Position = 3, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public Object EmbeddedSerialPortConnector
        {
            get { return this.m_EmbeddedSerialPortConnector; }
            set { this.m_EmbeddedSerialPortConnector = value; }
        }

        #endregion

        public SetHPBIOSSerialPort()
        {
            // Marks the cmdlet as a SET command for the base class.
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        #region override functions

        /// <summary>
        /// Handles each record on its own: platform checks, mapping setup, per-parameter
        /// validation, reading current values, staging new values, then the set command. Every
        /// early exit uses continue, so one bad record does not stop the others. The foreach casts
        /// each HPBIOSRecord to HPBIOSSSHConnectionRecord, so a record of another type throws
        /// outside the per-record try.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                // Any exception thrown for this record is caught below and stored on the record,
                // so later records are still processed.
                try
                {
                    // The platform number decides both checks below: the connector needs a number
                    // under 9, and the port clash check runs only on 8.
                    int intServerPlatformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Collects the names of parameters whose values could not be saved, joined
                    // with ", ", for the fallback message at the end.
                    StringBuilder strbldErrors = new StringBuilder();

                    #region Check Platform Input

                    // EmbeddedSerialPortConnector
                    List<string> PlatfomLstChkInput = new List<string>();
                    PlatfomLstChkInput.Add("P74");
                    PlatfomLstChkInput.Add("P75");
                    // The connector is accepted only when the platform number is below 9 and
                    // CheckRomFamily accepts the family against the P74/P75 list; any other
                    // platform marks the record as an error. For example, a platform number of 10
                    // fails whatever its family is.
                    if (oar.Parameters["EmbeddedSerialPortConnector"] != null)
                    {
                        if ((intServerPlatformNum < 9) && CheckRomFamily(oar.Connection.ConnectionInfo.OriginatingFamily, PlatfomLstChkInput))
                        {
                            // Empty statement: an accepted connector needs nothing more here.
                            ;
                        }
                        else
                        {
                            oar.ConrepName.Add("Embedded_Serial_Port_Connector");
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "EmbeddedSerialPortConnector"));
                        }
                    }
                    
                    // {EmbeddedSerialPort, VirtualSerialPort}
                    if (intServerPlatformNum == 8)
                    {
                        if (oar.Parameters["EmbeddedSerialPort"] != null && oar.Parameters["VirtualSerialPort"] != null)
                        {
                            // On platform 8, the embedded and virtual ports cannot be set to the
                            // same value in one call unless both are Disabled. The ToUpper calls
                            // make the match case-insensitive, so "com1_irq4" and "COM1_IRQ4"
                            // clash, and the message is formatted with the embedded value.
                            if (oar.Parameters["EmbeddedSerialPort"].ToString().ToUpper() == oar.Parameters["VirtualSerialPort"].ToString().ToUpper() && oar.Parameters["EmbeddedSerialPort"].ToString().ToUpper() != "DISABLED")
                            {
                                oar.ConrepName.Add("Embedded_Serial_Port_Connector");
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_2"), oar.Parameters["EmbeddedSerialPort"].ToString()));
                            }
                        }
                    }

                    // Do not continue process next step
                    if (oar.Status == SelviDortatus.Error)
                    {
                        continue;
                    }

                    #endregion

                    // Must run before CheckInputByServSpecific and SaveConrepValue, which are
                    // given this record after its name and value maps are filled.
                    InitInputMapping(oar);

                    // All three parameters must pass CheckInputByServSpecific; the && stops at the
                    // first one that fails and the record is skipped with nothing saved.
                    if (!(CheckInputByServSpecific(oar, "EmbeddedSerialPort") && CheckInputByServSpecific(oar, "VirtualSerialPort") && CheckInputByServSpecific(oar, "EmbeddedSerialPortConnector")))
                    {
                        continue;
                    }

                    #region Save Conrep Value

                    // ConrepInputValues gathers every staged value in this record; each success
                    // assigns the whole list to oar.Result, so Result ends up holding all values
                    // saved so far. CurrentConrepValues is shared across the GetConrepValue reads
                    // below.
                    List<string> ConrepInputValues = new List<string>();
                    List<String> CurrentConrepValues = new List<String>();

                    // The get command runs before any current value is read from the record's
                    // ConrepDataFile below.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    // Each SaveConrepValue call in this block gets the conrep name just appended
                    // to oar.ConrepName, taken back as its last element, so every append must come
                    // right before its save.
                    if (oar.Parameters["EmbeddedSerialPort"] != null)
                    {
                        bool EmbeddedPortRes = false, EmbeddedIRQRes = false, VirtualPortRes = false, VirtualIRQRes = false;
                        // Disabling the embedded port writes System_COMA as Disabled and its IRQ
                        // as Undefined; the virtual port is left alone.
                        if (oar.Parameters["EmbeddedSerialPort"].ToString().ToLower().Equals(@"disabled"))
                        {
                            oar.ConrepName.Add("System_COMA");
                            EmbeddedPortRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "Disabled");
                            oar.ConrepName.Add("System_COMA_IRQ");
                            EmbeddedIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "Undefined");
                            if (EmbeddedPortRes && EmbeddedIRQRes != false)
                            {
                                oar.Result = ConrepInputValues;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                strbldErrors.Append("EmbeddedSerialPort");
                            }
                        }
                        else
                        {
                            // A value such as "COM2_IRQ3" splits into ["COM2", "IRQ3"]: the first
                            // part is the port and the second the IRQ. A value that does not give
                            // exactly two parts skips this whole branch, so nothing is saved for
                            // the embedded port.
                            String[] insertedParameter = oar.Parameters["EmbeddedSerialPort"].ToString().Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                            if (insertedParameter.Length == 2)
                            {
                                // Reads the virtual port's current setting so that a clash with
                                // the requested embedded port can be found.
                                String videoStr = GetConrepValue(ref CurrentConrepValues, oar.Connection.ConnectionInfo.ConrepDataFile, "System_Virtual_Serial_Port");
                                // If the embedded port asks for the COM port the virtual port
                                // holds now, the virtual port is moved first: COM1 to COM2/IRQ3,
                                // COM2 to COM3/IRQ5, COM3 to Disabled/Undefined. Example: virtual
                                // is COM1 and EmbeddedSerialPort is COM1_IRQ4, so virtual becomes
                                // COM2 with IRQ3 and embedded takes COM1 with IRQ4.
                                if (insertedParameter[0].ToUpper().Equals(videoStr.ToUpper()))
                                {
                                    if (insertedParameter[0].ToUpper().Equals("COM1"))
                                    {
                                        oar.ConrepName.Add("System_Virtual_Serial_Port");
                                        VirtualPortRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "COM2");
                                        oar.ConrepName.Add("System_Virtual_Serial_Port_IRQ");
                                        VirtualIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "IRQ3");
                                    }
                                    else if (insertedParameter[0].ToUpper().Equals("COM2"))
                                    {
                                        oar.ConrepName.Add("System_Virtual_Serial_Port");
                                        VirtualPortRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "COM3");
                                        oar.ConrepName.Add("System_Virtual_Serial_Port_IRQ");
                                        VirtualIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "IRQ5");
                                    }
                                    else if (insertedParameter[0].ToUpper().Equals("COM3"))
                                    {
                                        oar.ConrepName.Add("System_Virtual_Serial_Port");
                                        VirtualPortRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "Disabled");
                                        oar.ConrepName.Add("System_Virtual_Serial_Port_IRQ");
                                        VirtualIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "Undefined");
                                    }
                                }
                                // The embedded port and IRQ are saved from the split parts in
                                // every case, after any virtual move.
                                oar.ConrepName.Add("System_COMA");
                                EmbeddedPortRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], insertedParameter[0]);
                                oar.ConrepName.Add("System_COMA_IRQ");
                                EmbeddedIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], insertedParameter[1]);
                                // Same test as above: when the virtual port was moved, all four
                                // saves must succeed; otherwise only the two embedded saves count.
                                if (insertedParameter[0].ToUpper().Equals(videoStr.ToUpper()))
                                {
                                    if (EmbeddedPortRes && EmbeddedIRQRes != false && VirtualPortRes != false && VirtualIRQRes != false)
                                    {
                                        oar.Result = ConrepInputValues;
                                    }
                                    else
                                    {
                                        oar.Status = SelviDortatus.Error;
                                        strbldErrors.Append("EmbeddedSerialPort");
                                    }
                                }
                                else
                                {
                                    if (EmbeddedPortRes && EmbeddedIRQRes != false)
                                    {
                                        oar.Result = ConrepInputValues;
                                    }
                                    else
                                    {
                                        oar.Status = SelviDortatus.Error;
                                        strbldErrors.Append("EmbeddedSerialPort");
                                    }
                                }
                            }
                        }
                    }

                    // Mirrors the embedded block with the roles swapped: the virtual port is the
                    // one being set, and the embedded port is moved aside on a clash.
                    if (oar.Parameters["VirtualSerialPort"] != null)
                    {
                        bool EmbeddedPortRes = false, EmbeddedIRQRes = false, VirtualPortRes = false, VirtualIRQRes = false;
                        // Disabling the virtual port writes it as Disabled with an Undefined IRQ
                        // and leaves the embedded port unchanged.
                        if (oar.Parameters["VirtualSerialPort"].ToString().ToLower().Equals(@"disabled"))
                        {
                            oar.ConrepName.Add("System_Virtual_Serial_Port");
                            VirtualPortRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "Disabled");
                            oar.ConrepName.Add("System_Virtual_Serial_Port_IRQ");
                            VirtualIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "Undefined");
                            if (VirtualPortRes && VirtualIRQRes != false)
                            {
                                oar.Result = ConrepInputValues;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                // Separator logic: the first failing name is added bare and later
                                // ones with a leading ", ", giving for example
                                // "EmbeddedSerialPort, VirtualSerialPort".
                                if (strbldErrors.Length == 0)
                                {
                                    strbldErrors.Append("VirtualSerialPort");
                                }
                                else
                                {
                                    strbldErrors.Append(", VirtualSerialPort");
                                }
                            }
                        }
                        else
                        {
                            // Split the same way as the embedded value; anything not giving two
                            // parts leaves the virtual port unsaved.
                            String[] insertedParameter = oar.Parameters["VirtualSerialPort"].ToString().Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                            if (insertedParameter.Length == 2)
                            {
                                // Reads the embedded port's current setting to find a clash with
                                // the requested virtual port.
                                String videoStr = GetConrepValue(ref CurrentConrepValues, oar.Connection.ConnectionInfo.ConrepDataFile, "System_COMA");
                                // A clash moves the embedded port by the same table as before:
                                // COM1 to COM2/IRQ3, COM2 to COM3/IRQ5, COM3 to
                                // Disabled/Undefined.
                                if (insertedParameter[0].ToUpper().Equals(videoStr.ToUpper()))
                                {
                                    if (insertedParameter[0].ToUpper().Equals("COM1"))
                                    {
                                        oar.ConrepName.Add("System_COMA");
                                        EmbeddedPortRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "COM2");
                                        oar.ConrepName.Add("System_COMA_IRQ");
                                        EmbeddedIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "IRQ3");
                                    }
                                    else if (insertedParameter[0].ToUpper().Equals("COM2"))
                                    {
                                        oar.ConrepName.Add("System_COMA");
                                        EmbeddedPortRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "COM3");
                                        oar.ConrepName.Add("System_COMA_IRQ");
                                        EmbeddedIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "IRQ5");
                                    }
                                    else if (insertedParameter[0].ToUpper().Equals("COM3"))
                                    {
                                        oar.ConrepName.Add("System_COMA");
                                        EmbeddedPortRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "Disabled");
                                        oar.ConrepName.Add("System_COMA_IRQ");
                                        EmbeddedIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], "Undefined");
                                    }
                                }
                                // The virtual port and IRQ are always saved from the split parts,
                                // after any embedded move.
                                oar.ConrepName.Add("System_Virtual_Serial_Port");
                                VirtualPortRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], insertedParameter[0]);
                                oar.ConrepName.Add("System_Virtual_Serial_Port_IRQ");
                                VirtualIRQRes = SaveConrepValue(oar, ref ConrepInputValues, "VirtualSerialPort", oar.ConrepName[oar.ConrepName.Count - 1], insertedParameter[1]);
                                // When the embedded port was moved, its two saves must succeed as
                                // well as the virtual pair.
                                if (insertedParameter[0].ToUpper().Equals(videoStr.ToUpper()))
                                {
                                    if (VirtualPortRes && VirtualIRQRes != false && EmbeddedPortRes != false && EmbeddedIRQRes != false)
                                    {
                                        oar.Result = ConrepInputValues;
                                    }
                                    else
                                    {
                                        oar.Status = SelviDortatus.Error;
                                        if (strbldErrors.Length == 0)
                                        {
                                            strbldErrors.Append("VirtualSerialPort");
                                        }
                                        else
                                        {
                                            strbldErrors.Append(", VirtualSerialPort");
                                        }
                                    }
                                }
                                else
                                {
                                    if (VirtualPortRes && VirtualIRQRes != false)
                                    {
                                        oar.Result = ConrepInputValues;
                                    }
                                    else
                                    {
                                        oar.Status = SelviDortatus.Error;
                                        if (strbldErrors.Length == 0)
                                        {
                                            strbldErrors.Append("VirtualSerialPort");
                                        }
                                        else
                                        {
                                            strbldErrors.Append(", VirtualSerialPort");
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The connector has no IRQ or clash handling: its value is staged unchanged
                    // under Embedded_Serial_Port_Connector.
                    bool EmbeddedSerialRes = false;
                    if (oar.Parameters["EmbeddedSerialPortConnector"] != null)
                    {
                        oar.ConrepName.Add("Embedded_Serial_Port_Connector");
                        EmbeddedSerialRes = SaveConrepValue(oar, ref ConrepInputValues, "EmbeddedSerialPortConnector", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["EmbeddedSerialPortConnector"].ToString());
                        if (EmbeddedSerialRes)
                        {
                            oar.Result = ConrepInputValues;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (strbldErrors.Length == 0)
                            {
                                strbldErrors.Append("EmbeddedSerialPortConnector");
                            }
                            else
                            {
                                strbldErrors.Append(", EmbeddedSerialPortConnector");
                            }
                        }
                    }
                    #endregion

                    // Only a record with no error so far is written to the server. The set command
                    // runs first, and its output file is then checked. A good load ends this
                    // record; a failed load records the message read from the output file.
                    if (oar.Status == SelviDortatus.OK)
                    {
                        String LoadConrepOutputMsg = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                        if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref LoadConrepOutputMsg))
                        {
                            continue;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(LoadConrepOutputMsg);
                        }
                    }
                    else if (oar.ListMessage.Count == 0)
                    {
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strbldErrors));
                    }
                }
                catch (Exception ex)
                {
                    // The exception is kept on the record and the loop goes on with the next
                    // record.
                    oar.RecordException = ex;
                }
            }
        }

        /// <summary>
        /// Fills the record's lookup tables: each parameter's RCU name, the RCU text for each
        /// accepted value, and its conrep setting name. Each parameter gets one RCU name and one
        /// conrep name. Disabled and the connector's values are listed only where shown.
        /// ProcessCommand calls this once per record, after the platform checks.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            #region EmbeddedSerialPort

            oar.ParameterMapToRcuName.Add("EmbeddedSerialPort", new List<string>());
            oar.ParameterMapToRcuName["EmbeddedSerialPort"].Add(@"23");
            oar.ParameterMapConrepValueToRcuValues.Add("EmbeddedSerialPort", new Dictionary<string, string>());
            // Each accepted value maps to RCU text with a space after COM and a semicolon before
            // the IRQ, e.g. COM1_IRQ4 to "COM 1; IRQ4".
            oar.ParameterMapConrepValueToRcuValues["EmbeddedSerialPort"].Add("COM1_IRQ4", "COM 1; IRQ4");
            oar.ParameterMapConrepValueToRcuValues["EmbeddedSerialPort"].Add("COM2_IRQ3", "COM 2; IRQ3");
            oar.ParameterMapConrepValueToRcuValues["EmbeddedSerialPort"].Add("COM3_IRQ5", "COM 3; IRQ5");
            #endregion

            #region VirtualSerialPort

            oar.ParameterMapToRcuName.Add("VirtualSerialPort", new List<string>());
            oar.ParameterMapToRcuName["VirtualSerialPort"].Add(@"85");
            oar.ParameterMapConrepValueToRcuValues.Add("VirtualSerialPort", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["VirtualSerialPort"].Add("COM1_IRQ4", "COM 1; IRQ4");
            oar.ParameterMapConrepValueToRcuValues["VirtualSerialPort"].Add("COM2_IRQ3", "COM 2; IRQ3");
            oar.ParameterMapConrepValueToRcuValues["VirtualSerialPort"].Add("COM3_IRQ5", "COM 3; IRQ5");
            #endregion

            #region EmbeddedSerialPortConnector

            oar.ParameterMapToRcuName.Add("EmbeddedSerialPortConnector", new List<string>());
            oar.ParameterMapToRcuName["EmbeddedSerialPortConnector"].Add(@"292");
            oar.ParameterMapConrepValueToRcuValues.Add("EmbeddedSerialPortConnector", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["EmbeddedSerialPortConnector"].Add("Automatically_Switch_to_SUV", "Automatically Switch to SUV Cable");
            oar.ParameterMapConrepValueToRcuValues["EmbeddedSerialPortConnector"].Add("Front_Serial_Port", "Front Serial Port");
            #endregion

            #region parameters mapping to

            // Conrep names used for each parameter; they match the names ProcessCommand appends to
            // oar.ConrepName before saving.
            oar.ParameterMapToConrepName.Add("EmbeddedSerialPort", new List<string>());
            oar.ParameterMapToConrepName["EmbeddedSerialPort"].Add(@"System_COMA");
            oar.ParameterMapToConrepName.Add("VirtualSerialPort", new List<string>());
            oar.ParameterMapToConrepName["VirtualSerialPort"].Add(@"System_Virtual_Serial_Port");
            oar.ParameterMapToConrepName.Add("EmbeddedSerialPortConnector", new List<string>());
            oar.ParameterMapToConrepName["EmbeddedSerialPortConnector"].Add(@"Embedded_Serial_Port_Connector");
            #endregion
        }

        /// <summary>
        /// Registers each parameter on its own list, so each is set up without the others.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<String>() { "EmbeddedSerialPort" });
            AddParameterList(new List<String>() { "VirtualSerialPort" });
            AddParameterList(new List<String>() { "EmbeddedSerialPortConnector" });
        }

        /// <summary>
        /// Sets the rules for each registered parameter. It reads entries from m_InputData by the
        /// names added in InitAllOtherParameters and casts them to ParameterDetail, so those names
        /// must be registered first. All three are marked as not needing input, in line with
        /// Mandatory = false, and each gets a fixed list of allowed values.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            #region EmbeddedSerialPort

            ParameterDetail detObSPrt = (ParameterDetail)m_InputData["EmbeddedSerialPort"];
            detObSPrt.parameterNeedInput = false;
            detObSPrt.parameterValidateValues = new InsertedStringDictionary();
            // Keys and values here are the same strings as the ValidateSet values on the matching
            // property, so the two lists must change together.
            detObSPrt.parameterValidateValues.Add("COM1_IRQ4", "COM1_IRQ4");
            detObSPrt.parameterValidateValues.Add("COM2_IRQ3", "COM2_IRQ3");
            detObSPrt.parameterValidateValues.Add("COM3_IRQ5", "COM3_IRQ5");
            detObSPrt.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region VirtualSerialPort

            ParameterDetail detVSPrt = (ParameterDetail)m_InputData["VirtualSerialPort"];
            detVSPrt.parameterNeedInput = false;
            detVSPrt.parameterValidateValues = new InsertedStringDictionary();
            detVSPrt.parameterValidateValues.Add("COM1_IRQ4", "COM1_IRQ4");
            detVSPrt.parameterValidateValues.Add("COM2_IRQ3", "COM2_IRQ3");
            detVSPrt.parameterValidateValues.Add("COM3_IRQ5", "COM3_IRQ5");
            detVSPrt.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region EmbeddedSerialPortConnector

            ParameterDetail detEmbddConct = (ParameterDetail)m_InputData["EmbeddedSerialPortConnector"];
            detEmbddConct.parameterNeedInput = false;
            detEmbddConct.parameterValidateValues = new InsertedStringDictionary();
            detEmbddConct.parameterValidateValues.Add("Automatically_Switch_to_SUV", "Automatically_Switch_to_SUV");
            detEmbddConct.parameterValidateValues.Add("Front_Serial_Port", "Front_Serial_Port");
            #endregion
        }

        #endregion
    }
}
