/*
 * Holds a module's identity and UI-culture details as a record. The constructor fills Name and
 * Description from the same product-name constant and GUID from a product constant. Path, Version
 * and the current culture strings start empty rather than null. The base constructor supplies an
 * OK status and an empty Parameters table.
 */
using SelviDor.Common;
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace SelviDor
{
    public class HPBIOSRecordModuleInfo : HPBIOSRecord
    {
        String m_Name;
        String m_Path;
        String m_Description;
        String m_GUID;
        String m_CurrentUICultureName;
        String m_CurrentUICultureVersion;
        String m_Version;
        List<PSObject> m_AvailableUICulture;

        public HPBIOSRecordModuleInfo() : base()
        {
            m_Name = CommonConstants.productName;
            m_Path = "";
            m_Description = CommonConstants.productName;
            m_GUID = CommonConstants.productGUID;
            m_Version = "";
            m_CurrentUICultureName = "";
            m_CurrentUICultureVersion = "";

            // The culture list starts empty, not null, so callers can add to it or count it
            // without a null check.
            m_AvailableUICulture = new List<PSObject>();
        }
        public String Name { get => m_Name; set => m_Name = value; }
        public String Path { get => m_Path; set => m_Path = value; }
        public String Description { get => m_Description; set => m_Description = value; }
        public String GUID { get => m_GUID; set => m_GUID = value; }
        public String CurrentUICultureName { get => m_CurrentUICultureName; set => m_CurrentUICultureName = value; }
        public String CurrentUICultureVersion { get => m_CurrentUICultureVersion; set => m_CurrentUICultureVersion = value; }
        public String Version { get => m_Version; set => m_Version = value; }
        public List<PSObject> AvailableUICulture { get => m_AvailableUICulture; set => m_AvailableUICulture = value; }

        /// <summary>
        /// Pairs a culture name with a version. The parameterless constructor gives empty strings,
        /// and the other constructor stores its arguments as given, null included.
        /// </summary>
        public class UIInfo
        {
            String m_UICultureName;
            String m_UICultureVersion;

            public UIInfo() 
            {
                m_UICultureName = "";
                m_UICultureVersion = "";
            }
            public UIInfo(String name, String version)
            {
                m_UICultureName = name;
                m_UICultureVersion = version;
            }
            public String UICultureName { get => m_UICultureName; set => m_UICultureName = value; }
            public String UICultureVersion { get => m_UICultureVersion; set => m_UICultureVersion = value; }
        }
    }
}
