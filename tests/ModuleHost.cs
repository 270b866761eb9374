/*
 * Gives each test its own PowerShell runspace in this process, with the module imported from its
 * manifest under out/ProgramFiles. Before the import, the constructor points the process's
 * ProgramFiles and PATH at the build output and stubs/bin. Scripts then go through Run one at a
 * time. LastErrors keeps only the error records of the latest Run, so a test must read it right
 * after the call it checks.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace SelviDor.Tests
{
    /// <summary>
    /// Hosts PowerShell in this process and imports the installed module by its manifest, as a
    /// user does after the README's start.
    /// </summary>
    public sealed class ModuleHost : IDisposable
    {
        /// <summary>
        /// Root is found once per process by climbing from the test binaries' folder to the first
        /// folder that holds SelviDor.csproj; the other two paths are built from it.
        /// </summary>
        public static readonly string Root = FindRoot();
        public static readonly string ProgramFiles = Path.Combine(Root, "out", "ProgramFiles") + "/";
        public static readonly string ModuleFolder = Path.Combine(ProgramFiles, "MellaDor", "PowerShell", "Modules", "SelviDor");

        private readonly Runspace runspace;

        public ModuleHost()
        {
            // These environment changes come before the runspace opens, so the module imported
            // below sees them; they are process-wide, so every host in the process shares them.
            Environment.SetEnvironmentVariable("ProgramFiles", ProgramFiles);
            string stubs = Path.Combine(Root, "stubs", "bin");
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            // Several hosts are created in one process; the prefix test keeps stubs/bin from being
            // added again each time. ":" is the Unix PATH separator.
            if (!path.StartsWith(stubs + ":"))
            {
                Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
            }
            InitialSessionState state = InitialSessionState.CreateDefault();
            runspace = RunspaceFactory.CreateRunspace(state);
            runspace.Open();
            Run("Import-Module '" + Path.Combine(ModuleFolder, "SelviDor.psd1") + "'");
        }

        /// <summary>
        /// Runs a script and returns its output; errors are kept in LastErrors.
        /// </summary>
        public Collection<PSObject> Run(string script)
        {
            using (PowerShell ps = PowerShell.Create())
            {
                ps.Runspace = runspace;
                ps.AddScript(script);
                Collection<PSObject> output = ps.Invoke();
                // Each error record becomes its text, and the array replaces the previous run's
                // list even when it is empty.
                LastErrors = ps.Streams.Error.Select(e => e.ToString()).ToArray();
                return output;
            }
        }

        public string[] LastErrors { get; private set; } = new string[0];

        public void Dispose()
        {
            runspace.Dispose();
        }

        private static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "SelviDor.csproj")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            return dir;
        }
    }
}
