/*
 * Reports facts about the running Windows, preferring the values in the CurrentVersion registry
 * key. It falls back to Environment.OSVersion, or to an empty string, when the key, the value or
 * its type doesn't fit. Each get reads the registry again, and nothing is cached.
 */
using System;
using Microsoft.Win32;

namespace FixSFCDetailsBase.OsInfo
{
    /// <summary>
    /// Facts about the running Windows, read from the Windows NT CurrentVersion registry key where
    /// it holds them.
    /// </summary>
    public static class OSVersion
    {
        /// <summary>
        /// A missing key, a missing value, or any exception such as denied access all give null.
        /// </summary>
        private static object CurrentVersionValue(string name)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    return key == null ? null : key.GetValue(name);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string GetOperatingSystem()
        {
            return (CurrentVersionValue("ProductName") as string) ?? Environment.OSVersion.VersionString;
        }

        public static string EditionID
        {
            get => (CurrentVersionValue("EditionID") as string) ?? string.Empty;
        }

        public static string DisplayVersion
        {
            get => (CurrentVersionValue("DisplayVersion") as string) ?? string.Empty;
        }

        public static int MajorVersion
        {
            // "as int?" succeeds only when the value is stored as a DWORD. Otherwise the
            // Environment value is used.
            get => (CurrentVersionValue("CurrentMajorVersionNumber") as int?) ?? Environment.OSVersion.Version.Major;
        }

        public static int MinorVersion
        {
            get => (CurrentVersionValue("CurrentMinorVersionNumber") as int?) ?? Environment.OSVersion.Version.Minor;
        }

        public static int BuildNumber
        {
            // The build number is stored as a string, so it is parsed. A non-numeric value falls
            // back to Environment.
            get => int.TryParse(CurrentVersionValue("CurrentBuildNumber") as string, out int build) ? build : Environment.OSVersion.Version.Build;
        }

        public static string ServicePack
        {
            // Comes from Environment only, not from the registry.
            get => Environment.OSVersion.ServicePack;
        }

        public static bool Is64BitOperatingSystem
        {
            get => Environment.Is64BitOperatingSystem;
        }
    }
}
