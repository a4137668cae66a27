/*
 * Checks connecting and disconnecting the three cameras, single and continuous grabbing, loading
 * and saving images, and saving exposure times through the form. Cameras.Put fills a camera's
 * image folder, Online reconnects so each camera starts again at its first image, and Choose
 * selects the camera in Camera_Cmb. Both properties read controls on the UI thread.
 */
using System.IO;
using System.Windows.Forms;
using HalconDotNet;
using Xunit;

namespace DALSAREX.Tests
{
    public class CameraTests
    {
        readonly App app = App.Current;

        /// <summary>
        /// Connect_Btn shows the next action: "脱机" (offline) while connected and "联机" (online)
        /// while not.
        /// </summary>
        string ConnectText { get { return app.Ui(() => app.Field<Button>("Connect_Btn").Text); } }
        bool GrabEnabled { get { return app.Ui(() => app.Field<Button>("GrabOne_btn").Enabled && app.Field<Button>("GrabContinue_btn").Enabled); } }

        [Fact]
        public void OnlineOpensTheThreeCamerasOfflineClosesThemAndAMissingCameraFails()
        {
            Cameras.Online();
            Assert.Equal("脱机", ConnectText);
            Assert.True(GrabEnabled);
            Assert.Contains("复检相机连接成功！", app.Ui(() => app.Field<TextBox>("Log_txt").Text));
            app.Click("Connect_Btn");
            Assert.True(app.Message("脱机成功！"));
            Assert.Equal("联机", ConnectText);

            // Without camera 1's folder, connecting must fail. GrabOne_btn is enabled by hand
            // first, so the test can see that the failure disables it.
            Directory.Delete(Cameras.Folder(1), true);
            app.Ui(() => { app.Field<Button>("GrabOne_btn").Enabled = true; });
            app.Click("Connect_Btn");
            Assert.True(app.Message("相机连接失败！"));
            Assert.Equal("联机", ConnectText);
            Assert.False(app.Ui(() => app.Field<Button>("GrabOne_btn").Enabled));
        }

        [Fact]
        public void GrabShowsTheChosenCamerasNextImageAndContinuousGrabGoesOnUntilStopped()
        {
            var first = new Pic(80, 60, 30).Disc(20, 30, 8, 220);
            var second = new Pic(90, 70, 200);
            // The two images differ in size, so each grab can be identified; camera 1 serves them
            // in order.
            Cameras.Put(1, first, second);
            Cameras.Online();
            Cameras.Choose(1);
            app.ClickAndWait("GrabOne_btn");
            Assert.Equal(first.P, Pic.Pixels(app.Field<HObject>("ho_SetImage")));
            app.ClickAndWait("GrabOne_btn");
            Assert.Equal(second.P, Pic.Pixels(app.Field<HObject>("ho_SetImage")));

            app.ClickAndWait("GrabContinue_btn");
            Assert.Equal("采集中...", app.Ui(() => app.Field<Button>("GrabContinue_btn").Text));
            // Size is 0 while an image is being replaced. Continuous grabbing must show both sizes
            // in turn: 80 · 60 = 4800 pixels, then 90 · 70 = 6300.
            Assert.True(App.Wait(() => Pic.Size(app.Field<HObject>("ho_SetImage")) == first.P.Length));
            Assert.True(App.Wait(() => Pic.Size(app.Field<HObject>("ho_SetImage")) == second.P.Length));
            // A second click stops continuous grabbing and puts the button text back.
            app.ClickAndWait("GrabContinue_btn");
            Assert.Equal("连续采集", app.Ui(() => app.Field<Button>("GrabContinue_btn").Text));

            app.Click("Connect_Btn");
            Assert.True(app.Message("脱机成功！"));
            // The log is cleared, so the failure text found below can only come from this grab
            // while offline.
            app.Ui(() => app.Field<TextBox>("Log_txt").Clear());
            app.ClickAndWait("GrabOne_btn");
            Assert.Contains("图像采集失败！", app.Ui(() => app.Field<TextBox>("Log_txt").Text));
        }

        [Fact]
        public void ASavedImageLoadsAgainWithTheSamePixels()
        {
            var pic = new Pic(70, 50, 90).Rect(10, 10, 30, 40, 250).Disc(25, 50, 9, 5);
            string png = pic.Save(Path.Combine(Path.GetTempPath(), "dalsarex-j5.png"));
            string bmp = Path.Combine(Path.GetTempPath(), "dalsarex-j5.bmp");
            // The old .bmp is removed, so File.Exists shows that this save wrote it.
            File.Delete(bmp);
            app.Click("LoadImage_Btn");
            app.FileDialog(png);
            Assert.True(App.Wait(() => app.Field<HObject>("ho_SetImage").CountObj() == 1));
            Assert.Equal(pic.P, Pic.Pixels(app.Field<HObject>("ho_SetImage")));
            app.Click("SaveImage_Btn");
            app.FileDialog(bmp);
            Assert.True(App.Wait(() => File.Exists(bmp)));
            // The image is disposed, so a count of 1 afterwards shows that the .bmp was loaded
            // again.
            app.Ui(() => app.Field<HObject>("ho_SetImage").Dispose());
            app.Click("LoadImage_Btn");
            app.FileDialog(bmp);
            Assert.True(App.Wait(() => app.Field<HObject>("ho_SetImage").CountObj() == 1));
            Assert.Equal(pic.P, Pic.Pixels(app.Field<HObject>("ho_SetImage")));
        }

        [Fact]
        public void ExposureIsShownAndSavedForTheChosenCameraAndAnEmptyFieldSavesNothing()
        {
            Cameras.Choose(1);
            // Camera index 1 maps to key ExposureTime2, that is, index plus one.
            Assert.Equal(app.Ini("Camera", "ExposureTime2"), app.Ui(() => app.Field<TextBox>("ExpTime_Txt").Text));
            app.Ui(() => app.Field<TextBox>("ExpTime_Txt").Text = "777");
            app.ClickAndWait("SaveExpTime_Btn");
            Assert.Equal("777", app.Ini("Camera", "ExposureTime2"));
            Cameras.Choose(2);
            app.Ui(() => app.Field<TextBox>("ExpTime_Txt").Text = "");
            app.Click("SaveExpTime_Btn");
            Assert.True(app.Message("请输入曝光时间！"));
            // An empty field must leave ExposureTime3 as it was rather than clear it.
            Assert.NotEqual("", app.Ini("Camera", "ExposureTime3"));
            Cameras.Choose(1);
            Assert.Equal("777", app.Ui(() => app.Field<TextBox>("ExpTime_Txt").Text));
            // A non-numeric value is refused, and the saved 777 stays.
            app.Ui(() => app.Field<TextBox>("ExpTime_Txt").Text = "7x7");
            app.Click("SaveExpTime_Btn");
            Assert.True(app.Message("曝光时间设置失败！"));
            Assert.Equal("777", app.Ini("Camera", "ExposureTime2"));
        }
    }
}
