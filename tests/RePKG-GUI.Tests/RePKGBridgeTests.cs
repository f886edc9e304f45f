/*
 * Runs the extractor through RePKGBridge.CallRePKG against a package written here, then checks
 * what lands on disk or comes out of the error stream. Output arrives on process event handlers,
 * so each test waits on a ManualResetEventSlim that the handler sets, with a 30 second limit.
 * WritePkg writes the same header-then-data layout that the extractor reads back.
 */
using RePKG_GUI.Src;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace RePKG_GUI.Tests
{
    public class RePKGBridgeTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Extract_WritesEveryEntryUnderItsSubfolder()
        {
            var entries = new Dictionary<string, byte[]>
            {
                ["materials/a.tex"] = new byte[] { 1, 2, 3 },
                ["models/b.json"] = Encoding.UTF8.GetBytes("{\"b\":1}"),
            };
            string pkg = Path.Combine(dir, "scene.pkg");
            WritePkg(pkg, entries);
            string output = Path.Combine(dir, "out");

            var done = new ManualResetEventSlim();
            RePKGBridge.CallRePKG(new StringBuilder("extract -o \"" + output + "\" \"" + pkg + "\""), (sender, e) =>
            {
                // The handler fires once per output line; files are checked only after the
                // DONE_VAL line arrives, not on process exit.
                if (e.Data == RePKGCli.DONE_VAL)
                    done.Set();
            });

            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            foreach (var entry in entries)
            {
                Assert.Equal(entry.Value, File.ReadAllBytes(Path.Combine(output, entry.Key)));
            }
        }

        [Fact]
        public void Version_IsWrittenToErrorStream()
        {
            string version = null;
            var received = new ManualResetEventSlim();
            // Null is passed for the standard output handler because the version line comes on the
            // error stream; the text after the first space is kept, so RePKG 1.2.3 gives 1.2.3.
            RePKGBridge.CallRePKG(new StringBuilder(" --version"), null, (sender, e) =>
            {
                if (e.Data != null && e.Data.StartsWith("RePKG "))
                {
                    version = e.Data.Split(' ')[1];
                    received.Set();
                }
            });

            Assert.True(received.Wait(TimeSpan.FromSeconds(30)));
            Assert.False(string.IsNullOrEmpty(version));
        }

        // PKG 格式（小端）：版本标记、条目数、每个条目的路径/偏移/大小，然后是数据
        private static void WritePkg(string path, Dictionary<string, byte[]> entries)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                WriteString(writer, "PKGV0001");
                writer.Write(entries.Count);
                // Offsets count from the end of the header, not from the file start: a.tex gets
                // offset 0 and size 3, and b.json gets offset 3 and size 7. Both loops walk the
                // same unchanged dictionary, so the data order matches these offsets.
                int offset = 0;
                foreach (var entry in entries)
                {
                    WriteString(writer, entry.Key);
                    writer.Write(offset);
                    writer.Write(entry.Value.Length);
                    offset += entry.Value.Length;
                }
                foreach (var entry in entries)
                {
                    writer.Write(entry.Value);
                }
            }
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            // The length prefix is the character count, which equals the byte count only for ASCII
            // paths such as these.
            writer.Write(value.Length);
            writer.Write(Encoding.ASCII.GetBytes(value));
        }
    }
}
