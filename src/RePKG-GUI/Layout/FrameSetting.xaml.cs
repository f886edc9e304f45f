/*
 * Settings page that copies the stored Config flags into checkboxes, writes each toggled flag back
 * and saves the whole Config to disk at once, so FrameSave picks up the change on its next read.
 * It also asks RePKGCli for the tool's version and shows it.
 */
using RePKG_GUI.Src;
using RePKG_GUI.Src.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MessageBox = System.Windows.Forms.MessageBox;
using CheckBox = System.Windows.Controls.CheckBox;

namespace RePKG_GUI.Layout
{
    public partial class FrameSetting : Page
    {

        private string configPath = "./config.json";
        Config config;
        /// <summary>
        /// Shared instance, so this page and FrameSave read and write the same file.
        /// </summary>
        private ConfigEdit mConfigEdit = ConfigEdit.Instance;

        public FrameSetting()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            config = mConfigEdit.GetConfig();
            // GetConfig can return null; in that case the checkboxes keep the state set in XAML.
            if (config != null)
            {
                ChBoxDirectoryName.IsChecked = config.LocalSaver.DirectoryName;
                ChBoxOnlyImage.IsChecked = config.Conversion.OnlyImage;
                ChBoxTex.IsChecked = config.Conversion.Tex;
                ChBoxSingledir.IsChecked = config.Conversion.Singledir;
                ChBoxOverwrite.IsChecked = config.Conversion.Overwrite;
            }

            /*获取更多程序版本信息*/
            RePKGCli.GetVersion(o =>
            {
                // The success callback receives the version text as an object, cast here to
                // string.
                TxtRePKGVer.Text = (string)o;
            }, o =>
            {
                Console.WriteLine("获取版本错误；" + o);
            });
            Console.WriteLine("DirectoryName;" + config.LocalSaver.DirectoryName);
        }

        private void ChBox_Click(object sender, RoutedEventArgs e)
        {   
            // Dispatches on the checkbox's x:Name, so a renamed checkbox must be renamed here too,
            // or its click will save without changing anything. The (bool) casts assume two-state
            // checkboxes whose IsChecked is not null.
            switch (((CheckBox)sender).Name)
            {
                case "ChBoxDirectoryName": { 
                    config.LocalSaver.DirectoryName = (bool)ChBoxDirectoryName.IsChecked; 
                    break; 
                };
                case "ChBoxOnlyImage": { 
                    config.Conversion.OnlyImage =(bool)ChBoxOnlyImage.IsChecked;
                    break;
                };
                case "ChBoxTex": { 
                    config.Conversion.Tex = (bool)ChBoxTex.IsChecked; 
                    break; 
                };
                case "ChBoxSingledir": {
                    Console.WriteLine("ChBoxSingledir = " + ChBoxSingledir.IsChecked);
                    config.Conversion.Singledir = (bool)ChBoxSingledir.IsChecked;
                    break;
                };
                case "ChBoxOverwrite": {
                    config.Conversion.Overwrite = (bool)ChBoxOverwrite.IsChecked;
                    break;
                };
            }
            // Every click rewrites the whole config file.
            mConfigEdit.Saver(config);
        }

        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the link's target through Tool; marking the event handled stops it from
            // routing further.
            Tool.OpenURILink((sender as Hyperlink).NavigateUri.ToString());
            e.Handled = true;
        }
    }
}
