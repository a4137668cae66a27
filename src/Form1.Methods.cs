/*
 * Handles the form's TCP server callbacks and its HALCON vision routines. Data received on
 * channels 2 and 3 is moved onto the UI thread, decoded as UTF-8, and shown in the step label. It
 * is then passed to a per-channel command parser that sets shared flags (mes_Movedone, bRunTM,
 * bRunGP with GPROW, bRunAOI), which other code polls. Connect and disconnect callbacks set or
 * clear Currentclient1 to Currentclient3. GrabOne fills the shared ho_SetImage from the
 * acquisition handle picked by CAMIndex, and CreatShapeMode and FindShapeMode both need that image
 * in hv_SetWindowHandle first. FindShapeMode reads the form's hv_ModelID field, so the model built
 * by CreatShapeMode reaches it only if the caller passes that field as the out argument.
 */
using HalconDotNet;
using System;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using THSharing;

namespace DALSAREX
{
    public partial class Form1 : Form
    {
        #region 方法

        /// <summary>
        /// TCP报文交互2
        /// </summary>
        /// <param name="_tcpclient"></param>
        /// <param name="_bytesMsg"></param>
        /// <param name="_length"></param>
        private void server_OnReceived2(TcpClient _tcpclient, byte[] _bytesMsg, Int32 _length)
        {
            // Socket callbacks arrive off the UI thread, so the method re-enters itself through
            // Invoke, which blocks the caller until the UI thread has run it; Currentclient2 and
            // the command flags are therefore always written on the UI thread.
            if (InvokeRequired)
            {
                OnRECEIVED method = new OnRECEIVED(server_OnReceived2);
                Invoke(method, new object[] { _tcpclient, _bytesMsg, _length });
            }
            else
            {
                string RemotePoint = _tcpclient.Client.RemoteEndPoint.ToString();
                // Only the first _length bytes are decoded; anything after them in the buffer is
                // ignored.
                string strReceive = Encoding.UTF8.GetString(_bytesMsg, 0, _length);
                // Records the sender as channel 2's current client, the same field that
                // server_OnConnected2 sets and server_OnDisconnected2 clears.
                Currentclient2 = _tcpclient;


                string showmes = "Receive data(" + RemotePoint + ")" + DateTime.Now.ToShortTimeString() + "：" + strReceive;
                // BeginInvoke queues the display update without waiting; the "标定步骤," prefix is the
                // key that mainUpdateUI_Display splits off at the first comma.
                BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤," + showmes);


                // The whole decoded string goes to the parser, so a command only matches if it
                // arrives in one receive with nothing merged before or after it.
                m_TCP2_NewDataEvents(strReceive);
            }
        }

        /// <summary>
        /// TCP报文交互3
        /// </summary>
        /// <param name="_tcpclient"></param>
        /// <param name="_bytesMsg"></param>
        /// <param name="_length"></param>
        private void server_OnReceived3(TcpClient _tcpclient, byte[] _bytesMsg, Int32 _length)
        {
            if (InvokeRequired)
            {
                OnRECEIVED method = new OnRECEIVED(server_OnReceived3);
                Invoke(method, new object[] { _tcpclient, _bytesMsg, _length });
            }
            else
            {
                // Same path as channel 2, but it stores Currentclient3 and dispatches to the
                // channel 3 parser.
                string RemotePoint = _tcpclient.Client.RemoteEndPoint.ToString();
                string strReceive = Encoding.UTF8.GetString(_bytesMsg, 0, _length);
                Currentclient3 = _tcpclient;


                string showmes = "Receive data(" + RemotePoint + ")" + DateTime.Now.ToShortTimeString() + "：" + strReceive;
                BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤," + showmes);



                m_TCP3_NewDataEvents(strReceive);
            }
        }

        /// <summary>
        /// 外部上下料TCP关闭连接 
        /// </summary>
        /// <param name="_ipport"></param>
        private void server_OnDisconnected1(string _ipport)
        {
            // The _ipport argument is not used; whichever client disconnects, the stored client
            // for this channel is cleared on the UI thread.
            if (!this.InvokeRequired)
            {
                Currentclient1 = null;
            }
            else
            {
                OnDISCONNECTED method = new OnDISCONNECTED(server_OnDisconnected1);
                this.Invoke(method, new object[] { _ipport });
            }
        }

        /// <summary>
        /// 内部上下料TCP关闭连接 
        /// </summary>
        /// <param name="_ipport"></param>
        private void server_OnDisconnected2(string _ipport)
        {
            if (!this.InvokeRequired)
            {
                Currentclient2 = null;
            }
            else
            {
                OnDISCONNECTED method = new OnDISCONNECTED(server_OnDisconnected2);
                this.Invoke(method, new object[] { _ipport });
            }
        }

