/*
 * Grants or revokes a single Windows account right for a named account through the Local Security
 * Authority policy API. SetAccountRight resolves the account name to a SID with LookupAccountName
 * and opens the local policy object with LsaOpenPolicy. It then calls LsaAddAccountRights or
 * LsaRemoveAccountRights with one right name. Native NTSTATUS results are converted with
 * LsaNtStatusToWinError, so the returned long is 0 on success or a Win32 error code from whichever
 * step stopped the sequence.
 */
using System;
using System.Text;
using System.Security.Principal;
using System.Management.Automation;
using System.Security;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Management;

namespace SelviDor.Utility
{
    /// <summary>
    /// Holds static helpers only; the class keeps no state between calls.
    /// </summary>
    public class LsaUtility
    {
        #region enum_struct

        /// <summary>
        /// Access bits for LsaOpenPolicy; each member is a distinct bit, so the members combine
        /// with | into one mask.
        /// </summary>
        enum LSA_AccessPolicy : long
        {
            POLICY_VIEW_LOCAL_INFORMATION = 0x00000001L,
            POLICY_VIEW_AUDIT_INFORMATION = 0x00000002L,
            POLICY_GET_PRIVATE_INFORMATION = 0x00000004L,
            POLICY_TRUST_ADMIN = 0x00000008L,
            POLICY_CREATE_ACCOUNT = 0x00000010L,
            POLICY_CREATE_SECRET = 0x00000020L,
            POLICY_CREATE_PRIVILEGE = 0x00000040L,
            POLICY_SET_DEFAULT_QUOTA_LIMITS = 0x00000080L,
            POLICY_SET_AUDIT_REQUIREMENTS = 0x00000100L,
            POLICY_AUDIT_LOG_ADMIN = 0x00000200L,
            POLICY_SERVER_ADMIN = 0x00000400L,
            POLICY_LOOKUP_NAMES = 0x00000800L,
            POLICY_NOTIFICATION = 0x00001000L
        }

        /// <summary>
        /// Laid out for marshaling to LsaOpenPolicy; SetAccountRight passes it with every member
        /// zero.
        /// </summary>
        struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public LSA_UNICODE_STRING ObjectName;
            public uint Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        /// <summary>
        /// Counted UTF-16 string in the form LSA uses; as the privilege array below shows, Length
        /// and MaximumLength count bytes, not characters.
        /// </summary>
        struct LSA_UNICODE_STRING
        {
            public UInt16 Length;
            public UInt16 MaximumLength;
            public IntPtr Buffer;
        }
        #endregion

        [DllImport("advapi32.dll")]
        static extern uint LsaOpenPolicy(
            ref LSA_UNICODE_STRING SystemName,
            ref LSA_OBJECT_ATTRIBUTES ObjectAttributes,
            int DesiredAccess,
            out IntPtr PolicyHandle
        );

        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        static extern uint LsaAddAccountRights(
            IntPtr PolicyHandle,
            IntPtr AccountSid,
            LSA_UNICODE_STRING[] UserRights,
            uint CountOfRights
            );

