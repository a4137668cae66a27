/*
 * Starts the program with Form1 and gives that form two shadowing members. One is a BeginInvoke
 * that calls made through Form1 reach. The other is a nested MessageBox that unqualified
 * MessageBox.Show(text) calls inside Form1 code reach instead of the WinForms class.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DALSAREX
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }

    public partial class Form1
    {
        /// <summary>
        /// Form1以 BeginInvoke(new EventHandler(...), 文本) 更新界面：.NET Framework 为 EventHandler 补上 EventArgs.Empty，
        /// Mono 不补（委托不执行），此处同样补上
        /// </summary>
        public new IAsyncResult BeginInvoke(Delegate method, params object[] args)
        {
            // Only a one-argument EventHandler call is changed, so BeginInvoke(handler, "done")
            // runs as handler("done", EventArgs.Empty).
            if (method is EventHandler && args != null && args.Length == 1)
                args = new object[] { args[0], EventArgs.Empty };
            return base.BeginInvoke(method, args);
        }

        /// <summary>
        /// Form1的工作线程（标定、检测、发送）直接弹出消息框：Mono下工作线程的消息框会抢走界面线程的X事件而卡死，
        /// 此处把 MessageBox.Show 转到界面线程执行（工作线程照旧等待关闭）
        /// </summary>
        private static class MessageBox
        {
            public static DialogResult Show(string text)
            {
                Form1 form = Application.OpenForms.OfType<Form1>().FirstOrDefault();
                if (form == null || !form.InvokeRequired)
                    return System.Windows.Forms.MessageBox.Show(text);
                // Invoke blocks the worker until the box is closed, then hands back its
                // DialogResult.
                return (DialogResult)form.Invoke(new Func<DialogResult>(() => System.Windows.Forms.MessageBox.Show(text)));
            }
        }
    }
}
