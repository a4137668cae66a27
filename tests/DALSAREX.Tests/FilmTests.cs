/*
 * Tests film placement. FilmSetUp builds the model on the first disc, the test region, a spoke
 * circle tool on that disc and the model parameters, in the order a user would, and it must run
 * before the parameters are read or AutoRun is used. Each output file is deleted before its step,
 * so the waits prove the step wrote it again. AutoRun answers the robot's "TMCAMERA" with a "CMD"
 * shift or "ERROR". The last test calls Vision.spoke directly to check which ring edge each option
 * picks.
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
    public class FilmTests
    {
        readonly App app = App.Current;

        /// <summary>A film image: two dark round features of radius 30, moved by (dr, dc).</summary>
        static Pic Film(double dr, double dc, bool second = true)
        {
            // Grey 40 discs sit at (200, 200) and (260, 420) on a 200 background, both shifted by
            // (dr, dc).
            var pic = new Pic(640, 512, 200).Disc(200 + dr, 200 + dc, 30, 40);
            return second ? pic.Disc(260 + dr, 420 + dc, 30, 40) : pic;
        }

        /// <summary>
        /// Logged polls the log text until it contains the given text or App.Wait gives up.
        /// </summary>
        bool Logged(string text) { return App.Wait(() => app.Ui(() => app.Field<TextBox>("Log_txt").Text).Contains(text)); }

        /// <summary>The film set-up as a user does it: model, test region, spoke tool, model parameters.</summary>
        void FilmSetUp()
        {
            app.CreateModel(Film(0, 0), 200, 200, 45);
            app.ClickAndWait("SaveMode_Btn");
            File.Delete(app.Config("TMTestRegion.reg"));
            app.Click("TMTestRegion_btn");
            // The dragged region covers nearly all of the 640 × 512 image.
            app.Drag(5, 5, 505, 635);
            Assert.True(App.Wait(() => File.Exists(app.Config("TMTestRegion.reg"))));
            File.Delete(app.Config("TMCircleRoiRow.tup"));
            app.Click("CreatSpokeRegion_Btn");
            // The spoke is dragged from the first disc's centre out 30 columns, which matches the
            // disc radius.
            app.Drag(200, 200, 200, 230);
            Assert.True(App.Wait(() => File.Exists(app.Config("TMCircleRoiRow.tup")) && app.Ui(() => app.Field<Button>("CreatSpokeRegion_Btn").Enabled)));
            File.Delete(app.Config("TMModelXYU.tup"));
            app.ClickAndWait("CreatTMModelParam_btn");
        }

        [Fact]
        public void SpokeToolAndModelParametersGiveTheCentreAndAngleOfTheTwoFeatures()
        {
            FilmSetUp();
            Assert.True(Logged("测圆工具创建成功！"));
            HTuple xyu;
            HOperatorSet.ReadTuple(app.Config("TMModelXYU.tup"), out xyu);
            // xyu holds the midpoint of the two disc centres, column first: (200 + 420) / 2 = 310
            // and (200 + 260) / 2 = 230.
            Assert.Equal(310, (double)xyu.TupleSelect(0), 0.3);
            Assert.Equal(230, (double)xyu.TupleSelect(1), 0.3);
            // The angle, in degrees, comes from a row difference of 60 (negated) over a column
            // difference of 220, about −15.3°.
            Assert.Equal(Math.Atan2(-60, 220) * 180 / Math.PI, (double)xyu.TupleSelect(2), 0.2);

            // With only one disc, the parameters cannot be made.
            app.Show(Film(0, 0, false));
            app.Click("CreatTMModelParam_btn");
            Assert.True(app.Message("膜的模板参数创建失败！"));
        }

        [Fact]
        public void AutoRunAnswersTheFilmRobotWithTheShiftOrAnError()
        {
            FilmSetUp();
            // The calibration scales by 0.1, so robot X = 0.1 · column and Y = 0.1 · row. The
            // rotation centre is set to the model centre (310, 230).
            HOperatorSet.WriteTuple(new[] { 0.1, 0, 0, 0, 0.1, 0 }, app.Config("calibrationTM.tup"));
            INIAPI.IniAPI.INIWriteValue(app.Config("SYSTEM.dat"), "SYSTEM", "TMXZZXX", "310");
            INIAPI.IniAPI.INIWriteValue(app.Config("SYSTEM.dat"), "SYSTEM", "TMXZZXY", "230");
            // The first image is shifted 7 rows down and 5 columns left, so the expected reply is
            // X = −0.5, Y = 0.7 and angle 0. The blank second image must give "ERROR".
            Cameras.Put(0, Film(7, -5), new Pic(640, 512, 200));
            Cameras.Online();
            Func<bool> offUi = app.ChangedOffUi("TM_X_Text");
            // The count of the private static Models table of HOperatorSet must be the same after
            // the run as before it.
            var models = (System.Collections.IDictionary)typeof(HOperatorSet).GetField("Models", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            int modelCount = models.Count;
            app.ClickAndWait("AutoRun_Btn");
            Assert.Equal("运行中...", app.Ui(() => app.Field<Button>("AutoRun_Btn").Text));
            try
            {
                using (var robot1 = new Peer(app.Port(1)))
                {
                    robot1.Send("TMCAMERA\r\n");
                    string[] cmd = robot1.Line().Split(';');
                    Assert.Equal("CMD", cmd[0]);
                    Assert.Equal(-0.5, double.Parse(cmd[1]), 0.05);
                    Assert.Equal(0.7, double.Parse(cmd[2]), 0.05);
                    Assert.Equal(0, double.Parse(cmd[3]), 0.1);
                    // TM_X_Text must show the same X string that was sent to the robot.
                    Assert.True(App.Wait(() => app.Ui(() => app.Field<TextBox>("TM_X_Text").Text) == cmd[1]));

                    robot1.Send("TMCAMERA\r\n");
                    Assert.Equal("ERROR", robot1.Line());
                    Assert.True(Logged("贴膜检测异常！"));
                }
                Assert.Equal(modelCount, models.Count);
                Assert.False(offUi());
            }
            finally
            {
                // AutoRun is stopped in finally, so a failed assertion does not leave it running
                // for other tests.
                app.ClickAndWait("AutoRun_Btn");
            }
            Assert.Equal("自动运行", app.Ui(() => app.Field<Button>("AutoRun_Btn").Text));
        }

        [Fact]
        public void SpokeFindsTheEdgeChosenByDirectionTransitionAndSelect()
        {
            // dark disc (r < 40), bright ring (40..50, strong inner edge), medium outside
            var ring = new Pic(200, 200, 150).Disc(100, 100, 50, 220).Disc(100, 100, 40, 20);
            HObject img;
            HOperatorSet.ReadImage(out img, ring.Save(Path.Combine(Path.GetTempPath(), "dalsarex-ring.png")));
            // There are 37 angles at 10° steps, so the last equals the first and closes the
            // circle. The points lie at radius 45, between the edges at 40 and 50, with rows
            // taking minus sine.
            double[] phi = Enumerable.Range(0, 37).Select(i => i * Math.PI / 18).ToArray();
            HTuple rows = phi.Select(p => 100 - 45 * Math.Sin(p)).ToArray(), cols = phi.Select(p => 100 + 45 * Math.Cos(p)).ToArray();
            var vision = new Vision();
            Func<string, string, string, double> radius = (direct, transition, select) =>
            {
                HObject calipers;
                HTuple r, c, type;
                // Vision.spoke is asked for 24 calipers, and each must yield one edge point of a
                // fitted circle.
                vision.spoke(img, out calipers, 24, 40, 5, 1, 20, transition, select, rows, cols, direct, out r, out c, out type);
                Assert.Equal(24, r.Length);
                Assert.Equal("circle", type.S);
                // The radius returned is the mean distance of the edge points from (100, 100).
                return Enumerable.Range(0, r.Length).Average(i => Math.Sqrt(Math.Pow(r.D(i) - 100, 2) + Math.Pow(c.D(i) - 100, 2)));
            };
            // Going outward, 20→220 at radius 40 is the positive edge and 220→150 at radius 50 the
            // negative one. Going inward, "first" meets 50 and "last" meets 40. "max" picks the
            // stronger step: a jump of 200 at 40 against 70 at 50. Inward, the only positive edge
            // is at 50.
            Assert.Equal(40, radius("outer", "positive", "first"), 0.6);
            Assert.Equal(50, radius("outer", "negative", "first"), 0.6);
            Assert.Equal(50, radius("inner", "all", "first"), 0.6);
            Assert.Equal(40, radius("inner", "all", "last"), 0.6);
            Assert.Equal(40, radius("outer", "all", "max"), 0.6);
            Assert.Equal(50, radius("inner", "positive", "max"), 0.6);
        }
    }
}