        /// <summary>
        /// 内部上下料TCP关闭连接 
        /// </summary>
        /// <param name="_ipport"></param>
        private void server_OnDisconnected3(string _ipport)
        {
            if (!this.InvokeRequired)
            {
                Currentclient3 = null;
            }
            else
            {
                OnDISCONNECTED method = new OnDISCONNECTED(server_OnDisconnected3);
                this.Invoke(method, new object[] { _ipport });
            }
        }

        /// <summary>
        /// 外部上下料TCP建立连接
        /// </summary>
        /// <param name="_tcpclient"></param>
        private void server_OnConnected1(TcpClient _tcpclient)
        {


            // Runs on the UI thread through Invoke, like the receive handlers, so the stored
            // client is never written from the socket thread.
            if (!this.InvokeRequired)
            {
                Currentclient1 = _tcpclient;
            }
            else
            {
                OnCONNECTED method = new OnCONNECTED(server_OnConnected1);
                this.Invoke(method, new object[] { _tcpclient });
            }
        }

        /// <summary>
        /// 内部上下料TCP建立连接
        /// </summary>
        /// <param name="_tcpclient"></param>
        private void server_OnConnected2(TcpClient _tcpclient)
        {


            if (!this.InvokeRequired)
            {
                Currentclient2 = _tcpclient;
            }
            else
            {
                OnCONNECTED method = new OnCONNECTED(server_OnConnected2);
                this.Invoke(method, new object[] { _tcpclient });
            }
        }

        /// <summary>
        /// 内部上下料TCP建立连接
        /// </summary>
        /// <param name="_tcpclient"></param>
        private void server_OnConnected3(TcpClient _tcpclient)
        {


            if (!this.InvokeRequired)
            {
                Currentclient3 = _tcpclient;
            }
            else
            {
                OnCONNECTED method = new OnCONNECTED(server_OnConnected3);
                this.Invoke(method, new object[] { _tcpclient });
            }
        }


        /// <summary>
        /// 外部上下料TCP服务端数据交互
        /// </summary>
        /// <param name="e"></param>
        private void m_TCP1_NewDataEvents(string e)
        {
            // Unlike the other two parsers, this one keeps the message in the form field msg, and
            // it also empties the field str1 on every message received on channel 1.
            msg = e;
            str1 = "";
            switch (msg)
            {

                // Matching is exact and includes the trailing CRLF; "OK", "OK\n" or "ok\r\n" fall
                // through and change nothing.
                case "OK\r\n":
                    mes_Movedone = true;
                    break;

                // Only raises the flag; whatever consumes bRunTM is responsible for resetting it.
                case "TMCAMERA\r\n":
                    bRunTM = true;
                    break;

            }

        }

        /// <summary>
        /// 内部上下料TCP服务端数据交互
        /// </summary>
        /// <param name="e"></param>
        private void m_TCP2_NewDataEvents(string e)
        {
            string msg = e;
            switch (msg)
            {

                case "OK\r\n":
                    mes_Movedone = true;
                    break;

                // Each GPCAMERA command sets the same run flag plus a row number from 1 to 5. For
                // example, "GPCAMERA3\r\n" gives GPROW = 3, and an unknown suffix leaves the
                // previous GPROW untouched.
                case "GPCAMERA1\r\n":
                    bRunGP = true;
                    GPROW = 1;
                    break;
                case "GPCAMERA2\r\n":
                    bRunGP = true;
                    GPROW = 2;
                    break;
                case "GPCAMERA3\r\n":
                    bRunGP = true;
                    GPROW = 3;
                    break;
                case "GPCAMERA4\r\n":
                    bRunGP = true;
                    GPROW = 4;
                    break;
                case "GPCAMERA5\r\n":
                    bRunGP = true;
                    GPROW = 5;
                    break;


            }


        }

        /// <summary>
        /// 内部上下料TCP服务端数据交互
        /// </summary>
        /// <param name="e"></param>
        private void m_TCP3_NewDataEvents(string e)
        {
            string msg = e;
            switch (msg)
            {

                // All three channels write the same mes_Movedone flag, so an OK on any channel
                // sets it.
                case "OK\r\n":
                    mes_Movedone = true;
                    break;

                case "AOICAMERA\r\n":
                    bRunAOI = true;
                    break;

            }


        }

