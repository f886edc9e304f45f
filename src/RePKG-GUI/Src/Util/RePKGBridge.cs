/*
 * Runs RePKG.exe with a prebuilt argument string and feeds its output lines to callbacks.
 * CallRePKG starts the process hidden, sets its working directory to the application folder and
 * redirects all three standard streams. It then returns without waiting for the process to exit or
 * reporting an exit code. Each output or error line goes to the matching delegate, or is written
 * to the console when that delegate is null.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Shell;

namespace RePKG_GUI.Src
{
    /// <summary>
    /// 接收 RePKG.exe 输出流的委托
    /// </summary>
    public delegate void DelReadStdOutput(object sender, DataReceivedEventArgs e);

    public class RePKGBridge
    {
        /// <summary>
        /// 调用 RePKG.exe - COMMAND ： 命令
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="normalDataReceived">接受输出流</param>
        public static void CallRePKG(StringBuilder command, DelReadStdOutput normalDataReceived)
        {
            // Passing null sends error lines to the console logger.
            CallRePKG(command, normalDataReceived, null);
        }

        /// <summary>
        /// 调用 RePKG.exe - COMMAND ： 命令
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="normalDataReceived">接受输出流</param>
        /// <param name="errorDataReceived">接受错误流</param>
        public static void CallRePKG(StringBuilder command, DelReadStdOutput normalDataReceived, 
            DelReadStdOutput errorDataReceived)
        {
            // UseShellExecute must be false for stream redirection. WorkingDirectory makes
            // relative paths inside the command resolve against the application folder.
            Process process = new Process
            {   
                StartInfo =
                {
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    UseShellExecute = false,
                    FileName = "RePKG.exe",
                    CreateNoWindow = true,
                    Verb = "runas",
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    Arguments = command.ToString()
                }
            };
            Console.WriteLine("执行命令；" + command.ToString());
            process.Start();

            try
            {
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }
            catch
            {
                Console.WriteLine("异步执行失败");
            }
            if(normalDataReceived == null)
            {
                process.OutputDataReceived += new DataReceivedEventHandler((sender, args) =>
                {
                    Console.WriteLine("标准输出流;" + args.Data);
                });
            }
            else
            {
                // A supplied handler must accept a null args.Data, which marks the end of the
                // stream.
                process.OutputDataReceived += new DataReceivedEventHandler(normalDataReceived);
            }

            if (errorDataReceived == null)
            {
                process.ErrorDataReceived += new DataReceivedEventHandler((sender, args) =>
                {
                    Console.WriteLine("错误输出流;" + args.Data);
                });
            }
            else
            {
                process.ErrorDataReceived += new DataReceivedEventHandler(errorDataReceived);
            }

        }

    }
}
