using System.Linq;
using System.Management.Automation;
using Xunit;

namespace SelviDor.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time and hands each class the same
    /// ServerFixture. This lets the tests share servers.Host and its connections.
    /// </summary>
    [Collection("servers")]
    public class ConnectionTests
    {
        private readonly ServerFixture servers;

        public ConnectionTests(ServerFixture servers)
        {
            this.servers = servers;
        }

        /// <summary>
        /// Reads a named property as an object, so callers cast or call ToString themselves.
        /// </summary>
        private static object Property(PSObject o, string name)
        {
            return o.Properties[name].Value;
        }

        [Fact]
        public void ConnectGivesOneConnectionPerServer()
        {
            var connections = servers.Host.Run("$g9; $g8");
            // Not sorted, so this checks that the connections come back in the order $g9 then $g8.
            Assert.Equal(new[] { "10.254.0.2", "10.254.0.3" }, connections.Select(c => (string)Property(c, "IP")));
            Assert.All(connections, c => Assert.Equal("iLOWinPE", Property(c, "TargetType").ToString()));
            Assert.All(connections, c => Assert.True((bool)Property(c, "IsConnected")));
        }

        [Fact]
        public void ConnectExpandsARangeAndRefusesAWrongPassword()
        {
            using (ModuleHost host = new ModuleHost())
            {
                var range = host.Run("$r = Connect-HPBIOS -IP 10.254.0.2-3 -Username admin -Password admin-pass; $r; Disconnect-HPBIOS -Connection $r");
                // Sorted before comparing, so the order in which the range expands does not
                // matter.
                Assert.Equal(new[] { "10.254.0.2", "10.254.0.3" }, range.Select(c => (string)Property(c, "IP")).OrderBy(ip => ip));

                // One password for three addresses: this host has no UI, so Read-Host answers "y" (the same value for the other two), then the password.
                host.Run("$answers = [System.Collections.Queue]::new(@('y', 'admin-pass')); function global:Read-Host([switch]$AsSecureString) { $a = $answers.Dequeue(); if ($AsSecureString) { ConvertTo-SecureString $a -AsPlainText -Force } else { $a } }");
                var three = host.Run("$t = Connect-HPBIOS -IP 10.254.0.2,10.254.0.3,10.254.0.4 -Username admin -Password @('admin-pass'); $t; Disconnect-HPBIOS -Connection $t");
                Assert.Equal(new[] { "10.254.0.2", "10.254.0.3", "10.254.0.4" }, three.Select(c => (string)Property(c, "IP")).OrderBy(ip => ip));

                // A refused logon yields no connection object and exactly one error, and that
                // error names the address.
                Assert.Empty(host.Run("Connect-HPBIOS -IP 10.254.0.3 -Username admin -Password wrong"));
                Assert.Contains("10.254.0.3", host.LastErrors.Single());
                // The expected text shows the IPv4-mapped IPv6 address kept in the error as it was
                // typed.
                Assert.Empty(host.Run("Connect-HPBIOS -IP '::ffff:10.254.0.3' -Username admin -Password wrong"));
                Assert.Contains("::ffff:10.254.0.3:Permission denied", host.LastErrors.Single());
            }
        }

        [Fact]
        public void DisconnectDropsTheConnection()
        {
            using (ModuleHost host = new ModuleHost())
            {
                host.Run("$c = Connect-HPBIOS -IP 10.254.0.2 -Username admin -Password admin-pass");
                Assert.Equal("Connected", Property(host.Run("Test-HPBIOSConnection -Connection $c").Single(), "StatusMessage").ToString().Trim());
                host.Run("Disconnect-HPBIOS -Connection $c");
                var test = host.Run("Test-HPBIOSConnection -Connection $c").Single();
                Assert.Equal("Error", Property(test, "StatusType").ToString());
                Assert.StartsWith("Disconnected", Property(test, "StatusMessage").ToString());

                // A cmdlet given a dropped connection returns nothing and reports one error.
                Assert.Empty(host.Run("Get-HPBIOSBootMode -Connection $c"));
                Assert.Contains("disconnected", host.LastErrors.Single());
            }
        }

        [Fact]
        public void GetTakesTheConnectionByPositionAndThroughThePipeline()
        {
            Assert.Equal("10.254.0.2", Property(servers.Host.Run("Get-HPBIOSBootMode $g9").Single(), "IP"));
            var piped = servers.Host.Run("$g9, $g8 | Get-HPBIOSBootMode");
            Assert.Equal(new[] { "10.254.0.2", "10.254.0.3" }, piped.Select(o => (string)Property(o, "IP")).OrderBy(ip => ip));
        }

        [Fact]
        public void DisconnectAllDropsEveryConnectionAndTestSeesAStoppedServer()
        {
            // Restarts the servers and reconnects in finally, so a failed assertion here cannot
            // leave the shared host with stopped servers or dropped connections.
            try
            {
                servers.Host.Run("Disconnect-HPBIOSAllConnection");
                Assert.All(servers.Host.Run("Test-HPBIOSConnection -Connection $g9,$g8"), t => Assert.StartsWith("Disconnected", Property(t, "StatusMessage").ToString()));

                // Reconnects first, so the later Error results come from the stopped servers and
                // not from dropped connections.
                servers.Host.Run(ServerFixture.Connect);
                ServerFixture.Servers("stop");
                var tests = servers.Host.Run("Test-HPBIOSConnection -Connection $g9,$g8");
                Assert.Equal(2, tests.Count);
                Assert.All(tests, t => Assert.Equal("Error", Property(t, "StatusType").ToString()));
            }
            finally
            {
                ServerFixture.Servers("start");
                servers.Host.Run(ServerFixture.Connect);
            }
            // Checked after the restore, so it also proves the finally block brought both
            // connections back.
            Assert.All(servers.Host.Run("Test-HPBIOSConnection -Connection $g9,$g8"), t => Assert.Equal("OK", Property(t, "StatusType").ToString()));
        }
    }
}