        /// <summary>
        /// 矫正图像
        /// </summary>
        /// <param name="ho_Image">原始图像</param>
        /// <param name="ho_MapImage">矫正图像</param>
        public void MapImage(HObject ho_Image, out HObject ho_MapImage)
        {
            // Local iconic variables 
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_MapImage);
            // ho_MapImage is created and disposed immediately, so if the try block fails early the
            // caller receives a disposed empty object rather than null.
            ho_MapImage.Dispose();
            try
            {
                HObject hObjPlaneMapData;   //映射图
                string path = Application.StartupPath;

                // Local control variables 

                HTuple CamParametersOK = null;
                HTuple PoseOK = null;

                HOperatorSet.GenEmptyObj(out hObjPlaneMapData);
                // The calibration files are resolved under the application's startup folder; if
                // either one is missing, an exception is raised here and handled by the catch
                // below.
                HOperatorSet.ReadCamPar(path + "\\AOICameracal\\OKCameraPar.cal", out CamParametersOK);
                HOperatorSet.ReadPose(path + "\\AOICameracal\\OKPose.dat", out PoseOK);
                hObjPlaneMapData.Dispose();
                // Input and output are both 3840x2748, so the rectified image keeps the same pixel
                // grid, and the input image must have that size for MapImage to accept the map.
                // The map is rebuilt from the files on every call.
                HOperatorSet.GenImageToWorldPlaneMap(out hObjPlaneMapData, CamParametersOK,
                    PoseOK, 3840, 2748, 3840, 2748, 3.723958333333333e-05, "bilinear");
                HOperatorSet.MapImage(ho_Image, hObjPlaneMapData, out ho_MapImage);
                hObjPlaneMapData.Dispose();

            }
            catch
            {
                // Failures are reported only with a message box. The method returns normally, so
                // the caller cannot tell success from failure except by inspecting ho_MapImage.
                MessageBox.Show("矫正图像失败，请确认标定文件是否存在！");
                return;

            }

        }

        /// <summary>
        /// 创建模板
        /// </summary>
        /// <param name="hv_ModelID">模板ID</param>
        /// <param name="ho_ModelRegion">模板区域</param>
        public void CreatShapeMode(out HTuple hv_ModelID, out HObject ho_ModelRegion)
        {
            hv_ModelID = null;
            HObject ho_Region;
            HOperatorSet.GenEmptyObj(out ho_ModelRegion);
            // A count of zero means no image has been grabbed into ho_SetImage yet.
            if (this.ho_SetImage.CountObj() != 0)
            {
                try
                {
                    // Initialize local and output iconic variables 
                    HOperatorSet.GenEmptyObj(out ho_Region);
                    HTuple Row2 = null, Column2 = null, Radius = null, Area = null;
                    HTuple Row4 = null, Column4 = null;

                    // Margin mode draws the region outline only. DrawCircle waits for the user to
                    // finish drawing in the window, which is why the window control is given focus
                    // first.
                    HOperatorSet.SetDraw(hv_SetWindowHandle, "margin");
                    HOperatorSet.DispObj(ho_SetImage, hv_SetWindowHandle);
                    vs.disp_message(hv_SetWindowHandle, "请选择特征区域！", "window", 20, 20, "red", "false");
                    hWindowControl4.Focus();
                    HOperatorSet.DrawCircle(hv_SetWindowHandle, out Row2, out Column2, out Radius);

                    ho_ModelRegion.Dispose();
                    HOperatorSet.GenCircle(out ho_ModelRegion, Row2, Column2, Radius);

                    ho_Region.Dispose();
                    HOperatorSet.ReduceDomain(this.ho_SetImage, ho_ModelRegion, out ho_Region);

                    // The model uses 5 pyramid levels and accepts any rotation from 0 to 360
                    // degrees in steps of 0.6029 degrees. Contrast is given as hysteresis
                    // thresholds 47 and 87 with a minimum component size of 4, and the minimum
                    // contrast is 3. use_polarity means matches must have the same light/dark
                    // direction as the model.
                    HOperatorSet.CreateShapeModel(ho_Region, 5, ((new HTuple(0)).TupleRad()), ((new HTuple(360)).TupleRad()), ((new HTuple(0.6029)).TupleRad()), (new HTuple("point_reduction_high")).TupleConcat("no_pregeneration"), "use_polarity", (new HTuple(47)).TupleConcat(87).TupleConcat(4), 3,
                        out hv_ModelID);
                    // The circle's centre is used as the reference point for drawing the model
                    // contours at their own location, with angle 0 and scale 1.
                    HOperatorSet.AreaCenter(ho_ModelRegion, out Area, out Row4, out Column4);
                    HOperatorSet.DispObj(this.ho_SetImage, hv_SetWindowHandle);
                    HOperatorSet.DispObj(ho_ModelRegion, hv_SetWindowHandle);
                    vs.dev_display_shape_matching_results(hv_SetWindowHandle,
                        hv_ModelID, "red", Row4, Column4, 0, 1, 1, 0);

                    vs.disp_message(hv_SetWindowHandle, "创建模板成功！", "window", 20, 20, "red", "false");
                    Log("创建模板成功！");

                }
                catch
                {
                    // If creation fails, hv_ModelID stays null, and a later FindShapeModel using
                    // it also fails.
                    MessageBox.Show("模板创建失败！");

                }

            }
            else
            {

                MessageBox.Show("图像数据为空");
            }

        }

