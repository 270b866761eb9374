/*
 * Declares bit flags and codes for access control entries: the inheritance flags and entry kinds
 * of an ACE header, file access rights, and network share resource types.
 */
using System;


namespace SelviDor
{
    //
    // define ACE_HEADER.AceFlags data structure
    //
    [Flags]
    internal enum AceFlags : uint
    {
        /// <summary>
        /// Zero sets no bit, so under [Flags] it means none of the other flags is set, and HasFlag
        /// on it is true for any value.
        /// </summary>
        NonInheritAce               = (uint)0x00000000,
        ObjectInheritAce            = (uint)0x00000001,
        ContainerInheritAce         = (uint)0x00000002,
        NoPropagateInheritAce       = (uint)0x00000004,
        InheritOnlyAce              = (uint)0x00000008,
        InheritedAce                = (uint)0x00000010,
    }


    //
    // define ACE_HEADER.AceType data structure
    //
    [Flags]
    internal enum AceType: uint
    {
        AccessAllowed               = (uint)0x00000000,
        AccessDenied                = (uint)0x00000001,
        Audit                       = (uint)0x00000002,
    }


    //
    // file access permissions, defined in file_ace.h
    //
    [Flags]
    public enum AccessPrivileges : uint
    {
        FileReadData                = (uint)0x0000001,
        FileWriteData               = (uint)0x0000002,
        FileAppendData              = (uint)0x0000004,
        FileReadEA                  = (uint)0x0000008,
        FileWriteEA                 = (uint)0x0000010,
        FileExecute                 = (uint)0x0000020,
        FileDeleteChild             = (uint)0x0000040,
        FileReadAttributes          = (uint)0x0000080,
        FileWriteAttributes         = (uint)0x0000100,
        /// <summary>
        /// The standard rights start at bit 16, so 0x200 to 0x8000 have no name here, and a value
        /// with such a bit set formats as a plain number.
        /// </summary>
        Delete                      = (uint)0x0010000,
        ReadControl                 = (uint)0x0020000,
        WriteDac                    = (uint)0x0040000,
        WriteOwner                  = (uint)0x0080000,
        Synchronize                 = (uint)0x0100000,
    }


    //
    // net share permissions, defined in net_acl.h
    //
    public enum ShareResourceType : uint
    {
        DiskDrive                   = (uint)0x00000000,
        PrintQueue                  = (uint)0x00000001,
        Device                      = (uint)0x00000002,
        IPC                         = (uint)0x00000003,
        /// <summary>
        /// Each admin type is its base type with the top bit 0x80000000 set, so DiskDriveAdmin is
        /// DiskDrive plus that bit and IPCAdmin is 0x80000003.
        /// </summary>
        DiskDriveAdmin              = (uint)0x80000000,
        PrintQueueAdmin             = (uint)0x80000001,
        DeviceAdmin                 = (uint)0x80000002,
        IPCAdmin                    = (uint)0x80000003,
    }
}
