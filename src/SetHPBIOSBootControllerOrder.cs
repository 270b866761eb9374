/*
 * Reorders the boot controllers in the Controller_Order section of the conrep data file for each
 * connection record. ProcessCommand runs the get command and loads the data file. It reads the
 * section's children into four parallel lists (ID, slot, bus/device path and option ROM policy),
 * sorting them by a substring of each child's name. CheckBootControllerOrderInput checks the
 * user's order against the number of IDs read, and the order is used to rebuild the lists in the
 * new sequence. The lists are then written back over the section's children in groups of four. The
 * file is saved, the set command pushes it, and the conrep output file is checked for a load
 * error, with any exception stored on the record.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Xml;

namespace SelviDor
{
    /// <summary>
    /// <para type="synopsis">Replaces the boot order for compatible devices. e.g.: SelviDor\SetHPBIOSBootControllerOrder "172.16.47.16" "Administrator" "admin" 1,2,5</para>
    /// <para type="description">Replaces the boot order for compatible devices.</para> 
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSBootControllerOrder")]
    public class SetHPBIOSBootControllerOrder : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing field for BootControllerOrder. ProcessCommand reads the order from the record's
        /// Parameters entry under the same key, not from this field.
        /// </summary>
        private object m_BootControllerOrder;

        /// <summary>
        /// <para type="description">Replaces the boot order for compatible devices. e.g.:x,x,x</para> 
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object BootControllerOrder
        {
            get { return m_BootControllerOrder; }
            set { m_BootControllerOrder = value; }
        }

        /// <summary>
        /// Marks the cmdlet as a set operation for the shared base class.
        /// </summary>
        public SetHPBIOSBootControllerOrder()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// Each record is handled on its own, so a failure in one record is kept on that record and
        /// the loop moves on to the next.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // Updated stays true only while the Controller_Order section is found and parsed
            // without error, and it gates the whole write path below.
            bool Updated;
            List<string> Resultss;
            List<string> List_EmbeddedControllerID;
            List<string> List_Slot;
            List<string> List_StructuredPath;
            List<string> List_OptionROMPolicy;
            List<string> List_Final_EmbeddedControllerID;
            List<string> List_Final_Slot;
            List<string> List_Final_StructuredPath;
            List<string> List_Final_OptionROMPolicy;
            XmlNodeList XmlNodeList1;
            XmlDocument doc;
            XmlDocument doc1;
            XmlNodeList XmlNodeList;
            string ErrorMSg;
            foreach (HPBIOSSSHConnectionRecord sshConnectionRecord in HPBIOSRecords)
            {
                try
                {
                    Updated = true;
                    Resultss = new List<string>();
                    // The four lists are parallel: index j in each holds one field of the j-th
                    // controller, in file order.
                    List_EmbeddedControllerID = new List<string>();
                    List_Slot = new List<string>();
                    List_StructuredPath = new List<string>();
                    List_OptionROMPolicy = new List<string>();
                    // The Final lists hold the same fields, rearranged into the order the user
                    // gave.
                    List_Final_EmbeddedControllerID = new List<string>();
                    List_Final_Slot = new List<string>();
                    List_Final_StructuredPath = new List<string>();
                    List_Final_OptionROMPolicy = new List<string>();

                    // The data file is loaded only after this call, so the parse below sees the
                    // file as it stands once the get command has run.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(sshConnectionRecord);

                    try
                    {
                        // The section name is added to the record before parsing, so it is present
                        // even when the section turns out to be missing.
                        sshConnectionRecord.ConrepName.Add("Controller_Order");
                        doc = new XmlDocument();
                        doc.Load(HPBIOSUtil.ConvertUNCPath(sshConnectionRecord.Connection.ConnectionInfo.ConrepDataFile));
                        // An empty match sets Updated to false, which leads to the
                        // MSG_PLATFORM_NOT_MEET_SET error further down.
                        XmlNodeList1 = doc.SelectNodes("/Conrep/Section[@name='Controller_Order']");
                        if (XmlNodeList1.Count == 0)
                        {
                            Updated = false;
                        }
                        else
                        {
                            foreach (var node in XmlNodeList1)
                            {
                                if (((XmlNode)(node)).HasChildNodes)
                                {
                                    for (int i = 0; i < ((XmlNode)(node)).ChildNodes.Count; i++)
                                    {
                                        // Children are sorted by a lower-cased substring of their
                                        // name, and a child that matches no key is ignored. The
                                        // lists line up only when every controller has exactly one
                                        // child of each kind.
                                        if (((XmlNode)(node)).ChildNodes[i].Name.ToLower().Contains("id"))
                                            List_EmbeddedControllerID.Add(((XmlNode)(node)).ChildNodes[i].InnerText);
                                        if (((XmlNode)(node)).ChildNodes[i].Name.ToLower().Contains("slot"))
                                            List_Slot.Add(((XmlNode)(node)).ChildNodes[i].InnerText);
                                        if (((XmlNode)(node)).ChildNodes[i].Name.ToLower().Contains("busdev"))
                                            List_StructuredPath.Add(((XmlNode)(node)).ChildNodes[i].InnerText);
                                        if (((XmlNode)(node)).ChildNodes[i].Name.ToLower().Contains("rest"))
                                            List_OptionROMPolicy.Add(((XmlNode)(node)).ChildNodes[i].InnerText);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any load or parse failure is handled like a missing section instead of
                        // being rethrown.
                        Updated = false;
                    }

                    if (Updated)
                    {
                        // When no order is given, nothing is written and the record's status is
                        // left as it was.
                        if (sshConnectionRecord.Parameters["BootControllerOrder"] != null)
                        {
                            // The input must be a permutation of 1..N, where N is the number of
                            // IDs read. Anything else skips the write and gives the record the
                            // wrong-order message.
                            if (CheckBootControllerOrderInput(sshConnectionRecord.Parameters["BootControllerOrder"].ToString(), List_EmbeddedControllerID.Count))
                            {
                                // This uses the same separators and options as the validator, so
                                // these tokens are the ones it accepted.
                                string[] order = sshConnectionRecord.Parameters["BootControllerOrder"].ToString().Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries);
                                for (int i = 0; i < order.Length; i++)
                                {
                                    order[i] = order[i].Replace("\"", "");
                                    // Token k picks the controller at index k-1. For example, with
                                    // IDs A, B, C and input "3,1,2", token 3 picks C, then 1 picks
                                    // A and 2 picks B, so the Final lists read C, A, B.
                                    for (int j = 0; j < List_EmbeddedControllerID.Count; j++)
                                    {
                                        if (order[i].Equals((j + 1).ToString()))
                                        {
                                            List_Final_EmbeddedControllerID.Add(List_EmbeddedControllerID[j]);
                                            // The other lists are indexed by the same j. If one of
                                            // them is shorter than the ID list, this throws, and
                                            // the outer catch stores the exception on the record.
                                            List_Final_Slot.Add(List_Slot[j]);
                                            List_Final_StructuredPath.Add(List_StructuredPath[j]);
                                            List_Final_OptionROMPolicy.Add(List_OptionROMPolicy[j]);
                                        }
                                    }
                                }

                                // The file is loaded again into a separate document, which is the
                                // one that gets edited and saved.
                                doc1 = new XmlDocument();
                                doc1.Load(HPBIOSUtil.ConvertUNCPath(sshConnectionRecord.Connection.ConnectionInfo.ConrepDataFile));
                                XmlNodeList = doc1.SelectNodes("/Conrep/Section[@name='Controller_Order']");
                                foreach (var node in XmlNodeList)
                                {
                                    int m = 0;
                                    // The section's XML is added once before the edit and once
                                    // after it, so Result holds a before/after pair for each
                                    // matching section.
                                    Resultss.Add(((XmlNode)(node)).OuterXml);
                                    if (((XmlNode)(node)).HasChildNodes)
                                    {
                                        // Children are rewritten in groups of four, in the fixed
                                        // order id, slot, busdev, rest, and m counts groups to
                                        // index the Final lists. In the example above, group 0
                                        // gets C's fields and group 1 gets A's. A child whose name
                                        // does not match its position keeps its text. A partial
                                        // trailing group throws, and the outer catch stores the
                                        // exception.
                                        for (int n = 0; n < ((XmlNode)(node)).ChildNodes.Count; n = n + 4)
                                        {
                                            if (((XmlNode)(node)).ChildNodes[n].Name.ToLower().Contains("id"))
                                                ((XmlNode)(node)).ChildNodes[n].InnerText = List_Final_EmbeddedControllerID[m];
                                            if (((XmlNode)(node)).ChildNodes[(n + 1)].Name.ToLower().Contains("slot"))
                                                ((XmlNode)(node)).ChildNodes[(n + 1)].InnerText = List_Final_Slot[m];
                                            if (((XmlNode)(node)).ChildNodes[(n + 2)].Name.ToLower().Contains("busdev"))
                                                ((XmlNode)(node)).ChildNodes[(n + 2)].InnerText = List_Final_StructuredPath[m];
                                            if (((XmlNode)(node)).ChildNodes[(n + 3)].Name.ToLower().Contains("rest"))
                                                ((XmlNode)(node)).ChildNodes[(n + 3)].InnerText = List_Final_OptionROMPolicy[m];
                                            m++;
                                        }
                                    }

                                    // The save runs inside the loop, once per matching section,
                                    // and has to come before the set command that pushes the file.
                                    doc1.Save(HPBIOSUtil.ConvertUNCPath(sshConnectionRecord.Connection.ConnectionInfo.ConrepDataFile));

                                    Resultss.Add(((XmlNode)(node)).OuterXml);

                                    sshConnectionRecord.Result = Resultss;
                                }
                                // ErrorMSg is passed by reference to CheckLoadConrepStatus, which
                                // can supply the load error text.
                                ErrorMSg = "";
                                HPBIOSNet.GetInstance().ExecuteSetCommand(sshConnectionRecord);
                                // The empty branch means a successful load needs no further
                                // action; only a failed load changes the record.
                                if (CheckLoadConrepStatus(sshConnectionRecord.Connection.ConnectionInfo.ConrepOutputFile, ref ErrorMSg))
                                {
                                }
                                else
                                {
                                    sshConnectionRecord.Status = SelviDortatus.Error;
                                    // A message already on the record takes the place of the load
                                    // error text.
                                    if (sshConnectionRecord.ListMessage.Count == 0)
                                    {
                                        sshConnectionRecord.ListMessage.Add(ErrorMSg);
                                    }
                                }
                            }
                            else
                            {
                                // An invalid order skips both the edit and the push.
                                sshConnectionRecord.Status = SelviDortatus.Error;
                                sshConnectionRecord.ListMessage.Add(string.Format("Wrong order number or duplicated orders input."));
                            }
                        }
                    }
                    else
                    {
                        // Reached when the section was missing or the data file could not be
                        // parsed.
                        sshConnectionRecord.Status = SelviDortatus.Error;
                        sshConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "BootControllerOrder"));
                    }
                }
                catch (System.Exception exc)
                {
                    // Exceptions from the commands, file access or list indexing are kept on the
                    // record, so the remaining records still run.
                    sshConnectionRecord.RecordException = exc;
                }
            }
        }

        protected override void InitAllOtherParameters()
        {
            // Declares the one extra parameter this cmdlet takes, under the key used throughout
            // ProcessCommand.
            AddParameterList(new List<string>() { "BootControllerOrder" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail TempPara;
            // Looks up the entry registered under the same key in InitAllOtherParameters and marks
            // it as needing a value.
            TempPara = (ParameterDetail)m_InputData["BootControllerOrder"];
            TempPara.parameterNeedInput = true;
        }

        /// <summary>
        /// Check input boot controller order contain number but no letters and if quantity of it meet request quantity 
        /// </summary>
        /// <param name="bcOrder">Boot controller order input</param>
        /// <param name="orderNum">Request order quantity</param>
        /// <returns></returns>
        protected bool CheckBootControllerOrderInput(string bcOrder, int orderNum)
        {
            // Accepts only a permutation of 1..orderNum. With orderNum 3, "2,3,1" and "2 3 1"
            // pass. "1,1,2" fails as a duplicate, "1,4,2" fails because 4 > 3, and "1,2" fails on
            // the count. "a,b,c" fails because Convert.ToInt32 throws and the catch returns false.
            try
            {
                // Commas and spaces both separate tokens and empty tokens are dropped, so "1,
                // 2,,3" yields three tokens.
                string[] order = bcOrder.Split(new string[] { ",", " " }, System.StringSplitOptions.RemoveEmptyEntries);
                if (order.Length == orderNum)
                {
                    if (orderNum > 1)
                    {
                        for (int j = 0; j < order.Length; j++)
                        {
                            order[j] = order[j].Replace("\"", "");
                            // The range test uses the token count, which equals orderNum at this
                            // point. The zero test is a string match on the token after quotes are
                            // removed.
                            if (Convert.ToInt32(order[j]) > order.Length || order[j].Equals("0"))
                            {
                                return false;


                            }
                            // Later tokens have their quotes removed here, before the comparison,
                            // and duplicates are found by plain string equality.
                            for (int k = j + 1; k < order.Length; k++)
                            {
                                order[k] = order[k].Replace("\"", "");
                                if (order[j] == order[k])
                                {
                                    return false;
                                }

                            }
                        }
                    }
                    else
                    {
                        // With one expected entry, only "1" passes once quotes are removed. When
                        // orderNum and the token count are both 0, this branch reads order[0],
                        // which throws, and the catch returns false.
                        if (!(order[0].Replace("\"", "").Equals("1")))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
