using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation;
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
        public const string G9 = "10.254.0.2";
        public const string G8 = "10.254.0.3";
        public const string Amd = "10.254.0.4";

        /// <summary>
        /// The stand-ins' state folder, as stubs/servers.sh names it.
        /// </summary>
        public static readonly string StubsState = Environment.GetEnvironmentVariable("SELVIDOR_STUBS_STATE") ?? "/tmp/selvidor-stubs";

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

        /// <summary>
        /// A property's value as text, or null when the object has no such property.
        /// </summary>
        public static string Property(PSObject o, string name)
        {
            PSPropertyInfo p = o.Properties[name];
            return p == null || p.Value == null ? null : p.Value.ToString();
        }

        /// <summary>
        /// Runs a script in the connected host and returns its objects by IP.
        /// </summary>
        public Dictionary<string, PSObject> ByIP(string script)
        {
            return Host.Run(script).ToDictionary(o => Property(o, "IP"));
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
