/// <summary>
/// RePKG 参数类
/// </summary>
internal class Options
{
    /// <summary>
    /// Flags end with a space so they can be appended back to back and still form separate
    /// arguments.
    /// </summary>
    public static string output = "-o ";  // -o 输出目录 <string> FALSE

    public static string debuginfo = "-d ";  // -d 输出调试信息到stdout (提供的文件).json和.tex-json JSON到stdout

    public static string tex = "-t ";  // -t (Extract)如果输入非包，仅提取纹理，无JPG输出 (covers .tex, .tex-json);

    public static string recursive = "-r ";  // -r 递归模式

    public static string copyproject = "-c ";  // -c 复制JSON/gif相关数据以及.tex到输出(.pkg专用)

    public static string usename = "-n ";  // --name 将JSON name属性用于输出文件名,长路径会报错

    public static string noTexConvert = "--no-tex-convert ";  // --no-tex-convert 不要将.tex文件转换为图像文件

    public static string overwrite = "--overwrite ";  // --overwrite 覆盖已存在的文件

    /// <summary>
    /// This one has a leading space instead, because it is passed on its own rather than followed
    /// by other flags.
    /// </summary>
    public static string version = " --version";  // --version显示可预见的版本并退出

    public static string singledir = "-s ";  // 根据.pkg / .json / etc文件的名称或json name属性，而不是.pkg / .json / etc文件所在的目录为一个儿提取的文件制作一个目录
}
