using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DALSAREX;
using HalconDotNet;
using INIAPI;
using THSharing;

namespace DALSAREX
{
    public partial class Form1 : Form
    {
        #region 初始化全局变量
        int GPROW = 0;
        int GPRowM = 0;
        /// <summary>
        /// Handle of the shape model that FindShapeMode is expected to search with during both
        /// calibrations.
        /// </summary>
        HTuple hv_ModelID = new HTuple(); // 定义顶针模板生成提取参数ModelID
        HObject ho_ModelRegion = new HObject(); // 定义顶针模板保存区域
        bool bRunTM = false;    //定义旋转中心相关线程运行状态
        bool bRunGP = false;    //定义贴片相关线程运行状态
        bool bRunAOI = false;   //定义AOI相关线程运行状态
        Vision vs = new Vision();
        int ExposureTime1 = 0;
        int ExposureTime2 = 0;
        int ExposureTime3 = 0;
        HObject ho_SetImage = new HObject();
        HObject ho_TMImage = new HObject();
        HObject ho_GPImage = new HObject();
        HObject ho_AOIImage = new HObject();

        // 定义线程
        Thread GrabThread;
        Thread TMInspectThread;
        Thread GPInspectThread;
        Thread AOIInspectThread;
        /// <summary>
        /// Request flag for the rotation-center thread: set to true to start one run; the thread
        /// clears it as soon as it picks the request up.
        /// </summary>
        bool m_xuanzhuanzhongxin = false;
        /// <summary>
        /// Request flag for the camera calibration thread, used the same way: one true value
        /// triggers exactly one run.
        /// </summary>
        bool m_zidongbiaoding = false;
        /// <summary>
        /// Robot-arrival flag polled by both calibration threads; each wait loop clears it after
        /// seeing it true, so every move needs its own fresh signal. It is volatile because it is
        /// written and read on different threads.
        /// </summary>
        volatile bool mes_Movedone = false;
        /// <summary>
        /// For example, with 30000 the calibration thread gives up 30 s after sending a move and
        /// reports the calibration as failed.
        /// </summary>
        const int MoveTimeout = 30000;  //等待机械手到位（OK）的超时(ms)
        /// <summary>
        /// Camera offset text read from SYSTEM.dat as "dx,dy"; both parts are added to the robot X
        /// and Y of every calibration point.
        /// </summary>
        string camerapos;
        HTuple Row, Col, Angle;
        /// <summary>
        /// Selected camera; it also chooses the TCP channel (0 = robot 1, 1 = robot 2, 2 = PLC) and
        /// the calibration file suffix (0 = TM, 1 = GP).
        /// </summary>
        int CAMIndex = 0;

        //定义窗口句柄
        HTuple hv_SetWindowHandle = new HTuple();
        HTuple hv_TMWindowHandle = new HTuple();
        HTuple hv_GPWindowHandle = new HTuple();
        HTuple hv_AOIWindowHandle = new HTuple();

        //IP Server
        public string m_Scara1IP = "";
        public string m_Scara1Port = "";
        public string m_Scara2IP = "";
        public string m_Scara2Port = "";
        public string m_Scara3IP = "";
        public string m_Scara3Port = "";
        C_TCPServer m_TCPSeverAutoScara1;
        C_TCPServer m_TCPSeverAutoScara2;
        C_TCPServer m_TCPSeverAutoScara3;
        string msg = "";
        string str1 = "";
        string str2 = "";
        string str3 = "";
        /// <summary>
        /// One lock per channel, indexed by the same value ycSenddata receives, so sends to
        /// different peers never block each other.
        /// </summary>
        readonly object[] m_SendLock = { new object(), new object(), new object() };  //机械手1、机械手2、PLC各自的发送锁
        private bool m_bAutoInspect1 = false;
        private bool m_bAutoInspect2 = false;
        private bool m_bAutoInspect3 = false;

        public bool m_TCPServerListen1 = false;
        public bool m_TCPServerListen2 = false;
        public bool m_TCPServerListen3 = false;

