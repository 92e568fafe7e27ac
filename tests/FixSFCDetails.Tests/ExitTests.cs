/*
 * Checks that File > Exit ends the whole process. The test runs this test assembly under mono as a
 * separate program. Its Main opens the window and clicks Exit, and if that click ever returned it
 * would print a marker and return 1. The test waits up to 60 seconds and requires exit code 0 with
 * no marker in the output.
 */
using System.Diagnostics;
using Xunit;

namespace FixSFCDetails.Tests
{
    public class ExitTests : UiTest
    {
        /// <summary>
        /// Run by the test below in a process of its own: starts the window and picks File > Exit.
        /// </summary>
        public static int Main()
        {
            MainForm form = Ui.StartMain();
            Ui.Click(form, "exitToolStripMenuItem");
            System.Console.WriteLine("still running");
            return 1;
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "FixSFCDetails.Tests.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process proc = Process.Start(psi))
            {
                // The output is read before waiting, so a full pipe cannot stall the child
                // process.
                string output = proc.StandardOutput.ReadToEnd();
                Assert.True(proc.WaitForExit(60000));
                Assert.Equal(0, proc.ExitCode);
                Assert.DoesNotContain("still running", output);
            }
        }
    }
}
