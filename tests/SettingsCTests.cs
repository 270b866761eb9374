/*
 * Drives the Get-HPBIOS and Set-HPBIOS cmdlets through the shared ServerFixture host against the
 * $g9, $g8 and $amd connections. The returned PSObjects are checked against compact
 * "IP:Property=Value" specs. Ip and Value read properties off one result, and AssertValues parses
 * a spec and checks that each listed server reported StatusType OK with the listed value. The Get
 * theory expects, per server, either such values or an Error status with a fixed message. The Set
 * theory runs a Set, checks which servers refused it and with which message, reads the values back
 * with Get, and runs a restoring Set in a finally block so later tests sharing the fixture see the
 * stored values again.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Xunit;
using static SelviDor.Tests.ServerFixture;

namespace SelviDor.Tests
{
    /// <summary>
    /// Get- and Set- cmdlets of IntelPCM, IntelTurboBoost, InterfaceMode, PCIePower, PowerCapping,
    /// PowerProfile, PowerRegulator, Prefetcher, ProcessorOption, ProcessorPower and QPI against the
    /// stand-in servers ($g9, $g8, $amd from the fixture). Each Set test puts back the values it
    /// changed, so the Get test sees the values stored in stubs/servers/.
    /// </summary>
    [Collection("servers")]
    public class SettingsCTests
    {
        /// <summary>
        /// PlatformGet and ProcessorGet are compared after only trailing newlines are trimmed from
        /// StatusMessage, so their leading spaces must match the cmdlet output exactly.
        /// </summary>
        private const string PlatformGet = "   . The number of the platform device is not meet expectation";
        private const string ProcessorGet = " . The number of the processors is not meet expectation";
        /// <summary>
        /// The three Set messages are filled with the text after the colon of a refusal spec; for
        /// example "platform:IntelPCM" gives "...At least IntelPCM selected."
        /// </summary>
        private const string PlatformSet = "Selected number of the platform device conditions is not meet expectation: At least {0} selected.";
        private const string ProcessorSet = "Selected number of the procrssors number conditions is not meet expectation: At least {0} selected.";
        /// <summary>
        /// Filled with the rejected enum text; for example "value:Command-Line" gives "Wrong value
        /// input for type Enum: Command-Line.(It is case-insensitive)".
        /// </summary>
        private const string WrongValue = "Wrong value input for type Enum: {0}.(It is case-insensitive)";

        /// <summary>
        /// Supplies Host, whose Run executes a script and whose LastErrors holds the errors of the
        /// last run; G9, G8 and Amd come from the same class through using static.
        /// </summary>
        private readonly ServerFixture servers;

        public SettingsCTests(ServerFixture servers)
        {
            this.servers = servers;
        }

        /// <summary>
        /// Results are tied to servers only by the text of their IP property, which the tests
        /// compare with the fixture's G9, G8 and Amd constants.
        /// </summary>
        private static string Ip(PSObject o)
        {
            return o.Properties["IP"].Value.ToString();
        }

        /// <summary>
        /// A property's value as text; "List/Name" reads Name from the object in the list property
        /// List that has it.
        /// </summary>
        private static string Value(PSObject o, string name)
        {
            // Only the first two segments are used, so
            // "PCIeGen3Control/Intel_PCI_Express_Gen3_Slot_3_Control" reads list PCIeGen3Control
            // and then the nested Slot_3 property.
            string[] parts = name.Split('/');
            PSPropertyInfo property = o.Properties[parts[0]];
            // Gives a failure naming the property and server instead of a null dereference on the
            // next lines.
            Assert.True(property != null, "no property " + parts[0] + " on " + Ip(o));
            if (parts.Length == 1)
            {
                return property.Value.ToString();
            }
            // Each list element is wrapped with PSObject.AsPSObject so its properties can be
            // looked up by name. Single requires exactly one element to carry the nested property,
            // so zero or two matches fail the test.
            PSObject item = ((IEnumerable)property.Value).Cast<object>().Select(PSObject.AsPSObject).Single(i => i.Properties[parts[1]] != null);
            return item.Properties[parts[1]].Value.ToString();
        }

        /// <summary>
        /// Checks "IP:Property=Value;..." against the objects of one Get call.
        /// </summary>
        private static void AssertValues(PSObject[] objects, string expected)
        {
            // Entries are split on ';' only, so expected values may contain spaces (as in "C6
            // State") but not semicolons.
            foreach (string entry in expected.Split(';'))
            {
                // The IP part ends at the first colon, and everything after that colon is the
                // Property=Value pair.
                string ip = entry.Substring(0, entry.IndexOf(':'));
                string pair = entry.Substring(ip.Length + 1);
                // The name ends at the first '=', so the expected value is the rest of the pair,
                // even if that rest contains '='.
                string name = pair.Substring(0, pair.IndexOf('='));
                // Exactly one result must carry this IP; a missing or repeated server fails here.
                PSObject o = objects.Single(x => Ip(x) == ip);
                // A value is only compared after its server reported OK, so an error object never
                // passes on a coincidental value.
                Assert.Equal("OK", o.Properties["StatusType"].Value.ToString());
                Assert.Equal(pair.Substring(name.Length + 1), Value(o, name));
            }
        }

        /// <summary>
        /// Each row gives a noun and one spec per server. "platform" or "processor" means that
        /// server must answer Error with the matching Get message. Anything else is a
        /// semicolon-separated list of stored values.
        /// </summary>
        [Theory]
        [InlineData("IntelPCM", "platform", "IntelPerformanceCounterMonitor=Disabled", "processor")]
        [InlineData("IntelTurboBoost", "IntelTurboBoost=Enabled", "IntelTurboBoost=Enabled", "processor")]
        [InlineData("InterfaceMode", "platform", "InterfaceMode=Auto", "InterfaceMode=Auto")]
        [InlineData("PCIePower",
            "PCIExpress64-BitBARSupport=Enabled;IntelPCIExpressGeneration20Support=Auto;PCIeGen3Control/Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control=Enabled;PCIeGen3Control/Intel_PCI_Express_Gen3_Slot_3_Control=Enabled",
            "PCIExpress64-BitBARSupport=Enabled;IntelPCIExpressGeneration20Support=Auto;PCIeGen3Control/Intel_PCI_Express_Gen3_Slot_2_Control=Enabled",
            "PCIExpress64-BitBARSupport=Enabled;AMDPCIExpressGeneration20Support=Enabled")]
        [InlineData("PowerCapping", "DynamicPowerCappingFunctionality=Disabled", "DynamicPowerCappingFunctionality=Enabled", "DynamicPowerCappingFunctionality=Enabled")]
        [InlineData("PowerProfile", "HPPowerProfile=Balanced", "HPPowerProfile=Balanced", "HPPowerProfile=Balanced")]
        [InlineData("PowerRegulator", "HPPowerRegulator=HP Dynamic Power Savings Mode", "HPPowerRegulator=HP Dynamic Power Savings Mode", "HPPowerRegulator=HP Dynamic Power Savings Mode")]
        [InlineData("Prefetcher",
            "HWPrefetcher=Enabled;AdjacentSectorPrefetch=Enabled;DCUPrefetcher=Enabled;DCUIPPrefetcher=Enabled",
            "HWPrefetcher=Enabled;AdjacentSectorPrefetch=Enabled;DCUPrefetcher=Enabled;DCUIPPrefetcher=Enabled",
            "processor")]
        [InlineData("ProcessorOption",
            "NoExecuteMemoryProtection=Enabled;ProcessorX2ApicSupport=Enabled;ProcessorCoreDisable=All Cores Enabled;IntelHyperthreading=Enabled",
            "NoExecuteMemoryProtection=Enabled;ProcessorCoreDisable=All Cores Enabled;IntelHyperthreading=Enabled",
            "NoExecuteMemoryProtection=Enabled;ProcessorCoreDisable=All Cores Enabled;AMDCorePerformanceBoost=Enabled")]
        [InlineData("ProcessorPower",
            "MinimumProcessorIdlePowerCoreState=C6 State;MinimumProcessorIdlePowerPackageState=Package C6 State;EnergyPerformanceBias=Balanced Performance;DynamicPowerSavingsModeResponse=Fast;CollaborativePowerControl=Enabled",
            "MinimumProcessorIdlePowerCoreState=C6 State;MinimumProcessorIdlePowerPackageState=Package C6 State;EnergyPerformanceBias=Balanced Performance;DynamicPowerSavingsModeResponse=Fast;CollaborativePowerControl=Enabled",
            "MinimumProcessorIdlePowerCoreC6State=Enabled;MinimumProcessorIdlePowerC1eState=Disabled;DynamicPowerSavingsModeResponse=Fast;CollaborativePowerControl=Disabled")]
        [InlineData("QPI", "QPIBandwidthOptimization=Balanced;QPISnoopConfiguration=Standard", "QPIBandwidthOptimization=Balanced", "processor")]
        public void GetReturnsTheStoredValuesOrThePlatformMessage(string noun, string g9, string g8, string amd)
        {
            // One Get over all three connections must raise no PowerShell errors and return
            // exactly one object per server.
            PSObject[] objects = servers.Host.Run("Get-HPBIOS" + noun + " -Connection $g9,$g8,$amd").ToArray();
            Assert.Empty(servers.Host.LastErrors);
            Assert.Equal(3, objects.Length);
            // Pairs each fixture IP with its column of the row, so the same checks run for g9, g8
            // and amd in turn.
            foreach ((string ip, string spec) in new[] { (G9, g9), (G8, g8), (Amd, amd) })
            {
                if (spec == "platform" || spec == "processor")
                {
                    // The error branch checks only this server's object; the count check above
                    // already ensures there are no extras.
                    PSObject o = objects.Single(x => Ip(x) == ip);
                    Assert.Equal("Error", o.Properties["StatusType"].Value.ToString());
                    Assert.Equal(spec == "platform" ? PlatformGet : ProcessorGet, o.Properties["StatusMessage"].Value.ToString().TrimEnd('\n'));
                }
                else
                {
                    // Prefixes each entry with the IP so AssertValues can be reused; for example
                    // "HWPrefetcher=Enabled;DCUPrefetcher=Enabled" on Amd becomes
                    // "<Amd>:HWPrefetcher=Enabled;<Amd>:DCUPrefetcher=Enabled".
                    AssertValues(objects, string.Join(";", spec.Split(';').Select(s => ip + ":" + s)));
                }
            }
        }

        /// <summary>
        /// Runs one Set on several servers: the servers in refused report StatusType Error with the
        /// given message and the others report nothing; the matching Get then shows expected
        /// (the new values, and the refused servers' old ones). restore ("connections|arguments")
        /// puts the changed values back.
        /// </summary>
        [Theory]
        [InlineData("IntelPCM", "$g8,$g9", "-IntelPCM Enabled",
            G9 + "=platform:IntelPCM",
            G8 + ":IntelPerformanceCounterMonitor=Enabled",
            "$g8|-IntelPCM Disabled")]
        [InlineData("IntelTurboBoost", "$g9,$g8,$amd", "-IntelTurboBoost Disabled",
            Amd + "=processor:IntelTurboBoost",
            G9 + ":IntelTurboBoost=Disabled;" + G8 + ":IntelTurboBoost=Disabled",
            "$g9,$g8|-IntelTurboBoost Enabled")]
        [InlineData("InterfaceMode", "$g8,$amd", "-InterfaceMode Command-Line",
            Amd + "=value:Command-Line",
            G8 + ":InterfaceMode=Command-Line;" + Amd + ":InterfaceMode=Auto",
            "$g8|-InterfaceMode Auto")]
        [InlineData("PCIePower", "$g9,$g8,$amd", "-PCI_Express_64Bit_BAR_Support Disabled -Intel_PCI_Express_Gen3_Slot_1_Control Disabled",
            Amd + "=platform:Intel_PCI_Express_Gen3_*",
            G9 + ":PCIExpress64-BitBARSupport=Disabled;" + G9 + ":PCIeGen3Control/Intel_PCI_Express_Gen3_Slot_1_Control=Disabled;" +
            G8 + ":PCIExpress64-BitBARSupport=Disabled;" + G8 + ":PCIeGen3Control/Intel_PCI_Express_Gen3_Slot_1_Control=Disabled;" +
            Amd + ":PCIExpress64-BitBARSupport=Enabled",
            "$g9,$g8|-PCI_Express_64Bit_BAR_Support Enabled -Intel_PCI_Express_Gen3_Slot_1_Control Enabled")]
        [InlineData("PCIePower", "$g8,$amd", "-PCI_Express_Generation_20_Support Force_PCIE_Generation_3",
            Amd + "=value:Force_PCIE_Generation_3",
            G8 + ":IntelPCIExpressGeneration20Support=Force PCI-E Generation 3;" + Amd + ":AMDPCIExpressGeneration20Support=Enabled",
            "$g8|-PCI_Express_Generation_20_Support Auto")]
        [InlineData("PowerCapping", "$g9,$g8", "-DynamicPowerCapping Auto",
            G8 + "=value:Auto",
            G9 + ":DynamicPowerCappingFunctionality=Auto;" + G8 + ":DynamicPowerCappingFunctionality=Enabled",
            "$g9|-DynamicPowerCapping Disabled")]
        [InlineData("PowerProfile", "$g9,$g8,$amd", "-Profile Custom",
            Amd + "=value:Custom",
            G9 + ":HPPowerProfile=Custom;" + G8 + ":HPPowerProfile=Custom;" + Amd + ":HPPowerProfile=Balanced",
            "$g9,$g8|-Profile Balanced")]
        [InlineData("PowerRegulator", "$g9,$g8,$amd", "-Regulator Static_Low_Power",
            Amd + "=value:Static_Low_Power",
            G9 + ":HPPowerRegulator=HP Static Low Power Mode;" + G8 + ":HPPowerRegulator=HP Static Low Power Mode;" + Amd + ":HPPowerRegulator=HP Dynamic Power Savings Mode",
            "$g9,$g8|-Regulator Dynamic_Power_Savings")]
        [InlineData("Prefetcher", "$g9,$g8,$amd", "-HWPrefetcher Disabled -DCUIPPrefetcher Disabled",
            Amd + "=processorget",
            G9 + ":HWPrefetcher=Disabled;" + G9 + ":DCUIPPrefetcher=Disabled;" + G9 + ":DCUPrefetcher=Enabled;" +
            G8 + ":HWPrefetcher=Disabled;" + G8 + ":DCUIPPrefetcher=Disabled;" + G8 + ":DCUPrefetcher=Enabled",
            "$g9,$g8|-HWPrefetcher Enabled -DCUIPPrefetcher Enabled")]
        [InlineData("ProcessorOption", "$g9,$g8,$amd", "-NoExecuteMemoryProtection Disabled -ProcessorCoreDisable 4_Cores_Enabled -IntelHyperthreading Disabled",
            Amd + "=processor:IntelHyperthreading",
            G9 + ":NoExecuteMemoryProtection=Disabled;" + G9 + ":ProcessorCoreDisable=4 Cores Enabled;" + G9 + ":IntelHyperthreading=Disabled;" +
            G8 + ":NoExecuteMemoryProtection=Disabled;" + G8 + ":ProcessorCoreDisable=4 Cores Enabled;" + G8 + ":IntelHyperthreading=Disabled;" +
            Amd + ":NoExecuteMemoryProtection=Enabled;" + Amd + ":ProcessorCoreDisable=All Cores Enabled",
            "$g9,$g8|-NoExecuteMemoryProtection Enabled -ProcessorCoreDisable All_Cores_Enabled -IntelHyperthreading Enabled")]
        [InlineData("ProcessorOption", "$amd,$g9", "-AMDCorePerformanceBoost Disabled",
            G9 + "=processor:AMDCorePerformanceBoost",
            Amd + ":AMDCorePerformanceBoost=Disabled",
            "$amd|-AMDCorePerformanceBoost Enabled")]
        [InlineData("ProcessorPower", "$g9,$g8,$amd", "-IntelMinimumProcessorIdlePowerState C3_State -EnergyPerformanceBias Power_Savings_Mode",
            G8 + "=value:C3_State|" + Amd + "=platform:IntelMinimumProcessorIdlePowerState, EnergyPerformanceBias",
            G9 + ":MinimumProcessorIdlePowerCoreState=C3 State;" + G9 + ":EnergyPerformanceBias=Power Savings Mode;" +
            G8 + ":MinimumProcessorIdlePowerCoreState=C6 State;" + G8 + ":EnergyPerformanceBias=Balanced Performance",
            "$g9|-IntelMinimumProcessorIdlePowerState C6_State -EnergyPerformanceBias Balanced_Performance")]
        [InlineData("ProcessorPower", "$amd,$g9", "-AMDMinimumProcessorIdlePowerState C1E_State -DynamicPowerSavingsModeResponse Slow",
            G9 + "=platform:AMDMinimumProcessorIdlePowerState",
            Amd + ":MinimumProcessorIdlePowerC1eState=Enabled;" + Amd + ":MinimumProcessorIdlePowerCoreC6State=Disabled;" + Amd + ":DynamicPowerSavingsModeResponse=Slow;" +
            G9 + ":DynamicPowerSavingsModeResponse=Fast",
            "$amd|-AMDMinimumProcessorIdlePowerState C6_State -DynamicPowerSavingsModeResponse Fast")]
        [InlineData("QPI", "$g9,$g8", "-QPIBandwidthOptimization Optimized_for_Memory -QPISnoopConfiguration Cluster_on_Die",
            G8 + "=platform:QPISnoopConfiguration",
            G9 + ":QPIBandwidthOptimization=Optimized for Memory;" + G9 + ":QPISnoopConfiguration=Cluster on Die;" + G8 + ":QPIBandwidthOptimization=Balanced",
            "$g9|-QPIBandwidthOptimization Balanced -QPISnoopConfiguration Standard")]
        public void SetChangesTheServersAndARefusedValueLeavesItsServerUnchanged(string noun, string connections, string arguments, string refused, string expected, string restore)
        {
            // The try/finally makes the restoring Set run even when an assertion below fails, so
            // the shared servers keep the stored values for the other tests.
            try
            {
                // Servers that accept the Set emit nothing, so output should contain only the
                // refusal objects.
                PSObject[] output = servers.Host.Run("Set-HPBIOS" + noun + " -Connection " + connections + " " + arguments).ToArray();
                Assert.Empty(servers.Host.LastErrors);
                // Several refusals are separated by '|'; the first ProcessorPower row refuses on
                // G8 for a value and on Amd for the platform.
                string[] refusals = refused.Split('|');
                // The sorted IPs of the output must equal the sorted refused IPs, so an accepting
                // server that emits an object, or a refused one that emits none, fails here.
                Assert.Equal(refusals.Select(r => r.Substring(0, r.IndexOf('='))).OrderBy(ip => ip), output.Select(Ip).OrderBy(ip => ip));
                foreach (string refusal in refusals)
                {
                    string ip = refusal.Substring(0, refusal.IndexOf('='));
                    // kind is the text after '=', such as "platform:IntelPCM", "value:Auto" or
                    // "processorget".
                    string kind = refusal.Substring(ip.Length + 1);
                    // A kind with no colon, such as "processorget", gives an empty argument. The
                    // argument may hold a comma list, such as
                    // "IntelMinimumProcessorIdlePowerState, EnergyPerformanceBias".
                    string argument = kind.Contains(':') ? kind.Substring(kind.IndexOf(':') + 1) : "";
                    // The prefix picks the Set message. Any other kind falls back to ProcessorGet,
                    // which is how the Prefetcher row expects Amd to answer a Set with the
                    // Get-style processor message.
                    string message =
                        kind.StartsWith("platform:") ? string.Format(PlatformSet, argument) :
                        kind.StartsWith("processor:") ? string.Format(ProcessorSet, argument) :
                        kind.StartsWith("value:") ? string.Format(WrongValue, argument) :
                        ProcessorGet;
                    // Each refused server must have exactly one output object, with StatusType
                    // Error and the chosen message after trailing newlines are trimmed.
                    PSObject o = output.Single(x => Ip(x) == ip);
                    Assert.Equal("Error", o.Properties["StatusType"].Value.ToString());
                    Assert.Equal(message, o.Properties["StatusMessage"].Value.ToString().TrimEnd('\n'));
                }

                // The Get covers the same connections as the Set. Expected specs may list refused
                // servers to show their old value stayed, for example Amd keeping
                // InterfaceMode=Auto after Command-Line was refused.
                PSObject[] after = servers.Host.Run("Get-HPBIOS" + noun + " -Connection " + connections).ToArray();
                AssertValues(after, expected);
            }
            finally
            {
                // The restore spec is "connections|arguments" and names only the servers that
                // changed, so the restoring Set should refuse nothing.
                string[] parts = restore.Split('|');
                // Assert.Empty requires the restore to emit no objects. An assertion failing here
                // inside finally replaces any exception already thrown in the try block.
                Assert.Empty(servers.Host.Run("Set-HPBIOS" + noun + " -Connection " + parts[0] + " " + parts[1]));
            }
        }
    }
}
