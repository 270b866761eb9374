/*
 * Expands IP address patterns that use comma lists and dash ranges into concrete addresses, fills
 * the parts that partial IPv4 and IPv6 patterns leave out with full-range wildcards, and checks
 * parameter strings against a ParameterDetail. getIPArrayFromString splits an address into
 * sections and has getIPArrayFromSection turn each section into its values. It then builds every
 * combination of those values. getIPv6FromString handles "::", a trailing dotted IPv4 part and a
 * '%' suffix around that core. CompleteIPv4 and CompleteIPv6 write their wildcards in the same
 * "a-b" form the section expander reads. All members are static and share no state, and
 * checkParameterValidity reports failures by throwing ArgumentException with text from
 * HPBIOSSingletonResource.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using System.Security;
using System.Runtime.InteropServices;
using System.Collections;

namespace SelviDor
{
    public class CYBEZOProcessValue
    {

        #region ConvertIP

        public static List<String> getIPArrayFromString(String oaHost, String ipType = "IPv4", string prefix = "", string postfix = "")
        {
            List<String> resultArray = new List<String>();
            System.Collections.ArrayList arrayAll = new System.Collections.ArrayList();
            char split;
            // Any ipType other than "IPv6" splits on '.'. getIPArrayFromSection only expands
            // "IPv4" and "IPv6", though, so any other type produces empty sections and an empty
            // result.
            if (ipType == "IPv6")
            {
                split = ':';
            }
            else
            {
                split = '.';
            }
            String[] resultSample = oaHost.Split(split);
            for (int i = 0; i < resultSample.Length; i++)
            {
                // Parsing stops at the first empty section. A trailing separator is therefore
                // dropped ("10.0." gives just "10.0"), and a leading one (":1" under IPv6) leaves
                // no sections and an empty result.
                if (resultSample[i] == null || resultSample[i] == "")
                {
                    break;
                }
                List<String> currentResult = getIPArrayFromSection(resultSample[i], ipType);

                // ArrayList.Add returns the index of the new item, which here equals i, so the
                // loop counter is unchanged.
                i = arrayAll.Add(currentResult);

            }
            // Each section count from one to nine has its own block of nested loops, as deep as
            // the count, that builds the combinations. Zero sections or more than nine give an
            // empty list, and a section with no values empties the whole product.
            if (arrayAll.Count == 1)
            {

                for (int i = 0; i < ((List<String>)arrayAll[0]).Count; i++)
                {
                    resultArray.Add(prefix + ((List<String>)arrayAll[0])[i] + postfix);
                }

            }


            if (arrayAll.Count == 2)
            {

                for (int i = 0; i < ((List<String>)arrayAll[0]).Count; i++)
                {
                    for (int j = 0; j < ((List<String>)arrayAll[1]).Count; j++)
                    {  
                        resultArray.Add(prefix + ((List<String>)arrayAll[0])[i] + split + ((List<String>)arrayAll[1])[j] + postfix);
                    }
                }


            }
            if (arrayAll.Count == 3)
            {
                for (int i = 0; i < ((List<String>)arrayAll[0]).Count; i++)
                {
                    for (int j = 0; j < ((List<String>)arrayAll[1]).Count; j++)
                    {
                        for (int k = 0; k < ((List<String>)arrayAll[2]).Count; k++)
                        {
                            resultArray.Add(prefix + ((List<String>)arrayAll[0])[i] + split + ((List<String>)arrayAll[1])[j] + split + ((List<String>)arrayAll[2])[k] + postfix);
                        }
                    }
                }
            }


            if (arrayAll.Count == 4)
            {
                for (int i = 0; i < ((List<String>)arrayAll[0]).Count; i++)
                {
                    for (int j = 0; j < ((List<String>)arrayAll[1]).Count; j++)
                    {
                        for (int k = 0; k < ((List<String>)arrayAll[2]).Count; k++)
                        {
                            for (int n = 0; n < ((List<String>)arrayAll[3]).Count; n++)
                            {
                                resultArray.Add(prefix + ((List<String>)arrayAll[0])[i] + split + ((List<String>)arrayAll[1])[j] + split + ((List<String>)arrayAll[2])[k] + split + ((List<String>)arrayAll[3])[n] + postfix);
                            }
                        }
                    }

                }

            }

            if (arrayAll.Count == 5)
            {
                for (int i = 0; i < ((List<String>)arrayAll[0]).Count; i++)
                {
                    for (int j = 0; j < ((List<String>)arrayAll[1]).Count; j++)
                    {
                        for (int k = 0; k < ((List<String>)arrayAll[2]).Count; k++)
                        {
                            for (int l = 0; l < ((List<String>)arrayAll[3]).Count; l++)
                            {
                                for (int m = 0; m < ((List<String>)arrayAll[4]).Count; m++)
                                {
                                    resultArray.Add(prefix + ((List<String>)arrayAll[0])[i] + split + ((List<String>)arrayAll[1])[j] + split + ((List<String>)arrayAll[2])[k] + split + ((List<String>)arrayAll[3])[l] + split + ((List<String>)arrayAll[4])[m] + postfix);
                                }
                            }
                        }
                    }
                }

            }

            if (arrayAll.Count == 6)
            {
                for (int i = 0; i < ((List<String>)arrayAll[0]).Count; i++)
                {
                    for (int j = 0; j < ((List<String>)arrayAll[1]).Count; j++)
                    {
                        for (int k = 0; k < ((List<String>)arrayAll[2]).Count; k++)
                        {
                            for (int n = 0; n < ((List<String>)arrayAll[3]).Count; n++)
                            {
                                for (int m = 0; m < ((List<String>)arrayAll[4]).Count; m++)
                                {
                                    for (int l = 0; l < ((List<String>)arrayAll[5]).Count; l++)
                                    {
                                        resultArray.Add(prefix + ((List<String>)arrayAll[0])[i] + split + ((List<String>)arrayAll[1])[j] + split + ((List<String>)arrayAll[2])[k] + split + ((List<String>)arrayAll[3])[n] + split + ((List<String>)arrayAll[4])[m] + split + ((List<String>)arrayAll[5])[l] + postfix);
                                    }
                                }
                            }
                        }
                    }

                }

            }


            if (arrayAll.Count == 7)
            {
                for (int i = 0; i < ((List<String>)arrayAll[0]).Count; i++)
                {
                    for (int j = 0; j < ((List<String>)arrayAll[1]).Count; j++)
                    {
                        for (int k = 0; k < ((List<String>)arrayAll[2]).Count; k++)
                        {
                            for (int n = 0; n < ((List<String>)arrayAll[3]).Count; n++)
                            {
                                for (int m = 0; m < ((List<String>)arrayAll[4]).Count; m++)
                                {
                                    for (int l = 0; l < ((List<String>)arrayAll[5]).Count; l++)
                                    {
                                        for (int o = 0; o < ((List<String>)arrayAll[6]).Count; o++)
                                        {
                                            resultArray.Add(prefix + ((List<String>)arrayAll[0])[i] + split + ((List<String>)arrayAll[1])[j] + split + ((List<String>)arrayAll[2])[k] + split + ((List<String>)arrayAll[3])[n] + split + ((List<String>)arrayAll[4])[m] + split + ((List<String>)arrayAll[5])[l] + split + ((List<String>)arrayAll[6])[o] + postfix);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            if (arrayAll.Count == 8)
            {
                for (int i = 0; i < ((List<String>)arrayAll[0]).Count; i++)
                {
                    for (int j = 0; j < ((List<String>)arrayAll[1]).Count; j++)
                    {
                        for (int k = 0; k < ((List<String>)arrayAll[2]).Count; k++)
                        {
                            for (int n = 0; n < ((List<String>)arrayAll[3]).Count; n++)
                            {
                                for (int m = 0; m < ((List<String>)arrayAll[4]).Count; m++)
                                {
                                    for (int l = 0; l < ((List<String>)arrayAll[5]).Count; l++)
                                    {
                                        for (int o = 0; o < ((List<String>)arrayAll[6]).Count; o++)
                                        {
                                            for (int h = 0; h < ((List<String>)arrayAll[7]).Count; h++)
                                            {
                                                resultArray.Add(prefix + ((List<String>)arrayAll[0])[i] + split + ((List<String>)arrayAll[1])[j] + split + ((List<String>)arrayAll[2])[k] + split + ((List<String>)arrayAll[3])[n] + split + ((List<String>)arrayAll[4])[m] + split + ((List<String>)arrayAll[5])[l] + split + ((List<String>)arrayAll[6])[o] + split + ((List<String>)arrayAll[7])[h] + postfix);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            if (arrayAll.Count == 9)
            {
                for (int i = 0; i < ((List<String>)arrayAll[0]).Count; i++)
                {
                    for (int j = 0; j < ((List<String>)arrayAll[1]).Count; j++)
                    {
                        for (int k = 0; k < ((List<String>)arrayAll[2]).Count; k++)
                        {
                            for (int n = 0; n < ((List<String>)arrayAll[3]).Count; n++)
                            {
                                for (int m = 0; m < ((List<String>)arrayAll[4]).Count; m++)
                                {
                                    for (int l = 0; l < ((List<String>)arrayAll[5]).Count; l++)
                                    {
                                        for (int o = 0; o < ((List<String>)arrayAll[6]).Count; o++)
                                        {
                                            for (int h = 0; h < ((List<String>)arrayAll[7]).Count; h++)
                                            {
                                                for (int g = 0; g < ((List<String>)arrayAll[8]).Count; g++)
                                                {
                                                    resultArray.Add(prefix + ((List<String>)arrayAll[0])[i] + split + ((List<String>)arrayAll[1])[j] + split + ((List<String>)arrayAll[2])[k] + split + ((List<String>)arrayAll[3])[n] + split + ((List<String>)arrayAll[4])[m] + split + ((List<String>)arrayAll[5])[l] + split + ((List<String>)arrayAll[6])[o] + split + ((List<String>)arrayAll[7])[h] + split + ((List<String>)arrayAll[8])[g] + postfix);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return resultArray;
        }
        /// <summary>
        /// Expands one section into its values in order; a section is a comma-separated list of
        /// single values or dash ranges. Duplicates are kept, so "1,1-2" gives 1, 1, 2. IPv4 values
        /// are decimal and IPv6 values hexadecimal; any other ipType returns an empty list.
        /// </summary>
        private static List<String> getIPArrayFromSection(String stringIPSection, String ipType)
        {
            List<String> resultArray = new List<String>();
            String[] rangeResult = stringIPSection.Split(',');
            if (ipType == "IPv4")
            {
                foreach (String seg in rangeResult)
                {

                    String[] values = seg.Split('-');
                    // Only the first and last dash-separated parts count, so "5" is the range 5 to
                    // 5 and "1-2-9" is 1 to 9. An empty or non-numeric part, as in "-5", makes
                    // int.Parse throw FormatException.
                    int start = int.Parse(values[0]);
                    int end = int.Parse(values[values.Length - 1]);
                    // A reversed range is swapped, so "9-3" yields 3 through 9 in ascending order.
                    if (start > end)
                    {
                        start = end;
                        end = int.Parse(values[0]);
                    }
                    for (; start <= end; start++)
                    {
                        resultArray.Add(start.ToString());
                    }
                }
            }
            if (ipType == "IPv6")
            {
                foreach (String seg in rangeResult)
                {
                    String[] values = seg.Split('-');
                    // Groups are read as hexadecimal in either case and written back by
                    // Convert.ToString in lowercase without leading zeros, so "00A-00C" gives a,
                    // b, c.
                    int start = Convert.ToInt32(values[0], 16);
                    int end = Convert.ToInt32(values[values.Length - 1], 16);

                    if (start > end)
                    {
                        start = end;
                        end = Convert.ToInt32(values[0], 16);
                    }
                    for (; start <= end; start++)
                    {
                        resultArray.Add(Convert.ToString(start, 16));
                    }
                }
            }

            return resultArray;
        }

        /// <summary>
        /// Expands an IPv6 pattern into all concrete addresses, each optionally wrapped in square
        /// brackets; the pattern may contain "::", a trailing dotted IPv4 part and a '%' suffix.
        /// The parts before and after "::" are expanded separately by getIPArrayFromString and
        /// concatenated pairwise. Every result is then joined with every expanded IPv4 tail.
        /// </summary>
        public static List<string> getIPv6FromString(String stringIP, bool bAddSquare = false)
        {
            List<string> ipv4lasts = new List<string>();
            List<string> ipv6NotAddSquare = new List<string>();
            List<string> ipv6AddSquare = new List<string>();

            string exp = "";
            string prefix = "";
            string postfix = "";
            if (bAddSquare)
            {
                prefix = "[";
                postfix = "]";
            }
            string[] segsider = null;
            // The text after the first '%' (up to any second '%') becomes a suffix for every
            // result and is removed before parsing.
            if (stringIP.LastIndexOf("%") > -1)
            {
                segsider = stringIP.Split('%');
                exp = "%" + segsider[1];
                stringIP = segsider[0];
            }
            if (stringIP.IndexOf('.') > -1)
            {
                int lastIndex = stringIP.LastIndexOf(":");
                string ipv4 = stringIP.Substring(lastIndex + 1);
                ipv4lasts = getIPArrayFromString(ipv4, "IPv4", "", "");
                stringIP = stringIP.Substring(0, lastIndex + 1);
                
            }
            
            // Marking "::" with '|' splits the address into the groups before and after it; only
            // the first two pieces are used.
            stringIP = stringIP.Replace("::", "|");

            string[] ipSegs = stringIP.Split('|');
            if (ipSegs.Length == 1)
            {
                ipv6NotAddSquare = getIPArrayFromString(ipSegs[0], "IPv6", "", "");
            }
            else if (ipSegs[0] == "")
            {
                if (ipSegs[1] == "")
                {
                    ipv6NotAddSquare.Add("::");
                }
                else
                {
                    // With "::" at the start, the right side is expanded with "::" as its prefix.
                    // For "::ffff:" the trailing empty group stops getIPArrayFromString, giving
                    // "::ffff".
                    ipv6NotAddSquare = getIPArrayFromString(ipSegs[1], "IPv6", "::");
                }
            }
            else if (ipSegs[1] == "")
            {
                // A trailing "::" is appended to each expansion of the left side, as in "fe80::".
                ipv6NotAddSquare = getIPArrayFromString(ipSegs[0], "IPv6", "", "::");
            }
            else
            {
                // Left results end in "::" and right results carry no prefix, so "fe80::1-2"
                // becomes "fe80::1" and "fe80::2".
                List<string> ipSideLeft = getIPArrayFromString(ipSegs[0], "IPv6", "", "::");
                List<string> ipSideRight = getIPArrayFromString(ipSegs[1], "IPv6", "", "");
                foreach (String left in ipSideLeft)
                {
                    foreach (String right in ipSideRight)
                    {
                        ipv6NotAddSquare.Add(left + right);

                    }
                }
            }
            foreach (String ipv6NAS in ipv6NotAddSquare)
            {
                if (ipv4lasts.Count >= 1)
                {
                    foreach (string ipv4 in ipv4lasts)
                    {
                        ipv6AddSquare.Add(prefix + ipv6NAS + (ipv6NAS.EndsWith(":") ? "" : ":") + ipv4 + exp + postfix);
                    }
                }
                else
                {
                    ipv6AddSquare.Add(prefix + ipv6NAS + exp + postfix);
                }
            }
            return ipv6AddSquare;
        }

        #endregion ConvertIP


        #region Small method

        /// <summary>
        /// Copies the SecureString into an unmanaged UTF-16 buffer and builds an ordinary managed
        /// string from it. The finally block zeroes and frees the buffer whether or not the copy
        /// succeeds.
        /// </summary>
        public static string SecureStringToString(SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
        #endregion Small method


        #region ProcessParameterIP

        /// <summary>
        /// Fills the octets an IPv4 pattern leaves out with "0-255", deciding from where the empty
        /// parts sit around the dots which octets were given. Text before any dot anchors to the
        /// first octet and text after a leading dot to the last, so "10" gives
        /// "10.0-255.0-255.0-255" and ".5" gives "0-255.0-255.0-255.5". With six or more parts
        /// nothing is copied and all four octets stay "0-255".
        /// </summary>
        static public string CompleteIPv4(String strIP)
        {
            ArrayList arrTmp = new ArrayList();
            arrTmp.Add("0-255");
            arrTmp.Add("0-255");
            arrTmp.Add("0-255");
            arrTmp.Add("0-255");

            String[] strIPSeg = strIP.Split(new String[] { "." }, StringSplitOptions.None);
            // No dot: the whole input is the first octet, so an empty input produces
            // ".0-255.0-255.0-255".
            if (strIPSeg.Length == 1)
            {
                arrTmp[0] = strIPSeg[0];
            }
            else if (strIPSeg.Length == 2)
            {
                // One dot: "10.5" fills the first two octets and "10." only the first.
                if (strIPSeg[0] != "")
                {
                    arrTmp[0] = strIPSeg[0];
                    if (strIPSeg[1] != "")
                    {
                        arrTmp[1] = strIPSeg[1];
                    }
                }
                else
                {
                    if (strIPSeg[1] != "")
                    {
                        arrTmp[3] = strIPSeg[1];
                    }
                }
            }
            else if (strIPSeg.Length == 3)
            {
                // Two dots with a first value: values fill from the left up to an empty part.
                // "10..7" is the exception, putting 7 in the last octet to give
                // "10.0-255.0-255.7".
                if (strIPSeg[0] != "")
                {
                    arrTmp[0] = strIPSeg[0];
                    if (strIPSeg[1] != "")
                    {
                        arrTmp[1] = strIPSeg[1];
                        if (strIPSeg[2] != "")
                        {
                            arrTmp[2] = strIPSeg[2];
                        }
                    }
                    else
                    {
                        if (strIPSeg[2] != "")
                        {
                            arrTmp[3] = strIPSeg[2];
                        }
                    }
                }
                else
                {
                    // Two dots with a leading dot: ".3.4" fills the last two octets, giving
                    // "0-255.0-255.3.4", while ".3." puts 3 in the second octet.
                    if (strIPSeg[2] != "")
                    {
                        arrTmp[3] = strIPSeg[2];
                        if (strIPSeg[1] != "")
                        {
                            arrTmp[2] = strIPSeg[1];
                        }
                    }
                    else
                    {
                        if (strIPSeg[1] != "")
                        {
                            arrTmp[1] = strIPSeg[1];
                        }
                    }
                }

            }
            else if (strIPSeg.Length == 4)
            {
                if (strIPSeg[0] != "")
                {
                    arrTmp[0] = strIPSeg[0];
                    if (strIPSeg[1] != "")
                    {
                        arrTmp[1] = strIPSeg[1];
                        if (strIPSeg[2] != "")
                        {
                            arrTmp[2] = strIPSeg[2];
                            if (strIPSeg[3] != "")
                            {
                                arrTmp[3] = strIPSeg[3];
                            }
                        }
                        else
                        {
                            if (strIPSeg[3] != "")
                            {
                                arrTmp[3] = strIPSeg[3];
                            }
                        }
                    }
                    else
                    {
                        if (strIPSeg[3] != "")
                        {
                            arrTmp[3] = strIPSeg[3];
                        }
                        if (strIPSeg[2] != "")
                        {
                            arrTmp[2] = strIPSeg[2];
                        }
                    }
                }
                else
                {
                    if (strIPSeg[3] != "")
                    {
                        arrTmp[3] = strIPSeg[3];
                        if (strIPSeg[2] != "")
                        {
                            arrTmp[2] = strIPSeg[2];
                            if (strIPSeg[1] != "")
                            {
                                arrTmp[1] = strIPSeg[1];
                            }
                        }
                        else
                        {
                            if (strIPSeg[1] != "")
                            {
                                arrTmp[1] = strIPSeg[1];
                            }
                        }

                    }
                    else
                    {

                        if (strIPSeg[2] != "")
                        {
                            arrTmp[2] = strIPSeg[2];
                        }

                        if (strIPSeg[1] != "")
                        {
                            arrTmp[1] = strIPSeg[1];
                        }

                    }
                }
            }
            else if (strIPSeg.Length == 5)
            {
                if (strIPSeg[0] != "")
                {
                    arrTmp[0] = strIPSeg[0];
                    if (strIPSeg[1] != "")
                    {
                        arrTmp[1] = strIPSeg[1];
                    }
                    if (strIPSeg[2] != "")
                    {
                        arrTmp[2] = strIPSeg[2];
                    }
                    if (strIPSeg[3] != "")
                    {
                        arrTmp[3] = strIPSeg[3];
                    }
                }
                else
                {
                    if (strIPSeg[4] != "")
                    {
                        arrTmp[3] = strIPSeg[4];
                    }
                    if (strIPSeg[3] != "")
                    {
                        arrTmp[2] = strIPSeg[3];
                    }
                    if (strIPSeg[2] != "")
                    {
                        arrTmp[1] = strIPSeg[2];
                    }
                    if (strIPSeg[1] != "")
                    {
                        arrTmp[0] = strIPSeg[1];
                    }
                }

            }

            return arrTmp[0] + "." + arrTmp[1] + "." + arrTmp[2] + "." + arrTmp[3];
        }
        /// <summary>
        /// Counts '.' characters, so "1.2.3" gives 2 and a string with no dots gives 0.
        /// </summary>
        static public int GetIPv4DotNum(String strIP)
        {
            int iCount = 0;
            for (int i = 0; i < strIP.Length; i++)
            {
                if (strIP[i] == '.')
                {
                    iCount++;
                }
            }
            return iCount;
        }
        /// <summary>
        /// Checks value against up to three rules in order: length, integer range, then the
        /// accepted-value list. At the first failure it throws an ArgumentException named after the
        /// parameter, with a message from HPBIOSSingletonResource. Every ret = false is followed by
        /// a throw, so the method either returns true or throws. When an accepted-value list
        /// exists, value is replaced through ref by the value that list maps it to.
        /// </summary>
        static public bool checkParameterValidity(ParameterDetail param, ref string value)
        {
            bool ret = true;

            // Length is checked only when parameterMaxLength is positive, and then
            // parameterMinLength to parameterMaxLength inclusive is allowed. With 1 and 8, a
            // nine-character value throws.
            if (param.parameterMaxLength > 0)
            {
                if (value.Length > param.parameterMaxLength || value.Length < param.parameterMinLength)
                {
                    ret = false;
                    throw new ArgumentException(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_LENGTH"), value, param.parameterName, param.parameterMaxLength), param.parameterName);
                }
            }
            // The range rule applies when either bound is non-zero. It first requires value to
            // parse as a 32-bit integer, so "abc" or "99999999999" throws here.
            if (param.parameterMinRange != 0 || param.parameterMaxRange != 0)
            {
                try
                {
                    Convert.ToInt32(value);
                }
                catch
                {
                    ret = false;
                    throw new ArgumentException(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_RANGE"), value, param.parameterName, param.parameterMinRange, param.parameterMaxRange), param.parameterName);
                }
                // Bounds are compared only when they differ and parameterMaxRange is non-zero.
                // With 1 and 100, "150" throws; with equal bounds, or a maximum of 0, any integer
                // passes.
                if (param.parameterMinRange != param.parameterMaxRange)
                {
                    if (param.parameterMaxRange != 0)
                    {
                        int intTmp = Convert.ToInt32(value);
                        if (intTmp > param.parameterMaxRange || intTmp < param.parameterMinRange)
                        {
                            ret = false;
                            throw new ArgumentException(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_RANGE"), value, param.parameterName, param.parameterMinRange, param.parameterMaxRange), param.parameterName);
                        }
                    }

                }

            }
            if (param.parameterValidateValues != null)
            {
                // The underlying StringDictionary ignores key case, so "ON" matches an accepted
                // key "on". The error lists the accepted keys in insertion order.
                if (!param.parameterValidateValues.ContainsKey(value))
                {
                    ret = false;

                    string strRemind = param.parameterValidateValues.GetKeysString();

                    throw new ArgumentException(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_INPUT_ACCEPT_VALUE"), param.parameterName, strRemind), param.parameterName);
                }
                else
                {
                    // The caller's value becomes the value stored for the matched key.
                    value = param.parameterValidateValues[value].ToString();
                }
            }

            return ret;
        }
        /// <summary>
        /// Expands an IPv6 pattern to a full set of groups, putting "0" where "::" stands and
        /// "0-FFFF" where a group is missing without "::". MaxSecNum is the number of groups: 8 for
        /// a plain address, or 6 for the head of an address with a dotted IPv4 tail, which the
        /// method handles by calling itself. Any other MaxSecNum on an address without a dot
        /// returns an empty string.
        /// </summary>
        static public string CompleteIPv6(String strIP, int MaxSecNum = 8)
        {
            List<String> arrTmp = new List<string>();
            arrTmp.Add("0-FFFF");
            arrTmp.Add("0-FFFF");
            arrTmp.Add("0-FFFF");
            arrTmp.Add("0-FFFF");
            arrTmp.Add("0-FFFF");
            arrTmp.Add("0-FFFF");
            arrTmp.Add("0-FFFF");
            arrTmp.Add("0-FFFF");
            // Slots 0 to 7 hold groups. Slots 8 and 9 are added after group 7 behind a ':' when
            // non-empty, and slot 10 holds the '%' suffix.
            arrTmp.Add("");
            arrTmp.Add("");
            arrTmp.Add("");
            String ipv4 = "";
            // The part after the first '%' goes to slot 10 and is removed from the address.
            if (strIP.LastIndexOf("%") != -1)
            {
                String[] ipSplit = strIP.Split(new String[] { "%" }, StringSplitOptions.None);
                arrTmp[10] = "%" + ipSplit[1];
                strIP = ipSplit[0];
            }
            if (strIP.IndexOf(".") != -1)
            {
                int lastIndex = strIP.LastIndexOf(":");
                String v4 = strIP.Substring(lastIndex + 1);
                String v4Result = CompleteIPv4(v4);
                strIP = strIP.Substring(0, lastIndex + 1);
                String v6Result = CompleteIPv6(strIP.EndsWith("::") ? strIP : strIP.TrimEnd(':'), 6);
                ipv4 = v6Result + ":" + v4Result;
            }
            else
            {
                strIP = strIP.Replace("::", "|");

                String[] strIPsplit = strIP.Split(new String[] { "|" }, StringSplitOptions.None);
                // Without "::", groups are copied by position up to MaxSecNum; extras are dropped
                // and missing groups stay "0-FFFF". So "fe80:1" gives "fe80:1" followed by six
                // "0-FFFF" groups.
                if (strIPsplit.Length == 1)
                {
                    String[] ipVal = strIPsplit[0].Split(new String[] { ":" }, StringSplitOptions.None);
                    for (int i = 0; i < ipVal.Length && i < MaxSecNum; i++)
                    {
                        arrTmp[i] = ipVal[i];
                    }
                }
                else if (strIPsplit.Length > 1)
                {
                    // Leading "::": the groups after it are copied right to left from the last
                    // slot, and every slot before them becomes "0", so "::1" gives
                    // "0:0:0:0:0:0:0:1". Copying stops at an empty group, so "::" alone gives all
                    // zeros.
                    if (strIPsplit[0] == "")
                    {
                        String[] ipValSeg2 = strIPsplit[1].Split(new String[] { ":" }, StringSplitOptions.None);
                        int last = MaxSecNum - 1;
                        int index = ipValSeg2.Length;
                        
                        while (index > 0 && ipValSeg2[index - 1] != "" && last > -1)
                        {
                            arrTmp[last] = ipValSeg2[index - 1];
                            index--;
                            last--;
                        }
                        for (; last > -1; last--)
                        {
                            arrTmp[last] = "0";
                        }

                    }
                    else
                    {
                        // Groups before "::" fill slots from the left, with k counting them.
                        // Groups after it fill from the last slot backwards, and the slots between
                        // become "0". "fe80::1" gives "fe80:0:0:0:0:0:0:1" and "fe80::" gives
                        // "fe80:0:0:0:0:0:0:0".
                        String[] ipValSeg1 = strIPsplit[0].Split(new String[] { ":" }, StringSplitOptions.None);
                        int k = 0;
                        for (; k < ipValSeg1.Length && k < MaxSecNum; k++)
                        {
                            arrTmp[k] = ipValSeg1[k];
                        }
                        int last = MaxSecNum - 1;
                        if (strIPsplit[1] != "")
                        {
                            String[] ipValSeg2 = strIPsplit[1].Split(new String[] { ":" }, StringSplitOptions.None);
                            int index = ipValSeg2.Length;
                            
                            // last > k - 1 stops the right side before it would overwrite a slot
                            // already filled from the left.
                            while (index > 0 && ipValSeg2[index - 1] != "" && last > k - 1)
                            {
                                arrTmp[last] = ipValSeg2[index - 1];
                                last--;
                                index--;
                            }
                        }

                        for (; k < last + 1; k++)
                        {
                            arrTmp[k] = "0";
                        }

                    }

                }
                // Six groups with no suffix, the form used for the head of a dotted address.
                if (MaxSecNum == 6)
                {
                    ipv4 = arrTmp[0] + ":" + arrTmp[1] + ":" + arrTmp[2] + ":" + arrTmp[3] + ":" + arrTmp[4] + ":" + arrTmp[5];
                }
                // Eight groups, followed by any non-empty slots 8 and 9, each behind a ':', and
                // then the '%' suffix.
                if (MaxSecNum == 8)
                {
                    String array = "";
                    if (arrTmp[8] != "")
                    {
                        array = ":" + arrTmp[8];
                    }
                    if (arrTmp[9] != "")
                    {
                        if (array != "")
                        {
                            array = array + ":" + arrTmp[9];
                        }
                        else
                        {
                            array = ":" + arrTmp[9];
                        }
                    }
                    if (arrTmp[10] != "")
                    {
                        if (array != "")
                        {
                            array += arrTmp[10];
                        }
                        else
                        {
                            array = arrTmp[10];
                        }
                    }

                    ipv4 = arrTmp[0] + ":" + arrTmp[1] + ":" + arrTmp[2] + ":" + arrTmp[3] + ":" + arrTmp[4] + ":" + arrTmp[5] + ":" + arrTmp[6] + ":" + arrTmp[7] + array;
                }
            }

            return ipv4;
        }
        #endregion ProcessParameterIP

    }
}
