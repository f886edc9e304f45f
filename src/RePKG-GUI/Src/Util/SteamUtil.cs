/*
 * Finds Steam through the current user's registry: the SteamPath value under Software\Valve\Steam
 * gives the install folder, and a missing key or value gives null.
 */
using Microsoft.Win32;
using System.IO;

namespace RePKG_GUI.Src.Util
{
    public static class SteamUtil
    {
        /// <summary>
        /// 从注册表读取Steam安装位置，未安装返回null
        /// </summary>
        public static string GetSteamInstallPath()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Valve\\Steam"))
            {
                return key?.GetValue("SteamPath") as string;
            }
        }

        /// <summary>
        /// Steam是否安装
        /// </summary>
        public static bool IsSteamInstall()
        {
            // Directory.Exists returns false for a null path, so a missing registry entry counts
            // as not installed.
            return Directory.Exists(GetSteamInstallPath());
        }
    }
}
