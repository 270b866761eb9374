/*
 * Imports the module and checks its exported command names, including exactly 45 Get- and 43 Set-
 * commands, and the name, identifier and version that Get-HPBIOSModuleVersion reports.
 */
using System.Linq;
using Xunit;

namespace SelviDor.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void ModuleLoadsAndReportsItsVersion()
        {
            using (ModuleHost host = new ModuleHost())
            {
                string[] names = host.Run("Get-Command -Module SelviDor | % Name").Select(o => o.ToString()).ToArray();
                Assert.Contains("Connect-HPBIOS", names);
                Assert.Contains("Disconnect-HPBIOSAllConnection", names);
                Assert.Contains("Set-CYBEZOMemoryChannel", names);
                // These counts pin the exact number of exported Get- and Set- commands, so adding
                // or removing one changes the result of this test.
                Assert.Equal(45, names.Count(n => n.StartsWith("Get-")));
                Assert.Equal(43, names.Count(n => n.StartsWith("Set-")));

                var info = host.Run("Get-HPBIOSModuleVersion").Single();
                Assert.Equal("SelviDor", info.Properties["Name"].Value);
                Assert.Equal("0076723c-11e1-491a-855d-53f82bfeda48", info.Properties["GUID"].Value);
                Assert.Equal("1.0.0.0", info.Properties["Version"].Value);
            }
        }
    }
}
