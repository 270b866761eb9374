using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SelviDor.Tests
{
    /// <summary>
    /// Starts the stand-in servers (stubs/servers.sh) and one module host connected to each of
    /// them: $g9 (generation 9 Intel), $g8 (generation 8 Intel), $amd (generation 8 AMD). Tests
    /// reuse these connections.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Connect =
            "$pw = ConvertTo-SecureString 'admin-pass' -AsPlainText -Force; " +
            "$cred = [pscredential]::new('admin', $pw); " +
            "$all = Connect-HPBIOS -IP 10.254.0.2,10.254.0.3,10.254.0.4 -Credential $cred; " +
            "$g9 = $all | ? IP -eq 10.254.0.2; $g8 = $all | ? IP -eq 10.254.0.3; $amd = $all | ? IP -eq 10.254.0.4";

        public ModuleHost Host { get; }

        public ServerFixture()
        {
            Servers("start");
            Host = new ModuleHost();
            Host.Run(Connect);
        }

        public static void Servers(string verb)
        {
            using (Process p = Process.Start("bash", Path.Combine(ModuleHost.Root, "stubs", "servers.sh") + " " + verb))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    throw new InvalidOperationException("stubs/servers.sh " + verb + " failed");
                }
            }
        }

        public void Dispose()
        {
            Host.Run("Disconnect-HPBIOSAllConnection");
            Host.Dispose();
            Servers("stop");
        }
    }

    [CollectionDefinition("servers")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
