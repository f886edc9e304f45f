/*
 * Lists Wallpaper Engine scene wallpapers as clickable thumbnails, then extracts or imports the
 * selected one through RePKGCli. The constructor runs InitData on a worker thread to collect
 * folder paths into mWalList. It then switches to the UI thread, which either shows an error text
 * or lets InitUI add up to 12 thumbnails; scrolling to the bottom adds three more at a time. Each
 * thumbnail's Tag holds its list index, which ItemClick copies into mCurrentItem for the action
 * buttons to use. The extract and import handlers start a RePKGCli call and then block on a modal
 * WaitDialog, which that call's success or error callback closes.
 */
using Newtonsoft.Json.Linq;
using RePKG_GUI.Components.Dialog;
using RePKG_GUI.Src;
using RePKG_GUI.Src.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace RePKG_GUI.Layout
{
    /// <summary>
    ///     FrameSave.xaml 的交互逻辑
    /// </summary>
    public partial class FrameSave : Page
    {
        /// <summary>
        /// Default output folder, joined to the desktop path in InitUI; Browse can replace the
        /// whole path.
        /// </summary>
        private readonly string DirName = "RePKG-UI提取壁纸";

        /// <summary>
        /// Metadata file each wallpaper folder must contain. Its preview key names the thumbnail
        /// image relative to the folder, and its title key fills the heading and names imported
        /// projects.
        /// </summary>
        private readonly string PROJECT_JSON_NAME = "project.json";

        /// <summary>
        /// Wallpaper folder paths; thumbnail Tags, mImageIndex and mCurrentItem are all indexes
        /// into this list.
        /// </summary>
        private List<string> mWalList;

        /// <summary>
        /// Index of the last folder turned into a thumbnail, so lazy loading resumes at the next
        /// one. InitUI updates it only for folders that had a project.json.
        /// </summary>
        private int mImageIndex;
        /// <summary>
        /// Selected folder index; it starts at 0 and is read by the extract, import and open-folder
        /// buttons.
        /// </summary>
        private int mCurrentItem;

        /// <summary>
        /// Becomes true once the end marker is added, so later scroll events add nothing more.
        /// </summary>
        private bool endBottom;

        public FrameSave()
        {
            InitializeComponent();
            // Folder scanning runs off the UI thread so the page can appear first; for that reason
            // InitData must not touch controls directly.
            new Thread(InitData).Start();
        }

        /// <summary>
        /// Logs the detected install paths, then queues the UI work on the dispatcher, because WPF
        /// controls may only be changed on the thread that created them.
        /// </summary>
        private void InitData()
        {
            mWalList = WallEngineUtil.GetSceneWallpaper();
            Console.WriteLine("Steam是否安装" + SteamUtil.IsSteamInstall());
            Console.WriteLine("Steam安装位置" + SteamUtil.GetSteamInstallPath());
            Console.WriteLine("WallpaperEngine 是否安装；" + WallEngineUtil.IsInstall());
            Console.WriteLine("场景壁纸数量；" + mWalList.Count);
            Console.WriteLine("WallpaperEngine 安装位置；" + WallEngineUtil.GetInstallPath());
            Console.WriteLine("WallpaperEngine 创意工坊路径；" + WallEngineUtil.GetWorkshopPath());
            Console.WriteLine("WallpaperEngine 壁纸编辑器工程目录；" + WallEngineUtil.GetEditPath());

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The missing-install case is checked before the empty list, and each case
                // returns, so only one error text is shown.
                if (!WallEngineUtil.IsInstall())
                {
                    TxtErrorInfo.Text = "您未安装Wallpaper Engine";
                    TxtErrorInfo.Visibility = Visibility.Visible;
                    return;
                }

                if (mWalList.Count == 0)
                {
                    TxtErrorInfo.Text = "未发现场景壁纸";
                    TxtErrorInfo.Visibility = Visibility.Visible;
                    return;
                }

                TxtErrorInfo.Visibility = Visibility.Collapsed;
               
                InitUI();
            }));
        }

        /// <summary>
        /// Adds thumbnails for list indexes 0 to 11 only. With 20 folders the loop breaks at i =
        /// 12, and mImageIndex ends at 11 if every folder had a project.json. Folders without one
        /// are skipped and get no thumbnail.
        /// </summary>
        private void InitUI()
        {

            for (var i = 0; i < mWalList.Count; i++)
            {
                if (i == 12) // 加载12个
                    break;
                var file = mWalList[i] + "\\" + PROJECT_JSON_NAME;
                if (!File.Exists(file))
                    continue;

                var ib = new Image();
                ib.Style = (Style)FindResource("imagePreview");
                // The list index, not the position in WrapPreviewList, goes into Tag, so skipped
                // folders don't shift which folder a click opens.
                mImageIndex = i;
                ib.Tag = mImageIndex;
                var json = JObject.Parse(File.ReadAllText(file));
                // The preview value is a file name relative to the folder, so it is joined to the
                // folder path to build the absolute URI that BitmapImage needs.
                var imgSrc = mWalList[i] + "\\" + json["preview"];
                // 数据绑定;
                ib.Source = new BitmapImage(new Uri(imgSrc));
                ib.MouseLeftButtonDown += ItemClick;
                WrapPreviewList.Children.Add(ib);

                // The first folder is selected automatically and the action controls are revealed;
                // if folder 0 lacks project.json, this block is skipped.
                if (i == 0)
                {
                    ItemClick(ib, null);
                    SaveBtnExtract.Visibility = Visibility.Visible;
                    ImportWallEdit.Visibility = Visibility.Visible;
                    SaveBtnOpenInPath.Visibility = Visibility.Visible;
                    StackPanelSaverTo.Visibility = Visibility.Visible;
                }
            }

           
            // The save path is set after the loop, whether or not any thumbnail was added.
            var desktopDir= Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            TxbSavePath.Text = desktopDir + "\\" + DirName;
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Tool.OpenAdmiration();
        }

        // 点击某一项
        private void ItemClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // sender must be a thumbnail Image whose Tag is an int. InitUI calls this with a null
            // event argument, which works because e is unused.
            var ib = (Image)sender;
            mCurrentItem = (int)ib.Tag;
            var dir = mWalList[(int)ib.Tag] + "\\";
            // project.json is re-read on every click rather than cached.
            var json = JObject.Parse(File.ReadAllText(dir + PROJECT_JSON_NAME));

            PreviewBox.Source = new BitmapImage(new Uri(dir + json["preview"]));

            WaperTitle.Text = json["title"].ToString();
        }

        // 动态加载更多
        private void ScrollPreviewList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Loads more thumbnails only when the list is scrolled to its very bottom.
            var height = ScrollPreviewList.ScrollableHeight; // 可滚动的高度
            var vOffset = e.VerticalOffset; // 垂直偏移量
            Console.WriteLine("height:" + height);
            Console.WriteLine("vOffset:" + vOffset);
            Console.WriteLine("mImageIndex = " + mImageIndex);
            // The vOffset != 0 test stops a list too short to scroll (ScrollableHeight 0, offset
            // 0) from triggering a load on its first layout.
            if ((vOffset != 0) && (vOffset == height))
                if (!endBottom)
                {
                    Console.WriteLine("加载更多");
                    if (mImageIndex > mWalList.Count)
                        return;
                    // Adds up to three more thumbnails, starting after mImageIndex. Example: with
                    // 13 folders and mImageIndex 11, the first pass adds index 12. The second pass
                    // reaches 13 >= Count, adds the end marker, sets endBottom and returns.
                    for (var i = 0; i < 3; i++)
                    {
                        mImageIndex++;
                        if (mImageIndex >= mWalList.Count)
                        {
                            var tb = new TextBlock();
                            tb.FontSize = 22;
                            tb.TextAlignment = TextAlignment.Center;
                            tb.Text = "已经到底了";
                            WrapPreviewList.Children.Add(tb);
                            endBottom = true;
                            return; //加载完了;
                        }
                        Console.WriteLine("For;mImageIndex = " + i);
                        var ib = new Image();
                        ib.Style = (Style)FindResource("imagePreview");
                        ib.Tag = mImageIndex;

                        var json = JObject.Parse(File.ReadAllText(mWalList[mImageIndex] + "\\" + PROJECT_JSON_NAME));
                        var imgSrc = mWalList[mImageIndex] + "\\" + json["preview"];
                        // 数据绑定;
                        ib.Source = new BitmapImage(new Uri(imgSrc));
                        ib.MouseLeftButtonDown += ItemClick;
                        WrapPreviewList.Children.Add(ib);
                    }
                }
        }

        private void SaveBrowse_Click(object sender, RoutedEventArgs e)
        {
            // WinForms folder picker; cancelling keeps the current path.
            var fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = "选择文件夹";
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK) TxbSavePath.Text = fbd.SelectedPath;
        }

        private void SaveOpen_Click(object sender, RoutedEventArgs e)
        {
            // Creates the folder first so that opening it has a target.
            if (!Directory.Exists(TxbSavePath.Text))
                Directory.CreateDirectory(TxbSavePath.Text);
            Tool.OpenURILink(TxbSavePath.Text);
        }

        /// <summary>
        /// Extracts the selected folder's scene.pkg into the save path using the current settings.
        /// </summary>
        private void SaveBtnExtract_Click(object sender, RoutedEventArgs e)
        {
            if (!Directory.Exists(TxbSavePath.Text))
                Directory.CreateDirectory(TxbSavePath.Text);
            var dialog = new WaitDialog();

            // Settings are re-read from disk on each click, so changes made on the settings page
            // apply without a restart.
            var config = ConfigEdit.Instance.GetConfig();
            Console.WriteLine("Singledir"+ config.Conversion.Singledir);
            // The sixth argument is false here and true in SaveAllExtract, whose input is the
            // whole workshop directory instead of one package.
            RePKGCli.ExtractPKGOnlyTex(mWalList[mCurrentItem] + "\\scene.pkg", TxbSavePath.Text,
                config.LocalSaver.DirectoryName,
                config.Conversion.Tex,config.Conversion.Singledir,false, config.Conversion.Overwrite, o =>
                {
                    dialog.Close();
                    if (config.Conversion.OnlyImage)
                    { //  删除非图片格式=》简易模式
                        // With the only-image option, .tex files are deleted from the top level of
                        // the save path only; subfolders are not searched.
                        FileUtil.delFile(TxbSavePath.Text, ".tex");
                    }
                    MessageBoxUtil.ShowFinish();
                }, o =>
                {
                    dialog.Close();
                    MessageBoxUtil.ShowError(o as string);
                });
            // ShowDialog blocks this handler until a callback closes the dialog.
            dialog.ShowDialog();
        }

        private void ImportWallEdit_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new WaitDialog();
            // The wallpaper title becomes the folder name of the new editor project.
            var title = JObject.Parse(File.ReadAllText(mWalList[mCurrentItem] + "\\" + PROJECT_JSON_NAME))["title"].ToString();
            var editPath = WallEngineUtil.GetEditPath();
            var saverProject = editPath + "\\" + title;
            // A title containing separators or .. segments could resolve outside the editor
            // directory, so such titles are refused before anything runs. Example: edit path C:\E
            // and title ..\x resolve to C:\x, which fails the check.
            if (!IsInsideDirectory(editPath, saverProject))
            {
                MessageBoxUtil.ShowError("无效的壁纸标题：" + title);
                return;
            }

            RePKGCli.CreateWallpaperProject(mWalList[mCurrentItem] + "\\scene.pkg", saverProject, o =>
            {
                dialog.Close();
                MessageBoxUtil.ShowFinish();
            }, o =>
            {
                dialog.Close();
                MessageBoxUtil.ShowError(o as string);
            });
            dialog.ShowDialog();
        }

        /// <summary>
        /// Resolves both paths and tests for a prefix match. A separator is appended to the base so
        /// that C:\E2 is not counted as inside C:\E, and case is ignored. Paths that GetFullPath
        /// rejects count as outside.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            try
            {
                // An empty or null base falls back to the current directory.
                var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void SaveBtnOpenInPath_Click(object sender, RoutedEventArgs e)
        {
            // Opens the selected wallpaper's own folder, not the save path.
            Tool.OpenURILink(mWalList[mCurrentItem]);
        }

        private void SaveAllExtract_Click(object sender, RoutedEventArgs e)
        {
            if (!Directory.Exists(TxbSavePath.Text))
                Directory.CreateDirectory(TxbSavePath.Text);//文件夹不存在则创建
            var dialog = new WaitDialog();//不确定进度框

            var config = ConfigEdit.Instance.GetConfig();
            Console.WriteLine("Singledir" + config.Conversion.Singledir);
            // Passes the workshop root instead of a scene.pkg so that every wallpaper there is
            // extracted in one run; the callbacks match the single extract.
            RePKGCli.ExtractPKGOnlyTex(WallEngineUtil.GetWorkshopPath(), TxbSavePath.Text, config.LocalSaver.DirectoryName,
                config.Conversion.Tex, config.Conversion.Singledir, true, config.Conversion.Overwrite, o =>
                {
                    dialog.Close();
                    if (config.Conversion.OnlyImage)
                    { //  删除非图片格式=》简易模式
                        FileUtil.delFile(TxbSavePath.Text, ".tex");
                    }
                    MessageBoxUtil.ShowFinish();
                }, o =>
                {
                    dialog.Close();
                    MessageBoxUtil.ShowError(o as string);
                });
            dialog.ShowDialog();
        }
    }
}
