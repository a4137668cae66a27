/*
 * Drives the running form through the App helper to check three things: that a shape model can be
 * created, found and saved; the nine-point pixel-to-robot calibration; and the rotation-centre
 * calibration. Cameras.Put queues one image per expected grab, and Cameras.Online restarts each
 * camera at its first image. A Peer on port 1 plays the robot's side of the line protocol,
 * answering "OK" to each command it reads. The calibrations find the model, so each test calls
 * CreateModel first and then checks the results it reads back from the config and ini files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HalconDotNet;
using Xunit;

namespace DALSAREX.Tests
{
    public class CalibrationTests
    {
        /// <summary>
        /// Every test acts on the one App.Current, so each sets up the model, camera choice and
        /// images it relies on.
        /// </summary>
        readonly App app = App.Current;

        /// <summary>创建模板 on a mark at (150, 160) of a 400 x 320 image: a circle dragged round it. Returns the model's origin.</summary>
        double[] CreateModel()
        {
            // CreateModel returns the area centre of ho_ModelRegion, which the tests treat as the
            // point a found model reports.
            app.CreateModel(new Pic(400, 320, 40).Mark(150, 160, 0, 220), 150, 160, 40);
            HTuple area, row, col;
            HOperatorSet.AreaCenter(app.Field<HObject>("ho_ModelRegion"), out area, out row, out col);
            return new double[] { row, col };
        }

        [Fact]
        public void AModelIsCreatedFoundMovedAndTurnedAndSavedForTheCamera()
        {
            // With hv_ModelID emptied, saving has no model, so the empty-model message must
            // appear.
            app.SetField("hv_ModelID", new HTuple());   // no model yet, as at the start
            app.Click("SaveMode_Btn");
            Assert.True(app.Message("模板为空，请重新创建模板！"));
            double[] origin = CreateModel();
            // A find reports the model origin, not the mark centre, so the origin's offset from
            // (150, 160) is turned by the same 0.6 rad; if the origin is (150, 160), off is (0, 0)
            // and the expected position is (200, 230).
            double[] off = Pic.Turn(origin[0] - 150, origin[1] - 160, 0.6);
            var moved = new Pic(400, 320, 40).Mark(200, 230, 0.6, 220);
            app.Show(moved);
            var args = new object[2];
            // FindShapeMode is invoked by reflection on the UI thread, and its first two out
            // values (row, column) are left in args.
            app.Ui(() => typeof(Form1).GetMethod("FindShapeMode").Invoke(app.Form, args));
            Assert.Equal(200 + off[0], (double)(HTuple)args[0], 1.0);
            Assert.Equal(230 + off[1], (double)(HTuple)args[1], 1.0);
            Assert.Contains("查找模板成功！", app.Ui(() => app.Field<TextBox>("Log_txt").Text));

            // The saved .shm is read back separately and searched over 0 to 6.29 rad in the shown
            // moved image, so both the file and the found angle are checked.
            app.ClickAndWait("SaveMode_Btn");
            HTuple model, row, col, angle, score;
            HOperatorSet.ReadShapeModel(app.Config("TMModeShape.shm"), out model);
            HOperatorSet.FindShapeModel(app.Field<HObject>("ho_SetImage"), model, 0, 6.29, 0.5, 1, 0.5, "least_squares", 0, 0.9, out row, out col, out angle, out score);
            // Both angles are compared in degrees: 0.6 rad is about 34.4°, within 1°.
            Assert.Equal(0.6 * 180 / Math.PI, (double)angle * 180 / Math.PI, 1.0);
            Assert.Equal(200 + off[0], (double)row, 1.0);
            Assert.True(File.Exists(app.Config("TMModeRegion.reg")));

            // A score of 0 must be refused; 0.5 is put back afterwards, so later finds still work.
            app.Ui(() => app.Field<NumericUpDown>("MinModeScore_nud").Value = 0);
            app.Click("Find_Mode");
            Assert.True(app.Message("请输入匹配分数！"));
            app.Ui(() => app.Field<NumericUpDown>("MinModeScore_nud").Value = 0.5m);
        }

        [Fact]
        public void NinePointCalibrationMapsTheMarksToTheRobotPositionsAndTheAoiCameraIsRefused()
        {
            // Camera 2 must be refused for calibration, and the button must become usable again.
            Cameras.Choose(2);
            app.Click("AutoBD_Btn");
            Assert.True(app.Message("请选择标定相机！"));
            Assert.True(App.Wait(() => app.Ui(() => app.Field<Button>("AutoBD_Btn").Enabled)));

            // a robot that never reports the move done: the calibration gives up and can be started again
            Func<bool> offUi = app.ChangedOffUi("AutoBD_Btn", "dataGridView1");
            // The silent peer reads "CAL" but never answers, so the run fails within 40 s and
            // AutoBD_Btn is enabled again.
            Cameras.Choose(0);
            using (var silent = new Peer(app.Port(1)))
            {
                app.Click("AutoBD_Btn");
                Assert.Equal("CAL", silent.Line());
                Assert.True(app.Message("相机0标定失败", 40000));
            }
            Assert.True(App.Wait(() => app.Ui(() => app.Field<Button>("AutoBD_Btn").Enabled)));

            // robot X/Y of the nine positions and where the camera sees the mark then
            double[][] robot = Enumerable.Range(0, 9).Select(i => app.Ini("POS", "POS" + i + "_Robot").Split(';').Skip(1).Select(double.Parse).ToArray()).ToArray();
            // Each POSi_Robot ini value is split on ';' with its first field dropped, and the next
            // two fields are robot X and Y. pixel is a linear map: row = 160 − X + 5Y, col = 200 +
            // 5X + Y. For example, robot (1, 0) gives pixel (159, 205).
            Func<double[], double[]> pixel = p => new[] { 160 - 1.0 * p[0] + 5 * p[1], 200 + 5 * p[0] + 1.0 * p[1] };
            // Image i shows the mark where pixel puts robot position i, so the i-th grab during
            // calibration matches the i-th move.
            Cameras.Put(0, robot.Select(p => new Pic(400, 320, 40).Mark(pixel(p)[0], pixel(p)[1], 0, 220)).ToArray());
            double[] origin = CreateModel();
            Cameras.Online();
            Cameras.Choose(0);
            // The old matrix is deleted, so the one read below must come from this run.
            File.Delete(app.Config("calibrationTM.tup"));
            using (var robot1 = new Peer(app.Port(1)))
            {
                app.Click("AutoBD_Btn");
                Assert.Equal("CAL", robot1.Line());
                robot1.Send("OK\r\n");
                for (int i = 0; i < 9; i++)
                {
                    // Each move command is the ini position followed by ";0", and it is
                    // acknowledged before the next one.
                    Assert.Equal(app.Ini("POS", "POS" + i + "_Robot") + ";0", robot1.Line());
                    robot1.Send("OK\r\n");
                }
                Assert.True(app.Message("相机0标定成功", 60000));
            }
            Assert.False(offUi());
            HTuple hom, x, y;
            HOperatorSet.ReadTuple(app.Config("calibrationTM.tup"), out hom);
            foreach (double[] p in robot)
            {
                // The matrix maps (column, row) of the found model position to robot (X, Y). The
                // found position is the mark centre plus the unturned origin offset, so that
                // offset is added back.
                HOperatorSet.AffineTransPoint2d(hom, pixel(p)[1] + origin[1] - 160, pixel(p)[0] + origin[0] - 150, out x, out y);
                Assert.Equal(p[0], (double)x, 0.05);
                Assert.Equal(p[1], (double)y, 0.05);
            }
        }

        [Fact]
        public void TheRotationCentreIsTheCentreOfTheTurnedMarks()
        {
            // The number of turns comes from XuanzhuanPosNum in the SYSTEM section.
            int turns = int.Parse(app.Ini("SYSTEM", "XuanzhuanPosNum"));
            // Mark i sits 60 px from (170, 210), turned by (i + 1) · 30°; for i = 0 this is
            // Turn(0, 60, π/6) = (−30, 52), so the mark is at (140, 262). Any model-origin offset
            // turns with the mark, so every found point stays on a circle around (170, 210).
            Func<int, double[]> at = i => { double[] d = Pic.Turn(0, 60, (i + 1) * Math.PI / 6); return new[] { 170 + d[0], 210 + d[1] }; };
            Cameras.Put(0, Enumerable.Range(0, turns).Select(i => new Pic(400, 320, 40).Mark(at(i)[0], at(i)[1], (i + 1) * Math.PI / 6, 220)).ToArray());
            CreateModel();
            Cameras.Online();
            Cameras.Choose(0);
            using (var robot1 = new Peer(app.Port(1)))
            {
                app.Click("XZZX_Btn");
                Assert.Equal("CAL", robot1.Line());
                robot1.Send("OK\r\n");
                for (int i = 0; i < turns; i++)
                {
                    // The robot is told to turn to (i + 1) · 30 degrees, which matches the turn
                    // drawn in image i.
                    Assert.Equal("CMD;0;0;" + (i + 1) * 30, robot1.Line());
                    robot1.Send("OK\r\n");
                }
                Assert.True(app.Message("相机0旋转中心标定完成!", 60000));
            }
            // TMXZZXX holds the centre's column (210) and TMXZZXY its row (170).
            Assert.Equal(210, double.Parse(app.Ini("SYSTEM", "TMXZZXX")), 0.5);
            Assert.Equal(170, double.Parse(app.Ini("SYSTEM", "TMXZZXY")), 0.5);
        }
    }
}
