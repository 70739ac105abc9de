// Stand-in for Windows programs that the installer runs, which are not on this machine. It acts by
// the name it runs under, on the Windows folder that the SystemRoot variable names:
//   pnputil -i -a <inf>          adds the driver package to INF\ as the next oem<N>.inf;
//   msiexec /i <package> ...     copies the package into Installer\;
//   vcredist_x86 /q              records the VC++ 2010 runtime as system32\msvcr100.dll.
using System;
using System.IO;

namespace RenroVia.Stubs
{
    static class WindowsStub
    {
        static int Main(string[] args)
        {
            string sysRoot = Environment.GetEnvironmentVariable("SystemRoot");
            string name = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]).ToLowerInvariant();

            if (name == "pnputil")
            {
                string inf = args[args.Length - 1];
                if (!File.Exists(inf))
                {
                    Console.WriteLine("Adding the driver package failed : " + inf + " was not found.");
                    return 2;
                }
                string infDir = Directory.CreateDirectory(Path.Combine(sysRoot, "INF")).FullName;
                int n = 0;
                while (File.Exists(Path.Combine(infDir, "oem" + n + ".inf"))) n++;
                File.Copy(inf, Path.Combine(infDir, "oem" + n + ".inf"));
                Console.WriteLine("Processing inf :            " + inf);
                Console.WriteLine("Driver package added successfully.");
                Console.WriteLine("Published name :            oem" + n + ".inf");
                return 0;
            }

            if (name == "msiexec")
            {
                string package = args[1];
                if (!File.Exists(package))
                {
                    Console.Error.WriteLine("This installation package could not be opened: " + package);
                    return 1619;
                }
                string installerDir = Directory.CreateDirectory(Path.Combine(sysRoot, "Installer")).FullName;
                File.Copy(package, Path.Combine(installerDir, Path.GetFileName(package)), true);
                return 0;
            }

            File.Create(Path.Combine(sysRoot, "system32", "msvcr100.dll")).Close();
            return 0;
        }
    }
}
