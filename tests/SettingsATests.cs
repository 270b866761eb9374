/*
 * Checks the group A Get- and Set- cmdlets against three connected servers. They share one
 * ServerFixture through the "servers" collection, so a value changed here is seen by every other
 * test in that collection. Expected values are compact strings that Check parses, and refusals are
 * checked with CheckRefused. The Set tests rely on a Set cmdlet emitting an object only for a
 * server that refuses the request and none for a server it changed. Each test then reads the
 * values back through the matching Get. In finally it sets the changed servers back to the values
 * that GetReturnsEachServersStoredValues expects.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Xunit;
using static SelviDor.Tests.ServerFixture;

namespace SelviDor.Tests
{
    /// <summary>
    /// Get- and Set- cmdlets of group A (ACPI_SLIT, AdminInfo, AdvancedMemoryProtection,
    /// AdvancedSystemROMOption, BootControllerOrder, BootMode, BootOrderPolicy, CustomPostMessage,
    /// DataDirectIO, IPLOrder, UEFIBootOrder) against the stand-in servers' settings
    /// (stubs/servers/). Each Set test puts back the values it changed.
    /// </summary>
    [Collection("servers")]
    public class SettingsATests
    {
        /// <summary>
        /// These sentinels begin with "!", and Check matches them as whole strings before any
        /// parsing; they mean that the whole object must be a platform or processor error.
        /// </summary>
        private const string Platform = "!platform";
        private const string Processor = "!processor";
        /// <summary>
        /// These are fragments of the StatusMessage texts that Get cmdlets give for those two
        /// errors, and Check matches them by containment.
        /// </summary>
        private const string PlatformMessage = "The number of the platform device is not meet expectation";
        private const string ProcessorMessage = "The number of the processors is not meet expectation";

        private readonly ServerFixture servers;

        public SettingsATests(ServerFixture servers)
        {
            this.servers = servers;
        }

        /// <summary>
        /// Runs in the fixture's shared host, where ServerFixture.Connect defined $g9, $g8 and
        /// $amd.
        /// </summary>
        private Collection<PSObject> Run(string script)
        {
            return servers.Host.Run(script);
        }

        /// <summary>
        /// expected: Platform, Processor, or "Name=Value|..." where "!Name" means no such property.
        /// </summary>
        private static void Check(PSObject o, string expected)
        {
            // The sentinels are tested first because "!platform" would otherwise parse as a demand
            // that no property named "platform" exists.
            if (expected == Platform || expected == Processor)
            {
                Assert.Equal("Error", Property(o, "StatusType"));
                Assert.Contains(expected == Platform ? PlatformMessage : ProcessorMessage, Property(o, "StatusMessage"));
                return;
            }
            Assert.Equal("OK", Property(o, "StatusType"));
            // Example: "AdminName=A|!AdminPagerNumber" checks that AdminName reads "A" and that
            // the object has no AdminPagerNumber property. Values cannot contain '|'. Each pair
            // splits at its first '=', so a value may contain '=' but a name may not.
            foreach (string pair in expected.Split('|'))
            {
                if (pair.StartsWith("!"))
                {
                    // Absence is tested on the property itself, so a property that is present with
                    // a null value fails here.
                    Assert.Null(o.Properties[pair.Substring(1)]);
                }
                else
                {
                    int eq = pair.IndexOf('=');
                    Assert.Equal(pair.Substring(eq + 1), Property(o, pair.Substring(0, eq)));
                }
            }
        }

        private static void CheckRefused(PSObject o, string ip, string message)
        {
            // The IP check makes sure the refusal came from the expected server and not merely
            // that some server refused.
            Assert.Equal(ip, Property(o, "IP"));
            Assert.Equal("Error", Property(o, "StatusType"));
            Assert.Contains(message, Property(o, "StatusMessage"));
        }

        /// <summary>
        /// Each row gives the group name, which completes "Get-HPBIOS&lt;group&gt;", and then the
        /// expected text for G9, G8 and Amd in that order, in Check's format.
        /// </summary>
        [Theory]
        [InlineData("ACPI_SLIT", "SystemLocalityInformationTable=Enabled", "SystemLocalityInformationTable=Enabled", Processor)]
        [InlineData("AdminInfo",
            "AdminName=Dana Whitfield|AdminPhoneNumber=+1 555 0142|AdminOtherInfo=Rack B4, data hall 2|!AdminPagerNumber",
            "AdminName=Marek Novak|AdminPhoneNumber=+1 555 0178|AdminPagerNumber=+1 555 0199|AdminOtherInfo=Rack A2, data hall 1",
            "AdminName=Priya Raman|AdminPhoneNumber=+1 555 0163|AdminPagerNumber=+1 555 0187|AdminOtherInfo=Rack C1, data hall 1")]
        [InlineData("AdvancedMemoryProtection", "AdvancedMemoryProtection=Advanced ECC Support", "AdvancedMemoryProtection=Advanced ECC Support",
            "AdvancedMemoryProtection=Online Spare with Advanced ECC")]
        [InlineData("AdvancedSystemROMOption",
            "ROMSelection=Use Current ROM|NMIDebugButton=Enabled|PCIBusPaddingOption=Enabled|ConsistentDeviceNaming=CDN Support for LOMs Only|NetworkBootRetrySupport=Enabled|MixedPowerSupplyReporting=Enabled|ACPI_RTC_Support=Disabled|!MPSTableMode",
            "MPSTableMode=Full Table|ROMSelection=Use Current ROM|NMIDebugButton=Enabled|PCIBusPaddingOption=Enabled|ConsistentDeviceNaming=CDN Support for LOMs Only|NetworkBootRetrySupport=Enabled|HideOptionROMMessages=Disabled|ResetOnBootDeviceNotFound=Disabled|HPOptionROMPrompting=Enabled",
            "MPSTableMode=Full Table|ROMSelection=Use Current ROM|NMIDebugButton=Disabled|PCIBusPaddingOption=Enabled|ConsistentDeviceNaming=Disabled|NetworkBootRetrySupport=Enabled|ResetOnBootDeviceNotFound=Disabled|HPOptionROMPrompting=Enabled|!HideOptionROMMessages")]
        [InlineData("BootMode", "BootMode=UEFI Mode", Platform, Platform)]
        [InlineData("BootOrderPolicy", "BootOrderPolicy=Retry Indefinitely", Platform, Platform)]
        [InlineData("CustomPostMessage", "CustomPostMessage=Property of Example Corp", "CustomPostMessage=Example Corp lab server", "CustomPostMessage=Example Corp build farm")]
        [InlineData("DataDirectIO", Platform, "DataDirectI/O=Enabled", Processor)]
        [InlineData("IPLOrder", "IPLOrder=cdrom usb hd pxe-04", "IPLOrder=cdrom floppy usb hd pxe-04", "IPLOrder=cdrom floppy usb hd pxe-04")]
        [InlineData("UEFIBootOrder",
            "UEFIBootOrder=Generic USB Boot Embedded RAID 1 : Smart Array P440ar Controller - 558.9 GiB, RAID 1 Logical Drive(Target:0, Lun:0) Embedded LOM 1 Port 1 : HP Ethernet 1Gb 4-port 331i Adapter - NIC (PXE IPv4)",
            Platform, Platform)]
        public void GetReturnsEachServersStoredValues(string group, string g9, string g8, string amd)
        {
            // ByIP keys each returned object by its IP property, and ToDictionary throws on a
            // repeated key. The count therefore proves that exactly one object came back per
            // server.
            Dictionary<string, PSObject> results = servers.ByIP("Get-HPBIOS" + group + " -Connection $g9,$g8,$amd");
            Assert.Equal(3, results.Count);
            Check(results[G9], g9);
            Check(results[G8], g8);
            Check(results[Amd], amd);
        }

        [Fact]
        public void GetBootControllerOrderNamesEachControllerFromThePciInfo()
        {
            Dictionary<string, PSObject> results = servers.ByIP("Get-HPBIOSBootControllerOrder -Connection $g9,$g8,$amd");
            // Each DeviceName combines a Ctlr number, the slot and the adapter's description; the
            // Amd server lists two controllers where the other two list three.
            Assert.Equal(new[] { "Ctlr:1  PCI Embedded  Smart Array P440ar Controller", "Ctlr:2  PCI Embedded  HP Ethernet 1Gb 4-port 331i Adapter", "Ctlr:3  PCI Slot 2  HP Ethernet 10Gb 2-port 560SFP+ Adapter" },
                Controllers(results[G9]));
            Assert.Equal(new[] { "Ctlr:1  PCI Embedded  Smart Array P420i Controller", "Ctlr:2  PCI Embedded  HP Ethernet 1Gb 4-port 331FLR Adapter", "Ctlr:3  PCI Slot 1  HP Ethernet 10Gb 2-port 560SFP+ Adapter" },
                Controllers(results[G8]));
            Assert.Equal(new[] { "Ctlr:1  PCI Embedded  Smart Array P420i Controller", "Ctlr:2  PCI Embedded  HP Ethernet 1Gb 4-port 331FLR Adapter" },
                Controllers(results[Amd]));
        }

        private static string[] Controllers(PSObject o)
        {
            Assert.Equal("OK", Property(o, "StatusType"));
            // The BootControllerOrder property holds a sequence of objects, one per controller in
            // boot order, and only their DeviceName values are compared.
            return ((IEnumerable<PSObject>)o.Properties["BootControllerOrder"].Value).Select(c => Property(c, "DeviceName")).ToArray();
        }

        [Fact]
        public void GetRawTextReturnsTheSectionsXml()
        {
            // With -OutputType RawText the cmdlet returns a single string with one Section element
            // per line, each ending in "\n", the last one included.
            string raw = Run("Get-HPBIOSAdminInfo -Connection $g8 -OutputType RawText").Single().ToString();
            Assert.Equal("<Section name=\"IMD_AdminName\"><Line0>Marek Novak</Line0></Section>\n" +
                         "<Section name=\"IMD_AdminPhone\"><Line0>+1 555 0178</Line0></Section>\n" +
                         "<Section name=\"IMD_AdminPager\"><Line0>+1 555 0199</Line0></Section>\n" +
                         "<Section name=\"IMD_AdminMisc\"><Line0>Rack A2, data hall 1</Line0></Section>\n", raw);
        }

        [Fact]
        public void SetACPI_SLITChangesIntelServersAndRefusesAmd()
        {
            try
            {
                // Only Amd refuses, so the output holds just that refusal, and Single fails if G9
                // or G8 also returned an object.
                Collection<PSObject> set = Run("Set-HPBIOSACPI_SLIT -Connection $g9,$g8,$amd -SystemLocalityInformationTable Disabled");
                CheckRefused(set.Single(), Amd, "At least SystemLocalityInformationTable selected");
                Dictionary<string, PSObject> after = servers.ByIP("Get-HPBIOSACPI_SLIT -Connection $g9,$g8");
                Check(after[G9], "SystemLocalityInformationTable=Disabled");
                Check(after[G8], "SystemLocalityInformationTable=Disabled");
            }
            finally
            {
                // Only G9 and G8 changed, so only they are set back, to the Enabled value that the
                // Get theory expects.
                Run("Set-HPBIOSACPI_SLIT -Connection $g9,$g8 -SystemLocalityInformationTable Enabled");
            }
        }

        [Fact]
        public void SetAdminInfoChangesSeveralFieldsAndRefusesThePagerOnGeneration9()
        {
            try
            {
                Collection<PSObject> set = Run("Set-HPBIOSAdminInfo -Connection $g9,$g8 -AdminName 'Ada Quinn' -AdminPagerNumber '+1 555 0111'");
                // G9 refuses the whole request because of the pager field, so none of its fields
                // change, AdminName included. G8 takes both fields and keeps its other values.
                CheckRefused(set.Single(), G9, "At least AdminPagerNumber selected");
                Dictionary<string, PSObject> after = servers.ByIP("Get-HPBIOSAdminInfo -Connection $g9,$g8");
                Check(after[G9], "AdminName=Dana Whitfield");
                Check(after[G8], "AdminName=Ada Quinn|AdminPhoneNumber=+1 555 0178|AdminPagerNumber=+1 555 0111|AdminOtherInfo=Rack A2, data hall 1");
            }
            finally
            {
                // Putting back G8's name and pager number undoes everything this test changed,
                // since G9 was left untouched.
                Run("Set-HPBIOSAdminInfo -Connection $g8 -AdminName 'Marek Novak' -AdminPagerNumber '+1 555 0199'");
            }
        }

        [Fact]
        public void SetAdvancedMemoryProtectionChangesBothGenerationsAndRefusesMirroredOnGeneration8()
        {
            try
            {
                // The first Set must succeed on both servers and produce no objects, so that G8
                // holds Online Spare before the second Set tries a value G8 refuses.
                Assert.Empty(Run("Set-HPBIOSAdvancedMemoryProtection -Connection $g9,$g8 -AdvancedMemoryProtection Online_Spare_with_Advanced_ECC"));
                // Listing $g8 first still lets G9 change, because refusal is decided per server
                // and does not stop the rest of the list.
                Collection<PSObject> set = Run("Set-HPBIOSAdvancedMemoryProtection -Connection $g8,$g9 -AdvancedMemoryProtection Mirrored_Memory_with_Advanced_ECC_Support");
                CheckRefused(set.Single(), G8, "Wrong value input for type Enum: Mirrored_Memory_with_Advanced_ECC_Support");
                Dictionary<string, PSObject> after = servers.ByIP("Get-HPBIOSAdvancedMemoryProtection -Connection $g9,$g8");
                // Arguments are passed with underscores, and Get reports the same values with
                // spaces.
                Check(after[G9], "AdvancedMemoryProtection=Mirrored Memory with Advanced ECC Support");
                Check(after[G8], "AdvancedMemoryProtection=Online Spare with Advanced ECC");
            }
            finally
            {
                Run("Set-HPBIOSAdvancedMemoryProtection -Connection $g9,$g8 -AdvancedMemoryProtection Advanced_ECC_Support");
            }
        }

        [Fact]
        public void SetAdvancedSystemROMOptionChangesSeveralOptionsAndRefusesAnMpsModeTheFeaturesLack()
        {
            // {0} is ROMSelection, {1} feeds the three Enabled/Disabled switches and {2} is
            // ConsistentDeviceNaming. For example, ("Switch_to_Backup_ROM", "Disabled",
            // "Disabled") gives every option a value other than its stored one. The finally block
            // formats the stored values back in.
            const string Options = " -ROMSelection {0} -NMIDebugButton {1} -PCIBusPaddingOption {1} -ConsistentDeviceNaming {2} -NetworkBootRetrySupport {1}";
            try
            {
                Assert.Empty(Run("Set-HPBIOSAdvancedSystemROMOption -Connection $g9,$g8" + string.Format(Options, "Switch_to_Backup_ROM", "Disabled", "Disabled")));
                // G8 refuses Auto_Set, so its MPSTableMode stays Full Table, which is why G8's
                // check appends that pair to Changed.
                Collection<PSObject> set = Run("Set-HPBIOSAdvancedSystemROMOption -Connection $g8 -MPSTableMode Auto_Set");
                CheckRefused(set.Single(), G8, "Wrong value input for type Enum: Auto_Set");
                Dictionary<string, PSObject> after = servers.ByIP("Get-HPBIOSAdvancedSystemROMOption -Connection $g9,$g8");
                const string Changed = "ROMSelection=Switch to Backup ROM|NMIDebugButton=Disabled|PCIBusPaddingOption=Disabled|ConsistentDeviceNaming=Disabled|NetworkBootRetrySupport=Disabled";
                Check(after[G9], Changed);
                Check(after[G8], Changed + "|MPSTableMode=Full Table");
            }
            finally
            {
                Run("Set-HPBIOSAdvancedSystemROMOption -Connection $g9,$g8" + string.Format(Options, "Use_Current_ROM", "Enabled", "CDN_Support_for_LOMs_Only"));
            }
        }

        [Fact]
        public void SetBootControllerOrderReordersTheControllersAndRefusesADuplicate()
        {
            try
            {
                // Both Set calls run in one script, so their outputs are combined, and Single
                // means that only the Amd duplicate is refused. With '3,1,2' the server's current
                // controller 3 moves to the front, then 1, then 2, and the Ctlr numbers follow the
                // new order. G8's controllers [a, b, c] become [c, a, b], numbered 1 to 3.
                Collection<PSObject> set = Run("Set-HPBIOSBootControllerOrder -Connection $g9,$g8 -BootControllerOrder '3,1,2'; Set-HPBIOSBootControllerOrder -Connection $amd -BootControllerOrder '1,1'");
                CheckRefused(set.Single(), Amd, "Wrong order number or duplicated orders input.");
                Dictionary<string, PSObject> after = servers.ByIP("Get-HPBIOSBootControllerOrder -Connection $g9,$g8,$amd");
                Assert.Equal("Ctlr:1  PCI Slot 2  HP Ethernet 10Gb 2-port 560SFP+ Adapter", Controllers(after[G9])[0]);
                Assert.Equal(new[] { "Ctlr:1  PCI Slot 1  HP Ethernet 10Gb 2-port 560SFP+ Adapter", "Ctlr:2  PCI Embedded  Smart Array P420i Controller", "Ctlr:3  PCI Embedded  HP Ethernet 1Gb 4-port 331FLR Adapter" },
                    Controllers(after[G8]));
                // Amd refused the duplicate, so its first controller is still the one it started
                // with.
                Assert.Equal("Ctlr:1  PCI Embedded  Smart Array P420i Controller", Controllers(after[Amd])[0]);
            }
            finally
            {
                // '2,3,1' applied to the reordered [c, a, b] picks a, b, c, which is the stored
                // order.
                Run("Set-HPBIOSBootControllerOrder -Connection $g9,$g8 -BootControllerOrder '2,3,1'");
            }
        }

        /// <summary>
        /// Each row gives the group name, the value as passed, the same value as Get shows it, and
        /// G9's stored value for the finally block.
        /// </summary>
        [Theory]
        [InlineData("BootMode", "Legacy_BIOS_Mode", "Legacy BIOS Mode", "UEFI_Mode")]
        [InlineData("BootOrderPolicy", "Attempt_Once", "Attempt Once", "Retry_Indefinitely")]
        public void SetGeneration9BootOptionChangesGeneration9AndIsRefusedOnGeneration8(string group, string value, string shown, string original)
        {
            try
            {
                // The parameter has the group's name, as in "Set-HPBIOSBootMode -Connection
                // $g9,$g8 -BootMode Legacy_BIOS_Mode", and G8 refuses the value with a wrong-enum
                // message.
                Collection<PSObject> set = Run("Set-HPBIOS" + group + " -Connection $g9,$g8 -" + group + " " + value);
                CheckRefused(set.Single(), G8, "Wrong value input for type Enum: " + value);
                Check(Run("Get-HPBIOS" + group + " -Connection $g9").Single(), group + "=" + shown);
            }
            finally
            {
                Run("Set-HPBIOS" + group + " -Connection $g9 -" + group + " " + original);
            }
        }

        [Fact]
        public void SetCustomPostMessageChangesEachServer()
        {
            try
            {
                Assert.Empty(Run("Set-HPBIOSCustomPostMessage -Connection $g9,$g8 -CustomPostMessage 'Authorized use only'"));
                Dictionary<string, PSObject> after = servers.ByIP("Get-HPBIOSCustomPostMessage -Connection $g9,$g8");
                Check(after[G9], "CustomPostMessage=Authorized use only");
                Check(after[G8], "CustomPostMessage=Authorized use only");
            }
            finally
            {
                // The two servers store different messages, so each gets its own back in a
                // separate call.
                Run("Set-HPBIOSCustomPostMessage -Connection $g9 -CustomPostMessage 'Property of Example Corp'; Set-HPBIOSCustomPostMessage -Connection $g8 -CustomPostMessage 'Example Corp lab server'");
            }
        }

        [Fact]
        public void SetDataDirectIOChangesGeneration8IntelOnly()
        {
            try
            {
                // This Set returns two refusals, so its output is keyed by IP like a Get. G9
                // refuses for its platform and Amd for its processors, with texts that differ from
                // the Get sentinel messages.
                Dictionary<string, PSObject> set = servers.ByIP("Set-HPBIOSDataDirectIO -Connection $g9,$g8,$amd -DataDirectIO Disabled");
                Assert.Equal(2, set.Count);
                CheckRefused(set[G9], G9, "Selected number of the platform device conditions is not meet expectation: At least DataDirectIO selected.");
                CheckRefused(set[Amd], Amd, "Selected number of the procrssors number conditions is not meet expectation: At least DataDirectIO selected.");
                // The property name that the module reports contains a slash, unlike the
                // parameter's name.
                Check(Run("Get-HPBIOSDataDirectIO -Connection $g8").Single(), "DataDirectI/O=Disabled");
            }
            finally
            {
                Run("Set-HPBIOSDataDirectIO -Connection $g8 -DataDirectIO Enabled");
            }
        }

        [Fact]
        public void SetIPLOrderChangesServersListingTheDevicesAndRefusesOneWithout()
        {
            try
            {
                // G9 has no floppy device, so it refuses the list and names the devices it does
                // support; G8 and Amd take the new order.
                Collection<PSObject> set = Run("Set-HPBIOSIPLOrder -Connection $g9,$g8,$amd -IPLOrder 'hd pxe-04 cdrom floppy usb'");
                CheckRefused(set.Single(), G9, "Wrong devices in the IPLOrder.\nSupported devices are: cdrom usb hd pxe-04");
                Dictionary<string, PSObject> after = servers.ByIP("Get-HPBIOSIPLOrder -Connection $g9,$g8,$amd");
                Check(after[G9], "IPLOrder=cdrom usb hd pxe-04");
                Check(after[G8], "IPLOrder=hd pxe-04 cdrom floppy usb");
                Check(after[Amd], "IPLOrder=hd pxe-04 cdrom floppy usb");
            }
            finally
            {
                // G9 never changed, so only G8 and Amd are restored.
                Run("Set-HPBIOSIPLOrder -Connection $g8,$amd -IPLOrder 'cdrom floppy usb hd pxe-04'");
            }
        }

        [Fact]
        public void IPLOrderKeepsEveryDeviceOfAServerWithNineBootDevices()
        {
            // The server's own settings (the stand-in's copy) list nine boot devices.
            string file = Path.Combine(StubsState, "scratch", Amd, "gen8-amd.xml");
            // The test edits the Amd server's settings file that the stub servers keep under
            // StubsState. The text read here is written back in finally, which also undoes the Set
            // made below.
            string stored = File.ReadAllText(file);
            try
            {
                string nine = stored;
                // For N from 5 to 8, each pass replaces "<IndexN>ff<" with "<IndexN>0N<"; for
                // example, "<Index5>ff<" becomes "<Index5>05<". The Get then lists pxe-05 to
                // pxe-08 after the five stored devices.
                for (int i = 5; i <= 8; i++)
                {
                    nine = nine.Replace("<Index" + i + ">ff<", "<Index" + i + ">0" + i + "<");
                }
                File.WriteAllText(file, nine);
                Check(servers.ByIP("Get-HPBIOSIPLOrder -Connection $amd")[Amd], "IPLOrder=cdrom floppy usb hd pxe-04 pxe-05 pxe-06 pxe-07 pxe-08");
                // Moving pxe-08, the ninth device, to the front checks that no device is dropped
                // or cut off when nine devices are written back.
                Assert.Empty(Run("Set-HPBIOSIPLOrder -Connection $amd -IPLOrder 'pxe-08 cdrom floppy usb hd pxe-04 pxe-05 pxe-06 pxe-07'"));
                Check(servers.ByIP("Get-HPBIOSIPLOrder -Connection $amd")[Amd], "IPLOrder=pxe-08 cdrom floppy usb hd pxe-04 pxe-05 pxe-06 pxe-07");
            }
            finally
            {
                File.WriteAllText(file, stored);
            }
        }

        [Fact]
        public void SetThatSucceedsAddsItsChangesToTheHistoryLog()
        {
            string log = Path.Combine(ModuleHost.ModuleFolder, "Tools", "min_conrep", "history.log");
            // The log's length before the Set marks where this test's entries start, and seeking
            // to it below skips the entries of earlier tests.
            long start = new FileInfo(log).Length;
            try
            {
                Assert.Empty(Run("Set-HPBIOSCustomPostMessage -Connection $g9 -CustomPostMessage 'Logged message'"));
            }
            finally
            {
                // The restore runs before the log is read, so the log must hold two entries: the
                // change and the change back.
                Run("Set-HPBIOSCustomPostMessage -Connection $g9 -CustomPostMessage 'Property of Example Corp'");
            }
            string added;
            // FileShare.ReadWrite lets this open succeed while another handle holds the file open
            // for writing.
            using (FileStream f = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                f.Seek(start, SeekOrigin.Begin);
                added = new StreamReader(f).ReadToEnd();
            }
            // Each entry names the old Section XML, the new one and the server's IP.
            Assert.Contains("<Section name=\"Custom_Post_Message\">Property of Example Corp</Section> was changed to <Section name=\"Custom_Post_Message\">Logged message</Section> on 10.254.0.2", added);
            Assert.Contains("<Section name=\"Custom_Post_Message\">Logged message</Section> was changed to <Section name=\"Custom_Post_Message\">Property of Example Corp</Section> on 10.254.0.2", added);
        }
    }
}
