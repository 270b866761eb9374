namespace SelviDor.Common
{
    using System;
    using System.IO;

    /// <summary>
    /// The internal class to hold all the common constants used within the SelviDor module.
    /// </summary>
    internal class CommonConstants
    {
        /// <summary>
        /// Gets the module's WinPE scripts path.
        /// </summary>
        internal static string GetWinPEScriptInstallationPath()
        {
            try
            {
                // If ProgramFiles is not set, the variable is null and Path.Combine throws
                // ArgumentNullException.
                string Installationinformationpath = Environment.GetEnvironmentVariable("ProgramFiles");
                // The trailing separator lets callers append a script file name directly.
                Installationinformationpath = Path.Combine(Installationinformationpath, "MellaDor\\PowerShell\\Modules\\SelviDor\\Tools\\Scripts\\");
                return Installationinformationpath;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Gets the module's install path.
        /// </summary>
        internal static string GetInstallationPath()
        {
            try
            {
                string Installationinformationpath = Environment.GetEnvironmentVariable("ProgramFiles");
                // The module root under ProgramFiles; the scripts path above is its Tools\Scripts
                // subfolder.
                Installationinformationpath = Path.Combine(Installationinformationpath, "MellaDor\\PowerShell\\Modules\\SelviDor\\");
                return Installationinformationpath;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        // Update help URL
        internal static string updateHelpURL = "http://www.vendor.example/info/powershell-updatehelp";

        // Specifies the GUID of the module.
        internal static string productGUID = "0076723C-11E1-491A-855D-53F82BFEDA48";

        // Specifies the name of the module.
        internal static string productName = "SelviDor";

        // Specifies the information file name of the module.
        internal static string moduleInfofileName = string.Format("{0}_{1}_ModuleInfo.xml", productName, productGUID);

        // Specifies the psd1 file name of the module.
        internal static string psDefinitionFileName = "SelviDor.psd1";

        // Specifies the script tool download URL.
        internal static string scriptToolDownloadURL = "http://www.vendor.example/servers/powershell";
    }
}
