/*
 * Runs scripts through the shared fixture's host and checks that refused input yields no objects
 * and exactly one error with the expected text. The second test replaces Read-Host with a global
 * function that answers from a queue and records each prompt in $asked, so prompts work without a
 * UI. It then checks that the answered value reaches both connections, first for a direct call and
 * then for piped records.
 */
using System.Linq;
using System.Management.Automation;
using Xunit;

namespace SelviDor.Tests
{
    /// <summary>
    /// The messages of refused input name the parameter, the value and the type, and a value
    /// asked for once stands for every connection.
    /// </summary>
    [Collection("servers")]
    public class MessageTests
    {
        /// <summary>
        /// Injected by xUnit from the "servers" collection, so this host, its $g9 and $g8
        /// connections and the server settings are shared with every other class in that
        /// collection.
        /// </summary>
        private readonly ServerFixture servers;

        public MessageTests(ServerFixture servers)
        {
            this.servers = servers;
        }

        [Theory]
        [InlineData("Get-HPBIOSBootMode -Connection 'abc'", "Invalid input abc for the Connection. Need a SelviDor.HPBIOSConnection. (Parameter 'Connection')")]
        [InlineData("Get-HPBIOSBootMode -Connection $g9,'abc'", "Invalid input abc for the Connection. Need a SelviDor.HPBIOSConnection. (Parameter 'Connection')")]
        [InlineData("Get-HPBIOSBootMode", "Parameter missing, parameter \"Connection\" must be provided some value. (Parameter 'Connection')")]
        [InlineData("Connect-HPBIOS -IP 10.254.0.2 -Force", "When using parameter \"-Force\", all relevant parameters must be provided both parameters \"Force\" and \"Username\".")]
        [InlineData("Set-HPBIOSPowerProfile -Connection $g9 -Force", "When using parameter \"-Force\", all relevant parameters must be provided both parameters \"Force\" and \"Profile\".")]
        [InlineData("Set-HPBIOSPowerProfile -Connection $g9,$g8 -Profile @('Custom') -Force", "When using parameter \"-Force\", please provide both parameters \"Force\" and \"Profile\".")]
        public void RefusedInputIsNamedInTheMessage(string script, string message)
        {
            // Refused input yields no objects; Single then demands exactly one error and fails on
            // none or several.
            Assert.Empty(servers.Host.Run(script));
            Assert.Equal(message, servers.Host.LastErrors.Single());
        }

        [Fact]
        public void OneValueAnsweredForAllConnectionsIsSetOnEach()
        {
            // The finally block removes the queue-fed Read-Host even when an assertion fails, so
            // later tests never answer prompts from it.
            try
            {
                // This host has no UI: Read-Host answers "y" (the same value for all), then the value.
                servers.Host.Run("$answers = [System.Collections.Queue]::new(@('y', 'Static_High_Performance')); function global:Read-Host { $global:asked += @(\"$args\"); $answers.Dequeue() }");
                Assert.Empty(servers.Host.Run("$asked = @(); Set-HPBIOSPowerRegulator -Connection $g9,$g8"));
                Assert.Empty(servers.Host.LastErrors);
                // $asked[1] is the second prompt, the one after the "y" answer; two connections
                // were passed, and the expected text names 2 values.
                Assert.StartsWith("Please you input 2 values for the list parameter", servers.Host.Run("$asked[1]").Single().ToString());
                var got = servers.ByIP("Get-HPBIOSPowerRegulator -Connection $g9,$g8");
                Assert.All(new[] { ServerFixture.G9, ServerFixture.G8 }, ip => Assert.Equal("HP Static High Performance Mode", ServerFixture.Property(got[ip], "HPPowerRegulator")));

                // Only the first piped record lacks the value: it is asked for, and the second keeps its own.
                servers.Host.Run("$answers.Enqueue('Static_Low_Power'); [pscustomobject]@{Connection = $g9}, [pscustomobject]@{Connection = $g8; Regulator = 'OS_Control'} | Set-HPBIOSPowerRegulator");
                // The queue now holds one answer, so only the first piped record may prompt; the
                // second record's own Regulator must be used.
                Assert.Empty(servers.Host.LastErrors);
                got = servers.ByIP("Get-HPBIOSPowerRegulator -Connection $g9,$g8");
                Assert.Equal("HP Static Low Power Mode", ServerFixture.Property(got[ServerFixture.G9], "HPPowerRegulator"));
                Assert.Equal("OS Control Mode", ServerFixture.Property(got[ServerFixture.G8], "HPPowerRegulator"));
            }
            finally
            {
                // Both servers are set to one regulator value so the shared fixture ends in a
                // fixed state.
                servers.Host.Run("Remove-Item function:Read-Host; Set-HPBIOSPowerRegulator -Connection $g9,$g8 -Regulator Dynamic_Power_Savings");
            }
        }
    }
}
