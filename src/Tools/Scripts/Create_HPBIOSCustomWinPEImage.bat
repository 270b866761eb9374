@echo off
rem Template of the batch that New-HPBIOSCustomWinPEImage runs (Windows ADK): the cmdlet fills in
rem the Set lines and the Makewinpemedia line, and in the copy it runs each WinPE_amd64_Cust
rem becomes the per-run work folder. Its output is the cmdlet's log.
Set ADK_Install_Path=
Set system_disk=
Set BIOS_Install_Path=
call "%ADK_Install_Path%\Deployment Tools\DandISetEnv.bat"
call copype amd64 "%system_disk%\WinPE_amd64_Cust"
Dism /Mount-Image /ImageFile:"%system_disk%\WinPE_amd64_Cust\media\sources\boot.wim" /Index:1 /MountDir:"%system_disk%\WinPE_amd64_Cust\mount"
xcopy "%BIOS_Install_Path%" "%system_disk%\WinPE_amd64_Cust\mount\SelviDor_Tools\" /s /e /i /y
rem Emergency Management Services on the serial console, where the module finds the SAC> prompt.
bcdedit /store "%system_disk%\WinPE_amd64_Cust\media\Boot\BCD" /ems {default} on
bcdedit /store "%system_disk%\WinPE_amd64_Cust\media\Boot\BCD" /emssettings EMSPORT:1 EMSBAUDRATE:115200
bcdedit /store "%system_disk%\WinPE_amd64_Cust\media\EFI\Microsoft\Boot\BCD" /ems {default} on
bcdedit /store "%system_disk%\WinPE_amd64_Cust\media\EFI\Microsoft\Boot\BCD" /emssettings EMSPORT:1 EMSBAUDRATE:115200
Dism /Unmount-Image /MountDir:"%system_disk%\WinPE_amd64_Cust\mount" /Commit
Makewinpemedia /iso "%system_disk%\WinPE_amd64_Cust" "%system_disk%\HP_WINPE_X64.iso"
