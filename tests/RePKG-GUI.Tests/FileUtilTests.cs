/*
 * Tests FileUtil's renames and deletes inside a temporary folder. xUnit builds a new instance for
 * each test, so each test gets its own folder, which Dispose removes with its contents.
 */
using RePKG_GUI.Src.Util;
using System;
using System.IO;
using Xunit;

namespace RePKG_GUI.Tests
{
    public class FileUtilTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Mpkg_AppendsPkgThenRemoveExtension_BringsFileBack()
        {
            string mpkg = Path.Combine(dir, "scene.mpkg");
            File.WriteAllText(mpkg, "pkg");

            // AppendsExtension renames the file on disk, not just the string: scene.mpkg becomes
            // scene.mpkg.pkg and the old name no longer exists.
            string pkg = FileUtil.AppendsExtension(mpkg, ".pkg");
            Assert.Equal(mpkg + ".pkg", pkg);
            Assert.False(File.Exists(mpkg));

            FileUtil.RemoveExtension(pkg);
            Assert.True(File.Exists(mpkg));
            Assert.False(File.Exists(pkg));
        }

        [Fact]
        public void DelFile_OnlyImage_RemovesTexAndKeepsImage()
        {
            File.WriteAllText(Path.Combine(dir, "a.tex"), "");
            File.WriteAllText(Path.Combine(dir, "a.png"), "");

            // delFile is expected to remove only files ending in .tex and to report true.
            Assert.True(FileUtil.delFile(dir, ".tex"));

            Assert.False(File.Exists(Path.Combine(dir, "a.tex")));
            Assert.True(File.Exists(Path.Combine(dir, "a.png")));
        }
    }
}
