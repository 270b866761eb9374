using System.Collections.Generic;
using System.Management.Automation;
using System.Diagnostics;
using System.Collections.ObjectModel;

namespace SelviDor
{
    /// <summary>
    /// Support to run the embeded PS script
    /// </summary>
    public class RunPSSript
    {
        /// <summary>
        /// AddScript appends with no separator, so several pieces run together as one text.
        /// </summary>
        private string m_script = "";
        private List<KeyValuePair<string, object>> m_InputParamList = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// This is set only on failure and has no public reader.
        /// </summary>
        private Collection<ErrorRecord> Errors { get; set; }
        /// <summary>
        /// Result after script running
        /// </summary>
        public Collection<PSObject> Results { get; set; }

        /// <summary>
        /// Add the PS script
        /// </summary>
        /// <param name="script"></param>
        public void AddScript(string script)
        {
            m_script += script;
        }

        /// <summary>
        /// Add the parameter. Note, The parameter should has the same as parameter define in you PS script
        ///     For example: 
        ///         AddInputParam("user", "administrator")
        ///         AddInputParam("password", "&lt;password&gt;")
        /// </summary>
        /// <param name="paramName">Name of the parament </param>
        /// <param name="paramValue">Value of the parameter</param>
        public void AddInputParam(string paramName, object paramValue)
        {
            m_InputParamList.Add(new KeyValuePair<string, object>(paramName, paramValue));
        }
        /// <summary>
        /// Run the PS script sync ! Add the PS Script and add parameters before running the script
        /// </summary>
        /// <returns>If script is run and complete sucessfully, return true
        /// If script has somerror, return false and error message is in Errors
        /// </returns>
        public bool RunPSScriptSync()
        {
            // An empty script returns false with an empty Errors, without starting PowerShell.
            if (m_script == "")
            {
                Errors = new Collection<ErrorRecord>();
                return false;
            }

            Collection<PSObject> resultObjects = null;
            using (PowerShell PSInstance = PowerShell.Create())
            {
                //prepare PS script and parameter
                PSInstance.AddScript(m_script); 
                // Parameters bind by name to the script's param() block.
                foreach (KeyValuePair<string, object> kvp in m_InputParamList)
                {
                    PSInstance.AddParameter(kvp.Key, kvp.Value);
                }
   
                //run the PS script
                resultObjects= PSInstance.Invoke();

                //if error occurred
                if (PSInstance.Streams.Error.Count > 0)
                {
                    this.Errors = PSInstance.Streams.Error.ReadAll();
                    return false;
                }

                //if run sucessfully
                foreach (PSObject psObject in resultObjects)
                {
                    if (psObject != null)
                    {
                        // Results stays null when there is no non-null output. It keeps growing
                        // across repeated runs on the same instance.
                        if (Results == null)
                        {
                            Results = new Collection<PSObject>();
                        }
                        Results.Add(psObject);
                    }
                }
                return true;

            }
        }

        /// <summary>
        /// Execute the PS script and return the output of the script in string.
        /// </summary>
        /// <param name="script">The specifed script</param>
        /// <param name="milliseconds">Value&lt;=0 for infinite waiting and 
        /// Value>0 for waiting with a specified timeout</param>
        /// <returns>Return the output of the script</returns>
        static public string RunPSScript(string script, int milliseconds = -1)
        {
            string output = "";
         
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.UseShellExecute = false;
                startInfo.FileName = "PowerShell.exe";
                // script is the whole PowerShell.exe command line, not a script body.
                startInfo.Arguments = script;
                startInfo.RedirectStandardOutput = true;

                using (Process process = Process.Start(startInfo))
                {
                    // The read starts before the wait, so a full stdout pipe cannot stall the
                    // child process.
                    var readTask = process.StandardOutput.ReadToEndAsync();
                    if (milliseconds <= 0)
                    {
                        process.WaitForExit();
                        output = readTask.Result;
                    }
                    else
                    {
                        // On timeout the result is an empty string, and disposing the Process does
                        // not stop it.
                        if (process.WaitForExit(milliseconds) && readTask.Wait(milliseconds))
                        {
                            output = readTask.Result;
                        }
                    }
                }
            }
            catch {}
            
            return (output);
        }

    }
}
