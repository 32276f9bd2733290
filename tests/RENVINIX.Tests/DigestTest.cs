/*
 * Runs the SM3 tool embedded in the app's resources on a temporary file holding "abc" and checks
 * its console line. The tool's bytes are read by reflection and loaded as an assembly. Console
 * output is captured for the run, then restored, and the file is deleted.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace RENVINIX
{
    public class DigestTest
    {
        [Fact]
        public void Sm3ResourceDigestsAFile()
        {
            Type resources = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "RENVINIX.exe")).GetType("RENVINIX.Properties.Resources");
            // Generated resource properties are internal static, so NonPublic | Static is needed
            // and the target is null.
            byte[] sm3 = (byte[])resources.GetProperty("SM3", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "abc");
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                // The entry point's single string[] parameter must be wrapped in an object[].
                Assembly.Load(sm3).EntryPoint.Invoke(null, new object[] { new[] { file } });
            }
            finally
            {
                // Done in finally so a throwing tool doesn't leave later output going to the
                // StringWriter.
                Console.SetOut(console);
                File.Delete(file);
            }
            Assert.Contains("success:66c7f0f462eeedd9d1f2d46bdc10e4e24167c4875cf2f7a2297da02b8f4ba8e0" + Environment.NewLine, output.ToString());
        }
    }
}
