using System;
using Microsoft.Win32;

namespace Common.RegistryOperations
{
    /// <summary>
    /// Reads integration settings from the S4B key. A missing key or value falls back to a default
    /// and does not throw.
    /// </summary>
    public static class RegistryUtils
    {
        public static bool UseTestGA()
        {
            using(RegistryKey regTestGA = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(installedComponentsRegistryLocator))
            {
                // The value is read from HKLM, while the other settings are read from HKCU.
                var testGA = regTestGA?.GetValue("UseTestGA");
                return testGA != null && testGA.ToString() == "1";
            }
        }
        
        public static bool IsPollingEnabled()
        {
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\zaltatro Virtual Office\S4B"))
            {
                if (key == null)
                    return false;
                object pollingEnabled = key.GetValue("PollingEnabled");
                // A missing value means polling is enabled. A DWORD 1 counts as "1".
                return pollingEnabled == null || pollingEnabled.ToString() == "1";
            }
        }

        /// <summary>
        /// The registry holds milliseconds. For example, 6500 becomes 6 seconds with integer
        /// division, and anything under 1000 gives the default.
        /// </summary>
        public static int GetPollingIntervalInSeconds()
        {
            const int defaultPollingInterval = 6; // 6 seconds
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\zaltatro Virtual Office\S4B"))
            {
                if (key == null)
                    return defaultPollingInterval;
                object pollingIntervalVal = key.GetValue("PollingInterval");
                if(pollingIntervalVal == null)
                    return defaultPollingInterval;
                int pollingInterval;
                if (Int32.TryParse(pollingIntervalVal.ToString(), out pollingInterval) && pollingInterval >= 1000)
                    pollingInterval = pollingInterval / 1000;
                else
                    pollingInterval = defaultPollingInterval;
                return pollingInterval;
            }
        }

        public static bool IsConsoleVisible()
        {
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\zaltatro Virtual Office\S4B"))
            {
                if (key == null)
                    return false;
                object consoleVisible = key.GetValue("ConsoleVisible");
                // Only "1", as a string or a DWORD, counts as true.
                return consoleVisible != null && consoleVisible.ToString() == "1";
            }
        }

        public static string GetInstallPath()
        {
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\zaltatro Virtual Office\S4B"))
            {
                if (key == null)
                    return String.Empty;
                object installPath = key.GetValue("InstallPath");
                if (installPath == null)
                    return String.Empty;
                return installPath.ToString();
            }
        }
        /// <summary>
        /// Holds the root registry key.
        /// </summary>
        private static string _root = @"Software";
        /// <summary>
        /// Holds the supported processor bit versions (32-bit, 64-bit)
        /// </summary>
        private static int[] processorVersions = new int[] { 32, 64 };
        /// <summary>
        /// Holds the registry path of the integration settings
        /// </summary>
        private static string installedComponentsRegistryLocator = string.Format(@"{0}\{1}", _root, @"zaltatro Virtual Office\S4B");
        /// <summary>
        /// Holds the supported Lync client versions
        /// </summary>
        private static string[] acceptedLyncVersions = new string[] { "15.0", "16.0" };
    }
}
