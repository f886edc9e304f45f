/*
 * Single access point for loading and saving config.json. Instance is created lazily. GetConfig
 * builds a new Config from disk on every call with no caching, and Saver overwrites the file with
 * indented JSON. The relative path resolves against the process's current directory, which need
 * not be the executable's folder.
 */
using Newtonsoft.Json;
using RePKG_GUI.Src.Util;
using System;
using System.IO;

namespace RePKG_GUI.Src
{
    public sealed class ConfigEdit
    {
        private static ConfigEdit instance = null;
        private static readonly object padlock = new object();
        private string configPath = "./config.json";

        /// <summary>
        /// Double-checked locking: the lock is taken only while instance is still null, and the
        /// second check stops two threads that both passed the first from creating two instances.
        /// </summary>
        public static ConfigEdit Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new ConfigEdit();
                        }
                    }
                }
                return instance;
            }
        }

         public Config GetConfig()
        {
            // A missing or zero-byte file yields defaults: DirectoryName true and every Conversion
            // flag false. Nothing is written until Saver runs.
            if (!File.Exists(configPath) || new FileInfo(configPath).Length == 0)
            {
                Config defaultConfig = new Config();
                defaultConfig.LocalSaver = new LocalSaver();
                defaultConfig.LocalSaver.DirectoryName = true;
                defaultConfig.Conversion = new Conversion();
                return defaultConfig;
            }

            var json = File.ReadAllText(configPath);
            Console.WriteLine("程序配置Json；"+json);
            // Covers a file with nonzero length that still reads as empty text; callers then get
            // null.
            if (json.Equals(""))
            {
                return null;
            }
            // A section missing from the JSON is left null instead of receiving the defaults
            // above.
            Config config = JsonConvert.DeserializeObject<Config>(json);
            return config;
        }


        /// <summary>
        /// A null Config is ignored.
        /// </summary>
        public void Saver(Config mConfig)
        {
            if (mConfig != null)
            { 
                JsonSerializer jsonSerializer = new JsonSerializer();
                // CreateText truncates an existing file; disposing the writer flushes and closes
                // it.
                using(StreamWriter file = File.CreateText(configPath))
                {

                    JsonTextWriter writer = new JsonTextWriter(file);
                    writer.Formatting = Formatting.Indented;
                    jsonSerializer.Serialize(writer, mConfig);
                    Console.WriteLine("Saver; Singledir = " + mConfig.Conversion.Singledir);
                }
            }



        }

    }
}
