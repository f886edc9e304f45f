// RePKG.exe 的替身（stand-in），不是真正的 RePKG：只实现 RePKG-GUI 的 RePKGCli 发送的命令，
// 即 --version 与 extract（-c -n -s -r -e -o --overwrite --no-tex-convert）。
// 它不把 .tex 转换为图片：TEX 解码属于 RePKG 本身，这里不重写。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

internal static class Program
{
    private static bool copyProject, useName, singleDir, recursive, overwrite;
    private static string[] extensions;
    private static string outputDir = "output";

    private static int Main(string[] args)
    {
        if (args.Contains("--version"))
        {
            // RePKGCli.GetVersion 读取错误流，取空格后的版本号
            Console.Error.WriteLine("RePKG " + typeof(Program).Assembly.GetName().Version.ToString(3));
            return 0;
        }

        string input = null;
        // The first argument is skipped whatever it holds, so this stub treats every verb as
        // extract, while RePKG also has an info verb that lists a package instead of extracting
        // it.
        for (int i = 1; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "-c": copyProject = true; break;
                case "-n": useName = true; break;
                case "-s": singleDir = true; break;
                case "-r": recursive = true; break;
                case "--overwrite": overwrite = true; break;
                case "--no-tex-convert": break; // 替身本来就不转换 .tex
                case "-e": extensions = args[++i].Split(','); break;
                case "-o": outputDir = args[++i]; break;
                default: input = args[i]; break;
            }
        }

        if (File.Exists(input))
        {
            ExtractPackage(input, outputDir);
        }
        else if (Directory.Exists(input))
        {
            var packages = recursive
                ? Directory.GetFiles(input, "*.pkg", SearchOption.AllDirectories)
                : Directory.GetDirectories(input).SelectMany(dir => Directory.GetFiles(dir, "*.pkg"));
            foreach (string package in packages)
            {
                ExtractPackage(package, PackageOutput(input, Path.GetDirectoryName(package)));
            }
        }
        else
        {
            Console.WriteLine("Input file not found");
            Console.WriteLine(input);
            return 1;
        }

        Console.WriteLine("Done");
        return 0;
    }

    // 文件夹中找到的包：-s 直接输出，-n 以 project.json 的 title 命名，否则以相对输入的目录命名
    private static string PackageOutput(string input, string packageDir)
    {
        if (singleDir)
            return outputDir;

        string title = useName ? ReadProject(packageDir)?["title"]?.GetValue<string>() : null;
        return Path.Combine(outputDir, title ?? Path.GetRelativePath(input, packageDir));
    }

    // PKG 格式（小端）：版本标记、条目数、每个条目的路径/偏移/大小，数据从头部结束处开始
    private static void ExtractPackage(string package, string dest)
    {
        using (var reader = new BinaryReader(File.OpenRead(package)))
        {
            ReadString(reader); // 版本标记，如 PKGV0001
            int count = reader.ReadInt32();
            var entries = new List<(string Path, int Offset, int Size)>();
            for (int i = 0; i < count; i++)
            {
                entries.Add((ReadString(reader), reader.ReadInt32(), reader.ReadInt32()));
            }

            long dataStart = reader.BaseStream.Position;
            foreach (var entry in entries)
            {
                if (extensions != null && !extensions.Contains(Path.GetExtension(entry.Path).TrimStart('.'), StringComparer.OrdinalIgnoreCase))
                    continue;

                string target = Path.Combine(dest, singleDir ? Path.GetFileName(entry.Path) : entry.Path);
                if (!CanWrite(target))
                    continue;

                Console.WriteLine("* Extracting: " + entry.Path);
                reader.BaseStream.Position = dataStart + entry.Offset;
                File.WriteAllBytes(target, reader.ReadBytes(entry.Size));
            }
        }

        if (copyProject)
        {
            // -c：复制包旁边的 project.json 及其预览图
            string packageDir = Path.GetDirectoryName(Path.GetFullPath(package));
            JsonNode project = ReadProject(packageDir);
            if (project == null)
                return;

            foreach (string name in new[] { "project.json", project["preview"]?.GetValue<string>() })
            {
                string source = name == null ? null : Path.Combine(packageDir, name);
                if (File.Exists(source) && CanWrite(Path.Combine(dest, name)))
                {
                    Console.WriteLine("* Copying: " + name);
                    File.Copy(source, Path.Combine(dest, name), true);
                }
            }
        }
    }

    // 没有 --overwrite 时跳过已存在的文件
    private static bool CanWrite(string path)
    {
        if (File.Exists(path) && !overwrite)
        {
            Console.WriteLine("* Skipping, already exists: " + path);
            return false;
        }

        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        return true;
    }

    private static JsonNode ReadProject(string dir)
    {
        string file = Path.Combine(dir, "project.json");
        return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : null;
    }

    private static string ReadString(BinaryReader reader)
    {
        return Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
    }
}
