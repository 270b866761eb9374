/*
 * Builds an in-memory model of a BIOS REST schema from a PowerShell object tree and applies its
 * dependency rules to a Conrep XML file. The HPRESTSchemaData constructor reads product details,
 * then walks RegistryEntries to build three things: RESTAttribute entries keyed by name, a list of
 * RESTDependency rules, and a flat map of default base-config values. Each RESTDependency keeps
 * ordered source terms and one target. ProcessDependency reads the source settings from the XML,
 * translates them to REST values through the HPBIOSGEN9Data maps and folds the terms left to
 * right. It then either rewrites and saves the target section or reports that the dependency locks
 * its own attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Management.Automation;
using System.Security.Principal;

namespace SelviDor
{
    /// <summary>
    /// Its public collections are filled only by the constructor and are never rebuilt afterwards.
    /// </summary>
    public class HPRESTSchemaData
    {
        public string FilePath { get; set; }
        public string ProductName { get; set; }
        public string SystemId { get; set; }
        public string BiosVersion { get; set; }        

        /// <summary>
        /// Keyed by each attribute's Name; null when RegistryEntries or its Attributes member is
        /// absent. A second attribute with the same Name makes the constructor throw.
        /// </summary>
        public Dictionary<string, RESTAttribute> Attributes;
        /// <summary>
        /// Null unless RegistryEntries has a Dependencies member; the order follows the input
        /// array.
        /// </summary>
        public List<RESTDependency> Dependencies;

        public class RESTAttribute
        {
            /// <summary>
            /// Enumeration is the first member and so the default value of Type when no name
            /// matches.
            /// </summary>
            public enum RESTAttributeType
            {
                Enumeration,
                String,
                Integer,
                Password
            }

            public string Name { get; set; }
            public string DisplayName { get; set; }
            public string HelpText { get; set; }
            public string WarningText { get; set; }
            public RESTAttributeType Type { get; set; }
            /// <summary>
            /// Maps ValueName to ValueDisplayName; only filled for Enumeration attributes whose
            /// Value member is an array, otherwise null.
            /// </summary>
            public Dictionary<string, string> EnumValues;
            /// <summary>
            /// Holds MaxLength for String and Password attributes and UpperBound for Integer ones;
            /// MinLimit mirrors this with MinLength or LowerBound. Both stay 0 when the member is
            /// absent.
            /// </summary>
            public int MaxLimit { get; set; }
            public int MinLimit { get; set; }
            public int ScalarIncrement { get; set; }
            public string ValueExpression { get; set; }
            public bool ReadOnly { get; set; }
            public bool GrayOut { get; set; }
            public bool Immutable { get; set; }
            public string CurrentValue { get; set; }

            public RESTAttribute(PSObject p)
            {
                // Every member is read only when Type is present; without it the attribute keeps
                // default values for everything, even its Name.
                if (p.Properties["Type"] != null)
                {
                    // Matching ignores case because of ToLower. An unrecognised name leaves Type
                    // at its default, Enumeration, so the enumeration branch below runs for it.
                    string typename = ((string)p.Properties["Type"].Value).ToLower();
                    if (typename == "enumeration")
                        Type = RESTAttributeType.Enumeration;
                    else if (typename == "string")
                        Type = RESTAttributeType.String;
                    else if (typename == "integer")
                        Type = RESTAttributeType.Integer;
                    else if (typename == "password")
                        Type = RESTAttributeType.Password;
                    if (p.Properties["Name"] != null)
                        this.Name = (string)p.Properties["Name"].Value;
                    if (p.Properties["DisplayName"] != null)
                        this.DisplayName = (string)p.Properties["DisplayName"].Value;
                    if (p.Properties["HelpText"] != null)
                        this.HelpText = (string)p.Properties["HelpText"].Value;
                    if (p.Properties["WarningText"] != null)
                        this.WarningText = (string)p.Properties["WarningText"].Value;
                    if (p.Properties["CurrentValue"] != null)
                        this.CurrentValue = (string)p.Properties["CurrentValue"].Value;
                    if (p.Properties["ReadOnly"] != null)
                        this.ReadOnly = (bool)p.Properties["ReadOnly"].Value;
                    if (p.Properties["GrayOut"] != null)
                        this.GrayOut = (bool)p.Properties["GrayOut"].Value;
                    if (p.Properties["Immutable"] != null)
                        this.Immutable = (bool)p.Properties["Immutable"].Value;

                    if (this.Type == RESTAttributeType.Password || this.Type == RESTAttributeType.String)
                    {
                        if (p.Properties["ValueExpression"] != null)
                            this.ValueExpression = (string)p.Properties["ValueExpression"].Value;
                        if (p.Properties["MaxLength"] != null)
                            this.MaxLimit = (int)p.Properties["MaxLength"].Value;
                        if (p.Properties["MinLength"] != null)
                            this.MinLimit = (int)p.Properties["MinLength"].Value;                        
                    }
                    else if(this.Type == RESTAttributeType.Integer)
                    {
                        if (p.Properties["UpperBound"] != null)
                            this.MaxLimit = (int)p.Properties["UpperBound"].Value;
                        if (p.Properties["LowerBound"] != null)
                            this.MinLimit = (int)p.Properties["LowerBound"].Value;
                        if (p.Properties["ScalarIncrement"] != null)
                            this.ScalarIncrement = (int)p.Properties["ScalarIncrement"].Value;                        
                    }
                    else if(this.Type == RESTAttributeType.Enumeration)
                    {
                        // Each element must expose ValueName and ValueDisplayName; a repeated
                        // ValueName makes Dictionary.Add throw.
                        if (p.Members["Value"] != null && p.Members["Value"].Value is object[])
                        {
                            if (this.EnumValues == null)
                                this.EnumValues = new Dictionary<string, string>();
                            foreach (PSObject d in (object[])p.Members["Value"].Value)
                                this.EnumValues.Add((string)d.Members["ValueName"].Value, (string)d.Members["ValueDisplayName"].Value);                            
                        }
                    }
                }
            }
        }

        public class RESTDependency
        {
            /// <summary>
            /// One side of a dependency: either the MapFrom fields of a source term or the MapTo
            /// fields of the target. MapTerms and MapCondition are set only for sources.
            /// </summary>
            public class MapItem
            {
                public string MapAttribute { get; set; }
                public string MapProperty { get; set; }
                public Object MapValue { get; set; }
                public string MapTerms { get; set; }
                public string MapCondition { get; set; }
            }            
            public string DependencyFor { get; set; }
            /// <summary>
            /// Source attribute names in MapFrom order. ProcessDependency walks this list, so the
            /// order decides how the terms combine. It is null when the input has no Dependency
            /// member, which ProcessDependency treats as nothing to check.
            /// </summary>
            private List<string> MapFromAttributes { get; set; }
            public Dictionary<string, MapItem> DicMapFromDependencies { get; set; }
            /// <summary>
            /// The single target: the key is MapToAttribute and the value its MapItem. It stays
            /// default(KeyValuePair) unless all three MapTo members exist.
            /// </summary>
            public KeyValuePair<string, MapItem> DicMapToDependencies { get; set; }

            public RESTDependency(PSObject p)
            {
                if (p.Members["DependencyFor"] != null)
                    this.DependencyFor = (string)p.Members["DependencyFor"].Value;

                if (p.Members["Dependency"] != null)
                {
                    if (this.DicMapFromDependencies == null)
                        this.DicMapFromDependencies = new Dictionary<string, MapItem>();
                    if (this.MapFromAttributes == null)
                        this.MapFromAttributes = new List<string>();

                    // From here on p is the nested Dependency object, not the outer entry; the
                    // MapTo and MapFrom members are looked up on it.
                    p = (PSObject)p.Members["Dependency"].Value;
                    if (p.Members["MapToAttribute"] != null && p.Members["MapToProperty"] != null && p.Members["MapToValue"] != null)
                    {
                        MapItem mi = new MapItem();
                        mi.MapAttribute = (string)p.Members["MapToAttribute"].Value;
                        mi.MapProperty = (string)p.Members["MapToProperty"].Value;
                        mi.MapValue = p.Members["MapToValue"].Value;
                        this.DicMapToDependencies = new KeyValuePair<string, MapItem>(mi.MapAttribute, mi);
                    }

                    if (p.Members["MapFrom"] != null && p.Members["MapFrom"].Value is object[])
                    {
                        MapItem mi;
                        foreach (PSObject map in (object[])p.Members["MapFrom"].Value)
                        {
                            mi = new MapItem();
                            if (map.Members["MapTerms"] != null)
                                mi.MapTerms = (string)map.Members["MapTerms"].Value;
                            if (map.Members["MapFromAttribute"] != null)
                                mi.MapAttribute = (string)map.Members["MapFromAttribute"].Value;
                            if (map.Members["MapFromProperty"] != null)
                                mi.MapProperty = (string)map.Members["MapFromProperty"].Value;
                            if (map.Members["MapFromCondition"] != null)
                                mi.MapCondition = (string)map.Members["MapFromCondition"].Value;
                            if (map.Members["MapFromValue"] != null)
                                mi.MapValue = map.Members["MapFromValue"].Value;
                            // The item goes into the dictionary for lookup by name and into the
                            // list for order. A repeated or missing MapFromAttribute makes Add
                            // throw, since the attribute name is the key.
                            this.DicMapFromDependencies.Add(mi.MapAttribute, mi);
                            this.MapFromAttributes.Add(mi.MapAttribute);
                        }                        
                    }

                }
            }
            /// <summary>
            /// Evaluates this dependency against the Conrep XML file at conrepdatfile. It returns
            /// false only when the conditions hold and the target is a GrayOut or ReadOnly flag set
            /// to true on the attribute named by DependencyFor. When the conditions hold and the
            /// target is CurrentValue, the target section is rewritten, the file is saved and the
            /// section's OuterXml is appended to changedsection. An empty path or a missing file
            /// returns true with no change.
            /// </summary>
            public bool ProcessDependency(string conrepdatfile, ref List<string> changedsection)
            {
                // A dependency without a target or without source terms never blocks anything.
                if (this.DependencyFor == null || this.DependencyFor == "" || this.MapFromAttributes == null)
                    return true;

                if (conrepdatfile != "" && File.Exists(HPBIOSUtil.ConvertUNCPath(conrepdatfile)))
                {
                    // Every source starts at "", meaning unknown. It stays so if the attribute has
                    // no mapped Conrep names, if no Conrep name has exactly one matching Section,
                    // or if the value has no translation.
                    Dictionary<string, string> DicRESTPorpertyValue = new Dictionary<string, string>();
                    foreach(string name in this.MapFromAttributes)
                        DicRESTPorpertyValue.Add(name, "");

                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(HPBIOSUtil.ConvertUNCPath(conrepdatfile));
                    foreach (string name in this.MapFromAttributes)
                    {
                        if(HPBIOSGEN9Data.GetInstance().DicRESTName2ConrepNames.ContainsKey(name))
                        {
                            foreach(string conrepname in HPBIOSGEN9Data.GetInstance().DicRESTName2ConrepNames[name])
                            {
                                XmlNodeList conrepnodes = xmldoc.SelectNodes("/Conrep/Section[@name='" + conrepname + "']");
                                // Only a unique Section is used; zero or several matches move on
                                // to the next Conrep name. The first unique match ends the search
                                // for this attribute even when its value has no REST translation.
                                if (conrepnodes.Count == 1)
                                {
                                    if (HPBIOSGEN9Data.GetInstance().DicConrepValue2RESTValue.ContainsKey(conrepname) && HPBIOSGEN9Data.GetInstance().DicConrepValue2RESTValue[conrepname].ContainsKey(conrepnodes[0].InnerText))
                                        DicRESTPorpertyValue[name] = HPBIOSGEN9Data.GetInstance().DicConrepValue2RESTValue[conrepname][conrepnodes[0].InnerText];
                                    else
                                        DicRESTPorpertyValue[name] = "";
                                    break;
                                }
                            }
                        }
                    }

                    // Holds the running result of the left-to-right fold over the source terms; it
                    // starts false.
                    bool bvalid = false;
                    foreach (string name in this.MapFromAttributes)
                    {
                        MapItem mi = this.DicMapFromDependencies[name];
                        bool bTerm = false;
                        // An unknown source value is skipped entirely and leaves bvalid as it was
                        // rather than counting as false. If the first source is skipped and the
                        // next has "&&", that term starts from false.
                        if (DicRESTPorpertyValue[name] == "")
                            continue;
                        // Only CurrentValue sources are compared; any other MapFromProperty leaves
                        // bTerm false. Only the conditions == and != are recognised, and the
                        // string comparison is exact and case-sensitive.
                        if(mi.MapProperty == "CurrentValue")
                        {
                            if (mi.MapCondition == "==" && (string)mi.MapValue == DicRESTPorpertyValue[name])
                                bTerm = true;
                            else if (mi.MapCondition == "!=" && (string)mi.MapValue != DicRESTPorpertyValue[name])
                                bTerm = true;
                        }

                        // Terms fold strictly left to right with no precedence. An empty MapTerms
                        // overwrites bvalid, while && and || combine with it. Example: terms
                        // (none, &&, ||) with results true, false, true give true, then false,
                        // then true. An unrecognised MapTerms leaves bvalid unchanged.
                        if(mi.MapTerms == null || mi.MapTerms == "")
                            bvalid = bTerm;
                        else if (mi.MapTerms == "&&")
                            bvalid = (bvalid == false) ? false : bTerm;
                        else if (mi.MapTerms == "||")
                            bvalid = (bvalid == true) ? true : bTerm;
                    }

                    if (bvalid)
                    {
                        // The target's MapValue is a REST value, so it has to be turned back into
                        // a Conrep value before it can be written.
                        MapItem mi = this.DicMapToDependencies.Value;
                        if (mi.MapProperty == "CurrentValue")
                        {
                            if (HPBIOSGEN9Data.GetInstance().DicRESTName2ConrepNames.ContainsKey(mi.MapAttribute))
                            {
                                foreach (string conrepname in HPBIOSGEN9Data.GetInstance().DicRESTName2ConrepNames[mi.MapAttribute])
                                {
                                    // The target is found the same way as the sources: the first
                                    // Conrep name with exactly one Section that also has a value
                                    // map is used.
                                    XmlNodeList conrepnodes = xmldoc.SelectNodes("/Conrep/Section[@name='" + conrepname + "']");
                                    if (conrepnodes.Count == 1)
                                    {
                                        string value = "";
                                        if (HPBIOSGEN9Data.GetInstance().DicConrepValue2RESTValue.ContainsKey(conrepname))
                                        {
                                            // Reverse lookup: the first Conrep value whose REST
                                            // translation equals MapValue is taken.
                                            foreach (KeyValuePair<string, string> kvp in HPBIOSGEN9Data.GetInstance().DicConrepValue2RESTValue[conrepname])
                                            {
                                                if (kvp.Value == (string)mi.MapValue)
                                                {
                                                    value = kvp.Key;
                                                    break;
                                                }
                                            }
                                            // With no matching Conrep value, the failure is logged
                                            // and the search stops without touching the file.
                                            if (value == "")
                                            {
                                                HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("fail to find value for conrep/rest feature {0}/{1}, rest value: {2}", conrepname, mi.MapAttribute, (string)mi.MapValue));
                                                break;
                                            }

                                            conrepnodes[0].InnerText = value;
                                            // InnerXml is assigned last, so its parse of value is
                                            // what the section holds when saved.
                                            conrepnodes[0].InnerXml = value;
                                        
                                            // The file is saved right after this single edit.
                                            // changedsection then receives the section's markup as
                                            // it reads after the change.
                                            xmldoc.Save(HPBIOSUtil.ConvertUNCPath(conrepdatfile));
                                            changedsection.Add(conrepnodes[0].OuterXml);
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                        else if(mi.MapProperty == "GrayOut" || mi.MapProperty == "ReadOnly")
                        {
                            // False is returned only when MapValue is an actual bool equal to true
                            // and the target attribute is this dependency's own DependencyFor; any
                            // other target leaves the result true.
                            if (mi.MapValue is bool && ((bool)mi.MapValue) == true && this.DependencyFor == mi.MapAttribute)
                                return false;

                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Missing members are skipped rather than treated as errors, so Attributes, Dependencies
        /// and BaseConfigs4Default can each stay null.
        /// </summary>
        public HPRESTSchemaData(PSObject p)
        {
            if(p.Properties["ProductName"] != null)
                this.ProductName = (string)p.Properties["ProductName"].Value;
            if (p.Properties["SystemId"] != null)
                this.SystemId = (string)p.Properties["SystemId"].Value;
            if (p.Properties["BiosVersion"] != null)
                this.BiosVersion = (string)p.Properties["BiosVersion"].Value;

            if(p.Members["RegistryEntries"] != null)
            {
                PSObject regentry = (PSObject)p.Members["RegistryEntries"].Value;
                if (regentry.Members["Attributes"] != null)
                {
                    if (this.Attributes == null)
                        this.Attributes = new Dictionary<string, RESTAttribute>();
                    object attrs = regentry.Members["Attributes"].Value;
                    if (attrs is object[])
                    {
                        foreach (PSObject attr in (object[])attrs)
                        {

                            // Entries without a Name are dropped; those with one are keyed by it.
                            if (attr.Properties["Name"] != null)
                                this.Attributes.Add((string)attr.Properties["Name"].Value, new RESTAttribute(attr));
                        }
                    }
                }
                if (regentry.Members["Dependencies"] != null)
                {
                    if (this.Dependencies == null)
                        this.Dependencies = new List<RESTDependency>();

                    object deps = regentry.Members["Dependencies"].Value;
                    if (deps is object[])
                    {
                        foreach (PSObject dep in (object[])deps)
                        {
                            this.Dependencies.Add(new RESTDependency(dep));
                        }
                    }
                }
                // The properties of every base config's default object are merged into one map. A
                // property name that appears in two configs makes Add throw.
                if (regentry.Members["BaseConfigs"] != null)
                {
                    object baseconfigs = regentry.Members["BaseConfigs"].Value;
                    if (baseconfigs is object[])
                    {
                        foreach (PSObject bc in (object[])baseconfigs)
                        {
                            if (bc.Members["default"] != null)
                            {
                                if (BaseConfigs4Default == null)
                                    BaseConfigs4Default = new Dictionary<string, object>();
                                foreach (PSPropertyInfo property in ((PSObject)bc.Members["default"].Value).Properties)
                                {
                                    BaseConfigs4Default.Add(property.Name, property.Value);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null until some BaseConfigs entry has a default member; it is filled only by the
        /// constructor above.
        /// </summary>
        public Dictionary<string, object> BaseConfigs4Default;

        
    }
}
