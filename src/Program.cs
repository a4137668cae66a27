using System;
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
            if (method is EventHandler && args != null && args.Length == 1)
                args = new object[] { args[0], EventArgs.Empty };
            return base.BeginInvoke(method, args);
        }
    }
}
