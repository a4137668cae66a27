using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DALSAREX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: AssemblyFixture(typeof(DALSAREX.Tests.App))]

namespace DALSAREX.Tests
{
    /// <summary>
    /// The program as Program.Main starts it: one Form1 on its own UI thread for the whole run
    /// (closing it ends the process). The Config folder of the build is put back afterwards.
    /// </summary>
    public sealed class App : IDisposable
    {
        public static App Current;
        public readonly Form1 Form;
        public readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The Guid keeps this run's backup apart from any other left in the temp folder.
        /// </summary>
        readonly string backup = Path.Combine(Path.GetTempPath(), "dalsarex-config-" + Guid.NewGuid());
        public readonly List<string> Messages = new List<string>();
        /// <summary>The texts of the setting fields right after the start.</summary>
        public readonly Dictionary<string, string> StartTexts = new Dictionary<string, string>();

        public App()
        {
            Current = this;
            // The backup is taken before Form1 exists, because the form may write into Config as
            // it starts.
            CopyDir(Path.Combine(Dir, "Config"), backup);
            Form1 form = null;
            var ui = new Thread(() =>
            {
                Application.EnableVisualStyles();
                form = new Form1();
                Application.Run(form);
            });
            // WinForms and its common file dialogs need an STA thread.
            ui.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the test process alive once the tests end.
            ui.IsBackground = true;
            ui.Start();
            Wait(() => form != null && form.IsHandleCreated && form.Visible, 30000);
            Form = form;
            // Start-up counts as done only when m_bAutoInspect3 is set. Reading the boxes earlier
            // could capture texts from before the settings are loaded.
            Wait(() => Field<bool>("m_bAutoInspect3"), 30000);
            foreach (string box in new[] { "ExpTime_Txt", "StandardX_Txt", "StandardY_Txt", "StandardU_Txt", "PrecisionXY_Txt", "PrecisionU_Txt", "GPMinGray_Txt" })
                StartTexts[box] = Ui(() => Field<TextBox>(box).Text);
            new Thread(CloseMessageBoxes) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Deleting first drops any files the tests created. CopyDir copies only top-level
            // files, so subfolders of Config are not restored.
            Directory.Delete(Path.Combine(Dir, "Config"), true);
            CopyDir(backup, Path.Combine(Dir, "Config"));
            Directory.Delete(backup, true);
        }

        static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
        }

