/*
 * Provides the shared flow for get and set cmdlets: Execute keeps only the records whose
 * connection passes Test, then hands them to the subclass ProcessCommand. Subclasses read and
 * write named Section elements of the conrep XML data file through GetConrepValue and the
 * SaveConrepValue variants, which append outer XML to a list the caller supplies. Set cmdlets
 * check input through CheckInputByServSpecific, which uses RCU feature data when an RCU data file
 * is set, or REST schema data for platform numbers above 8. After a save, CheckAndUpdateDependency
 * applies dependencies declared in the REST data. Exceptions inside the helpers' try blocks become
 * false or null results instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Management.Automation;
using System.IO;

namespace SelviDor
{
    /// <summary>
    /// class HPBIOSGetSetCmdletBase.
    /// function: base class for Set-HPBIOS*/Get-HPBIOS*
    /// </summary>
    public abstract class HPBIOSGetSetCmdletBase : HPBIOSCmdletBase
    {
        /// <summary>
        /// PSObject is the default when no OutputType is passed; ValidateSet limits the value to
        /// PSObject or RawText.
        /// </summary>
        private string m_OutputType = "PSObject";
        /// <summary>
        /// Typed as object, so any pipeline value can bind, either directly or through a property
        /// named Connection or conn.
        /// </summary>
        private object m_Connection;
        private bool m_Force;

        /// <summary>
        /// Process command and get records.
        /// </summary>
        /// <param name="HPBIOSRecords">HPBIOS records.</param>
        protected abstract void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords);

        /// <summary>
        /// property Connection.
        /// </summary>
        [Parameter(Position = 0,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        [Alias("conn")]
        public object Connection
        {
            get { return m_Connection; }
            set { m_Connection = value; }
        }

        /// <summary>
        /// property OutputType.
        /// </summary>
        [ValidateSet("PSObject", "RawText")]
        [Parameter(Mandatory = false)]
        public string OutputType
        {
            get { return m_OutputType; }
            set { m_OutputType = value; }
        }

        /// <summary>
        /// property Force.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter Force
        {
            get { return m_Force; }
            // The explicit conversion keeps only the on/off state of the switch.
            set { m_Force = (bool)value; }
        }

        /// <summary>
        /// override function Execute.
        /// </summary>
        /// <param name="HPBIOSRecords">HPBIOS records.</param>
        protected override void Execute(List<HPBIOSRecord> HPBIOSRecords)
        {
            // Records that fail the connection test never reach ProcessCommand;
            // TestHPBIOSConnection marks them itself, and the input list is left unchanged.
            List<HPBIOSRecord> new_HPBIOSRecords = new List<HPBIOSRecord>();
            TestHPBIOSConnection(HPBIOSRecords, ref new_HPBIOSRecords);

            // Process the command
            ProcessCommand(new_HPBIOSRecords);
        }

        /// <summary>
        /// override function InitAllParameters.
        /// </summary>
        protected sealed override void InitAllParameters()
        {
            // The three shared names are registered before InitAllOtherParameters, so subclass
            // names follow them. The method is sealed, so subclasses extend it only through the
            // virtual hook.
            AddParameterList(new List<string> { "Connection", "OutputType", "Force" });
            InitAllOtherParameters();
        }

        /// <summary>
        /// override function InitParameterProperties.
        /// </summary>
        protected sealed override void InitParameterProperties()
        {
            ((ParameterDetail)m_InputData["Connection"]).parameterAlias = new List<string>(new string[] { "conn" });
            ((ParameterDetail)m_InputData["Connection"]).parameterNeedInput = true;
            ((ParameterDetail)m_InputData["Force"]).parameterIsSwitchParameter = true;
            // The subclass hook runs last, after the three shared entries have been adjusted, so
            // it sees them already configured.
            InitAllOtherParameterProperties();
        }

        /// <summary>
        /// function GetConrepValue.
        /// </summary>
        /// <param name="sectionResult">collected conrep sections.</param>
        /// <param name="conrepPath">conrep xml path.</param>
        /// <param name="conrepName">get conrep item name.</param>
        /// <returns>conrep item value.</returns>
        protected string GetConrepValue(ref List<string> sectionResult, string conrepPath, string conrepName)
        {
            // Loads the whole file on every call and returns the inner text of the first Section
            // under Conrep whose name attribute matches, appending that section's outer XML to
            // sectionResult. A name with no match returns null and adds nothing; with two matches
            // only the first is added and returned. A load or parse error also returns null, so
            // callers cannot tell a missing section from an unreadable file.
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With XmlResolver set to null, external resources referenced by the file are not
                // fetched while it loads.
                doc.XmlResolver = null;
                doc.Load(HPBIOSUtil.ConvertUNCPath(conrepPath));

                // conrepName is placed inside a single-quoted XPath literal, so a name containing
                // an apostrophe makes SelectNodes throw, and the catch turns that into null.
                System.Xml.XmlNodeList nodes = doc.SelectNodes("/Conrep/Section[@name='" + conrepName + "']");
                if (nodes.Count == 0)
                {
                    return null;
                }
                else
                {
                    foreach (System.Xml.XmlNode node in nodes)
                    {
                        sectionResult.Add(node.OuterXml);

                        return node.InnerText;
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Check and update the dependency between params
        /// </summary>
        /// <param name="oar"></param>
        /// <param name="paraName"></param>
        /// <param name="conrepName"></param>
        /// <param name="changes"></param>
        /// <returns></returns>
        bool CheckAndUpdateDependency(HPBIOSSSHConnectionRecord oar, string paraName, string conrepName, ref List<string> changes)
        {
            // Returns true without any check for platform numbers below 9, and also when the
            // conrep name has no REST mapping (missing, blank or n/a), logging that case.
            // Otherwise it selects the REST data for the mapped name and runs each node dependency
            // against the conrep file, stopping at the first false; changes receives whatever each
            // dependency appends. A failed REST select reports MSG_NO_VALIDATIN_DATA, while a
            // failed dependency or an exception reports MSG_NOT_ALLOW_TO_CHANGE, and every failure
            // sets the record status to Error.
            try
            {
                string conrepPath = oar.Connection.ConnectionInfo.ConrepDataFile;

                // For example, platform 8 returns true at the next check, while 9 goes on to the
                // REST mapping lookup.
                int platformVer = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                // for earlier platforms, no dependency
                if (platformVer < 9)
                {
                    return true;
                }

                if (!HPBIOSGEN9Data.GetInstance().DicConrepName2RESTName.ContainsKey(conrepName)
                     || HPBIOSGEN9Data.GetInstance().DicConrepName2RESTName[conrepName].ToLower().Trim() == "n/a"
                      || HPBIOSGEN9Data.GetInstance().DicConrepName2RESTName[conrepName].ToLower().Trim() == "")
                {
                    HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("No REST mapping for parameter name{0}/conrep feature: {1}", 
                                                    paraName, conrepName));
                    // let it go, don't fail in this case
                    return true;
                }

                SelviDor.Data.IDataAdapter restApiAdapter = new SelviDor.Data.RestAPIAdapter();
                string restName = HPBIOSGEN9Data.GetInstance().DicConrepName2RESTName[conrepName];
                SelviDor.Data.AData data2 = restApiAdapter.Select(oar, restName);
                if (data2.Status != SelviDor.Data.ADataReCode.SUCCESS)
                {
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_NO_VALIDATIN_DATA"), 
                                                            paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));
                    return false;
                }

                bool bSucc = true;
                // Only the dependencies of the first data object are processed.
                if (((SelviDor.Data.RestAPIAdapter.RestData)data2.DataObjects[0]).NodeDependencies.Count > 0)
                {
                    foreach(HPRESTSchemaData.RESTDependency rd in ((SelviDor.Data.RestAPIAdapter.RestData)data2.DataObjects[0]).NodeDependencies)
                    {
                        bool subRes = rd.ProcessDependency(conrepPath, ref changes);
                        // With three dependencies where the second returns false, the third never
                        // runs and changes holds only what the first two appended.
                        bSucc = bSucc && subRes;

                        if(bSucc == false)
                        {
                            break;
                        }
                    }
                }

                if (!bSucc)
                {
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_NOT_ALLOW_TO_CHANGE"), 
                        paraName));
                }

                return bSucc;
            }
            catch 
            {
            }

            // Reached only when the try throws, including from ProcessDependency; the exception is
            // reported as a refused change instead of being rethrown.
            oar.Status = SelviDortatus.Error;
            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_NOT_ALLOW_TO_CHANGE"),
                paraName));
            return false;

        }


        /// <summary>
        /// function SaveConrepValue.
        /// function: Change parameters' value.
        /// </summary>
        /// <param name="oar">connection record holding the conrep xml path.</param>
        /// <param name="conrepName">get conrep item name.</param>
        /// <param name="conrepValue">get conrep item value.</param>
        protected bool SaveConrepValue(HPBIOSSSHConnectionRecord oar, ref List<string> sectionResult, string paraName, string conrepName, string conrepValue)
        {
            // Edits the single Section named conrepName, appending its outer XML before and after
            // the edit to sectionResult, saves the file, and then runs the dependency check. It
            // returns false when zero or several sections match, on any exception, or when the
            // dependency check fails. The file is already saved before that check runs.
            try
            {
                string conrepPath = oar.Connection.ConnectionInfo.ConrepDataFile;

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.Load(HPBIOSUtil.ConvertUNCPath(conrepPath));
                System.Xml.XmlNodeList nodes = doc.SelectNodes("/Conrep/Section[@name='" + conrepName + "']");
                if (nodes.Count == 1)
                {
                    // Modify Conrep feature item
                    sectionResult.Add(nodes[0].OuterXml);
                    nodes[0].InnerText = conrepValue;
                    // Setting InnerXml after InnerText means conrepValue is parsed as markup. A
                    // value such as <a/> becomes a child element, and text that is not well-formed
                    // XML throws and yields false.
                    nodes[0].InnerXml = conrepValue;
                    doc.Save(HPBIOSUtil.ConvertUNCPath(conrepPath));
                    sectionResult.Add(nodes[0].OuterXml);

                    // sectionResult is passed on as the changes list, so any dependency edits are
                    // appended after this section's before/after pair.
                    return CheckAndUpdateDependency(oar, paraName, conrepName, ref sectionResult);
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Writes one value to every listed conrep name that matches exactly one Section, saving
        /// the file after each edit, then checks dependencies for each edited name in order and
        /// stops at the first failure. Names with zero or several matches are skipped. The method
        /// returns false when none match, when the list is null or empty, or on any exception. For
        /// example, with names A, B and C where only A and C match, four entries reach
        /// sectionResult before any dependency output.
        /// </summary>
        protected bool SaveConrepValue2(HPBIOSSSHConnectionRecord oar, ref List<string> sectionResult, string paraName, List<string> conrepNames, string conrepValue)
        {
            try
            {
                string conrepPath = oar.Connection.ConnectionInfo.ConrepDataFile;

                // Modify Conrep feature item
                if (conrepNames == null || conrepNames.Count == 0)
                {
                    return false;
                }

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.Load(HPBIOSUtil.ConvertUNCPath(conrepPath));

                // Loop thru the config list and set them
                bool mFound = false;
                // Keeps the matched names in input order, so dependencies are checked only for
                // sections that were actually written.
                List<string> foundItems = new List<string>();

                foreach (string conrepName in conrepNames)
                {
                    System.Xml.XmlNodeList nodes = doc.SelectNodes("/Conrep/Section[@name='" + conrepName + "']");
                    if (nodes.Count == 1)
                    {
                        mFound = true;
                        foundItems.Add(conrepName);

                        sectionResult.Add(nodes[0].OuterXml);
                        nodes[0].InnerText = conrepValue;
                        nodes[0].InnerXml = conrepValue;
                        doc.Save(HPBIOSUtil.ConvertUNCPath(conrepPath));
                        sectionResult.Add(nodes[0].OuterXml);
                    }
                }

                // If found
                if (mFound)
                {
                    // Saves once more after the loop, so the file holds every edit before
                    // dependency processing reads it from conrepPath.
                    doc.Save(HPBIOSUtil.ConvertUNCPath(conrepPath));

                    bool bSucc = true;
                    foreach (string conrepName in foundItems)
                    {
                        bool subRes = CheckAndUpdateDependency(oar, paraName, conrepName, ref sectionResult);
                        bSucc = bSucc && subRes;

                        if (bSucc == false)
                        {
                            break;
                        }
                    }

                    return bSucc;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Unlike SaveConrepValue, writes conrepValue as text into the first child node of the
        /// first matching Section, leaves the section's other children as they are, and accepts
        /// several matches by editing only the first. It returns false when nothing matches or on
        /// any exception; a matched section with no child nodes makes the write throw and so yields
        /// false.
        /// </summary>
        protected bool SaveConrepValue3(HPBIOSSSHConnectionRecord oar, ref List<string> sectionResult, string paraName, string conrepName, string conrepValue)
        {
            try
            {
                // Modify Conrep feature item
                string conrepPath = oar.Connection.ConnectionInfo.ConrepDataFile;

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.Load(HPBIOSUtil.ConvertUNCPath(conrepPath));
                System.Xml.XmlNodeList nodes = doc.SelectNodes("/Conrep/Section[@name='" + conrepName + "']");

                if (nodes.Count == 0)
                {
                    return false;
                }
                else
                {
                    // Should have only one.
                    foreach (System.Xml.XmlNode node in nodes)
                    {
                        sectionResult.Add(node.OuterXml);
                        // Because InnerText is set, the value is stored as text, so characters
                        // such as < are escaped instead of being parsed as markup.
                        node.ChildNodes[0].InnerText = conrepValue;

                        doc.Save(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                        sectionResult.Add(node.OuterXml);

                        return CheckAndUpdateDependency(oar, paraName, conrepName, ref sectionResult);
                    }
                }
            }
            catch { return false; }

            return false;
        }


        /// <summary>
        /// function CheckLoadConrepStatus.
        /// </summary>
        /// <param name="conrepReturnCodePath">conrep return code txt path.</param>
        /// <returns>function result: true: success; false: failure.</returns>
        protected bool CheckLoadConrepStatus(string conrepReturnCodePath, ref string conrepReturnMessage)
        {
            // Returns true only if the upper-cased text of the file contains CONREP RETURN CODE:
            // 0. Otherwise it collects the lines strictly between the last line mentioning loading
            // configuration data from and the last line mentioning conrep return code. It strips
            // ERROR: and surrounding whitespace from each line and appends the lines, with no
            // separator, to the existing conrepReturnMessage. A read error returns false and
            // leaves the message as it was.
            try
            {
                StreamReader sr = new StreamReader(
                    HPBIOSUtil.ConvertUNCPath(conrepReturnCodePath), Encoding.Default);
                string conrepResultText = sr.ReadToEnd();
                sr.Close();
                if (conrepResultText.ToUpper().Contains("CONREP RETURN CODE: 0"))
                {
                    return true;
                }
                else
                {
                    int beginIndex = 0;
                    int endIndex = 0;
                    // Splitting only on \n leaves a trailing \r on CRLF lines, which is why lines
                    // equal to \r are skipped below and each kept line is trimmed.
                    string[] resultSectionsD = conrepResultText.Split(
                        new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < resultSectionsD.Length; i++)
                    {
                        if (resultSectionsD[i].ToLower().Contains("loading configuration data from"))
                        {
                            beginIndex = i;
                        }
                        if (resultSectionsD[i].ToLower().Contains("conrep return code"))
                        {
                            endIndex = i;
                        }
                    }
                    if (endIndex > beginIndex + 1)
                    {
                        for (int i = beginIndex + 1; i < endIndex; i++)
                        {
                            if (!resultSectionsD[i].ToLower().Equals("\r"))
                            {
                                conrepReturnMessage = string.Format("{0}{1}", 
                                    conrepReturnMessage, resultSectionsD[i].Replace("ERROR:", "").Trim());
                            }
                        }
                        conrepReturnMessage.TrimStart();
                    }
                    else
                    {
                        conrepReturnMessage = "";
                    }
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// function check rom family.
        /// </summary>
        /// <param name="currentRomFamily">current rom family on server screenshot.</param>
        /// <param name="RomFamilyList">available rom family list.</param>
        /// <returns>function result: true: available; false: unavailable.</returns>
        protected bool CheckRomFamily(string currentRomFamily, List<string> RomFamilyList)
        {
            // Compares the current family with each entry, ignoring case through ToUpper, and
            // returns true on the first match; an empty list returns false. A null list, a null
            // entry, or a null current family with a non-empty list throws inside the try and also
            // yields false.
            try
            {
                foreach (string restype in RomFamilyList)
                {
                    if (currentRomFamily.ToUpper().Equals(restype.ToUpper()))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Maps the bound value back to the key of the parameter's validate-values dictionary whose
        /// value equals it, ignoring case and surrounding spaces. For example, with a key K whose
        /// value is Enabled, the input ' enabled ' yields K. With no match, or if the lookup
        /// throws, the input's own text is returned. The first two lines sit outside the try, so a
        /// null parameter value throws to the caller.
        /// </summary>
        string GetRealUserInput(HPBIOSSSHConnectionRecord oar, string paraName)
        {
            object SinputData = oar.Parameters[paraName];
            string userInputValuePara = SinputData.ToString();

            try
            {
                // Got the real user input, refer to the example bootMenuFucBrand
                ParameterDetail pd = (ParameterDetail)m_InputData[paraName];
                Dictionary<string, string> optionsDic = pd.parameterValidateValues.DumpDicData();
                foreach (string key in optionsDic.Keys)
                {
                    // break keeps the first matching key in the dictionary's enumeration order
                    // when several values are equal.
                    if (SinputData.ToString().ToLower().Trim() == optionsDic[key].ToLower().Trim())
                    {
                        userInputValuePara = key;
                        break;
                    }
                }

                return userInputValuePara;
            }
            catch
            {
                return userInputValuePara;
            }

        }

        /// <summary>
        /// function CheckInputByServSpecific
        /// </summary>
        /// <param name="oar"></param>
        /// <param name="limitedNotCheckPlat"> some params are platform specific, for example bootMenuFUCBrand, only shows up on Gen8/Gen9, 
        ///                                     we want to check them for RCU based platforms
        ///                                     so for this kind of parameters just do some manual mapping, instead of using the InvokeMethod based system.
        ///                                     for example bootMenuFUCBrand, only support IML 27H+
        /// </param>
        /// <returns></returns>
        protected bool CheckInputByServSpecific(HPBIOSSSHConnectionRecord oar,
                                                        string paraName,
                                                        params int[] limitedNotCheckPlat)
        {
            // Checks one bound parameter and, on rejection, sets the Error status, appends an
            // empty ConrepName entry and a resource message, then returns false; a null value
            // passes. With no RCU data file, platform numbers above 8 are checked against the REST
            // schema unless 9 is in limitedNotCheckPlat, and lower platforms pass. With an RCU
            // data file, 8 in the list skips the check; otherwise the value is mapped to its RCU
            // value and, for OPTION features, must be contained in one of the valid options.
            try
            {
                Dictionary<int, string> Cpld_NotManual = new Dictionary<int,string>();
                foreach(int iPlat in limitedNotCheckPlat)
                {
                    // Dictionary.Add throws on a repeated platform number, for example (9, 9), so
                    // the whole check then returns false through the catch.
                    Cpld_NotManual.Add(iPlat, "");
                }

                object SinputData = oar.Parameters[paraName];
                if (SinputData == null)
                {
                    return true;
                }

                //
                // if detect its SPP, get the real user input
                // the real user input is the value in Dictionary, not the key.
                //
                string userInputValuePara = GetRealUserInput(oar, paraName);
                // An RCU data file path that is null, empty or only whitespace selects the non-RCU
                // branch.
                if (oar.Connection.ConnectionInfo.RcuDataFile == null || oar.Connection.ConnectionInfo.RcuDataFile.Trim() == "")
                {
                    int platformVal = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // For example, platform 9 with no RCU file goes to the REST schema check,
                    // while platform 8 returns true at once.
                    if (platformVal > 8)
                    {
                        if(Cpld_NotManual.ContainsKey(9))
                        {
                            return true;
                        }
                        else
                        {
                            //Gen9 and later platforms, use swagger schema to check.
                            if (!CheckInputByGen9Schema(oar, paraName, userInputValuePara))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }

                if (Cpld_NotManual.ContainsKey(8))
                {
                    return true;
                }

                string SInputData = SinputData.ToString();

                // Using manual schema
                if (!oar.ParameterMapToRcuName.ContainsKey(paraName) ||
                     oar.ParameterMapToRcuName[paraName].Count <= 0 ||
                      oar.ParameterMapToRcuName[paraName][0].ToLower() == "")
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), paraName));

                    return false;
                }

                string featureName = oar.ParameterMapToRcuName[paraName][0];
                if (featureName.Trim() == "" || featureName == null)
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), paraName));

                    return false;
                }

                // convert from the user input to the RCU value first, since the validation is based on the RCU value..
                string inputValue = SInputData;
                // The map lookup uses the raw bound text before trimming, so a value with
                // surrounding spaces is not converted.
                if (oar.ParameterMapConrepValueToRcuValues[paraName].Keys.Count > 0 &&
                     oar.ParameterMapConrepValueToRcuValues[paraName].ContainsKey(inputValue))
                {
                    inputValue = oar.ParameterMapConrepValueToRcuValues[paraName][inputValue];
                }

                // Lowering and trimming happen after conversion, so option matching sees the
                // converted RCU value rather than the raw input.
                inputValue = inputValue.Trim().ToLower();

                SelviDor.Data.IDataAdapter rcuAp = new SelviDor.Data.RCUAdapter();
                bool bValid = false;
                SelviDor.Data.AData resData = rcuAp.Select(oar, featureName);
                if (resData.Status != SelviDor.Data.ADataReCode.SUCCESS)
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), paraName));

                    return false;
                }

                // FeatureType is upper-cased and trimmed first, so ' option ' counts as OPTION;
                // NUMBER, STRING and unrecognised types pass without a value check.
                switch (((SelviDor.Data.RCUAdapter.RCUData)resData.DataObjects[0]).FeatureType.ToUpper().Trim())
                {
                    case "NUMBER":
                    case "STRING":
                        //do nothing at this moment..
                        break;
                    case "OPTION":
                        foreach (string vo in ((SelviDor.Data.RCUAdapter.RCUData)resData.DataObjects[0]).ValidOptions)
                        {
                            // Containment, not equality, decides validity: the input able is
                            // accepted when an option reads enabled, and an empty input matches
                            // any option.
                            if (vo.ToLower().Trim().Contains(inputValue))
                            {
                                bValid = true;
                                break;
                            }
                        }

                        if (!bValid)
                        {
                            oar.ConrepName.Add("");
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"), 
                                                    userInputValuePara, paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));
                            return false;
                        }
                        break;
                    default:
                        break;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        protected bool CheckInputByServSpecific(HPBIOSSSHConnectionRecord oar,
                                                        string paraName)
        {
            // Performs the same check as the params overload, but with no list of platforms to
            // skip, and it reports mapping and RCU lookup failures with MSG_WRONG_VALUE_INPUT_1
            // instead of MSG_PLATFORM_NOT_MEET_SET. It reads ParameterMapToRcuName[paraName]
            // directly, so if that lookup throws, the catch returns false without setting a status
            // or message.
            try
            {
                object SinputData = oar.Parameters[paraName];
                if (SinputData == null)
                {
                    return true;
                }

                //
                // if detect its SPP, get the real user input
                // the real user input is the value in Dictionary, not the key.
                //
                string userInputValuePara = GetRealUserInput(oar, paraName);

                if (oar.Connection.ConnectionInfo.RcuDataFile == null || oar.Connection.ConnectionInfo.RcuDataFile.Trim() == "")
                {
                    int platformVal = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Without an RCU file, only platform numbers above 8 are checked, against the
                    // REST schema; lower ones return true.
                    if (platformVal > 8)
                    {
                        //Gen9 and later platforms, use swagger schema to check.
                        if (!CheckInputByGen9Schema(oar, paraName, userInputValuePara))
                        {
                            return false;
                        }
                    }
                    return true;
                }

                string SInputData = SinputData.ToString();

                // Using manual schema
                if (oar.ParameterMapToRcuName[paraName].Count <= 0)
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"), 
                                            userInputValuePara, paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));

                    return false;
                }

                string featureName = oar.ParameterMapToRcuName[paraName][0];
                if (featureName.Trim() == "" || featureName == null)
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"), 
                                        userInputValuePara, paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));

                    return false;
                }

                // convert from the user input to the RCU value first, since the validation is based on the RCU value..
                string inputValue = SInputData;
                // As in the other overload, only an exact match of the untrimmed bound text is
                // converted to an RCU value.
                if (oar.ParameterMapConrepValueToRcuValues[paraName].Keys.Count > 0 &&
                     oar.ParameterMapConrepValueToRcuValues[paraName].ContainsKey(inputValue))
                {
                    inputValue = oar.ParameterMapConrepValueToRcuValues[paraName][inputValue];
                }

                inputValue = inputValue.Trim().ToLower();

                SelviDor.Data.IDataAdapter rcuAp = new SelviDor.Data.RCUAdapter();
                bool bValid = false;
                SelviDor.Data.AData resData = rcuAp.Select(oar, featureName);
                if (resData.Status != SelviDor.Data.ADataReCode.SUCCESS)
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"), 
                        userInputValuePara, paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));

                    return false;
                }

                switch (((SelviDor.Data.RCUAdapter.RCUData)resData.DataObjects[0]).FeatureType.ToUpper().Trim())
                {
                    case "NUMBER":
                    case "STRING":
                        //do nothing at this moment..
                        break;
                    case "OPTION":
                        foreach (string vo in ((SelviDor.Data.RCUAdapter.RCUData)resData.DataObjects[0]).ValidOptions)
                        {
                            if (vo.ToLower().Trim().Contains(inputValue))
                            {
                                bValid = true;
                                break;
                            }
                        }

                        if (!bValid)
                        {
                            oar.ConrepName.Add("");
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"),
                                                    userInputValuePara, paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));
                            return false;
                        }
                        break;
                    default:
                        break;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// the InputType:onRomFlash should behave different because the mapped RCU name has different
        /// EX:if valule == "All", should cat("OnRomFlashEnableBat", "OnRomFlashEnableBackupROM")
        /// </summary>
        protected bool CheckInputByServSpecific(HPBIOSSSHConnectionRecord oar,
                                                         string paraName,
                                                         bool isMultiRCUNode)
        {
            // Serves parameters mapped to several RCU features. A null value, or a record with no
            // RCU data file, passes. Otherwise the parameter needs at least two mapped feature
            // names, none of them blank, and the RCU adapter must be able to select each one; the
            // input value is not compared with any option list here.
            try
            {
                object SinputData = oar.Parameters[paraName];
                if (SinputData == null)
                {
                    return true;
                }

                //
                // if detect its SPP, get the real user input
                // the real user input is the value in Dictionary, not the key.
                //
                string userInputValuePara = GetRealUserInput(oar, paraName);

                if (oar.Connection.ConnectionInfo.RcuDataFile == null ||
                     oar.Connection.ConnectionInfo.RcuDataFile.Trim() == "" ||
                      SinputData == null)
                {
                    return true;
                }

                // OnRomFlashEnable represents both OnRomFlashEnableBat and OnRomFlashEnableBackupROM
                string inputValue = SinputData.ToString();
                // Count <= 1 rejects a single mapping: one feature name fails here, while two go
                // on to the checks below.
                if (oar.ParameterMapToRcuName[paraName].Count <= 1)
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"),
                                                              userInputValuePara, paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));

                    return false;
                }

                List<string> rcuFeatureNames = oar.ParameterMapToRcuName[paraName];
                // Every name is checked for blanks before any RCU lookup, so a blank second name
                // fails without the first being selected.
                foreach (string rcuFeature in rcuFeatureNames)
                {
                    if (rcuFeature.Trim() == "" || rcuFeature == null)
                    {
                        oar.ConrepName.Add("");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"),
                                                                  userInputValuePara, paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));

                        return false;
                    }
                }

                SelviDor.Data.IDataAdapter rcuAp = new SelviDor.Data.RCUAdapter();
                SelviDor.Data.AData resData;
                // Stops at the first feature the adapter cannot select; earlier successful selects
                // leave nothing on the record.
                foreach (string rcuFeature in rcuFeatureNames)
                {
                    resData = rcuAp.Select(oar, rcuFeature);
                    if (resData.Status != SelviDor.Data.ADataReCode.SUCCESS)
                    {
                        oar.ConrepName.Add("");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"),
                            userInputValuePara, paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));

                        return false;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the value against REST schema data. The parameter's first conrep name is mapped
        /// to a REST name, and the bound value is converted through DicConrepValue2RESTValue when a
        /// mapping exists, then lowered, trimmed and stripped of underscores. For ENUMERATION
        /// attributes the result must be contained in one of the lowered, trimmed enum keys; other
        /// types pass. Failures set Error, add an empty ConrepName entry and a message, which
        /// quotes userInputDisplayValue for a bad value.
        /// </summary>
        private bool CheckInputByGen9Schema(HPBIOSSSHConnectionRecord oar, string paraName, string userInputDisplayValue)
        {
            try
            {
                object SinputData = oar.Parameters[paraName];
                string SInputData = SinputData.ToString();

                // Using manual schema
                if (!oar.ParameterMapToConrepName.ContainsKey(paraName) || 
                    oar.ParameterMapToConrepName[paraName].Count <= 0 || 
                    oar.ParameterMapToConrepName[paraName][0].Trim() == "")
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), paraName));

                    return false;
                }

                string conrepName = oar.ParameterMapToConrepName[paraName][0];
                // If this lookup throws for a name missing from the REST map, the catch returns
                // false with no status or message set.
                string featureName = HPBIOSGEN9Data.GetInstance().DicConrepName2RESTName[conrepName];
                if (featureName == null || featureName.Trim() == "" || featureName.ToLower().Trim() == "n/a")
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), paraName));

                    return false;
                }

                // convert from the user input to the REST value first, since the validation is based on the REST value..
                string inputValue = SInputData;
                if (HPBIOSGEN9Data.GetInstance().DicConrepValue2RESTValue.ContainsKey(conrepName) &&
                    HPBIOSGEN9Data.GetInstance().DicConrepValue2RESTValue[conrepName].Keys.Count > 0 &&
                     HPBIOSGEN9Data.GetInstance().DicConrepValue2RESTValue[conrepName].ContainsKey(inputValue))
                {
                    inputValue = HPBIOSGEN9Data.GetInstance().DicConrepValue2RESTValue[conrepName][inputValue];
                }

                // Underscores are removed from the input only; for example, Ena_bled becomes
                // enabled and then matches a key reading Enabled.
                inputValue = inputValue.Trim().ToLower().Replace("_", "");

                SelviDor.Data.IDataAdapter restApiAdapter = new SelviDor.Data.RestAPIAdapter();
                bool bValid = false;
                SelviDor.Data.AData data2 = restApiAdapter.Select(oar, featureName);
                if (data2.Status != SelviDor.Data.ADataReCode.SUCCESS)
                {
                    oar.ConrepName.Add("");
                    oar.Status = SelviDortatus.Error;
                    oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), 
                                                        paraName));

                    return false;
                }

                // The attribute type is compared by its text, so only a type whose name reads
                // ENUMERATION in any case gets the value check.
                switch (((SelviDor.Data.RestAPIAdapter.RestData)data2.DataObjects[0]).NodeArribute.Type.ToString().ToUpper().Trim())
                {
                    case "ENUMERATION":
                        foreach (KeyValuePair<string, string> kv in ((SelviDor.Data.RestAPIAdapter.RestData)data2.DataObjects[0]).NodeArribute.EnumValues)
                        {
                            if (kv.Key.ToLower().Trim().Contains(inputValue))
                            {
                                bValid = true;
                                break;
                            }
                        }

                        if (!bValid)
                        {
                            oar.ConrepName.Add("");
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"), 
                                userInputDisplayValue, paraName, oar.Connection.ConnectionInfo.OriginatingPlatform));
                            return false;
                        }
                        break;
                    default:
                        break;
                }

                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// function InitAllOtherParameters.
        /// function: the child command class can overwrite it.
        /// </summary>
        protected virtual void InitAllOtherParameters()
        {
        }

        /// <summary>
        /// function InitAllOtherParameterProperties.
        /// function: the child command class can overwrite it.
        /// </summary>
        protected virtual void InitAllOtherParameterProperties()
        {
        }

        /// <summary>
        /// function TestHPBIOSConnection.
        /// </summary>
        private void TestHPBIOSConnection(List<HPBIOSRecord> HPBIOSRecords,
            ref List<HPBIOSRecord> new_HPBIOSRecords)
        {
            // Each record's Connection.Test result splits the input: passing records are copied to
            // new_HPBIOSRecords in order, while failing ones get Error status and an
            // MSG_CONN_DISCONNECT exception and remain only in the original list.
            foreach (HPBIOSSSHConnectionRecord item in HPBIOSRecords)
            {
                if (item.Connection.Test())
                {
                    new_HPBIOSRecords.Add(item);
                }
                else
                {
                    item.Status = SelviDortatus.Error;
                    item.RecordException = new Exception(HPBIOSSingletonResource.GetInstance().GetString("MSG_CONN_DISCONNECT"));
                }
            }
        }
    }
}
