using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace SelviDor.Tests
{
    /// <summary>
    /// Get-HPBIOSModuleVersion and Update-HPBIOSModuleVersion as installed. The update site's
    /// stand-in (stubs/update_site.py) serves a temp folder on a loopback port, which the module
    /// reaches through http_proxy, as with the README's start.
    /// </summary>
    public class ModuleVersionTests
    {
        // .NET reads the proxy setting once per process, so every test here uses this one port.
        private static readonly int Port = FreePort();

        /// <summary>
        /// Static field initializers run before this body, so Port already holds the chosen port
        /// when http_proxy is built from it.
        /// </summary>
        static ModuleVersionTests()
        {
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
        }

        [Fact]
        public void ModuleVersionListsTheHelpCultures()
        {
            using (ModuleHost host = new ModuleHost())
            {
                var info = host.Run("Get-HPBIOSModuleVersion").Single();
                Assert.Equal(CultureInfo.CurrentUICulture.Name, info.Properties["CurrentUICultureName"].Value);
                // AvailableUICulture arrives as an object array, and Single asserts that the
                // module lists exactly one help culture.
                var culture = (PSObject)((object[])info.Properties["AvailableUICulture"].Value).Single();
                Assert.Equal("en-US", culture.Properties["UICultureName"].Value);
                Assert.Equal("1.0.0.0", culture.Properties["UICultureVersion"].Value);
            }
        }

        [Fact]
        public void UpdateModuleVersionReportsTheLatest()
        {
            using (UpdateSite site = new UpdateSite("1.0.0.0"))
            using (ModuleHost host = new ModuleHost())
            {
                var output = host.Run("Update-HPBIOSModuleVersion");
                Assert.Empty(host.LastErrors);
                Assert.Contains("It is the latest", output.Single().ToString());
            }
        }

        [Fact]
        public void UpdateModuleVersionAsksWhenNewerIsPublished()
        {
            using (UpdateSite site = new UpdateSite("1.0.0.1"))
            using (ModuleHost host = new ModuleHost())
            {
                // This host has no UI, so Read-Host would fail: a function of that name answers.
                // N does nothing; Y opens the download page (stubs/bin/xdg-open records it).
                string opened = Path.Combine(ServerFixture.StubsState, "opened");
                // The file is removed first so that a file left by an earlier run cannot satisfy
                // the checks below; File.Delete does nothing when the file is absent.
                File.Delete(opened);
                // PowerShell resolves a function before a cmdlet of the same name, so the module's
                // Read-Host calls land here. The function stores its prompt in $global:asked and
                // returns whatever $answer holds when it runs.
                host.Run("function global:Read-Host($Prompt) { $global:asked = $Prompt; $answer }");
                var output = host.Run("$answer = 'N'; Update-HPBIOSModuleVersion");
                Assert.Empty(host.LastErrors);
                Assert.Empty(output);
                // The prompt is read back through a separate Run, which works because the function
                // stored it as a global.
                Assert.Equal(" It is an old version. The latest version is 1.0.0.1.", host.Run("$asked").Single().ToString());
                Assert.False(File.Exists(opened));

                // A lowercase y counts as yes: the page is opened and nothing is written to
                // output.
                Assert.Empty(host.Run("$answer = 'y'; Update-HPBIOSModuleVersion"));
                Assert.Empty(host.LastErrors);
                // The opening can finish after the cmdlet returns, so this polls for the record
                // file up to 50 times at 100 ms, about 5 seconds in all.
                for (int i = 0; i < 50 && !File.Exists(opened); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal("http://www.vendor.example/servers/powershell\n", File.ReadAllText(opened));
            }
        }

        [Fact]
        public void UpdateModuleVersionReportsTheSiteDown()
        {
            using (ModuleHost host = new ModuleHost())
            {
                // No UpdateSite is started here, so the proxy port has no listener and the failure
                // comes back as one error record instead of output.
                var output = host.Run("Update-HPBIOSModuleVersion");
                Assert.Empty(output);
                Assert.Contains("Connection refused", host.LastErrors.Single());
            }
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the OS pick a free loopback port, and the listener is stopped
            // at once so the update server can bind that port later.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs the update site's stand-in, publishing the given module version.
        /// </summary>
        private sealed class UpdateSite : IDisposable
        {
            private readonly string folder = Directory.CreateTempSubdirectory("update_site").FullName;
            private readonly Process process;

            public UpdateSite(string version)
            {
                // The served tree holds info/powershell-updatehelp/<module>_<GUID>_ModuleInfo.xml,
                // and only its Version element differs between tests.
                string info = Path.Combine(folder, "info", "powershell-updatehelp");
                Directory.CreateDirectory(info);
                File.WriteAllText(Path.Combine(info, "SelviDor_0076723C-11E1-491A-855D-53F82BFEDA48_ModuleInfo.xml"),
                    "<ModuleInfo><Version>" + version + "</Version></ModuleInfo>");
                process = Process.Start("/usr/bin/python3", new[] { Path.Combine(ModuleHost.Root, "stubs", "update_site.py"), Port.ToString(), folder });
                // Waits until the server accepts a TCP connection, trying up to 100 times 100 ms
                // apart and returning on the first success. If no try connects, the constructor
                // ends without an error.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        new TcpClient("127.0.0.1", Port).Dispose();
                        return;
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }

            public void Dispose()
            {
                // Killing the process and waiting for it to exit releases the port before the
                // folder is removed recursively.
                process.Kill();
                process.WaitForExit();
                Directory.Delete(folder, true);
            }
        }
    }
}
