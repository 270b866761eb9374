/*
 * Collects a platform-dependent set of advanced ROM options for each connection record. It appends
 * option names and their looked-up values in step to ConrepName and ConrepValue, renaming some
 * entries to display labels. Platform numbers below 9 take the older option set. For example,
 * platform 8 reads System_APIC (shown as MPSTableMode), PCI_Bus_Padding_Option_Gen8 and
 * Reset_on_Boot_Device_Not_Found, while platform 9 reads PCI_Bus_Padding_Option,
 * Mixed_Power_Supply_Reporting and ACPI_RTC_Support instead. The collected lines become the
 * record's Result.
 */
using System;
using System.Collections.Generic;

using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSAdvancedSystemROMOption")]
    public class GetHPBIOSAdvancedSystemROMOption : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSAdvancedSystemROMOption()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord connRecord in HPBIOSRecords)
            {
                try
                {
                    List<string> finalResult = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                    // The tests below use both "< 9" and "> 8", which together cover every
                    // integer, so each option falls into exactly one of the two platform branches
                    // or into both.
                    int serverPlatformNum = HPBIOSUtil.GetServerPlatformNum(connRecord.Connection.ConnectionInfo.OriginatingPlatform);
                    
                    // This entry is added for every platform, even though the ACPI_RTC_Support
                    // option itself is only read when the platform number is above 8.
                    connRecord.NotReplaceNameList.Add("ACPI_RTC_Support", "ACPI_RTC_Support");
                    if (serverPlatformNum < 9)
                    {
                        connRecord.ConrepName.Add("System_APIC");
                        // As elsewhere in this method, the last name added is reused as the lookup
                        // key and may then be overwritten with a display label. A null value is
                        // still appended, which keeps both lists the same length.
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                        connRecord.ConrepName[connRecord.ConrepName.Count - 1] = "MPSTableMode";
                    }
                    connRecord.ConrepName.Add("ROM_Selection");
                    connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                    connRecord.ConrepName.Add("NMI_Debug_Button");
                    connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                    
                    //According to the latest ROM, this option need to add to Gen8.
                    if (serverPlatformNum < 9)
                    {
                        // On platform 8 and below, the Gen8 name is read and then relabelled
                        // PCIBusPaddingOption. Newer platforms keep the plain option name.
                        connRecord.ConrepName.Add("PCI_Bus_Padding_Option_Gen8");
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                        connRecord.ConrepName[connRecord.ConrepName.Count - 1] = "PCIBusPaddingOption";
                    }
                    else
                    {
                        connRecord.ConrepName.Add("PCI_Bus_Padding_Option");
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                    }

                    connRecord.ConrepName.Add("Consistent_Device_Naming");
                    connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                    connRecord.ConrepName.Add("Network_Boot_Retry_Support");
                    connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                    if (serverPlatformNum > 8)
                    {
                        connRecord.ConrepName.Add("Mixed_Power_Supply_Reporting");
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                    }
                    if (serverPlatformNum > 8)
                    {
                        connRecord.ConrepName.Add("ACPI_RTC_Support");
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                    }

                    //According to the latest ROM, this option need to add to Intel of G7.
                    if (connRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Equals("intel") && serverPlatformNum < 9)
                    {
                        // The manufacturer test is an exact, case-insensitive equality with
                        // "intel", not a substring test, and it applies only below platform 9.
                        connRecord.ConrepName.Add("Hide_Option_ROM_Messages");
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));

                        // Unlike the other options, a missing Hide_Option_ROM_Messages value is
                        // removed from both lists instead of being kept as a null entry.
                        if (connRecord.ConrepValue[connRecord.ConrepValue.Count - 1] == null)
                        {
                            connRecord.ConrepName.RemoveAt(connRecord.ConrepName.Count - 1);
                            connRecord.ConrepValue.RemoveAt(connRecord.ConrepValue.Count - 1);
                        }
                    }

                    if (serverPlatformNum < 9)
                    {
                        connRecord.ConrepName.Add("Reset_on_Boot_Device_Not_Found");
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                        connRecord.ConrepName[connRecord.ConrepName.Count - 1] = "ResetOnBootDeviceNotFound";
                    }
                    if (serverPlatformNum < 9)
                    {
                        connRecord.ConrepName.Add("HP_Option_ROM_Prompting");
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                    }

                    // Result is set even when some values are null. This cmdlet raises no Error
                    // status of its own.
                    connRecord.Result = finalResult;
                }
                catch (Exception e)
                {
                    connRecord.RecordException = e;
                }
            }
        }
    }
}
