/*
 * Lists the PCI controllers in boot order for each connection record. It reads the
 * Controller_Order section of the conrep XML and gathers the id, slot and busdev texts of every
 * child element. Those lists go to GetPciName, which matches them against the PCI info file to get
 * device names. Each controller becomes an object with an Index and a DeviceName, stored in
 * ConrepDatList, and the section XML becomes Result. A missing section or unreadable file sets the
 * platform-not-met error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Management.Automation;
using System.Xml;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSBootControllerOrder")]
    public class GetHPBIOSBootControllerOrder : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSBootControllerOrder()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord connRecord in HPBIOSRecords)
            {
                try
                {
                    // Cleared when the section is absent or the XML cannot be read. It decides
                    // between name lookup and the error branch.
                    bool pciFlag = true;
                    List<string> finalResult = new List<string>();
                    List<string> pciNameResult = new List<string>();
                    // These three lists are read by the same index, so the nth id, slot and busdev
                    // entries are taken to describe the same controller.
                    List<string> pciIDList = new List<string>();
                    List<string> slotNumList = new List<string>();
                    List<string> busNumList = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(HPBIOSUtil.ConvertUNCPath(connRecord.Connection.ConnectionInfo.ConrepDataFile));
                        // Selects every Section element named Controller_Order directly under the
                        // Conrep root. An empty result means the platform has no such section.
                        XmlNodeList xnList = xmlDoc.SelectNodes("/Conrep/Section[@name='Controller_Order']");
                        if (xnList.Count == 0)
                        {
                            pciFlag = false;
                        }
                        else
                        {
                            foreach (XmlNode xn in xnList)
                            {
                                if (xn.HasChildNodes)
                                {
                                    for (int i = 0; i < xn.ChildNodes.Count; i++)
                                    {
                                        // Child element names are matched by case-insensitive
                                        // substring, so one child whose name contains more than
                                        // one key would feed more than one list.
                                        if (xn.ChildNodes[i].Name.ToLower().Contains("id"))
                                        {
                                            pciIDList.Add(xn.ChildNodes[i].InnerText);
                                        }
                                        if (xn.ChildNodes[i].Name.ToLower().Contains("slot"))
                                        {
                                            slotNumList.Add(xn.ChildNodes[i].InnerText);
                                        }
                                        if (xn.ChildNodes[i].Name.ToLower().Contains("busdev"))
                                        {
                                            busNumList.Add(xn.ChildNodes[i].InnerText);
                                        }
                                    }
                                }
                                // The whole section, including its own tag, is kept as raw XML for
                                // Result.
                                finalResult.Add(xn.OuterXml);
                            }
                        }
                    }
                    catch
                    {
                        // Any failure while loading or querying the file is treated the same as a
                        // missing section.
                        pciFlag = false;
                    }

                    if (pciFlag)
                    {
                        pciNameResult = GetPciName(connRecord.Connection.ConnectionInfo.TargetPCIInfoFile, pciIDList, slotNumList, busNumList);                   
                    }
                    else
                    {
                        connRecord.Status = SelviDortatus.Error;
                        connRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                    }

                    // With the section present, this block runs only if nothing earlier has set
                    // the status to something other than OK.
                    if (connRecord.Status == SelviDortatus.OK)
                    {
                        List<PSObject> boardList = new List<PSObject>();
                        // The loop is driven by the number of names returned, and slotNumList is
                        // indexed with the same i. GetPciName pads its result on failure to keep
                        // this pairing.
                        for (int i = 0; i < pciNameResult.Count; i++)
                        {
                            String bordLabel = null;
                            PSObject board = new PSObject();
                            // Only the exact text "00" is treated as embedded. Any other slot text
                            // is read as hexadecimal, so "0A" becomes "PCI Slot 10".
                            if (slotNumList[i].Equals("00"))
                            {
                                bordLabel = "PCI Embedded";
                            }
                            else
                            {
                                int slotNum = Int32.Parse(slotNumList[i], System.Globalization.NumberStyles.HexNumber);
                                bordLabel = string.Format("PCI Slot {0}", slotNum);
                            }
                            board.Members.Add(new PSNoteProperty("Index", i + 1));
                            // Example: the first controller in slot "0A" named "Ethernet Adapter"
                            // gives "Ctlr:1  PCI Slot 10  Ethernet Adapter", with two spaces
                            // between the parts.
                            board.Members.Add(new PSNoteProperty("DeviceName", string.Format("Ctlr:{0}  {1}  {2}", i + 1, bordLabel, pciNameResult[i])));
                            boardList.Add(board);
                        }
                        if (boardList.Count > 0)
                        {
                            // The entry is added only when at least one controller was listed, so
                            // an empty order leaves ConrepDatList without this key.
                            connRecord.ConrepDatList.Add("BootControllerOrder", boardList);
                        }
                    }
                    // Result gets the section XML even when the status is Error, because it is set
                    // outside the status check.
                    connRecord.Result = finalResult;
                }
                catch (Exception e)
                {
                    connRecord.RecordException = e;
                }
            }
        }

        /// <summary>
        /// Resolves one display name per controller by searching the PCI info file text. It finds
        /// the subsystem vendor ID, then the following registry key whose last "&amp;" segment
        /// starts with the bus number, then checks device, slot and bus within the next 8 lines.
        /// Unresolved controllers get "UnknownPCI". On any exception, "UnknownPCI" entries are
        /// appended until the list has one entry per controller ID.
        /// </summary>
        protected List<string> GetPciName(string pciFilePath, List<string> pciidList, List<string> slotNumList, List<string> busNumList)
        {
            int slot = 0;
            int device = 0;
            int bus = 0;
            int sSlot = 0;
            int sDevice = 0;
            int sBus = 0;
            int locationID = 0;
            string idStartLocation = null;
            string locationInfo = null;
            string devDesc = null;
            string uiNumber = null;
            string keyPath = null;
            string subVenID = null;

            List<string> pciNameList = new List<string>();

            try
            {
                // The whole PCI info file is read into memory once and scanned again from the top
                // for each controller.
                string[] pciFileContent = File.ReadAllLines(pciFilePath);
                for (int j = 0; j < pciidList.Count; j++)
                {
                    subVenID = null;
                    // Split() with no arguments splits on whitespace, so "A1 B2 C3 D4" gives four
                    // parts.
                    string[] ids = pciidList[j].Split();
                    string[] buses = busNumList[j].Split();
                    if (ids.Length == 4)
                    {
                        // With four parts, the last pair is moved in front: "A1 B2 C3 D4" becomes
                        // "C3D4A1B2", the form searched for in the file.
                        subVenID = string.Format("{0}{1}{2}{3}", ids[2], ids[3], ids[0], ids[1]);
                    }
                    else
                    {
                        foreach (string id in ids)
                        {
                            // The format string is "{0}" followed by the part, so each part is
                            // appended after the text built so far. A null start formats as empty,
                            // so "A1 B2" becomes "A1B2".
                            subVenID = string.Format("{0}" + id, subVenID);
                        }
                    }

                    // Slot, device and bus from the XML are read as hexadecimal, and the values
                    // read from the file below are compared against them.
                    sSlot = int.Parse(slotNumList[j], System.Globalization.NumberStyles.HexNumber);

                    if (buses.Length == 2)
                    {
                        sDevice = int.Parse(buses[0], System.Globalization.NumberStyles.HexNumber);
                        sBus = int.Parse(buses[1], System.Globalization.NumberStyles.HexNumber);
                        // The bus text, trimmed, is kept as a string and later compared with the
                        // first two characters of a registry key's last segment.
                        idStartLocation = buses[1].Trim();
                    }

                    for (int i = 0; i < pciFileContent.Length; i++)
                    {
                        if (subVenID != null)
                        {
                            // The file line must contain the upper-case form of the ID, so a
                            // lower-case ID in the file would not match.
                            if (pciFileContent[i].Contains(subVenID.ToUpper()))
                            {
                                for (int m = i + 1; m < pciFileContent.Length; m++)
                                {
                                    if (pciFileContent[m].ToUpper().StartsWith("[HKEY_LOCAL_MACHINE"))
                                    {
                                        // For a key ending in "&0&1A]", the last "&" segment is
                                        // "1A]". Removing the bracket leaves "1A", whose first two
                                        // characters must equal the bus text.
                                        string[] filePath = pciFileContent[m].Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                                        string pciLabel = filePath[filePath.Length - 1].Replace("]", "");
                                        if (pciLabel.Length >= 2 && idStartLocation.ToUpper().Equals(pciLabel.Substring(0, 2).ToUpper()))
                                        {
                                            locationID = m;
                                            break;
                                        }
                                    }
                                }

                                // The 8-line window starting at the matched key must fit inside
                                // the file. If it does not, the search moves on to the next line.
                                if (locationID + 8 >= pciFileContent.Length)
                                    continue;

                                // The window starts at the key line itself, so keyPath is at least
                                // that key. A later key line inside the window replaces it.
                                for (int m = locationID; m < locationID + 8; m++)
                                {
                                    if (pciFileContent[m].ToLower().StartsWith("\"locationinformation"))
                                    {
                                        locationInfo = pciFileContent[m];
                                    }

                                    if (pciFileContent[m].ToLower().StartsWith("\"devicedesc"))
                                    {
                                        devDesc = pciFileContent[m];
                                    }
                                    if (pciFileContent[m].ToLower().StartsWith("\"uinumber"))
                                    {
                                        uiNumber = pciFileContent[m];
                                    }
                                    if (pciFileContent[m].ToUpper().StartsWith("[HKEY_LOCAL_MACHINE"))
                                    {
                                        keyPath = pciFileContent[m];
                                    }
                                }

                                if (locationInfo != null)
                                {
                                    String[] info = locationInfo.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                                    // The last ";" segment is split on commas. With exactly three
                                    // parts, the first is read as a decimal number after "(" is
                                    // removed: "(3,0,0)" gives device 3.
                                    String[] bdf = info[info.Length - 1].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                                    if (bdf.Length == 3)
                                    {
                                        device = Convert.ToInt32(bdf[0].Replace("(", ""));
                                    }
                                    locationInfo = null;
                                }
                                if (uiNumber != null)
                                {
                                    string[] buff = uiNumber.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                    // In a .reg dword line such as "\"UINumber\"=dword:0000000a",
                                    // the text after the last colon is read as hexadecimal, giving
                                    // slot 10.
                                    slot = int.Parse(buff[buff.Length - 1], System.Globalization.NumberStyles.HexNumber);
                                    uiNumber = null;
                                }
                                else
                                {
                                    slot = 0;
                                }
                                if (keyPath != null)
                                {
                                    String[] pciPath = keyPath.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                                    String pciLabel = pciPath[pciPath.Length - 1].Replace("]", "");
                                    if (pciLabel.Length >= 2)
                                    {
                                        // The bus is the first two characters of the key's last
                                        // segment read as hexadecimal, so "1A" gives 26.
                                        bus = int.Parse(pciLabel.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                                    }
                                    keyPath = null;
                                }
                                else
                                {
                                    bus = 0;
                                }

                                // Device, slot and bus must all equal the values from the XML, and
                                // a description must be present. Otherwise the search continues at
                                // the next line of the file.
                                if (sDevice != device || sSlot != slot || sBus != bus || devDesc == null)
                                    continue;

                                string[] dDescs = devDesc.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                                // The text after the last ";" loses its final character, which is
                                // the closing quote: "@net.inf,%desc%;Ethernet Adapter\"" gives
                                // "Ethernet Adapter".
                                pciNameList.Add(dDescs[dDescs.Length - 1].Substring(0, dDescs[dDescs.Length - 1].Length - 1));
                                devDesc = null;
                                break;
                            }

                            // The placeholder is added only when the scan reaches the last line of
                            // the file without a match, so each controller adds at most one entry.
                            if (i == pciFileContent.Length - 1)
                            {
                                pciNameList.Add("UnknownPCI");
                            }
                        }
                    }

                }
                return pciNameList;
            }
            catch
            {
                // Controllers not yet resolved are listed as unknown so that the list keeps one
                // entry per controller; the caller indexes slotNumList by this list's length.
                while (pciNameList.Count < pciidList.Count)
                {
                    pciNameList.Add("UnknownPCI");
                }
                return pciNameList;
            }
        }
    }
}
