/*
 * Restarts Windows through ExitWindowsEx. When the call fails or can't be made, it logs the
 * problem instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using NLog;

namespace FixSFCDetailsBase.PInvoke
{
    public static class PInvokeSystem
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private const uint EWX_REBOOT = 0x00000002;
        /// <summary>
        /// The reason code combines the major and flag values: 0x00020000 | 0x80000000 =
        /// 0x80020000, a planned restart for an operating-system reason.
        /// </summary>
        private const uint SHTDN_REASON_MAJOR_OPERATINGSYSTEM = 0x00020000;
        private const uint SHTDN_REASON_FLAG_PLANNED = 0x80000000;

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ExitWindowsEx(uint uFlags, uint dwReason);

        /// <summary>
        /// Restarts Windows. The caller must hold SeShutdownPrivilege (PInvokePrivilege.GrantShutDown).
        /// </summary>
        public static void Reboot()
        {
            log.Trace("Func Reboot IN.");
            try
            {
                // A true result only means the restart has begun, and Reboot returns before
                // Windows goes down.
                if (!ExitWindowsEx(EWX_REBOOT, SHTDN_REASON_MAJOR_OPERATINGSYSTEM | SHTDN_REASON_FLAG_PLANNED))
                    log.Error("ExitWindowsEx failed: {0}", Marshal.GetLastWin32Error());
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            log.Trace("Func Reboot OUT.");
        }
    }
}
