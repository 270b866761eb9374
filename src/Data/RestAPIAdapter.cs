/*
 * Looks up one schema attribute, and the dependencies that point at it, from cached schema data
 * chosen for the connection's platform. Select asks GetHPRESTSchemaData for the STATIC source.
 * That method scans the cached schema list and keeps entries whose system id and product name
 * match the connection's family and platform. Among those it picks one by how many days the
 * connection's ROM date lies after the entry's date. Select then wraps the named attribute and its
 * dependencies in a single RestData. Refresh, Commit and Update return null, and the DYNAMIC
 * source yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SelviDor.Data
{
    internal class RestAPIAdapter : IDataAdapter
    {
        /// <summary>
        /// Chooses where schema data comes from; only STATIC performs a lookup.
        /// </summary>
        private enum DataSource
        {
            UNKNOWN = 0,
            STATIC = 1,
            DYNAMIC = 2,
        }
        /// <summary>
        /// Result record of Select. NodeDependencies starts empty so Select can append to it.
        /// NodeCurrentData is not set by Select.
        /// </summary>
        public class RestData
        {
            private HPRESTSchemaData.RESTAttribute nodeArribute;
            private List<HPRESTSchemaData.RESTDependency> nodeDependencies;
            private Object nodeCurrentData;

            public HPRESTSchemaData.RESTAttribute NodeArribute
            {
                get
                {
                    return nodeArribute;
                }
                set
                {
                    this.nodeArribute = value;
                }
            }

            public List<HPRESTSchemaData.RESTDependency> NodeDependencies
            {
                get
                {
                    return nodeDependencies;
                }
                set
                {
                    this.nodeDependencies = value;
                }
            }

            public Object NodeCurrentData
            {
                get
                {
                    return nodeCurrentData;
                }
                set
                {
                    this.nodeCurrentData = value;
                }
            }
            public RestData()
            {
                this.nodeDependencies = new List<HPRESTSchemaData.RESTDependency>();
            }
        }
        public AData Refresh(HPBIOSSSHConnectionRecord oar)
        {
            return null;
        }

        public AData Commit(HPBIOSSSHConnectionRecord oar)
        {
            return null;
        }
		/// <summary>
		/// selectString is used as the key into Attributes. A dependency is kept when its
		/// DependencyFor equals selectString by ordinal string comparison.
		/// </summary>
		public AData Select(HPBIOSSSHConnectionRecord oar, string selectString)
        {
            AData ret = new AData();
            try
            {
                HPRESTSchemaData hpSchemaData = GetHPRESTSchemaData(oar, DataSource.STATIC);
                if (hpSchemaData == null)
                {
                    ret.Status = ADataReCode.FAILURE;
                    ret.Msg.Add("Failed to find corresponding schema data");
                    return ret;
                }
                RestData restData = new RestData();

                if (!hpSchemaData.Attributes.ContainsKey(selectString))
                {
                    ret.Status = ADataReCode.FAILURE;
                    ret.Msg.Add(String.Format("Failed to find corresponding {0}'s atrribute", selectString));
                    return ret;
                }
                restData.NodeArribute = hpSchemaData.Attributes[selectString];
                foreach (HPRESTSchemaData.RESTDependency dependency in hpSchemaData.Dependencies)
                {
                    if (dependency.DependencyFor == selectString)
                    {
                        restData.NodeDependencies.Add(dependency);
                    }
                }
                ret.DataObjects.Add(restData);
            }
            catch (Exception exc)
            {
                ret.Status = ADataReCode.FAILURE;
                ret.Msg.Add(exc.Message);
                return ret;
            }

            // When this point is reached exactly one RestData has been added, so the result is
            // SUCCESS.
            if (ret.DataObjects.Count == 1)
                ret.Status = ADataReCode.SUCCESS;

            return ret;
        }

        public AData Update(HPBIOSSSHConnectionRecord oar, string selectString, string inputValue)
        {
            return null;
        }
		
        /// <summary>
        /// Returns null for DYNAMIC or unknown sources, when nothing matches, and whenever anything
        /// throws, for example a null field or an unparsable date.
        /// </summary>
        private HPRESTSchemaData GetHPRESTSchemaData(HPBIOSSSHConnectionRecord oar, DataSource dataSource)
        {
            HPRESTSchemaData ret = null;
            try
            {
                switch (dataSource)
                {
                    case DataSource.STATIC:
                        List<HPRESTSchemaData> dataList = HPBIOSGEN9Data.GetInstance().AllSchemaData;
                        int minMatchValue = 0;
                        string pattern = @"\d{2}/\d{2}/\d{4}";

                        foreach (HPRESTSchemaData data in dataList)
                        {
                            // Family match is case-insensitive equality after trimming.
                            if (data.SystemId.ToLower().Trim() == oar.Connection.ConnectionInfo.OriginatingFamily.ToLower().Trim())
                            {
                                //remove " ", so removing white space error while finding platform, e.g.DL360 GEN 10 and DL360 PRO GEN 10

                                string sourceProductName = data.ProductName.Replace(" ", "").ToLower().Trim();
                                // The cached name loses all spaces. The target is lower-cased with
                                // "proliant" removed and then trimmed. If the target has two or
                                // more words, each of the first two must appear in the cached
                                // name: "ProLiant DL360 Gen10" becomes "dl360 gen10", and both
                                // words are found in "dl360gen10plus". Words after the second are
                                // ignored.
                                string targetProductName = oar.Connection.ConnectionInfo.OriginatingPlatform.ToLower().Replace("proliant", "").Trim();
                                if (targetProductName.Split(' ').Count() > 1)
                                {
                                    if (sourceProductName.Contains(targetProductName.Split(' ')[0]) == false)
                                    {
                                        continue;
                                    }
                                    if (sourceProductName.Contains(targetProductName.Split(' ')[1]) == false)
                                    {
                                        continue;
                                    }

                                }
                                else
                                {
                                    if (sourceProductName.Contains(targetProductName) == false)
                                    {
                                        continue;
                                    }
                                }

                                MatchCollection sourceMatches = Regex.Matches(oar.Connection.ConnectionInfo.OriginatingRomDate, pattern);
                                MatchCollection cachedMatches = Regex.Matches(data.BiosVersion, pattern);

                                // Each side must contain exactly one date in the pattern. If
                                // either has none or several, the method returns the best entry
                                // found so far and skips all later entries.
                                if (sourceMatches.Count > 1 || cachedMatches.Count > 1 || sourceMatches.Count == 0 || cachedMatches.Count == 0)
                                {
                                    return ret;
                                }

                                // The difference is the days from the cached date to the ROM date
                                // plus one. A ROM date nine days after the cached date gives 10,
                                // and a same-day match gives 1, so minMatchValue stays above zero.
                                // A later match then replaces the kept entry only when its value
                                // is strictly smaller, so ties keep the earlier entry. When the
                                // cached date is later, the value is zero or below, and the next
                                // match takes the else branch and overwrites it.
                                if (minMatchValue > 0)
                                {
                                    TimeSpan dateTimeSpan = DateTime.ParseExact(sourceMatches[0].Value, "MM/dd/yyyy", null) - DateTime.ParseExact(cachedMatches[0].Value, "MM/dd/yyyy", null);
                                    int dayDifference = dateTimeSpan.Days + 1;

                                    if (dayDifference < minMatchValue)
                                    {
                                        minMatchValue = dayDifference;
                                        ret = data;
                                    }
                                }
                                else
                                {
                                    minMatchValue = (DateTime.ParseExact(sourceMatches[0].Value, "MM/dd/yyyy", null) - DateTime.ParseExact(cachedMatches[0].Value, "MM/dd/yyyy", null)).Days + 1;
                                    ret = data;
                                }
                            }
                        }

                        break;
                    case DataSource.DYNAMIC:
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                return null;
            }
            return ret;
        }
    }
}
