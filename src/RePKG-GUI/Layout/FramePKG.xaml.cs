/*
 * Drives a page that extracts one PKG/MPKG file, or every such file in a folder, by calling
 * RePKGCli with paths from text boxes and flags from ConfigEdit's config. The input boxes are
 * filled by dialogs or by drag and drop. Picking a single file also proposes an output folder
 * named after it. Each .mpkg path goes through FileUtil.AppendsExtension before extraction, and
 * the resulting path is passed to FileUtil.RemoveExtension in both the success and failure
 * callbacks. Those callbacks run on the UI dispatcher, close the wait dialog, may delete
 * .json/.tex output, and offer to open the output folder.
 */
using Microsoft.Win32;
using RePKG_GUI.Components.Dialog;
using RePKG_GUI.Src;
using RePKG_GUI.Src.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RePKG_GUI.Layout
{
    /// <summary>
    /// FramePKG.xaml 的交互逻辑
    /// </summary>
    public partial class FramePKG : Page
    {
        public FramePKG()
        {
            InitializeComponent();
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Tool.OpenAdmiration();
        }

        private void BtnPKG_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "选择PKG或MPKG文件";
            openFileDialog.CheckPathExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "PKG/MPKG文件|*.pkg;*.mpkg";
            if (openFileDialog.ShowDialog().Value)
            {
                TbInPath.Text = openFileDialog.FileName;
                // The output defaults to the input path minus its extension. For example,
                // D:\w\scene.pkg gives D:\w\scene, so each package lands in its own folder beside
                // it.
                TbOuPath.Text = System.IO.Path.ChangeExtension(openFileDialog.FileName, null);
            }
        }

        private void BtnOut_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog openDia = new System.Windows.Forms.FolderBrowserDialog();
            openDia.Description = "选择文件夹";
            if (openDia.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TbOuPath.Text = openDia.SelectedPath;
            }
        }

        private void BtnExtract_Click(object sender, RoutedEventArgs e)
        {
            // Only empty boxes are rejected here; whether the paths exist is not checked.
            if (TbInPath.Text.Equals(""))
            {
                MessageBoxUtil.ShowWarning("请选择PKG或MPKG文件");
                return;
            }
            if (TbOuPath.Text.Equals(""))
            {
                MessageBoxUtil.ShowWarning("请选择保存文件夹");
                return;
            }

            Config config = ConfigEdit.Instance.GetConfig();
            WaitDialog waitDialog = new WaitDialog();

            string inpPaht = TbInPath.Text;
            string mpkgToPkgPaht = null;

            // The extension test is case-sensitive, so only a lowercase .mpkg goes through
            // AppendsExtension. The returned path, not the original, becomes the extraction input
            // and is kept in mpkgToPkgPaht for the callbacks.
            if (System.IO.Path.GetExtension(inpPaht).Equals(".mpkg"))
            {
                mpkgToPkgPaht = FileUtil.AppendsExtension(inpPaht, ".pkg");
                inpPaht = mpkgToPkgPaht;
            }

            // Positional flags: LocalSaver.DirectoryName feeds -n, Conversion.Tex feeds
            // --no-tex-convert, and recursion is off for a single file. Both callbacks arrive
            // through Dispatcher.BeginInvoke, so they can touch the text boxes and the dialog.
            RePKGCli.ExtractPKG(inpPaht, TbOuPath.Text
                , config.LocalSaver.DirectoryName
                , config.Conversion.Tex
                , config.Conversion.Singledir
                , false, config.Conversion.Overwrite, delegate (object o)
                {
                    // Pairs with the AppendsExtension call above. The failure callback repeats it
                    // so that neither outcome skips it.
                    if (mpkgToPkgPaht != null)
                    {
                        FileUtil.RemoveExtension(mpkgToPkgPaht);
                    }
                    // OnlyImage is applied after the run by passing the output folder and the
                    // .json and .tex extensions to FileUtil.delFile; the failure path does not do
                    // this.
                    if (config.Conversion.OnlyImage)
                    {
                        FileUtil.delFile(TbOuPath.Text, ".json");
                        FileUtil.delFile(TbOuPath.Text, ".tex");
                    }
                    waitDialog.Close();
                    if (MessageBoxUtil.ShowFinish("完成！是否浏览文件", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // TbOuPath.Text is read when the callback runs, not when extraction
                        // started.
                        Tool.OpenURILink(TbOuPath.Text);
                    }
                }, delegate (object o)
                {
                    if (mpkgToPkgPaht != null)
                    {
                        FileUtil.RemoveExtension(mpkgToPkgPaht);
                    }
                    waitDialog.Close();
                    MessageBoxUtil.ShowError((string)o);
                });

            // Show is non-modal and comes after starting the run. The callbacks are queued with
            // BeginInvoke, so they cannot run until this handler returns, and Close therefore does
            // not come before Show.
            waitDialog.Show();
        }

        private void TbInPath_PreviewDragOver(object sender, System.Windows.DragEventArgs e)
        {
            // Link is set for every drag, but the event is marked handled only when the first file
            // ends in lowercase .pkg or .mpkg. Marking it handled keeps the text box's own drag
            // handling from replacing this effect.
            e.Effects = DragDropEffects.Link;

            string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);

            if (path != null && path[0] != null)
            {
                Console.WriteLine(path[0]);
                if (System.IO.Path.HasExtension(path[0]))
                {
                    string extension = System.IO.Path.GetExtension(path[0]);
                    if (extension.Equals(".mpkg") || extension.Equals(".pkg"))
                    {
                        e.Handled = true;
                    }
                }

            }
        }

        private void TbInPath_PreviewDrop(object sender, System.Windows.DragEventArgs e)
        {
            // The drop takes the first dropped file without rechecking its extension. As in
            // BtnPKG_Click, it derives the output folder from that file.
            string[] path = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (path != null)
            {
                TbInPath.Text = path[0];
                TbOuPath.Text = System.IO.Path.ChangeExtension(path[0], null);
            }
        }

        private void BtnPkgs_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog openDia = new System.Windows.Forms.FolderBrowserDialog();
            openDia.Description = "选择文件夹";
            if (openDia.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TbInPaths.Text = openDia.SelectedPath;
            }
        }

        private void BtnOuts_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog openDia = new System.Windows.Forms.FolderBrowserDialog();
            openDia.Description = "选择文件夹";
            if (openDia.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TbOuPaths.Text = openDia.SelectedPath;
            }
        }

        private void BtnExtractAll_Click(object sender, RoutedEventArgs e)
        {
            if (TbInPaths.Text.Equals(""))
            {
                MessageBoxUtil.ShowWarning("请选择PKG或MPKG文件夹");
                return;
            }
            if (TbOuPaths.Text.Equals(""))
            {
                MessageBoxUtil.ShowWarning("请选择保存文件夹");
                return;
            }

            // Directory.GetFiles lists only the top folder, even though the batch run itself
            // passes -r.
            string[] inPaths = System.IO.Directory.GetFiles(TbInPaths.Text);

            if (inPaths.Length == 0)
            {
                MessageBoxUtil.ShowWarning("文件夹内不包含pkg/mpkg文件");
                return;
            }

            // The loop only proves that at least one lowercase .pkg/.mpkg exists. It stops at the
            // first match and warns only when it reaches the last entry without one: [a.txt,
            // b.pkg] breaks at i = 1, while [a.txt] warns at i = 0.
            for (int i = 0; i < inPaths.Length; i++)
            {
                string extension = System.IO.Path.GetExtension(inPaths[i]);

                if (extension.Equals(".pkg") || extension.Equals(".mpkg"))
                {
                    break;
                }
                else if (i == inPaths.Length - 1)
                {
                    MessageBoxUtil.ShowWarning("文件夹内不包含pkg/mpkg文件");
                    return;
                }

            }

            List<string> mpkgFileList = new List<string>();

            // Every lowercase .mpkg in the folder goes through AppendsExtension before the run.
            // Each returned path is kept so that both callbacks can pass it to RemoveExtension
            // afterwards.
            foreach (string filePath in System.IO.Directory.GetFiles(TbInPaths.Text))
            {
                if (System.IO.Path.GetExtension(filePath).Equals(".mpkg"))
                {
                    mpkgFileList.Add(FileUtil.AppendsExtension(filePath, ".pkg"));
                }
            }

            Config config = ConfigEdit.Instance.GetConfig();

            WaitDialog waitDialog = new WaitDialog();
            // The folder itself is passed as the input, and ExtractPKGBatch adds -r and never -n.
            RePKGCli.ExtractPKGBatch(TbInPaths.Text, TbOuPaths.Text
                , config.Conversion.Tex
                , config.Conversion.Singledir
                , config.Conversion.Overwrite, delegate (object o)
                {
                    waitDialog.Close();
                    foreach (string mpkgF in mpkgFileList)
                    {
                        FileUtil.RemoveExtension(mpkgF);
                    }
                    if (config.Conversion.OnlyImage)
                    {
                        FileUtil.delFile(TbOuPaths.Text, ".json");
                        FileUtil.delFile(TbOuPaths.Text, ".tex");
                    }
                    if (MessageBoxUtil.ShowFinish("完成！是否浏览文件", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        Tool.OpenURILink(TbOuPaths.Text);
                    }
                }, delegate (object o)
                {
                    waitDialog.Close();
                    foreach (string mpkgF in mpkgFileList)
                    {
                        FileUtil.RemoveExtension(mpkgF);
                    }
                    MessageBoxUtil.ShowError((string)o);
                });
            // ShowDialog blocks here but pumps the dispatcher, so the queued callback runs inside
            // the modal loop and its Close ends it.
            waitDialog.ShowDialog();
        }
    }
}
