/*
 * Runs the program's entry point in-process against a temp file holding "abc", then checks the XML
 * it writes or the text it prints. Each test gets its own temp folder as the working folder. Run
 * passes command-line arguments to Main, and Entry reads one digest element back from the output
 * file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Xunit;

namespace FileHashConcol.Tests
{
    // One class, so the tests that swap Console output and the working folder never run at once.
    public class ProgramTests
    {
        // The published SHA-512 test vector for "abc".
        const string Sha512OfAbc = "DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts in a fresh, empty temp
        /// folder.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory().FullName;
        readonly string input;
        readonly string output;

        public ProgramTests()
        {
            // With this as the working folder, any file Main writes under a relative name lands
            // here, where the GetFiles checks can see it.
            Directory.SetCurrentDirectory(dir);
            input = Path.Combine(dir, "in.txt");
            output = Path.Combine(dir, "out.xml");
            File.WriteAllText(input, "abc");
        }

        // Main is private: it is called as the runtime calls it, and what it prints is returned.
        static string Run(params string[] args)
        {
            var printed = new StringWriter();
            var console = Console.Out;
            // Console is process-wide, so the original writer is restored in finally even when
            // Main throws.
            Console.SetOut(printed);
            try
            {
                // The args array is wrapped in an object array so it arrives as Main's single
                // string[] parameter.
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!
                    .Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        string Entry(string element)
        {
            var xml = new XmlDocument();
            xml.Load(output);
            // The recorded name must equal the full input path before any digest is trusted.
            Assert.Equal(input, xml.SelectSingleNode("/FCIV/FILE_ENTRY/name")!.InnerText);
            return xml.SelectSingleNode("/FCIV/FILE_ENTRY/" + element)!.InnerText;
        }

        [Theory]
        [InlineData("-md5", "MD5", "900150983CD24FB0D6963F7D28E17F72")]
        [InlineData("-sha1", "SHA1", "A9993E364706816ABA3E25717850C26C9CD0D89D")]
        [InlineData("-sha256", "SHA256", "BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD")]
        [InlineData("-sha512", "SHA512", Sha512OfAbc)]
        public void SwitchWritesItsDigest(string hashSwitch, string element, string digest)
        {
            Assert.Empty(Run(input, hashSwitch, "-xml", output));
            Assert.Equal(digest, Entry(element));
        }

        [Fact]
        public void UnknownSwitchGivesSha512()
        {
            Run(input, "-crc32", "-xml", output);
            Assert.Equal(Sha512OfAbc, Entry("SHA512"));
        }

        [Fact]
        public void NoArgumentsDoNothing()
        {
            Assert.Empty(Run());
            // Only in.txt remaining means the run created no file.
            Assert.Equal(new[] { input }, Directory.GetFiles(dir));
        }

        [Fact]
        public void ErrorsArePrintedAndNothingIsSaved()
        {
            Assert.NotEmpty(Run(Path.Combine(dir, "missing.txt"), "-sha1", "-xml", output));
            Assert.False(File.Exists(output));

            // "-xml" with no path after it must still print something and leave only in.txt
            // behind.
            Assert.NotEmpty(Run(input, "-sha1", "-xml"));
            Assert.Equal(new[] { input }, Directory.GetFiles(dir));
        }
    }
}
