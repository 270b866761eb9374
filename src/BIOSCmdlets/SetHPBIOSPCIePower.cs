/*
 * Sets PCI Express options in a server's BIOS by exchanging conrep data with it, one connection
 * record at a time. ProcessCommand takes each record through a fixed sequence. InitInputMapping
 * fills the record's name and value maps, CheckInputByServSpecific screens every parameter, and
 * CheckParasRationality refuses values that the processor maker or platform number rule out. The
 * current conrep XML is then fetched, CheckParasNodeExist confirms that each requested section
 * exists, SaveAll passes every supplied value to SaveConrepValue, and the set command runs and its
 * output file is checked. A failing stage ends work on that record and the loop moves to the next
 * one. InitAllOtherParameters and InitAllOtherParameterProperties register the 29 parameter names
 * and the values each accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Management;
using System.Xml;

namespace SelviDor.BIOSCmdlets
{
    /// <summary>
    /// Registers the class with PowerShell as the Set-HPBIOSPCIePower cmdlet, built from the Set
    /// verb and this noun; the shared get/set plumbing comes from HPBIOSGetSetCmdletBase.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSPCIePower")]
    public class SetHPBIOSPCIePower :
        HPBIOSGetSetCmdletBase
    {
        #region Parameters

        /// <summary>
        /// Chooses the PCI Express generation mode. ValidateSet makes PowerShell refuse any other
        /// string at binding, and it compares case-insensitively by default, so the stored text may
        /// differ in letter case from the listed spelling. Mandatory is false, so this can stay
        /// null. ValueFromPipelineByPropertyName lets a piped object with a property of this exact
        /// name supply the value.
        /// </summary>
        [Parameter(Position = 1,
                    ValueFromPipelineByPropertyName = true,
                    Mandatory = false)]
        [ValidateSet("Auto", "Enabled", "Force_PCIE_Generation_1", "Force_PCIE_Generation_2", "Force_PCIE_Generation_3")]
        public object PCI_Express_Generation_20_Support
        {
            // The bound object is stored and returned unchanged; no conversion or check happens in
            // the accessor.
            get { return m_PCI_Express_Generation_20_Support; }
            set { m_PCI_Express_Generation_20_Support = value; }
        }

        /// <summary>
        /// Only Enabled or Disabled is accepted. The parameter name has no hyphen, while the conrep
        /// section it is written to, PCI_Express_64-Bit_BAR_Support, has one; CheckParasNodeExist
        /// and SaveAll bridge the two spellings.
        /// </summary>
        [Parameter(Position = 2,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object PCI_Express_64Bit_BAR_Support
        {
            get { return m_PCI_Express_64Bit_BAR_Support; }
            set { m_PCI_Express_64Bit_BAR_Support = value; }
        }

        /// <summary>
        /// First of the 27 Gen3 controls that run through position 29. CheckParasRationality
        /// refuses any of them unless the processor string contains INTEL and the platform number
        /// is 8 or more, and CheckInputByServSpecific receives the array 8, 9 for each.
        /// </summary>
        [Parameter(Position = 3,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control; }
            set { m_Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control = value; }
        }

        /// <summary>
        /// Embedded NIC 1 switch. Like every Gen3 control, it is written to a conrep section whose
        /// name is identical to the parameter name, in both InitInputMapping and SaveAll.
        /// </summary>
        [Parameter(Position = 4,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control; }
            set { m_Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control = value; }
        }

        /// <summary>
        /// Embedded NIC 2 switch; position 5 puts it right after NIC 1 when arguments are bound by
        /// position.
        /// </summary>
        [Parameter(Position = 5,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control; }
            set { m_Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control = value; }
        }

        /// <summary>
        /// System specific devices 1 to 8 take positions 6 to 13. Each is an Enabled/Disabled
        /// switch that is left out of every check and of SaveAll when it is not supplied.
        /// </summary>
        [Parameter(Position = 6,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_System_Specific_Device_1_Control
        {
            get { return m_Intel_PCI_Express_Gen3_System_Specific_Device_1_Control; }
            set { m_Intel_PCI_Express_Gen3_System_Specific_Device_1_Control = value; }
        }

        [Parameter(Position = 7,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_System_Specific_Device_2_Control
        {
            get { return m_Intel_PCI_Express_Gen3_System_Specific_Device_2_Control; }
            set { m_Intel_PCI_Express_Gen3_System_Specific_Device_2_Control = value; }
        }

        /// <summary>
        /// Its section must appear as /Conrep/Section with this exact name attribute, or
        /// CheckParasNodeExist reports it as missing.
        /// </summary>
        [Parameter(Position = 8,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_System_Specific_Device_3_Control
        {
            get { return m_Intel_PCI_Express_Gen3_System_Specific_Device_3_Control; }
            set { m_Intel_PCI_Express_Gen3_System_Specific_Device_3_Control = value; }
        }

        /// <summary>
        /// Pipeline binding needs an input property spelled exactly like this parameter, digit
        /// included.
        /// </summary>
        [Parameter(Position = 9,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_System_Specific_Device_4_Control
        {
            get { return m_Intel_PCI_Express_Gen3_System_Specific_Device_4_Control; }
            set { m_Intel_PCI_Express_Gen3_System_Specific_Device_4_Control = value; }
        }

        [Parameter(Position = 10,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_System_Specific_Device_5_Control
        {
            get { return m_Intel_PCI_Express_Gen3_System_Specific_Device_5_Control; }
            set { m_Intel_PCI_Express_Gen3_System_Specific_Device_5_Control = value; }
        }

        [Parameter(Position = 11,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_System_Specific_Device_6_Control
        {
            get { return m_Intel_PCI_Express_Gen3_System_Specific_Device_6_Control; }
            set { m_Intel_PCI_Express_Gen3_System_Specific_Device_6_Control = value; }
        }

        [Parameter(Position = 12,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_System_Specific_Device_7_Control
        {
            get { return m_Intel_PCI_Express_Gen3_System_Specific_Device_7_Control; }
            set { m_Intel_PCI_Express_Gen3_System_Specific_Device_7_Control = value; }
        }

        /// <summary>
        /// Last system specific device, at position 13; the slot controls start at the next
        /// position.
        /// </summary>
        [Parameter(Position = 13,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_System_Specific_Device_8_Control
        {
            get { return m_Intel_PCI_Express_Gen3_System_Specific_Device_8_Control; }
            set { m_Intel_PCI_Express_Gen3_System_Specific_Device_8_Control = value; }
        }

        /// <summary>
        /// Slots 1 to 16 take positions 14 to 29 and follow the same rules as the other Gen3
        /// controls.
        /// </summary>
        [Parameter(Position = 14,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_1_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_1_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_1_Control = value; }
        }

        [Parameter(Position = 15,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_2_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_2_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_2_Control = value; }
        }

        [Parameter(Position = 16,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_3_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_3_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_3_Control = value; }
        }

        [Parameter(Position = 17,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_4_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_4_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_4_Control = value; }
        }

        [Parameter(Position = 18,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_5_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_5_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_5_Control = value; }
        }

        [Parameter(Position = 19,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_6_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_6_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_6_Control = value; }
        }

        [Parameter(Position = 20,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_7_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_7_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_7_Control = value; }
        }

        [Parameter(Position = 21,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_8_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_8_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_8_Control = value; }
        }

        /// <summary>
        /// Slots 9 to 16 differ from slots 1 to 8 only in the digit; each needs its own entry in
        /// every list that names parameters.
        /// </summary>
        [Parameter(Position = 22,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_9_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_9_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_9_Control = value; }
        }

        [Parameter(Position = 23,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_10_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_10_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_10_Control = value; }
        }

        [Parameter(Position = 24,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_11_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_11_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_11_Control = value; }
        }

        [Parameter(Position = 25,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_12_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_12_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_12_Control = value; }
        }

        [Parameter(Position = 26,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_13_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_13_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_13_Control = value; }
        }

        [Parameter(Position = 27,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_14_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_14_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_14_Control = value; }
        }

        [Parameter(Position = 28,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_15_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_15_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_15_Control = value; }
        }

        /// <summary>
        /// Highest position of the cmdlet. A parameter added after it needs the next position plus
        /// entries in AddParameterList, InitAllOtherParameterProperties, InitInputMapping, the
        /// check chain, CheckParasNodeExist and SaveAll.
        /// </summary>
        [Parameter(Position = 29,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object Intel_PCI_Express_Gen3_Slot_16_Control
        {
            get { return m_Intel_PCI_Express_Gen3_Slot_16_Control; }
            set { m_Intel_PCI_Express_Gen3_Slot_16_Control = value; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Marks the instance as a SET cmdlet for the base class. base() runs first, so CmdletType
        /// is assigned after the base constructor has finished.
        /// </summary>
        public SetHPBIOSPCIePower()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Each field backs the property of the same name and stays null until PowerShell binds a
        /// value to it.
        /// </summary>
        private object m_PCI_Express_Generation_20_Support;
        private object m_PCI_Express_64Bit_BAR_Support;
        /// <summary>
        /// Start of the 27 Gen3 fields, in the same order as the parameter positions.
        /// </summary>
        private object m_Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control;
        private object m_Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control;
        private object m_Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control;
        /// <summary>
        /// System specific device fields 1 to 8.
        /// </summary>
        private object m_Intel_PCI_Express_Gen3_System_Specific_Device_1_Control;
        private object m_Intel_PCI_Express_Gen3_System_Specific_Device_2_Control;
        private object m_Intel_PCI_Express_Gen3_System_Specific_Device_3_Control;
        private object m_Intel_PCI_Express_Gen3_System_Specific_Device_4_Control;
        private object m_Intel_PCI_Express_Gen3_System_Specific_Device_5_Control;
        private object m_Intel_PCI_Express_Gen3_System_Specific_Device_6_Control;
        private object m_Intel_PCI_Express_Gen3_System_Specific_Device_7_Control;
        private object m_Intel_PCI_Express_Gen3_System_Specific_Device_8_Control;
        /// <summary>
        /// Slot fields 1 to 16.
        /// </summary>
        private object m_Intel_PCI_Express_Gen3_Slot_1_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_2_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_3_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_4_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_5_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_6_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_7_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_8_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_9_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_10_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_11_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_12_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_13_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_14_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_15_Control;
        private object m_Intel_PCI_Express_Gen3_Slot_16_Control;
        #endregion

        #region CmdletOverrides
        /// <summary>
        /// Reports its results on each record rather than returning them: Status, ListMessage,
        /// ConrepName, Result and RecordException carry the outcome. Every early exit is a
        /// continue, so a rejected or failed record never stops the records after it.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            #region . HPBIOSRecords
            // A foreach with an explicit element type casts each HPBIOSRecord to
            // HPBIOSSSHConnectionRecord. Every record in the list must be of that type, because
            // the cast runs in the loop header, outside the try below.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                // The try covers the whole run for one record. An exception from the connection,
                // the XML load or a helper is attached to that record, and the loop goes on.
                try
                {
                    #region .
                    // Builds this record's maps from parameter names to RCU names, RCU values and
                    // conrep section names before any check runs. The section chosen for the
                    // generation setting depends on this record's processor manufacturer, so the
                    // maps are built per record.
                    this.InitInputMapping(oar);
                    // Each parameter passes through the base-class check in turn. Because ||
                    // short-circuits, the first false ends the chain and the record is skipped
                    // before anything is fetched from or written to the server. The generation
                    // parameter gets an empty int array; the 28 others each get the array 8, 9.
                    // This method adds no status or message on this path.
                    if (!CheckInputByServSpecific(oar, "PCI_Express_Generation_20_Support", new int[] { })
                        || !CheckInputByServSpecific(oar, "PCI_Express_64Bit_BAR_Support", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_System_Specific_Device_1_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_System_Specific_Device_2_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_System_Specific_Device_3_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_System_Specific_Device_4_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_System_Specific_Device_5_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_System_Specific_Device_6_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_System_Specific_Device_7_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_System_Specific_Device_8_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_1_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_2_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_3_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_4_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_5_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_6_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_7_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_8_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_9_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_10_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_11_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_12_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_13_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_14_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_15_Control", new int[] { 8, 9 })
                        || !CheckInputByServSpecific(oar, "Intel_PCI_Express_Gen3_Slot_16_Control", new int[] { 8, 9 })
                       )
                        continue;

                    // Collects the names of requested parameters whose conrep sections are
                    // missing, as a comma-terminated list such as "A,B,". CheckParasNodeExist
                    // fills it, and the error message below is built from it.
                    StringBuilder saveConrepFailurePara = new StringBuilder();

                    // The platform number drives the Gen3 gate in CheckParasRationality, which
                    // refuses anything below 8.
                    int serverPlatformNumber = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Upper-cased and trimmed once here, so the helpers' Contains("AMD") and
                    // Contains("INTEL") tests match " intel " and "Intel" alike, since both become
                    // "INTEL".
                    string serverProcessorManufacturer = oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();
                    // Normalised the same way and passed to each of the three helpers along with
                    // the platform number and processor.
                    string serverRomFamily = oar.Connection.ConnectionInfo.OriginatingFamily.ToUpper().Trim();
                    // Check Parameters
                    if (!CheckParasRationality(serverPlatformNumber, serverProcessorManufacturer, serverRomFamily, oar))
                    {
                        // When the rationality check refused a value, it has already put its own
                        // message in ListMessage. Here the record only gets a wildcard name that
                        // stands for the whole PCIe group.
                        oar.ConrepName.Add("Intel_PCI_Express_*");
                        oar.Status = SelviDortatus.Error;
                        // No fetch, save or load happens for this record.
                        continue;
                    }
                    // Get Conrep Data
                    List<string> result = new List<string>();
                    // Runs the get command for this record. The XML load that follows reads the
                    // file named by ConrepDataFile, so it must come after this call.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    XmlDocument conrepXml = new XmlDocument();
                    // The path returned by ConvertUNCPath is what XmlDocument.Load reads. A
                    // missing or malformed file throws, which reaches the catch below and sets
                    // RecordException.
                    conrepXml.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                    // Check Parameters node exist
                    if (!CheckParasNodeExist(saveConrepFailurePara, serverPlatformNumber, serverProcessorManufacturer, serverRomFamily, oar, conrepXml))
                    {
                        // An empty name is added where the other failure paths add a parameter
                        // name or a wildcard, so ConrepName gains one entry on this path as well.
                        oar.ConrepName.Add("");
                        oar.Status = SelviDortatus.Error;
                        // TrimEnd drops the trailing comma, so
                        // "Intel_PCI_Express_Gen3_Slot_1_Control,Intel_PCI_Express_Gen3_Slot_2_Control,"
                        // becomes
                        // "Intel_PCI_Express_Gen3_Slot_1_Control,Intel_PCI_Express_Gen3_Slot_2_Control"
                        // before it fills the MSG_PLATFORM_NOT_MEET_SET format.
                        oar.ListMessage.Add(
                            String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"),
                            saveConrepFailurePara.ToString().TrimEnd(new char[] { ',' })));
                        // Nothing is saved or loaded when any requested section is missing, even
                        // if the other requested sections exist.
                        continue;
                    }
                    // Save All
                    if (!SaveAll(serverPlatformNumber, serverProcessorManufacturer, serverRomFamily, oar, conrepXml, result))
                        oar.Status = SelviDortatus.Error;
                    // Load Conrep
                    if (oar.Status == SelviDortatus.OK)
                    {
                        // Reached only while Status is still OK. A failed SaveAll has just set
                        // Error, so the set command never runs after a partial save. This string
                        // receives the failure text through the ref argument below.
                        string loadConrepReturn = "";
                        // Runs the set command; CheckLoadConrepStatus then reads the outcome from
                        // ConrepOutputFile.
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                        //判断是否成功载入
                        if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref loadConrepReturn))
                        {
                            // A failed load marks the record and appends the text that
                            // CheckLoadConrepStatus wrote into loadConrepReturn.
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(loadConrepReturn);
                        }
                        else
                            continue;
                    }
                    #endregion

                }
                catch (Exception e)
                {
                    // The exception is kept on the record and not rethrown, so the remaining
                    // records are still processed; Status is not changed here.
                    oar.RecordException = e;
                }
            }
            #endregion
        }
        #region . InitInputMapping .
        /// <summary>
        /// Fills three per-record maps: parameter name to a list of RCU names, parameter name to a
        /// value translation table, and parameter name to the conrep section names that receive it.
        /// Only the generation parameter gets an RCU name and a value table; every other entry maps
        /// only to a section whose name equals the key.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // Parameter name in Cmdlet xml file.(PCI_Express_Generation_20_Support)
            oar.ParameterMapToRcuName.Add("PCI_Express_Generation_20_Support", new List<string> { "179" });
            // Starts an empty value table for the generation parameter. The five Add calls below
            // fill it with cmdlet-side spellings as keys and RCU spellings as values.
            oar.ParameterMapConrepValueToRcuValues.Add("PCI_Express_Generation_20_Support", new Dictionary<string, string> { });
            // Next: value in Cmdlet xml file,value RCU@Command(ini file)
            oar.ParameterMapConrepValueToRcuValues["PCI_Express_Generation_20_Support"].Add("Auto", "Auto");
            // Auto and Enabled keep the same text on both sides.
            oar.ParameterMapConrepValueToRcuValues["PCI_Express_Generation_20_Support"].Add("Enabled", "Enabled");
            // The key uses the hyphenated form Force_PCI-E_Generation_1, the same text that
            // parameterValidateValues maps the user's Force_PCIE_Generation_1 to. The value
            // replaces the underscores with spaces, giving "Force PCI-E Generation 1".
            oar.ParameterMapConrepValueToRcuValues["PCI_Express_Generation_20_Support"].Add("Force_PCI-E_Generation_1", "Force PCI-E Generation 1");
            oar.ParameterMapConrepValueToRcuValues["PCI_Express_Generation_20_Support"].Add("Force_PCI-E_Generation_2", "Force PCI-E Generation 2");
            oar.ParameterMapConrepValueToRcuValues["PCI_Express_Generation_20_Support"].Add("Force_PCI-E_Generation_3", "Force PCI-E Generation 3");
            // The section for the generation setting depends on the maker. A manufacturer string
            // that contains INTEL after upper-casing and trimming gets
            // Intel_PCI_Express_Generation_20_Support; any other string gets the AMD_ section.
            if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim().Contains("INTEL"))
            {
                oar.ParameterMapToConrepName.Add("PCI_Express_Generation_20_Support", new List<string> { "Intel_PCI_Express_Generation_20_Support" });
            }
            else
            {
                oar.ParameterMapToConrepName.Add("PCI_Express_Generation_20_Support", new List<string> { "AMD_PCI_Express_Generation_20_Support" });
            }

            // value in ConRep file conrep.dat
            oar.ParameterMapToConrepName.Add("PCI_Express_64Bit_BAR_Support", new List<string> { "PCI_Express_64Bit_BAR_Support" });

            // value in ConRep file conrep.dat
            oar.ParameterMapToConrepName.Add("PCI_Express_Power_Management_Options", new List<string> { "PCI_Express_Power_Management_Options" });

            // Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control", new List<string> { "Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control" });

            // Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control", new List<string> { "Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control" });

            // Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control", new List<string> { "Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control" });

            // Intel_PCI_Express_Gen3_System_Specific_Device_1_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_1_Control", new List<string> { "Intel_PCI_Express_Gen3_System_Specific_Device_1_Control" });

            // Intel_PCI_Express_Gen3_System_Specific_Device_2_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_2_Control", new List<string> { "Intel_PCI_Express_Gen3_System_Specific_Device_2_Control" });

            // Intel_PCI_Express_Gen3_System_Specific_Device_3_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_3_Control", new List<string> { "Intel_PCI_Express_Gen3_System_Specific_Device_3_Control" });

            // Intel_PCI_Express_Gen3_System_Specific_Device_4_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_4_Control", new List<string> { "Intel_PCI_Express_Gen3_System_Specific_Device_4_Control" });

            // Intel_PCI_Express_Gen3_System_Specific_Device_5_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_5_Control", new List<string> { "Intel_PCI_Express_Gen3_System_Specific_Device_5_Control" });

            // Intel_PCI_Express_Gen3_System_Specific_Device_6_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_6_Control", new List<string> { "Intel_PCI_Express_Gen3_System_Specific_Device_6_Control" });

            // Intel_PCI_Express_Gen3_System_Specific_Device_7_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_7_Control", new List<string> { "Intel_PCI_Express_Gen3_System_Specific_Device_7_Control" });

            // Intel_PCI_Express_Gen3_System_Specific_Device_8_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_8_Control", new List<string> { "Intel_PCI_Express_Gen3_System_Specific_Device_8_Control" });

            // Intel_PCI_Express_Gen3_Slot_1_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_1_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_1_Control" });

            // Intel_PCI_Express_Gen3_Slot_2_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_2_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_2_Control" });

            // Intel_PCI_Express_Gen3_Slot_3_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_3_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_3_Control" });

            // Intel_PCI_Express_Gen3_Slot_4_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_4_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_4_Control" });

            // Intel_PCI_Express_Gen3_Slot_5_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_5_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_5_Control" });

            // Intel_PCI_Express_Gen3_Slot_6_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_6_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_6_Control" });

            // Intel_PCI_Express_Gen3_Slot_7_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_7_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_7_Control" });

            // Intel_PCI_Express_Gen3_Slot_8_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_8_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_8_Control" });

            // Intel_PCI_Express_Gen3_Slot_9_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_9_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_9_Control" });

            // Intel_PCI_Express_Gen3_Slot_10_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_10_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_10_Control" });

            // Intel_PCI_Express_Gen3_Slot_11_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_11_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_11_Control" });

            // Intel_PCI_Express_Gen3_Slot_12_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_12_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_12_Control" });

            // Intel_PCI_Express_Gen3_Slot_13_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_13_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_13_Control" });

            // Intel_PCI_Express_Gen3_Slot_14_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_14_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_14_Control" });

            // Intel_PCI_Express_Gen3_Slot_15_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_15_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_15_Control" });

            // Intel_PCI_Express_Gen3_Slot_16_Control
            oar.ParameterMapToConrepName.Add("Intel_PCI_Express_Gen3_Slot_16_Control", new List<string> { "Intel_PCI_Express_Gen3_Slot_16_Control" });

        }
        #endregion
        #region . InitAllOtherParameters .
        /// <summary>
        /// Gives the base class the 29 parameter names this cmdlet owns, in position order. The
        /// lookups in InitAllOtherParameterProperties use exactly these strings, so a renamed
        /// parameter must change in both places.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string>{
                "PCI_Express_Generation_20_Support",
                "PCI_Express_64Bit_BAR_Support",
                "Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control",
                "Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control",
                "Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control",
                "Intel_PCI_Express_Gen3_System_Specific_Device_1_Control",
                "Intel_PCI_Express_Gen3_System_Specific_Device_2_Control",
                "Intel_PCI_Express_Gen3_System_Specific_Device_3_Control",
                "Intel_PCI_Express_Gen3_System_Specific_Device_4_Control",
                "Intel_PCI_Express_Gen3_System_Specific_Device_5_Control",
                "Intel_PCI_Express_Gen3_System_Specific_Device_6_Control",
                "Intel_PCI_Express_Gen3_System_Specific_Device_7_Control",
                "Intel_PCI_Express_Gen3_System_Specific_Device_8_Control",
                "Intel_PCI_Express_Gen3_Slot_1_Control",
                "Intel_PCI_Express_Gen3_Slot_2_Control",
                "Intel_PCI_Express_Gen3_Slot_3_Control",
                "Intel_PCI_Express_Gen3_Slot_4_Control",
                "Intel_PCI_Express_Gen3_Slot_5_Control",
                "Intel_PCI_Express_Gen3_Slot_6_Control",
                "Intel_PCI_Express_Gen3_Slot_7_Control",
                "Intel_PCI_Express_Gen3_Slot_8_Control",
                "Intel_PCI_Express_Gen3_Slot_9_Control",
                "Intel_PCI_Express_Gen3_Slot_10_Control",
                "Intel_PCI_Express_Gen3_Slot_11_Control",
                "Intel_PCI_Express_Gen3_Slot_12_Control",
                "Intel_PCI_Express_Gen3_Slot_13_Control",
                "Intel_PCI_Express_Gen3_Slot_14_Control",
                "Intel_PCI_Express_Gen3_Slot_15_Control",
                "Intel_PCI_Express_Gen3_Slot_16_Control",
            });
        }

        /// <summary>
        /// For each registered parameter, sets that input is optional and lists the values it
        /// accepts. Each block reads the ParameterDetail stored in m_InputData under the parameter
        /// name and then sets its fields.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail ParameterDetail = new ParameterDetail();
            #region PCI_Express_Generation_2_0_Support
            // The key must match a name registered in InitAllOtherParameters, because the lookup
            // uses it verbatim.
            ParameterDetail = (ParameterDetail)m_InputData["PCI_Express_Generation_20_Support"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            // A new InsertedStringDictionary replaces any accepted-values table already on the
            // entry, so only the pairs added below count.
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Auto", "Auto");
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            // The key is the ValidateSet spelling the user types, and the value is the hyphenated
            // spelling used as a key in InitInputMapping's RCU table. For example,
            // Force_PCIE_Generation_1 maps to Force_PCI-E_Generation_1, which maps in turn to
            // "Force PCI-E Generation 1".
            ParameterDetail.parameterValidateValues.Add("Force_PCIE_Generation_1", "Force_PCI-E_Generation_1");
            ParameterDetail.parameterValidateValues.Add("Force_PCIE_Generation_2", "Force_PCI-E_Generation_2");
            ParameterDetail.parameterValidateValues.Add("Force_PCIE_Generation_3", "Force_PCI-E_Generation_3");
            #endregion

            #region PCI_Express_64Bit_BAR_Support
            ParameterDetail = new ParameterDetail();
            // The BAR entry is keyed by the hyphen-free parameter name, not by the section name
            // PCI_Express_64-Bit_BAR_Support.
            ParameterDetail = (ParameterDetail)m_InputData["PCI_Express_64Bit_BAR_Support"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            // Enabled and Disabled map to themselves, and this same two-pair table is repeated for
            // every parameter below.
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control
            ParameterDetail = new ParameterDetail();
            // From here on the blocks are identical except for the key, so adding a Gen3 parameter
            // takes one more block like this plus entries in the other parameter lists.
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control
            ParameterDetail = new ParameterDetail();
            // Embedded NIC entries follow, with the same optional flag and the same two values.
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_System_Specific_Device_1_Control
            ParameterDetail = new ParameterDetail();
            // The eight system specific device blocks differ only in the digit inside the key.
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_System_Specific_Device_1_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_System_Specific_Device_2_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_System_Specific_Device_2_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_System_Specific_Device_3_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_System_Specific_Device_3_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_System_Specific_Device_4_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_System_Specific_Device_4_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_System_Specific_Device_5_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_System_Specific_Device_5_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_System_Specific_Device_6_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_System_Specific_Device_6_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_System_Specific_Device_7_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_System_Specific_Device_7_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_System_Specific_Device_8_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_System_Specific_Device_8_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_1_Control
            ParameterDetail = new ParameterDetail();
            // Sixteen slot blocks follow, keyed from Intel_PCI_Express_Gen3_Slot_1_Control to
            // Intel_PCI_Express_Gen3_Slot_16_Control, each with the same two accepted values.
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_1_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_2_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_2_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_3_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_3_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_4_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_4_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_5_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_5_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_6_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_6_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_7_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_7_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_8_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_8_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_9_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_9_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_10_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_10_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_11_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_11_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_12_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_12_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_13_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_13_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_14_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_14_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_15_Control
            ParameterDetail = new ParameterDetail();
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_15_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion

            #region Intel_PCI_Express_Gen3_Slot_16_Control
            ParameterDetail = new ParameterDetail();
            // Last entry. The keys here, in AddParameterList, in InitInputMapping, in the check
            // chain, in CheckParasNodeExist and in SaveAll all name the same 29 parameters.
            ParameterDetail = (ParameterDetail)m_InputData["Intel_PCI_Express_Gen3_Slot_16_Control"];
            ParameterDetail.parameterNeedInput = false; // if need input parameter, must set true
            ParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            ParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            ParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            #endregion
        }
        #endregion
        #endregion
        #region  . CheckParasRationality .
        /// <summary>
        /// Check Parameters whether valid for the server's processor and platform.
        /// If not valid, a notify message is added for PowerShell.(WRONG_VALUE_INPUT / PLATFORM_NOT_MEET_SET)
        /// </summary>
        /// <param name="platformNumber"></param>
        /// <param name="processor"></param>
        /// <param name="romfamily"></param>
        /// <param name="oar"></param>
        /// <returns></returns>
        private bool CheckParasRationality(int platformNumber, string processor, string romfamily, HPBIOSSSHConnectionRecord oar)
        {
            // Applies two rules in order: a per-maker ban on some generation values, then a
            // maker-and-platform gate for all 27 Gen3 controls. The first failure adds one message
            // and returns false, so each call produces at most one message. The processor string
            // arrives already upper-cased and trimmed from ProcessCommand, and the uppercase
            // Contains tests depend on that.
            try
            {
                #region . PCI_Express_Generation_20_Support
                // A null entry means the parameter was not supplied, and its rule is skipped.
                if (oar.Parameters["PCI_Express_Generation_20_Support"] != null)
                {
                    // An AMD processor string runs this block and, if it passes, still reaches the
                    // INTEL test below; a string containing both names faces both rules.
                    if (processor.Contains("AMD"))
                    {
                        // The stored value is upper-cased before the comparison, so "auto", "Auto"
                        // and "AUTO" are all refused. The second comparison matches the hyphenated
                        // form FORCE_PCI-E_GENERATION_3.
                        if (
                            oar.Parameters["PCI_Express_Generation_20_Support"].ToString().ToUpper().Equals("AUTO") ||
                            oar.Parameters["PCI_Express_Generation_20_Support"].ToString().ToUpper().Equals("FORCE_PCI-E_GENERATION_3")
                           )
                        {
                            // MSG_WRONG_VALUE_INPUT_1 is filled with the refused values, the
                            // parameter name and the maker, in that order.
                            oar.ListMessage.Add(
                                    String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"),
                                    "Auto, Force_PCIE_Generation_3", "PCI_Express_Generation_20_Support", "AMD")
                                );
                            // Returning here skips the Gen3 gate, so at most one message is added.
                            return false;
                        }
                    }
                    if (processor.Contains("INTEL"))
                    {
                        // On an Intel processor only Enabled is refused; Auto and the three Force
                        // values pass.
                        if (oar.Parameters["PCI_Express_Generation_20_Support"].ToString().ToUpper().Equals("ENABLED"))
                        {
                            oar.ListMessage.Add(
                                    String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"),
                                    "Enabled", "PCI_Express_Generation_20_Support", "Intel")
                                );
                            // Same early exit as the AMD branch.
                            return false;
                        }
                    }
                }
                #endregion
                #region . Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control
                // Supplying any one of the 27 Gen3 controls triggers the gate. The test is for
                // presence, not for the value given.
                if ((oar.Parameters["Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_1_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_2_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_3_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_4_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_5_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_6_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_7_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_8_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_1_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_2_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_3_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_4_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_5_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_6_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_7_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_8_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_9_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_10_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_11_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_12_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_13_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_14_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_15_Control"] != null) ||
                    (oar.Parameters["Intel_PCI_Express_Gen3_Slot_16_Control"] != null)
                    )
                {
                    // Refused unless the processor string contains INTEL and the platform number
                    // is 8 or more. For example, Intel on platform 7 fails, Intel on 8 passes, and
                    // AMD on 9 fails.
                    if (!processor.Contains("INTEL") || platformNumber < 8)
                    {
                        // One message covers the whole group through the Intel_PCI_Express_Gen3_*
                        // wildcard instead of naming the control that was supplied.
                        oar.ListMessage.Add(
                            String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"),
                            "Intel_PCI_Express_Gen3_*")
                        );
                        return false;
                    }
                }
                #endregion

                // The 64-bit BAR switch, and any supplied parameter that passed the rules above,
                // needs nothing more here.
                return true;
            }
            catch
            {
                // Any exception becomes a plain false with no message added. ProcessCommand
                // handles it the same way as a refused value: wildcard name and Error.
                return false;
            }
        }
        #endregion
        #region  . CheckParasNodeExist .
        /// <summary>
        /// Check Parameters exist in ConrepData.xml.
        /// Do this in order to be compatible with ROM versions where a section does not exist.
        /// </summary>
        /// <param name="platformNumber">int platformNumber</param>
        /// <param name="processor">string processor</param>
        /// <param name="romfamily">string romfamily</param>
        /// <param name="oar">HPBIOSSSHConnectionRecord oar</param>
        /// <param name="conrepXml">XmlDocument conrepXml</param>
        /// <returns>true or false</returns>
        private bool CheckParasNodeExist(StringBuilder _saveConrepFailurePara, int platformNumber, string processor, string romfamily, HPBIOSSSHConnectionRecord oar, XmlDocument conrepXml)
        {
            // Checks every supplied parameter against the fetched XML, not only the first one.
            // Each parameter whose section is absent appends its name and a comma to the shared
            // builder, and the method returns false if anything was appended. The builder belongs
            // to ProcessCommand, which reads it after this call to build the error message.
            try
            {
                // Only supplied parameters are looked up, so an unsupplied parameter cannot block
                // the set.
                if (oar.Parameters["PCI_Express_Generation_20_Support"] != null)
                {
                    //Conrep file without xpath(/Conrep/Section[@name='Intel_PCI_Express_Generation_20_Support'])
                    //returns no nodes.
                    if (processor.Contains("INTEL"))
                    {
                        // SelectNodes with this XPath returns the Section elements directly under
                        // the Conrep root whose name attribute equals the given text. A count of 0
                        // means the fetched data has no such section.
                        if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Generation_20_Support']").Count == 0)
                        {
                            // The cmdlet parameter name is appended, not the section name, so the
                            // report shows the same name whichever maker branch ran.
                            _saveConrepFailurePara.Append("PCI_Express_Generation_20_Support,");
                        }
                    }
                    else
                    {
                        // Any processor string without INTEL is checked against the AMD_ section,
                        // the same choice InitInputMapping makes.
                        if (conrepXml.SelectNodes("/Conrep/Section[@name='AMD_PCI_Express_Generation_20_Support']").Count == 0)
                        {
                            _saveConrepFailurePara.Append("PCI_Express_Generation_20_Support,");
                        }
                    }
                }
                if (oar.Parameters["PCI_Express_64Bit_BAR_Support"] != null)
                {
                    // The section name has a hyphen in 64-Bit that the parameter name lacks; the
                    // hyphen-free parameter name is what gets reported.
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='PCI_Express_64-Bit_BAR_Support']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("PCI_Express_64Bit_BAR_Support,");
                    }
                }
                // From here on, each Gen3 control is looked up under a section name identical to
                // its parameter name.
                if (oar.Parameters["Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control,");
                    }
                }
                // NIC 1 and NIC 2 follow, in that order.
                if (oar.Parameters["Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control,");
                    }
                }
                // System specific devices 1 to 8, in order.
                if (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_1_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_System_Specific_Device_1_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_System_Specific_Device_1_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_2_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_System_Specific_Device_2_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_System_Specific_Device_2_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_3_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_System_Specific_Device_3_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_System_Specific_Device_3_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_4_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_System_Specific_Device_4_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_System_Specific_Device_4_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_5_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_System_Specific_Device_5_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_System_Specific_Device_5_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_6_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_System_Specific_Device_6_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_System_Specific_Device_6_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_7_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_System_Specific_Device_7_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_System_Specific_Device_7_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_System_Specific_Device_8_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_System_Specific_Device_8_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_System_Specific_Device_8_Control,");
                    }
                }
                // Slots 1 to 16, in order. The appended list therefore follows parameter order,
                // for example
                // "Intel_PCI_Express_Gen3_Slot_2_Control,Intel_PCI_Express_Gen3_Slot_9_Control,".
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_1_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_1_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_1_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_2_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_2_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_2_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_3_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_3_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_3_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_4_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_4_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_4_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_5_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_5_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_5_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_6_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_6_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_6_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_7_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_7_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_7_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_8_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_8_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_8_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_9_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_9_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_9_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_10_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_10_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_10_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_11_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_11_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_11_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_12_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_12_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_12_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_13_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_13_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_13_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_14_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_14_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_14_Control,");
                    }
                }
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_15_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_15_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_15_Control,");
                    }
                }
                // Last lookup. A new parameter needs a block here too, or a ROM without its
                // section would only fail later, in the save or load step.
                if (oar.Parameters["Intel_PCI_Express_Gen3_Slot_16_Control"] != null)
                {
                    if (conrepXml.SelectNodes("/Conrep/Section[@name='Intel_PCI_Express_Gen3_Slot_16_Control']").Count == 0)
                    {
                        _saveConrepFailurePara.Append("Intel_PCI_Express_Gen3_Slot_16_Control,");
                    }
                }


                // ProcessCommand passes a new builder for each record, so only the appends made in
                // this call decide the result.
                if (_saveConrepFailurePara.ToString() != "")
                {
                    return false;
                }
                return true;
            }
            catch
            {
                // On an exception the method returns false with whatever names were appended
                // before it. ProcessCommand then reports that list, which may be empty.
                return false;
            }
        }
        #endregion
        #region . SaveAll .
        /// <summary>
        /// Save All Parameters
        /// </summary>
        /// <param name="platformNumber"></param>
        /// <param name="processor"></param>
        /// <param name="romfamily"></param>
        /// <param name="oar"></param>
        /// <param name="conrepXml"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool SaveAll(int platformNumber, string processor, string romfamily, HPBIOSSSHConnectionRecord oar, XmlDocument conrepXml, List<string> result)
        {
            // Saves the parameters in a fixed order and stops at the first SaveConrepValue failure
            // by returning false. Parameters after it are not saved, while the names and results
            // from earlier ones stay on the record. parameterName holds the key for the current
            // block and is reassigned at the start of each block.
            string parameterName = "";

            // An exception from any block also ends in false, leaving the same partial state.
            try
            {
                parameterName = "PCI_Express_Generation_20_Support";
                if (oar.Parameters[parameterName] != null)
                {
                    // The name is added to ConrepName before the save, so it stays listed even if
                    // that save fails.
                    oar.ConrepName.Add(parameterName);
                    // A processor string containing AMD writes the AMD_ section; every other
                    // string takes the Intel_ branch.
                    if (processor.Contains("AMD"))
                    {
                        // String.Format builds the section name, here
                        // AMD_PCI_Express_Generation_20_Support. SaveConrepValue receives the
                        // record, the shared result list by ref, the parameter key, that section
                        // name and the bound value as text.
                        if (this.SaveConrepValue(oar, ref result, parameterName, String.Format("AMD_{0}", parameterName), oar.Parameters[parameterName].ToString()))
                        {
                            // Result is reassigned after each successful save. Because result is
                            // passed by ref, this picks up the list even if SaveConrepValue
                            // replaced it.
                            oar.Result = result;
                        }
                        else
                        {
                            // Returning here skips every later parameter.
                            return false;
                        }
                    }
                    else
                    {
                        // Builds Intel_PCI_Express_Generation_20_Support as the section name.
                        if (this.SaveConrepValue(oar, ref result, parameterName, String.Format("Intel_{0}", parameterName), oar.Parameters[parameterName].ToString()))
                        {
                            oar.Result = result;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                // This block holds the hyphenated section name and derives the parameter key from
                // it.
                parameterName = "PCI_Express_64-Bit_BAR_Support";
                // Replace("-", "") turns PCI_Express_64-Bit_BAR_Support into
                // PCI_Express_64Bit_BAR_Support, the key used in Parameters and in ConrepName.
                if (oar.Parameters[parameterName.Replace("-", "")] != null)
                {
                    oar.ConrepName.Add(parameterName.Replace("-", ""));
                    // The hyphen-free key is passed as the parameter name and the hyphenated text
                    // as the section name.
                    if (this.SaveConrepValue(oar, ref result, parameterName.Replace("-", ""), parameterName, oar.Parameters[parameterName.Replace("-", "")].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                // From here on the parameter key and the section name are the same string, so it
                // is passed twice.
                parameterName = "Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                // NIC 1 and NIC 2 use the same pattern.
                parameterName = "Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                // System specific devices 1 to 8 follow, each stopping the method on a failed
                // save.
                parameterName = "Intel_PCI_Express_Gen3_System_Specific_Device_1_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_System_Specific_Device_2_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_System_Specific_Device_3_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_System_Specific_Device_4_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_System_Specific_Device_5_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_System_Specific_Device_6_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_System_Specific_Device_7_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_System_Specific_Device_8_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                // Slots 1 to 16 follow, with the same pattern.
                parameterName = "Intel_PCI_Express_Gen3_Slot_1_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_2_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_3_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_4_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_5_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_6_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_7_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_8_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_9_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_10_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_11_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_12_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_13_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_14_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                parameterName = "Intel_PCI_Express_Gen3_Slot_15_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                // Last block. A parameter added to the class also needs its own block here, or its
                // value is never saved.
                parameterName = "Intel_PCI_Express_Gen3_Slot_16_Control";
                if (oar.Parameters[parameterName] != null)
                {
                    oar.ConrepName.Add(parameterName);
                    if (this.SaveConrepValue(oar, ref result, parameterName, parameterName, oar.Parameters[parameterName].ToString()))
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        return false;
                    }
                }

                // Reached when every supplied parameter was saved, or when none was supplied; in
                // that case nothing was added to ConrepName or Result.
                return true;
            }
            catch
            {
                // Exceptions become false with no message; ProcessCommand then sets Error and
                // skips the load.
                return false;
            }
        }
        #endregion
    }
}
