/*
 * Tests for the steel-sheet camera: synthetic images of five bright plates with two dark holes
 * each are fed to the camera, and the product set-up and auto-run results are checked. GpSetUp
 * writes the template hole files, queues the images and creates the per-nozzle reference files;
 * the second test then runs auto mode and talks to robot 2 over its port. Each nozzle's reference
 * is the midpoint of its two holes, so shifting the plates moves every expected value by a known
 * amount.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using HalconDotNet;
using Xunit;

namespace DALSAREX.Tests
{
    public class SteelSheetTests
    {
        readonly App app = App.Current;

        /// <summary>Five bright nozzle plates (561 x 560), each with a small (r 35) and a big (r 48) dark hole, moved by (dr, dc).</summary>
        static Pic Plates(int dr, int dc, int missing = -1)
        {
            var pic = new Pic(2940, 620, 30);
            for (int i = 0; i < 5; i++)
                if (i != missing)
                {
                    // Plate i starts at column 20 + 580i; with dc = 0, plate 4 starts at 2340 and
                    // has its holes at columns 2520 and 2720.
                    int c0 = 20 + i * 580 + dc;
                    pic.Rect(30 + dr, c0, 590 + dr, c0 + 559, 220).Disc(310 + dr, c0 + 180, 35, 30).Disc(310 + dr, c0 + 380, 48, 30);
                }
            return pic;
        }

        /// <summary>The files of the product set-up: template hole centres and the spoke ROI points round them.</summary>
        void TemplateFiles()
        {
            // 37 angles from 0 to 2π in 10° steps, so the last point repeats the first.
            double[] phi = Enumerable.Range(0, 37).Select(i => i * Math.PI / 18).ToArray();
            HOperatorSet.WriteTuple(new[] { 310.0, 310.0 }, app.Config("CircleRows.tup"));
            HOperatorSet.WriteTuple(new[] { 200.0, 400.0 }, app.Config("CircleColumns.tup"));
            HOperatorSet.WriteTuple(phi.Select(p => 310 - 35 * Math.Sin(p)).ToArray(), app.Config("SmallCirleRow.tup"));
            HOperatorSet.WriteTuple(phi.Select(p => 200 + 35 * Math.Cos(p)).ToArray(), app.Config("SmallCirleCol.tup"));
            HOperatorSet.WriteTuple(phi.Select(p => 310 - 48 * Math.Sin(p)).ToArray(), app.Config("BigCirleRow.tup"));
            HOperatorSet.WriteTuple(phi.Select(p => 400 + 48 * Math.Cos(p)).ToArray(), app.Config("BigCirleCol.tup"));
        }

        /// <summary>创建钢片参数 for row 1 on the first image of the steel-sheet camera.</summary>
        void GpSetUp(params Pic[] images)
        {
            TemplateFiles();
            Cameras.Put(1, images);
            Cameras.Online();
            Cameras.Choose(1);
            app.Ui(() => { app.Field<TextBox>("GPMinGray_Txt").Text = "128"; app.Field<ComboBox>("GPRow_Cmbx").SelectedIndex = 0; });
            // The reference files are deleted so only files from this click can satisfy the reads
            // in the tests.
            for (int n = 1; n <= 5; n++) System.IO.File.Delete(app.Config("GP1RModeXYU" + n + ".tup"));
            app.ClickAndWait("CreatGPParam_Btn");
        }

        [Fact]
        public void SteelSheetParametersHoldEachNozzlesCentreAndAngle()
        {
            Cameras.Choose(0);
            app.Click("CreatGPParam_Btn");
            Assert.True(app.Message("请选择贴钢片相机！"));
            GpSetUp(Plates(0, 0));
            Assert.Equal("128", app.Ini("GPParam", "MinGray"));
            for (int n = 1; n <= 5; n++)
            {
                HTuple xyu;
                HOperatorSet.ReadTuple(app.Config("GP1RModeXYU" + n + ".tup"), out xyu);
                // Nozzle n lies on plate 5 - n; for n = 1, plate 4's holes at 2520 and 2720 put
                // the centre at column 2620. Both holes are on row 310, so the angle is 0.
                Assert.Equal(20 + (5 - n) * 580 + 280, (double)xyu.TupleSelect(0), 0.3);
                Assert.Equal(310, (double)xyu.TupleSelect(1), 0.3);
                Assert.Equal(0, (double)xyu.TupleSelect(2), 0.2);
            }
        }

        [Fact]
        public void TheSteelSheetRobotGetsEveryNozzlesShiftOrAnErrorForAMissingPlate()
        {
            // The three images serve, in order, the set-up, the first trigger and the second
            // trigger, which lacks plate 2.
            GpSetUp(Plates(0, 0), Plates(6, -4), Plates(6, -4, 2));
            // With this calibration, a shift of -4 columns and 6 rows gives the expected -0.4 in
            // the X fields and 0.6 in the Y fields.
            HOperatorSet.WriteTuple(new[] { 0.1, 0, 0, 0, 0.1, 0 }, app.Config("calibrationGP.tup"));
            INIAPI.IniAPI.INIWriteValue(app.Config("SYSTEM.dat"), "SYSTEM", "GPXZZXX", "1470");
            INIAPI.IniAPI.INIWriteValue(app.Config("SYSTEM.dat"), "SYSTEM", "GPXZZXY", "310");
            Func<bool> offUi = app.ChangedOffUi("GPXZ5_X_Txt");
            app.ClickAndWait("AutoRun_Btn");
            try
            {
                using (var robot2 = new Peer(app.Port(2)))
                {
                    robot2.Send("GPCAMERA1\r\n");
                    string[] cmd = robot2.Line(60000).Split(';');
                    // The reply is "CMD" followed by five X, five Y and five U values.
                    Assert.Equal(16, cmd.Length);
                    Assert.Equal("CMD", cmd[0]);
                    for (int n = 0; n < 5; n++)
                    {
                        Assert.Equal(-0.4, double.Parse(cmd[1 + n]), 0.05);
                        Assert.Equal(0.6, double.Parse(cmd[6 + n]), 0.05);
                        Assert.Equal(0, double.Parse(cmd[11 + n]), 0.2);
                    }
                    Assert.True(App.Wait(() => app.Ui(() => app.Field<TextBox>("GPXZ5_X_Txt").Text) == cmd[5]));
                    Assert.False(offUi());

                    robot2.Send("GPCAMERA1\r\n");
                    // The image with a missing plate must yield a bare ERROR line instead of a
                    // command.
                    Assert.Equal("ERROR", robot2.Line(60000));
                }
            }
            finally
            {
                // The second click runs even when an assertion throws, undoing the toggle made
                // before the try.
                app.ClickAndWait("AutoRun_Btn");
            }
        }
    }
}
