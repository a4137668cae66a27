/*
 * Drives the running Form1 through its AOI work: rectification through a reflected call to
 * MapImage, reference values from a dragged rectangle, and automatic reinspection answered on the
 * PLC port. Board draws the synthetic camera images, and SetUpFiles writes the two region files
 * into the Config folder before a test that needs them. The pose file and the calibration folder
 * are changed in place and put back in finally blocks, because the App fixture and its Form1 serve
 * every test in the run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using HalconDotNet;
using Xunit;

namespace DALSAREX.Tests
{
    public class AoiTests
    {
        readonly App app = App.Current;
        /// <summary>
        /// Every sheet's holes are centred on this row; sheet j is centred on column SheetCols[j],
        /// and its reference holes sit 320 px to the left of that.
        /// </summary>
        const int SheetRow = 1400;
        static readonly int[] SheetCols = { 800, 1900, 3000 };

        /// <summary>A 3840 x 2748 AOI image: two bright marks; per sheet two dark reference holes 320 px to its left and,
        /// unless missing, the sheet's two holes 80 px apart, turned or shifted for one sheet.</summary>
        static Pic Board(int turned = -1, int missing = -1, int shifted = -1)
        {
            var pic = new Pic(3840, 2748, 180).Disc(200, 1000, 13, 240).Disc(200, 2800, 13, 240);
            for (int j = 0; j < 3; j++)
            {
                int sc = SheetCols[j];
                // The reference holes are drawn even for a missing sheet, so only the sheet's own
                // pair disappears.
                pic.Disc(SheetRow - 60, sc - 320, 18, 40).Disc(SheetRow + 60, sc - 320, 18, 40);
                if (j == missing) continue;
                // With no turn, both holes lie on the sheet's row, 40 px either side of its
                // centre. Turning the offset by 5 degrees moves them in opposite directions about
                // that centre.
                double[] d = Pic.Turn(0, 40, j == turned ? 5 * Math.PI / 180 : 0);
                int dx = j == shifted ? 20 : 0;
                pic.Disc(SheetRow + d[0], sc + dx + d[1], 30, 40).Disc(SheetRow - d[0], sc + dx - d[1], 30, 40);
            }
            return pic;
        }

        static void SetUpFiles()
        {
            HObject marks, rois;
            // This rectangle spans rows 150–250 and columns 900–2900, which covers the two bright
            // marks at (200, 1000) and (200, 2800). The three ROIs are 300 x 300 squares centred
            // on each sheet's holes.
            HOperatorSet.GenRectangle1(out marks, 150, 900, 250, 2900);
            HOperatorSet.WriteRegion(marks, App.Current.Config("PCBLineRegion.reg"));
            HOperatorSet.GenRectangle1(out rois, new[] { 1250, 1250, 1250 }, new[] { 650, 1750, 2850 }, new[] { 1550, 1550, 1550 }, new[] { 950, 2050, 3150 });
            HOperatorSet.WriteRegion(rois, App.Current.Config("AOITestROIS.reg"));
        }

        [Fact]
        public void RectificationWithTheShippedCalibrationGivesTheImageBackAndATurnedPoseTurnsIt()
        {
            var pic = new Pic(3840, 2748, 0).Disc(1000, 1500, 20, 255);
            HObject image;
            HOperatorSet.ReadImage(out image, pic.Save(Path.Combine(Path.GetTempPath(), "dalsarex-aoi.png")));
            var args = new object[] { image, null };
            // MapImage's second parameter is an output, so reflection writes the result back into
            // args[1]. With the shipped calibration, the rectified image must equal the input
            // pixel for pixel.
            typeof(Form1).GetMethod("MapImage").Invoke(app.Form, args);
            Assert.Equal(pic.P, Pic.Pixels((HObject)args[1]));

            string pose = Path.Combine(app.Dir, "AOICameracal", "OKPose.dat"), kept = File.ReadAllText(pose);
            try
            {
                // This sets the pose's gamma to 3 degrees. Output pixel (r, c) then samples the
                // camera at row sin·c + cos·r, column cos·c − sin·r, so the disc at (1000, 1500)
                // appears near (920.1, 1550.3).
                File.WriteAllText(pose, kept.Replace("r 0 0 0", "r 0 0 3"));
                typeof(Form1).GetMethod("MapImage").Invoke(app.Form, args);
            }
            finally { File.WriteAllText(pose, kept); }
            HObject disc;
            HTuple area, row, col;
            HOperatorSet.Threshold((HObject)args[1], out disc, 128, 255);
            HOperatorSet.AreaCenter(disc, out area, out row, out col);
            double g = 3 * Math.PI / 180;
            // The tolerance is one pixel on the centroid of the thresholded disc.
            Assert.Equal(Math.Cos(g) * 1000 - Math.Sin(g) * 1500, (double)row, 1.0);
            Assert.Equal(Math.Sin(g) * 1000 + Math.Cos(g) * 1500, (double)col, 1.0);
        }

        [Fact]
        public void ReferenceValuesComeFromOneSheetAndMissingCalibrationFails()
        {
            SetUpFiles();
            Cameras.Choose(2);
            app.Show(Board());
            // The box is emptied first so that the Wait below notices the new value.
            app.Ui(() => app.Field<TextBox>("StandardX_Txt").Text = "");
            app.Click("CreatStandard_btn");
            // This rectangle (rows 1200–1600, columns 440–900) encloses only the first sheet: its
            // reference holes at column 480 and its holes at 760 and 840. The expected reference X
            // is therefore 800 − 480 = 320, with no Y offset and no turn.
            app.Drag(1200, 440, 1600, 900);
            Assert.True(App.Wait(() => app.Ui(() => app.Field<TextBox>("StandardX_Txt").Text) != ""));
            Assert.Equal(320, double.Parse(app.Ui(() => app.Field<TextBox>("StandardX_Txt").Text)), 0.3);
            Assert.Equal(0, double.Parse(app.Ui(() => app.Field<TextBox>("StandardY_Txt").Text)), 0.3);
            Assert.Equal(0, double.Parse(app.Ui(() => app.Field<TextBox>("StandardU_Txt").Text)), 0.2);

            string cal = Path.Combine(app.Dir, "AOICameracal");
            // With the calibration folder moved away, rectification has to fail with the first
            // message, and the reference step afterwards with the second.
            Directory.Move(cal, cal + ".away");
            try
            {
                app.Click("CreatStandard_btn");
                Assert.True(app.Message("矫正图像失败，请确认标定文件是否存在！"));
                app.Drag(1200, 440, 1600, 900);
                Assert.True(app.Message("创建参考值失败！"));
            }
            finally { Directory.Move(cal + ".away", cal); }
        }

        [Fact]
        public void ReinspectionPassesGoodSheetsAndNamesTurnedShiftedAndMissingOnes()
        {
            SetUpFiles();
            string[] fields = { "StandardX_Txt", "StandardY_Txt", "StandardU_Txt", "PrecisionXY_Txt", "PrecisionU_Txt" };
            // A precision of 0.1 px and 1 degree fails the 20 px shift and the 5 degree turn,
            // while the good sheets still pass.
            string[] values = { "320", "0", "0", "0.1", "1" };
            app.Ui(() => { for (int i = 0; i < 5; i++) app.Field<TextBox>(fields[i]).Text = values[i]; });
            Cameras.Put(2, Board(), Board(turned: 1), Board(missing: 0, shifted: 2));
            Cameras.Online();
            Func<bool> offUi = app.ChangedOffUi("AOIReuslt_Txt");
            app.ClickAndWait("AutoRun_Btn");
            try
            {
                using (var plc = new Peer(app.Port(3)))
                {
                    plc.Send("AOICAMERA\r\n");
                    // The first board is good and gets OK. The second has sheet index 1 turned,
                    // reported as CMD;2, so the sheet numbers sent are 1-based.
                    Assert.Equal("OK", plc.Line(60000));
                    plc.Send("AOICAMERA\r\n");
                    Assert.Equal("CMD;2", plc.Line(60000));
                    Assert.True(App.Wait(() => app.Ui(() => app.Field<TextBox>("AOIReuslt_Txt").Text) == "2"));
                    // This checks that the result box was updated only on the UI thread.
                    Assert.False(offUi());
                    app.Click("Manual_Btn");
                    // After Manual_Btn, the third board is expected to name sheet 1 (missing) and
                    // sheet 3 (shifted).
                    Assert.Equal("CMD;1;3", plc.Line(60000));
                }
            }
            finally
            {
                // This second click runs in finally, so it happens even when an assertion fails.
                app.ClickAndWait("AutoRun_Btn");
            }
        }
    }
}
