/*
 * xUnit tests for ConfigEdit loading and saving through ./config.json in the working directory.
 * The first test checks the defaults when the file is absent and when it is empty. The second
 * flips each flag, saves with Saver, and expects GetConfig to read the same values back. Both
 * tests delete the file at the end, so they leave no config behind for later runs.
 */
using RePKG_GUI.Src;
using System.IO;
using Xunit;

namespace RePKG_GUI.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void GetConfig_WithoutOrWithEmptyConfigFile_GivesDefaults()
        {
            // Deleting first makes GetConfig start with no file, and File.Delete does not throw
            // when the file is already missing.
            File.Delete("./config.json");
            Config config = ConfigEdit.Instance.GetConfig();

            File.WriteAllText("./config.json", "");
            Config empty = ConfigEdit.Instance.GetConfig();
            File.Delete("./config.json");

            Assert.NotNull(empty);
            Assert.True(empty.LocalSaver.DirectoryName);
            Assert.True(config.LocalSaver.DirectoryName);
            Assert.False(config.Conversion.OnlyImage);
            Assert.False(config.Conversion.Tex);
            Assert.False(config.Conversion.Singledir);
            Assert.False(config.Conversion.Overwrite);
        }

        [Fact]
        public void Saver_ThenGetConfig_ReadsBackEveryFlag()
        {
            Config config = ConfigEdit.Instance.GetConfig();
            // Each flag is inverted from what was loaded, so the round trip shows a change
            // whatever the starting values were.
            config.LocalSaver.DirectoryName = !config.LocalSaver.DirectoryName;
            config.Conversion.OnlyImage = !config.Conversion.OnlyImage;
            config.Conversion.Tex = !config.Conversion.Tex;
            config.Conversion.Singledir = !config.Conversion.Singledir;
            config.Conversion.Overwrite = !config.Conversion.Overwrite;

            ConfigEdit.Instance.Saver(config);
            Config read = ConfigEdit.Instance.GetConfig();
            File.Delete("./config.json");

            Assert.Equal(config.LocalSaver.DirectoryName, read.LocalSaver.DirectoryName);
            Assert.Equal(config.Conversion.OnlyImage, read.Conversion.OnlyImage);
            Assert.Equal(config.Conversion.Tex, read.Conversion.Tex);
            Assert.Equal(config.Conversion.Singledir, read.Conversion.Singledir);
            Assert.Equal(config.Conversion.Overwrite, read.Conversion.Overwrite);
        }
    }
}