        /// <summary>
        /// 记录CCD与ROBOT转换矩阵;
        /// </summary>
        HTuple centerWorldX, centerWorldY;
        HTuple hv_TMAcqHandle = new HTuple();
        HTuple hv_GPAcqHandle = new HTuple();
        HTuple hv_AOIAcqHandle = new HTuple();
        #endregion

        #region 控件
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button AutoBD_Btn;
        private System.Windows.Forms.Button XZZX_Btn;
        private System.Windows.Forms.ComboBox Camera_Cmb;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label lb_Scara2_Connect;
        private System.Windows.Forms.Label lb_Scara1_Connect;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button Connect_Btn;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lb_step;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button Manual_Btn;
        private System.Windows.Forms.Button Exit_Btn;
        private System.Windows.Forms.Button AutoRun_Btn;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button LoadImage_Btn;
        private System.Windows.Forms.Button SaveImage_Btn;
        private System.Windows.Forms.Button GrabContinue_btn;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.Button CreatMode_Btn;
        private System.Windows.Forms.Button Find_Mode;
        private System.Windows.Forms.Button SaveMode_Btn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button SaveExpTime_Btn;
        private System.Windows.Forms.TextBox ExpTime_Txt;
        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.Button GrabOne_btn;
        private System.Windows.Forms.Button CreatGPParam_Btn;
        private System.Windows.Forms.TextBox Log_txt;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage ModelSet;
        private System.Windows.Forms.TabPage BDSet;
        private System.Windows.Forms.TabPage CreatModeImageParam;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown MinModeScore_nud;
        private HalconDotNet.HWindowControl hWindowControl4;
        private HalconDotNet.HWindowControl hWindowControl3;
        private HalconDotNet.HWindowControl hWindowControl2;
        private HalconDotNet.HWindowControl hWindowControl1;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.GroupBox groupBox15;
        private System.Windows.Forms.TextBox GPXZ4_U_Txt;
        private System.Windows.Forms.TextBox GPXZ4_Y_Txt;
        private System.Windows.Forms.TextBox GPXZ4_X_Txt;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.GroupBox groupBox14;
        private System.Windows.Forms.TextBox GPXZ3_U_Txt;
        private System.Windows.Forms.TextBox GPXZ3_Y_Txt;
        private System.Windows.Forms.TextBox GPXZ3_X_Txt;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.TextBox GPXZ1_U_Txt;
        private System.Windows.Forms.TextBox GPXZ1_Y_Txt;
        private System.Windows.Forms.TextBox GPXZ1_X_Txt;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.TextBox GPXZ2_U_Txt;
        private System.Windows.Forms.TextBox GPXZ2_Y_Txt;
        private System.Windows.Forms.TextBox GPXZ2_X_Txt;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox16;
        private System.Windows.Forms.TextBox GPXZ5_U_Txt;
        private System.Windows.Forms.TextBox GPXZ5_Y_Txt;
        private System.Windows.Forms.TextBox GPXZ5_X_Txt;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.TextBox TM_U_Text;
        private System.Windows.Forms.TextBox TM_Y_Text;
        private System.Windows.Forms.TextBox TM_X_Text;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox18;
        private System.Windows.Forms.GroupBox groupBox17;
        private System.Windows.Forms.Button TMTestRegion_btn;
        private System.Windows.Forms.Button CreatSpokeRegion_Btn;
        private System.Windows.Forms.Button CreatTMModelParam_btn;
        private System.Windows.Forms.GroupBox groupBox19;
        private System.Windows.Forms.Label lb_Scara3_Connect;
        private System.Windows.Forms.GroupBox groupBox20;
        private System.Windows.Forms.GroupBox groupBox21;
        private System.Windows.Forms.TabPage AOIParamSet;
        private System.Windows.Forms.TextBox PrecisionU_Txt;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TextBox PrecisionXY_Txt;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox StandardX_Txt;
        private System.Windows.Forms.Button CreatPCBLine_Btn;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox StandardU_Txt;
        private System.Windows.Forms.TextBox StandardY_Txt;
        private System.Windows.Forms.Button ShowTestRectangle_Btn;
        private System.Windows.Forms.Button CreatStandard_btn;
        private System.Windows.Forms.TextBox AOIReuslt_Txt;
        private System.Windows.Forms.Button SaveAOIParam_Btn;
        private System.Windows.Forms.TextBox GPMinGray_Txt;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.ComboBox GPRow_Cmbx;
        #endregion

