/*
 * Window that only loads its XAML; FrameSave shows it modally as a busy indicator while RePKGCli
 * runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace RePKG_GUI.Components.Dialog
{
    /// <summary>
    /// WaitDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WaitDialog : Window
    {
        public WaitDialog()
        {
            InitializeComponent();
        }
    }
}
