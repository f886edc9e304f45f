/*
 * Builds Wallpaper Engine paths from the Steam folder that SteamUtil reads from the registry: the
 * program folder, its editor projects folder and the Workshop content folder for its Steam app ID.
 * Each path getter gives null when Steam's registry entry is missing. IsInstall and
 * GetSceneWallpaper then check those paths on disk, and GetSceneWallpaper lists the Workshop item
 * folders that hold both project.json and scene.pkg.
 */
using System.Collections.Generic;
using System.IO;

namespace RePKG_GUI.Src.Util
{
    public static class WallEngineUtil
    {
        private static string WallpaperEngineAppId = "431960"; // Wallpaper Engine 的 Steam 应用ID

        /// <summary>
        /// Wallpaper Engine 安装位置
        /// </summary>
        public static string GetInstallPath()
        {
            return SteamPathOf("steamapps\\common\\wallpaper_engine");
        }

        /// <summary>
        /// Wallpaper Engine 是否安装
        /// </summary>
        public static bool IsInstall()
        {
            return Directory.Exists(GetInstallPath());
        }

        /// <summary>
        /// 创意工坊壁纸目录
        /// </summary>
        public static string GetWorkshopPath()
        {
            return SteamPathOf("steamapps\\workshop\\content\\" + WallpaperEngineAppId);
        }

        /// <summary>
        /// 壁纸编辑器工程目录
        /// </summary>
        public static string GetEditPath()
        {
            string installPath = GetInstallPath();
            // A null install path is passed on rather than concatenated, so callers can tell a
            // missing Steam from a real path.
            return installPath == null ? null : installPath + "\\projects\\myprojects";
        }

        /// <summary>
        /// 创意工坊中的场景壁纸目录（含project.json与scene.pkg）
        /// </summary>
        public static List<string> GetSceneWallpaper()
        {
            List<string> sceneList = new List<string>();
            string workshopPath = GetWorkshopPath();
            // Directory.Exists is also false for a null path, so a missing Steam gives an empty
            // list instead of an exception.
            if (!Directory.Exists(workshopPath))
                return sceneList;

            // Only direct subfolders are scanned, one per Workshop item, and an item missing
            // either file is left out.
            foreach (string dir in Directory.GetDirectories(workshopPath))
            {
                if (File.Exists(dir + "\\project.json") && File.Exists(dir + "\\scene.pkg"))
                    sceneList.Add(dir);
            }
            return sceneList;
        }

        private static string SteamPathOf(string relativePath)
        {
            string steamPath = SteamUtil.GetSteamInstallPath();
            // The paths are joined as plain strings, not with Path.Combine: SteamPath C:\Steam and
            // steamapps\common\wallpaper_engine give C:\Steam\steamapps\common\wallpaper_engine,
            // and a trailing separator on SteamPath would be doubled.
            return steamPath == null ? null : steamPath + "\\" + relativePath;
        }
    }
}
