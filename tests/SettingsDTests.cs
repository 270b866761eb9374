/*
 * Checks the Get- and Set- cmdlets of ten settings groups across the three fixture connections.
 * AssertValues compares Get results per server with "Name=Value|Name=Value" strings. A refusal is
 * an Error record whose StatusMessage must contain a message read from the module's resx file,
 * formatted with the refused value or parameter where the key takes one. The Set tests expect
 * records only from refused connections, so the keys of a Set result name exactly those servers.
 * Each Set test restores its values in finally, so the shared servers match the rows of
 * GetReturnsEachServersStoredValues in any test order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Xml.Linq;
using Xunit;
using static SelviDor.Tests.ServerFixture;

namespace SelviDor.Tests
{
    /// <summary>
    /// Get- and Set- cmdlets of QPILinkPower, RedundantPowerSupplyMode, SerialConsole, SerialPort,
    /// ServerSecurity, ServiceContact, UEFIOptimizedBoot, UtilityLanguage, VideoOption and
    /// Virtualization against the stand-in servers. Every Set test puts back the values it changed.
    /// </summary>
    [Collection("servers")]
    public class SettingsDTests
    {

        /// <summary>
        /// Every returned record carries these properties besides its settings; AssertValues drops
        /// them before comparing names, so an expected string lists only setting names.
        /// </summary>
        private static readonly string[] RecordProperties = { "IP", "Hostname", "StatusType", "StatusMessage" };

        /// <summary>
        /// Shared through the "servers" collection, so settings changed here are seen by the other
        /// test classes until they are restored.
        /// </summary>
        private readonly ServerFixture servers;

        public SettingsDTests(ServerFixture servers)
        {
            this.servers = servers;
        }

        /// <summary>
        /// Reads a message from the module's resx by its data name and loads the file on each call.
        /// Single throws when the key is missing or repeated, so a renamed key fails the test
        /// instead of comparing against nothing.
        /// </summary>
        private static string Resource(string key)
        {
            XDocument resx = XDocument.Load(Path.Combine(ModuleHost.Root, "src", "resource", "SelviDor.resx"));
            return resx.Root.Elements("data").Single(d => (string)d.Attribute("name") == key).Element("value").Value;
        }

        private static void AssertValues(PSObject o, string expected)
        {
            // Example: "Language=English" gives {Language: English}. Only '|' and '=' separate, so
            // values may hold spaces, ';' or ','. A repeated name makes ToDictionary throw, and a
            // value must not contain '|' or '=', because only the text up to the next '=' is kept.
            Dictionary<string, string> values = expected.Split('|').Select(v => v.Split('=')).ToDictionary(v => v[0], v => v[1]);
            Assert.Equal("OK", Property(o, "StatusType"));
            // Both name lists are sorted, so order doesn't matter, but an extra or missing setting
            // fails: a record with IP, Hostname, StatusType, StatusMessage and Language matches
            // "Language=English", and one with any further property does not.
            Assert.Equal(values.Keys.OrderBy(k => k), o.Properties.Select(p => p.Name).Except(RecordProperties).OrderBy(k => k));
            foreach (KeyValuePair<string, string> v in values)
            {
                Assert.Equal(v.Value, Property(o, v.Key));
            }
        }

        /// <summary>
        /// The message is trimmed and needs only to occur inside StatusMessage, so any other text
        /// around it on the record does not matter.
        /// </summary>
        private static void AssertRefused(PSObject o, string message)
        {
            Assert.Equal("Error", Property(o, "StatusType"));
            Assert.Contains(message.Trim(), Property(o, "StatusMessage"));
        }

        /// <summary>
        /// Expected values per server: "Name=Value|Name=Value", or "!KEY" for an Error with the
        /// resource message KEY.
        /// </summary>
        [Theory]
        [InlineData("QPILinkPower", "IntelQPILinkPowerManagement=Enabled|IntelQPILinkFrequency=Auto", "IntelQPILinkPowerManagement=Enabled|IntelQPILinkFrequency=Auto", "!MSG_PROCESSOR_NOT_MEET")]
        [InlineData("RedundantPowerSupplyMode", "RedundantPowerSupplyMode=Balanced Mode", "RedundantPowerSupplyMode=Balanced Mode", "RedundantPowerSupplyMode=Balanced Mode")]
        [InlineData("SerialConsole", "SerialConsolePort=Auto|SerialConsoleEmulationMode=VT100|SerialConsoleBaudRate=115200", "SerialConsolePort=Auto|SerialConsoleEmulationMode=VT100|SerialConsoleBaudRate=115200", "SerialConsolePort=Auto|SerialConsoleEmulationMode=VT100|SerialConsoleBaudRate=115200")]
        [InlineData("SerialPort", "EmbeddedSerialPort=COM1; IRQ4|VirtualSerialPort=COM2; IRQ3", "EmbeddedSerialPort=COM1; IRQ4|VirtualSerialPort=COM2; IRQ3", "EmbeddedSerialPort=COM1; IRQ4|VirtualSerialPort=COM2; IRQ3")]
        [InlineData("ServerSecurity", "IntelligentProvisioningF10Prompt=Enabled|F11BootMenuPrompt=Enabled|TPMFunctionality=Enabled|TPMVisibility=Visible|TPMBinding=Disabled", "IntelligentProvisioningF10Prompt=Enabled|F11BootMenuPrompt=Enabled|TPMFunctionality=Enabled|TPMVisibility=Visible|TPMExpansionROMMeasuring=Disabled", "IntelligentProvisioningF10Prompt=Enabled|F11BootMenuPrompt=Enabled")]
        [InlineData("ServiceContact", "ServiceContactName=Jane Doe|ServicePhoneNumber=555-0100|ServicePagerNumber=555-0110|ServiceContactOtherInfo=Rack 4, row B", "ServiceContactName=John Smith|ServicePhoneNumber=555-0101|ServicePagerNumber=555-0111|ServiceContactOtherInfo=Lab 2", "ServiceContactName=Ann Lee|ServicePhoneNumber=555-0102|ServicePagerNumber=555-0112|ServiceContactOtherInfo=Lab 3")]
        [InlineData("UEFIOptimizedBoot", "UEFIOptimizedBoot=Enabled", "!MSG_PLATFORM_NOT_MEET", "!MSG_PLATFORM_NOT_MEET")]
        [InlineData("UtilityLanguage", "Language=English", "Language=English", "Language=English")]
        [InlineData("VideoOption", "VideoOption=Both Add-in and Embedded Video Enabled|EmbeddedVideoConnection=Auto", "VideoOption=Optional Primary Embedded Secondary", "VideoOption=Optional Primary Embedded Secondary")]
        [InlineData("Virtualization", "CPU_Virtualization=Enabled|SR_IOV=Disabled|Intel_VT_d2=Enabled", "CPU_Virtualization=Enabled|SR_IOV=Disabled|Intel_VT_d2=Enabled", "CPU_Virtualization=Enabled|SR_IOV=Disabled|AMD_Vi_IOMMU=Enabled")]
        public void GetReturnsEachServersStoredValues(string group, string g9, string g8, string amd)
        {
            // The group name completes the cmdlet name, so "SerialPort" gives
            // Get-HPBIOSSerialPort; one call covers all three servers, keyed by IP.
            Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOS" + group + " -Connection $g9,$g8,$amd");
            // Pairs each server constant with its column, so the three InlineData columns read G9,
            // G8, Amd.
            foreach (KeyValuePair<string, string> expected in new Dictionary<string, string> { { G9, g9 }, { G8, g8 }, { Amd, amd } })
            {
                if (expected.Value.StartsWith("!"))
                {
                    // Substring(1) drops the '!' to leave the resource key, which is compared
                    // without formatting.
                    AssertRefused(got[expected.Key], Resource(expected.Value.Substring(1)));
                }
                else
                {
                    AssertValues(got[expected.Key], expected.Value);
                }
            }
        }

        [Fact]
        public void SetQPILinkPowerChangesIntelServersAndRefusesAmd()
        {
            try
            {
                // Only the refused server produces a record, so the keys must be just Amd; G9 and
                // G8 return nothing when they accept.
                Dictionary<string, PSObject> refused = servers.ByIP("Set-HPBIOSQPILinkPower -Connection $g9,$g8,$amd -State Disabled -Frequency Min_QPI_Speed");
                Assert.Equal(new[] { Amd }, refused.Keys);
                AssertRefused(refused[Amd], Resource("MSG_PROCESSOR_NOT_MEET"));

                Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOSQPILinkPower -Connection $g9,$g8");
                // Underscored input values read back with spaces: Min_QPI_Speed reads back as "Min
                // QPI Speed".
                AssertValues(got[G9], "IntelQPILinkPowerManagement=Disabled|IntelQPILinkFrequency=Min QPI Speed");
                AssertValues(got[G8], "IntelQPILinkPowerManagement=Disabled|IntelQPILinkFrequency=Min QPI Speed");
            }
            finally
            {
                // Puts back the values the Get theory expects for G9 and G8; Amd was never
                // changed.
                servers.Host.Run("Set-HPBIOSQPILinkPower -Connection $g9,$g8 -State Enabled -Frequency Auto");
            }
        }

        [Fact]
        public void SetRedundantPowerSupplyModeChangesAndRefusesAModeTheServerLacks()
        {
            try
            {
                Dictionary<string, PSObject> refused = servers.ByIP("Set-HPBIOSRedundantPowerSupplyMode -Connection $g9,$g8,$amd -Mode Odd_Standby");
                Assert.Equal(new[] { Amd }, refused.Keys);
                // MSG_WRONG_VALUE_INPUT_1 takes one argument, here the refused value.
                AssertRefused(refused[Amd], string.Format(Resource("MSG_WRONG_VALUE_INPUT_1"), "Odd_Standby"));

                Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOSRedundantPowerSupplyMode -Connection $g9,$g8,$amd");
                // Odd_Standby reads back as "High Efficiency Odd Standby", while Amd keeps
                // "Balanced Mode".
                AssertValues(got[G9], "RedundantPowerSupplyMode=High Efficiency Odd Standby");
                AssertValues(got[G8], "RedundantPowerSupplyMode=High Efficiency Odd Standby");
                AssertValues(got[Amd], "RedundantPowerSupplyMode=Balanced Mode");
            }
            finally
            {
                // -Mode Balanced reads back as "Balanced Mode", the value the theory expects.
                servers.Host.Run("Set-HPBIOSRedundantPowerSupplyMode -Connection $g9,$g8 -Mode Balanced");
            }
        }

        [Fact]
        public void SetSerialConsoleChangesAndRefusesEmulationModeOnGeneration8()
        {
            try
            {
                // Both G9 and G8 accept the port and baud rate, so no record comes back.
                Assert.Empty(servers.ByIP("Set-HPBIOSSerialConsole -Connection $g9,$g8 -ConsolePort COM2 -BaudRate 57600"));
                // The emulation mode goes in a separate call that leaves G8 out, because the test
                // expects G8 to keep VT100.
                Dictionary<string, PSObject> refused = servers.ByIP("Set-HPBIOSSerialConsole -Connection $g9,$amd -EmulationMode ANSI");
                Assert.Equal(new[] { Amd }, refused.Keys);
                AssertRefused(refused[Amd], string.Format(Resource("MSG_WRONG_VALUE_INPUT_1"), "ANSI"));

                Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOSSerialConsole -Connection $g9,$g8,$amd");
                AssertValues(got[G9], "SerialConsolePort=COM2|SerialConsoleEmulationMode=ANSI|SerialConsoleBaudRate=57600");
                AssertValues(got[G8], "SerialConsolePort=COM2|SerialConsoleEmulationMode=VT100|SerialConsoleBaudRate=57600");
                // Only the refused emulation mode was sent to Amd, so all three of its values stay
                // at the theory's values.
                AssertValues(got[Amd], "SerialConsolePort=Auto|SerialConsoleEmulationMode=VT100|SerialConsoleBaudRate=115200");
            }
            finally
            {
                // Two calls match the two changes: port and rate on both servers, emulation mode
                // on G9 alone.
                servers.Host.Run("Set-HPBIOSSerialConsole -Connection $g9,$g8 -ConsolePort Auto -BaudRate 115200; Set-HPBIOSSerialConsole -Connection $g9 -EmulationMode VT100");
            }
        }

        [Fact]
        public void SetSerialPortMovesTheOtherPortAndRefusesOnePortForBothOnGeneration8()
        {
            try
            {
                // Both ports are asked for COM2_IRQ3. G8 and Amd refuse with
                // MSG_WRONG_VALUE_INPUT_2. G9 accepts, and the reads below show it keeps the
                // virtual port on COM2; IRQ3 and moves the embedded port to COM3; IRQ5.
                Dictionary<string, PSObject> refused = servers.ByIP("Set-HPBIOSSerialPort -Connection $g9,$g8,$amd -EmbeddedSerialPort COM2_IRQ3 -VirtualSerialPort COM2_IRQ3");
                // The keys are sorted so the check does not depend on output order; G8's address
                // sorts before Amd's.
                Assert.Equal(new[] { G8, Amd }, refused.Keys.OrderBy(ip => ip));
                Assert.All(refused.Values, r => AssertRefused(r, string.Format(Resource("MSG_WRONG_VALUE_INPUT_2"), "COM2_IRQ3")));
                // A single change on G8 is accepted, so its virtual port reads Disabled below
                // while its embedded port is unchanged.
                Assert.Empty(servers.ByIP("Set-HPBIOSSerialPort -Connection $g8 -VirtualSerialPort Disabled"));

                Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOSSerialPort -Connection $g9,$g8,$amd");
                AssertValues(got[G9], "EmbeddedSerialPort=COM3; IRQ5|VirtualSerialPort=COM2; IRQ3");
                AssertValues(got[G8], "EmbeddedSerialPort=COM1; IRQ4|VirtualSerialPort=Disabled");
                AssertValues(got[Amd], "EmbeddedSerialPort=COM1; IRQ4|VirtualSerialPort=COM2; IRQ3");
            }
            finally
            {
                servers.Host.Run("Set-HPBIOSSerialPort -Connection $g9,$g8 -EmbeddedSerialPort COM1_IRQ4 -VirtualSerialPort COM2_IRQ3");
            }
        }

        [Fact]
        public void SetServerSecurityChangesAndRefusesTPMWhereTheServerHasNone()
        {
            try
            {
                // The F11 prompt and TPM values go to all three servers; Amd refuses with the
                // message formatted with "Disabled".
                Dictionary<string, PSObject> refused = servers.ByIP("Set-HPBIOSServerSecurity -Connection $g9,$g8,$amd -F11BootMenuPrompt Disabled -TPMFunctionality Disabled -TPMVisibility Hidden");
                Assert.Equal(new[] { Amd }, refused.Keys);
                AssertRefused(refused[Amd], string.Format(Resource("MSG_WRONG_VALUE_INPUT_1"), "Disabled"));

                Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOSServerSecurity -Connection $g9,$g8,$amd");
                // G9 and G8 differ in their fifth property, TPMBinding against
                // TPMExpansionROMMeasuring, so each has its own expected string.
                AssertValues(got[G9], "IntelligentProvisioningF10Prompt=Enabled|F11BootMenuPrompt=Disabled|TPMFunctionality=Disabled|TPMVisibility=Hidden|TPMBinding=Disabled");
                AssertValues(got[G8], "IntelligentProvisioningF10Prompt=Enabled|F11BootMenuPrompt=Disabled|TPMFunctionality=Disabled|TPMVisibility=Hidden|TPMExpansionROMMeasuring=Disabled");
                // Amd has no TPM properties, and its F11BootMenuPrompt stays Enabled: its other
                // requested change was not applied either.
                AssertValues(got[Amd], "IntelligentProvisioningF10Prompt=Enabled|F11BootMenuPrompt=Enabled");
            }
            finally
            {
                servers.Host.Run("Set-HPBIOSServerSecurity -Connection $g9,$g8 -F11BootMenuPrompt Enabled -TPMFunctionality Enabled -TPMVisibility Visible");
            }
        }

        [Fact]
        public void SetServiceContactChangesTheTextAndRefusesTooLongText()
        {
            try
            {
                // ('x' * 29) is a 29-character string. This refusal comes as an error on the host
                // with no record, unlike the Error records of other refusals, and the reads below
                // show ServiceContactOtherInfo unchanged.
                Assert.Empty(servers.Host.Run("Set-HPBIOSServiceContact -Connection $g9,$g8 -ServiceContactOtherInfo ('x' * 29)"));
                Assert.NotEmpty(servers.Host.LastErrors);
                // Only the name and pager number are sent; phone and other info keep each server's
                // own values in the reads below.
                Assert.Empty(servers.ByIP("Set-HPBIOSServiceContact -Connection $g9,$g8 -ServiceContactName 'Max Muster' -ServicePagerNumber 555-0199"));

                Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOSServiceContact -Connection $g9,$g8");
                AssertValues(got[G9], "ServiceContactName=Max Muster|ServicePhoneNumber=555-0100|ServicePagerNumber=555-0199|ServiceContactOtherInfo=Rack 4, row B");
                AssertValues(got[G8], "ServiceContactName=Max Muster|ServicePhoneNumber=555-0101|ServicePagerNumber=555-0199|ServiceContactOtherInfo=Lab 2");
            }
            finally
            {
                // The servers had different names and pager numbers, so each is restored by its
                // own call.
                servers.Host.Run("Set-HPBIOSServiceContact -Connection $g9 -ServiceContactName 'Jane Doe' -ServicePagerNumber 555-0110; Set-HPBIOSServiceContact -Connection $g8 -ServiceContactName 'John Smith' -ServicePagerNumber 555-0111");
            }
        }

        [Fact]
        public void SetUEFIOptimizedBootChangesGeneration9AndRefusesGeneration8()
        {
            try
            {
                // G8 refuses the change with MSG_WRONG_VALUE_INPUT_1, not with the
                // MSG_PLATFORM_NOT_MEET its Get returns.
                Dictionary<string, PSObject> refused = servers.ByIP("Set-HPBIOSUEFIOptimizedBoot -Connection $g9,$g8 -State Disabled");
                Assert.Equal(new[] { G8 }, refused.Keys);
                AssertRefused(refused[G8], string.Format(Resource("MSG_WRONG_VALUE_INPUT_1"), "Disabled"));

                // Only G9 is read, since G8's Get is an Error record in the theory.
                AssertValues(servers.ByIP("Get-HPBIOSUEFIOptimizedBoot -Connection $g9")[G9], "UEFIOptimizedBoot=Disabled");
            }
            finally
            {
                servers.Host.Run("Set-HPBIOSUEFIOptimizedBoot -Connection $g9 -State Enabled");
            }
        }

        [Fact]
        public void SetUtilityLanguageChangesAndRefusesSimplifiedChineseOnGeneration8()
        {
            try
            {
                Assert.Empty(servers.ByIP("Set-HPBIOSUtilityLanguage -Connection $g9,$g8 -Language Japanese"));
                Dictionary<string, PSObject> refused = servers.ByIP("Set-HPBIOSUtilityLanguage -Connection $amd -Language Simplified_Chinese");
                // Only Amd is passed, so its single record must be the refusal; refused[Amd]
                // throws KeyNotFoundException if no record comes back.
                AssertRefused(refused[Amd], string.Format(Resource("MSG_WRONG_VALUE_INPUT_1"), "Simplified_Chinese"));

                Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOSUtilityLanguage -Connection $g9,$g8,$amd");
                AssertValues(got[G9], "Language=Japanese");
                AssertValues(got[G8], "Language=Japanese");
                AssertValues(got[Amd], "Language=English");
            }
            finally
            {
                servers.Host.Run("Set-HPBIOSUtilityLanguage -Connection $g9,$g8 -Language English");
            }
        }

        [Fact]
        public void SetVideoOptionChangesAndRefusesAnOptionOfTheOtherGeneration()
        {
            try
            {
                // A first call on G9 alone sets its video option and embedded connection, which
                // the refused call below must not undo.
                Assert.Empty(servers.ByIP("Set-HPBIOSVideoOption -Connection $g9 -VideoOption Add-in_Video_Enabled_Embedded_Video_Disabled -EmbeddedVideoConnection Always_Enabled"));
                // G8 and Amd accept Optional_Primary_Embedded_Disabled and G9 refuses it, so only
                // G9 returns a record.
                Dictionary<string, PSObject> refused = servers.ByIP("Set-HPBIOSVideoOption -Connection $g9,$g8,$amd -VideoOption Optional_Primary_Embedded_Disabled");
                Assert.Equal(new[] { G9 }, refused.Keys);
                AssertRefused(refused[G9], string.Format(Resource("MSG_WRONG_VALUE_INPUT_1"), "Optional_Primary_Embedded_Disabled"));

                Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOSVideoOption -Connection $g9,$g8,$amd");
                // G9 keeps both values from the first call, read back with underscores as spaces.
                AssertValues(got[G9], "VideoOption=Add-in Video Enabled Embedded Video Disabled|EmbeddedVideoConnection=Always Enabled");
                AssertValues(got[G8], "VideoOption=Optional Primary Embedded Disabled");
                AssertValues(got[Amd], "VideoOption=Optional Primary Embedded Disabled");
            }
            finally
            {
                // G9 and the other two servers had different options, so two calls restore them.
                servers.Host.Run("Set-HPBIOSVideoOption -Connection $g9 -VideoOption Both_Add-in_and_Embedded_Video_Enabled -EmbeddedVideoConnection Auto; Set-HPBIOSVideoOption -Connection $g8,$amd -VideoOption Optional_Primary_Embedded_Secondary");
            }
        }

        [Fact]
        public void SetVirtualizationChangesIntelServersAndRefusesIntelVTd2OnAmd()
        {
            try
            {
                // Amd refuses with MSG_PROCESSOR_NOT_MEET_SET, formatted with the parameter name
                // Intel_VT_d2 instead of a value.
                Dictionary<string, PSObject> refused = servers.ByIP("Set-HPBIOSVirtualization -Connection $g9,$g8,$amd -CPU_Virtualization Disabled -SR_IOV Enabled -Intel_VT_d2 Disabled");
                Assert.Equal(new[] { Amd }, refused.Keys);
                AssertRefused(refused[Amd], string.Format(Resource("MSG_PROCESSOR_NOT_MEET_SET"), "Intel_VT_d2"));

                Dictionary<string, PSObject> got = servers.ByIP("Get-HPBIOSVirtualization -Connection $g9,$g8,$amd");
                AssertValues(got[G9], "CPU_Virtualization=Disabled|SR_IOV=Enabled|Intel_VT_d2=Disabled");
                AssertValues(got[G8], "CPU_Virtualization=Disabled|SR_IOV=Enabled|Intel_VT_d2=Disabled");
                // None of Amd's values change, not even CPU_Virtualization and SR_IOV, and Amd
                // shows AMD_Vi_IOMMU where the others show Intel_VT_d2.
                AssertValues(got[Amd], "CPU_Virtualization=Enabled|SR_IOV=Disabled|AMD_Vi_IOMMU=Enabled");
            }
            finally
            {
                servers.Host.Run("Set-HPBIOSVirtualization -Connection $g9,$g8 -CPU_Virtualization Enabled -SR_IOV Disabled -Intel_VT_d2 Enabled");
            }
        }

        [Fact]
        public void ASchemaDependencyAppliesWhenATermJoinedByOrHolds()
        {
            // HwPrefetcher == Disabled is false, || AdjSecPrefetch == Disabled is true: DcuStreamPrefetcher becomes Disabled.
            string file = Path.Combine(Path.GetTempPath(), "selvidor-dependency.xml");
            // The file has a fixed name in the temp folder and is overwritten on each run;
            // DCU_Prefetcher starts Enabled, so a change to Disabled is visible.
            File.WriteAllText(file, "<Conrep><Section name=\"HW_Prefetch\">Enabled</Section><Section name=\"Adjacent_Sector_Prefetch\">Disabled</Section><Section name=\"DCU_Prefetcher\">Enabled</Section></Conrep>");
            // $term holds the condition both MapFrom entries share, and each entry adds its own
            // MapFromAttribute; the second also adds MapTerms='||' to join it to the first.
            // RESTDependency is a nested type, reached with '+', and ProcessDependency gets a
            // fresh empty List[string] by [ref].
            servers.Host.Run("$term = @{MapFromProperty='CurrentValue'; MapFromCondition='=='; MapFromValue='Disabled'}; " +
                "$dependency = [SelviDor.HPRESTSchemaData+RESTDependency]::new([pscustomobject]@{DependencyFor='DcuStreamPrefetcher'; Dependency=[pscustomobject]@{" +
                "MapToAttribute='DcuStreamPrefetcher'; MapToProperty='CurrentValue'; MapToValue='Disabled'; " +
                "MapFrom=@([pscustomobject]($term + @{MapFromAttribute='HwPrefetcher'}), [pscustomobject]($term + @{MapFromAttribute='AdjSecPrefetch'; MapTerms='||'}))}}); " +
                "$dependency.ProcessDependency('" + file + "', [ref][System.Collections.Generic.List[string]]::new())");
            // Reads the file back after the call; Single fails unless exactly one DCU_Prefetcher
            // section remains.
            Assert.Equal("Disabled", XDocument.Load(file).Root.Elements("Section").Single(e => (string)e.Attribute("name") == "DCU_Prefetcher").Value);
        }
    }
}
