/*
 * Compares the installed module version with the published one and offers to open the download
 * page when the published one is newer. The current version comes from running Test-ModuleManifest
 * on the installed module definition file. The published version is read from a module info XML
 * file fetched relative to the address the help URL resolves to. A YES or Y answer at a Read-Host
 * prompt opens the download URL through the shell; otherwise the latest-version message is
 * written. Verbose output reports one error or none.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Net;
using SelviDor.Common;
using System.Net.NetworkInformation;
using System.Management;

namespace SelviDor.ModuleVersionCmdlets
{
    [Cmdlet(VerbsData.Update, "HPBIOSModuleVersion")]
    public class Update_HPBIOSModuleVersion : PSCmdlet
    {
        protected override void ProcessRecord()
        {
            Version currentVersion = null;
            Version newVersion = null;
            string xmlInfo = "";

            XmlDocument ourXmlDocument = new XmlDocument();
            Collection<PSObject> psOutput;
            // This is built outside any try, so a missing or malformed local module info file
            // throws out of ProcessRecord.
            XPathDocument document = new XPathDocument(Path.Combine(CommonConstants.GetInstallationPath(), CommonConstants.moduleInfofileName));


            //Reading the current version from moduleinfo file
            XPathNavigator navigator = document.CreateNavigator();
            XPathExpression expression = navigator.Compile("/ModuleInfo/Version");
            XPathNodeIterator iterator = navigator.Select(expression);
            try
            {
                iterator.MoveNext();
                XPathNavigator nav2 = iterator.Current.Clone();
                Version.TryParse(nav2.Value, out currentVersion);
            }
            catch (Exception exc)
            {
                WriteError(new ErrorRecord(exc, null, ErrorCategory.InvalidOperation, null));
            }

            currentVersion = null;
            // The current version is taken from Test-ModuleManifest
            if (currentVersion == null)
            {
                try
                {
                    
                    using (PowerShell PowerShellInstance = PowerShell.Create())
                    {
                        PowerShellInstance.AddCommand("Test-ModuleManifest" ).AddParameter("Path", Path.Combine(CommonConstants.GetInstallationPath(), CommonConstants.psDefinitionFileName));
                        Collection<PSObject> PSOutput = PowerShellInstance.Invoke();

                        // Only the first output object is used. If it is not a PSModuleInfo, info
                        // is null, and the resulting exception is written as an error with
                        // currentVersion left null.
                        PSModuleInfo info = PSOutput[0].BaseObject as PSModuleInfo;
                        currentVersion = info.Version;
                    }
                }
                catch(Exception exc)
                {
                    WriteError(new ErrorRecord(exc, null, ErrorCategory.InvalidOperation, null));
                }
            }
            // The GET is sent so that Address reflects the final URI after any redirects. The
            // response is closed at once, and failures are ignored, in which case Address keeps
            // the original URL.
            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(CommonConstants.updateHelpURL);
            webReq.Method = "GET";
            try
            {
                HttpWebResponse resp = (HttpWebResponse)webReq.GetResponse();
                resp.Close();
            }
            catch
            {

            }
            
            string url = webReq.Address.OriginalString;

            try
            {
                
                WebClient client = new WebClient();
                xmlInfo = client.DownloadString(Path.Combine(url ,CommonConstants.moduleInfofileName));
                
                ourXmlDocument.PreserveWhitespace = true;
                if (xmlInfo != "")
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlInfo);
                    string xpath3 = "/ModuleInfo";
                    XmlNodeList nodes3 = doc.SelectNodes(xpath3);
                    foreach (XmlNode node3 in nodes3)
                    {
                        // The version text is the last child of each ModuleInfo element; with
                        // several elements the last parse is kept. doc keeps default whitespace
                        // handling, so insignificant whitespace nodes are not counted as children.
                        Version.TryParse(node3.LastChild.InnerText, out newVersion);
                    }
                }


                
                // The prompt appears only when the published version is strictly greater than the
                // installed one.
                if (newVersion > currentVersion)
                {
                    string cmd = "Read-Host \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_OLD_VERSION"), newVersion) + "\"";
                    psOutput = this.InvokeCommand.InvokeScript(cmd);
                    // The first pipeline result is upper-cased, so y, Y, yes or YES all start the
                    // download page.
                    string retVal = ((System.Object)psOutput[0].BaseObject).ToString();
                    retVal = retVal.ToUpper();
                    if (retVal.Equals("YES") || retVal.Equals("Y"))
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(CommonConstants.scriptToolDownloadURL) { UseShellExecute = true });
                    }
                }
                else
                {
                    object Info = String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_LATEST_VERSION"), currentVersion);
                    WriteObject(Info);
                }
                WriteVerbose("Errors-0, Warnings-0, Total-1");
            }
            catch (Exception exc)
            {
                WriteError(new ErrorRecord(exc, null, ErrorCategory.InvalidOperation, null));
                WriteVerbose("Errors-1, Warnings-0, Total-1");
            }
        }

    }
}
