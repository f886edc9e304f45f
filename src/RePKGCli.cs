/*
 * Builds RePKG command lines and reports each run's outcome through two callbacks. Extraction
 * commands start with extract, append flags from Options and ToOptions, then add -o with the
 * quoted output path and finally the quoted input path. Each command goes to RePKGBridge.CallRePKG
 * with a handler that receives every output line. The handlers treat a line of exactly Done as
 * success, ignore a line containing ing as progress, and treat any other non-empty line as
 * failure. Results are queued to the WPF dispatcher so callers can update the UI directly.
 */
using Newtonsoft.Json;
using RePKG_GUI.Src;
using System.Diagnostics;
using System.Text;
using System.Windows;

/// <summary>
/// RePKG 执行结果回调
/// </summary>
public delegate void CliCallback(object o);

public class RePKGCli
{
    private static string extract = "extract ";

    /// <summary>
    /// Each output line is compared to this with exact, case-sensitive equality.
    /// </summary>
    public static string DONE_VAL = "Done"; // 枚举值不能用于switch
    /// <summary>
    /// Matched as a substring, so any line containing ing, such as Running or Extracting, counts as
    /// progress rather than failure.
    /// </summary>
    public static string RUNNING_VAL = "ing";   // Running 或 running

    /// <summary>
    /// 创建Wallpaper项目
    /// <para>-c 复制JSON/gif相关数据以及.tex到输出(.pkg文件专用);</para>
    /// </summary>
    public static void CreateWallpaperProject(string intPath, string outPaht, CliCallback onSuccess, CliCallback onfail)
    {
        // Builds extract -c -o "out" "in" with no ToOptions flags. onfail can fire once per
        // unrecognised line and does not stop later lines, so a caller may receive several
        // failures and still a success.
        RePKG_GUI.Src.RePKGBridge.CallRePKG(new StringBuilder(extract).Append(Options.copyproject).Append(Options.output).Append(PathHandle(outPaht)).Append(" ").Append(PathHandle(intPath)), delegate (object sender, DataReceivedEventArgs e)
        {
            string eData = e.Data;

            if (!string.IsNullOrEmpty(eData))
            {
                if (eData.Equals(DONE_VAL))
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() => { onSuccess(eData); }));
                }
                else if (!eData.Contains(RUNNING_VAL))
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() => { onfail(eData); }));
                }
            }
        });
    }

    /// <summary>
    /// 提取pkg只输出图片,批量模式
    /// </summary>
    public static void ExtractPKGOnlyTex(string inPath, string ouPath, bool isName, bool isNoTexConvert, bool isSingledir, bool isRecursive, bool isOverwrite, CliCallback onSuccess, CliCallback onfail)
    {
        // Same as ExtractPKG except that -e tex is inserted between the ToOptions flags and -o.
        RePKG_GUI.Src.RePKGBridge.CallRePKG(new StringBuilder(extract).Append(ToOptions(isName, isNoTexConvert, isSingledir, isRecursive, isOverwrite)).Append("-e ").Append("tex ").Append(Options.output)
                .Append(PathHandle(ouPath)).Append(" ").Append(PathHandle(inPath)), delegate (object sender, DataReceivedEventArgs e)
                {
                    string eData = e.Data;
                    if (!string.IsNullOrEmpty(eData))
                    {
                        if (eData.Equals(DONE_VAL))
                        {
                            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() => { onSuccess(eData); }));
                        }
                        else if (!eData.Contains(RUNNING_VAL))
                        {
                            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() => { onfail(eData); }));
                        }
                    }
                });
    }

    /// <summary>
    ///  提取pkg批量模式
    /// </summary>
    public static void ExtractPKGBatch(string inPath, string ouPath, bool isNoTexConvert, bool isSingledir, bool isOverwrite, CliCallback onSuccess, CliCallback onfail)
    {
        // Fixes isName to false and isRecursive to true, so the input folder is walked with -r.
        ExtractPKG(inPath, ouPath, false, isNoTexConvert, isSingledir, true, isOverwrite, onSuccess, onfail);
    }

    /// <summary>
    /// 提取pkg非批量模式
    /// </summary>
    public static void ExtractPKG(string inPath, string ouPath, bool isName, bool isNoTexConvert, bool isSingledir, bool isRecursive, bool isOverwrite, CliCallback onSuccess, CliCallback onfail)
    {
        // With only isSingledir and isOverwrite set, this gives extract -s --overwrite -o "C:\out"
        // "C:\in.pkg". Each option string ends in a space, which keeps the pieces apart.
        RePKG_GUI.Src.RePKGBridge.CallRePKG(new StringBuilder(extract).Append(ToOptions(isName, isNoTexConvert, isSingledir, isRecursive, isOverwrite)).Append(Options.output)
                .Append(PathHandle(ouPath)).Append(" ").Append(PathHandle(inPath)), delegate (object sender, DataReceivedEventArgs e)
                {
                    string eData = e.Data;

                    if (!string.IsNullOrEmpty(eData))
                    {
                        if (eData.Equals(DONE_VAL))
                        {
                            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() => { onSuccess(eData); }));
                        }
                        else if (!eData.Contains(RUNNING_VAL))
                        {
                            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() => { onfail(eData); }));
                        }
                    }
                });
    }

    public static void GetVersion(CliCallback onSuccess, CliCallback onFail)
    {
        // Options.version carries its own leading space, and this overload passes null before the
        // line handler.
        RePKG_GUI.Src.RePKGBridge.CallRePKG(new StringBuilder(Options.version), null, delegate (object sender, DataReceivedEventArgs e)
        {
            string eData = e.Data;

            if (!string.IsNullOrEmpty(eData))
            {
                // A line containing RePKG is split on spaces, and its second word goes to
                // onSuccess as the version. Every other non-empty line goes to onFail, so onFail
                // may run several times.
                if (e.Data.Contains("RePKG"))
                {
                    string[] strings = eData.Split(' ');
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                    {
                        System.Console.WriteLine("RePKGVer;" + strings[1]);
                        onSuccess(strings[1]);
                    }));

                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() => { onFail(eData); }));
                }
            }
        });
    }

    /// <summary>
    /// Flags are appended in the fixed order -n, --no-tex-convert, -s, -r, --overwrite. With all
    /// false the result is empty, and the command goes straight from extract to -o.
    /// </summary>
    private static string ToOptions(bool isName, bool isNoTexConvert, bool isSingledir, bool isRecursive, bool isOverwrite)
    {
        StringBuilder options = new StringBuilder();
        if (isName)
        {
            options.Append(Options.usename);
        }

        if (isNoTexConvert)
        {
            options.Append(Options.noTexConvert);
        }

        if (isSingledir)
        {
            options.Append(Options.singledir);
        }

        if (isRecursive)
        {
            options.Append(Options.recursive);
        }

        if (isOverwrite)
        {
            options.Append(Options.overwrite);
        }

        return options.ToString();
    }

    /// <summary>
    /// Wraps the path in double quotes so that a path containing spaces stays one argument.
    /// </summary>
    private static string PathHandle(string paht)
    {
        return ("\"" + paht + "\"");
    }
}
