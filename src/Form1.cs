/*
 * Installs a driver, a runtime and an application package in sequence from resources embedded in
 * the executable, showing progress in the form's text box. Form1_Load starts a background thread
 * that runs installDriver, installVcrun and installSoftware in that order. Each step writes its
 * embedded resource to the temp folder and runs a Windows tool through ExecuteCommand.
 * ExecuteCommand sets the shared installFailed flag on a failing exit code, and the thread reads
 * that flag after all three steps to choose its final message. Every message goes through log,
 * which marshals the text to the UI thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace RenroVia
{
    public partial class Form1 : Form
    {
        // Set by ExecuteCommand when an installer step exits with a failure code.
        private bool installFailed;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            this.Icon = iconResource.icon_32;

            // The installers run off the UI thread so the form keeps painting while log updates
            // arrive through Invoke.
            Thread workerThread = new Thread(() =>
            {
                // Marked as background so an unfinished install does not keep the process alive
                // after the form closes.
                Thread.CurrentThread.IsBackground = true;
                installDriver();
                installVcrun();
                installSoftware();
                Thread.Sleep(1000);
                // An unsupported Windows version only skips the driver and does not set this flag,
                // so that case can still end with the completion message.
                if (installFailed)
                {
                    log("\nInstallation failed; see the messages above.");
                    return;
                }
                log("\nInstallation is now complete.");
                log("\nYou can start the application by it's shortcut on the desktop.");
            });

            workerThread.Start();
        }

        /// <summary>
        /// Copies the embedded runtime installer to the temp folder and runs it with "/q"; its exit
        /// code feeds installFailed through ExecuteCommand.
        /// </summary>
        private void installVcrun()
        {
            string tempDir = Path.GetTempPath();
            string tempExe = tempDir + "\\vcredist_x86.exe";

            // delete exe if exists
            File.Delete(tempExe);

            log("Copying Visual C++ Runtime 2010 Installer...\n");

            // copy vcredist_x86.exe from resource
            Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream file = thisExe.GetManifestResourceStream("RenroVia.Resources.vcredist_x86.exe");
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, bytes.Length);
            File.WriteAllBytes(tempExe, bytes);

            log("Installing Visual C++ Runtime 2010...\n");

            // execute installation
            string result = ExecuteCommand(tempExe, "/q",  tempDir);
            log(result.Trim());
            log("--------------------------------\n");

        }

        /// <summary>
        /// Writes the embedded MSI to the temp folder and installs it through msiexec from the
        /// system32 folder under SystemRoot.
        /// </summary>
        private void installSoftware()
        {
            string tempDir = Path.GetTempPath();
            string tempMsi = tempDir + "\\rewire_setup.msi";
            // The Windows folder, e.g. C:\Windows, to which "\system32\..." is appended.
            string sysPath = Environment.GetEnvironmentVariable("SystemRoot");

            // delete msi if exists
            File.Delete(tempMsi);

            log("Copying IxlaLio Software Installer...\n");

            // copy rewire_setup.msi from resource
            Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream file = thisExe.GetManifestResourceStream("RenroVia.Resources.rewire_setup.msi");
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, bytes.Length);
            File.WriteAllBytes(tempMsi, bytes);

            string msiExec = sysPath + "\\system32\\msiexec.exe";

            log("Executing IxlaLio Software Installer...\n");

            // The MSI path is quoted so a temp path with spaces stays one argument; "/quiet /qn"
            // suppress all UI and "/norestart" leaves any needed reboot to the user.
            string result = ExecuteCommand(msiExec, "/i \"" + tempMsi + "\" /quiet /qn /norestart", tempDir);
            log(result.Trim());

        }

        /// <summary>
        /// Clears the previous zip and extraction folder, writes and extracts the embedded driver
        /// zip, then installs the INF that matches the detected Windows version with pnputil.
        /// </summary>
        private void installDriver()
        {
            string tempDir = Path.GetTempPath();
            string tempZipFile = tempDir + "\\driverrs.zip";
            string tempDriverPath = tempDir + "\\driverrsdir";
            string sysPath = Environment.GetEnvironmentVariable("SystemRoot");

            //delete zip if exists
            File.Delete(tempZipFile);

            // delete driver dir if exists
            if (Directory.Exists(tempDriverPath))
            {
                // Recursive delete so files from an earlier run cannot be mixed with the fresh
                // extraction.
                Directory.Delete(tempDriverPath, true);
            }

            log("Copying driver...\n");
            Thread.Sleep(500);

            // copy driver.zip from resource
            Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream file = thisExe.GetManifestResourceStream("RenroVia.Resources.driver.zip");
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, bytes.Length);
            File.WriteAllBytes(tempZipFile, bytes);

            log("Extracting driver...\n");
            Thread.Sleep(500);

            // extract driver in temp dir
            ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
            fastZip.ExtractZip(tempZipFile, tempDriverPath, null);


            log("Checking Windows version: ");
            Thread.Sleep(500);

            // current system
            string winVersion = getOSInfo();

            if (winVersion == "not supported")
            {
                log("\nDriver can only be installed on Windows 7,8,10\n");
                return;
            }

            log("Windows " + winVersion + " detected\n");
            Thread.Sleep(500);

            log("Installing driver for Windows " + winVersion + "\n");
            Thread.Sleep(500);

            log("--------------------------------\n");

            string pnputil = sysPath + "\\system32\\pnputil.exe";

            // The folder name is built from the version string, e.g. Windows 8.1 reports 6.3,
            // getOSInfo returns "8", and the INF is read from driver\win8 under the extraction
            // folder.
            string result = ExecuteCommand(pnputil, "-i -a \"" + tempDriverPath + "\\driver\\win" + winVersion + "\\Ambarella_Evaluation_Board_1.2.3.0.inf\"", tempDriverPath);

            log(result.Trim() + "\n");

            log("--------------------------------\n");
            Thread.Sleep(500);

        }

        /// <summary>
        /// Appends to the whole Text property; from the worker thread Invoke blocks until the UI
        /// thread has applied the text, so messages stay in order.
        /// </summary>
        private void log(String s)
        {

            if (richTextBox1.InvokeRequired)
            {
                richTextBox1.Invoke(new MethodInvoker(delegate {
                    richTextBox1.Text = richTextBox1.Text + s;

                }));

            }
            else
            {
                richTextBox1.Text = richTextBox1.Text + s;

            }


        }

        /// <summary>
        /// Runs a program hidden and waits for it to finish, returning its standard output, a
        /// newline, then standard error.
        /// </summary>
        public string ExecuteCommand(string path, string args, string workingdirectory)
        {

            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(path, args);
            startInfo.CreateNoWindow = true;
            // Shell execution must be off for the output streams to be redirected.
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = workingdirectory;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardOutput = true;

            System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo);

            // Both streams are read while the process runs, stderr in the background, so neither
            // pipe can fill up and block the child.
            System.Threading.Tasks.Task<string> stdErrorTask = process.StandardError.ReadToEndAsync();
            string stdOut = process.StandardOutput.ReadToEnd();
            string stdError = stdErrorTask.Result;
            process.WaitForExit();
            int exitCode = process.ExitCode;

            process.Close();

            // Any exit code but 0, or 3010 (done, restart pending), marks the installation failed.
            if (exitCode != 0 && exitCode != 3010)
            {
                installFailed = true;
                stdError += "\nExited with code " + exitCode + ".";
            }

            return stdOut + "\n" + stdError;

        }

        /// <summary>
        /// Maps the major.minor kernel version to the folder suffix used for the driver, or returns
        /// "not supported", which installDriver checks by exact string.
        /// </summary>
        private string getOSInfo()
        {
            //Get Operating system information.
            OperatingSystem os = Environment.OSVersion;
            //Get version information about the os.
            Version vs = os.Version;

            string vString = vs.Major + "." + vs.Minor;

            if (vString == "6.1") return "7";
            // 6.2 and 6.3 both map to "8", so both versions share the win8 driver folder.
            if (vString == "6.2") return "8";
            if (vString == "6.3") return "8";
            if (vString == "10.0") return "10";

            return "not supported";


        }

    }
}
