/*
 * Defines a PowerShell cmdlet that reorders a server's boot devices. For each record it reads the
 * current IPL_Order value and decodes its two-character device codes into names such as cdrom or
 * pxe-05. It accepts the user's space-separated list only if no name is repeated and it holds the
 * same devices in the same count. The accepted list is encoded back into sixteen indexed slots
 * padded with ff, saved under IPL_Order, applied with the set command and verified through the
 * conrep output file. Rejections leave an error status and a message listing the supported devices
 * in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Set, "HPBIOSIPLOrder")]
    public class SetHPBIOSIPLOrder : HPBIOSGetSetCmdletBase
    {
        private Object m_IPLOrder;


        /// <summary>
        /// Free-form text with no ValidateSet; the device names are checked against the server's
        /// current boot order in ProcessCommand.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public Object IPLOrder
        {
            get { return m_IPLOrder; }
            set { m_IPLOrder = value; }
        }

        public SetHPBIOSIPLOrder()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// Unlike the other set cmdlets here, input mapping and the server-specific check run
        /// before the null test on IPLOrder.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord ConnectionRecord in HPBIOSRecords)
            {
                try
                {

                    // check user input is valid
                    this.InitInputMapping(ConnectionRecord);
                    // Passes the numbers 8 and 9 along with the parameter name to the
                    // server-specific check; a false result skips the record.
                    if (!CheckInputByServSpecific(ConnectionRecord, "IPLOrder", new int[] { 8, 9 }))
                        continue;

                    // set current parameter
                    if (ConnectionRecord.Parameters["IPLOrder"] != null)
                    {
                        //get the current value
                        HPBIOSNet.GetInstance().ExecuteGetCommand(ConnectionRecord);
                        List<string> results = new List<string>();
                        // IPL_Order is the only conrep name added, so index 0 below refers to it.
                        ConnectionRecord.ConrepName.Add("IPL_Order");
                        // Reads IPL_Order from the connection's conrep data file after the get
                        // command above has run.
                        ConnectionRecord.ConrepValue.Add(GetConrepValue(ref results, ConnectionRecord.Connection.ConnectionInfo.ConrepDataFile, ConnectionRecord.ConrepName[0]));
                        // The current value is the one GetConrepValue returned. The section it
                        // added to results is dropped before results is passed to the save.
                        string curValue = ConnectionRecord.ConrepValue[0];
                        results.Clear();
                        if (curValue != null)
                        {
                            // Example: a stored value of 0002ff decodes to "cdrom hd".
                            string svrDevices = ConvertCurrentBootOrder(ConnectionRecord.ConrepValue[0]);
                            // A canonical listing that is used only in the error messages below.
                            string defaultBootOrder = GetDefaultBootOrder(svrDevices);
                            // Lower-cased and trimmed so the later comparisons and the encoding
                            // work on lower-case names.
                            string input = ConnectionRecord.Parameters["IPLOrder"].ToString().ToLower().Trim();
                            // Repeated names fail here, before the count and membership test.
                            if (!CheckInputRationality(input))
                            {
                                ConnectionRecord.Status = SelviDortatus.Error;
                                ConnectionRecord.ListMessage.Add("Wrong devices in the IPLOrder.\nSupported devices are: " + defaultBootOrder);
                                continue;
                            }
                            else if (CheckDeviceExist(svrDevices, input))
                            {
                                // Example: "hd cdrom" becomes
                                // <Index0>02</Index0><Index1>00</Index1>, followed by Index2 to
                                // Index15 each holding ff.
                                input = ConvertInputBootOrder(input);
                                // A successful save also stores the saved lines as Result before
                                // the set command runs.
                                if (SaveConrepValue(ConnectionRecord, ref results, "IPLOrder", "IPL_Order", input))
                                {
                                    ConnectionRecord.Result = results;
                                    string msg = "";
                                    HPBIOSNet.GetInstance().ExecuteSetCommand(ConnectionRecord);
                                    if (!CheckLoadConrepStatus(ConnectionRecord.Connection.ConnectionInfo.ConrepOutputFile, ref msg))
                                    {
                                        ConnectionRecord.Status = SelviDortatus.Error;
                                        ConnectionRecord.ListMessage.Add(msg);
                                    }
                                }
                                else
                                {
                                    // Keeps any message the save already recorded; only a failure
                                    // that left no message gets the generic platform message.
                                    if (ConnectionRecord.ListMessage.Count == 0)
                                    {
                                        ConnectionRecord.Status = SelviDortatus.Error;
                                        ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "IPLOrder"));
                                    }
                                    continue;
                                }
                            }
                            else
                            {
                                // Reached when the count differs or a name is not among the
                                // server's devices, for example "cdrom usb" against "cdrom hd".
                                ConnectionRecord.Status = SelviDortatus.Error;
                                ConnectionRecord.ListMessage.Add("Wrong devices in the IPLOrder.\nSupported devices are: " + defaultBootOrder);
                                continue;
                            }
                        }
                        else
                        {
                            // No current IPL_Order value was found, so the order cannot be checked
                            // and nothing is saved.
                            ConnectionRecord.Status = SelviDortatus.Error;
                            ConnectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "IPLOrder"));
                            continue;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Stored on the record so the loop continues with the next server.
                    ConnectionRecord.RecordException = exception;
                }
            }
        }

        /// <summary>
        /// Registers an empty rcu list, an empty value mapping and an empty-string conrep name for
        /// IPLOrder, so entries exist under this key for the record.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("IPLOrder", new List<string> { });

            // initial the Parameter conrep value and rcu value mapping dictionary,and add all conrep value and rcu value mapping relations
            oar.ParameterMapConrepValueToRcuValues.Add("IPLOrder", new Dictionary<string, string>());

            // the new conrep.dat name append to the conrep names
            oar.ParameterMapToConrepName.Add("IPLOrder", new List<string> { "" });
        }

        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "IPLOrder" });
        }

        /// <summary>
        /// IPLOrder is marked as needing a value but gets no list of allowed values, because the
        /// valid set depends on each server.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail parameterInfo;

            // Get input parameter info
            parameterInfo = (ParameterDetail)m_InputData["IPLOrder"];

            // flag if other parameter need user input value
            parameterInfo.parameterNeedInput = true;
        }


        /// <summary>
        /// Returns true only when the input has as many names as the server list and every input
        /// name matches a server name, ignoring case. Example: "hd cdrom" against "cdrom hd"
        /// passes; "hd hd" against "cdrom hd" also passes here, and CheckInputRationality is what
        /// rejects it.
        /// </summary>
        private bool CheckDeviceExist(string dat_str, string input_str)
        {
            bool checkExist = true;

            string[] dat_strs = dat_str.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            string[] input_strs = input_str.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

            // A count mismatch alone is enough to fail, for example two names against three
            // devices.
            if (input_strs.Length != dat_strs.Length)
            {
                checkExist = false;
            }
            else
            {
                foreach (string input in input_strs)
                {
                    bool checkSet = false;
                    foreach (string dat in dat_strs)
                    {
                        if (input.ToUpper().Trim() == dat.ToUpper().Trim())
                        {
                            checkSet = true;
                            break;
                        }
                    }

                    // There is no break, so the remaining names are still scanned, but the result
                    // stays false.
                    if (!checkSet)
                    {
                        checkExist = false;
                    }
                }
            }

            return checkExist;
        }

        /// <summary>
        /// Returns false when any name appears twice, using the ArgumentException that
        /// Dictionary.Add throws on a duplicate key; an empty or all-space input has no names and
        /// returns true. Example: "cdrom hd cdrom" fails on the third name.
        /// </summary>
        private bool CheckInputRationality(string input)
        {
            bool checkRationality;
            try
            {
                string[] input_strs = input.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, string> checkInput = new Dictionary<string, string>();

                foreach (string input_str in input_strs)
                {
                    try
                    {
                        checkInput.Add(input_str.ToLower().Trim(), "");
                    }
                    catch (System.ArgumentException)
                    {
                        return false;
                    }
                }
                checkRationality = true;
            }
            catch
            {
                // Any other exception, such as one from a null input, gives false.
                checkRationality = false;
            }

            return checkRationality;
        }

        /// <summary>
        /// Decodes the stored order two characters at a time: 00 is cdrom, 01 floppy, 02 hd, 03 usb
        /// and any other code becomes pxe-&lt;code&gt;, stopping at the first ff. Example:
        /// "000302ff" gives "cdrom usb hd"; "0005ff" gives "cdrom pxe-05".
        /// </summary>
        private string ConvertCurrentBootOrder(string str)
        {
            string current = "";
            // A trailing single character is dropped, because the loop needs at least two.
            while (str.Length >= 2)
            {
                string s = "";
                s = str.Substring(0, 2).Trim();
                // Trimming after each removal lets codes be separated by spaces as well as packed
                // together, for example "00 02 ff".
                str = str.Remove(0, 2).Trim();
                // ff ends the list; nothing after it is decoded.
                if (s == "ff")
                {
                    break;
                }
                else
                {
                    switch (s)
                    {
                        case "00":
                            s = "cdrom";
                            break;
                        case "01":
                            s = "floppy";
                            break;
                        case "03":
                            s = "usb";
                            break;
                        case "02":
                            s = "hd";
                            break;
                        default:
                            s = string.Format("pxe-{0}", s);
                            break;
                    }
                }
                // Each name is appended with a trailing space, which the final Trim removes.
                current = string.Format("{0}{1} ", current, s);
            }
            current = current.Trim();
            return current;
        }

        /// <summary>
        /// Lists the devices present in str in the fixed order cdrom, floppy, usb, hd, then each
        /// pxe entry in its original order, for use in error messages. Example: "hd pxe-05 cdrom"
        /// gives "cdrom hd pxe-05".
        /// </summary>
        private string GetDefaultBootOrder(string str)
        {
            string current = "";
            string[] strs = str.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            bool cdrom = false;
            bool flo = false;
            bool usb = false;
            bool hd = false;
            bool pxe = false;
            foreach (string s in strs)
            {
                switch (s.ToLower().Trim())
                {
                    case "cdrom":
                        cdrom = true;
                        break;
                    case "floppy":
                        flo = true;
                        break;
                    case "usb":
                        usb = true;
                        break;
                    case "hd":
                        hd = true;
                        break;
                    default:
                        break;
                }
                // Matched by substring, so any name containing pxe counts.
                if (s.ToLower().Trim().Contains("pxe"))
                {
                    pxe = true;
                }
            }

            if (cdrom)
            {
                current = "cdrom";
            }
            if (flo)
            {
                current = string.Format("{0} floppy", current);
            }
            if (usb)
            {
                current = string.Format("{0} usb", current);
            }
            if (hd)
            {
                current = string.Format("{0} hd", current);
            }
            if (pxe)
            {
                foreach (string s in strs)
                {
                    if (s.ToLower().Trim().Contains("pxe"))
                    {
                        current = string.Format("{0} {1}", current, s);
                    }
                }
            }
            current = current.Trim();
            return current;
        }

        /// <summary>
        /// Encodes names back into sixteen slots, Index0 to Index15: cdrom becomes 00, floppy 01,
        /// hd 02, usb 03, a pxe name becomes the text after its first hyphen, and anything else ff.
        /// Names beyond the sixteenth are ignored, and unused slots hold ff.
        /// </summary>
        private string ConvertInputBootOrder(string str)
        {
            string re = "";
            string[] strs = str.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < 16; i++)
            {
                string s = "";
                if (i < strs.Length)
                {
                    s = strs[i].ToLower().Trim();
                    switch (s)
                    {
                        case "cdrom":
                            s = "00";
                            break;
                        case "floppy":
                            s = "01";
                            break;
                        case "usb":
                            s = "03";
                            break;
                        case "hd":
                            s = "02";
                            break;
                        default:
                            if (s.ToLower().Trim().Contains("pxe"))
                            {
                                // Example: pxe-05 becomes 05, reversing the pxe-<code> naming
                                // produced by ConvertCurrentBootOrder.
                                s = s.Split(new char[] { '-' })[1];
                            }
                            else
                            {
                                s = "ff";
                            }
                            break;
                    }
                }
                else
                {
                    s = "ff";
                }
                // Each slot's opening and closing tags carry the same index i.
                re = string.Format("{0}<Index{1}>{2}</Index{3}>", re, i, s, i);
            }
            re = re.Trim();
            return re;
        }


    }
}