        #region 构造函数
        public Form1()
        {
            // The combo boxes are filled by InitializeComponent, so their indexes can only be set
            // after it runs.
            InitializeComponent();
            Camera_Cmb.SelectedIndex = 0;
            GPRow_Cmbx.SelectedIndex = 0;
            CAMIndex = 0;

            // Both worker threads run for the life of the form; IsBackground lets the process exit
            // without stopping them explicitly.
            Thread th1 = new Thread(ZIDONGBIAODING);
            th1.IsBackground = true;
            th1.Start();

            Thread th2 = new Thread(XUANZHUANZHONGXIN);
            th2.IsBackground = true;
            th2.Start();

        }
        #endregion

        #region 自动标定线程
        /// <summary>
        /// Camera calibration loop. It sleeps 30 ms per pass, and only when m_zidongbiaoding is set
        /// does it drive the robot through nine poses, pair robot coordinates with image
        /// coordinates and fit the transform. Any exception, including a move timeout, ends the run
        /// with a failure message and re-enables the button.
        /// </summary>
        void ZIDONGBIAODING()
        {
            while (true)
            {
                Thread.Sleep(30);
                if (m_zidongbiaoding)
                {
                    try
                    {
                        // The button is disabled through BeginInvoke because this code runs on the
                        // worker thread, not on the UI thread.
                        BeginInvoke(new Action(() => AutoBD_Btn.Enabled = false));
                        // Cleared at once so a single click produces a single run, even if the run
                        // later fails.
                        m_zidongbiaoding = false;
                        string cmd = "";
                        string CMDMove = "";
                        switch (CAMIndex)
                        {
                            case 0:
                                CMDMove = "TM";
                                break;
                            case 1:
                                CMDMove = "GP";
                                break;
                            case 2:
                                MessageBox.Show("请选择标定相机！");
                                BeginInvoke(new Action(() => AutoBD_Btn.Enabled = true));
                                // Inside the switch, continue skips to the next pass of the outer
                                // while loop, so nothing is sent for camera index 2.
                                continue;
                            default:
                                break;
                        }
                        // "CAL" is sent first and must be acknowledged through mes_Movedone before
                        // any calibration pose is commanded.
                        ycSenddata("CAL" + "\r\n", CAMIndex);
                        DateTime moveEnd = DateTime.Now.AddMilliseconds(MoveTimeout);
                        // Busy-wait in 10 ms steps until the arrival flag rises or the deadline
                        // passes; the timeout exception goes to the catch below.
                        while (mes_Movedone == false)
                        {
                            if (DateTime.Now > moveEnd) throw new TimeoutException("等待机械手到位超时");
                            Thread.Sleep(10);
                        }
                        mes_Movedone = false;
                        camerapos = INIAPI.IniAPI.INIGetStringValue(Application.StartupPath + "\\Config\\SYSTEM.dat", "SYSTEM",
                                    "camerapos" + CAMIndex, null);
                        BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "开始自动标定");
                        // Nine points, matching the nine POS0_Robot to POS8_Robot entries in
                        // SYSTEM.dat and the first nine rows of dataGridView1.
                        for(int i = 0;i<9;i++)
                        {
                            // The pose string from SYSTEM.dat gets ";0" and CRLF appended. Fields
                            // 1 and 2 after splitting on ';' are later read as robot X and Y, so
                            // the stored value must put one field ahead of them.
                            cmd = INIAPI.IniAPI.INIGetStringValue(Application.StartupPath + "\\Config\\SYSTEM.dat", "POS", "POS" + i + "_Robot", null) + ";0" + "\r\n";
                            ycSenddata(cmd, CAMIndex);
                            BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "移动到标定位" + i);
                            moveEnd = DateTime.Now.AddMilliseconds(MoveTimeout);
                            while (mes_Movedone == false)
                            {
                                if (DateTime.Now > moveEnd) throw new TimeoutException("等待机械手到位超时");
                                Thread.Sleep(10);
                            }
                            mes_Movedone = false;
                            BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "相机处理");
                            // Each point grabs a fresh image and then locates the model, giving
                            // the image row and column of the target at this pose.
                            GrabOne();
                            HTuple row, cols;
                            FindShapeMode(out row, out cols);
                            Log("X:" + cols + "Y:" + row);
                            Row = 0; Col = 0; Angle = 0;
                            BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "获取数据");
                            // Robot X plus the camera X offset goes to column 0. For example, a
                            // pose X of 100 and camerapos "5,-3" store 105; Y (column 1) then gets
                            // pose Y minus 3.
                            DataView_insert(i, 0, Convert.ToDouble((cmd.Split(';'))[1]) + Convert.ToDouble(camerapos.Split(',')[0]));
                            DataView_insert(i, 1, Convert.ToDouble((cmd.Split(';'))[2]) + Convert.ToDouble(camerapos.Split(',')[1]));
                            // Columns 2 and 3 hold the image column and row, so each grid row ends
                            // up as robot X, robot Y, image column, image row.
                            DataView_insert(i, 2, (double) cols);
                            DataView_insert(i, 3, (double)row);
                        }
                        BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "开始标定计算");
                        List<double> coorX1, coorY1, coorX2, coorY2;
                        coorX1 = new List<double>();
                        coorY1 = new List<double>();
                        coorX2 = new List<double>();
                        coorY2 = new List<double>();
                        // The points are read back from the grid rather than kept in locals, so
                        // the grid has to hold at least nine rows and four columns.
                        for (int i = 0; i < 9; i++)
                        {
                            coorX1.Add(Convert.ToDouble(dataGridView1.Rows[i].Cells[0].Value));
                            coorY1.Add(Convert.ToDouble(dataGridView1.Rows[i].Cells[1].Value));
                            coorX2.Add(Convert.ToDouble(dataGridView1.Rows[i].Cells[2].Value));
                            coorY2.Add(Convert.ToDouble(dataGridView1.Rows[i].Cells[3].Value));
                        }

