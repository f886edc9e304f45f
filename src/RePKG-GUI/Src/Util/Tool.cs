/*
 * Opens web addresses and folders with the system's default handler, and opens the appreciation
 * page the same way.
 */
using System.Diagnostics;

namespace RePKG_GUI.Src.Util
{
    public static class Tool
    {
        private static string AdmirationUri = "https://project.example/";

        /// <summary>
        /// 用系统默认程序打开网址或文件夹
        /// </summary>
        /// <param name="uri">网址或文件夹路径</param>
        public static void OpenURILink(string uri)
        {
            // UseShellExecute lets the shell choose the handler; with it false, a URL or folder
            // would be started as a program and fail.
            Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
        }

        /// <summary>
        /// 打开赞赏页面
        /// </summary>
        public static void OpenAdmiration()
        {
            OpenURILink(AdmirationUri);
        }
    }
}
