/*
 * Lets the current Windows user take over a directory and later hands it back. The grant records
 * the owner SID and the rule it adds. The revoke puts that owner back and removes those same rule
 * objects in one write.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace FixSFCDetails.Privilege
{
    public static class Privileger
    {
        /// <summary>
        /// Makes the current user the owner of dir and adds a full-control rule that inherits to
        /// subfolders and files. It returns the prior owner and the added rules so
        /// RevokeCurrentUserPrivilege can undo both.
        /// </summary>
        public static void GrantCurUserDirPrivilege(string dir, 
            out IdentityReference previousSid,
            out List<FileSystemAccessRule> acceRuleList)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(dir);
            DirectorySecurity accessControl = directoryInfo.GetAccessControl(AccessControlSections.All);
            // The owner is read as a SecurityIdentifier rather than an account name, so the revoke
            // can restore it by SID.
            previousSid = accessControl.GetOwner(typeof(SecurityIdentifier));
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            SecurityIdentifier user = current.User;
            NTAccount curActiveAcc = user.Translate(typeof(NTAccount)) as NTAccount;
            // Ownership is written on its own before any rule is added. An owner can rewrite the
            // DACL, so the second write can succeed even where the existing rules gave this user
            // no such right.
            accessControl.SetOwner(user);
            Directory.SetAccessControl(dir, accessControl);
            
            acceRuleList = new List<FileSystemAccessRule>();

            // ContainerInherit plus ObjectInherit with PropagationFlags.None applies full control
            // to the directory itself and is inherited by every subfolder and file below it.
            FileSystemAccessRule fileSystemAccessRule = new FileSystemAccessRule(
                user,
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None, AccessControlType.Allow);
            acceRuleList.Add(fileSystemAccessRule);

            foreach (FileSystemAccessRule item in acceRuleList)
            {
                accessControl.AddAccessRule(item);
            }

            Directory.SetAccessControl(dir, accessControl);
        }

        public static void RevokeCurrentUserPrivilege(string dir, 
            ref IdentityReference previousSid,
            ref List<FileSystemAccessRule> acceRuleList)
        {
            // Returns without touching the directory when the path is blank or either recorded
            // value is null.
            if ((string.IsNullOrWhiteSpace(dir) || previousSid == null) || acceRuleList == null) return;

            DirectoryInfo directoryInfo = new DirectoryInfo(dir);
            DirectorySecurity accessControl = directoryInfo.GetAccessControl(AccessControlSections.All);
            // Restoring the owner and removing the rules are applied together by the single
            // SetAccessControl call below.
            accessControl.SetOwner(previousSid);
            foreach (var item in acceRuleList)
            {
                accessControl.RemoveAccessRule(item);
            }

            Directory.SetAccessControl(dir, accessControl);
        }
    }
}
