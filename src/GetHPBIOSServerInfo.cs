/*
 * Reads server identity settings for each server record and stores them on that record as parallel
 * lists of names and values. After the get command runs, each setting is looked up by its raw
 * conrep name through GetConrepValue, which is given the same result list for the whole record.
 * The name is then overwritten with a display label, so ConrepName and ConrepValue stay aligned by
 * index. The asset-tag settings depend on the platform number: below 9 the plain names are read,
 * otherwise the UEFI variants. A failure on one record is stored on that record and the loop moves
 * on to the next.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSServerInfo")]
    public class GetHPBIOSServerInfo : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSServerInfo()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platform_num;
            List<string> result;
            // The foreach casts every element to HPBIOSSSHConnectionRecord. An element of another
            // type throws InvalidCastException here, outside the try, which ends the whole loop.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {                    
                    oar.NotReplaceList.Add("ServerName", "ServerName");
                    oar.NotReplaceList.Add("ServerAssetTag", "ServerAssetTag");
                    oar.NotReplaceList.Add("ServerPrimaryOS", "ServerPrimaryOS");
                    oar.NotReplaceList.Add("ServerOtherInfo", "ServerOtherInfo");

                    // The platform number decides which asset-tag names are read. For example, 8
                    // takes the IMD_ServerAssetTag branch and 9 takes the UEFI branch.
                    platform_num = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    result = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    oar.ConrepName.Add("IMD_ServerName");
                    // The lookup key is the raw name just appended. It must be read before the
                    // next line replaces it with the display label, or the lookup would use the
                    // label instead.
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "ServerName";
                    if (platform_num < 9)
                    {
                        oar.ConrepName.Add("IMD_ServerAssetTag");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "ServerAssetTag";

                        // On this branch Asset_Tag_Protection keeps its raw name, while the UEFI
                        // branch relabels its counterpart as AssetTagProtection.
                        oar.ConrepName.Add("Asset_Tag_Protection");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    }
                    else
                    {
                        oar.ConrepName.Add("Asset_Tag_UEFI");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "ServerAssetTag";

                        oar.ConrepName.Add("Asset_Tag_Protection_UEFI");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "AssetTagProtection";                        
                    }
                    oar.ConrepName.Add("IMD_ServerPrimaryOS");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "ServerPrimaryOS";

                    oar.ConrepName.Add("IMD_ServerMiscInfo");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "ServerOtherInfo";

                    oar.ConrepName.Add("Power-on_Logo");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "PowerOnLogo";

                    // result is the list passed by ref into every GetConrepValue call above, and
                    // it becomes the record's output.
                    oar.Result = result;
                }
                catch (Exception ex)
                {
                    oar.RecordException = ex;
                }
                
                
            }
        }
    }//end of class
}
