/*
 * Builds a single PSObject that describes the loaded SelviDor module and its help cultures, and
 * writes it to the pipeline. ProcessRecord first runs Get-Module in the current session to fill an
 * HPBIOSRecordModuleInfo. It then reads the current UI culture through Get-UICulture and parses
 * the module's HelpInfo XML beside the module file to list the available help cultures. Each stage
 * feeds the next: the XML path needs Path and GUID from the first stage, and the culture version
 * match needs the name from the second. Finally the record's fields are copied into note
 * properties on the output object.
 */
using System;
using System.Security;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.IO;
using System.Xml;
using System.Collections.ObjectModel;
using SelviDor.Utility;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSModuleVersion")]
    public class GetHPBIOSModuleVersion : PSCmdlet
    {
        protected override void ProcessRecord()
        {
            #region Module name, path, version, GUID, UICulture
            // Matches loaded modules by exact name. If SelviDor is not imported, the
            // collection is empty and every record field keeps the value HPBIOSRecordModuleInfo
            // starts with.
            Collection<PSObject> moduleResult = this.InvokeCommand.InvokeScript("Get-Module | ? {$_.Name -eq \"SelviDor\"}");
            HPBIOSRecordModuleInfo recordModuleInfo = new HPBIOSRecordModuleInfo();
            // Only the first matching module is read, because the break at the end of the body
            // ignores any further entries.
            foreach (PSObject obj in moduleResult)
            {
                if (obj.Members["Name"] != null)
                {
                    recordModuleInfo.Name = (string)obj.Members["Name"].Value;
                }
                if (obj.Members["Path"] != null)
                {
                    recordModuleInfo.Path = (string)obj.Members["Path"].Value;
                }
                if (obj.Members["Description"] != null)
                {
                    recordModuleInfo.Description = (string)obj.Members["Description"].Value;
                }
                if (obj.Members["GUID"] != null)
                {
                    // GUID and Version are cast from their Guid and Version types and stored as
                    // strings, so the later empty-string test and the file name work with text.
                    recordModuleInfo.GUID = ((Guid)obj.Members["GUID"].Value).ToString();
                }
                if (obj.Members["Version"] != null)
                {
                    recordModuleInfo.Version = ((Version)obj.Members["Version"].Value).ToString();
                }
                break;
            }

            //$PSUICulture
            PSObject pso;
            Collection<PSObject> nameResult = this.InvokeCommand.InvokeScript("Get-UICulture");
            // The name is taken only when Get-UICulture returns exactly one object that exposes
            // Name; otherwise CurrentUICultureName keeps its initial value.
            if (nameResult.Count == 1 && nameResult[0].Members["Name"] != null)
                recordModuleInfo.CurrentUICultureName = (string)nameResult[0].Members["Name"].Value;

            //Find avliable PSUICulture
            #region Find Available PSUICulture
            try
            {
                #region XML Help File
                // Both values are tested with the non-short-circuit &, and the help lookup runs
                // only when neither is empty. The empty catch swallows any exception in this
                // block, such as a missing file or a UICulture node that lacks a child element,
                // and keeps whatever cultures were added before the failure.
                if (recordModuleInfo.Path != "" & recordModuleInfo.GUID != "")
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // For example, a Path of C:\M\SelviDor.psd1 gives
                    // C:\M\SelviDor_<GUID>_HelpInfo.xml.
                    string pathXMLHelp = Path.GetDirectoryName(recordModuleInfo.Path) + @"\SelviDor_" + recordModuleInfo.GUID + "_HelpInfo.xml";
                    xmlDoc.Load(pathXMLHelp);
                    // GetElementsByTagName matches UICulture elements at any depth in the
                    // document, not just directly under the root.
                    XmlNodeList xmlNodeRoot = xmlDoc.GetElementsByTagName("UICulture");
                    foreach (XmlNode singleNode in xmlNodeRoot)
                    {
                        pso = new PSObject();
                        pso.Members.Add(new PSNoteProperty("UICultureName", singleNode["UICultureName"].InnerText));
                        pso.Members.Add(new PSNoteProperty("UICultureVersion", singleNode["UICultureVersion"].InnerText));
                        recordModuleInfo.AvailableUICulture.Add(pso);
                        // If several nodes share the current culture name, the version from the
                        // last one wins.
                        if (recordModuleInfo.CurrentUICultureName == singleNode["UICultureName"].InnerText)
                            recordModuleInfo.CurrentUICultureVersion = singleNode["UICultureVersion"].InnerText;
                    }
                }
                #endregion
            }
            catch { }
            #endregion
            #endregion
            PSObject pso3 = new PSObject();
            pso3.Members.Add(new PSNoteProperty("Name", recordModuleInfo.Name));
            pso3.Members.Add(new PSNoteProperty("Path", recordModuleInfo.Path));
            pso3.Members.Add(new PSNoteProperty("Description", recordModuleInfo.Description));
            pso3.Members.Add(new PSNoteProperty("GUID", recordModuleInfo.GUID));
            pso3.Members.Add(new PSNoteProperty("Version", recordModuleInfo.Version));
            pso3.Members.Add(new PSNoteProperty("CurrentUICultureName", recordModuleInfo.CurrentUICultureName));
            pso3.Members.Add(new PSNoteProperty("CurrentUICultureVersion", recordModuleInfo.CurrentUICultureVersion));
            // AvailableUICulture is added only when at least one culture was read, so consumers
            // find the property missing rather than an empty array.
            if (recordModuleInfo.AvailableUICulture.Count > 0)
                pso3.Members.Add(new PSNoteProperty("AvailableUICulture", recordModuleInfo.AvailableUICulture.ToArray()));
            WriteObject(pso3);
        }
    }
}
