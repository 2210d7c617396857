/*
 * Runs the checker's entry point in-process with its console output captured and, when given, a
 * substitute OS placed where Environment.OSVersion reads it, then asserts which messages appear
 * and in what order. RunChecker, Windows and AssertInOrder are helpers shared by both tests, and
 * each Theory row pairs a Windows version and service pack with the steps expected and the
 * messages that must not appear.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace PhoToSysCheck.Tests
{
    // Every test that touches Console or Environment stays in this class, so none runs in parallel.
    public class ProgramTests
    {
        // Mono keeps Environment.OSVersion in this private static field.
        private static readonly FieldInfo OsField =
            typeof(Environment).GetField("os", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Saves the OS field and Console.Out, swaps in the substitutes, runs Main with an empty
        /// argument array and restores both in finally, so a throwing entry point cannot leave the
        /// fake OS or the writer in place for later tests; a null os keeps the machine's own value.
        /// </summary>
        private static string RunChecker(OperatingSystem os = null)
        {
            var savedOs = OsField.GetValue(null);
            var savedOut = Console.Out;
            var output = new StringWriter();
            try
            {
                if (os != null)
                {
                    OsField.SetValue(null, os);
                }
                Console.SetOut(output);
                typeof(PhotoTestTool2.PS).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(savedOut);
                OsField.SetValue(null, savedOs);
            }
            return output.ToString();
        }

        private static OperatingSystem Windows(Version version, string servicePack)
        {
            // Non-public binding lets Activator reach the constructor whether or not it is public,
            // and the platform is always Win32NT.
            return (OperatingSystem)Activator.CreateInstance(typeof(OperatingSystem),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                new object[] { PlatformID.Win32NT, version, servicePack }, null);
        }

        private static void AssertInOrder(string output, params string[] parts)
        {
            var at = 0;
            foreach (var part in parts)
            {
                var found = output.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "Missing, or out of order: \"" + part + "\" in:\n" + output);
                // The next search starts after this match, so for parts "A","B" the output "BA"
                // fails, because B is sought only past A.
                at = found + part.Length;
            }
        }

        [Fact]
        public void ThisMachineEndsAtBadPlatformAndWaitsForKey()
        {
            var output = RunChecker();

            AssertInOrder(output, "Checking Windows version...", "Version detected: ", "Bad OS platform.", "Press any key to continue");
            Assert.DoesNotContain("Searching Photoshop", output);
        }

        // Full four-part versions, as Windows reports them; the last step listed is where the run ends.
        [Theory]
        [InlineData("6.0.6002.0", "", "Bad OS version.", "Version is ok.|Searching Photoshop")]
        [InlineData("6.1.7600.0", "", "Version is ok.|Checking installed updates...|Bad updates: Win7 must be with SP1", "Searching Photoshop")]
        [InlineData("6.1.7601.0", "Service Pack 1", "Service pack is ok|Searching Photoshop|Error. COM-registered Photoshop not found", "Photoshop found...")]
        [InlineData("10.0.19045.0", "", "Version is ok.|Searching Photoshop|Error. COM-registered Photoshop not found", "Checking installed updates|Photoshop found...")]
        public void WindowsRules(string version, string servicePack, string expected, string absent)
        {
            var output = RunChecker(Windows(new Version(version), servicePack));

            var steps = expected.Split('|');
            AssertInOrder(output, steps);
            // The key prompt must still come after the final expected step, so the run reaches it
            // once the last step has been printed.
            AssertInOrder(output, steps[steps.Length - 1], "Press any key to continue");
            foreach (var part in absent.Split('|'))
            {
                Assert.DoesNotContain(part, output);
            }
        }
    }
}
