/*
 * Handles the main window's button and closing events for three HALCON GigE framegrabbers, stored
 * in hv_TMAcqHandle, hv_GPAcqHandle and hv_AOIAcqHandle: connecting and disconnecting them, single
 * and continuous grabbing, loading and saving images, creating, finding and saving shape models,
 * setting exposure, writing per-nozzle model pose tuples from the GP camera, and starting or
 * stopping three processing threads. Most handlers share the displayed image ho_SetImage and the
 * window hv_SetWindowHandle, and CAMIndex (0, 1 or 2) picks the camera that model and exposure
 * actions apply to. The grab buttons are enabled only after a connect has opened all three
 * cameras.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using HalconDotNet;
using INIAPI;
using System.IO;

namespace DALSAREX
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Toggles on the button caption: the connect caption opens all three cameras, and any
        /// other caption closes them. The caption is the only connection state this handler checks.
        /// </summary>
        private void Connect_Btn_Click(object sender, EventArgs e)
        {
            if (Connect_Btn.Text == "联机")
            {
                try
                {
                    // Each camera is opened by its GigE device name and asynchronous grabbing is
                    // started before the stored exposure value is applied. An exception from any
                    // camera jumps straight to the catch, so cameras after the failing one are not
                    // opened.
                    HOperatorSet.OpenFramegrabber("GigEVision", 0, 0, 0, 0, 0, 0, "default",
        -1, "default", -1, "false", "default", "002149006c6d_DahengImavision_MER107010GM", 0, -1, out hv_TMAcqHandle);
                    HOperatorSet.GrabImageStart(hv_TMAcqHandle, new HTuple(-1));
                    HOperatorSet.GrabImageStart(hv_TMAcqHandle, new HTuple(-1));
                    HOperatorSet.SetFramegrabberParam(hv_TMAcqHandle, "ExposureTime", ExposureTime1);
                    Log("贴膜相机连接成功！");
                    HOperatorSet.OpenFramegrabber("GigEVision", 0, 0, 0, 0, 0, 0, "default",
        -1, "default", -1, "false", "default", "002149006c8a_DahengImavision_MER107010GM", 0, -1, out hv_GPAcqHandle);
                    HOperatorSet.GrabImageStart(hv_GPAcqHandle, new HTuple(-1));
                    HOperatorSet.SetFramegrabberParam(hv_GPAcqHandle, "ExposureTime", ExposureTime2);
                    Log("贴钢片相机连接成功！");
                    HOperatorSet.OpenFramegrabber("GigEVision", 0, 0, 0, 0, 0, 0, "default",
        -1, "default", -1, "false", "default", "002149006c6e_DahengImavision_MER107010GM", 0, -1, out hv_AOIAcqHandle);
                    HOperatorSet.GrabImageStart(hv_AOIAcqHandle, new HTuple(-1));
                    HOperatorSet.SetFramegrabberParam(hv_AOIAcqHandle, "ExposureTime", ExposureTime3);
                    Log("复检相机连接成功！");
                    // The grab buttons are enabled only when all three cameras and their exposure
                    // settings succeeded.
                    GrabOne_btn.Enabled = true;
                    GrabContinue_btn.Enabled = true;
                }
                catch (Exception)
                {
                    // Closes whatever was opened. The empty inner catch swallows errors from
                    // closing handles that were never set, and the first close that throws skips
                    // the ones after it.
                    try
                    {
                        HOperatorSet.CloseFramegrabber(hv_TMAcqHandle);
                        HOperatorSet.CloseFramegrabber(hv_GPAcqHandle);
                        HOperatorSet.CloseFramegrabber(hv_AOIAcqHandle);
                    }
                    catch
                    {
                    }
                    // Disables the grab buttons and returns early, leaving the caption on connect
                    // so the next click tries again.
                    GrabOne_btn.Enabled = false;
                    GrabContinue_btn.Enabled = false;
                    MessageBox.Show("相机连接失败！");
                    return;
                }
                // Switching the caption to the disconnect text (red) sends the next click into the
                // else branch.
                Connect_Btn.Text = "脱机";
                Connect_Btn.BackColor = Color.Red;
                MessageBox.Show("联机成功！");
            }
            else
            {
                try
                {
                    // The caption is reset before the handles are closed, so it returns to connect
                    // even when a close throws.
                    Connect_Btn.Text = "联机";
                    Connect_Btn.BackColor = Color.Gainsboro;
                    HOperatorSet.CloseFramegrabber(hv_TMAcqHandle);
                    HOperatorSet.CloseFramegrabber(hv_GPAcqHandle);
                    HOperatorSet.CloseFramegrabber(hv_AOIAcqHandle);
                    Log("联机成功！");
                    MessageBox.Show("脱机成功！");
                }
                catch
                {
                    MessageBox.Show("脱机失败！");
                }

            }
        }

        /// <summary>
        /// Closes every handle that is not null, then ends the process. If a close throws, the
        /// exception is swallowed and Environment.Exit is skipped.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (hv_TMAcqHandle != null)
                {
                    HOperatorSet.CloseFramegrabber(hv_TMAcqHandle);
                }
                if (hv_GPAcqHandle != null)
                {
                    HOperatorSet.CloseFramegrabber(hv_GPAcqHandle);
                }
                if (hv_AOIAcqHandle != null)
                {
                    HOperatorSet.CloseFramegrabber(hv_AOIAcqHandle);
                }
                // Environment.Exit(0) ends the process at once, including the background grab and
                // processing threads.
                Environment.Exit(0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the caption as the running flag. Starting runs ContinuousGrab on a background
        /// thread and disables groupBox8 while frames stream. Stopping reverses both steps.
        /// </summary>
        private void GrabContinue_btn_Click(object sender, EventArgs e)
        {
            if (GrabContinue_btn.Text == "连续采集")
            {
                GrabContinue_btn.Text = "采集中...";
                GrabContinue_btn.BackColor = Color.Red;
                GrabThread = new Thread(ContinuousGrab);
                GrabThread.IsBackground = true;
                GrabThread.Start();
                groupBox8.Enabled = false;

            }
            else
            {
                GrabContinue_btn.Text = "连续采集";
                GrabContinue_btn.BackColor = Color.Transparent;
                // After the grab thread is aborted, GrabOne takes one more frame so the window
                // shows a current still before groupBox8 is usable again.
                GrabThread.Abort();
                GrabOne();
                groupBox8.Enabled = true;

            }

        }

        private void GrabOne_btn_Click(object sender, EventArgs e)
        {
            GrabOne();
        }
        /// <summary>
        /// Writes ho_SetImage, the last loaded or grabbed image, as BMP to the chosen path. The
        /// dialog filter only allows .bmp names.
        /// </summary>
        private void SaveImage_Btn_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog SaveImage = new SaveFileDialog();
                SaveImage.Filter = "*.bmp|*.bmp;";
                if (SaveImage.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A null image only logs a message; a write error is logged by the catch
                    // instead.
                    if (ho_SetImage != null)
                    {
                        HOperatorSet.WriteImage(ho_SetImage, "bmp", 0, SaveImage.FileName);
                        Log("保存图像成功！");
                    }
                    else
                    {
                        Log("图像数据为空！");
                    }
                }
                SaveImage.Dispose();
            }
            catch (Exception)
            {
                Log("图像保存失败!");
            }
        }

        /// <summary>
        /// Replaces ho_SetImage with a file chosen by the user, fits the window to it, and marks
        /// the image center with a cross.
        /// </summary>
        private void LoadImage_Btn_Click(object sender, EventArgs e)
        {
            OpenFileDialog OpenImage = new OpenFileDialog();
            OpenImage.Filter = "(*.bmp; *.png; *.jpg; *.tif)|*.bmp; *.png; *.jpg; *.tif";
            OpenImage.Multiselect = false;
            ///图片
            if (OpenImage.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    ///清理窗口
                    HOperatorSet.GenEmptyObj(out HObject ho_Image);
                    // The old ho_SetImage is disposed before ReadImage assigns a new object to the
                    // same field.
                    ho_Image.Dispose();
                    ho_SetImage.Dispose();
                    /// 读取图片
                    HOperatorSet.ReadImage(out ho_SetImage, OpenImage.FileName);

                    // Example: a 1280×1024 image gives SetPart(0, 0, 1023, 1279), so the whole
                    // image fills the window. The cross is drawn at row 512, column 640 with a
                    // size equal to the width (1280) and angle 0.
                    HOperatorSet.GetImageSize(ho_SetImage, out HTuple width, out HTuple height);
                    /// 显示设置
                    HOperatorSet.SetColor(hv_SetWindowHandle, new HTuple("green"));
                    HOperatorSet.SetPart(hv_SetWindowHandle, 0, 0, height - 1, width - 1);
                    //// 图片显示
                    HOperatorSet.DispObj(ho_SetImage, hv_SetWindowHandle);
                    /// 十字图标
                    HOperatorSet.GenCrossContourXld(out HObject ho_Cross, height / 2, width / 2, width, 0);
                    HOperatorSet.DispObj(ho_Cross, hv_SetWindowHandle);
                    Log("图像加载成功！");
                }
                catch (Exception)
                {
                    Log("图像加载失败！");
                }
            }
            OpenImage.Dispose();
        }

        /// <summary>
        /// The button stays disabled while CreatShapeMode runs. Its results go into hv_ModelID and
        /// ho_ModelRegion, which SaveMode_Btn_Click writes to disk.
        /// </summary>
        private void CreatMode_Btn_Click(object sender, EventArgs e)
        {
            CreatMode_Btn.Enabled = false;
            CreatShapeMode(out hv_ModelID, out ho_ModelRegion);
            CreatMode_Btn.Enabled = true;
        }

        /// <summary>
        /// Runs FindShapeMode for its display effects only; the row and column it returns are not
        /// used here.
        /// </summary>
        private void Find_Mode_Click(object sender, EventArgs e)
        {
            Find_Mode.Enabled = false;
            FindShapeMode(out HTuple row, out HTuple col);
            Find_Mode.Enabled = true;
        }

        /// <summary>
        /// Refuses to save when no model ID is held, since WriteShapeModel needs a created model.
        /// </summary>
        private void SaveMode_Btn_Click(object sender, EventArgs e)
        {
            if (hv_ModelID == null || hv_ModelID.Length == 0)
            {
                MessageBox.Show("模板为空，请重新创建模板！");
                return;
            }
            string CAMString = "";
            // Maps CAMIndex to a file prefix: 0 to TM, 1 to GP, 2 to AOI. Any other value leaves
            // the prefix empty, giving the plain names ModeShape.shm and ModeRegion.reg.
            switch (CAMIndex)
            {
                case 0:
                    CAMString = "TM";
                    break;
                case 1:
                    CAMString = "GP";
                    break;
                case 2:
                    CAMString = "AOI";
                    break;
            }
            // Model and region go into the Config folder under the program directory, for example
            // Config\GPModeShape.shm and Config\GPModeRegion.reg when CAMIndex is 1.
            HOperatorSet.WriteShapeModel(hv_ModelID, Application.StartupPath + "\\Config\\" + CAMString + "ModeShape.shm");
            HOperatorSet.WriteRegion(ho_ModelRegion, Application.StartupPath + "\\Config\\" + CAMString + "ModeRegion.reg");
            Log("保存模板成功！");
        }

        /// <summary>
        /// Parses the typed exposure as an integer, stores it in the selected camera's field,
        /// writes it to Config\SYSTEM.dat under section Camera, and applies it to that camera's
        /// grabber.
        /// </summary>
        private void SaveExpTime_Btn_Click(object sender, EventArgs e)
        {
            string Path = Application.StartupPath + "\\Config\\SYSTEM.dat";
            if (string.IsNullOrEmpty(ExpTime_Txt.Text))
            {
                MessageBox.Show("请输入曝光时间！");
                return;
            }
            try
            {
                // Order matters: the field and file are updated before the grabber call, so a
                // grabber failure (for example when not connected) still leaves the new value
                // saved. Non-numeric text makes Convert.ToInt32 throw, and nothing is written.
                switch (CAMIndex)
                {
                    case 0:
                        ExposureTime1 = Convert.ToInt32(ExpTime_Txt.Text);
                        IniAPI.INIWriteValue(Path, "Camera", "ExposureTime1", ExposureTime1.ToString());
                        HOperatorSet.SetFramegrabberParam(hv_TMAcqHandle, "ExposureTime", ExposureTime1);
                        break;
                    case 1:
                        ExposureTime2 = Convert.ToInt32(ExpTime_Txt.Text);
                        IniAPI.INIWriteValue(Path, "Camera", "ExposureTime2", ExposureTime2.ToString());
                        HOperatorSet.SetFramegrabberParam(hv_GPAcqHandle, "ExposureTime", ExposureTime2);
                        break;
                    case 2:
                        ExposureTime3 = Convert.ToInt32(ExpTime_Txt.Text);
                        IniAPI.INIWriteValue(Path, "Camera", "ExposureTime3", ExposureTime3.ToString());
                        HOperatorSet.SetFramegrabberParam(hv_AOIAcqHandle, "ExposureTime", ExposureTime3);
                        break;
                }
            }
            catch
            {
                MessageBox.Show("曝光时间设置失败！");
            }
        }

        /// <summary>
        /// Only works on the GP camera (CAMIndex 1). It grabs a frame, finds each large bright
        /// region, locates a small and a big hole inside it, and writes that region's center and
        /// angle as an X, Y, U tuple to its own file.
        /// </summary>
        private void CreatGPParam_Btn_Click(object sender, EventArgs e)
        {
            
            if (CAMIndex == 1)
            {
                try
                {
                    #region 定义变量
                    HOperatorSet.GenEmptyObj(out HObject ho_Region);
                    HOperatorSet.GenEmptyObj(out HObject ho_Regions);
                    HOperatorSet.GenEmptyObj(out HObject ho_SelectedRegions);
                    HOperatorSet.GenEmptyObj(out HObject ho_SortedRegions);
                    HOperatorSet.GenEmptyObj(out HObject ho_ObjectSelected);
                    HOperatorSet.GenEmptyObj(out HObject ho_RegionFillUp);
                    HOperatorSet.GenEmptyObj(out HObject ho_RegionDifference);
                    HOperatorSet.GenEmptyObj(out HObject ho_ConnectedRegions1);
                    HOperatorSet.GenEmptyObj(out HObject ho_SelectedRegions1);
                    HOperatorSet.GenEmptyObj(out HObject ho_SelectedRegions2);
                    HOperatorSet.GenEmptyObj(out HObject ho_ContCircle1);
                    HOperatorSet.GenEmptyObj(out HObject ho_CenterCross);
                    HOperatorSet.GenEmptyObj(out HObject spoke_out);
                    HOperatorSet.GenEmptyObj(out HObject spoke_out1);
                    HOperatorSet.GenEmptyObj(out HObject ho_SmallCircle);
                    HOperatorSet.GenEmptyObj(out HObject ho_BigFitCircle);
                    HOperatorSet.GenEmptyObj(out HObject ho_BigCircle);
                    HTuple hv_Area = null, hv_SmallRow = null, hv_SmallColumn = null, hv_VectorAngle2Rigid = null;
                    HTuple hv_ModelXYU = new HTuple(), hv_Number = new HTuple();
                    HTuple hv_MessageStr = new HTuple(), hv_Message = new HTuple();
                    #endregion

                    #region 线路拍照
                    String ConfigPath = Application.StartupPath + "\\Config\\";

                    // GrabOne refreshes ho_SetImage, which all the steps below read.
                    GrabOne();
                    HOperatorSet.SetDraw(hv_SetWindowHandle, "margin");
                    ho_Region.Dispose() ;
                    // Gray values from the typed minimum up to 255 count as foreground.
                    // Non-numeric text throws and ends in the failure message.
                    HTuple minGray=Convert.ToDouble(GPMinGray_Txt.Text);
                    HOperatorSet.Threshold(ho_SetImage, out ho_Region, minGray, 255);
                    ho_Regions.Dispose();
                    HOperatorSet.Connection(ho_Region, out ho_Regions);
                    ho_SelectedRegions.Dispose();
                    // Keeps only connected regions with an area between 280000 and 350000 pixels.
                    HOperatorSet.SelectShape(ho_Regions, out ho_SelectedRegions, "area", "and", 280000
                        , 350000);
                    ho_SortedRegions.Dispose();
                    // Regions are sorted by column with order flag false (decreasing), which fixes
                    // the region numbering used in the output file names.
                    HOperatorSet.SortRegion(ho_SelectedRegions, out ho_SortedRegions, "lower_right",
                        "false", "column");
                    HOperatorSet.CountObj(ho_SortedRegions, out HTuple SelectedCount);
                    hv_MessageStr = new HTuple();
                    // Reference tuples from Config: index 0 of CircleRows/CircleColumns is the
                    // small-hole reference center, index 1 the big-hole one, and the
                    // SmallCirle/BigCirle tuples are search points placed around those references.
                    HOperatorSet.ReadTuple(ConfigPath + "CircleColumns.tup", out HTuple CircleColumns);
                    HOperatorSet.ReadTuple(ConfigPath + "CircleRows.tup", out HTuple CircleRows);
                    HOperatorSet.ReadTuple(ConfigPath + "SmallCirleCol.tup", out HTuple SmallCirleCol);
                    HOperatorSet.ReadTuple(ConfigPath + "SmallCirleRow.tup", out HTuple SmallCirleRow);
                    HOperatorSet.ReadTuple(ConfigPath + "BigCirleCol.tup", out HTuple BigCirleCol);
                    HOperatorSet.ReadTuple(ConfigPath + "BigCirleRow.tup", out HTuple BigCirleRow);

                    // HALCON object indices start at 1, so hv_Number runs from 1 to SelectedCount
                    // and also numbers the output files. If no region passes the area filter, the
                    // loop body never runs.
                    for (hv_Number = 1; (int)hv_Number <= (int)SelectedCount; hv_Number = (int)hv_Number + 1)
                    {
                        hv_ModelXYU = new HTuple();
                        ho_ObjectSelected.Dispose();
                        HOperatorSet.SelectObj(ho_SortedRegions, out ho_ObjectSelected, hv_Number);
                        ho_RegionFillUp.Dispose();
                        HOperatorSet.FillUp(ho_ObjectSelected, out ho_RegionFillUp);
                        ho_RegionDifference.Dispose();
                        // Filling the region and subtracting all selected regions leaves only the
                        // holes inside this region. Connection then splits them into separate
                        // candidates.
                        HOperatorSet.Difference(ho_RegionFillUp, ho_SelectedRegions, out ho_RegionDifference);
                        ho_ConnectedRegions1.Dispose();
                        HOperatorSet.Connection(ho_RegionDifference, out ho_ConnectedRegions1);
                        ho_SelectedRegions1.Dispose();
                        // Small hole: area 2500 to 5300 and circularity 0.5 to 1.
                        HOperatorSet.SelectShape(ho_ConnectedRegions1, out ho_SelectedRegions1, new HTuple("area").TupleConcat(
                                    "circularity"), "and", new HTuple(2500).TupleConcat(0.5), new HTuple(5300).TupleConcat(
                                    1));
                        HOperatorSet.AreaCenter(ho_SelectedRegions1, out hv_Area, out hv_SmallRow, out hv_SmallColumn);

                        HTuple circlerows = CircleRows.TupleSelect(new HTuple(0));
                        HTuple circlecols = CircleColumns.TupleSelect(new HTuple(0));

                        // Both angles are 0, so the transform is a pure shift from the reference
                        // center to the measured hole center. Example: reference (100, 200) and
                        // measured (110, 195) give a shift of +10 rows and −5 columns, which is
                        // applied to every small-hole search point.
                        HOperatorSet.VectorAngleToRigid(circlerows, circlecols,
    0, hv_SmallRow, hv_SmallColumn, 0, out HTuple hv_VectorAngle2Rigid_first);
                        HOperatorSet.AffineTransPoint2d(hv_VectorAngle2Rigid_first, SmallCirleRow, SmallCirleCol, out HTuple qx, out HTuple qy);

                        spoke_out.Dispose();
                        // vs.spoke measures edge points at the shifted search points, and
                        // pts_to_best_circle fits a circle to them. Its center feeds the pose, so
                        // the fitted circle, not the blob centroid, decides the result.
                        vs.spoke(ho_SetImage, out spoke_out, new HTuple(30), new HTuple(30),
                    new HTuple(15), new HTuple(1), new HTuple(20), "all", "max", qx, qy, "inner",
                    out HTuple hv_SpokeRows, out HTuple hv_SpokeCols, out HTuple hv_ArcType);
                        ho_SmallCircle.Dispose();
                        pts_to_best_circle(out ho_SmallCircle, hv_SpokeRows, hv_SpokeCols, new HTuple(13), "circle", out HTuple CenterRow, out HTuple CenterCol, out HTuple CenterR);
                        
                        HOperatorSet.DispObj(ho_SmallCircle, hv_SetWindowHandle);
                        ho_SelectedRegions2.Dispose();
                        // Big hole: area 5500 to 10000 and circularity 0.5 to 1, handled the same
                        // way as the small hole with the index-1 reference.
                        HOperatorSet.SelectShape(ho_ConnectedRegions1, out ho_SelectedRegions2, new HTuple("area").TupleConcat(
                                    "circularity"), "and", new HTuple(5500).TupleConcat(0.5), new HTuple(10000).TupleConcat(
                                    1));
                        HOperatorSet.AreaCenter(ho_SelectedRegions2, out HTuple hv_BigArea, out HTuple hv_BigRow, out HTuple hv_BigColumn);

                        HTuple circlerows2 = CircleRows.TupleSelect(new HTuple(1));
                        HTuple circlecols2 = CircleColumns.TupleSelect(new HTuple(1));

                        HOperatorSet.VectorAngleToRigid(circlerows2, circlecols2,
0, hv_BigRow, hv_BigColumn, 0, out hv_VectorAngle2Rigid);
                        HOperatorSet.AffineTransPoint2d(hv_VectorAngle2Rigid, BigCirleRow, BigCirleCol, out qx, out qy);

                        spoke_out1.Dispose();
                        vs.spoke(ho_SetImage, out spoke_out1, new HTuple(30), new HTuple(30),
                    new HTuple(15), new HTuple(1), new HTuple(20), "all", "max", qx, qy, "inner",
                    out hv_SpokeRows, out hv_SpokeCols, out hv_ArcType);
                        ho_BigFitCircle.Dispose();
                        pts_to_best_circle(out ho_BigFitCircle, hv_SpokeRows, hv_SpokeCols, new HTuple(13), "circle", out HTuple CenterRow2, out HTuple CenterCol2, out HTuple CenterR2);

                        ho_BigCircle.Dispose();
                        // The fitted big circle is rebuilt as a region from its center and radius
                        // just for display.
                        HOperatorSet.GenCircle(out ho_BigCircle, CenterRow2, CenterCol2, CenterR2);
                        HOperatorSet.DispObj(ho_BigCircle, hv_SetWindowHandle);

                        HTuple angle = new HTuple();
                        ho_ContCircle1.Dispose();
                        HOperatorSet.GenContourPolygonXld(out ho_ContCircle1, CenterRow.TupleConcat(CenterRow2), CenterCol.TupleConcat(
                            CenterCol2));

                        // AngleLx gives the angle in radians of the line from the small center to
                        // the big center against the horizontal axis, and TupleDeg turns it into
                        // degrees. Example: centers at (row 500, col 300) and (row 500, col 400)
                        // give 0°.
                        HOperatorSet.AngleLx(CenterRow, CenterCol, CenterRow2, CenterCol2, out angle);
                        HOperatorSet.TupleDeg(angle, out angle);
                       
                        // The pose position is the midpoint of the two centers. In the example
                        // above, column 350 and row 500.
                        HTuple center_col= (CenterCol + CenterCol2) / 2;
                        HTuple center_row = (CenterRow + CenterRow2) / 2;
                        ho_CenterCross.Dispose();
                        HOperatorSet.TupleConcat(center_col, center_row, out hv_ModelXYU);
                        // Tuple layout is [column, row, angle in degrees], which the message
                        // reports as X, Y, U.
                        HOperatorSet.TupleConcat(hv_ModelXYU, angle, out hv_ModelXYU);
                        String path = "";
                        // GPRowM 0 to 4 selects GP1 to GP5 in the file name, and the region number
                        // is appended, for example Config\GP2RModeXYU3.tup. Any other GPRowM
                        // leaves the path empty.
                        switch (GPRowM)
                        {
                            case 0:
                                path = ConfigPath+"GP1RModeXYU" + hv_Number + ".tup";
                                break;
                            case 1:
                                path = ConfigPath + "GP2RModeXYU" + hv_Number + ".tup";
                                break;
                            case 2:
                                path = ConfigPath + "GP3RModeXYU" + hv_Number + ".tup";
                                break;
                            case 3:
                                path = ConfigPath + "GP4RModeXYU" + hv_Number + ".tup";
                                break;
                            case 4:
                                path = ConfigPath + "GP5RModeXYU" + hv_Number + ".tup";
                                break;
                        }
                        HOperatorSet.WriteTuple(hv_ModelXYU, path);

                        ho_CenterCross.Dispose();
                        // The center cross is 60 pixels across, turned by about π/4 radians so it
                        // shows as an X.
                        HOperatorSet.GenCrossContourXld(out ho_CenterCross, center_row,
    center_col, 60, 0.785398);

                        HOperatorSet.DispObj(ho_ContCircle1, hv_SetWindowHandle);
                        HOperatorSet.DispObj(ho_CenterCross, hv_SetWindowHandle);
                        // Messages are collected for every region and shown together after the
                        // loop.
                        hv_Message = "吸嘴" + hv_Number + "对应的模板中心为" +"X:"+ hv_ModelXYU.TupleSelect(0) + "Y:" + hv_ModelXYU.TupleSelect(1)+"U:"+hv_ModelXYU.TupleSelect(2);
                        HOperatorSet.TupleConcat(hv_MessageStr, hv_Message, out hv_MessageStr);
                    }
                    vs.disp_message(hv_SetWindowHandle, hv_MessageStr, "window", 20, 20, "red", "true");
                    // The grabbed ho_SetImage is disposed together with the temporary objects, so
                    // a later save or reuse needs a new grab or load. Any exception skips these
                    // disposals and shows only the failure message.
                    ho_SetImage.Dispose();
                    ho_Region.Dispose();
                    ho_Regions.Dispose();
                    ho_SelectedRegions.Dispose();
                    ho_SortedRegions.Dispose();
                    ho_ObjectSelected.Dispose();
                    ho_RegionFillUp.Dispose();
                    ho_RegionDifference.Dispose();
                    ho_ConnectedRegions1.Dispose();
                    ho_SelectedRegions1.Dispose();
                    ho_ContCircle1.Dispose();
                    ho_CenterCross.Dispose();
                    ho_SelectedRegions2.Dispose();
                    spoke_out1.Dispose();
                    ho_BigFitCircle.Dispose();
                    ho_BigCircle.Dispose();
                    spoke_out.Dispose();
                    ho_SmallCircle.Dispose();
                    #endregion
                } catch {
                    MessageBox.Show("创建模板参数失败！");
                }
                
            }
            else
            {
                MessageBox.Show("请选择贴钢片相机！");
            }

        }

        /// <summary>
        /// Uses the caption as the running flag. Starting launches TMProcessing, GPProcessing and
        /// AOIProcessing, each on its own background thread, so they end with the process.
        /// </summary>
        private void AutoRun_Btn_Click(object sender, EventArgs e)
        {
            if (AutoRun_Btn.Text == "自动运行")
            {
                TMInspectThread = new Thread(TMProcessing);
                TMInspectThread.IsBackground = true;
                TMInspectThread.Start();
                GPInspectThread = new Thread(GPProcessing);
                GPInspectThread.IsBackground = true;
                GPInspectThread.Start();
                AOIInspectThread = new Thread(AOIProcessing);
                AOIInspectThread.IsBackground = true;
                AOIInspectThread.Start();
                AutoRun_Btn.Text = "运行中...";
                AutoRun_Btn.BackColor = Color.Red;
                Log("程序开始自动运行！");
            }
            else
            {
                // Stopping aborts all three threads before resetting the caption; no other
                // shutdown step is used.
                TMInspectThread.Abort();
                GPInspectThread.Abort();
                AOIInspectThread.Abort();
                AutoRun_Btn.Text = "自动运行";
                AutoRun_Btn.BackColor = Color.Gainsboro;
                Log("程序停止运行！");
            }
        }
    }
}
