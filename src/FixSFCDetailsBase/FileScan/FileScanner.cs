/*
 * Lists every file below startDir depth-first, with a stack of folders still to read, and yields
 * each path as the caller enumerates. Nothing is read until enumeration starts, and a bad startDir
 * is only logged then, giving an empty sequence. A folder's own files all come out before any of
 * its subfolders is opened.
 */
using System.Collections.Generic;
using System.IO;
using NLog;

namespace FixSFCDetailsBase.FileScan
{
    /// <summary>
    /// Lists every file below a folder, lazily. A folder that can't be read is skipped, and links
    /// and junctions are not followed, so a scan of a whole drive ends.
    /// </summary>
    public class FileScanner
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly string startDir;

        public FileScanner(string startDir)
        {
            this.startDir = startDir;
        }

        public IEnumerable<string> ScanFiles()
        {
            Stack<string> dirs = new Stack<string>();
            dirs.Push(startDir);
            while (dirs.Count > 0)
            {
                // Subfolders are pushed in listing order, so they are popped and read in reverse
                // order.
                string dir = dirs.Pop();
                string[] files;
                string[] subDirs;
                // Both listings are taken before anything is yielded, so a folder that fails part
                // way yields none of its files.
                try
                {
                    files = Directory.GetFiles(dir);
                    subDirs = Directory.GetDirectories(dir);
                }
                catch (System.Exception e)
                {
                    log.Debug("Skip {0}: {1}", dir, e.Message);
                    continue;
                }
                foreach (string file in files)
                {
                    yield return file;
                }
                foreach (string subDir in subDirs)
                {
                    try
                    {
                        // A subfolder whose attributes can't be read is skipped, just like a link
                        // or junction.
                        if ((File.GetAttributes(subDir) & FileAttributes.ReparsePoint) == 0)
                            dirs.Push(subDir);
                    }
                    catch (System.Exception e)
                    {
                        log.Debug("Skip {0}: {1}", subDir, e.Message);
                    }
                }
            }
        }
    }
}
