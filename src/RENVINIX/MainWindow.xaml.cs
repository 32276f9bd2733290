/*
 * Computes SM3 digests of user-chosen files by running a separate SM3 executable that is carried
 * as an embedded resource. The constructor writes that resource to disk and stores its path in
 * sm3ExePath. The button handler later reads that path, so the file must be written before any
 * click. For each selected file, the handler calls cmdFunc, which starts the tool with the quoted
 * path and returns its standard output. The handler then takes the text after "success:" and
 * appends it to the results box.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Text;

using RENVINIX.Properties;


namespace RENVINIX
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Holds the paths from the most recent dialog; cleared at the start of every click so
        /// results from earlier selections are not repeated.
        /// </summary>
        private List<string> sm3files = new List<string>();
        /// <summary>
        /// Stays empty if reading the resource throws, so File.Exists fails later and each file
        /// gets the missing-tool message.
        /// </summary>
        private string sm3ExePath = "";
        private string tempPath = Path.GetTempPath();
        public MainWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            try
            {
                byte[] d = Properties.Resources.SM3;
                // The current directory is only a fallback; when the temp folder exists, the
                // executable goes there instead.
                sm3ExePath = System.Environment.CurrentDirectory + "\\SM3.exe";
                if (Directory.Exists(tempPath))
                {
                    sm3ExePath = Path.Combine(tempPath, "SM3.exe");
                }
                // FileMode.Create overwrites any earlier copy, so every window start writes the
                // current resource bytes.
                using (FileStream fsDest = new FileStream(sm3ExePath, FileMode.Create))
                {
                    fsDest.Write(d, 0, d.Length);
                }
            }
            catch
            {

            }
        }
        private void Button_Click_12(object sender, RoutedEventArgs e)
        {
            // Both controls are re-enabled either in the cancel branch below or after the hashing
            // loop, so a second run cannot start while one is in progress.
            _sm3Button.IsEnabled = false;
            _sm3InFile.IsEnabled = false;
            sm3files.Clear();
            _sm3InFile.Text = "";
            _sm3Outres.Text = "";
            System.Windows.Forms.OpenFileDialog sm3dialog = new System.Windows.Forms.OpenFileDialog();
            sm3dialog.Multiselect = true;
            sm3dialog.DefaultExt = ".*";
            sm3dialog.Filter = "SM3摘要计算文件|*.*";
            if (sm3dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sm3files.AddRange(sm3dialog.FileNames);
                foreach (string i in sm3files)
                    _sm3InFile.Text += i + ";";
            }
            else
            {
                _sm3Button.IsEnabled = true;
                _sm3InFile.IsEnabled = true;
            }
            if (sm3files.Count > 0)
            {
                foreach (string i in sm3files)
                {
                    // A file can be deleted between selection and hashing; such entries get a note
                    // in the output and are skipped.
                    if (!File.Exists(i))
                    {
                        _sm3Outres.Text += i + "文件不存在\n";
                        continue;
                    }
                    if (File.Exists(sm3ExePath))
                    {
                        try
                        {
                            // Quoting keeps a path with spaces as a single argument to the tool.
                            string arguments = "\"" + i + "\"";

                            string outputString = cmdFunc(sm3ExePath, arguments);
                            string[] outputStr = outputString.Split('\n');
                            string sm3 = "";
                            // When several lines contain the marker, the last one wins; for
                            // example, the line "success:ABC" yields the digest "ABC".
                            foreach (string s in outputStr)
                            {
                                if (s.Contains("success:"))
                                {
                                    sm3 = s.Replace("success:", "");
                                }
                            }
                            // An empty digest shows an error box, but the file name is still
                            // appended with a blank digest.
                            if (string.IsNullOrEmpty(sm3))
                            {
                                MessageBox.Show("SM3计算出错！");
                            }
                            _sm3Outres.Text += Path.GetFileName(i) + " SM3摘要:\n" + sm3 + "\n";
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("SM3计算失败！");
                        }


                    }
                    else
                    {
                        MessageBox.Show("SM3.dll不存在!");
                    }

                }
                _sm3Button.IsEnabled = true;
                _sm3InFile.IsEnabled = true;
            }

        }
        /// <summary>
        /// Runs synchronously, so the UI thread is blocked until the child process exits.
        /// </summary>
        private string cmdFunc(string fileName, string arguments)
        {
            Process p = new Process()
            {
                StartInfo =
                {
                    FileName = fileName,         //要执行的控制台程序
                    Arguments = arguments,       //程序参数
                    CreateNoWindow = true,    //不显示命令行窗口，默认为 false
                    UseShellExecute = false,  //是否使用操作系统shell启动
                    RedirectStandardInput = true,//接受来自调用程序的输入信息
                    RedirectStandardOutput = true,//由调用程序获取输出信息
                    RedirectStandardError = true, //重定向标准错误输出
                    StandardErrorEncoding = Encoding.UTF8,//设置输出错误编码
                    StandardOutputEncoding = Encoding.UTF8,//设置输出编码,根据其他程序编码进行调整
                    WorkingDirectory = Environment.CurrentDirectory,//设置工作目录
                }
            };
            p.Start();  //启动程序
            // Closing input gives the child end-of-stream at once if it tries to read.
            p.StandardInput.Close();//关闭输入流
            // Reading all output before WaitForExit lets the child drain its pipe; waiting first
            // could stall once the pipe buffer fills.
            string output = p.StandardOutput.ReadToEnd();//获取程序的输出信息
            p.WaitForExit();//等待程序执行完退出进程
            p.Close();
            return output;
        }
    }
}
