namespace SelviDor
{
    /// <summary>
    /// Names of cmdlets, recorded in a record's ConrepName when a cmdlet fails as a whole.
    /// </summary>
    public static class HPBIOSCmdletName
    {
        public const string HPBIOSCmdlet_SET_BOOT_ORDER = "Set-HPBIOSBootOrder";
    }
}
