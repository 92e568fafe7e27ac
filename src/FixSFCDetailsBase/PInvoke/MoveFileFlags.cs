/*
 * Bit values for MoveFileEx. As [Flags] they combine with |: ReplaceExisting | WriteThrough is
 * 0x9.
 */
using System;

namespace FixSFCDetailsBase.PInvoke
{
    /// <summary>
    /// The flags of kernel32's MoveFileEx.
    /// </summary>
    [Flags]
    public enum MoveFileFlags : uint
    {
        ReplaceExisting = 0x00000001,
        CopyAllowed = 0x00000002,
        DelayUntilReboot = 0x00000004,
        WriteThrough = 0x00000008,
        CreateHardlink = 0x00000010,
        FailIfNotTrackable = 0x00000020
    }
}