        /// <summary>Closes every MessageBox a job shows and keeps its text.</summary>
        void CloseMessageBoxes()
        {
            while (true)
            {
                Thread.Sleep(50);
                Form[] boxes;
                // OpenForms can change while this thread enumerates it, which throws. The loop
                // simply tries again on the next pass.
                try { boxes = Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray(); }
                catch (InvalidOperationException) { continue; }
                foreach (Form box in boxes)
                {
                    // The box's Text is its caption, so the message is taken as the first non-null
                    // private string field that differs from it.
                    string text = box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                        .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box))
                        .FirstOrDefault(s => s != null && s != box.Text) ?? "";
                    lock (Messages) Messages.Add(text);
                    // The box may already be closing, so a failed Close is ignored.
                    try { box.Invoke((Action)box.Close); } catch (Exception) { }
                }
            }
        }

        public static bool Wait(Func<bool> done, int ms = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                if (done()) return true;
                Thread.Sleep(20);
            }
            // One last check after the deadline lets a condition that became true during the final
            // sleep still count.
            return done();
        }

        /// <summary>Waits for a MessageBox with this text and takes it from the list.</summary>
        public bool Message(string text, int ms = 10000)
        {
            // Remove takes only one copy, so two equal messages need two calls.
            return Wait(() => { lock (Messages) return Messages.Remove(text); }, ms);
        }

        public void ClearMessages() { lock (Messages) Messages.Clear(); }

        public T Field<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
        }

        public void SetField(string name, object value)
        {
            typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(Form, value);
        }

        /// <summary>Watches the controls; the result tells whether a job has changed one of them off the UI thread.</summary>
        public Func<bool> ChangedOffUi(params string[] controls)
        {
            bool off = false;
            foreach (string name in controls)
            {
                var c = Field<Control>(name);
                // InvokeRequired inside the handler means the change was raised off the UI thread.
                // The flag stays set once seen.
                EventHandler seen = (s, e) => off |= c.InvokeRequired;
                Ui(() =>
                {
                    c.TextChanged += seen;
                    c.EnabledChanged += seen;
                    if (c is DataGridView grid) grid.CellValueChanged += (s, e) => off |= grid.InvokeRequired;
                });
            }
            return () => off;
        }

        public T Ui<T>(Func<T> f) { return (T)Form.Invoke(f); }
        public void Ui(Action a) { Form.Invoke(a); }

        /// <summary>Raises the control's Click event on the UI thread as a user's click does, without waiting for the job.</summary>
        public void Click(string control)
        {
            var c = Field<Control>(control);
            // BeginInvoke does not block. A job that opens a dialog would otherwise hold the
            // caller, which must go on to answer that dialog (see Show).
            Form.BeginInvoke((Action)(() => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty })));
        }

        /// <summary>Clicks and waits until the UI thread has run the job.</summary>
        public void ClickAndWait(string control)
        {
            Click(control);
            // This Invoke is queued behind the click, so it returns only after the UI thread has
            // run the click handler.
            Ui(() => { });
        }

        /// <summary>Answers the open or save dialog that a job shows with this file.</summary>
        public void FileDialog(string file)
        {
            Form dialog = null;
            Assert.True(Wait(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible
                && f.Controls.OfType<Button>().Any(b => b.Text == "Open" || b.Text == "Save"))) != null));
            dialog.Invoke((Action)(() =>
            {
                // Only the plain editable ComboBox is used; subclasses are excluded by the exact
                // type check.
                dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            }));
            Assert.True(Wait(() => !dialog.Visible));
            // This lets the UI thread finish what the job does after the dialog closes.
            Ui(() => { });
        }

        /// <summary>Shows the image in the set-up window as a user does: 加载图像 and the file picked.</summary>
        public void Show(Pic pic)
        {
            string file = pic.Save(Path.Combine(Path.GetTempPath(), "dalsarex-show.png"));
            // Disposing empties the old image, so the wait below succeeds only once the new image
            // has been loaded.
            Ui(() => Field<HalconDotNet.HObject>("ho_SetImage").Dispose());
            Click("LoadImage_Btn");
            FileDialog(file);
            Assert.True(Wait(() => Field<HalconDotNet.HObject>("ho_SetImage").CountObj() == 1));
        }

        /// <summary>Drags with the left button in the set-up window from one image point (row, column) to another, once a drawing waits for it.</summary>
        public void Drag(double row1, double col1, double row2, double col2)
        {
            var w = Field<HalconDotNet.HWindowControl>("hWindowControl4");
            // A non-zero drawKind means a drawing operator is waiting for mouse input. Events sent
            // before that would be lost.
            Assert.True(Wait(() => (char)typeof(HalconDotNet.HWindowControl).GetField("drawKind", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(w) != 0));
            HalconDotNet.HTuple r1, c1, r2, c2;
            HalconDotNet.HOperatorSet.GetPart(w.HalconID, out r1, out c1, out r2, out c2);
            double pr1 = r1, pc1 = c1, pr2 = r2, pc2 = c2;
            foreach (var ev in new[] { new object[] { "OnMouseDown", row1, col1 }, new object[] { "OnMouseMove", row2, col2 }, new object[] { "OnMouseUp", row2, col2 } })
            {
                // This maps an image point to a client pixel through the displayed part. For
                // example, with part columns 0-3839 in a control 960 px wide, column 440 gives
                // (440 + 0.5) * 960 / 3840 = 110.1, which rounds to x = 110.
                int x = (int)Math.Round(((double)ev[2] + 0.5 - pc1) * w.ClientSize.Width / (pc2 - pc1 + 1));
                int y = (int)Math.Round(((double)ev[1] + 0.5 - pr1) * w.ClientSize.Height / (pr2 - pr1 + 1));
                w.BeginInvoke((Action)(() => typeof(Control).GetMethod((string)ev[0], BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(w, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) })));
            }
        }

        /// <summary>创建模板 with the film camera on the image: a circle dragged from (row, col) out to radius.</summary>
        public void CreateModel(Pic pic, double row, double col, double radius)
        {
            Cameras.Choose(0);
            Show(pic);
            // A finished job stores a new HTuple, so the reference comparison detects it. Together
            // with the button being enabled again, it marks the job as done.
            object before = Field<HalconDotNet.HTuple>("hv_ModelID");
            Click("CreatMode_Btn");
            // The radius is the drag along the row, from col to col + radius.
            Drag(row, col, row, col + radius);
            Assert.True(Wait(() => Field<HalconDotNet.HTuple>("hv_ModelID") != before && Ui(() => Field<Button>("CreatMode_Btn").Enabled)));
        }

        public string Config(string file) { return Path.Combine(Dir, "Config", file); }

        public string Ini(string section, string key) { return INIAPI.IniAPI.INIGetStringValue(Config("SYSTEM.dat"), section, key, null); }

        /// <summary>A value of SYSTEM.dat as it was at the start.</summary>
        public string StartIni(string section, string key) { return INIAPI.IniAPI.INIGetStringValue(Path.Combine(backup, "SYSTEM.dat"), section, key, null); }

        public int Port(int n) { return int.Parse(Ini("SYSTEM", "PORT" + n)); }
    }

    /// <summary>A robot or the PLC: a TCP client on one of the program's ports.</summary>
    public sealed class Peer : IDisposable
    {
        readonly TcpClient client = new TcpClient();
        readonly StringBuilder received = new StringBuilder();

        public Peer(int port)
        {
            client.Connect("127.0.0.1", port);
            new Thread(() =>
            {
                var buf = new byte[4096];
                try
                {
                    int n;
                    // Read returns 0 when the program closes the connection. An exception when
                    // Dispose closes the client ends the reader too.
                    while ((n = client.GetStream().Read(buf, 0, buf.Length)) > 0)
                        lock (received) received.Append(Encoding.UTF8.GetString(buf, 0, n));
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Send(string s)
        {
            var b = Encoding.UTF8.GetBytes(s);
            client.GetStream().Write(b, 0, b.Length);
        }

        /// <summary>Waits for the next line (ending in \r\n) and takes it.</summary>
        public string Line(int ms = 20000)
        {
            string line = null;
            App.Wait(() =>
            {
                lock (received)
                {
                    string s = received.ToString();
                    int i = s.IndexOf("\r\n", StringComparison.Ordinal);
                    if (i < 0) return false;
                    line = s.Substring(0, i);
                    // The line and its \r\n are removed so the next call gets the following line.
                    // On timeout the result is null.
                    received.Remove(0, i + 2);
                    return true;
                }
            }, ms);
            return line;
        }

        public void Dispose() { client.Close(); }
    }
}