                        // The names are swapped against the lists: arrY1/arrX1 hold robot X/Y and
                        // arrY2/arrX2 hold image column/row. The call below therefore maps (image
                        // column, image row) to (robot X, robot Y).
                        var arrY1 = coorX1.ToArray();
                        var arrX1 = coorY1.ToArray();
                        var arrY2 = coorX2.ToArray();
                        var arrX2 = coorY2.ToArray();
                        string CAMDIR = Application.StartupPath + "\\Config";
                        if (!System.IO.File.Exists(CAMDIR))
                        {
                            System.IO.Directory.CreateDirectory(CAMDIR);
                        }

                        // For example, camera 0 writes Config\calibrationTM.tup and camera 1
                        // writes Config\calibrationGP.tup; another run overwrites the same file.
                        string CalibrationFile = CAMDIR + "\\calibration" +CMDMove+ ".tup";

                        HTuple hv_HomMat2D = new HTuple();
                        // VectorToHomMat2d fits a 2D homogeneous matrix from the nine point pairs,
                        // taking the image points as source and the robot points as target.
                        HOperatorSet.VectorToHomMat2d(arrY2, arrX2, arrY1, arrX1, out hv_HomMat2D);
                        HOperatorSet.WriteTuple(hv_HomMat2D, CalibrationFile);
                        BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "相机" + CAMIndex + "标定成功");
                        MessageBox.Show("相机" + CAMIndex + "标定成功");
                        BeginInvoke(new Action(() => AutoBD_Btn.Enabled = true));
                    }
                    catch
                    {
                        BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "相机" + CAMIndex + "标定失败");
                        MessageBox.Show("相机" + CAMIndex + "标定失败");
                        BeginInvoke(new Action(() => AutoBD_Btn.Enabled = true));
                    }

                }
            }
        }
        #endregion
        #region Datagridview
        /// <summary>
        /// Writes one grid cell. Invoke is synchronous, so once a worker-thread call returns, the
        /// value is already in the grid for the later read-back.
        /// </summary>
        void DataView_insert(int Row, int Col, object obj)
        {
            if (InvokeRequired) { Invoke(new Action<int, int, object>(DataView_insert), Row, Col, obj); return; } //标定线程中调用，转到界面线程
            dataGridView1.Rows[Row].Cells[Col].Value = obj;
        }
        #endregion
        #region 旋转中心线程
        /// <summary>
        /// Rotation-center loop. It rotates the tool in steps of 30 degrees, records where the
        /// model is found after each step, and fits a circle through those points; the circle's
        /// center in image coordinates is saved per camera in SYSTEM.dat.
        /// </summary>
        void XUANZHUANZHONGXIN()
        {
            string cmd;
            // The number of rotation poses is read once, when the thread starts, so editing
            // XuanzhuanPosNum needs a restart; a missing or non-numeric value makes
            // Convert.ToInt32 throw and ends this thread.
            int posNum = Convert.ToInt32(INIAPI.IniAPI.INIGetStringValue(Application.StartupPath + "\\Config\\SYSTEM.dat", "SYSTEM",
                                        "XuanzhuanPosNum", null));
            double[] posRows = new double[posNum];
            double[] posCols = new double[posNum];
            HObject ho_CenterCircle = new HObject();
            HTuple hv_CenterX = new HTuple();
            HTuple hv_CenterY = new HTuple();
            HTuple hv_Radius = new HTuple();
            HObject ho_CenterCross = new HObject();
            // Both display objects start empty so the Dispose calls before each fit have something
            // valid to release.
            HOperatorSet.GenEmptyObj(out ho_CenterCross);
            HOperatorSet.GenEmptyObj(out ho_CenterCircle);
            while (true)
            {
                Thread.Sleep(30);
                if (m_xuanzhuanzhongxin)
                {
                    string CMDMove = "";
                    try
                    {
                        BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "开始标定旋转中心");
                        m_xuanzhuanzhongxin = false;
                        switch (CAMIndex)
                        {
                            case 0:
                                CMDMove = "TM";
                                break;
                            case 1:
                                CMDMove = "GP";
                                break;
                            case 2:
                                MessageBox.Show("请选择标定相机！");
                                // As in the calibration thread, continue returns to the polling
                                // loop and nothing is sent for camera index 2.
                                continue;
                            default:
                                break;
                        }
                        ycSenddata("CAL" + "\r\n", CAMIndex);
                        DateTime moveEnd = DateTime.Now.AddMilliseconds(MoveTimeout);
                        while (mes_Movedone == false)
                        {
                            if (DateTime.Now > moveEnd) throw new TimeoutException("等待机械手到位超时");
                            Thread.Sleep(10);
                        }
                        mes_Movedone = false;
                        for (int i = 0; i < posNum; i++)
                        {
                            // Pose i asks for zero X/Y motion and an angle of (i+1)*30. For
                            // example, with four poses the angles are 30, 60, 90 and 120.
                            cmd = "CMD;0;0;" + ((i + 1) * 30) + "\r\n";
                            ycSenddata(cmd, CAMIndex);
                            BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "移动到标定旋转中心点位" + i);
                            moveEnd = DateTime.Now.AddMilliseconds(MoveTimeout);
                            while (mes_Movedone == false)
                            {
                                if (DateTime.Now > moveEnd) throw new TimeoutException("等待机械手到位超时");
                                Thread.Sleep(10);
                            }
                            mes_Movedone = false;
                            BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "相机处理");
                            GrabOne();
                            HTuple row, cols;
                            FindShapeMode(out row, out cols);
                            Row = 0; Col = 0;
                            // HTuple converts implicitly to double here, so each search is
                            // expected to return exactly one match.
                            posRows[i] = row;
                            posCols[i] = cols;
                        }
                        // The previous run's cross and circle are released before new ones are
                        // assigned by the fit.
                        ho_CenterCross.Dispose();
                        ho_CenterCircle.Dispose();
                        BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + "开始计算旋转中心");
                        // Fits a circle through the recorded image points; the center comes back
                        // as row in hv_CenterY and column in hv_CenterX.
                        pts_to_best_circle(out ho_CenterCircle, posRows, posCols, 6, "circle",
                          out hv_CenterY, out hv_CenterX, out hv_Radius);
                        HOperatorSet.GenCrossContourXld(out ho_CenterCross, hv_CenterY, hv_CenterX,
                            60, 0);
                        // Marks the result in the settings window so the operator can compare the
                        // fitted center with the image.
                        HOperatorSet.DispObj(ho_CenterCross, hv_SetWindowHandle);
                        HOperatorSet.DispObj(ho_CenterCircle, hv_SetWindowHandle);
                        Log("旋转中心 X:" + hv_CenterX + "Y:" + hv_CenterY);
                        // Stored under keys built from the camera prefix, for example TMXZZXX and
                        // TMXZZXY for camera 0.
                        INIAPI.IniAPI.INIWriteValue(Application.StartupPath + "\\Config\\SYSTEM.dat", "SYSTEM",CMDMove+ "XZZXX", hv_CenterX.ToString());
                        INIAPI.IniAPI.INIWriteValue(Application.StartupPath + "\\Config\\SYSTEM.dat", "SYSTEM", CMDMove + "XZZXY", hv_CenterY.ToString());
                        BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + CMDMove+ "相机旋转中心标定完成");
                        MessageBox.Show("相机"+CAMIndex+"旋转中心标定完成!");
                    }
                    catch
                    {
                        BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + CMDMove + "相机旋转中心标定失败");
                        MessageBox.Show("相机" + CAMIndex + "旋转中心标定失败!");
                    }


                }
            }
        }
        #endregion
        #region 发送消息
        /// <summary>
        /// Sends text to robot 1. It returns with a message if the text is empty, if no client has
        /// been recorded yet or if the client has no socket, and it closes the client if Send
        /// throws.
        /// </summary>
        private void Fun_TCPServer1_SendData(string str_SendData)
        {
            if (String.IsNullOrEmpty(str_SendData))
            {
                MessageBox.Show("向机械手1发送不能为空！");
                return;
            }

            if (Currentclient1 != null)
            {
                if (Currentclient1.Client == null)
                {
                    MessageBox.Show("机械手1已经断开连接！");
                    return;
                }

                try
                {
                    // The string is sent as raw UTF-8 bytes with nothing added, so any line ending
                    // has to be part of str_SendData already.
                    Currentclient1.Client.Send(Encoding.UTF8.GetBytes(str_SendData));
                }
                catch (Exception)
                {
                    MessageBox.Show("发送失败！机械手1已断开连接");
                    Currentclient1.Close();
                }
            }
            else
            {
                MessageBox.Show("请确认机械手1已经连接到本服务器！");
            }
        }

        /// <summary>
        /// Same checks and send path as the robot 1 sender, but for the client recorded on channel
        /// 2.
        /// </summary>
        private void Fun_TCPServer2_SendData(string str_SendData)
        {
            if (String.IsNullOrEmpty(str_SendData))
            {
                MessageBox.Show("向机械手2发送不能为空！");
                return;
            }

            if (Currentclient2 != null)
            {
                if (Currentclient2.Client == null)
                {
                    MessageBox.Show("机械手2已经断开连接！");
                    return;
                }

                try
                {
                    Currentclient2.Client.Send(Encoding.UTF8.GetBytes(str_SendData));
                }
                catch (Exception)
                {
                    MessageBox.Show("发送失败！机械手2已断开连接");
                    Currentclient2.Close();
                }
            }
            else
            {
                MessageBox.Show("请确认机械手2已经连接到本服务器！");
            }
        }

        /// <summary>
        /// Same checks and send path, for the client recorded on channel 3 (the PLC).
        /// </summary>
        private void Fun_TCPServer3_SendData(string str_SendData)
        {
            if (String.IsNullOrEmpty(str_SendData))
            {
                MessageBox.Show("向PLC发送不能为空！");
                return;
            }

            if (Currentclient3 != null)
            {
                if (Currentclient3.Client == null)
                {
                    MessageBox.Show("PLC已经断开连接！");
                    return;
                }

                try
                {
                    Currentclient3.Client.Send(Encoding.UTF8.GetBytes(str_SendData));
                }
                catch (Exception)
                {
                    MessageBox.Show("发送失败！机械手2已断开连接");
                    Currentclient3.Close();
                }
            }
            else
            {
                MessageBox.Show("请确PLC已经连接到本服务器！");
            }
        }

        /// <summary>
        /// Routes text to channel i (0, 1 or 2) while holding that channel's lock. Any other index
        /// sends nothing, and an exception thrown while sending shows a generic failure message.
        /// </summary>
        private void ycSenddata(string datas, int i)
        {
            // The lock statement applies to the whole try/catch below, so the wait, the send and
            // the reset all happen while the lock is held.
            lock (m_SendLock[i])   //检测线程与标定线程可能同时向同一机械手发送
            try
            {
                if (i == 0)
                {
                    // str1 is non-empty only while a send on channel 0 is in progress, and it is
                    // reset to "" right after the send.
                    while (str1 != "")
                    {
                        System.Threading.Thread.Sleep(5);
                    }
                    str1 = datas;
                    Fun_TCPServer1_SendData(str1);
                    str1 = "";
                }
                else if (i == 1)
                {
                    while (str2 != "")
                    {
                        System.Threading.Thread.Sleep(5);
                    }
                    str2 = datas;
                    Fun_TCPServer2_SendData(str2);
                    str2 = "";
                }
                else if (i == 2)
                {
                    while (str3 != "")
                    {
                        System.Threading.Thread.Sleep(5);
                    }
                    str3 = datas;
                    Fun_TCPServer3_SendData(str3);
                    str3 = "";
                }
            }
            catch
            {
                MessageBox.Show("发送数据失败");
            }
        }

        /// <summary>
        /// Creates the TCP server for channel 1 from m_Scara1IP and m_Scara1Port, attaches the
        /// connect, receive and disconnect handlers, and starts listening. An invalid port or a
        /// failure to start is swallowed, which leaves m_TCPServerListen1 false.
        /// </summary>
        public void Fun_TCPServerScara1_Startlisten()
        {
            try
            {
                string IPaddr = m_Scara1IP;
                int port = int.Parse(m_Scara1Port);
                //创建TCP对象（参数对应：服务器ip，服务器端口）
                m_TCPSeverAutoScara1 = new C_TCPServer(IPaddr, port);
                //绑定委托（实际使用的函数在此更改）
                m_TCPSeverAutoScara1.OnConnected += new OnCONNECTED(server_OnConnected1);
                // The handlers must be attached before StartListen, so no early connection or
                // message is missed.
                m_TCPSeverAutoScara1.OnReceived += new OnRECEIVED(server_OnReceived1);
                m_TCPSeverAutoScara1.OnDisconnected += new OnDISCONNECTED(server_OnDisconnected1);
                m_TCPSeverAutoScara1.StartListen();
                m_TCPServerListen1 = true;
            }
            catch
            {

            }
        }

        public void Fun_TCPServerScara2_Startlisten()
        {
            try
            {
                string IPaddr = m_Scara2IP;
                int port = int.Parse(m_Scara2Port);
                //创建TCP对象（参数对应：服务器ip，服务器端口）
                m_TCPSeverAutoScara2 = new C_TCPServer(IPaddr, port);
                //绑定委托（实际使用的函数在此更改）
                m_TCPSeverAutoScara2.OnConnected += new OnCONNECTED(server_OnConnected2);
                m_TCPSeverAutoScara2.OnReceived += new OnRECEIVED(server_OnReceived2);
                m_TCPSeverAutoScara2.OnDisconnected += new OnDISCONNECTED(server_OnDisconnected2);
                m_TCPSeverAutoScara2.StartListen();
                m_TCPServerListen2 = true;
            }
            catch
            {

            }
        }

        public void Fun_TCPServerScara3_Startlisten()
        {
            try
            {
                string IPaddr = m_Scara3IP;
                int port = int.Parse(m_Scara3Port);
                //创建TCP对象（参数对应：服务器ip，服务器端口）
                m_TCPSeverAutoScara3 = new C_TCPServer(IPaddr, port);
                //绑定委托（实际使用的函数在此更改）
                m_TCPSeverAutoScara3.OnConnected += new OnCONNECTED(server_OnConnected3);
                m_TCPSeverAutoScara3.OnReceived += new OnRECEIVED(server_OnReceived3);
                m_TCPSeverAutoScara3.OnDisconnected += new OnDISCONNECTED(server_OnDisconnected3);
                m_TCPSeverAutoScara3.StartListen();
                m_TCPServerListen3 = true;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Stops channel 1 and turns its status label red; if the server was never created, the
        /// exception is swallowed and the label keeps its color.
        /// </summary>
        public void Fun_TCPServerScara1_Stoplisten()
        {
            try
            {
                m_TCPSeverAutoScara1.StopListen();
                lb_Scara1_Connect.BackColor = Color.Red;
            }
            catch
            {

            }
        }

        public void Fun_TCPServerScara2_Stoplisten()
        {
            try
            {
                m_TCPSeverAutoScara2.StopListen();
                lb_Scara2_Connect.BackColor = Color.Red;
            }
            catch
            {

            }
        }

        public void Fun_TCPServerScara3_Stoplisten()
        {
            try
            {
                m_TCPSeverAutoScara3.StopListen();
                lb_Scara3_Connect.BackColor = Color.Red;
            }
            catch
            {

            }
        }
        private TcpClient _Currentclient1 = null;
        private TcpClient _Currentclient2 = null;
        private TcpClient _Currentclient3 = null;
        /// <summary>
        /// The setter keeps the status label in step with the stored client: Lime when one is set,
        /// Red when null. Because it touches a control, it must be assigned on the UI thread.
        /// </summary>
        private TcpClient Currentclient1
        {
            get { return _Currentclient1; }
            set
            {
                _Currentclient1 = value;
                if (_Currentclient1 != null)
                {
                    lb_Scara1_Connect.BackColor = Color.Lime;
                }
                else
                {
                    lb_Scara1_Connect.BackColor = Color.Red;
                }
            }
        }
        private TcpClient Currentclient2
        {
            get { return _Currentclient2; }
            set
            {
                _Currentclient2 = value;
                if (_Currentclient2 != null)
                {
                    lb_Scara2_Connect.BackColor = Color.Lime;
                }
                else
                {
                    lb_Scara2_Connect.BackColor = Color.Red;
                }
            }
        }
        private TcpClient Currentclient3
        {
            get { return _Currentclient3; }
            set
            {
                _Currentclient3 = value;
                if (_Currentclient3 != null)
                {
                    lb_Scara3_Connect.BackColor = Color.Lime;
                }
                else
                {
                    lb_Scara3_Connect.BackColor = Color.Red;
                }
            }
        }
        /// <summary>
        /// Receive handler for channel 1. If called off the UI thread it re-invokes itself
        /// synchronously on the UI thread; there it decodes the bytes as UTF-8, records the sender
        /// as the client that Fun_TCPServer1_SendData will reply to, logs the text and passes it to
        /// m_TCP1_NewDataEvents.
        /// </summary>
        private void server_OnReceived1(TcpClient _tcpclient, byte[] _bytesMsg, int _length)
        {
            if (!InvokeRequired)
            {
                //“RemoteEndPoint”地址表示通信的客户端属性
                string RemotePoint = _tcpclient.Client.RemoteEndPoint.ToString();
                //连接方式为UTF8时
                string strReceive = Encoding.UTF8.GetString(_bytesMsg, 0, _length);
                // The most recent sender becomes the reply target, so if several clients talk on
                // this port, replies go to whichever spoke last.
                Currentclient1 = _tcpclient;
                string showmes = "Receive data(" + RemotePoint + ")" + DateTime.Now.ToShortTimeString() + "：" + strReceive;
                BeginInvoke(new EventHandler(mainUpdateUI_Display), "标定步骤" + "," + showmes);
                // Called synchronously on the UI thread, so slow work in this handler delays all
                // other UI updates.
                m_TCP1_NewDataEvents(strReceive);
            }
            else
                Invoke(new OnRECEIVED(server_OnReceived1), _tcpclient, _bytesMsg, _length);
        
        }
        #endregion
    }
}
