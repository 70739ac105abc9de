/*
 * Tests Form1's command runner and its install sequence. The ExecuteCommand tests run /bin/sh
 * directly. The install tests share the Install helper: it fakes the reported OS version, points
 * SystemRoot at a fresh temp folder holding copies of the programs from the test output's
 * Windows\system32 folder, then shows the form and pumps messages until the log reaches a final
 * line. Each test then checks the log text and which files landed in that folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RenroVia;
using Xunit;

namespace RenroVia.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void ExecuteCommandJoinsStdoutAndStderrWithOneNewline()
        {
            string result = new Form1().ExecuteCommand("/bin/sh", "-c \"echo out; echo err >&2\"", "/");

            // Expected is "out\n", one joining newline, then "err\n".
            Assert.Equal("out\n\nerr\n", result);
        }

        [Fact]
        public void ExecuteCommandReadsOutputLargerThanThePipeBuffers()
        {
            // Running on a task with a 30-second wait turns a blocked read into a test failure
            // instead of a hang; each stream writes 200000 characters.
            var run = System.Threading.Tasks.Task.Run(() => new Form1().ExecuteCommand("/bin/sh", "-c \"printf %0200000d 0 >&2; printf %0200000d 0\"", "/"));

            Assert.True(run.Wait(TimeSpan.FromSeconds(30)), "ExecuteCommand hung");
            // 200000 from stderr, 1 joining newline, 200000 from stdout gives 400001.
            Assert.Equal(400001, run.Result.Length);
        }

        [Fact]
        public void InstallsDriverRuntimeAndApplicationOnWindows10()
        {
            string sysRoot = Install(new Version(10, 0), out string log);

            Assert.Contains("Installation is now complete.", log);
            Assert.Contains("Windows 10 detected\n", log);
            Assert.Contains("\\driver\\win10\\Ambarella_Evaluation_Board_1.2.3.0.inf\nDriver package added successfully.", log);
            // The folder starts with no INF directory, so the first added package is numbered
            // oem0; its text shows which inf was chosen.
            Assert.Contains("Windows 10", File.ReadAllText(Path.Combine(sysRoot, "INF", "oem0.inf")));
            Assert.True(File.Exists(Path.Combine(sysRoot, "Installer", "rewire_setup.msi")));
            Assert.True(File.Exists(Path.Combine(sysRoot, "system32", "msvcr100.dll")));
        }

        [Fact]
        public void SkipsDriverOnUnsupportedWindowsAndInstallsTheRest()
        {
            string sysRoot = Install(new Version(5, 1), out string log);

            Assert.Contains("\nDriver can only be installed on Windows 7,8,10\nCopying Visual C++", log);
            Assert.Contains("Installation is now complete.", log);
            // pnputil creates INF when it runs, so its absence shows no driver step ran.
            Assert.False(Directory.Exists(Path.Combine(sysRoot, "INF")));
            Assert.True(File.Exists(Path.Combine(sysRoot, "Installer", "rewire_setup.msi")));
            Assert.True(File.Exists(Path.Combine(sysRoot, "system32", "msvcr100.dll")));
        }

        [Fact]
        public void ReportsFailureWhenTheApplicationInstallerFails()
        {
            // A file where msiexec's Installer folder belongs makes the stand-in msiexec exit with 1.
            Install(new Version(10, 0), out string log, "Installer");

            Assert.Contains("Exited with code 1.\nInstallation failed; see the messages above.", log);
            Assert.DoesNotContain("Installation is now complete.", log);
        }

        // Runs Form1 as Program does, on a fresh copy of the stand-in Windows folder with a file in
        // place of the folder blockedFolder, until its log gives its final word; returns that folder.
        private static string Install(Version osVersion, out string log, string blockedFolder = null)
        {
            // Overwrites Environment's private static os field so Environment.OSVersion reports
            // osVersion; this depends on that field's name in the runtime.
            typeof(Environment).GetField("os", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new OperatingSystem(PlatformID.Unix, osVersion));
            // A new Guid per call keeps each test's folder separate.
            string sysRoot = Path.Combine(Path.GetTempPath(), "Windows-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(sysRoot, "system32"));
            foreach (string stub in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Windows", "system32")))
                File.Copy(stub, Path.Combine(sysRoot, "system32", Path.GetFileName(stub)));
            if (blockedFolder != null)
                File.WriteAllText(Path.Combine(sysRoot, blockedFolder), "");
            // SystemRoot is process-wide, so every call overwrites the previous test's setting.
            Environment.SetEnvironmentVariable("SystemRoot", sysRoot);

            using (Form1 form = new Form1())
            {
                form.Show();
                Control logBox = form.Controls["panel1"].Controls["richTextBox1"];
                Stopwatch clock = Stopwatch.StartNew();
                // Application.DoEvents lets the form's work and log updates proceed; after 60
                // seconds whatever text is present is returned.
                while (!logBox.Text.Contains("\nInstallation ") && clock.Elapsed.TotalSeconds < 60)
                    Application.DoEvents();
                log = logBox.Text;
            }
            return sysRoot;
        }
    }
}
