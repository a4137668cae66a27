namespace DALSAREX
{
    partial class Form1
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.hWindowControl1 = new HalconDotNet.HWindowControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.hWindowControl2 = new HalconDotNet.HWindowControl();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.hWindowControl3 = new HalconDotNet.HWindowControl();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.TM_X_Text = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.TM_Y_Text = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.TM_U_Text = new System.Windows.Forms.TextBox();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.GPXZ1_X_Txt = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.GPXZ1_Y_Txt = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.GPXZ1_U_Txt = new System.Windows.Forms.TextBox();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.GPXZ2_X_Txt = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.GPXZ2_Y_Txt = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.GPXZ2_U_Txt = new System.Windows.Forms.TextBox();
            this.groupBox14 = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.GPXZ3_X_Txt = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.GPXZ3_Y_Txt = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.GPXZ3_U_Txt = new System.Windows.Forms.TextBox();
            this.groupBox15 = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.GPXZ4_X_Txt = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.GPXZ4_Y_Txt = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.GPXZ4_U_Txt = new System.Windows.Forms.TextBox();
            this.groupBox16 = new System.Windows.Forms.GroupBox();
            this.label19 = new System.Windows.Forms.Label();
            this.GPXZ5_X_Txt = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.GPXZ5_Y_Txt = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.GPXZ5_U_Txt = new System.Windows.Forms.TextBox();
            this.groupBox20 = new System.Windows.Forms.GroupBox();
            this.AOIReuslt_Txt = new System.Windows.Forms.TextBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.AutoRun_Btn = new System.Windows.Forms.Button();
            this.Manual_Btn = new System.Windows.Forms.Button();
            this.Exit_Btn = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.lb_Scara1_Connect = new System.Windows.Forms.Label();
            this.lb_Scara2_Connect = new System.Windows.Forms.Label();
            this.lb_Scara3_Connect = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lb_step = new System.Windows.Forms.Label();
            this.groupBox19 = new System.Windows.Forms.GroupBox();
            this.Log_txt = new System.Windows.Forms.TextBox();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.hWindowControl4 = new HalconDotNet.HWindowControl();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.Camera_Cmb = new System.Windows.Forms.ComboBox();
            this.Connect_Btn = new System.Windows.Forms.Button();
            this.GrabOne_btn = new System.Windows.Forms.Button();
            this.GrabContinue_btn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.ExpTime_Txt = new System.Windows.Forms.TextBox();
            this.SaveExpTime_Btn = new System.Windows.Forms.Button();
            this.LoadImage_Btn = new System.Windows.Forms.Button();
            this.SaveImage_Btn = new System.Windows.Forms.Button();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.ModelSet = new System.Windows.Forms.TabPage();
            this.BDSet = new System.Windows.Forms.TabPage();
            this.CreatModeImageParam = new System.Windows.Forms.TabPage();
            this.AOIParamSet = new System.Windows.Forms.TabPage();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.MinModeScore_nud = new System.Windows.Forms.NumericUpDown();
            this.CreatMode_Btn = new System.Windows.Forms.Button();
            this.Find_Mode = new System.Windows.Forms.Button();
            this.SaveMode_Btn = new System.Windows.Forms.Button();
            this.groupBox18 = new System.Windows.Forms.GroupBox();
            this.TMTestRegion_btn = new System.Windows.Forms.Button();
            this.CreatSpokeRegion_Btn = new System.Windows.Forms.Button();
            this.CreatTMModelParam_btn = new System.Windows.Forms.Button();
            this.groupBox17 = new System.Windows.Forms.GroupBox();
            this.AutoBD_Btn = new System.Windows.Forms.Button();
            this.XZZX_Btn = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.groupBox21 = new System.Windows.Forms.GroupBox();
            this.label25 = new System.Windows.Forms.Label();
            this.GPMinGray_Txt = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.GPRow_Cmbx = new System.Windows.Forms.ComboBox();
            this.CreatGPParam_Btn = new System.Windows.Forms.Button();
            this.label22 = new System.Windows.Forms.Label();
            this.StandardX_Txt = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.StandardY_Txt = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.StandardU_Txt = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.PrecisionXY_Txt = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.PrecisionU_Txt = new System.Windows.Forms.TextBox();
            this.CreatPCBLine_Btn = new System.Windows.Forms.Button();
            this.ShowTestRectangle_Btn = new System.Windows.Forms.Button();
            this.CreatStandard_btn = new System.Windows.Forms.Button();
            this.SaveAOIParam_Btn = new System.Windows.Forms.Button();
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.groupBox13.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.groupBox14.SuspendLayout();
            this.groupBox15.SuspendLayout();
            this.groupBox16.SuspendLayout();
            this.groupBox20.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox19.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.ModelSet.SuspendLayout();
            this.BDSet.SuspendLayout();
            this.CreatModeImageParam.SuspendLayout();
            this.AOIParamSet.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox18.SuspendLayout();
            this.groupBox17.SuspendLayout();
            this.groupBox21.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MinModeScore_nud)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Controls.Add(this.groupBox3);
            this.tabPage1.Controls.Add(this.groupBox9);
            this.tabPage1.Controls.Add(this.groupBox11);
            this.tabPage1.Controls.Add(this.groupBox20);
            this.tabPage1.Controls.Add(this.groupBox6);
            this.tabPage1.Controls.Add(this.groupBox5);
            this.tabPage1.Controls.Add(this.groupBox4);
            this.tabPage1.Controls.Add(this.groupBox19);
            this.tabPage1.Text = "自动运行";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox10);
            this.tabPage2.Controls.Add(this.groupBox7);
            this.tabPage2.Controls.Add(this.tabControl2);
            this.tabPage2.Text = "参数设置";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.hWindowControl1);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Size = new System.Drawing.Size(410, 345);
            this.groupBox1.Text = "贴膜相机";
            // 
            // hWindowControl1
            // 
            this.hWindowControl1.Location = new System.Drawing.Point(8, 20);
            this.hWindowControl1.Size = new System.Drawing.Size(394, 315);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.hWindowControl2);
            this.groupBox2.Location = new System.Drawing.Point(422, 6);
            this.groupBox2.Size = new System.Drawing.Size(410, 345);
            this.groupBox2.Text = "贴钢片相机";
            // 
            // hWindowControl2
            // 
            this.hWindowControl2.Location = new System.Drawing.Point(8, 20);
            this.hWindowControl2.Size = new System.Drawing.Size(394, 315);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.hWindowControl3);
            this.groupBox3.Location = new System.Drawing.Point(838, 6);
            this.groupBox3.Size = new System.Drawing.Size(410, 345);
            this.groupBox3.Text = "复检相机";
            // 
            // hWindowControl3
            // 
            this.hWindowControl3.Location = new System.Drawing.Point(8, 20);
            this.hWindowControl3.Size = new System.Drawing.Size(394, 315);
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.label4);
            this.groupBox9.Controls.Add(this.TM_X_Text);
            this.groupBox9.Controls.Add(this.label5);
            this.groupBox9.Controls.Add(this.TM_Y_Text);
            this.groupBox9.Controls.Add(this.label6);
            this.groupBox9.Controls.Add(this.TM_U_Text);
            this.groupBox9.Location = new System.Drawing.Point(6, 355);
            this.groupBox9.Size = new System.Drawing.Size(410, 55);
            this.groupBox9.Text = "贴膜偏移";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 24);
            this.label4.Size = new System.Drawing.Size(24, 20);
            this.label4.Text = "X:";
            // 
            // TM_X_Text
            // 
            this.TM_X_Text.Location = new System.Drawing.Point(34, 20);
            this.TM_X_Text.Size = new System.Drawing.Size(100, 23);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(141, 24);
            this.label5.Size = new System.Drawing.Size(24, 20);
            this.label5.Text = "Y:";
            // 
            // TM_Y_Text
            // 
            this.TM_Y_Text.Location = new System.Drawing.Point(167, 20);
            this.TM_Y_Text.Size = new System.Drawing.Size(100, 23);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(274, 24);
            this.label6.Size = new System.Drawing.Size(24, 20);
            this.label6.Text = "U:";
            // 
            // TM_U_Text
            // 
            this.TM_U_Text.Location = new System.Drawing.Point(300, 20);
            this.TM_U_Text.Size = new System.Drawing.Size(100, 23);
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.groupBox13);
            this.groupBox11.Controls.Add(this.groupBox12);
            this.groupBox11.Controls.Add(this.groupBox14);
            this.groupBox11.Controls.Add(this.groupBox15);
            this.groupBox11.Controls.Add(this.groupBox16);
            this.groupBox11.Location = new System.Drawing.Point(422, 355);
            this.groupBox11.Size = new System.Drawing.Size(410, 300);
            this.groupBox11.Text = "钢片偏移";
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.label10);
            this.groupBox13.Controls.Add(this.GPXZ1_X_Txt);
            this.groupBox13.Controls.Add(this.label11);
            this.groupBox13.Controls.Add(this.GPXZ1_Y_Txt);
            this.groupBox13.Controls.Add(this.label12);
            this.groupBox13.Controls.Add(this.GPXZ1_U_Txt);
            this.groupBox13.Location = new System.Drawing.Point(8, 20);
            this.groupBox13.Size = new System.Drawing.Size(394, 52);
            this.groupBox13.Text = "吸嘴1";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(8, 22);
            this.label10.Size = new System.Drawing.Size(24, 20);
            this.label10.Text = "X:";
            // 
            // GPXZ1_X_Txt
            // 
            this.GPXZ1_X_Txt.Location = new System.Drawing.Point(34, 18);
            this.GPXZ1_X_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(136, 22);
            this.label11.Size = new System.Drawing.Size(24, 20);
            this.label11.Text = "Y:";
            // 
            // GPXZ1_Y_Txt
            // 
            this.GPXZ1_Y_Txt.Location = new System.Drawing.Point(162, 18);
            this.GPXZ1_Y_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(264, 22);
            this.label12.Size = new System.Drawing.Size(24, 20);
            this.label12.Text = "U:";
            // 
            // GPXZ1_U_Txt
            // 
            this.GPXZ1_U_Txt.Location = new System.Drawing.Point(290, 18);
            this.GPXZ1_U_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.label7);
            this.groupBox12.Controls.Add(this.GPXZ2_X_Txt);
            this.groupBox12.Controls.Add(this.label8);
            this.groupBox12.Controls.Add(this.GPXZ2_Y_Txt);
            this.groupBox12.Controls.Add(this.label9);
            this.groupBox12.Controls.Add(this.GPXZ2_U_Txt);
            this.groupBox12.Location = new System.Drawing.Point(8, 75);
            this.groupBox12.Size = new System.Drawing.Size(394, 52);
            this.groupBox12.Text = "吸嘴2";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 22);
            this.label7.Size = new System.Drawing.Size(24, 20);
            this.label7.Text = "X:";
            // 
            // GPXZ2_X_Txt
            // 
            this.GPXZ2_X_Txt.Location = new System.Drawing.Point(34, 18);
            this.GPXZ2_X_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(136, 22);
            this.label8.Size = new System.Drawing.Size(24, 20);
            this.label8.Text = "Y:";
            // 
            // GPXZ2_Y_Txt
            // 
            this.GPXZ2_Y_Txt.Location = new System.Drawing.Point(162, 18);
            this.GPXZ2_Y_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(264, 22);
            this.label9.Size = new System.Drawing.Size(24, 20);
            this.label9.Text = "U:";
            // 
            // GPXZ2_U_Txt
            // 
            this.GPXZ2_U_Txt.Location = new System.Drawing.Point(290, 18);
            this.GPXZ2_U_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // groupBox14
            // 
            this.groupBox14.Controls.Add(this.label13);
            this.groupBox14.Controls.Add(this.GPXZ3_X_Txt);
            this.groupBox14.Controls.Add(this.label14);
            this.groupBox14.Controls.Add(this.GPXZ3_Y_Txt);
            this.groupBox14.Controls.Add(this.label15);
            this.groupBox14.Controls.Add(this.GPXZ3_U_Txt);
            this.groupBox14.Location = new System.Drawing.Point(8, 130);
            this.groupBox14.Size = new System.Drawing.Size(394, 52);
            this.groupBox14.Text = "吸嘴3";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(8, 22);
            this.label13.Size = new System.Drawing.Size(24, 20);
            this.label13.Text = "X:";
            // 
            // GPXZ3_X_Txt
            // 
            this.GPXZ3_X_Txt.Location = new System.Drawing.Point(34, 18);
            this.GPXZ3_X_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(136, 22);
            this.label14.Size = new System.Drawing.Size(24, 20);
            this.label14.Text = "Y:";
            // 
            // GPXZ3_Y_Txt
            // 
            this.GPXZ3_Y_Txt.Location = new System.Drawing.Point(162, 18);
            this.GPXZ3_Y_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(264, 22);
            this.label15.Size = new System.Drawing.Size(24, 20);
            this.label15.Text = "U:";
            // 
            // GPXZ3_U_Txt
            // 
            this.GPXZ3_U_Txt.Location = new System.Drawing.Point(290, 18);
            this.GPXZ3_U_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.label16);
            this.groupBox15.Controls.Add(this.GPXZ4_X_Txt);
            this.groupBox15.Controls.Add(this.label17);
            this.groupBox15.Controls.Add(this.GPXZ4_Y_Txt);
            this.groupBox15.Controls.Add(this.label18);
            this.groupBox15.Controls.Add(this.GPXZ4_U_Txt);
            this.groupBox15.Location = new System.Drawing.Point(8, 185);
            this.groupBox15.Size = new System.Drawing.Size(394, 52);
            this.groupBox15.Text = "吸嘴4";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(8, 22);
            this.label16.Size = new System.Drawing.Size(24, 20);
            this.label16.Text = "X:";
            // 
            // GPXZ4_X_Txt
            // 
            this.GPXZ4_X_Txt.Location = new System.Drawing.Point(34, 18);
            this.GPXZ4_X_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(136, 22);
            this.label17.Size = new System.Drawing.Size(24, 20);
            this.label17.Text = "Y:";
            // 
            // GPXZ4_Y_Txt
            // 
            this.GPXZ4_Y_Txt.Location = new System.Drawing.Point(162, 18);
            this.GPXZ4_Y_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(264, 22);
            this.label18.Size = new System.Drawing.Size(24, 20);
            this.label18.Text = "U:";
            // 
            // GPXZ4_U_Txt
            // 
            this.GPXZ4_U_Txt.Location = new System.Drawing.Point(290, 18);
            this.GPXZ4_U_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // groupBox16
            // 
            this.groupBox16.Controls.Add(this.label19);
            this.groupBox16.Controls.Add(this.GPXZ5_X_Txt);
            this.groupBox16.Controls.Add(this.label20);
            this.groupBox16.Controls.Add(this.GPXZ5_Y_Txt);
            this.groupBox16.Controls.Add(this.label21);
            this.groupBox16.Controls.Add(this.GPXZ5_U_Txt);
            this.groupBox16.Location = new System.Drawing.Point(8, 240);
            this.groupBox16.Size = new System.Drawing.Size(394, 52);
            this.groupBox16.Text = "吸嘴5";
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(8, 22);
            this.label19.Size = new System.Drawing.Size(24, 20);
            this.label19.Text = "X:";
            // 
            // GPXZ5_X_Txt
            // 
            this.GPXZ5_X_Txt.Location = new System.Drawing.Point(34, 18);
            this.GPXZ5_X_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(136, 22);
            this.label20.Size = new System.Drawing.Size(24, 20);
            this.label20.Text = "Y:";
            // 
            // GPXZ5_Y_Txt
            // 
            this.GPXZ5_Y_Txt.Location = new System.Drawing.Point(162, 18);
            this.GPXZ5_Y_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(264, 22);
            this.label21.Size = new System.Drawing.Size(24, 20);
            this.label21.Text = "U:";
            // 
            // GPXZ5_U_Txt
            // 
            this.GPXZ5_U_Txt.Location = new System.Drawing.Point(290, 18);
            this.GPXZ5_U_Txt.Size = new System.Drawing.Size(90, 23);
            // 
            // groupBox20
            // 
            this.groupBox20.Controls.Add(this.AOIReuslt_Txt);
            this.groupBox20.Location = new System.Drawing.Point(838, 355);
            this.groupBox20.Size = new System.Drawing.Size(410, 55);
            this.groupBox20.Text = "复检结果";
            // 
            // AOIReuslt_Txt
            // 
            this.AOIReuslt_Txt.Location = new System.Drawing.Point(8, 20);
            this.AOIReuslt_Txt.Size = new System.Drawing.Size(394, 23);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.AutoRun_Btn);
            this.groupBox6.Controls.Add(this.Manual_Btn);
            this.groupBox6.Controls.Add(this.Exit_Btn);
            this.groupBox6.Location = new System.Drawing.Point(838, 415);
            this.groupBox6.Size = new System.Drawing.Size(410, 60);
            this.groupBox6.Text = "操作";
            // 
            // AutoRun_Btn
            // 
            this.AutoRun_Btn.Location = new System.Drawing.Point(8, 20);
            this.AutoRun_Btn.Size = new System.Drawing.Size(120, 30);
            this.AutoRun_Btn.Text = "自动运行";
            this.AutoRun_Btn.BackColor = System.Drawing.Color.Gainsboro;
            this.AutoRun_Btn.Click += new System.EventHandler(this.AutoRun_Btn_Click);
            // 
            // Manual_Btn
            // 
            this.Manual_Btn.Location = new System.Drawing.Point(145, 20);
            this.Manual_Btn.Size = new System.Drawing.Size(120, 30);
            this.Manual_Btn.Text = "手动复检";
            this.Manual_Btn.Click += new System.EventHandler(this.Manual_Btn_Click);
            // 
            // Exit_Btn
            // 
            this.Exit_Btn.Location = new System.Drawing.Point(282, 20);
            this.Exit_Btn.Size = new System.Drawing.Size(120, 30);
            this.Exit_Btn.Text = "退出";
            this.Exit_Btn.Click += new System.EventHandler(this.Exit_Btn_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.lb_Scara1_Connect);
            this.groupBox5.Controls.Add(this.lb_Scara2_Connect);
            this.groupBox5.Controls.Add(this.lb_Scara3_Connect);
            this.groupBox5.Location = new System.Drawing.Point(6, 415);
            this.groupBox5.Size = new System.Drawing.Size(410, 60);
            this.groupBox5.Text = "通讯状态";
            // 
            // lb_Scara1_Connect
            // 
            this.lb_Scara1_Connect.Location = new System.Drawing.Point(8, 22);
            this.lb_Scara1_Connect.Size = new System.Drawing.Size(120, 26);
            this.lb_Scara1_Connect.Text = "机械手1";
            this.lb_Scara1_Connect.BackColor = System.Drawing.Color.Red;
            this.lb_Scara1_Connect.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lb_Scara2_Connect
            // 
            this.lb_Scara2_Connect.Location = new System.Drawing.Point(141, 22);
            this.lb_Scara2_Connect.Size = new System.Drawing.Size(120, 26);
            this.lb_Scara2_Connect.Text = "机械手2";
            this.lb_Scara2_Connect.BackColor = System.Drawing.Color.Red;
            this.lb_Scara2_Connect.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lb_Scara3_Connect
            // 
            this.lb_Scara3_Connect.Location = new System.Drawing.Point(274, 22);
            this.lb_Scara3_Connect.Size = new System.Drawing.Size(120, 26);
            this.lb_Scara3_Connect.Text = "PLC";
            this.lb_Scara3_Connect.BackColor = System.Drawing.Color.Red;
            this.lb_Scara3_Connect.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lb_step);
            this.groupBox4.Location = new System.Drawing.Point(6, 480);
            this.groupBox4.Size = new System.Drawing.Size(410, 250);
            this.groupBox4.Text = "通讯信息";
            // 
            // lb_step
            // 
            this.lb_step.Location = new System.Drawing.Point(8, 20);
            this.lb_step.Size = new System.Drawing.Size(394, 222);
            // 
            // groupBox19
            // 
            this.groupBox19.Controls.Add(this.Log_txt);
            this.groupBox19.Location = new System.Drawing.Point(838, 480);
            this.groupBox19.Size = new System.Drawing.Size(410, 250);
            this.groupBox19.Text = "日志";
            // 
            // Log_txt
            // 
            this.Log_txt.Location = new System.Drawing.Point(8, 20);
            this.Log_txt.Size = new System.Drawing.Size(394, 222);
            this.Log_txt.Multiline = true;
            this.Log_txt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.hWindowControl4);
            this.groupBox10.Location = new System.Drawing.Point(6, 6);
            this.groupBox10.Size = new System.Drawing.Size(660, 545);
            this.groupBox10.Text = "图像";
            // 
            // hWindowControl4
            // 
            this.hWindowControl4.Location = new System.Drawing.Point(8, 20);
            this.hWindowControl4.Size = new System.Drawing.Size(640, 512);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label1);
            this.groupBox7.Controls.Add(this.Camera_Cmb);
            this.groupBox7.Controls.Add(this.Connect_Btn);
            this.groupBox7.Controls.Add(this.GrabOne_btn);
            this.groupBox7.Controls.Add(this.GrabContinue_btn);
            this.groupBox7.Controls.Add(this.label2);
            this.groupBox7.Controls.Add(this.ExpTime_Txt);
            this.groupBox7.Controls.Add(this.SaveExpTime_Btn);
            this.groupBox7.Controls.Add(this.LoadImage_Btn);
            this.groupBox7.Controls.Add(this.SaveImage_Btn);
            this.groupBox7.Location = new System.Drawing.Point(672, 6);
            this.groupBox7.Size = new System.Drawing.Size(580, 120);
            this.groupBox7.Text = "相机";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 26);
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.Text = "相机:";
            // 
            // Camera_Cmb
            // 
            this.Camera_Cmb.Location = new System.Drawing.Point(60, 22);
            this.Camera_Cmb.Size = new System.Drawing.Size(130, 24);
            this.Camera_Cmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Camera_Cmb.Items.AddRange(new object[] {
            "贴膜相机",
            "贴钢片相机",
            "复检相机"});
            this.Camera_Cmb.SelectedIndexChanged += new System.EventHandler(this.Camera_Cmb_SelectedIndexChanged);
            // 
            // Connect_Btn
            // 
            this.Connect_Btn.Location = new System.Drawing.Point(200, 20);
            this.Connect_Btn.Size = new System.Drawing.Size(90, 30);
            this.Connect_Btn.Text = "联机";
            this.Connect_Btn.BackColor = System.Drawing.Color.Gainsboro;
            this.Connect_Btn.Click += new System.EventHandler(this.Connect_Btn_Click);
            // 
            // GrabOne_btn
            // 
            this.GrabOne_btn.Location = new System.Drawing.Point(296, 20);
            this.GrabOne_btn.Size = new System.Drawing.Size(90, 30);
            this.GrabOne_btn.Text = "单次采集";
            this.GrabOne_btn.Enabled = false;
            this.GrabOne_btn.Click += new System.EventHandler(this.GrabOne_btn_Click);
            // 
            // GrabContinue_btn
            // 
            this.GrabContinue_btn.Location = new System.Drawing.Point(392, 20);
            this.GrabContinue_btn.Size = new System.Drawing.Size(90, 30);
            this.GrabContinue_btn.Text = "连续采集";
            this.GrabContinue_btn.Enabled = false;
            this.GrabContinue_btn.Click += new System.EventHandler(this.GrabContinue_btn_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 76);
            this.label2.Size = new System.Drawing.Size(70, 20);
            this.label2.Text = "曝光时间:";
            // 
            // ExpTime_Txt
            // 
            this.ExpTime_Txt.Location = new System.Drawing.Point(80, 72);
            this.ExpTime_Txt.Size = new System.Drawing.Size(110, 23);
            // 
            // SaveExpTime_Btn
            // 
            this.SaveExpTime_Btn.Location = new System.Drawing.Point(200, 70);
            this.SaveExpTime_Btn.Size = new System.Drawing.Size(90, 30);
            this.SaveExpTime_Btn.Text = "保存曝光";
            this.SaveExpTime_Btn.Click += new System.EventHandler(this.SaveExpTime_Btn_Click);
            // 
            // LoadImage_Btn
            // 
            this.LoadImage_Btn.Location = new System.Drawing.Point(296, 70);
            this.LoadImage_Btn.Size = new System.Drawing.Size(90, 30);
            this.LoadImage_Btn.Text = "加载图像";
            this.LoadImage_Btn.Click += new System.EventHandler(this.LoadImage_Btn_Click);
            // 
            // SaveImage_Btn
            // 
            this.SaveImage_Btn.Location = new System.Drawing.Point(392, 70);
            this.SaveImage_Btn.Size = new System.Drawing.Size(90, 30);
            this.SaveImage_Btn.Text = "保存图像";
            this.SaveImage_Btn.Click += new System.EventHandler(this.SaveImage_Btn_Click);
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.ModelSet);
            this.tabControl2.Controls.Add(this.BDSet);
            this.tabControl2.Controls.Add(this.CreatModeImageParam);
            this.tabControl2.Controls.Add(this.AOIParamSet);
            this.tabControl2.Location = new System.Drawing.Point(672, 132);
            this.tabControl2.Size = new System.Drawing.Size(580, 420);
            // 
            // ModelSet
            // 
            this.ModelSet.Controls.Add(this.groupBox8);
            this.ModelSet.Controls.Add(this.groupBox18);
            this.ModelSet.Text = "模板设置";
            // 
            // BDSet
            // 
            this.BDSet.Controls.Add(this.groupBox17);
            this.BDSet.Controls.Add(this.dataGridView1);
            this.BDSet.Text = "标定";
            // 
            // CreatModeImageParam
            // 
            this.CreatModeImageParam.Controls.Add(this.groupBox21);
            this.CreatModeImageParam.Text = "钢片参数";
            // 
            // AOIParamSet
            // 
            this.AOIParamSet.Controls.Add(this.label22);
            this.AOIParamSet.Controls.Add(this.StandardX_Txt);
            this.AOIParamSet.Controls.Add(this.label26);
            this.AOIParamSet.Controls.Add(this.StandardY_Txt);
            this.AOIParamSet.Controls.Add(this.label27);
            this.AOIParamSet.Controls.Add(this.StandardU_Txt);
            this.AOIParamSet.Controls.Add(this.label23);
            this.AOIParamSet.Controls.Add(this.PrecisionXY_Txt);
            this.AOIParamSet.Controls.Add(this.label24);
            this.AOIParamSet.Controls.Add(this.PrecisionU_Txt);
            this.AOIParamSet.Controls.Add(this.CreatPCBLine_Btn);
            this.AOIParamSet.Controls.Add(this.ShowTestRectangle_Btn);
            this.AOIParamSet.Controls.Add(this.CreatStandard_btn);
            this.AOIParamSet.Controls.Add(this.SaveAOIParam_Btn);
            this.AOIParamSet.Text = "复检参数";
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.label3);
            this.groupBox8.Controls.Add(this.MinModeScore_nud);
            this.groupBox8.Controls.Add(this.CreatMode_Btn);
            this.groupBox8.Controls.Add(this.Find_Mode);
            this.groupBox8.Controls.Add(this.SaveMode_Btn);
            this.groupBox8.Location = new System.Drawing.Point(6, 6);
            this.groupBox8.Size = new System.Drawing.Size(555, 110);
            this.groupBox8.Text = "模板";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 26);
            this.label3.Size = new System.Drawing.Size(80, 20);
            this.label3.Text = "匹配分数:";
            // 
            // MinModeScore_nud
            // 
            this.MinModeScore_nud.Location = new System.Drawing.Point(90, 22);
            this.MinModeScore_nud.Size = new System.Drawing.Size(80, 23);
            this.MinModeScore_nud.DecimalPlaces = 2;
            this.MinModeScore_nud.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.MinModeScore_nud.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MinModeScore_nud.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            // 
            // CreatMode_Btn
            // 
            this.CreatMode_Btn.Location = new System.Drawing.Point(8, 60);
            this.CreatMode_Btn.Size = new System.Drawing.Size(120, 35);
            this.CreatMode_Btn.Text = "创建模板";
            this.CreatMode_Btn.Click += new System.EventHandler(this.CreatMode_Btn_Click);
            // 
            // Find_Mode
            // 
            this.Find_Mode.Location = new System.Drawing.Point(140, 60);
            this.Find_Mode.Size = new System.Drawing.Size(120, 35);
            this.Find_Mode.Text = "查找模板";
            this.Find_Mode.Click += new System.EventHandler(this.Find_Mode_Click);
            // 
            // SaveMode_Btn
            // 
            this.SaveMode_Btn.Location = new System.Drawing.Point(272, 60);
            this.SaveMode_Btn.Size = new System.Drawing.Size(120, 35);
            this.SaveMode_Btn.Text = "保存模板";
            this.SaveMode_Btn.Click += new System.EventHandler(this.SaveMode_Btn_Click);
            // 
            // groupBox18
            // 
            this.groupBox18.Controls.Add(this.TMTestRegion_btn);
            this.groupBox18.Controls.Add(this.CreatSpokeRegion_Btn);
            this.groupBox18.Controls.Add(this.CreatTMModelParam_btn);
            this.groupBox18.Location = new System.Drawing.Point(6, 122);
            this.groupBox18.Size = new System.Drawing.Size(555, 70);
            this.groupBox18.Text = "贴膜设置";
            // 
            // TMTestRegion_btn
            // 
            this.TMTestRegion_btn.Location = new System.Drawing.Point(8, 22);
            this.TMTestRegion_btn.Size = new System.Drawing.Size(130, 35);
            this.TMTestRegion_btn.Text = "贴膜检测区域";
            this.TMTestRegion_btn.Click += new System.EventHandler(this.TMTestRegion_btn_Click);
            // 
            // CreatSpokeRegion_Btn
            // 
            this.CreatSpokeRegion_Btn.Location = new System.Drawing.Point(150, 22);
            this.CreatSpokeRegion_Btn.Size = new System.Drawing.Size(130, 35);
            this.CreatSpokeRegion_Btn.Text = "创建测圆工具";
            this.CreatSpokeRegion_Btn.Click += new System.EventHandler(this.CreatSpokeRegion_Btn_Click);
            // 
            // CreatTMModelParam_btn
            // 
            this.CreatTMModelParam_btn.Location = new System.Drawing.Point(292, 22);
            this.CreatTMModelParam_btn.Size = new System.Drawing.Size(150, 35);
            this.CreatTMModelParam_btn.Text = "创建贴膜模板参数";
            this.CreatTMModelParam_btn.Click += new System.EventHandler(this.CreatTMModelParam_btn_Click);
            // 
            // groupBox17
            // 
            this.groupBox17.Controls.Add(this.AutoBD_Btn);
            this.groupBox17.Controls.Add(this.XZZX_Btn);
            this.groupBox17.Location = new System.Drawing.Point(6, 6);
            this.groupBox17.Size = new System.Drawing.Size(555, 60);
            this.groupBox17.Text = "标定";
            // 
            // AutoBD_Btn
            // 
            this.AutoBD_Btn.Location = new System.Drawing.Point(8, 20);
            this.AutoBD_Btn.Size = new System.Drawing.Size(120, 32);
            this.AutoBD_Btn.Text = "自动标定";
            this.AutoBD_Btn.Click += new System.EventHandler(this.AutoBD_Btn_Click);
            // 
            // XZZX_Btn
            // 
            this.XZZX_Btn.Location = new System.Drawing.Point(140, 20);
            this.XZZX_Btn.Size = new System.Drawing.Size(120, 32);
            this.XZZX_Btn.Text = "旋转中心";
            this.XZZX_Btn.Click += new System.EventHandler(this.XZZX_Btn_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.Location = new System.Drawing.Point(6, 72);
            this.dataGridView1.Size = new System.Drawing.Size(555, 310);
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // groupBox21
            // 
            this.groupBox21.Controls.Add(this.label25);
            this.groupBox21.Controls.Add(this.GPMinGray_Txt);
            this.groupBox21.Controls.Add(this.label28);
            this.groupBox21.Controls.Add(this.GPRow_Cmbx);
            this.groupBox21.Controls.Add(this.CreatGPParam_Btn);
            this.groupBox21.Location = new System.Drawing.Point(6, 6);
            this.groupBox21.Size = new System.Drawing.Size(555, 110);
            this.groupBox21.Text = "钢片设置";
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(8, 26);
            this.label25.Size = new System.Drawing.Size(80, 20);
            this.label25.Text = "最小灰度:";
            // 
            // GPMinGray_Txt
            // 
            this.GPMinGray_Txt.Location = new System.Drawing.Point(90, 22);
            this.GPMinGray_Txt.Size = new System.Drawing.Size(80, 23);
            this.GPMinGray_Txt.TextChanged += new System.EventHandler(this.GPMinGray_Txt_TextChanged);
            // 
            // label28
            // 
            this.label28.Location = new System.Drawing.Point(190, 26);
            this.label28.Size = new System.Drawing.Size(50, 20);
            this.label28.Text = "行号:";
            // 
            // GPRow_Cmbx
            // 
            this.GPRow_Cmbx.Location = new System.Drawing.Point(240, 22);
            this.GPRow_Cmbx.Size = new System.Drawing.Size(100, 24);
            this.GPRow_Cmbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GPRow_Cmbx.Items.AddRange(new object[] {
            "第1行",
            "第2行",
            "第3行",
            "第4行",
            "第5行"});
            this.GPRow_Cmbx.SelectedIndexChanged += new System.EventHandler(this.GPRow_Cmbx_SelectedIndexChanged);
            // 
            // CreatGPParam_Btn
            // 
            this.CreatGPParam_Btn.Location = new System.Drawing.Point(8, 60);
            this.CreatGPParam_Btn.Size = new System.Drawing.Size(130, 35);
            this.CreatGPParam_Btn.Text = "创建钢片参数";
            this.CreatGPParam_Btn.Click += new System.EventHandler(this.CreatGPParam_Btn_Click);
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(8, 16);
            this.label22.Size = new System.Drawing.Size(90, 20);
            this.label22.Text = "标准X:";
            // 
            // StandardX_Txt
            // 
            this.StandardX_Txt.Location = new System.Drawing.Point(100, 12);
            this.StandardX_Txt.Size = new System.Drawing.Size(110, 23);
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(8, 50);
            this.label26.Size = new System.Drawing.Size(90, 20);
            this.label26.Text = "标准Y:";
            // 
            // StandardY_Txt
            // 
            this.StandardY_Txt.Location = new System.Drawing.Point(100, 46);
            this.StandardY_Txt.Size = new System.Drawing.Size(110, 23);
            // 
            // label27
            // 
            this.label27.Location = new System.Drawing.Point(8, 84);
            this.label27.Size = new System.Drawing.Size(90, 20);
            this.label27.Text = "标准U:";
            // 
            // StandardU_Txt
            // 
            this.StandardU_Txt.Location = new System.Drawing.Point(100, 80);
            this.StandardU_Txt.Size = new System.Drawing.Size(110, 23);
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(8, 118);
            this.label23.Size = new System.Drawing.Size(90, 20);
            this.label23.Text = "XY精度(mm):";
            // 
            // PrecisionXY_Txt
            // 
            this.PrecisionXY_Txt.Location = new System.Drawing.Point(100, 114);
            this.PrecisionXY_Txt.Size = new System.Drawing.Size(110, 23);
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(8, 152);
            this.label24.Size = new System.Drawing.Size(90, 20);
            this.label24.Text = "U精度(度):";
            // 
            // PrecisionU_Txt
            // 
            this.PrecisionU_Txt.Location = new System.Drawing.Point(100, 148);
            this.PrecisionU_Txt.Size = new System.Drawing.Size(110, 23);
            // 
            // CreatPCBLine_Btn
            // 
            this.CreatPCBLine_Btn.Location = new System.Drawing.Point(240, 10);
            this.CreatPCBLine_Btn.Size = new System.Drawing.Size(130, 35);
            this.CreatPCBLine_Btn.Text = "创建Mark区域";
            this.CreatPCBLine_Btn.Click += new System.EventHandler(this.CreatPCBLine_Btn_Click);
            // 
            // ShowTestRectangle_Btn
            // 
            this.ShowTestRectangle_Btn.Location = new System.Drawing.Point(240, 52);
            this.ShowTestRectangle_Btn.Size = new System.Drawing.Size(130, 35);
            this.ShowTestRectangle_Btn.Text = "显示检测区域";
            this.ShowTestRectangle_Btn.Click += new System.EventHandler(this.ShowTestRectangle_Btn_Click);
            // 
            // CreatStandard_btn
            // 
            this.CreatStandard_btn.Location = new System.Drawing.Point(240, 94);
            this.CreatStandard_btn.Size = new System.Drawing.Size(130, 35);
            this.CreatStandard_btn.Text = "创建参考值";
            this.CreatStandard_btn.Click += new System.EventHandler(this.CreatStandard_btn_Click);
            // 
            // SaveAOIParam_Btn
            // 
            this.SaveAOIParam_Btn.Location = new System.Drawing.Point(240, 136);
            this.SaveAOIParam_Btn.Size = new System.Drawing.Size(130, 35);
            this.SaveAOIParam_Btn.Text = "保存复检参数";
            this.SaveAOIParam_Btn.Click += new System.EventHandler(this.SaveAOIParam_Btn_Click);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(1268, 780);
            this.Controls.Add(this.tabControl1);
            this.Name = "Form1";
            this.Text = "DALSAREX视觉系统";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.MinModeScore_nud)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox9.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            this.groupBox13.ResumeLayout(false);
            this.groupBox12.ResumeLayout(false);
            this.groupBox14.ResumeLayout(false);
            this.groupBox15.ResumeLayout(false);
            this.groupBox16.ResumeLayout(false);
            this.groupBox20.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox19.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.ModelSet.ResumeLayout(false);
            this.BDSet.ResumeLayout(false);
            this.CreatModeImageParam.ResumeLayout(false);
            this.AOIParamSet.ResumeLayout(false);
            this.groupBox8.ResumeLayout(false);
            this.groupBox18.ResumeLayout(false);
            this.groupBox17.ResumeLayout(false);
            this.groupBox21.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
