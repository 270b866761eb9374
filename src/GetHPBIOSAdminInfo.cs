/*
 * Collects the administrator contact fields from the conrep XML data file of each connected record
 * after running the get command. Each field is looked up by its IMD_ section name and its value is
 * appended to ConrepValue. Its ConrepName slot is then renamed to the public parameter name, so
 * the two lists stay aligned by index. The pager field is read only for platform numbers below 9.
 * An exception is stored on its record instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management;

namespace SelviDor
{
    /// <summary>
    /// cmdlet Get-HPBIOSAdminInfo.
    /// function: Get-HPBIOSAdminInfo.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "HPBIOSAdminInfo")]
    public class GetHPBIOSAdminInfo : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSAdminInfo()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        /// <summary>
        /// override function ProcessCommand.
        /// </summary>
        /// <param name="HPBIOSRecords">HPBIOS records.</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // These four entries are added before the get command runs. If Add rejects a
                    // key that is already present, the catch stores the exception and nothing else
                    // is read for this record.
                    oar.NotReplaceList.Add("AdminName", "AdminName");
                    oar.NotReplaceList.Add("AdminPhoneNumber", "AdminPhoneNumber");
                    oar.NotReplaceList.Add("AdminPagerNumber", "AdminPagerNumber");
                    oar.NotReplaceList.Add("AdminOtherInfo", "AdminOtherInfo");

                    List<string> sectionResult = new List<string>();

                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    // platformVal decides whether the pager section is read. With 8 it is read,
                    // giving four ConrepName entries; with 9 or more it is skipped, giving three.
                    int platformVal = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    oar.ConrepName.Add("IMD_AdminName");
                    oar.ConrepValue.Add(this.GetConrepValue(ref sectionResult,
                                                                    oar.Connection.ConnectionInfo.ConrepDataFile,
                                                                     oar.ConrepName[oar.ConrepName.Count - 1]));
                    // Renaming after the lookup keeps the section name used for the XML query
                    // separate from the name reported to the caller.
                    oar.ConrepName[oar.ConrepName.Count - 1] = "AdminName";
                    oar.ConrepName.Add("IMD_AdminPhone");
                    oar.ConrepValue.Add(this.GetConrepValue(ref sectionResult,
                                                                    oar.Connection.ConnectionInfo.ConrepDataFile,
                                                                     oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "AdminPhoneNumber";
                    if (platformVal < 9)
                    {
                        oar.ConrepName.Add("IMD_AdminPager");
                        oar.ConrepValue.Add(this.GetConrepValue(ref sectionResult,
                                                                        oar.Connection.ConnectionInfo.ConrepDataFile,
                                                                         oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "AdminPagerNumber";
                    }
                    oar.ConrepName.Add("IMD_AdminMisc");
                    oar.ConrepValue.Add(this.GetConrepValue(ref sectionResult,
                                                                    oar.Connection.ConnectionInfo.ConrepDataFile,
                                                                     oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "AdminOtherInfo";
                    // Holds the outer XML of each section found, in lookup order. A section that
                    // is not found adds nothing here, while its ConrepValue entry is null.
                    oar.Result = sectionResult;
                }
                catch (Exception ex)
                {
                    oar.RecordException = ex;
                }
            }
        }
    }
}
