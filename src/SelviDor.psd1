@{
    RootModule = 'SelviDor.dll'
    ModuleVersion = '1.0.0.0'
    GUID = '0076723C-11E1-491A-855D-53F82BFEDA48'
    Author = 'MellaDor'
    CompanyName = 'MellaDor'
    Description = 'Connects to managed servers and reads and changes their firmware (BIOS) settings.'
    PowerShellVersion = '7.0'
    CmdletsToExport = '*'
    FunctionsToExport = @()
    VariablesToExport = @()
    AliasesToExport = @()
}
