/*
 * Static helpers that test, delete or rename files by extension. CheckFile and delFile look only
 * at the top level of a directory and use the pattern "*" + extend, so extend should include the
 * dot.
 */
using System.IO;

namespace RePKG_GUI.Src.Util
{
    public class FileUtil
    {
        //检查文件（格式）是否存在
        public static bool CheckFile(string path, string extend)
        {
            // A missing directory counts as having no matches.
            if (Directory.Exists(path))
                return Directory.GetFiles(path, "*" + extend).Length != 0;

            return false;
        }

        //删除指定文件（格式）
        public static bool delFile(string path, string extend)
        {
            // Returns false only for a missing directory, and true even when nothing was deleted.
            if (!Directory.Exists(path)) return false;

            // On Windows a three-letter pattern such as *.tex also matches longer extensions that
            // begin with it.
            var files = Directory.GetFiles(path, "*" + extend);
            foreach (var sfile in files) File.Delete(sfile);
            return true;
        }

        /// <summary>
        /// 追加后缀并返回新的路径
        /// </summary>
        /// <param name="path">resource path</param>
        /// <param name="extension">extension</param>
        public static string AppendsExtension(string path, string extension)
        {
            // Returns null when the file doesn't exist; File.Move throws if the new name is
            // already taken. Example: a.tex with .png becomes a.tex.png.
            if (File.Exists(path))
            {
                var newPath = path + extension;
                File.Move(path, newPath);
                return newPath;
            }

            return null;
        }

        /// <summary>
        /// 移除后缀名
        /// </summary>
        /// <param name="path">资源路径</param>
        public static void RemoveExtension(string path)
        {
            // Path.ChangeExtension with null drops only the last extension, so a.tex.png becomes
            // a.tex; a missing file is ignored.
            if (File.Exists(path)) File.Move(path, Path.ChangeExtension(path, null));
        }
    }
}
