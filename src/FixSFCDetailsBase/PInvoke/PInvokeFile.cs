using System.Runtime.InteropServices;

namespace FixSFCDetailsBase.PInvoke
{
    public static class PInvokeFile
    {
        /// <summary>
        /// With DelayUntilReboot the move is queued for the next reboot; a null target queues a
        /// delete.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "MoveFileExW", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);
    }
}
