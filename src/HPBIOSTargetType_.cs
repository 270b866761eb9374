/*
 * Declares enums the cmdlets share: a three-level status, the operation each cmdlet performs, a
 * get/set selector, and the connection target kind, where Unknown is 0 so a default value means no
 * target.
 */
namespace SelviDor
{
    //
	// Cmdlets status declarations...
	//
    public enum SelviDortatus { OK, Warning, Error };

    public enum HPBIOSCmdletType
    {
        HPBIOSCmdletType_GET,
        HPBIOSCmdletType_SET,
        HPBIOSCmdletType_CONNECTHPBIOS,
        HPBIOSCmdletType_DISCONNECTHPBIOS,
        HPBIOSCmdletType_DISCONNECTHPBIOSALLCONNECTION,
        HPBIOSCmdletType_TESTHPBIOSCONNECTION,
        HPBIOSCmdletType_GETHPBIOSMODULEVERSION,
        HPBIOSCmdletType_UPDATEHPBIOSMODULEVERSION,
        HPBIOSCmdletType_CREATECUSTOMWINPEIMAGE,
    }

    //
    // for set or get cmdlet
    //
    public enum HPBIOSCmdletGetSet { Get, Set };

    //
    // HPBIOS connect target type declarations...
    //
    public enum HPBIOSTargetType
    {
        Unknown = 0,
        iLOWinPE,
        Windows,
        LocalHost
    };
}