        [DllImport("advapi32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern uint LsaRemoveAccountRights(
            IntPtr PolicyHandle,
            IntPtr pSID,
            bool allRights,
            LSA_UNICODE_STRING[] UserRights,
            uint CountOfRights);

        [DllImport("advapi32")]
        public static extern void FreeSid(IntPtr pSid);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool LookupAccountName(string lpSystemName, string lpAccountName, IntPtr psid, ref int cbsid, StringBuilder domainName, ref int cbdomainLength, ref int use);
        [DllImport("advapi32.dll")]
        static extern bool IsValidSid(IntPtr pSid);

        [DllImport("advapi32.dll")]
        static extern long LsaClose(IntPtr ObjectHandle);

        [DllImport("kernel32.dll")]
        static extern int GetLastError();

        [DllImport("advapi32.dll")]
        static extern uint LsaNtStatusToWinError(uint status);

        /// <summary>
        /// Returns 0 when the right was added or removed. Otherwise it returns a Win32 error code:
        /// GetLastError if the SID lookup fails, or the converted LSA status from opening the
        /// policy or from the add/remove call. When addAccountRight is true it adds privilegeName
        /// to the account; when false it removes just that right.
        /// </summary>
        public static long SetAccountRight(string accountName, string privilegeName, bool addAccountRight)
        {
            long result = 0;
            IntPtr sid = IntPtr.Zero;
            int sidSize = 0;
            StringBuilder domainName = new StringBuilder();
            int nameSize = 0;
            int accountType = 0;

            // First query for the size of the SID associated with the account.
            LookupAccountName(String.Empty, accountName, sid, ref sidSize, domainName, ref nameSize, ref accountType);

            // Allocate buffers for the SID and domain name.
            domainName = new StringBuilder(nameSize);
            // sidSize and nameSize now hold the sizes reported by the first lookup, whose return
            // value is not checked because with a zero-size buffer it is expected to fail while
            // filling them in.
            sid = Marshal.AllocHGlobal(sidSize);

            // Then actually retrieve the SID (and other info, but we ignore it here).
            bool status2 = LookupAccountName(String.Empty, accountName, sid, ref sidSize, domainName, ref nameSize, ref accountType);

            // When the second lookup returns false, the method skips all LSA work and returns the
            // lookup's error.
            if (status2 == false)
            {
                result = GetLastError();
            }
            else
            {
                // A default LSA_UNICODE_STRING has a zero Buffer, which LsaOpenPolicy treats as
                // the local system.
                LSA_UNICODE_STRING systemname = new LSA_UNICODE_STRING();
                // The OR of all thirteen flags gives 0x1FFF, which fits in an int without loss.
                int access = (int)(
                    LSA_AccessPolicy.POLICY_VIEW_LOCAL_INFORMATION |
                    LSA_AccessPolicy.POLICY_VIEW_AUDIT_INFORMATION |
                    LSA_AccessPolicy.POLICY_GET_PRIVATE_INFORMATION |
                    LSA_AccessPolicy.POLICY_TRUST_ADMIN |
                    LSA_AccessPolicy.POLICY_CREATE_ACCOUNT |
                    LSA_AccessPolicy.POLICY_CREATE_SECRET |
                    LSA_AccessPolicy.POLICY_CREATE_PRIVILEGE |
                    LSA_AccessPolicy.POLICY_SET_DEFAULT_QUOTA_LIMITS |
                    LSA_AccessPolicy.POLICY_SET_AUDIT_REQUIREMENTS |
                    LSA_AccessPolicy.POLICY_AUDIT_LOG_ADMIN |
                    LSA_AccessPolicy.POLICY_SERVER_ADMIN |
                    LSA_AccessPolicy.POLICY_LOOKUP_NAMES |
                    LSA_AccessPolicy.POLICY_NOTIFICATION);
                IntPtr policyHandle = IntPtr.Zero;

                LSA_OBJECT_ATTRIBUTES attr = new LSA_OBJECT_ATTRIBUTES();
                attr.Length = 0;
                attr.RootDirectory = IntPtr.Zero;
                attr.Attributes = 0;
                attr.SecurityDescriptor = IntPtr.Zero;
                attr.SecurityQualityOfService = IntPtr.Zero;
                uint status = LsaOpenPolicy(ref systemname, ref attr, access, out policyHandle);
                result = LsaNtStatusToWinError(status);

                // A result of 0 means the policy handle is open; the rights call and LsaClose run
                // only in that case.
                if (result == 0)
                {
                    // Need a SID structure with the account's info and the privilege name into a Unicode string.
                    var ntPrivilegeStringArray = new[] {new LSA_UNICODE_STRING
                    {
                        // For a 19-character name such as SeServiceLogonRight, Length is 38 bytes
                        // for the characters and MaximumLength is 40, which adds room for the
                        // terminator that StringToHGlobalUni writes.
                        Buffer = Marshal.StringToHGlobalUni(privilegeName),
                        Length = (UInt16)(privilegeName.Length*2),
                        MaximumLength = (UInt16)((privilegeName.Length+1) *2)
                    }};

                    // Finally call LSA with the needed information.
                    uint lsaReturn;
                    if (addAccountRight == true)
                    {
                        lsaReturn = LsaAddAccountRights(policyHandle, sid, ntPrivilegeStringArray, 1);
                    }
                    else
                    {
                        // With allRights false, only the listed right is removed and the account's
                        // other rights stay in place.
                        lsaReturn = LsaRemoveAccountRights(policyHandle, sid, false, ntPrivilegeStringArray, 1);
                    }

                    result = LsaNtStatusToWinError(lsaReturn);
                    // The handle is closed after the status is converted, and the return value of
                    // LsaClose is ignored.
                    LsaClose(policyHandle);
                }

                // The SID is freed here, after the LSA calls that read it have finished.
                Marshal.FreeHGlobal(sid);
            }

            return result;
        }
    }

}
