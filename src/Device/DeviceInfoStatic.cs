using System;
using Microsoft.Win32;


namespace EvtaDor.Device
    {
    public class DeviceInfoStatic
        {
        //
        // Summary:
        //     Gets the operating system's identifying number.
        //
        // Returns:
        //     The operating system's product ID.
        //
        // Exceptions:
        //   System.UnauthorizedAccessException:
        //     Cannot open a system registry key of interest due to inadequate permissions.
        //
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to perform this action.
        //
        //   System.SystemException:
        //     Operating system is not Windows NT or above.

        public static string DeviceIdent
            {
            get
                {
                RegistryKey hklm = null;
                // Opening the 64-bit view on 64-bit Windows reads the real key even from a 32-bit
                // process and avoids the redirected one.
                if (Environment.Is64BitOperatingSystem)
                    {
                    hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    }
                else
                    {
                    hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    }
                RegistryKey microsoft = hklm.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion");
                // Throws NullReferenceException if the key or the ProductId value is missing.
                return microsoft.GetValue("ProductId").ToString();
                }
            }


        public static string DeviceModel
            {
            get
                {
                return "---";
                }
            }
        }
    }
