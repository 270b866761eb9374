/*
 * Runs table-driven Get and Set checks for group B against the three servers of the shared
 * ServerFixture. Gets and Sets yield xUnit MemberData rows. AssertObject checks each server's
 * object, and the Set theory also parses lists keyed by IP. Each Set row runs its script and
 * compares the servers that returned error objects with those the row expects to refuse. It then
 * reads the group back with its Get. In finally it runs the row's restore script, so the values
 * the Get rows expect hold again for later tests on the same fixture.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Xunit;
using static SelviDor.Tests.ServerFixture;

namespace SelviDor.Tests
{
    /// <summary>
    /// Get and Set cmdlets of the groups EMSConsole, EmbeddedNIC, EmbeddedUEFIShell, HyperTransport,
    /// IntelNICDMAChannel, MemoryChannel, MemoryPower, MemoryProximityReportingForIO,
    /// NodeInterleaving, ServerAvailability and ServerInfo, against the stand-in servers. Expected
    /// values are those of stubs/servers/*.xml; every Set test puts the values it changed back.
    /// </summary>
    [Collection("servers")]
    public class SettingsBTests
    {
        /// <summary>
        /// This connection list names all three servers through the variables that
        /// ServerFixture.Connect defines.
        /// </summary>
        private const string All = "$g9,$g8,$amd";

        // Fragments of the resource messages.
        private const string PlatformGet = "The number of the platform device is not meet expectation";
        private const string ProcessorGet = "The number of the processors is not meet expectation";
        /// <summary>
        /// The Set fragments end in "At least " so that a row can append the refused parameter's
        /// name, as in PlatformSet + "EmbeddedUEFIShell".
        /// </summary>
        private const string PlatformSet = "Selected number of the platform device conditions is not meet expectation: At least ";
        private const string ProcessorSet = "Selected number of the procrssors number conditions is not meet expectation: At least ";
        /// <summary>
        /// A row appends the refused argument to this prefix, as in WrongValue + "COM2".
        /// </summary>
        private const string WrongValue = "Wrong value input for type Enum: ";

        private readonly ServerFixture servers;

        public SettingsBTests(ServerFixture servers)
        {
            this.servers = servers;
        }

        /// <summary>
        /// Checks one server's object against "Name=Value|Name~Fragment|..." (~: the value
        /// contains the fragment).
        /// </summary>
        private static void AssertObject(string ip, PSObject o, string expected)
        {
            // A missing server arrives here as null from GetValueOrDefault, and this assertion
            // names that server instead of failing later on a null lookup.
            Assert.True(o != null, ip + ": no object");
            foreach (string item in expected.Split('|'))
            {
                // Each item splits at whichever of '=' and '~' comes first, so the name contains
                // neither character and the value may contain both. For example, "StatusMessage~At
                // least" passes when StatusMessage contains "At least". An item with neither
                // character gives eq = -1, and Substring then throws.
                int eq = item.IndexOfAny(new[] { '=', '~' });
                string name = item.Substring(0, eq);
                string value = item.Substring(eq + 1);
                if (item[eq] == '=')
                {
                    // A missing or null property reads as null and fails the equality, and the
                    // message shows both the actual and the expected text.
                    Assert.True(value == Property(o, name), ip + ": " + name + " is '" + Property(o, name) + "', expected '" + value + "'");
                }
                else
                {
                    // A missing property counts as empty text here, so only an empty fragment
                    // matches it.
                    Assert.True((Property(o, name) ?? "").Contains(value), ip + ": " + name + " is '" + Property(o, name) + "', expected to contain '" + value + "'");
                }
            }
        }

        /// <summary>
        /// Each row gives the Get cmdlet and then the expected text for G9, G8 and Amd in
        /// AssertObject's format.
        /// </summary>
        public static IEnumerable<object[]> Gets()
        {
            yield return new object[] { "Get-HPBIOSEMSConsole",
                "StatusType=OK|EMSConsole=Disabled", "StatusType=OK|EMSConsole=COM1", "StatusType=OK|EMSConsole=Disabled" };
            yield return new object[] { "Get-HPBIOSEmbeddedNIC",
                "StatusType=Error|StatusMessage~" + PlatformGet,
                "StatusType=OK|NIC1BootOptions=Network Boot|NIC2BootOptions=Disabled|NIC3BootOptions=Disabled|NIC4BootOptions=Disabled",
                "StatusType=OK|NIC1BootOptions=Network Boot|NIC2BootOptions=Network Boot|NIC3BootOptions=Disabled|NIC4BootOptions=Disabled" };
            yield return new object[] { "Get-HPBIOSEmbeddedUEFIShell",
                "StatusType=OK|EmbeddedUEFIShell=Enabled", "StatusType=Error|StatusMessage~" + PlatformGet, "StatusType=Error|StatusMessage~" + PlatformGet };
            yield return new object[] { "Get-HPBIOSHyperTransport",
                "StatusType=Error|StatusMessage~" + ProcessorGet, "StatusType=Error|StatusMessage~" + ProcessorGet, "StatusType=OK|HyperTransport=HT3" };
            yield return new object[] { "Get-HPBIOSIntelNICDMAChannel",
                "StatusType=OK|IntelNICDMAChannel=Enabled", "StatusType=OK|IntelNICDMAChannel=Disabled", "StatusType=Error|StatusMessage~" + ProcessorGet };
            yield return new object[] { "Get-HPBIOSMemoryChannel",
                "StatusType=Error|StatusMessage~" + PlatformGet, "StatusType=OK|MemoryChannelMode=Independent Channel Mode", "StatusType=Error|StatusMessage~" + ProcessorGet };
            // Generation 9 has no memory interleaving or DIMM voltage value, and generation 8
            // Intel's feature 187 is channel interleaving: those are reported as missing.
            yield return new object[] { "Get-HPBIOSMemoryPower",
                "StatusType=Warning|MaximumMemoryBusFrequency=Auto|ChannelInterleaving=Enabled|MemoryPowerSavingsMode=Maximum Performance|StatusMessage~MemoryInterleaving, DIMMVoltagePreference",
                "StatusType=Warning|MaximumMemoryBusFrequency=Auto|ChannelInterleaving=Enabled|DIMMVoltagePreference=Optimized for Performance|MemoryPowerSavingsMode=Balanced|StatusMessage~MemoryInterleaving",
                "StatusType=OK|MaximumMemoryBusFrequency=1600MHz|MemoryInterleaving=Channel Interleaving|DIMMVoltagePreference=Optimized for Power|MemoryPowerSavingsMode=Balanced" };
            yield return new object[] { "Get-HPBIOSMemoryProximityReportingForIO",
                "StatusType=OK|MemoryProximityReportingForIO=Enabled", "StatusType=OK|MemoryProximityReportingForIO=Enabled", "StatusType=OK|MemoryProximityReportingForIO=Disabled" };
            yield return new object[] { "Get-HPBIOSNodeInterleaving",
                "StatusType=OK|NodeInterleaving=Disabled", "StatusType=OK|NodeInterleaving=Disabled", "StatusType=OK|NodeInterleaving=Disabled" };
            yield return new object[] { "Get-HPBIOSServerAvailability",
                "StatusType=OK|ASR=Enabled|ASRTimeout=10 Minutes|ThermalShutdown=Enabled|WakeOnLAN=Enabled|PowerButton=Enabled|PowerOnDelay=No Delay|AutomaticPowerOn=Restore Last Power State",
                "StatusType=OK|ASR=Enabled|ASRTimeout=10 Minutes|ThermalShutdown=Enabled|WakeOnLAN=Disabled|PowerButton=Enabled|PowerOnDelay=No Delay|AutomaticPowerOn=Always Power On|POSTF1Prompt=Delayed",
                "StatusType=OK|ASR=Enabled|ASRTimeout=15 Minutes|ThermalShutdown=Enabled|WakeOnLAN=Enabled|PowerButton=Disabled|PowerOnDelay=Random|AutomaticPowerOn=Always Remain Off|POSTF1Prompt=Disabled" };
            yield return new object[] { "Get-HPBIOSServerInfo",
                "StatusType=OK|ServerName=dl380-g9-01|ServerAssetTag=ASSET-0902|AssetTagProtection=Unlocked|ServerPrimaryOS=Windows Server 2012 R2|ServerOtherInfo=Rack 4 unit 12|PowerOnLogo=Enabled",
                "StatusType=OK|ServerName=dl360p-g8-01|ServerAssetTag=ASSET-0801|AssetTagProtection=Unlocked|ServerPrimaryOS=Red Hat Enterprise Linux 6|ServerOtherInfo=Rack 2 unit 07|PowerOnLogo=Enabled",
                "StatusType=OK|ServerName=dl385p-g8-01|ServerAssetTag=ASSET-0803|AssetTagProtection=Locked|ServerPrimaryOS=VMware ESXi 5.5|ServerOtherInfo=Rack 2 unit 09|PowerOnLogo=Disabled" };
        }

        [Theory]
        [MemberData(nameof(Gets))]
        public void GetReturnsTheStoredValues(string get, string g9, string g8, string amd)
        {
            // GetValueOrDefault leaves a server that returned no object as null, so AssertObject
            // can report it by IP.
            var result = servers.ByIP(get + " -Connection " + All);
            AssertObject(G9, result.GetValueOrDefault(G9), g9);
            AssertObject(G8, result.GetValueOrDefault(G8), g8);
            AssertObject(Amd, result.GetValueOrDefault(Amd), amd);
        }

        /// <summary>
        /// set: the Set script(s); errors: "IP=message fragment;..." for the servers that must
        /// refuse (no object for the others); get, after: the matching Get on the servers listed
        /// as "IP:Name=Value|...;..." once the set ran (a refused server shows its old values);
        /// restore: puts back the values of stubs/servers.
        /// </summary>
        public static IEnumerable<object[]> Sets()
        {
            // Amd refuses COM2. The restore pipes objects that carry Connection and EMSConsole for
            // the two changed servers, each with its own stored value.
            yield return new object[] { "Set-HPBIOSEMSConsole -Connection " + All + " -EMSConsole COM2",
                Amd + "=" + WrongValue + "COM2",
                "Get-HPBIOSEMSConsole", G9 + ":EMSConsole=COM2;" + G8 + ":EMSConsole=COM2;" + Amd + ":EMSConsole=Disabled",
                "[pscustomobject]@{Connection=$g9; EMSConsole='Disabled'}, [pscustomobject]@{Connection=$g8; EMSConsole='COM1'} | Set-HPBIOSEMSConsole" };
            // G9's refusal carries the Get-style platform text, not PlatformSet, and Amd refuses
            // iSCSI. Only G8 changes, and Amd is read back to show that it kept its old values.
            yield return new object[] { "Set-HPBIOSEmbeddedNIC -Connection " + All + " -NIC1BootOptions Disabled -NIC3BootOptions iSCSI",
                G9 + "=" + PlatformGet + ";" + Amd + "=" + WrongValue + "iSCSI",
                "Get-HPBIOSEmbeddedNIC", G8 + ":NIC1BootOptions=Disabled|NIC3BootOptions=iSCSI;" + Amd + ":NIC1BootOptions=Network Boot|NIC3BootOptions=Disabled",
                "Set-HPBIOSEmbeddedNIC -Connection $g8 -NIC1BootOptions Network_Boot -NIC3BootOptions Disabled" };
            yield return new object[] { "Set-HPBIOSEmbeddedUEFIShell -Connection $g9,$g8 -EmbeddedUEFIShell Disabled",
                G8 + "=" + PlatformSet + "EmbeddedUEFIShell",
                "Get-HPBIOSEmbeddedUEFIShell", G9 + ":EmbeddedUEFIShell=Disabled",
                "Set-HPBIOSEmbeddedUEFIShell -Connection $g9 -EmbeddedUEFIShell Enabled" };
            // G9 is refused on its processors, and Amd takes HT1 and is the only server read back.
            yield return new object[] { "Set-HPBIOSHyperTransport -Connection $g9,$amd -Frequency HT1",
                G9 + "=" + ProcessorSet + "Frequency",
                "Get-HPBIOSHyperTransport", Amd + ":HyperTransport=HT1",
                "Set-HPBIOSHyperTransport -Connection $amd -Frequency HT3" };
            // In the pipeline form each object pairs a Connection with its own value, so G9 and G8
            // swap their stored values while Amd is refused on its processors.
            yield return new object[] { "[pscustomobject]@{Connection=$g9; IntelNICDMAChannel='Disabled'}, [pscustomobject]@{Connection=$g8; IntelNICDMAChannel='Enabled'}, [pscustomobject]@{Connection=$amd; IntelNICDMAChannel='Enabled'} | Set-HPBIOSIntelNICDMAChannel",
                Amd + "=" + ProcessorSet + "IntelNICDMAChannel",
                "Get-HPBIOSIntelNICDMAChannel", G9 + ":IntelNICDMAChannel=Disabled;" + G8 + ":IntelNICDMAChannel=Enabled",
                "[pscustomobject]@{Connection=$g9; IntelNICDMAChannel='Enabled'}, [pscustomobject]@{Connection=$g8; IntelNICDMAChannel='Disabled'} | Set-HPBIOSIntelNICDMAChannel" };
            // The Set-CYBEZO cmdlet is read back through Get-HPBIOSMemoryChannel, and G8 is the
            // only server that takes the value.
            yield return new object[] { "Set-CYBEZOMemoryChannel -Connection " + All + " -MemoryChannelMode Combined_Channel_Mode",
                G9 + "=" + PlatformSet + "MemoryChannelMode;" + Amd + "=" + ProcessorSet + "MemoryChannelMode",
                "Get-HPBIOSMemoryChannel", G8 + ":MemoryChannelMode=Combined Channel Mode",
                "Set-CYBEZOMemoryChannel -Connection $g8 -MemoryChannelMode Independent_Channel_Mode" };
            // Generation 8 Intel's features have no 2133 MHz, so its whole set is refused.
            yield return new object[] { "Set-CYBEZOMemoryPower -Connection $g9,$g8 -MaximumMemoryBusFrequency 2133 -ChannelInterleaving Disabled; " +
                "Set-CYBEZOMemoryPower -Connection $amd -MaximumMemoryBusFrequency 1333 -MemoryInterleaving No_Interleaving -DIMMVoltagePreference Optimized_for_Performance -MemoryPowerSavingsMode Maximum_Performance",
                G8 + "=" + WrongValue + "2133",
                "Get-HPBIOSMemoryPower", G9 + ":MaximumMemoryBusFrequency=2133MHz|ChannelInterleaving=Disabled;" +
                G8 + ":MaximumMemoryBusFrequency=Auto|ChannelInterleaving=Enabled;" +
                Amd + ":MaximumMemoryBusFrequency=1333MHz|MemoryInterleaving=No Interleaving|DIMMVoltagePreference=Optimized for Performance|MemoryPowerSavingsMode=Maximum Performance",
                "[pscustomobject]@{Connection=$g9; MaximumMemoryBusFrequency='Auto'; ChannelInterleaving='Enabled'}, " +
                "[pscustomobject]@{Connection=$amd; MaximumMemoryBusFrequency='1600'; MemoryInterleaving='Channel_Interleaving'; DIMMVoltagePreference='Optimized_for_Power'; MemoryPowerSavingsMode='Balanced'} | Set-CYBEZOMemoryPower" };
            // An empty errors string means the Set must produce no objects at all. Each server
            // gets the opposite of its stored value: Disabled, Disabled and Enabled against the
            // stored Enabled, Enabled and Disabled.
            yield return new object[] { "[pscustomobject]@{Connection=$g9; MemoryProximityReportingForIO='Disabled'}, [pscustomobject]@{Connection=$g8; MemoryProximityReportingForIO='Disabled'}, [pscustomobject]@{Connection=$amd; MemoryProximityReportingForIO='Enabled'} | Set-CYBEZOMemoryProximityReportingForIO",
                "",
                "Get-HPBIOSMemoryProximityReportingForIO", G9 + ":MemoryProximityReportingForIO=Disabled;" + G8 + ":MemoryProximityReportingForIO=Disabled;" + Amd + ":MemoryProximityReportingForIO=Enabled",
                "[pscustomobject]@{Connection=$g9; MemoryProximityReportingForIO='Enabled'}, [pscustomobject]@{Connection=$g8; MemoryProximityReportingForIO='Enabled'}, [pscustomobject]@{Connection=$amd; MemoryProximityReportingForIO='Disabled'} | Set-CYBEZOMemoryProximityReportingForIO" };
            // All three servers accept the value, so the row expects no refusals and Enabled on
            // each.
            yield return new object[] { "Set-CYBEZONodeInterleaving -Connection " + All + " -NodeInterleaving Enabled",
                "",
                "Get-HPBIOSNodeInterleaving", G9 + ":NodeInterleaving=Enabled;" + G8 + ":NodeInterleaving=Enabled;" + Amd + ":NodeInterleaving=Enabled",
                "Set-CYBEZONodeInterleaving -Connection " + All + " -NodeInterleaving Disabled" };
            // POST F1 prompt: generation 9 lacks it, generation 8 Intel's features have no Enabled.
            yield return new object[] { "Set-CYBEZOServerAvailability -Connection " + All + " -ASR Disabled -ASRTimeout 30_Minutes -PowerOnDelay 45_Second -AutomaticPowerOn Always_Power_On; " +
                "Set-CYBEZOServerAvailability -Connection $g9,$g8 -POSTF1Prompt Enabled",
                G9 + "=" + PlatformSet + "POSTF1Prompt;" + G8 + "=" + WrongValue + "Enabled",
                "Get-HPBIOSServerAvailability", G9 + ":ASR=Disabled|ASRTimeout=30 Minutes|PowerOnDelay=45 Second|AutomaticPowerOn=Always Power On;" +
                G8 + ":ASR=Disabled|ASRTimeout=30 Minutes|PowerOnDelay=45 Second|AutomaticPowerOn=Always Power On|POSTF1Prompt=Delayed;" +
                Amd + ":ASR=Disabled|ASRTimeout=30 Minutes|PowerOnDelay=45 Second|AutomaticPowerOn=Always Power On",
                "[pscustomobject]@{Connection=$g9; ASR='Enabled'; ASRTimeout='10_Minutes'; PowerOnDelay='No_Delay'; AutomaticPowerOn='Restore_Last_Power_State'}, " +
                "[pscustomobject]@{Connection=$g8; ASR='Enabled'; ASRTimeout='10_Minutes'; PowerOnDelay='No_Delay'; AutomaticPowerOn='Always_Power_On'}, " +
                "[pscustomobject]@{Connection=$amd; ASR='Enabled'; ASRTimeout='15_Minutes'; PowerOnDelay='Random'; AutomaticPowerOn='Always_Remain_Off'} | Set-CYBEZOServerAvailability" };
            // Free-text values such as web_01 and 'lab_bench 3' read back unchanged, while enum
            // arguments such as Locked are checked in their shown form. Amd is neither changed nor
            // restored.
            yield return new object[] { "Set-CYBEZOServerInfo -Connection $g9,$g8 -ServerName web_01 -ServerAssetTag TAG-77 -AssetTagProtection Locked -ServerPrimaryOS 'SUSE Linux 12' -ServerOtherInfo 'lab_bench 3' -PowerOnLogo Disabled",
                "",
                "Get-HPBIOSServerInfo", G9 + ":ServerName=web_01|ServerAssetTag=TAG-77|AssetTagProtection=Locked|ServerPrimaryOS=SUSE Linux 12|ServerOtherInfo=lab_bench 3|PowerOnLogo=Disabled;" +
                G8 + ":ServerName=web_01|ServerAssetTag=TAG-77|AssetTagProtection=Locked|ServerPrimaryOS=SUSE Linux 12|ServerOtherInfo=lab_bench 3|PowerOnLogo=Disabled",
                "[pscustomobject]@{Connection=$g9; ServerName='dl380-g9-01'; ServerAssetTag='ASSET-0902'; AssetTagProtection='Unlocked'; ServerPrimaryOS='Windows Server 2012 R2'; ServerOtherInfo='Rack 4 unit 12'; PowerOnLogo='Enabled'}, " +
                "[pscustomobject]@{Connection=$g8; ServerName='dl360p-g8-01'; ServerAssetTag='ASSET-0801'; AssetTagProtection='Unlocked'; ServerPrimaryOS='Red Hat Enterprise Linux 6'; ServerOtherInfo='Rack 2 unit 07'; PowerOnLogo='Enabled'} | Set-CYBEZOServerInfo" };
        }

        [Theory]
        [MemberData(nameof(Sets))]
        public void SetChangesTheServerAndRefusesWhatItDoesNotTake(string set, string errors, string get, string after, string restore)
        {
            try
            {
                // Only refusals produce objects, so the Set's output keyed by IP is exactly the
                // set of refused servers.
                var refused = servers.ByIP(set);
                // Refusals come back as output objects and not as error records, so the error
                // stream must stay empty.
                Assert.Empty(servers.Host.LastErrors);
                // Each entry splits at its first '=', for example G9 + "=" + PlatformSet +
                // "POSTF1Prompt" gives key G9 and that fragment. An empty errors string gives an
                // empty dictionary.
                var expectedErrors = errors.Split(';', System.StringSplitOptions.RemoveEmptyEntries)
                    .ToDictionary(e => e.Substring(0, e.IndexOf('=')), e => e.Substring(e.IndexOf('=') + 1));
                // Sorted key lists are compared, so this check fails when a server refuses
                // unexpectedly or accepts where it should refuse, whatever order the objects
                // arrived in.
                Assert.Equal(expectedErrors.Keys.OrderBy(k => k), refused.Keys.OrderBy(k => k));
                foreach (var e in expectedErrors)
                {
                    AssertObject(e.Key, refused[e.Key], "StatusType=Error|StatusMessage~" + e.Value);
                }

                // Each entry splits at its first ':' into an IP and AssertObject text, and
                // ToDictionary throws if a row names the same server twice.
                var expected = after.Split(';').ToDictionary(e => e.Substring(0, e.IndexOf(':')), e => e.Substring(e.IndexOf(':') + 1));
                // Each IP is mapped back to its connection variable, and any IP other than G9 and
                // G8 becomes $amd. For example, keys G8 and Amd give "-Connection $g8,$amd".
                var result = servers.ByIP(get + " -Connection " + string.Join(",", expected.Keys.Select(ip => ip == G9 ? "$g9" : ip == G8 ? "$g8" : "$amd")));
                foreach (var e in expected)
                {
                    // Only the listed pairs are checked, so a refused server's entry lists just
                    // the values that must stay unchanged.
                    AssertObject(e.Key, result.GetValueOrDefault(e.Key), e.Value);
                }
            }
            finally
            {
                // This runs even after a failed assertion, so a failing row still runs its restore
                // script. The restore's output and errors are not checked.
                servers.Host.Run(restore);
            }
        }
    }
}
