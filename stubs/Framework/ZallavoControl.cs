// 替身：代替厂家的 ZallavoControl 控件库与 ZallaVoGeneralLog 日志库（此处无法获得），只含本库调用到的成员。
namespace ZallavoControl.Controls
{
    using System.Windows;

    public static class MessageBox
    {
        public static void Show(string text)
        {
            System.Windows.MessageBox.Show(text);
        }

        public static MessageBoxResult Show(string text, Window owner, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return owner == null ? System.Windows.MessageBox.Show(text, caption, button, icon) : System.Windows.MessageBox.Show(owner, text, caption, button, icon);
        }
    }
}

namespace ZallavoControl.Tools
{
    using System;

    public class ParameterHelper
    {
        public event EventHandler ValueAccept;

        public void RaiseValueAccept()
        {
            this.ValueAccept?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace ZallaVoGeneralLog.Extension
{
    using System;
    using System.IO;

    public static class LogExtension
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// 在程序旁 Log 文件夹下、以模块命名的文件末尾写入一行带时间的日志
        /// </summary>
        public static void LogInfoWrite(this string log, string module)
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            lock (_lock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, module + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + log + Environment.NewLine);
            }
        }
    }
}
