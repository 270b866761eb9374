/*
 * Disconnect-HPBIOSAllConnection cmdlet; it declares no parameters and only sets its CmdletType.
 */
using System.Management.Automation;
using SelviDor.Common;

namespace SelviDor
{
    [Cmdlet(VerbsCommunications.Disconnect, "HPBIOSAllConnection")]
    public class DisconnectHPBIOSAllConnection : HPBIOSCmdletBase
    {
        public DisconnectHPBIOSAllConnection()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_DISCONNECTHPBIOSALLCONNECTION;
        }
    }
}
