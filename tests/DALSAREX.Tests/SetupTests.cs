/*
 * Tests for the set-up buttons on the main form: each test prepares files and camera images,
 * clicks a button through the shared App driver, then checks the written region or parameter
 * files, the message boxes or the log. Several tests delete the output file first, so a later
 * existence check proves the click wrote it. The last test calls the form's circle fit through
 * reflection and reads the out arguments back from the argument array.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HalconDotNet;
using Xunit;

namespace DALSAREX.Tests
{
    public class SetupTests
    {
        readonly App app = App.Current;

        /// <summary>
        /// Reads a saved region file and returns its pixel area, or -1 when the area tuple does not
        /// hold exactly one value.
        /// </summary>
        static long Area(string file)
        {
            HObject region;
            HTuple area, row, col;
            HOperatorSet.ReadRegion(out region, file);
            HOperatorSet.AreaCenter(region, out area, out row, out col);
            return area.TupleLength() == 1 ? (long)area : -1;
        }

        [Fact]
        public void TheDrawnTestRegionIsSavedOnlyForTheFilmCameraWithAnImage()
        {
            // Deleting the region first makes the wait below succeed only on a file written by
            // this click.
            File.Delete(app.Config("TMTestRegion.reg"));
            // Camera 1 must be refused first; camera 0 with its image disposed must then report
            // empty image data.
            Cameras.Choose(1);
            app.Click("TMTestRegion_btn");
            Assert.True(app.Message("请选择贴膜相机！"));
            Cameras.Choose(0);
            app.Ui(() => app.Field<HObject>("ho_SetImage").Dispose());
            app.Click("TMTestRegion_btn");
            Assert.True(app.Message("图像数据空！"));

            app.Show(new Pic(320, 256, 80));
            app.Click("TMTestRegion_btn");
            app.Drag(10, 20, 40, 60);
            Assert.True(App.Wait(() => File.Exists(app.Config("TMTestRegion.reg"))));
            // The drag spans rows 10 to 40 and columns 20 to 60, inclusive, so the saved rectangle
            // holds 31 × 41 = 1271 pixels.
            Assert.Equal(31 * 41, Area(app.Config("TMTestRegion.reg")));
            Assert.True(App.Wait(() => app.Ui(() => app.Field<TextBox>("Log_txt").Text).Contains("贴膜ROI区域创建成功！")));
        }

        [Fact]
        public void TheMarkRegionHoldsTheBrightMarksInTheDrawnRectangle()
        {
            File.Delete(app.Config("PCBLineRegion.reg"));
            Cameras.Choose(2);
            // Three bright discs of radius 13 on a dark image; the drag below covers the discs at
            // (100, 80) and (110, 220) but not the one at (20, 20).
            app.Show(new Pic(320, 256, 60).Disc(100, 80, 13, 240).Disc(110, 220, 13, 240).Disc(20, 20, 13, 240));
            app.ClearMessages();
            app.Click("CreatPCBLine_Btn");
            app.Drag(70, 50, 140, 260);
            Assert.True(App.Wait(() => File.Exists(app.Config("PCBLineRegion.reg"))));
            HObject disc;
            HOperatorSet.GenCircle(out disc, 0, 0, 13);
            // Only the two enclosed discs may be kept, so the area must be twice that of one
            // radius-13 circle.
            Assert.Equal(2 * disc.O.OfType<Region>().Single().Area, Area(app.Config("PCBLineRegion.reg")));
            Assert.Empty(app.Messages);
        }

        [Fact]
        public void TheTestRoisAreShownAndAMissingFileIsReported()
        {
            HObject rois;
            // Two rectangles, (10,10)-(60,80) and (10,100)-(60,170), are written as the test ROI
            // file the button shows.
            HOperatorSet.GenRectangle1(out rois, new[] { 10, 10 }, new[] { 10, 100 }, new[] { 60, 60 }, new[] { 80, 170 });
            HOperatorSet.WriteRegion(rois, app.Config("AOITestROIS.reg"));
            Cameras.Choose(2);
            app.Show(new Pic(200, 100, 0));
            app.ClearMessages();
            app.ClickAndWait("ShowTestRectangle_Btn");
            Assert.Empty(app.Messages);
            File.Delete(app.Config("AOITestROIS.reg"));
            app.Click("ShowTestRectangle_Btn");
            Assert.True(app.Message("显示异常，请确认文件是否存在！"));
        }

        [Fact]
        public void AoiParametersAreSavedToSystemDat()
        {
            string[] fields = { "StandardX", "StandardY", "StandardU", "PrecisionXY", "PrecisionU" };
            for (int i = 0; i < fields.Length; i++)
            {
                // The copy gives each lambda this iteration's value instead of the shared loop
                // variable, so the fields get "1.0" to "1.4".
                int k = i;
                app.Ui(() => app.Field<TextBox>(fields[k] + "_Txt").Text = "1." + k);
            }
            app.ClickAndWait("SaveAOIParam_Btn");
            for (int i = 0; i < fields.Length; i++)
                Assert.Equal("1." + i, app.Ini("AOIParam", fields[i]));
        }

        [Fact]
        public void BestCircleFitsNoisyPointsAndNeedsEnoughOfThem()
        {
            var rnd = new Random(7);
            // Points at angles 0 to 5.75 rad in steps of 0.25 on a circle of radius 40 centred at
            // row 200, column 150, each jittered by up to ±0.5.
            double[] rows = Enumerable.Range(0, 24).Select(i => 200 - 40 * Math.Sin(i * 0.25) + rnd.NextDouble() - 0.5).ToArray();
            double[] cols = Enumerable.Range(0, 24).Select(i => 150 + 40 * Math.Cos(i * 0.25) + rnd.NextDouble() - 0.5).ToArray();
            MethodInfo fit = typeof(Form1).GetMethod("pts_to_best_circle");
            // Slots 0 and 5 to 7 are out parameters; reflection writes their results back into
            // this array.
            object[] args = { null, new HTuple(rows), new HTuple(cols), new HTuple(20), new HTuple("circle"), null, null, null };
            fit.Invoke(app.Form, args);
            Assert.Equal(200, (double)(HTuple)args[5], 0.5);
            Assert.Equal(150, (double)(HTuple)args[6], 0.5);
            Assert.Equal(40, (double)(HTuple)args[7], 0.5);
            Assert.Equal(1, ((HObject)args[0]).CountObj());

            // With 19 points against the argument 20 the fit must give no region and radius 0,
            // while 24 points succeed.
            args = new object[] { null, new HTuple(rows.Take(19).ToArray()), new HTuple(cols.Take(19).ToArray()), new HTuple(20), new HTuple("circle"), null, null, null };
            fit.Invoke(app.Form, args);
            Assert.Equal(0, ((HObject)args[0]).CountObj());
            Assert.Equal(0, (int)(HTuple)args[7]);
        }
    }
}
