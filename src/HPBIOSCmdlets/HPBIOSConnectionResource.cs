/*
 * Holds a password and a set of file paths for one connection; Close blanks the password, tries to
 * delete each recorded file through its converted path, then empties the set so a second Close
 * deletes nothing.
 */
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Collections.Generic;
using System.Security;
using System.Management;
using System.Management.Automation;

namespace SelviDor
{
    public class HPBIOSConnectionResource
    {
        private string m_Password;
        /// <summary>
        /// A HashSet keeps each path once, so a file added twice is deleted only once.
        /// </summary>
        private HashSet<string> m_UsedFiles;
        public HPBIOSConnectionResource(string password)
        {
            m_Password = password;
            m_UsedFiles = new HashSet<string>();
        }

        public HPBIOSConnectionResource()
        {
            m_Password = "";
            m_UsedFiles = new HashSet<string>();
        }

        public HashSet<string> UsedFiles
        {
            get { return m_UsedFiles; }
            set { m_UsedFiles = value; }
        }
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
        public void Close()
        {
            m_Password = "";
            foreach (string fileName in m_UsedFiles)
            {
                // Any failed delete is swallowed, so the remaining files are still attempted.
                try
                {
                    System.IO.File.Delete(HPBIOSUtil.ConvertUNCPath(fileName));
                }
                catch { }
            }
            m_UsedFiles.Clear();
        }
    }
}
