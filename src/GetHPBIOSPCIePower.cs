/*
 * Get cmdlet that collects PCIe-related settings per record into ConrepDat and ConrepDatList
 * rather than the name and value lists. After ExecuteGetCommand, every record gets
 * PCI_Express_64-Bit_BAR_Support. Non-INTEL records add the AMD generation 2.0 support value,
 * while INTEL records add the Intel one and then scan the data file's XML for further
 * Intel_PCI_Express sections. Each such section becomes a PSObject with one note property, and the
 * set is stored under PCIeGen3Control when at least one was found. Result always receives the
 * gathered lines, and exceptions are stored on the record.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace SelviDor
{
    /// <summary>
    /// Get-HPBIOSPCIePower cmdlet
    /// </summary>
    [Cmdlet("Get", "HPBIOSPCIePower")]
    public class GetHPBIOSPCIePower : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSPCIePower
        /// </summary>
        public GetHPBIOSPCIePower()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        /// <summary>
        /// Process command
        /// </summary>
        /// <param name="HPBIOSRecords">Cmdlet environment</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            bool isIntel;
            List<string> records;
            XmlDocument xmldoc;
            XmlNodeList list;
            List<PSObject> psOnjectList;
            PSObject psObject;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                // Reset per record so a previous INTEL record does not carry over.
                isIntel = false;
                try
                {
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {
                        isIntel = true;
                    }
                    records = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);


                    //Common
                    oar.ConrepDat.Add("PCI_Express_64-Bit_BAR_Support",this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, "PCI_Express_64-Bit_BAR_Support"));


                    //PCIeGen2option
                    if (!isIntel)
                    {
                        // Added under the raw setting name; nothing in this cmdlet renames
                        // ConrepDat keys.
                        oar.ConrepDat.Add("AMD_PCI_Express_Generation_20_Support", this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, "AMD_PCI_Express_Generation_20_Support"));
                    }

                    //PCIeGen3Control
                    if (isIntel)
                    {
                        oar.ConrepDat.Add("Intel_PCI_Express_Generation_20_Support", this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, "Intel_PCI_Express_Generation_20_Support"));
                        xmldoc = new XmlDocument();
                        // The path goes through ConvertUNCPath before loading, the same way the
                        // memory power support check loads its file.
                        xmldoc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                        // contains() matches every Section whose name attribute includes
                        // Intel_PCI_Express anywhere, in document order. This includes the
                        // generation 2.0 section already read above.
                        list = xmldoc.SelectNodes("/Conrep/Section[contains(@name,'Intel_PCI_Express')]");
                        psOnjectList = new List<PSObject>();
                        foreach (XmlNode node in list)
                        {
                            foreach (XmlAttribute att in node.Attributes)
                            {
                                // Only the name attribute is used, and the inner break stops
                                // scanning attributes once it is found.
                                if (att.Name.ToUpper().Trim() == "NAME")
                                {
                                    // The generation 2.0 section is skipped because it already
                                    // went into ConrepDat. This break leaves only the attribute
                                    // loop, so later sections are still processed.
                                    if (att.Value.ToUpper().Trim() == "INTEL_PCI_EXPRESS_GENERATION_20_SUPPORT")
                                    {
                                        break;
                                    }
                                    psObject = new PSObject();
                                    // The property name is the section name, and its value is the
                                    // section text with underscores removed, so text A_B becomes
                                    // AB.
                                    psObject.Members.Add(new PSNoteProperty(att.Value, node.InnerText.Replace("_", "")));
                                    // The section's full XML is added to records, so it also
                                    // appears in Result.
                                    records.Add(node.OuterXml);
                                    psOnjectList.Add(psObject);
                                    break;
                                }
                            }
                        }
                        // When no section matches, no PCIeGen3Control entry is added at all.
                        if (psOnjectList.Count > 0)
                        {
                            oar.ConrepDatList.Add("PCIeGen3Control", psOnjectList);
                        }
                    }

                    oar.Result = records;
                }
                catch (Exception e)
                {
                    oar.RecordException = e;
                }
            }
        }
    }
}
