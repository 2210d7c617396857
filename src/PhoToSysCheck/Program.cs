/*
 * Checks that this machine can run the template tool and prints each step and result to the
 * console. Checks run in order, and the first failure prints a reason and returns: Windows NT
 * platform at version 6.1 or later, a service pack on 6.1, then the Photoshop COM classes. For
 * those it uses PS's factories, which create each class from its ProgID and cast the result with
 * "as". It then requires Photoshop 17.0 or later, requires every factory to run without throwing,
 * and requires every created object to report the same Photoshop version as the first application
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Photoshop;

namespace PhoToSysCheck
{
    class Program
    {
        static void Main(string[] args)
        {
            // Every return below still passes through the finally block, so the console stays open
            // until a key is pressed on both success and failure.
            try
            {
                //
                // Checking OS version for minimum requirements.
                //
                Console.WriteLine("Checking Windows version...");
                var os = Environment.OSVersion;
                Console.WriteLine(string.Format("Version detected: {0}, {1}", os.VersionString, os.Platform));
                if (os.Platform != PlatformID.Win32NT)
                {
                    Console.WriteLine("Bad OS platform.");
                    return;
                }
              
                var requiredVersion = new Version(6, 1);
                // Version(6, 1) is Windows 7. A reported 6.0 compares below it and is rejected,
                // while 6.1 and 10.0 pass.
                if (os.Version.CompareTo(requiredVersion) < 0)
                {
                    Console.WriteLine("Bad OS version.");
                    return;
                }
                Console.WriteLine("Version is ok.");

                //
                // If we have Win 7, also check for it's correct update.
                // See http://support.microsoft.com/kb/305854 for info.
                // 
                if (os.Version.Major == 6 && os.Version.Minor == 1)
                {
                    Console.WriteLine(string.Format("Checking installed updates...{0}", os.ServicePack));
                    // OperatingSystem.ServicePack is an empty string when no service pack is
                    // installed.
                    if (string.IsNullOrEmpty(os.ServicePack))
                    {
                        Console.WriteLine("Bad updates: Win7 must be with SP1");
                        return;
                    }
                    Console.WriteLine("Service pack is ok");
                }

                //
                // Нужно убедиться что Photoshop есть и он работает
                // Check if photoshop exists and working.
                //
                Console.WriteLine("Searching Photoshop");
                Application ps;
                try
                {
                    // An exception here means the ProgID is not registered or activation failed,
                    // so the check ends with a message.
                    ps = PhotoTestTool2.PS.CreateApplication(); 
                }
                catch (Exception e)
                {
                    Console.WriteLine(string.Format("Error. COM-registered Photoshop not found: {0}\n{1}.", e.Message, e.StackTrace));
                    return;
                }

                Console.WriteLine("Photoshop found...");
                Console.WriteLine(string.Format("Photoshop version={0}", (ps != null ? ps.Version : null) ?? "NULL!"));

                // Checking for minimum supported photoshop version
                // http://adobe.com/ru/devnet/photoshop/cs.html
                var psVersion = new Version(ps.Version);
                // Version comparison treats missing parts as lower. A reported "17.0.0" is greater
                // than "17.0" and passes, while "16.1.2" is lower and is rejected.
                var minPsVersion = new Version("17.0");
                if (psVersion.CompareTo(minPsVersion) < 0)
                {
                    Console.WriteLine(string.Format("Unsupported photoshop version: {0}, minimum supported is {1}", psVersion.ToString(), minPsVersion.ToString()));
                    return;
                }

                Console.WriteLine("Photoshop version is ok");

                //
                // Проверка можно ли запустить все компоненты и их версии
                // Now check if all components could be created and
                // they have valid versions and they are all the same.
                //
                Console.WriteLine("Trying to get all instances."); 
                // This calls every public static factory in PS that returns a Photoshop type and
                // reports false on the first one that throws. The objects it creates are
                // discarded.
                if (! PhotoTestTool2.PS.AllInstancesCanBeCreated())
                {
                    Console.WriteLine("Can't instantiate some parts of Photoshop in AllInstancesCanBeCreated");
                    return;
                }
                Console.WriteLine("All instances can be created - ok");

                Console.WriteLine("Checking instances versions consistency...");
                // These are fresh instances, separate from the application object created earlier,
                // so the versions below come from newly activated objects.
                var psApplication = PhotoTestTool2.PS.CreateApplication();
                var psActionList = PhotoTestTool2.PS.CreateActionList();
                var psActionReference = PhotoTestTool2.PS.CreateActionReference();
                var psActionDescriptor = PhotoTestTool2.PS.CreateActionDescriptor();
                var psRGBColor = PhotoTestTool2.PS.CreateRGBColor();
                var psGrayColor = PhotoTestTool2.PS.CreateGrayColor();
                var psBMPSaveOptions = PhotoTestTool2.PS.CreateBMPSaveOptions();
                var psPNGSaveOptions = PhotoTestTool2.PS.CreatePNGSaveOptions();
                var psSolidColor = PhotoTestTool2.PS.CreateSolidColor();
                var psPhotoshopSaveOptions = PhotoTestTool2.PS.CreatePhotoshopSaveOptions();

                Console.WriteLine("All instances created, gathering versions...");
                // Each object exposes its owning Photoshop application. Casting that to
                // _Application gives the version string reported by the application each class is
                // bound to.
                var versions = new List<string>
                {
                    ((_Application)psApplication.Application).Version,
                    ((_Application)psActionList.Application).Version,
                    ((_Application)psActionReference.Application).Version,
                    ((_Application)psActionDescriptor.Application).Version,
                    ((_Application)psRGBColor.Application).Version,
                    ((_Application)psGrayColor.Application).Version,
                    ((_Application)psBMPSaveOptions.Application).Version,
                    ((_Application)psPNGSaveOptions.Application).Version,
                    ((_Application)psSolidColor.Application).Version,
                    ((_Application)psPhotoshopSaveOptions.Application).Version  
                };

                // Distinct is deferred, so Count, ToArray and First each enumerate the list again.
                // If all ten report "17.0.0", Count is 1 and First is "17.0.0".
                var distinctVersions = versions.Distinct();
                if (distinctVersions.Count() != 1)
                {
                    Console.WriteLine("Error. Inconsistent versions:");
                    Console.WriteLine(string.Join("\n", distinctVersions.ToArray())); 
                    return;
                }

                Console.WriteLine(string.Format("Checking instances versions - ok. Found version - {0}", distinctVersions.First()));

                // Strings are compared by value, so the components must match the first
                // application's version text exactly, not just numerically.
                if (distinctVersions.First() != ps.Version)
                {
                    Console.WriteLine("Inconsistent version between app and components");
                    return;
                }

                Console.WriteLine("------------------------------------------------------");
                Console.WriteLine("ALL OK. You can use Template Creator. Download it from:\nhttp://downloads.example/download/setup-PhotoTestTool2v4.exe");
                return;
            }
            catch (Exception e)
            {
                // Any failure that earlier steps do not catch themselves, such as a version string
                // that cannot be parsed, ends up here.
                Console.WriteLine(string.Format("Error during checks: {0}\n{1}", e.Message, e.StackTrace));
                return;
            }
            finally
            {
                Console.WriteLine("Press any key to continue");
                // ReadKey blocks until a key is pressed, which keeps the output visible when the
                // tool is launched in its own console window.
                Console.ReadKey();
            }
        }
    }
}
