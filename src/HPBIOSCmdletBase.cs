/*
 * Builds the base for cmdlets that connect to, disconnect from, test, and read or change settings
 * on targets given by address, hostname or connection object. It turns command-line and pipeline
 * parameters into one record per target, runs an action over those records and writes the results.
 * BeginProcessing captures each listed parameter through reflection, and ProcessRecord appends
 * values from each pipeline object to lists. EndProcessing then merges these into m_CYBEZORecords,
 * prompts for anything still missing, expands address ranges for connect, runs Execute and writes
 * output. m_InputData and m_CYBEZORecords are the state all stages read and change, so the stages
 * must run in that order. Execute may run on thread-pool workers over interleaved shares of the
 * records; output is written afterwards on the pipeline thread.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Management.Automation;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security;
using System.Linq;

namespace SelviDor
{
    /// <summary>
    /// Derived cmdlets supply their parameter names through InitAllParameters and their flags
    /// through InitParameterProperties; this class does the rest of the PowerShell lifecycle. Each
    /// entry of m_CYBEZORecords is cast to HPBIOSSSHConnectionRecord wherever it is walked, so only
    /// that record type may be stored there.
    /// </summary>
    public abstract class HPBIOSCmdletBase : PSCmdlet
    {
        /// <summary>
        /// Starts as the most workers EndProcessing will queue. EndProcessing lowers it to the
        /// record count when that is smaller, and workers then count it down to zero as they
        /// finish, so after a threaded run it no longer holds the cap. Example: 10 records give 10
        /// workers, and the field falls from 10 to 0.
        /// </summary>
        protected int m_multithreading_max_thread_num = 256;
        /// <summary>
        /// Wait budget for the threaded run, counted in loop turns rather than milliseconds.
        /// EndProcessing subtracts one per turn, and each turn waits at most one second on
        /// m_multithreading_event_all_threads_done.
        /// </summary>
        protected int m_multithreading_max_thread_execution_time = 300000;

        /// <summary>
        /// Created unsignalled in the constructor. It is set by the worker whose decrement brings
        /// m_multithreading_max_thread_num to zero, which releases EndProcessing's wait.
        /// </summary>
        protected ManualResetEvent m_multithreading_event_all_threads_done;

        /// <summary>
        /// Names of the parameters this cmdlet handles, filled by InitAllParameters through
        /// AddParameterList. Each name is looked up with GetType().GetProperty, so it has to match
        /// a public property of the derived cmdlet exactly.
        /// </summary>
        protected List<string> m_ParametersList; 

        /// <summary>
        /// Maps each parameter name to its ParameterDetail, which holds the value, the flags set by
        /// InitParameterProperties and where the value came from. After ProcessRecord, values not
        /// given on the command line are List&lt;Object&gt; with one entry per pipeline object.
        /// </summary>
        protected InsertedHashTable m_InputData; 

        /// <summary>
        /// One record per target. InternalProcessInput builds the list, InternalProcessInteractive
        /// reorders it, InternalProcessIPInputForConnect replaces it for connect, Execute fills it
        /// in and InternalProcessOutput reads it.
        /// </summary>
        protected List<HPBIOSRecord> m_CYBEZORecords;

        /// <summary>
        /// Stays false when the pipeline delivers no objects; EndProcessing then returns without
        /// doing anything.
        /// </summary>
        private bool m_isPrcessRecordCalled;

        /// <summary>
        /// When false, EndProcessing runs Execute over all records on the pipeline thread instead
        /// of splitting them across pool workers.
        /// </summary>
        private bool m_support_multiple_threads = true;

        /// <summary>
        /// Chooses both the action Execute performs and the output shape InternalProcessOutput
        /// writes. It also forces a single-threaded run for the disconnect-all type.
        /// </summary>
        private HPBIOSCmdletType m_CmdletType;

        public bool SupportMultipleThreads
        {
            get
            {
                return m_support_multiple_threads;
            }
            set
            {
                m_support_multiple_threads = value;
            }
        }

        /// <summary>
        /// Worker body queued by EndProcessing; stateInfo carries the cmdlet and this worker's
        /// share of records. The base Execute stores its outcome on the records instead of writing
        /// output, because PowerShell's Write methods can't be called from pool threads.
        /// InternalProcessOutput writes the outcome later.
        /// </summary>
        protected static void ThreadProc(Object stateInfo)
        {
            HPBIOSSSHConnectionRecordExtentsion context = (HPBIOSSSHConnectionRecordExtentsion)stateInfo;
            HPBIOSCmdletBase cmdlet_ref = (HPBIOSCmdletBase)context.ThisCmdlet;
            // Exceptions from Execute are discarded here so that the countdown below still runs.
            // Without this, a failing worker would leave the event unset, and EndProcessing would
            // wait out its whole budget.
            try
            {
                ((HPBIOSCmdletBase)context.ThisCmdlet).Execute(context.HPBIOSRecords);
            }
            catch { }
            // Interlocked keeps the shared countdown exact when several workers finish at once.
            // The worker that reaches zero is the last one, so it alone sets the event.
            if (Interlocked.Decrement(ref cmdlet_ref.m_multithreading_max_thread_num) == 0)
            {
                // all sub-threads have finished the execution
                cmdlet_ref.m_multithreading_event_all_threads_done.Set();
            }
        }

        /// <summary>
        /// Set by the derived cmdlet before EndProcessing; m_CmdletType describes what it selects.
        /// </summary>
        public HPBIOSCmdletType CmdletType
        {
            get
            {
                return m_CmdletType;
            }
            set
            {
                m_CmdletType = value;
            }
        }

        // constructor
        public HPBIOSCmdletBase()
        {
            // Everything here is filled per invocation by the lifecycle methods; the constructor
            // only makes empty containers and the unsignalled event.
            m_ParametersList = new List<string>();
            m_InputData = new InsertedHashTable();
            m_CYBEZORecords = new List<HPBIOSRecord>();
            m_multithreading_event_all_threads_done = new ManualResetEvent(false);
            m_isPrcessRecordCalled = false;
        }

        // destructor
        ~HPBIOSCmdletBase()
        {
            // Releases the event's wait handle when the cmdlet object is finalized.
            m_multithreading_event_all_threads_done.Close();
        }

        /// <summary>
        /// Captures the command-line value of each listed parameter before any pipeline object is
        /// bound. Later ProcessRecord calls rely on this to tell command-line values apart from
        /// pipeline ones.
        /// </summary>
        protected override void BeginProcessing()
        {
            this.m_isPrcessRecordCalled = false;
            // The hook must fill m_ParametersList here. A cmdlet that lists nothing skips all
            // parameter handling below and in ProcessRecord.
            this.InitAllParameters();
            if (this.m_ParametersList.Count == 0)
            {
                return;
            }
            foreach (string parameter_name in this.m_ParametersList)
            {
                ParameterDetail pd = new ParameterDetail();
                pd.parameterName = parameter_name;
                // Reads the property through reflection. A listed name with no matching property
                // makes GetProperty return null, and this line throws.
                pd.parameterValue = this.GetType().GetProperty(parameter_name).GetValue(this, null);
                this.m_InputData.Add(parameter_name, pd);
            }
            // Runs after m_InputData is filled, so the hook can set flags such as
            // parameterIsSwitchParameter on the existing entries. The loop below depends on those
            // flags.
            this.InitParameterProperties();
            // Marks what was typed on the command line. A switch becomes a plain bool and counts
            // as given only when present; any other parameter counts as given when it is non-null.
            // Example: a present -Force gives parameterValue true and parameterFromCmd true. An
            // omitted IP stays null and unmarked, so ProcessRecord will gather it from the
            // pipeline.
            foreach (ParameterDetail pd in this.m_InputData.Values)
            {
                if (pd.parameterIsSwitchParameter)
                {
                    pd.parameterValue = ((SwitchParameter)pd.parameterValue).IsPresent;
                    if ((bool)pd.parameterValue)
                    {
                        pd.parameterFromCmd = true;
                    }
                }
                else
                {
                    if (pd.parameterValue != null)
                    {
                        pd.parameterFromCmd = true;
                    }
                }
            }
        }

        /// <summary>
        /// PowerShell calls this once per pipeline object, and once when there is no pipeline input
        /// at all. For each parameter not set on the command line, it re-reads the bound property
        /// and appends the value to that parameter's list. List index i in every such parameter
        /// therefore belongs to pipeline object i.
        /// </summary>
        protected override void ProcessRecord()
        {
            this.m_isPrcessRecordCalled = true;
            if (this.m_ParametersList.Count == 0)
            {
                return;
            }
            foreach (string parameter_name in this.m_ParametersList)
            {
                ParameterDetail pd = (ParameterDetail)this.m_InputData[parameter_name];
                // Command-line values are left as captured; re-reading them for each object would
                // only repeat the same value.
                if (!pd.parameterFromCmd)
                {
                    object tmp_parametervalue = GetType().GetProperty(parameter_name).GetValue(this, null);
                    if (pd.parameterIsSwitchParameter)
                    {
                        tmp_parametervalue = ((SwitchParameter)tmp_parametervalue).IsPresent;
                        // The first call finds the bool that BeginProcessing stored and replaces
                        // it with a new list; later calls append to that list. Example: three
                        // piped objects give a list of three bools.
                        if (pd.parameterValue is bool)
                        {
                            List<Object> tmp_list_object = new List<Object>();
                            tmp_list_object.Add(tmp_parametervalue);
                            pd.parameterValue = tmp_list_object;
                        }
                        else
                        {
                            ((List<Object>)pd.parameterValue).Add(tmp_parametervalue);
                        }
                    }
                    else
                    {
                        // Same pattern for ordinary parameters, where null from BeginProcessing
                        // marks the first call. With no pipeline input this yields a one-item list
                        // holding null, which InternalProcessCollectedPipedInput later turns back
                        // into null.
                        if (pd.parameterValue == null)
                        {
                            List<Object> tmp_list_object = new List<Object>();
                            tmp_list_object.Add(tmp_parametervalue);
                            pd.parameterValue = tmp_list_object;
                        }
                        else
                        {
                            ((List<Object>)pd.parameterValue).Add(tmp_parametervalue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the stages in order: collapse empty pipeline lists, build records, prompt for
        /// missing values, expand addresses for connect, execute, then write output. Any exception
        /// from these stages becomes a single non-terminating error and skips the remaining steps,
        /// including output for records that were already processed.
        /// </summary>
        protected override void EndProcessing()
        {
            try
            {
                if (!this.m_isPrcessRecordCalled)
                {
                    return;
                }
                this.InternalProcessCollectedPipedInput();
                // Must follow the collapse above, so that parameters whose piped values were all
                // empty count as missing when records are built.
                this.InternalProcessInput();
                // at this stage, any pipeline input has been merged in parameter list;
                this.InternalProcessInteractive();
                // get some mutual prewok
                this.InternalProcessIPInputForConnect();

                // Disconnect-all ignores its records and disconnects everything once, so it is
                // never split, and a single record gains nothing from threads. With zero records
                // both branches are skipped and only output runs.
                if (!this.m_support_multiple_threads || this.m_CYBEZORecords.Count == 1 || this.CmdletType == HPBIOSCmdletType.HPBIOSCmdletType_DISCONNECTHPBIOSALLCONNECTION)
                {
                    this.Execute(m_CYBEZORecords);
                }
                else if (this.m_CYBEZORecords.Count > 1)
                {
                    // Caps the worker count at the record count. Example: 600 records with the cap
                    // of 256 give 256 workers, and 3 records give 3.
                    this.m_multithreading_max_thread_num = m_CYBEZORecords.Count > this.m_multithreading_max_thread_num ? this.m_multithreading_max_thread_num : m_CYBEZORecords.Count;
                    // Reports the worker count and the record count; the wording names IP for
                    // connect and Connection for the other types.
                    WriteVerbose(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_THREAD_COUNT"), this.CmdletType == HPBIOSCmdletType.HPBIOSCmdletType_CONNECTHPBIOS ? "IP" : "Connection", this.m_multithreading_max_thread_num, m_CYBEZORecords.Count));
                    // add all work items to the pool. Workers count the shared counter down as they
                    // finish, so the loop reads its own copy.
                    int threadNum = this.m_multithreading_max_thread_num;
                    // Records are dealt round-robin: worker i gets records i, i+threadNum,
                    // i+2*threadNum and so on. Example: 600 records and 256 workers give worker 0
                    // records 0, 256 and 512, and worker 100 records 100 and 356, since 612 is
                    // past the end. Each record goes to exactly one worker, so no two workers
                    // touch the same record.
                    for (int i = 0; i < threadNum; i++)
                    {
                        HPBIOSSSHConnectionRecordExtentsion hpbioscard = new HPBIOSSSHConnectionRecordExtentsion();
                        hpbioscard.ThisCmdlet = this;
                        hpbioscard.HPBIOSRecords.Add(m_CYBEZORecords[i]);
                        int j = i + threadNum;
                        while (j < m_CYBEZORecords.Count)
                        {
                            hpbioscard.HPBIOSRecords.Add(m_CYBEZORecords[j]);
                            j = j + threadNum;
                        }
                        // Queue the work item.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc), hpbioscard);
                    }
                    // Wait for all the work item to complete.
                    while (true)
                    {
                        // The budget is checked before each one-second wait. Once it runs out, the
                        // loop stops waiting, and output proceeds with whatever the workers have
                        // stored so far.
                        if (this.m_multithreading_max_thread_execution_time-- <= 0)
                        {
                            WriteVerbose(HPBIOSSingletonResource.GetInstance().GetString("MSG_TIMEOUT_MULTI_THREAD"));
                            break;
                        }
                        // Returns true as soon as the last worker sets the event, which ends the
                        // wait early.
                        if (this.m_multithreading_event_all_threads_done.WaitOne(1000))
                        {
                            break;
                        }
                    }
                    this.m_multithreading_max_thread_execution_time--;
                }
                // Runs on the pipeline thread after all records are processed or the wait has
                // ended.
                this.InternalProcessOutput();
            }
            catch (Exception e)
            {
                // Wraps the exception as InvalidOperation with no target object.
                WriteError(new ErrorRecord(e, null, ErrorCategory.InvalidOperation, null));
            }
        }

        /// <summary>
        /// Only connect uses Username, Password and Credential; other types pass straight through.
        /// Returns false when a credential is combined with a username or password for the same
        /// input, which InternalProcessInput turns into MSG_INVALID_USING_CREDENTIAL. It also sets
        /// parameterNeedInput on whichever of the three still has to be supplied. For mixed
        /// pipeline input, it copies each piped credential into the username and password lists at
        /// the same index.
        /// </summary>
        private bool InternalProcessCredential()
        {
            if (this.CmdletType != HPBIOSCmdletType.HPBIOSCmdletType_CONNECTHPBIOS)
            {
                return true;
            }
            try
            {
                // These casts assume the connect cmdlet lists all three names. A missing entry
                // makes the lookup null, and the flag reads below throw.
                ParameterDetail pd_username = (ParameterDetail)this.m_InputData["Username"];
                ParameterDetail pd_password = (ParameterDetail)this.m_InputData["Password"];
                ParameterDetail pd_credential = (ParameterDetail)this.m_InputData["Credential"];
                // A command-line credential applies to every target, so any username or password,
                // typed or piped, conflicts with it.
                if (pd_credential.parameterFromCmd)
                {
                    if (pd_username.parameterFromCmd || pd_username.parameterFromPipe || pd_password.parameterFromCmd || pd_password.parameterFromPipe)
                    {
                        return false;
                    }

                    // Marking it as needing input makes the Force check and the interactive stage
                    // treat it as required.
                    pd_credential.parameterNeedInput = true;
                    return true;
                }
                // Piped credential: a typed username or password conflicts outright. Piped ones
                // are allowed only on pipeline objects other than the one carrying the credential.
                if (pd_credential.parameterFromPipe)
                {
                    if (pd_username.parameterFromCmd || pd_password.parameterFromCmd)
                    {
                        return false;
                    }
                    // Only credentials were piped, so the credential list is used per record as it
                    // is.
                    if (!pd_username.parameterFromPipe && !pd_password.parameterFromPipe)
                    {
                        pd_credential.parameterNeedInput = true;
                        return true;
                    }

                    // Mixed piping: credentials are split into usernames and passwords, so all
                    // pipeline objects share the username/password form. Example: objects 0 and 2
                    // carry Username and Password, and object 1 carries a Credential. Index 1 of
                    // the username and password lists is then filled from that credential.
                    pd_username.parameterNeedInput = true;
                    pd_password.parameterNeedInput = true;
                    List<Object> tmp_credentials = (List<Object>)pd_credential.parameterValue;
                    // Index i lines up across the lists because ProcessRecord appended one entry
                    // per parameter for each pipeline object.
                    for (int i = 0; i < tmp_credentials.Count; i++)
                    {
                        if (tmp_credentials[i] != null)
                        {
                            // An object that supplied both a credential and a username or password
                            // at the same index is rejected.
                            if (pd_username.parameterValue != null && ((List<object>)pd_username.parameterValue)[i] != null)
                            {
                                return false;
                            }
                            else if (pd_password.parameterValue != null && ((List<object>)pd_password.parameterValue)[i] != null)
                            {
                                return false;
                            }
                            else
                            {
                                string tmp_username = "";
                                string tmp_password = "";
                                Object temp_credential = tmp_credentials[i];
                                // Piped values may arrive wrapped in a PSObject. Anything that is
                                // neither a PSCredential nor a PSObject is rejected with the
                                // expected type name.
                                if (!(temp_credential is PSCredential))
                                {
                                    if (tmp_credentials[i] is PSObject)
                                    {
                                        temp_credential = ReadParameterFromPSObject((PSObject)temp_credential, pd_credential);
                                    }
                                    else
                                    {
                                        throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_TYPE"), temp_credential, pd_credential.parameterName, typeof(PSCredential).ToString()), pd_credential.parameterName);
                                    }
                                }
                                // Fills tmp_username and tmp_password from the credential.
                                HPBIOSUtil.RetrieveUserPassFromCredential((PSCredential)temp_credential, ref tmp_username, ref tmp_password);
                                // InternalProcessCollectedPipedInput may have collapsed the
                                // username list to null when all piped usernames were null. In
                                // that case a list of nulls as long as the credential list is
                                // built, so index i still lines up.
                                if (pd_username.parameterValue != null)
                                {
                                    ((List<object>)pd_username.parameterValue)[i] = tmp_username;
                                }
                                else
                                {
                                    List<Object> tmp_list_object = new List<Object>();
                                    for (int j = 0; j < tmp_credentials.Count; j++)
                                    {
                                        tmp_list_object.Add(null);
                                    }
                                    tmp_list_object[i] = tmp_username;
                                    pd_username.parameterValue = tmp_list_object;
                                }
                                if (pd_password.parameterValue != null)
                                {
                                    ((List<Object>)pd_password.parameterValue)[i] = tmp_password;
                                }
                                else
                                {
                                    List<Object> tmp_list_object = new List<Object>();
                                    for (int j = 0; j < tmp_credentials.Count; j++)
                                    {
                                        tmp_list_object.Add(null);
                                    }
                                    tmp_list_object[i] = tmp_password;
                                    pd_password.parameterValue = tmp_list_object;
                                }
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    // Neither credential source was used, so username and password are the values
                    // to collect, from input or by prompt.
                    pd_username.parameterNeedInput = true;
                    pd_password.parameterNeedInput = true;
                    return true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// check parameters passed from pipeline:
        /// if all pipelined values are null or false, we should remove it from parameter list in order to enable interactive.
        /// </summary>
        private void InternalProcessCollectedPipedInput()
        {
            // Runs first in EndProcessing. A parameter whose piped entries are all null, or all
            // false for a switch, reverts to null or false, so it counts as not given and can be
            // prompted for. Otherwise it is marked as coming from the pipeline. Example: the
            // one-item list [null] from a run with no pipeline input becomes null.
            if (this.m_ParametersList.Count == 0)
            {
                return;
            }
            foreach (string parameter_name in this.m_ParametersList)
            {
                ParameterDetail pd = (ParameterDetail)this.m_InputData[parameter_name];
                // Only values gathered by ProcessRecord are lists here; command-line values are
                // skipped.
                if (!pd.parameterFromCmd && pd.parameterValue is List<Object>)
                {
                    if (pd.parameterIsSwitchParameter)
                    {
                        bool tmp = false;
                        foreach (Object boolValue in (List<Object>)pd.parameterValue)
                        {
                            // Entries of a switch list are the bools stored by ProcessRecord, so
                            // the cast holds.
                            if (((bool)boolValue) == true)
                            {
                                tmp = true;
                                break;
                            }
                        }
                        if (tmp == false)
                        {
                            pd.parameterValue = false;
                        }
                        else
                        {
                            pd.parameterFromPipe = true;
                        }
                    }
                    else
                    {
                        bool tmp = false;
                        foreach (Object str in (List<Object>)pd.parameterValue)
                        {
                            if (str != null)
                            {
                                tmp = true;
                                break;
                            }
                        }
                        if (tmp == false)
                        {
                            pd.parameterValue = null;
                        }
                        else
                        {
                            pd.parameterFromPipe = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pulls the value for pd out of a pipeline object. It tries the member named like the
        /// parameter, then each alias in order, recursing when the member itself holds a PSObject.
        /// If none yields a value, it falls back to the wrapped base object. Connection and
        /// Credential return typed objects, and every other parameter returns a string. Any
        /// failure, including a wrong cast, is rethrown as ArgumentException naming the parameter.
        /// </summary>
        private Object ReadParameterFromPSObject(PSObject obj, ParameterDetail pd)
        {
            if (pd.parameterName == "Connection")
            {
                HPBIOSConnection temp_con = null;
                try
                {
                    // A member that exists with a null value leaves temp_con null, so it reaches
                    // the base-object fallback below.
                    if (obj.Members[pd.parameterName] != null)
                    {
                        Object obj_value = obj.Members[pd.parameterName].Value;
                        if (obj_value is PSObject)
                        {
                            temp_con = (HPBIOSConnection)ReadParameterFromPSObject((PSObject)obj_value, pd);
                        }
                        else
                        {
                            temp_con = (HPBIOSConnection)obj.Members[pd.parameterName].Value;
                        }
                    }
                    else
                    {
                        if (pd.parameterAlias != null)
                        {
                            // The first alias member that yields a non-null connection wins; later
                            // aliases aren't examined.
                            foreach (string str in pd.parameterAlias)
                            {
                                if (obj.Members[str] != null)
                                {
                                    Object obj_value = obj.Members[str].Value;
                                    if (obj_value is PSObject)
                                    {
                                        temp_con = (HPBIOSConnection)ReadParameterFromPSObject((PSObject)obj_value, pd);
                                    }
                                    else
                                    {
                                        temp_con = (HPBIOSConnection)obj.Members[str].Value;
                                    }
                                    if (temp_con != null)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (temp_con == null)
                    {
                        // Reached when no member supplied a connection. If the base object is not
                        // an HPBIOSConnection, the cast throws and is reported as invalid input.
                        temp_con = (HPBIOSConnection)obj.BaseObject;
                    }
                }
                catch (Exception e)
                {
                    throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_INPUT"), e.Message), pd.parameterName);
                }
                return temp_con;
            }
            else if (pd.parameterName == "Credential")
            {
                // Uses the same lookup order as the Connection branch, with PSCredential casts.
                PSCredential temp_credential = null;
                try
                {
                    if (obj.Members[pd.parameterName] != null)
                    {
                        Object obj_value = obj.Members[pd.parameterName].Value;
                        if (obj_value is PSObject)
                        {
                            temp_credential = (PSCredential)ReadParameterFromPSObject((PSObject)obj_value, pd);
                        }
                        else
                        {
                            temp_credential = (PSCredential)obj.Members[pd.parameterName].Value;
                        }
                    }
                    else
                    {
                        if (pd.parameterAlias != null)
                        {
                            foreach (string str in pd.parameterAlias)
                            {
                                if (obj.Members[str] != null)
                                {
                                    Object obj_value = obj.Members[str].Value;
                                    if (obj_value is PSObject)
                                    {
                                        temp_credential = (PSCredential)ReadParameterFromPSObject((PSObject)obj_value, pd);
                                    }
                                    else
                                    {
                                        temp_credential = (PSCredential)obj.Members[str].Value;
                                    }
                                    if (temp_credential != null)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (temp_credential == null)
                    {
                        // A PSCredential passed directly arrives wrapped with no Credential
                        // member, so this cast returns it.
                        temp_credential = (PSCredential)obj.BaseObject;
                    }
                }
                catch (Exception e)
                {
                    throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_INPUT"), e.Message), pd.parameterName);
                }
                return temp_credential;
            }
            else
            {
                // String branch: unlike the other two, it doesn't recurse into nested PSObjects,
                // and it treats blank text as missing.
                String tmp_string = "";
                try
                {
                    if (obj.Members[pd.parameterName] != null)
                    {
                        tmp_string = (String)obj.Members[pd.parameterName].Value;
                    }
                    else
                    {
                        if (pd.parameterAlias != null)
                        {
                            foreach (string str in pd.parameterAlias)
                            {
                                if (obj.Members[str] != null)
                                {
                                    tmp_string = (String)obj.Members[str].Value;
                                    // An alias holding null or whitespace is skipped, and the
                                    // result is reset to empty so the next alias is tried.
                                    if (tmp_string != null && (tmp_string != null && tmp_string.Trim() != ""))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        tmp_string = "";
                                    }
                                }
                            }
                        }
                    }
                    // Example: a plain string piped as the IP has no IP member, so the string
                    // itself is returned. A custom object whose IP member is empty also falls
                    // through here, and the cast then fails with MSG_INVALID_INPUT.
                    if (tmp_string == null || (tmp_string != null && tmp_string == ""))
                    {
                        tmp_string = (String)obj.BaseObject;
                    }
                }
                catch (Exception e)
                {
                    throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_INPUT"), e.Message), pd.parameterName);
                }
                return tmp_string;
            }
        }

        /// <summary>
        /// Turns the collected parameter values into m_CYBEZORecords: one record per address or
        /// connection, then every other parameter attached to the records. Each parameter is
        /// attached either as the same value for all records or by position. The method first
        /// checks credential combinations and, with Force, that nothing required is missing, since
        /// Force rules out prompting.
        /// </summary>
        private void InternalProcessInput()
        {
            if (this.m_InputData.Count == 0)
            {
                return;
            }
            // Also sets the parameterNeedInput flags on the credential parameters, which the Force
            // check and the interactive stage use.
            if (!this.InternalProcessCredential())
            {
                throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_USING_CREDENTIAL")));
            }
            bool f_hasForceParameter = false;
            // The cast needs Force to hold a bool, as BeginProcessing stores for a switch.
            if (this.m_InputData.ContainsKey("Force") && (bool)((ParameterDetail)this.m_InputData["Force"]).parameterValue)
            {
                f_hasForceParameter = true;
                foreach (ParameterDetail pd in this.m_InputData.Values)
                {
                    // Under Force, a required parameter with no value at all stops the run here;
                    // per-record gaps in lists are checked further down.
                    if (pd.parameterValue == null && pd.parameterNeedInput)
                    {
                        WriteVerbose(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAMETER_MISSING_WITH_FORCE"), "Force", pd.parameterName));
                        throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAMETER_MISSING_WITH_FORCE"), "Force", pd.parameterName));
                    }
                }
            }
            // figure out the mapping of IP and Connection
            foreach (ParameterDetail pd in this.m_InputData.Values)
            {
                // Records come from whichever of IP or Connection this loop reaches first; the
                // break at the end of this branch stops the loop there.
                if (pd.parameterName == "IP" || pd.parameterName == "Connection")
                {
                    if (pd.parameterName == "IP")
                    {
                        // interactive
                        if (pd.parameterValue == null)
                        {
                            // The prompt returns a string array, which the array branch below
                            // turns into one record per entry.
                            pd.parameterValue = this.StartInteractiveProcessForBIOSIP();
                        }

                        // if single connection
                        if ((pd.parameterValue is String))
                        {
                            // One typed address gives one record; range expansion for connect
                            // happens later in InternalProcessIPInputForConnect.
                            HPBIOSSSHConnectionRecord oar = new HPBIOSSSHConnectionRecord();
                            oar.IP = (String)pd.parameterValue;
                            this.m_CYBEZORecords.Add(oar);
                        }
                        // if single powershell object
                        else if (pd.parameterValue is PSObject)
                        {
                            Object tmp = ReadParameterFromPSObject((PSObject)pd.parameterValue, pd);
                            HPBIOSSSHConnectionRecord oar = new HPBIOSSSHConnectionRecord();
                            oar.IP = (String)tmp;
                            this.m_CYBEZORecords.Add(oar);
                        }
                        // more than one connection max
                        else if ((pd.parameterValue is String[]) || (pd.parameterValue is Object[]) || (pd.parameterValue is List<Object>))
                        {
                            // A List<Object> comes from the pipeline and the arrays from the
                            // command line; all three are walked the same way. Entries must be
                            // strings or PSObjects.
                            List<Object> tmplist = null;
                            if (pd.parameterValue is String[])
                            {
                                tmplist = ((String[])pd.parameterValue).ToList<Object>();
                            }
                            if (pd.parameterValue is Object[])
                            {
                                tmplist = ((Object[])pd.parameterValue).ToList<Object>();
                            }
                            if (pd.parameterValue is List<Object>)
                            {
                                tmplist = (List<Object>)pd.parameterValue;
                            }
                            foreach (Object o in tmplist)
                            {
                                if (o is String)
                                {
                                    HPBIOSSSHConnectionRecord oar = new HPBIOSSSHConnectionRecord();
                                    oar.IP = (String)o;
                                    this.m_CYBEZORecords.Add(oar);
                                }
                                else if (o is PSObject)
                                {
                                    Object tmp = ReadParameterFromPSObject((PSObject)o, pd);
                                    HPBIOSSSHConnectionRecord oar = new HPBIOSSSHConnectionRecord();
                                    oar.IP = (String)tmp;
                                    this.m_CYBEZORecords.Add(oar);
                                }
                                else
                                {
                                    throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_TYPE"), o, pd.parameterName, typeof(String).ToString()), pd.parameterName);
                                }
                            }
                        }
                        else
                        {
                            throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_TYPE"), pd.parameterValue, pd.parameterName, typeof(String).ToString()), pd.parameterName);
                        }
                    }
                    else if (pd.parameterName == "Connection")
                    {
                        // the input must be given surely
                        if (pd.parameterValue == null)
                        {
                            // Connection isn't prompted for, so a missing one ends the run.
                            throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAMETER_NOT_PROVIDED"), pd.parameterName), pd.parameterName);
                        }
                        // if single connection
                        else if (pd.parameterValue is HPBIOSConnection)
                        {
                            HPBIOSSSHConnectionRecord oar = new HPBIOSSSHConnectionRecord();
                            oar.Connection = (HPBIOSConnection)pd.parameterValue;
                            this.m_CYBEZORecords.Add(oar);
                        }
                        // if single powershell object
                        else if (pd.parameterValue is PSObject)
                        {
                            Object tmp = ReadParameterFromPSObject((PSObject)pd.parameterValue, pd);
                            HPBIOSSSHConnectionRecord oar = new HPBIOSSSHConnectionRecord();
                            oar.Connection = (HPBIOSConnection)tmp;
                            this.m_CYBEZORecords.Add(oar);
                        }
                        // more than one connection max
                        else if ((pd.parameterValue is HPBIOSConnection[]) || (pd.parameterValue is Object[]) || (pd.parameterValue is List<Object>))
                        {
                            List<Object> tmplist = null;
                            if (pd.parameterValue is HPBIOSConnection[])
                            {
                                tmplist = ((HPBIOSConnection[])pd.parameterValue).ToList<Object>();
                            }
                            if (pd.parameterValue is Object[])
                            {
                                tmplist = ((Object[])pd.parameterValue).ToList<Object>();
                            }
                            if (pd.parameterValue is List<Object>)
                            {
                                tmplist = (List<Object>)pd.parameterValue;
                            }
                            foreach (Object o in tmplist)
                            {
                                if (o is HPBIOSConnection)
                                {
                                    HPBIOSSSHConnectionRecord oar = new HPBIOSSSHConnectionRecord();
                                    oar.Connection = (HPBIOSConnection)o;
                                    this.m_CYBEZORecords.Add(oar);
                                }
                                else if (o is PSObject)
                                {
                                    Object tmp = ReadParameterFromPSObject((PSObject)o, pd);
                                    HPBIOSSSHConnectionRecord oar = new HPBIOSSSHConnectionRecord();
                                    oar.Connection = (HPBIOSConnection)tmp;
                                    this.m_CYBEZORecords.Add(oar);
                                }
                                else
                                {
                                    throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_TYPE"), o, pd.parameterName, typeof(HPBIOSConnection).ToString()), pd.parameterName);
                                }
                            }
                        }
                        else
                        {
                            throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_TYPE"), pd.parameterValue, pd.parameterName, typeof(HPBIOSConnection).ToString()), pd.parameterName);
                        }
                    }
                    // Stops after the first IP or Connection entry, so records are built from one
                    // source.
                    break;
                }
            }
            // find all other parameters besides 'IP' and 'Connection'
            foreach (ParameterDetail pd in this.m_InputData.Values)
            {
                if (pd.parameterName != "IP" && pd.parameterName != "Connection")
                {
                    // Force and OutputType are copied unchanged to every record, whatever their
                    // form.
                    if (pd.parameterName == "Force" || pd.parameterName == "OutputType") // this is not connection based parameter. bind it to the corresponding connection
                    {
                        foreach (HPBIOSSSHConnectionRecord oar in this.m_CYBEZORecords)
                        {
                            oar.Parameters.Add(pd.parameterName, pd.parameterValue);
                        }
                    }
                    else
                    {
                        // A null value adds nothing, so the records lack the key, and
                        // InternalProcessInteractive may prompt for it.
                        if (pd.parameterValue != null)
                        {
                            // A scalar applies to all records and is validated once as text.
                            // checkParameterValidity takes it by ref, so the stored string is
                            // whatever that call leaves in tmp_s.
                            if (pd.parameterValue is String || pd.parameterValue is int || pd.parameterValue is Boolean || pd.parameterValue is DateTime || pd.parameterValue is decimal)
                            {
                                String tmp_s = pd.parameterValue.ToString();
                                CYBEZOProcessValue.checkParameterValidity(pd, ref tmp_s);
                                foreach (HPBIOSSSHConnectionRecord oar in this.m_CYBEZORecords)
                                {
                                    oar.Parameters.Add(pd.parameterName, tmp_s);
                                }
                            }
                            else if (pd.parameterValue is PSCredential)
                            {
                                foreach (HPBIOSSSHConnectionRecord oar in this.m_CYBEZORecords)
                                {
                                    oar.Parameters.Add(pd.parameterName, pd.parameterValue);
                                }
                            }
                            else if (pd.parameterValue is PSObject)
                            {
                                // A wrapped value is unwrapped first; a credential is stored as it
                                // is, and anything else as validated text.
                                Object obj = ReadParameterFromPSObject((PSObject)pd.parameterValue, pd);
                                if (obj is PSCredential)
                                {
                                    foreach (HPBIOSSSHConnectionRecord oar in this.m_CYBEZORecords)
                                    {
                                        oar.Parameters.Add(pd.parameterName, (PSCredential)obj);
                                    }
                                }
                                else
                                {
                                    String tmp_s = obj.ToString();
                                    CYBEZOProcessValue.checkParameterValidity(pd, ref tmp_s);
                                    foreach (HPBIOSSSHConnectionRecord oar in this.m_CYBEZORecords)
                                    {
                                        oar.Parameters.Add(pd.parameterName, tmp_s);
                                    }
                                }
                            }
                            else if (pd.parameterValue is Object[] || pd.parameterValue is List<Object>)
                            {
                                // A list is spread by position: value idx goes to record idx.
                                // Example: three records and the values ["a", null, "c"] give
                                // record 0 "a" and record 2 "c", and leave record 1 without the
                                // key.
                                List<Object> tmplist = null;
                                if (pd.parameterValue is Object[])
                                {
                                    tmplist = ((Object[])pd.parameterValue).ToList<Object>();
                                }
                                if (pd.parameterValue is List<Object>)
                                {
                                    tmplist = (List<Object>)pd.parameterValue;
                                }
                                int idx = 0;
                                for (; idx < this.m_CYBEZORecords.Count && idx < tmplist.Count; idx++)
                                {
                                    Object o = tmplist[idx];
                                    // A null slot leaves that record without the key. Under Force
                                    // a required parameter can't be prompted for, so a null slot
                                    // ends the run.
                                    if (o == null)
                                    {
                                        // if none value for this in array and this is a must-giving parameter under 'Force'
                                        if (f_hasForceParameter && pd.parameterNeedInput)
                                        {
                                            WriteVerbose(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAMETER_MISSING_WITH_FORCE2"), "Force", pd.parameterName));
                                            throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAMETER_MISSING_WITH_FORCE2"), "Force", pd.parameterName));
                                        }
                                        else
                                        {
                                            // just ignore this; because the input parameter in this index is null
                                        }
                                    }
                                    else if (o is String || o is int || o is Boolean || o is DateTime || o is decimal)
                                    {
                                        String tmp_s = o.ToString();
                                        CYBEZOProcessValue.checkParameterValidity(pd, ref tmp_s);
                                        this.m_CYBEZORecords[idx].Parameters.Add(pd.parameterName, tmp_s);
                                    }
                                    else if (o is PSCredential)
                                    {
                                        this.m_CYBEZORecords[idx].Parameters.Add(pd.parameterName, o);
                                    }
                                    else if (o is PSObject)
                                    {
                                        Object obj = ReadParameterFromPSObject((PSObject)o, pd);
                                        if (obj is PSCredential)
                                        {
                                            this.m_CYBEZORecords[idx].Parameters.Add(pd.parameterName, (PSCredential)obj);
                                        }
                                        else
                                        {
                                            String tmp_s = obj.ToString();
                                            CYBEZOProcessValue.checkParameterValidity(pd, ref tmp_s);
                                            this.m_CYBEZORecords[idx].Parameters.Add(pd.parameterName, tmp_s);
                                        }
                                    }
                                    else
                                    {
                                        throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_TYPE"), o, pd.parameterName, typeof(String).ToString()), pd.parameterName);
                                    }
                                }

                                // notice if input value is for a subset record
                                if (idx >= this.m_CYBEZORecords.Count)
                                {
                                    // More values than records: the extras are reported and
                                    // dropped. Example: 2 records and 3 values report 1 discarded
                                    // value.
                                    if (idx < tmplist.Count)
                                    {
                                        WriteVerbose(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_DISCARDED_INPUT_VALUES"), tmplist.Count - idx, pd.parameterName));
                                    }
                                }
                                // notice if connection missed value of parameter
                                else if (idx >= tmplist.Count && idx < this.m_CYBEZORecords.Count)
                                {
                                    // Fewer values than records: the last records lack the key.
                                    // Example: 3 records and 2 values leave record 2 to be
                                    // prompted, or end the run under Force if the parameter is
                                    // required.
                                    if (f_hasForceParameter && pd.parameterNeedInput)
                                    {
                                        WriteVerbose(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAMETER_MISSING_WITH_FORCE2"), "Force", pd.parameterName));
                                        throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAMETER_MISSING_WITH_FORCE2"), "Force", pd.parameterName));
                                    }
                                    else
                                    {
                                        // just ignore this; because the input parameter in this index is null
                                    }
                                }
                            }
                            else
                            {
                                throw new ArgumentException(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_TYPE"), pd.parameterValue, pd.parameterName, typeof(String).ToString()), pd.parameterName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands one connect record into records appended to new_CYBEZORecords. Text matching the
        /// IPv4 or IPv6 pattern, which allow ranges and lists in each part, is expanded by
        /// CYBEZOProcessValue into one record per resulting address. Any other text becomes a
        /// single hostname record. Each address record gets a cloned copy of the original
        /// parameters, with parameterName set to its own address. A record with a null or empty IP
        /// adds nothing.
        /// </summary>
        private void GetCYBEZORecords(String parameterName, HPBIOSSSHConnectionRecord oar, ref List<HPBIOSRecord> new_CYBEZORecords)
        {
            if (oar.IP != null && oar.IP != "")
            {
                // Pattern parts: a hex group of one to four digits, optionally followed by "-" and
                // a second group, and comma-separated lists of such items. Decimal octets from 0
                // to 255 are built the same way, and four of them are joined by a separator.
                String IPv6_h16 = "[0-9A-Fa-f]{1,4}";
                String IPv6_h16_or_Range = IPv6_h16 + "(-" + IPv6_h16 + ")?";
                String IPv6_h16_range = IPv6_h16_or_Range + "(," + IPv6_h16_or_Range + ")*";
                String IPv6_dec_octet = "(2[0-4][0-9]|25[0-5]|[01]?[0-9]?[0-9])";
                String IPv6_dec_octet_or_Range = IPv6_dec_octet + "(-" + IPv6_dec_octet + ")?";
                String IPv6_dec_octet_range = IPv6_dec_octet_or_Range + "(," + IPv6_dec_octet_or_Range + ")*";
                String IPv6_dec_octet_range_dot_set = IPv6_dec_octet_range + "(." + IPv6_dec_octet_range + "){3}";
                // The alternatives cover eight groups, six groups followed by an embedded octet
                // set or a short tail, and the compressed forms with "::". An optional "%" suffix
                // takes a zone, and the pattern is anchored only at the start.
                String IPv6verb = @"^\s*"
                              + @"("
                              + @"(("+IPv6_h16_range+":){7}("+IPv6_h16_range+"|:))|"
                              + @"(("+IPv6_h16_range+":){6}(:"+IPv6_h16_range+"|("+IPv6_dec_octet_range+"(."+IPv6_dec_octet_range+"){3})|:))|"
                              + @"(("+IPv6_h16_range+":){5}(((:"+IPv6_h16_range+"){1,2})|:"+IPv6_dec_octet_range_dot_set+"|:))|"
                              + @"(("+IPv6_h16_range+":){4}(((:"+IPv6_h16_range+"){1,3})|((:"+IPv6_h16_range+")?:"+IPv6_dec_octet_range_dot_set+")|:))|"
                              + @"(("+IPv6_h16_range+":){3}(((:"+IPv6_h16_range+"){1,4})|((:"+IPv6_h16_range+"){0,2}:"+IPv6_dec_octet_range_dot_set+")|:))|"
                              + @"(("+IPv6_h16_range+":){2}(((:"+IPv6_h16_range+"){1,5})|((:"+IPv6_h16_range+"){0,3}:"+IPv6_dec_octet_range_dot_set+")|:))|"
                              + @"(("+IPv6_h16_range+":){1}(((:"+IPv6_h16_range+"){1,6})|((:"+IPv6_h16_range+"){0,4}:"+IPv6_dec_octet_range_dot_set+")|:))|"
                              + @"(:(((:"+IPv6_h16_range+"){1,7})|((:"+IPv6_h16_range+"){0,5}:"+IPv6_dec_octet_range_dot_set+")|:))"
                              + @")(%.+)?";
                String IPv4verb =   @"^\s*"
                              + IPv6_dec_octet_range_dot_set                  
                              + @"$";
                // The IPv4 test runs first, so text that could match both patterns is expanded as
                // IPv4.
                if (Regex.IsMatch(oar.IP, (String)IPv4verb) || Regex.IsMatch(oar.IP, (String)IPv6verb))
                {
                    if (Regex.IsMatch(oar.IP, (String)IPv4verb))
                    {
                        List<String> tmp_str_list = CYBEZOProcessValue.getIPArrayFromString(oar.IP, "IPv4", "", "");
                        foreach (String ip in tmp_str_list)
                        {
                            HPBIOSSSHConnectionRecord new_rec = new HPBIOSSSHConnectionRecord();
                            new_rec.IP = ip;
                            // The clone gives each expanded record its own table, so writing its
                            // address below doesn't touch the others. Hashtable.Clone is shallow,
                            // so values such as credentials remain shared objects.
                            new_rec.Parameters = (Hashtable)oar.Parameters.Clone();
                            new_rec.Parameters[parameterName] = ip;
                            new_CYBEZORecords.Add(new_rec);
                        }
                    }
                    else if (Regex.IsMatch(oar.IP, (String)IPv6verb))
                    {
                        List<String> tmp_str_list = CYBEZOProcessValue.getIPv6FromString(oar.IP, false);
                        foreach (String ip6 in tmp_str_list)
                        {
                            HPBIOSSSHConnectionRecord new_rec = new HPBIOSSSHConnectionRecord();
                            new_rec.IP = ip6;
                            new_rec.Parameters = (Hashtable)oar.Parameters.Clone();
                            new_rec.Parameters[parameterName] = ip6;
                            new_CYBEZORecords.Add(new_rec);
                        }
                    }
                }
                else
                {
                    // Not an address pattern: kept as one record with Hostname set and IP unset.
                    // This record reuses the original parameter table rather than a copy.
                    HPBIOSSSHConnectionRecord new_rec = new HPBIOSSSHConnectionRecord();
                    new_rec.Hostname = oar.IP;
                    new_rec.Parameters = oar.Parameters;
                    new_rec.Parameters[parameterName] = oar.IP;
                    new_CYBEZORecords.Add(new_rec);
                }
            }
        }

        /// <summary>
        /// Connect only: replaces m_CYBEZORecords with the expanded list. It runs after
        /// InternalProcessInteractive, so prompted values are attached to the typed entry and
        /// copied to every address it expands into.
        /// </summary>
        private void InternalProcessIPInputForConnect()
        {
            if (this.CmdletType == HPBIOSCmdletType.HPBIOSCmdletType_CONNECTHPBIOS)
            {
                List<HPBIOSRecord> oars = new List<HPBIOSRecord>();
                foreach (HPBIOSSSHConnectionRecord oar in this.m_CYBEZORecords)
                {
                    this.GetCYBEZORecords("IP", oar, ref oars);
                }
                this.m_CYBEZORecords = oars;
            }
        }

        /// <summary>
        /// For each required parameter other than IP, Connection, Force and OutputType, collects
        /// the records still missing it and prompts once for that group. Parameters are handled in
        /// m_InputData order, so prompts follow that order.
        /// </summary>
        private void InternalProcessInteractive()
        {
            // ask all required input interactively
            foreach (ParameterDetail pd in this.m_InputData.Values)
            {
                if (pd.parameterName != "IP" && pd.parameterName != "Connection" && pd.parameterName != "Force" && pd.parameterName != "OutputType")
                {
                    if (pd.parameterNeedInput)
                    {
                        // The records gathered here are the same objects held in m_CYBEZORecords,
                        // not copies.
                        List<HPBIOSRecord> tmp_records = new List<HPBIOSRecord>();
                        foreach (HPBIOSSSHConnectionRecord oar in this.m_CYBEZORecords)
                        {
                            // take records for interactive
                            if (!oar.Parameters.ContainsKey(pd.parameterName))
                            {
                                tmp_records.Add(oar);
                            }
                        }
                        if (tmp_records.Count > 0)
                        {
                            // StartInteractiveProcess adds the value to these same record objects.
                            // The prompted records are then removed and appended again. For
                            // example, with 5 records where records 3 and 4 lack the value, those
                            // two move to the end.
                            this.StartInteractiveProcess(ref tmp_records, pd);
                            this.m_CYBEZORecords.RemoveAll(tmp_records.Contains);
                            this.m_CYBEZORecords.AddRange(tmp_records);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prompts for pd for the records in bios_record and adds the answer to each record's
        /// Parameters. With several records, the user first chooses whether one value should serve
        /// all of them. Otherwise, and for a single record, each record is prompted separately with
        /// its address shown. Credentials are re-asked until a PSCredential comes back. Other
        /// non-password values are re-asked until the input is non-blank and passes
        /// checkParameterValidity.
        /// </summary>
        private void StartInteractiveProcess(ref List<HPBIOSRecord> bios_record, ParameterDetail pd)
        {
            Collection<PSObject> tmp_output;
            Boolean tmp_bool;
            String tmp_input = "";
            int count = bios_record.Count;
            int max = this.m_CYBEZORecords.Count;
            // When one record or all records need the value, a single short notice is shown.
            // Otherwise the notice lists the address of each record in this group.
            if (count == 1 || count == max)
            {
                this.InvokeCommand.InvokeScript("Write-Host \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAM_NOT_PROVIDED_SINGLE"), pd.parameterName) + "\"");
            }
            else
            {
                string mutipleIP = String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAM_NOT_PROVIDED"), "Connection", pd.parameterName, "Connection");
                foreach (HPBIOSSSHConnectionRecord oar in bios_record)
                {
                    // Connect records have no connection yet; they carry the address as typed.
                    mutipleIP += "\n" + (oar.Connection != null ? oar.Connection.IP : oar.IP);
                }
                // The list is passed as a script argument, so the addresses are printed as text
                // rather than spliced into the script.
                this.InvokeCommand.InvokeScript("Write-Host $args[0]", mutipleIP);
            }
            Object result_read = null;
            string readFlag = "y";
            string readValidity = "";
            // Builds a hint appended to prompts: allowed values first, else a numeric range, else
            // a length limit. A limit counts as unset only when both of its ends are zero.
            // Example: parameterMinRange 1 and parameterMaxRange 10 give the range hint.
            if (pd.parameterValidateValues != null)
            {
                readValidity = String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_VALID_VALUE"), pd.parameterName, pd.parameterValidateValues.GetKeysString());
            }
            else if (pd.parameterMinRange != 0 || pd.parameterMaxRange != 0)
            {
                readValidity = String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_VALID_RANGE"), pd.parameterName, pd.parameterMinRange, pd.parameterMaxRange);
            }
            else if (pd.parameterMinLength != 0 || pd.parameterMaxLength != 0)
            {
                // Only parameterMaxLength appears in the length hint.
                readValidity = String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_VALID_LENGTH"), pd.parameterName, pd.parameterMaxLength);
            }
            // if having more than 1 records which means we are going to set parameter in a series devices, we have to ask whether it is necessary to set the same parameter
            if (count > 1)
            {
                // Repeats until the answer is exactly y, Y, n or N; any other text, including
                // "yes", asks again. The wording differs when only some of the records are in the
                // group.
                do
                {
                    if (count != max)
                    {
                        tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_SAME_PARAM_PART"), count, max) + "\"");
                    }
                    else
                    {
                        tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_SAME_PARAM_ALL"), pd.parameterName) + "\"");
                    }
                    // BaseObject of the first Read-Host result is the typed text.
                    readFlag = tmp_output[0].BaseObject.ToString();
                }
                while (readFlag != "y" && readFlag != "Y" && readFlag != "n" && readFlag != "N");
            }
            // readFlag starts as "y" and isn't asked for a single record, so count != 1 sends a
            // single record to the per-record branch below, where its address is shown. Answering
            // n sends a group there too.
            if ((readFlag == "Y" || readFlag == "y") && count != 1)
            {
                if (pd.parameterName == "Credential")
                {
                    // Asks once for a credential for the whole group. If the dialog is cancelled
                    // or returns anything but a PSCredential, the loop below asks again.
                    tmp_output = this.InvokeCommand.InvokeScript("Get-Credential -Message \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM"), count, "Credential") + "\"");
                    result_read = null;
                    if (tmp_output.Count > 0 && tmp_output[0].BaseObject is PSCredential)
                    {
                        result_read = (PSCredential)tmp_output[0].BaseObject;
                    }
                    while (result_read == null)
                    {
                        tmp_output = this.InvokeCommand.InvokeScript("Get-Credential -Message \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM_AGAIN_VALIDSET2"), "Credential", "") + "\"");
                        if (tmp_output.Count > 0 && tmp_output[0].BaseObject is PSCredential)
                        {
                            result_read = (PSCredential)tmp_output[0].BaseObject;
                        }
                    }
                    foreach (HPBIOSSSHConnectionRecord oar in bios_record)
                    {
                        // The same PSCredential object is added to every record in the group.
                        oar.Parameters.Add(pd.parameterName, result_read);
                    }
                }
                else
                {
                    if (pd.parameterIsPassword)
                    {
                        // Password input is read as a SecureString and converted to plain text
                        // before it is stored. It isn't checked for blank input or against
                        // validity rules.
                        tmp_output = this.InvokeCommand.InvokeScript("Read-Host -AsSecureString \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM"), count, pd.parameterName) + "\"");
                        tmp_input = CYBEZOProcessValue.SecureStringToString((SecureString)tmp_output[0].BaseObject);
                    }
                    else
                    {
                        // please input [option1|option2...]
                        tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM"), count, pd.parameterName) + readValidity + "\"");
                        tmp_input = tmp_output[0].ToString();
                        tmp_bool = true;
                        try
                        {
                            // A throw from the validity check counts as invalid input rather than
                            // ending the run. checkParameterValidity may also rewrite tmp_input
                            // through the ref.
                            tmp_bool = CYBEZOProcessValue.checkParameterValidity(pd, ref tmp_input);
                        }
                        catch
                        {
                            tmp_bool = false;
                        }
                        // Loops until the text is non-blank and valid. An empty answer gets one
                        // wording, and non-empty but invalid text gets the other; whitespace-only
                        // text isn't equal to "", so it gets the second wording.
                        while (tmp_input.Trim() == "" || !tmp_bool)
                        {
                            if (tmp_input == "")
                            {
                                tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM_AGAIN_VALIDSET"), pd.parameterName, readValidity) + "\"");
                            }
                            else
                            {
                                tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM_AGAIN_VALIDSET2"), pd.parameterName, readValidity) + "\"");
                            }
                            tmp_input = tmp_output[0].ToString();
                            // to check if user's input fulfils the validity set, otherwise we should ask user again
                            try
                            {
                                tmp_bool = CYBEZOProcessValue.checkParameterValidity(pd, ref tmp_input);
                            }
                            catch
                            {
                                tmp_bool = false;
                            }
                        }
                    }
                    foreach (HPBIOSSSHConnectionRecord oar in bios_record)
                    {
                        oar.Parameters.Add(pd.parameterName, tmp_input);
                    }
                }
            }
            else
            {
                // Per-record prompting: the identifier shown is the connection's IP, else the
                // typed IP, else the hostname, else empty text.
                foreach (HPBIOSSSHConnectionRecord oar in bios_record)
                {
                    String IP = "";
                    if (oar.Connection != null)
                    {
                        IP = oar.Connection.IP;
                    }
                    else if (oar.IP != null && oar.IP.Trim() != "")
                    {
                        IP = oar.IP;
                    }
                    else if (oar.Hostname != null && oar.Hostname.Trim() != "")
                    {
                        IP = oar.Hostname;
                    }
                    if (pd.parameterName == "Credential")
                    {
                        // The message is passed as $args[0] rather than built into the script
                        // text.
                        tmp_output = this.InvokeCommand.InvokeScript("Get-Credential -Message $args[0]", String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM_IP_VALIDSET"), "Credential", IP, ""));
                        result_read = null;
                        if (tmp_output.Count > 0 && tmp_output[0].BaseObject is PSCredential)
                        {
                            result_read = (PSCredential)tmp_output[0].BaseObject;
                        }
                        while (result_read == null)
                        {
                            tmp_output = this.InvokeCommand.InvokeScript("Get-Credential -Message $args[0]", String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_INVALID_CREDENTIAL"), IP));
                            if (tmp_output.Count > 0 && tmp_output[0].BaseObject is PSCredential)
                            {
                                result_read = (PSCredential)tmp_output[0].BaseObject;
                            }
                        }
                        // Each record gets the credential entered for its own address.
                        oar.Parameters.Add(pd.parameterName, result_read);
                    }
                    else
                    {
                        if (pd.parameterIsPassword)
                        {
                            tmp_output = this.InvokeCommand.InvokeScript("Read-Host -AsSecureString -Prompt $args[0]", String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM_IP"), pd.parameterName, IP));
                            tmp_input = CYBEZOProcessValue.SecureStringToString((SecureString)tmp_output[0].BaseObject);
                        }
                        else
                        {
                            // The first prompt shows the address and the validity hint; the
                            // re-asks below omit the address.
                            tmp_output = this.InvokeCommand.InvokeScript("Read-Host -Prompt $args[0]", String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM_IP_VALIDSET"), pd.parameterName, IP, readValidity));
                            tmp_input = tmp_output[0].ToString();
                            // to check if user's input fulfils the validity set
                            try
                            {
                                tmp_bool = CYBEZOProcessValue.checkParameterValidity(pd, ref tmp_input);
                            }
                            catch
                            {
                                tmp_bool = false;
                            }
                            while (tmp_input.Trim() == "" || !tmp_bool)
                            {
                                if (tmp_input == "")
                                {
                                    tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM_AGAIN_VALIDSET"), pd.parameterName, readValidity) + "\"");
                                }
                                else
                                {
                                    tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_PARAM_AGAIN_VALIDSET2"), pd.parameterName, readValidity) + "\"");
                                }
                                tmp_input = tmp_output[0].ToString();
                                // to check if user's input fulfils the validity set, otherwise we should ask user again
                                try
                                {
                                    tmp_bool = CYBEZOProcessValue.checkParameterValidity(pd, ref tmp_input);
                                }
                                catch
                                {
                                    tmp_bool = false;
                                }
                            }
                        }
                        // Hashtable.Add throws if the key already exists; that can't happen here
                        // because the group was chosen as records lacking the key.
                        oar.Parameters.Add(pd.parameterName, tmp_input);
                    }
                }
            }
        }

        private String[] StartInteractiveProcessForBIOSIP()
        {
            Collection<PSObject> tmp_output;
            String tmp_input = "";
            // Starts as "y" so that the loop asks the more-addresses question at least once.
            String f_continueToRead = "y";
            List<String> allIPs = new List<String>();
            this.InvokeCommand.InvokeScript("Write-Host \"" + HPBIOSSingletonResource.GetInstance().GetString("MSG_PARAM_NOT_PROVIDED_SINGLE_IP") + "\"");
            tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_IP") + "\"");
            tmp_input = tmp_output[0].ToString();
            while (tmp_input.Trim() == "")
            {
                tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_IP_AGAIN") + "\"");
                tmp_input = tmp_output[0].ToString();
            }
            allIPs.Add(tmp_input);
            while (f_continueToRead != "n" && f_continueToRead != "N")
            {
                tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_IP_MORE") + "\"");
                f_continueToRead = tmp_output[0].BaseObject.ToString();
                if (f_continueToRead == "Y" || f_continueToRead == "y" || f_continueToRead == "n" || f_continueToRead == "N")
                {
                    if (f_continueToRead == "Y" || f_continueToRead == "y")
                    {
                        tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_IP") + "\"");
                        tmp_input = tmp_output[0].ToString();
                        while (tmp_input.Trim() == "")
                        {
                            tmp_output = this.InvokeCommand.InvokeScript("Read-Host \"" + HPBIOSSingletonResource.GetInstance().GetString("MSG_ASK_IP_AGAIN") + "\"");
                            tmp_input = tmp_output[0].ToString();
                        }
                        allIPs.Add(tmp_input);
                    }
                }
            }
            // convert to array of IP address
            String[] tmp_2 = allIPs.ToArray();
            return tmp_2;
        }

        /// <summary>
        /// Writes results on the pipeline thread. A record with RecordException becomes an error
        /// naming its IP and hostname. Otherwise its ListMessage lines are joined into Message, and
        /// CmdletType picks the output: objects or raw text for get, a log plus output for set, the
        /// connection for connect, errors for disconnect, and a status object for test.
        /// </summary>
        private void InternalProcessOutput()
        {
            foreach (HPBIOSSSHConnectionRecord oar in this.m_CYBEZORecords)
            {
                // exception control
                if (oar.RecordException != null)
                {
                    HPBIOSException tmp_exception = new HPBIOSException(oar.IP, oar.Hostname, oar.RecordException);
                    WriteError(new ErrorRecord(tmp_exception, null, ErrorCategory.InvalidOperation, null));
                }
                else
                {
                    StringBuilder sb_raw = new StringBuilder();
                    StringBuilder sb = new StringBuilder();
                    // Each line gets a trailing "\n". Example: ["Connected"] gives "Connected\n",
                    // and an empty ListMessage gives "".
                    foreach (String str in oar.ListMessage)
                    {
                        if (oar.Message.ToUpper().Equals("OK"))
                        {
                            oar.Message = "";
                        }
                        sb.Append(String.Format(str + "{0}", "\n"));
                    }
                    // This assignment replaces whatever Message held before with the joined text.
                    oar.Message = sb.ToString();
                    switch (this.CmdletType)
                    {
                        case HPBIOSCmdletType.HPBIOSCmdletType_GET:
                            // add not met message
                            StringBuilder ConrepNotFound = new StringBuilder();
                            // Builds the comma-separated list of names that returned no value.
                            // Underscores are removed from a name unless it is a key in
                            // NotReplaceNameList. Example: null values for "Boot_Order" and
                            // "Asset_Tag", neither of them listed, give "BootOrder, AssetTag".
                            // Records in Error skip this step.
                            if (oar.Status != SelviDortatus.Error)
                            {
                                for (int i = 0; i < oar.ConrepName.Count; i++)
                                {
                                    if (oar.ConrepValue[i] == null)
                                    {
                                        if (ConrepNotFound.Length == 0)
                                        {
                                            if (oar.NotReplaceNameList.ContainsKey(oar.ConrepName[i]))
                                            {
                                                ConrepNotFound.Append(oar.ConrepName[i]);
                                            }
                                            else
                                            {
                                                ConrepNotFound.Append(oar.ConrepName[i].Replace("_", ""));
                                            }
                                        }
                                        else
                                        {
                                            if (oar.NotReplaceNameList.ContainsKey(oar.ConrepName[i]))
                                            {
                                                ConrepNotFound.Append(", " + oar.ConrepName[i]);
                                            }
                                            else
                                            {
                                                ConrepNotFound.Append(", " + oar.ConrepName[i].Replace("_", ""));
                                            }
                                        }
                                    }
                                }
                                // ConrepDat entries with null values join the same list; these
                                // names lose their underscores without a NotReplaceNameList check.
                                foreach (String str in oar.ConrepDat.Keys)
                                {
                                    if (oar.ConrepDat[str] == null)
                                    {
                                        if (ConrepNotFound.Length == 0)
                                        {
                                            ConrepNotFound.Append(str.Replace("_", ""));
                                        }
                                        else
                                        {
                                            ConrepNotFound.Append(", " + str.Replace("_", ""));
                                        }
                                    }
                                }
                            }
                            
                            // Raw text is chosen when OutputType contains "RawText" in any letter
                            // case. The cast assumes a get cmdlet lists OutputType with a non-null
                            // value.
                            if (Regex.IsMatch(((ParameterDetail)this.m_InputData["OutputType"]).parameterValue.ToString(), "RawText", RegexOptions.IgnoreCase))
                            {
                                // Raw output on success is each Result line plus a trailing note
                                // naming missing settings; any other status prints just the
                                // message.
                                if (oar.Status == SelviDortatus.OK)
                                {
                                    foreach (String str in oar.Result)
                                    {
                                        sb_raw.Append(String.Format(str + "{0}", "\n"));
                                    }
                                    // add not met message
                                    if (ConrepNotFound.Length != 0)
                                    {
                                        sb_raw.Append(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), ConrepNotFound));
                                    }
                                    this.WriteObject(sb_raw.ToString());
                                }
                                else
                                {
                                    this.WriteObject(oar.Message);
                                }
                            }
                            else
                            {
                                // Object output holds IP, Hostname, StatusType and StatusMessage,
                                // then one property per returned value. grantPass records whether
                                // at least one value came back.
                                Boolean grantPass = false;
                                PSObject mapObj = new PSObject();
                                if (oar.Status == SelviDortatus.OK)
                                {
                                    // requirements
                                    mapObj.Members.Add(new PSNoteProperty("IP", oar.Connection.IP));
                                    mapObj.Members.Add(new PSNoteProperty("Hostname", oar.Connection.Hostname));
                                    // A single requested value with nothing returned is reported
                                    // as Error, with only the not-found note.
                                    if (oar.ConrepValue.Count == 1 && oar.ConrepValue[0] == null)
                                    {
                                        mapObj.Members.Add(new PSNoteProperty("StatusType", "Error"));
                                        mapObj.Members.Add(new PSNoteProperty("StatusMessage", String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), ConrepNotFound)));
                                    }
                                    else
                                    {
                                        mapObj.Members.Add(new PSNoteProperty("StatusType", oar.Status));
                                        mapObj.Members.Add(new PSNoteProperty("StatusMessage", oar.Message));
                                        // results
                                        for (int i = 0; i < oar.ConrepName.Count; i++)
                                        {
                                            // Any missing value downgrades both the object and the
                                            // record to Warning; present values become properties.
                                            if (oar.ConrepValue[i] == null)
                                            {
                                                mapObj.Members["StatusType"].Value = "Warning";
                                                oar.Status = SelviDortatus.Warning;
                                            }
                                            else
                                            {
                                                grantPass = true;
                                                // Property names keep underscores only when listed
                                                // in NotReplaceNameList. Values have underscores
                                                // turned into spaces unless the name, with
                                                // underscores removed, is a key in NotReplaceList.
                                                // Example: name "Boot_Mode" and value "Legacy_Mode",
                                                // neither listed, give the property BootMode =
                                                // "Legacy Mode".
                                                if (oar.NotReplaceNameList.ContainsKey(oar.ConrepName[i]))
                                                {
                                                    if (oar.NotReplaceList.ContainsKey(oar.ConrepName[i].Replace("_", "")))
                                                    {
                                                        mapObj.Members.Add(new PSNoteProperty(oar.ConrepName[i], oar.ConrepValue[i]));
                                                    }
                                                    else
                                                    {
                                                        mapObj.Members.Add(new PSNoteProperty(oar.ConrepName[i], oar.ConrepValue[i].Replace("_", " ")));
                                                    }
                                                }
                                                else
                                                {
                                                    if (oar.NotReplaceList.ContainsKey(oar.ConrepName[i].Replace("_", "")))
                                                    {
                                                        mapObj.Members.Add(new PSNoteProperty(oar.ConrepName[i].Replace("_", ""), oar.ConrepValue[i]));
                                                    }
                                                    else
                                                    {
                                                        mapObj.Members.Add(new PSNoteProperty(oar.ConrepName[i].Replace("_", ""), oar.ConrepValue[i].Replace("_", " ")));
                                                    }
                                                }
                                            }
                                        }
                                        foreach (String str in oar.ConrepDat.Keys)
                                        {
                                            if (oar.ConrepDat[str] == null)
                                            {
                                                mapObj.Members["StatusType"].Value = "Warning";
                                                oar.Status = SelviDortatus.Warning;
                                            }
                                            else
                                            {
                                                grantPass = true;
                                                if (oar.NotReplaceList.ContainsKey(str.Replace("_", "")))
                                                {
                                                    mapObj.Members.Add(new PSNoteProperty(str.Replace("_", ""), oar.ConrepDat[str]));
                                                }
                                                else
                                                {
                                                    mapObj.Members.Add(new PSNoteProperty(str.Replace("_", ""), oar.ConrepDat[str].Replace("_", " ")));
                                                }
                                            }
                                        }
                                        // Whole list values are added as they are, and each one
                                        // counts as a returned value.
                                        foreach (String str in oar.ConrepDatList.Keys)
                                        {
                                            grantPass = true;
                                            mapObj.Members.Add(new PSNoteProperty(str.Replace("_", ""), oar.ConrepDatList[str]));
                                        }
                                        // add not met message
                                        if (oar.Status == SelviDortatus.OK)
                                        {
                                            // A fully successful read carries no StatusMessage.
                                            mapObj.Members.Remove("StatusMessage");
                                        }
                                        // If any names are missing, the message is replaced by the
                                        // not-found note, whatever the status.
                                        if (ConrepNotFound.Length != 0)
                                        {
                                            mapObj.Members.Remove("StatusMessage");
                                            mapObj.Members.Add(new PSNoteProperty("StatusMessage", String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), ConrepNotFound)));
                                        }
                                        // all non grant pass
                                        if (!grantPass)
                                        {
                                            // Nothing came back at all, so the status is raised
                                            // from Warning to Error.
                                            mapObj.Members["StatusType"].Value = "Error";
                                        }
                                    }
                                }
                                else
                                {
                                    // requirements
                                    mapObj.Members.Add(new PSNoteProperty("IP", oar.Connection.IP));
                                    // Non-OK records get only the four standard properties.
                                    mapObj.Members.Add(new PSNoteProperty("Hostname", oar.Connection.Hostname));
                                    mapObj.Members.Add(new PSNoteProperty("StatusType", oar.Status));
                                    mapObj.Members.Add(new PSNoteProperty("StatusMessage", oar.Message));
                                }
                                this.WriteObject(mapObj);
                            }
                            break;
                        case HPBIOSCmdletType.HPBIOSCmdletType_SET:
                            // A set that named no settings throws. EndProcessing reports it, and
                            // no output is written for this record or later ones.
                            if (oar.ConrepName.Count == 0)
                            {
                                throw new HPBIOSWrongParametersException(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_PARAM"));
                            }
                            // write log file if necessary
                            if (oar.Status == SelviDortatus.OK)
                            {
                                string name = null;
                                string value = null;
                                // Result alternates name and value: even indices hold names, and
                                // odd indices hold their new values. Example: ["A","1","B","2"]
                                // logs A changed to 1 and B changed to 2, each with the record's
                                // IP and the connection's execution time.
                                for (int i = 0; i < oar.Result.Count; i++)
                                {
                                    if ((i + 1) % 2 == 0)
                                    {
                                        value = "";
                                        value = oar.Result[i];
                                        HPBIOSSingletonResource.GetInstance().WriteLog(string.Format("{0} was changed to {1} on {2} and timestamp is {3}.\n", name, value, oar.IP, oar.Connection.ConnectionInfo.ExecutionTimeString));
                                    }
                                    else
                                    {
                                        name = "";
                                        name = oar.Result[i];
                                    }
                                }
                            }

                            if (Regex.IsMatch(((ParameterDetail)this.m_InputData["OutputType"]).parameterValue.ToString(), "RawText", RegexOptions.IgnoreCase))
                            {
                                if (oar.Status != SelviDortatus.OK)
                                {
                                    this.WriteObject(oar.Message);
                                }
                                else
                                {
                                    // Raw output lists only the new values, one per line.
                                    for (int i = 0; i < oar.Result.Count; i++)
                                    {
                                        if ((i + 1) % 2 == 0)
                                        {
                                            sb_raw.Append(String.Format(oar.Result[i] + "{0}", "\n"));
                                        }
                                    }
                                    this.WriteObject(sb_raw.ToString());
                                }
                            }
                            else
                            {
                                // Object output for set reports only failures; a successful set
                                // writes nothing here.
                                if (oar.Status != SelviDortatus.OK)
                                {
                                    PSObject obj3 = new PSObject();
                                    // requirements
                                    obj3.Members.Add(new PSNoteProperty("IP", oar.Connection.IP));
                                    obj3.Members.Add(new PSNoteProperty("Hostname", oar.Connection.Hostname));
                                    obj3.Members.Add(new PSNoteProperty("StatusType", oar.Status));
                                    obj3.Members.Add(new PSNoteProperty("StatusMessage", oar.Message));
                                    this.WriteObject(obj3);
                                }
                            }
                            break;
                        case HPBIOSCmdletType.HPBIOSCmdletType_CONNECTHPBIOS:
                            // Records left without a connection write nothing.
                            if (oar.Connection != null)
                            {
                                this.WriteObject(oar.Connection);
                            }
                            break;
                        case HPBIOSCmdletType.HPBIOSCmdletType_DISCONNECTHPBIOS:
                        case HPBIOSCmdletType.HPBIOSCmdletType_DISCONNECTHPBIOSALLCONNECTION:
                            // Only failures produce output for disconnect; a successful disconnect
                            // writes nothing.
                            if (oar.Status != SelviDortatus.OK)
                            {
                                HPBIOSException tmp_exception = new HPBIOSException(oar.Connection.IP, oar.Connection.Hostname, oar.Message);
                                WriteError(new ErrorRecord(tmp_exception, null, ErrorCategory.InvalidOperation, null));
                            }
                            break;
                        case HPBIOSCmdletType.HPBIOSCmdletType_TESTHPBIOSCONNECTION:
                            // Test writes a status object for every record, connected or not.
                            // Message holds "Connected" or "Disconnected" from
                            // InternalTestConnection.
                            PSObject obj4 = new PSObject();
                            // requirements
                            obj4.Members.Add(new PSNoteProperty("IP", oar.Connection.IP));
                            obj4.Members.Add(new PSNoteProperty("Hostname", oar.Connection.Hostname));
                            obj4.Members.Add(new PSNoteProperty("StatusType", oar.Status));
                            obj4.Members.Add(new PSNoteProperty("StatusMessage", oar.Message));
                            this.WriteObject(obj4);
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Tests each record's connection in turn and records the outcome on the record for
        /// InternalProcessOutput.
        /// </summary>
        private void InternalTestConnection(List<HPBIOSRecord> CYBEZORecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in CYBEZORecords)
            {
                try
                {
                    // A test that throws drops the connection through HPBIOSNet and records the
                    // exception. A test that returns false only marks the record Error.
                    bool connectionIsEstablished = oar.Connection.Test();
                    if (connectionIsEstablished)
                    {
                        // This text becomes Message when output is built.
                        oar.ListMessage.Add("Connected");
                    }
                    else
                    {
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add("Disconnected");
                    }
                }
                catch (Exception e)
                {
                    HPBIOSNet.GetInstance().DisconnectHPBIOSConnection(oar.Connection);
                    oar.RecordException = e;
                }
            }
        }

        /// <summary>
        /// Acts on all connections known to HPBIOSNet, not on the records. EndProcessing runs this
        /// type single-threaded, so it happens once.
        /// </summary>
        private void InternalDisconnectAllConnections()
        {
            HPBIOSNet.GetInstance().DisconnectAllHPBIOSConnections();
        }

        /// <summary>
        /// Disconnects each record's connection. A false result marks the record Error and clears
        /// its connection, and an exception is stored in RecordException for output.
        /// </summary>
        private void InternalDisconnectConnection(List<HPBIOSRecord> CYBEZORecords)
        {
            // disconnect connections
            foreach (HPBIOSSSHConnectionRecord oar in CYBEZORecords)
            {
                try
                {
                    bool f_discnt = HPBIOSNet.GetInstance().DisconnectHPBIOSConnection(oar.Connection);
                    if (!f_discnt)
                    {
                        oar.Status = SelviDortatus.Error;
                        oar.Connection = null;
                    }
                }
                catch (Exception e)
                {
                    oar.RecordException = e;
                }
            }
        }

        /// <summary>
        /// Connect: asks HPBIOSNet to create a connection for each record. The whole record is
        /// passed, and output later writes whatever oar.Connection it holds.
        /// </summary>
        private void InternalGetConnectionReady(List<HPBIOSRecord> CYBEZORecords)
        {
            // get connection ready
            foreach (HPBIOSSSHConnectionRecord oar in CYBEZORecords)
            {
                HPBIOSNet.GetInstance().CreateHPBIOSConnection(oar);
            }
        }

        /// <summary>
        /// Called from an InitAllParameters override. Names are appended in order, and that order
        /// is kept in m_ParametersList.
        /// </summary>
        protected void AddParameterList(List<string> parameterList)
        {
            foreach (string item in parameterList)
            {
                this.m_ParametersList.Add(item);
            }
        }

        /// <summary>
        /// Hook run first in BeginProcessing; an override lists the parameter names through
        /// AddParameterList. Leaving it empty makes the cmdlet skip parameter handling.
        /// </summary>
        protected virtual void InitAllParameters()
        {
            // add all parameters in parameter list
        }

        /// <summary>
        /// Hook run once m_InputData holds a ParameterDetail for each listed name. An override sets
        /// flags such as switch, password, required, aliases and validation limits, which the later
        /// stages read.
        /// </summary>
        protected virtual void InitParameterProperties()
        {
            // add all parameter with properties
        }

        /// <summary>
        /// Runs the action for one set of records: either all of them on the pipeline thread, or
        /// one worker's share on a pool thread. The base handles connect, disconnect,
        /// disconnect-all and test, and other types do nothing here unless overridden. Results go
        /// onto the records, not to output.
        /// </summary>
        protected virtual void Execute(List<HPBIOSRecord> CYBEZORecords)
        {
            if (this.CmdletType == HPBIOSCmdletType.HPBIOSCmdletType_CONNECTHPBIOS)
            {
                this.InternalGetConnectionReady(CYBEZORecords);
            }
            else if (this.CmdletType == HPBIOSCmdletType.HPBIOSCmdletType_DISCONNECTHPBIOS)
            {
                this.InternalDisconnectConnection(CYBEZORecords);
            }
            else if (this.CmdletType == HPBIOSCmdletType.HPBIOSCmdletType_DISCONNECTHPBIOSALLCONNECTION)
            {
                this.InternalDisconnectAllConnections();
            }
            else if (this.CmdletType == HPBIOSCmdletType.HPBIOSCmdletType_TESTHPBIOSCONNECTION)
            {
                this.InternalTestConnection(CYBEZORecords);
            }
        }
    }
}
