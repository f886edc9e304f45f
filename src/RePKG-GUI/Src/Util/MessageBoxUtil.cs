/*
 * Static wrappers around the WPF MessageBox that fix the caption and icon for each kind of message
 * and return which button was pressed. The parameterless ShowFinish delegates to the one-argument
 * overload, which shows an OK button; only the two-argument overload lets the caller pick the
 * buttons.
 */
using System.Windows;

namespace RePKG_GUI.Src.Util
{
    public static class MessageBoxUtil
    {
        /// <summary>
        /// 完成通知
        /// </summary>
        /// <param name="msg">信息</param>
        public static MessageBoxResult ShowFinish(string msg, MessageBoxButton button)
        {
            // Lets the caller choose buttons, such as OKCancel, and branch on the returned result.
            return MessageBox.Show(msg, "消息", button, MessageBoxImage.Information);
        }

        /// <summary>
        /// 完成通知
        /// </summary>
        public static MessageBoxResult ShowFinish()
        {
            return ShowFinish("完成！");
        }

        /// <summary>
        /// 完成通知
        /// </summary>
        /// <param name="msg">信息</param>
        public static MessageBoxResult ShowFinish(string msg)
        {
            return MessageBox.Show(msg, "消息", MessageBoxButton.OK, MessageBoxImage.Information);
        }


        /// <summary>
        ///     错误通知，报警
        /// </summary>
        public static MessageBoxResult ShowError(string msg)
        {
            return MessageBox.Show(msg, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        ///     错误通知，警告级别
        /// </summary>
        public static MessageBoxResult ShowWarning(string msg)
        {
            return MessageBox.Show(msg, "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