        /// <summary>
        /// 查找模板
        /// </summary>
        /// <param name="hv_Row">所查匹配目标行</param>
        /// <param name="hv_Column">所查匹配目标列</param>
        public void FindShapeMode(out HTuple hv_Row, out HTuple hv_Column)
        {
            hv_Row = null;
            hv_Column = null;
            HTuple Angle = null, Score = null, HomMat2D = null;
            HObject ho_ShapeMdContour, ho_ContoursAffineTrans;
            if (this.ho_SetImage.CountObj() != 0)
            {
                // A score of 0 is treated as "not set", so searching requires a positive minimum
                // score.
                if (MinModeScore_nud.Value != 0)
                {
                    try
                    {
                        HOperatorSet.GenEmptyObj(out ho_ShapeMdContour);
                        HOperatorSet.GenEmptyObj(out ho_ContoursAffineTrans);

                        // The search covers a full rotation and returns at most 1 match with
                        // least-squares subpixel refinement. The pyramid range [4,1] starts at
                        // level 4, below the 5 levels used at creation, and greediness is 0.75.
                        HOperatorSet.FindShapeModel(this.ho_SetImage, hv_ModelID, ((new HTuple(0)).TupleRad()), ((new HTuple(360)).TupleRad()), Convert.ToDouble(MinModeScore_nud.Value), 1, 0.5, "least_squares", (new HTuple(4)).TupleConcat(1), 0.75, out hv_Row, out hv_Column, out Angle, out Score);
                        // One score means the model was found. With no match the score tuple is
                        // empty, and hv_Row and hv_Column come back empty as well.
                        if ((int)(new HTuple((new HTuple(Score.TupleLength())).TupleEqual(1))) != 0)
                        {
                            HOperatorSet.DispObj(ho_SetImage, hv_SetWindowHandle);
                            ho_ShapeMdContour.Dispose();
                            HOperatorSet.GetShapeModelContours(out ho_ShapeMdContour, hv_ModelID, 1);
                            // Model contours are returned relative to the model origin, so a rigid
                            // transform from (0,0,0) to the found row, column and angle places
                            // them over the match.
                            HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_Row, hv_Column, Angle, out HomMat2D);
                            ho_ContoursAffineTrans.Dispose();
                            HOperatorSet.AffineTransContourXld(ho_ShapeMdContour, out ho_ContoursAffineTrans,
                                HomMat2D);
                            HOperatorSet.SetColor(hv_SetWindowHandle, "green");
                            HOperatorSet.DispObj(ho_ContoursAffineTrans, hv_SetWindowHandle);

                            vs.disp_message(hv_SetWindowHandle, "查找模板成功！", "window", 20, 20, "red", "false");
                            Log("查找模板成功！");

                        }
                        else
                        {
                            HOperatorSet.DispObj(this.ho_SetImage, hv_SetWindowHandle);
                            vs.disp_message(hv_SetWindowHandle, "模板匹配异常，请确认区域类是否存在模板，或者设置匹配分数!", "window",
                                20, 20, "red", "false");

                        }
                        // These disposals are inside the try, so if an exception is thrown earlier
                        // the two contour objects are left undisposed.
                        ho_ShapeMdContour.Dispose();
                        ho_ContoursAffineTrans.Dispose();


                    }
                    catch
                    {

                        MessageBox.Show("查找模板失败！");
                    }





                }
                else
                {



                    MessageBox.Show("请输入匹配分数！");

                }


            }
            else
            {
                MessageBox.Show("图像数据为空");

            }
        }

        /// <summary>
        /// 日志
        /// </summary>
        /// <param name="log"></param>
        public void Log(string log)
        {
            if (InvokeRequired) { BeginInvoke(new Action<string>(Log), log); return; } //Mono：工作线程中滚动文本框会卡死，转到界面线程
            try
            {
                // A timestamp is prefixed to each line. Any exception from the text box, such as
                // after the form is disposed, is silently ignored.
                Log_txt.AppendText(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + log + "\r\n");
            }
            catch
            {


            }


        }

        /// <summary>
        /// 连续抓图
        /// </summary>
        private void ContinuousGrab()
        {
            // The loop never exits, so it must run on its own thread and only stops when that
            // thread stops.
            while (true)
            {
                GrabOne();
                // A collection is forced after every frame so that HALCON image objects awaiting
                // finalizers release their memory before the next grab.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                // The 20 ms sleep is added to the grab time, so the real frame rate is lower than
                // the sleep alone suggests.
                System.Threading.Thread.Sleep(20);//图像显示50帧/s
            }




        }

        /// <summary>
        /// 接收到数据后更新UI
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="e"></param>
        public void mainUpdateUI_Display(object arg, EventArgs e)
        {
            // The split is limited to 2 parts, so commas inside the message stay in s[1].
            string[] s = arg.ToString().Split(new[] { ',' }, 2);

            switch (s[0])
            {
                case "标定步骤":
                    // The incoming text is compared with the top line of the label, which is the
                    // text before the first CRLF. Because the message includes the short time, the
                    // same command from the same client within one minute counts as a duplicate
                    // and is not shown again.
                    if (lb_step.Text != "" && lb_step.Text.Substring(0, lb_step.Text.IndexOf("\r\n") >= 2 ? lb_step.Text.IndexOf("\r\n") : 2) == s[1])//去除重行数据
                    {

                    }
                    else
                    {
                        // The newest entry goes on top, and truncating to 500 characters drops the
                        // oldest text, possibly cutting a line in the middle.
                        lb_step.Text = s[1] + "\r\n" + lb_step.Text;//数据区限制为500字符
                        if (lb_step.Text.Length > 500)
                            lb_step.Text = lb_step.Text.Substring(0, 500);
                    }
                    break;

            }
        }

        /// <summary>
        /// 获取图像
        /// </summary>
        public void GrabOne()
        {
            // The combo box is checked only for being non-empty; the camera actually used is
            // chosen by CAMIndex.
            if (string.IsNullOrEmpty(Camera_Cmb.Text))
            {
                MessageBox.Show("请选择相机！");

            }
            else
            {
                // The previous frame is released before grabbing, so after a failed grab
                // ho_SetImage holds a disposed object rather than the old image.
                ho_SetImage.Dispose();

                try
                {
                    // Local control variables 

                    HTuple Height = null, Width = null;

                    // Initialize local and output iconic variables 
                    HTuple hv_acqHandle;
                    // CAMIndex 0, 1 and 2 select the TM, GP and AOI handles. Any other value gives
                    // a null handle, so GrabImage throws and the failure is logged.
                    switch (CAMIndex)
                    {
                        case 0:
                            hv_acqHandle = hv_TMAcqHandle;
                            break;

                        case 1:
                            hv_acqHandle = hv_GPAcqHandle;
                            break;
                        case 2:
                            hv_acqHandle = hv_AOIAcqHandle;
                            break;
                        default:
                            hv_acqHandle = null;
                            break;


                    }
                    HObject ho_Cross;
                    HOperatorSet.GenEmptyObj(out ho_Cross);
                    ho_Cross.Dispose();

                    HOperatorSet.GrabImage(out ho_SetImage, hv_acqHandle);
                    HOperatorSet.GetImageSize(ho_SetImage, out Width, out Height);
                    // The displayed part is set to the whole frame. For example, a 1000x800 image
                    // gives the part (0, 0, 799, 999), so the full image fits the window.
                    HOperatorSet.SetPart(hv_SetWindowHandle, 0, 0, Height - 1, Width - 1);
                    HOperatorSet.SetColor(hv_SetWindowHandle, "green");
                    HOperatorSet.DispObj(ho_SetImage, hv_SetWindowHandle);
                    // The cross is centred on the image and its arms are as long as the image
                    // width. For a 1000x800 image it sits at row 400, column 500.
                    HOperatorSet.GenCrossContourXld(out ho_Cross, Height / 2, Width / 2, Width, 0);
                    HOperatorSet.DispObj(ho_Cross, hv_SetWindowHandle);
                    ho_Cross.Dispose();


                }
                catch
                {
                    // Grab failures are only logged, with no message box, so ContinuousGrab keeps
                    // looping without blocking on a dialog.
                    Log("图像采集失败！");

                }

            }



        }

        #endregion
    }
}
