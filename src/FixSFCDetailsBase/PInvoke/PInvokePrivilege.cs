/*
 * Holds one process token handle in a static field shared by every caller. GrantPrivileges opens
 * it, the four Grant and Revoke methods each switch one privilege on it through SetPrivilege, and
 * RevokePrivileges closes it. Calls therefore run in that order. No method throws; failures are
 * only logged with their Win32 error code.
 */
using System;
using System.Runtime.InteropServices;
using NLog;

namespace FixSFCDetailsBase.PInvoke
{
    /// <summary>
    /// Opens the process token and enables or disables SeTakeOwnershipPrivilege and
    /// SeShutdownPrivilege on it. Failures are logged, so callers go on where Windows is absent.
    /// </summary>
    public static class PInvokePrivilege
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private const uint TOKEN_QUERY = 0x0008;
        private const uint TOKEN_ADJUST_PRIVILEGES = 0x0020;
        private const uint SE_PRIVILEGE_ENABLED = 0x00000002;
        private const string SE_TAKE_OWNERSHIP_NAME = "SeTakeOwnershipPrivilege";
        private const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        /// <summary>
        /// IntPtr.Zero means no token is open.
        /// </summary>
        private static IntPtr hToken = IntPtr.Zero;

        /// <summary>
        /// Holds the layout of TOKEN_PRIVILEGES with one entry. Pack 1 puts the 8-byte LUID at
        /// offset 4, right after Count, followed by Attr, for 16 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public uint Attr;
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, out long lpLuid);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges,
            ref TokPriv1Luid newState, int bufferLength, IntPtr previousState, IntPtr returnLength);

        public static void GrantPrivileges()
        {
            log.Trace("Func GrantPrivileges IN.");
            try
            {
                // Adjust rights let SetPrivilege change the token, and query rights go with them.
                if (!OpenProcessToken(GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out hToken))
                    log.Error("OpenProcessToken failed: {0}", Marshal.GetLastWin32Error());
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            log.Trace("Func GrantPrivileges OUT.");
        }

        public static void RevokePrivileges()
        {
            log.Trace("Func RevokePrivileges IN.");
            try
            {
                // The handle is reset to zero so that later calls see that no token is open.
                if (hToken != IntPtr.Zero)
                    CloseHandle(hToken);
                hToken = IntPtr.Zero;
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            log.Trace("Func RevokePrivileges OUT.");
        }

        public static void GrantTakeOwnerShip()
        {
            SetPrivilege(SE_TAKE_OWNERSHIP_NAME, SE_PRIVILEGE_ENABLED);
        }

        public static void RevokeTakeOwnerShip()
        {
            // Passing an Attr of 0 turns the privilege off.
            SetPrivilege(SE_TAKE_OWNERSHIP_NAME, 0);
        }

        public static void GrantShutDown()
        {
            SetPrivilege(SE_SHUTDOWN_NAME, SE_PRIVILEGE_ENABLED);
        }

        public static void RevokeShutDown()
        {
            SetPrivilege(SE_SHUTDOWN_NAME, 0);
        }

        private static void SetPrivilege(string privilege, uint attr)
        {
            log.Trace("Func SetPrivilege IN.");
            try
            {
                // Count 1 makes AdjustTokenPrivileges read exactly one entry.
                TokPriv1Luid tp = new TokPriv1Luid { Count = 1, Attr = attr };
                // A null system name looks the privilege up on the local machine. The previous
                // state is not wanted, so the buffer length is 0 and both pointers are null.
                if (!LookupPrivilegeValue(null, privilege, out tp.Luid)
                    || !AdjustTokenPrivileges(hToken, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero))
                    log.Error("{0}: {1}", privilege, Marshal.GetLastWin32Error());
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            log.Trace("Func SetPrivilege OUT.");
        }
    }
}
