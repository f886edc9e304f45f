/*
 * Data model for config.json, mapped by Newtonsoft attributes to a LocalSaver object with
 * directoryName and a Conversion object with onlyImage, tex, singledir and overwrite flags.
 * ConfigEdit reads and writes it; FrameSetting edits the flags and FrameSave passes them to
 * RePKGCli.
 */
using Newtonsoft.Json;

namespace RePKG_GUI.Src
{
    public class Config
    {
        [JsonProperty("LocalSaver")]
        public LocalSaver LocalSaver { get; set; }
        [JsonProperty("Conversion")]
        public Conversion Conversion { get; set; }

        
    }

    public class LocalSaver
    {
        [JsonProperty("directoryName")]
        public bool DirectoryName { get; set; }
    }

    public  class Conversion
    {
        [JsonProperty("onlyImage")]
        public bool OnlyImage { get; set; }
        [JsonProperty("tex")]
        public bool Tex { get; set; }
        [JsonProperty("singledir")]
        public bool Singledir { get; set; }
        [JsonProperty("overwrite")]
        public bool Overwrite { get; set; }
    }
}
