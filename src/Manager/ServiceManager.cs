/*
 * Installs, starts, queries and removes the helper service by running sc.exe. Each public method
 * builds an sc argument string from SettingManager's service name and file path and passes it to
 * RunSc. RunSc runs sc.exe without a window, captures its standard output, logs the arguments,
 * exit code and output, and returns the text. Exit codes are only logged and never acted on. If
 * sc.exe cannot be started, RunSc logs the exception and returns an empty string.
 */
using System;
using System.Diagnostics;
using FixSFCDetailsBase.Manager;
using NLog;

namespace FixSFCDetails.Manager
{
    /// <summary>
    /// Installs, starts and removes the helper service through Windows' service control tool,
    /// sc.exe. The service's executable is expected in the program's folder.
    /// </summary>
    public class ServiceManager
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public bool IsRunning()
        {
            log.Trace("Func IsRunning IN.");
            // A plain text search on the query output; an empty string from RunSc means sc.exe
            // could not run, and that reads as not running.
            bool running = RunSc("query " + SettingManager.FixSvcName).Contains("RUNNING");
            log.Trace("Func IsRunning OUT.");
            return running;
        }

        public void UninstallService()
        {
            log.Trace("Func UninstallService IN.");
            // Stop comes before delete, and its result is not checked, so delete runs even when
            // the service was already stopped.
            RunSc("stop " + SettingManager.FixSvcName);
            RunSc("delete " + SettingManager.FixSvcName);
            log.Trace("Func UninstallService OUT.");
        }

        public void InstallAndStart()
        {
            log.Trace("Func InstallAndStart IN.");
            // sc.exe needs a space after "binPath=" and "start=", and the quotes keep a path with
            // spaces as one value.
            RunSc("create " + SettingManager.FixSvcName + " binPath= \"" + SettingManager.FixSvcFile + "\" start= auto");
            RunSc("start " + SettingManager.FixSvcName);
            log.Trace("Func InstallAndStart OUT.");
        }

        /// <summary>
        /// Runs sc.exe and returns what it printed, or string.Empty when it could not run.
        /// </summary>
        private string RunSc(string arguments)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo("sc.exe", arguments);
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true;
                using (Process proc = Process.Start(psi))
                {
                    // Output is read to the end before WaitForExit, because waiting first could
                    // stall if sc.exe fills the redirected pipe.
                    string output = proc.StandardOutput.ReadToEnd();
                    proc.WaitForExit();
                    log.Info("sc {0}: {1} {2}", arguments, proc.ExitCode, output.Trim());
                    return output;
                }
            }
            catch (Exception e)
            {
                log.Error(e, e.Message);
            }
            return string.Empty;
        }
    }
}
