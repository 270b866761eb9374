/*
 * Builds a custom WinPE boot image, either an ISO file or a removable USB drive, by filling in a
 * batch file template and running it through cmd. The constructor fixes one timestamp and derives
 * the generated batch file, log file and temporary work folder names from it. It also reads the
 * system drive, that drive's free space and the ADK root from the registry. EndProcessing checks
 * the ADK, completes the output path and validates the target and free space. It then rewrites the
 * template and runs the batch on a worker thread while reporting progress. It reads the log and
 * output to decide success, and each outcome is written as a PSObject with a status and message.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Management.Automation;
using System.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Microsoft.Win32;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.New, "HPBIOSCustomWinPEImage")]
    public class NewHPBIOSCustomWinPEImage : HPBIOSCmdletBase
    {
        //
        // Global data...
        //
        private string m_OutputImageType = null;
        private string m_OutputImage = null;
        private bool   m_Log   = false;
        private bool   m_Force = false;

        private string _systemDiskDrive;                //The system disk drive character (i.e. C, F)
        private string _outPutImageDrive;               //The output image drive character (i.e. C, F)
        private string _adkInstallPath;                 //Adk install path
        private string _hpbiosInstallPath;              //hpbios cmdlets install path
        private string _batFile_template;               //The original bat file path for creating winpe
        private string _batFile_exe;                    //New bat file path for creating winpe
        private string _logPath;                        //New log file path for creating winpe
        private string _outputImage;                    //The path of the new winpe to be created
        /// <summary>
        /// Held in MB, as GetDiskFreeSize returns it.
        /// </summary>
        private long _systemDiskFreeSpace;               //The system disk free space
        private long _outPutImageDriveFreeSpace;        //The output image drive free space
        private string _tmpWINPEFolder;                 //Tmp folder for build winpe

        /// <summary>
        /// ValidateSet limits the value to USB_Drive or ISO_File; the class compares it uppercased
        /// against ISO_FILE and USB_DRIVE, so any letter case accepted by the set works.
        /// </summary>
        [Parameter(
            Position = 1,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false
        )]
        [ValidateSet("USB_Drive", "ISO_File")]
        public string OutputImageType
        {
            get { return m_OutputImageType; }
            set { m_OutputImageType = value; }
        }

        /// <summary>
        /// For ISO_File this is a file or folder path that EnhanceOutputImgPath completes; for
        /// USB_Drive it must be a drive such as E: with no backslash, because CheckUSBInfo compares
        /// it against drive names with the backslash removed.
        /// </summary>
        [Parameter(
            Position = 2,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false
        )]
        public string OutputImage
        {
            get { return m_OutputImage; }
            set { m_OutputImage = value; }
        }

        /// <summary>
        /// When present, the batch log is kept and its path returned; otherwise the log is deleted
        /// after a successful build.
        /// </summary>
        [Parameter(
            Position = 3,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false
        )]
        public SwitchParameter Log {
            set { m_Log = value; }
            get { return m_Log; }
        }

        [Parameter(Mandatory = false)]
        public SwitchParameter Force {
            set { m_Force = value; }
            get { return m_Force; }
        }

        //
        // Constructor
        //
        public NewHPBIOSCustomWinPEImage()
            : base()
        {
            // One stamp is shared by the generated batch file, the log and the temp work folder,
            // so a run's files carry the same suffix and do not collide with an earlier run's.
            string date = DateTime.Now.ToString("yyyyMMddHHmmss");

            //Get the path of the system disk, and the free space of the sytem disk
            _systemDiskDrive = GetSystemDiskDrive();
            // Measured once here in MB; CheckDiskFreeSpace later compares it against 2000.
            _systemDiskFreeSpace = GetDiskFreeSize(_systemDiskDrive, false);

            //Get the install path of ADK and HPBIOS cmdlets
            _adkInstallPath = GetAdkInstallPath();
            _hpbiosInstallPath = SelviDor.Common.CommonConstants.GetWinPEScriptInstallationPath();

            //Get originl batch processing file path and new batch processing file path and new log file
            _batFile_template = _hpbiosInstallPath + "Create_HPBIOSCustomWinPEImage.bat";
            // The install path is joined without a separator, so the file lands inside that folder
            // only if the path ends with a backslash.
            _batFile_exe = string.Format("{0}Create_HPBIOSCustomWinPEImage_{1}.bat", _hpbiosInstallPath, date);
            // The log sits at the system drive root, e.g.
            // C:\New_HPBIOSCustomWinPEImage_<stamp>.log, because GetPathRoot returns the root with
            // its trailing backslash.
            _logPath = _systemDiskDrive + string.Format("New_HPBIOSCustomWinPEImage_{0}.log", date);

            //Temp folder for create WinPE
            _tmpWINPEFolder = string.Format("WinPE_amd64_Cust_{0}", date);
        }

        //
        // Override methods...
        //

        protected override void InitAllParameters()
        {
            // Registers the four parameter names with the base class; InitParameterProperties
            // looks each one up by the same string, so the names must match.
            AddParameterList(new List<string>(){"OutputImageType", "OutputImage", "Log", "Force"});
        }

        protected override void InitParameterProperties()
        {
            ParameterDetail paremeterDetail;

            // The two value parameters are marked as needing input and the two switches as switch
            // parameters in the base class's parameter table.
            paremeterDetail = m_InputData["OutputImageType"] as ParameterDetail;
            paremeterDetail.parameterNeedInput = true;
            
            paremeterDetail = m_InputData["OutputImage"] as ParameterDetail;
            paremeterDetail.parameterNeedInput = true;

            paremeterDetail = m_InputData["Log"] as ParameterDetail;
            paremeterDetail.parameterIsSwitchParameter = true;

            paremeterDetail = m_InputData["Force"] as ParameterDetail;
            paremeterDetail.parameterIsSwitchParameter = true;
        }

        //
        // Create winpe process....
        //
        protected override void EndProcessing()
        {
            // Steps run in a fixed order, and most failed checks write an ERROR object and stop:
            // ADK present, output path completed, output drive ready, ISO absent or USB removable,
            // batch rewritten, space and folder ready, build, then result check.
            if (CheckAdkInstall())
            {
                _outputImage = EnhanceOutputImgPath();
                // The drive root is the first path segment plus a backslash, e.g. D:\img\out.iso
                // gives D:\ and a USB input E: gives E:\, matching DriveInfo.Name in later checks.
                _outPutImageDrive = _outputImage.Split('\\')[0] + "\\";

                if (CheckPutImageDiskDriveExist())
                {
                    if (OutputImageType.ToUpper().Equals("ISO_FILE"))
                    {
                        // An existing ISO is never overwritten; the run stops before any file is
                        // written.
                        if (File.Exists(_outputImage))
                        {
                            OutPutPSObject("ERROR", string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_ISO_IS_EXIST"), _outputImage.ToUpper()), null);
                            return;
                        }
                        else
                        {
                            // UpdateBatFile runs before the free-space check, so the template and
                            // the timestamped batch file are written even if the run later stops
                            // for lack of space.
                            UpdateBatFile();
                        }
                    }
                    else if (CheckUSBInfo(_outputImage))
                    {
                        UpdateBatFile();
                    }
                    else
                    {
                        OutPutPSObject("ERROR", string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_USB_NOT_EXIST"), _outputImage.ToUpper()), null);
                        return;
                    }

                    // CreateISOFolder returns true whenever it returns, so reaching the else
                    // branch means CheckDiskFreeSpace failed, which is why the message is the
                    // space limit.
                    if (CheckDiskFreeSpace() && CreateISOFolder(_outputImage))
                    {
                        int value = 1;
                        ProgressRecord progressRecord = new ProgressRecord(1, string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WINPE_IMAGE_CREATING"), _outputImage.ToUpper()), string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_IMAGE_CREATE_STATUS"), value));

                        // The batch runs on a worker thread so this pipeline thread stays free to
                        // call WriteProgress, which PowerShell accepts only from the pipeline
                        // thread.
                        Thread t = new Thread(new ThreadStart(ExecuteBatFile));
                        t.Start();

                        while (t.IsAlive)
                        {
                            // The percentage is an estimate, not read from the batch: it rises by
                            // 2 per 5-second tick until it passes 80 and then by 1, so from 1 it
                            // reaches 81 after 40 ticks and 101 after 60 ticks, about five
                            // minutes, after which reporting stops.
                            value = value > 80 ? (value + 1) : (value + 2);
                            progressRecord.StatusDescription = string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_IMAGE_CREATE_STATUS"), value);

                            // The value above 100 is never written; the completed record below
                            // reports 100.
                            if (value > 100)
                            {
                                break;
                            }
                            progressRecord.PercentComplete = value;
                            WriteProgress(progressRecord);

                            Thread.Sleep(TimeSpan.FromSeconds(5));
                        }
                        // Join also waits out a build that is still running after the loop stopped
                        // at 101.
                        t.Join();

                        value = 100;
                        progressRecord.StatusDescription = string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_IMAGE_CREATE_STATUS"), value);
                        // The Completed record closes the progress bar whatever the outcome;
                        // success is decided afterwards by CheckWinPeImage.
                        progressRecord.RecordType = ProgressRecordType.Completed;
                        progressRecord.PercentComplete = value;
                        WriteProgress(progressRecord);
                    }
                    else
                    {
                        OutPutPSObject("ERROR", HPBIOSSingletonResource.GetInstance().GetString("MSG_DISK_FREE_SPACE_LIMIT"), null);
                        return;
                    }

                    if (CheckWinPeImage())
                    {
                        // With -Log the log path is returned as NewWinPELogPath; without it the
                        // log is deleted only here, on success, so a failed run keeps its log.
                        if (Log.IsPresent)
                        {
                            OutPutPSObject("OK", string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WINPE_PATH"), OutputImageType, _outputImage.ToUpper()), _logPath);
                        }
                        else
                        {
                            if (File.Exists(_logPath))
                            {
                                File.Delete(_logPath);
                            }

                            OutPutPSObject("OK", string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WINPE_PATH"), OutputImageType, _outputImage.ToUpper()), null);
                        }
                    }
                    else
                    {
                        OutPutPSObject("ERROR", HPBIOSSingletonResource.GetInstance().GetString("MSG_IMAGE_CREATE_FAILURE"), null);
                    }
                }
                else
                {
                    OutPutPSObject("ERROR", string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_DISK_NOT_EXIST"), _outPutImageDrive.ToUpper()), null);
                    return;
                }
            }
            else
            {
                OutPutPSObject("ERROR", HPBIOSSingletonResource.GetInstance().GetString("MSG_ADK_NOT_INSTALL"), null);
            }
        }

        //
        // Check USB Info
        //
        private bool CheckUSBInfo(string usbInput)
        {
            foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
            {
                // Only ready removable drives count; a name such as E:\ loses its backslash and is
                // compared case-insensitively, so E: or e: matches but E:\ or a folder path does
                // not.
                if (driveInfo.IsReady && driveInfo.Name.ToUpper().Replace("\\", "") == usbInput.ToUpper() && driveInfo.DriveType == DriveType.Removable)
                {
                    return true;
                }
            }
            return false;
        }

        //
        // Create ISO folder
        //
        private bool CreateISOFolder(string isoPath)
        {
            // Only ISO output needs a parent folder; for a USB drive nothing is created.
            if (OutputImageType.ToUpper().Equals("ISO_FILE"))
            {
                List<string> folderPathList = new List<string>();
                // Keeps every segment but the last, e.g. D:\img\out.iso gives D:\img, which
                // CreateDirectory creates with any missing parents; C:\x.iso gives C:, which
                // already exists.
                for (int i = 0; i < isoPath.Split('\\').Length - 1; i++)
                {
                    folderPathList.Add(isoPath.Split('\\')[i]);
                }
                string folderPath = string.Join("\\", folderPathList);

                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
            return true;
        }

        //
        // Get the path of the system disk
        //
        private string GetSystemDiskDrive()
        {
            try
            {
                // Root of the Windows system directory with its trailing backslash, e.g. C:\.
                return Path.GetPathRoot(Environment.SystemDirectory);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        //
        // Get the system disk or the OutPut image free space
        //
        private long GetDiskFreeSize(string diskDrive, bool isUSB)
        {
            // Returns MB by integer division, and 0 when no ready drive matches the name; if
            // several match, the last one wins.
            long freeSpace = 0;
            try
            {
                // The system disk and ISO targets are measured by free space; a USB target is
                // measured by total capacity, since the batch line built in UpdateBatFile formats
                // it with MakeWinPEMedia /UFD /f.
                if (!isUSB)
                {
                    foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
                    {
                        // The name is compared whole, so diskDrive must include the trailing
                        // backslash, e.g. C:\.
                        if (driveInfo.IsReady && driveInfo.Name.ToUpper() == diskDrive.ToUpper())
                        {
                            freeSpace = driveInfo.TotalFreeSpace / 1024 / 1024;
                        }
                    }
                }
                else
                {
                    foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
                    {
                        if (driveInfo.IsReady && driveInfo.Name.ToUpper() == diskDrive.ToUpper())
                        {
                            freeSpace = driveInfo.TotalSize / 1024 / 1024;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return freeSpace;
        }

        //
        // Get Adk install path.
        //
        private string GetAdkInstallPath()
        {
            string rootPath = null;

            // Pointer size tells a 32-bit from a 64-bit process; a 64-bit process reads the key
            // under Wow6432Node, the 32-bit registry view.
            if (IntPtr.Size == 4)
            {
                rootPath = @"SOFTWARE\Microsoft\Windows Kits\Installed Roots";
            }
            else if (IntPtr.Size == 8)
            {
                rootPath = @"SOFTWARE\Wow6432Node\Microsoft\Windows Kits\Installed Roots";
            }

            try
            {
                RegistryKey rootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(rootPath);
                if (rootKey == null)
                {
                    // A missing Installed Roots key gives an empty root, which CheckAdkInstall
                    // then joins with the relative Deployment Tools path.
                    return "";
                }
                string[] reg_pe_root_paths = rootKey.GetValueNames();

                string path = "";
                int num = 0;

                foreach (string reg_pe_root_path in reg_pe_root_paths)
                {
                    // Any value name containing KITSROOT counts, and the first one seeds the path.
                    // A numbered name such as KitsRoot10 replaces it when its number beats every
                    // number seen, so with KitsRoot and KitsRoot10 present, KitsRoot10 wins. The
                    // number passes through Convert.ToInt16, so it must fit in a short.
                    if (reg_pe_root_path.ToUpper().Trim().Contains(@"KITSROOT"))
                    {
                        if ("".Equals(path))
                        {
                            path = (string)Registry.GetValue(string.Format(@"{0}\{1}", @"HKEY_LOCAL_MACHINE", rootPath), reg_pe_root_path, null);
                        }
                        if (Regex.IsMatch(reg_pe_root_path.ToUpper().Trim(), string.Format(@"{0}\d+", @"KITSROOT")) && Convert.ToInt16(Regex.Match(reg_pe_root_path, @"\d+").ToString()) > num)
                        {
                            num = Convert.ToInt16(Regex.Match(reg_pe_root_path, @"\d+").ToString());
                            path = (string)Registry.GetValue(string.Format(@"{0}\{1}", @"HKEY_LOCAL_MACHINE", rootPath), reg_pe_root_path, null);
                        }
                    }
                }
                // Stored in the field as well as returned; the constructor then assigns the same
                // value again.
                _adkInstallPath = path;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _adkInstallPath; ;
        }

        //
        // Check Adk install path.
        //
        private bool CheckAdkInstall()
        {
            string adkPath = null;
            // The ADK counts as installed only when the Deployment Tools environment script exists
            // under the root; any error while checking counts as not installed.
            adkPath = _adkInstallPath + @"Assessment and Deployment Kit\Deployment Tools\DandISetEnv.bat";
            try
            {
                if (File.Exists(adkPath))
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //
        // Check the disk free space
        //
        private bool CheckDiskFreeSpace()
        {
            //If _systemDiskDrive == _outPutImageDrive, System disk free space must be >=2GB
            if (_systemDiskDrive.ToUpper().Equals(_outPutImageDrive.ToUpper()))
            {
                // Sizes are in MB: 2000 MB is needed on the system drive, where the batch builds
                // the WinPE work folder, and 250 MB on a separate output drive.
                if (_systemDiskFreeSpace < 2000)
                {
                    return false;
                }
            }
            else
            {
                bool tmp = false;
                // For USB the second argument is true, so the 250 MB check uses total capacity; a
                // 16 GB stick with only 100 MB free still passes.
                if (!OutputImageType.ToUpper().Equals("ISO_FILE"))
                {
                    tmp = true;
                }
                _outPutImageDriveFreeSpace = GetDiskFreeSize(_outPutImageDrive, tmp);

                //Output image drive free space in MB
                if (_outPutImageDriveFreeSpace < 250)
                {
                    return false;
                }

                //The system disk free space in MB
                if (_systemDiskFreeSpace < 2000)
                {
                    return false;
                }
            }
            return true;
        }

        //
        // Check the diskdrive of output image
        //
        private bool CheckPutImageDiskDriveExist()
        {
            try
            {
                foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
                {
                    // Compared with the trailing backslash, so _outPutImageDrive must be a root
                    // like D:\; drives that are not ready, such as an empty card reader, do not
                    // count.
                    if (driveInfo.IsReady && driveInfo.Name.ToUpper() == _outPutImageDrive.ToUpper())
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //
        // Concat the value of OutputImage
        //
        private string EnhanceOutputImgPath()
        {
            // ISO paths are completed to a file name: blank gives <system drive>HP_WINPE_X64.iso,
            // D:\img\ gives D:\img\HP_WINPE_X64.iso, D:\img\out gives D:\img\out.iso,
            // D:\img\out.ISO is kept, and D: gives D:\HP_WINPE_X64.iso. USB input is returned
            // unchanged.
            if (OutputImageType.ToUpper().Equals("ISO_FILE"))
            {
                if ("".Equals(OutputImage.Trim()))
                {
                    return string.Format(@"{0}{1}", _systemDiskDrive, @"HP_WINPE_X64.iso");
                }
                else if (OutputImage.Contains(@"\"))
                {
                    if ("".Equals(OutputImage.Split('\\')[OutputImage.Split('\\').Length - 1].Trim()))
                    {
                        return string.Format(@"{0}{1}", OutputImage, @"HP_WINPE_X64.iso");
                    }
                    else if (!"".Equals(OutputImage.Split('\\')[OutputImage.Split('\\').Length - 1].Trim()))
                    {
                        if (!OutputImage.Split('\\')[OutputImage.Split('\\').Length - 1].Trim().ToLower().EndsWith(".iso"))
                        {
                            return OutputImage + ".iso";
                        }
                    }
                    return OutputImage;
                }
                else
                {
                    return string.Format(@"{0}\{1}", OutputImage, @"HP_WINPE_X64.iso");
                }
            }
            return OutputImage;
        }

        //
        // Update bat_file_template
        //
        private void UpdateBatFile()
        {
            try
            {
                // Each template line is found case-insensitively by its SET or MakeWinPEMedia
                // prefix and replaced whole, so values left in the template by earlier runs are
                // overwritten.
                string adk_install_path = _adkInstallPath + @"Assessment and Deployment Kit";
                string[] lines = File.ReadAllLines(_batFile_template);
                for (int lineNum = 0; lineNum < lines.Length; lineNum++)
                {
                    if (lines[lineNum].ToUpper().Contains("SET ADK_INSTALL_PATH="))
                    {
                        lines[lineNum] = "Set ADK_Install_Path=" + adk_install_path;
                    }
                    else if (lines[lineNum].ToUpper().Contains("SET SYSTEM_DISK="))
                    {
                        lines[lineNum] = "Set system_disk=" + _systemDiskDrive;
                    }
                    else if (lines[lineNum].ToUpper().Contains("SET BIOS_INSTALL_PATH="))
                    {
                        // Lowercased, with every scripts\ removed, e.g. c:\tools\scripts\ becomes
                        // c:\tools\.
                        lines[lineNum] = "Set BIOS_Install_Path=" + _hpbiosInstallPath.ToLower().Replace("scripts\\", "").Trim();
                    }
                    else if (lines[lineNum].ToUpper().Contains("MAKEWINPEMEDIA /ISO") || lines[lineNum].ToUpper().Contains("MAKEWINPEMEDIA /UFD"))
                    {
                        if (OutputImageType.ToUpper().Equals("ISO_FILE"))
                        {
                            // The work folder is written with the placeholder name
                            // WinPE_amd64_Cust; it is swapped for the timestamped name only in the
                            // copy below.
                            lines[lineNum] = "Makewinpemedia /iso \"" + _systemDiskDrive + "\\WinPE_amd64_Cust\" \"" + _outputImage + "\"";
                        }
                        else if (OutputImageType.ToUpper().Equals("USB_DRIVE"))
                        {
                            lines[lineNum] = "MakeWinPEMedia /UFD /f \"" + _systemDiskDrive + "\\WinPE_amd64_Cust\" \"" + _outputImage + "\"";
                        }
                    }
                }
                // The template itself is saved with these values but keeps the placeholder, so the
                // next run can find and rewrite the same lines.
                File.WriteAllLines(_batFile_template, lines);

                string[] lines_copy = File.ReadAllLines(_batFile_template);
                for (int lineNum = 0; lineNum < lines_copy.Length; lineNum++)
                {
                    lines_copy[lineNum] = lines_copy[lineNum].Replace("WinPE_amd64_Cust", _tmpWINPEFolder);
                }
                // The runnable copy uses the per-run folder name throughout, matching the folder
                // CheckWinPeImage deletes afterwards.
                File.WriteAllLines(_batFile_exe, lines_copy);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //
        // Execute the batch file
        //
        private void ExecuteBatFile()
        {
            try
            {
                // The > redirection sends the batch's standard output to the log, which
                // CheckWinPeImage reads afterwards.
                ProcessStartInfo startInfo = new ProcessStartInfo("cmd", string.Format("/c \"{0}\" > {1}", _batFile_exe, _logPath));

                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;

                Process proc = Process.Start(startInfo);

                // Blocks the worker thread until the batch ends; EndProcessing waits on that
                // thread with Join.
                proc.WaitForExit();
                proc.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //
        // Check WINPE image is created or not
        //
        private bool CheckWinPeImage()
        {
            try
            {
                string[] readLines;
                // The log is read before cleanup; if it is missing, ReadAllLines throws and the
                // exception reaches EndProcessing.
                readLines = File.ReadAllLines(_logPath);

                // The generated batch file is deleted only when the temp work folder exists.
                if (Directory.Exists(_systemDiskDrive + _tmpWINPEFolder))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(_systemDiskDrive + _tmpWINPEFolder);
                    directoryInfo.Delete(true);
                    if (File.Exists(_batFile_exe))
                    {
                        FileInfo fileInfo = new FileInfo(_batFile_exe);
                        fileInfo.Delete();
                    }
                }

                for (int i = 0; i < readLines.Length; i++)
                {
                    // Any line containing Error or Invalid, matched case-sensitively, means
                    // failure, and a partial ISO is deleted; USB contents are left as written.
                    if(readLines[i].Contains("Error") || readLines[i].Contains("Invalid"))
                    {
                        if (OutputImageType.ToUpper().Equals("ISO_FILE"))
                        {
                            if (File.Exists(_outputImage))
                            {
                               File.Delete(_outputImage); 
                            }
                        }
                        return false;
                    }
                }

                if (OutputImageType.ToUpper().Equals("ISO_FILE"))
                {
                    return File.Exists(_outputImage);
                }
                else
                {
                    // A USB build counts as done when a Boot folder exists at its root, e.g. E:
                    // gives E:\Boot.
                    string bootRecordPath = _outputImage + @"\Boot";
                    return Directory.Exists(bootRecordPath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes one result object with StatusType and StatusMessage; NewWinPELogPath is added
        /// only when a log path is passed, which happens only on success with -Log.
        /// </summary>
        private void OutPutPSObject(string status, string message1, string message2)
        {
            try
            {
                PSObject psObject = new PSObject();
                psObject.Members.Add(new PSNoteProperty("StatusType", status));
                psObject.Members.Add(new PSNoteProperty("StatusMessage", message1));
                if (message2 != null)
                {
                    psObject.Members.Add(new PSNoteProperty("NewWinPELogPath", message2));
                }
                WriteObject(psObject);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    } //End of the Class
} //End of the Namespace
