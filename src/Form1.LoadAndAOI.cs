/*
 * Sets up the form and runs an automatic optical inspection on grabbed images. Form1_Load binds
 * the four HALCON windows and gives the image fields empty objects. It builds a nine-row
 * calibration grid, reads exposure times, AOI tolerances and three IP/port pairs from
 * Config\SYSTEM.dat, and starts the TCP listeners. AOIProcessing polls bRunAOI; for each request
 * it grabs an image, fits bright reference marks, checks every taught ROI for angle and X/Y offset
 * against the text-box standards, and reports OK, the failing ROI numbers, or ERROR.
 * pts_to_best_circle fits a circle to point lists, and the remaining handlers only set flags or
 * show the stored exposure time.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using HalconDotNet;
using System.IO.Ports;
using System.Net.Sockets;


namespace DALSAREX
{
    public partial class Form1 : Form
    {
        #region ==========  页面加载  ==========
        /// <summary>
        /// Runs once when the form loads; every step here only prepares state that the inspection
        /// loop and the buttons read later.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Turns off WinForms' cross-thread access check for all controls, so control members
            // can be read or written from threads other than the one that created them without an
            // InvalidOperationException.
            Control.CheckForIllegalCrossThreadCalls = false;

            // Caches each HWindowControl's HALCON window handle; every later HOperatorSet display
            // call targets these handles rather than the controls.
            this.hv_SetWindowHandle = this.hWindowControl4.HalconID;
            this.hv_TMWindowHandle = this.hWindowControl1.HalconID;
            this.hv_GPWindowHandle = this.hWindowControl2.HalconID;
            this.hv_AOIWindowHandle = this.hWindowControl3.HalconID;

            // The image fields start as empty HALCON objects rather than null, so the first
            // Dispose call on them (for example on ho_AOIImage before the first grab) has a valid
            // object to release.
            HOperatorSet.GenEmptyObj(out this.ho_SetImage);
            HOperatorSet.GenEmptyObj(out this.ho_GPImage);
            HOperatorSet.GenEmptyObj(out this.ho_TMImage);
            HOperatorSet.GenEmptyObj(out this.ho_AOIImage);
            HOperatorSet.SetColor(this.hv_SetWindowHandle, "green");

            // Four columns hold the manipulator X/Y and pixel X/Y of each calibration point; all
            // use the same name " ", so only their header text tells them apart.
            this.dataGridView1.Columns.Add(" ", "机械手坐标X");
            this.dataGridView1.Columns.Add(" ", "机械手坐标Y");
            this.dataGridView1.Columns.Add(" ", "相素坐标X");
            this.dataGridView1.Columns.Add(" ", "相素坐标Y");
            // Nine rows are added and their row headers numbered 0 to 8, giving one row per
            // calibration point.
            this.dataGridView1.Rows.Add(9);
            for (int i = 0; i < 9; i++)
            {
                this.dataGridView1.Rows[i].HeaderCell.Value = i.ToString();
            }

            // The path is relative to the executable folder. Every missing key falls back to the
            // string "0".
            string ConfigFile = Application.StartupPath + "\\Config\\SYSTEM.dat";

            // Convert.ToInt32 throws FormatException if a stored value is not an integer; a
            // missing key parses to 0.
            this.ExposureTime1 = Convert.ToInt32(INIAPI.IniAPI.INIGetStringValue(ConfigFile, "Camera", "ExposureTime1", "0"));
            this.ExposureTime2 = Convert.ToInt32(INIAPI.IniAPI.INIGetStringValue(ConfigFile, "Camera", "ExposureTime2", "0"));
            this.ExposureTime3 = Convert.ToInt32(INIAPI.IniAPI.INIGetStringValue(ConfigFile, "Camera", "ExposureTime3", "0"));

            this.StandardX_Txt.Text = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "AOIParam", "StandardX", "0");
            this.StandardY_Txt.Text = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "AOIParam", "StandardY", "0");
            this.StandardU_Txt.Text = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "AOIParam", "StandardU", "0");
            this.PrecisionXY_Txt.Text = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "AOIParam", "PrecisionXY", "0");
            this.PrecisionU_Txt.Text = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "AOIParam", "PrecisionU", "0");
            this.GPMinGray_Txt.Text = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "GPParam", "MinGray", "0");

            // Shows the exposure time of the camera currently selected by CAMIndex; any index
            // outside 0 to 2 leaves the text box unchanged.
            switch (this.CAMIndex)
            {
                case 0:
                    this.ExpTime_Txt.Text = this.ExposureTime1.ToString();
                    break;
                case 1:
                    this.ExpTime_Txt.Text = this.ExposureTime2.ToString();
                    break;
                case 2:
                    this.ExpTime_Txt.Text = this.ExposureTime3.ToString();
                    break;
            }

            // Each IP and port is read as a string and trimmed, so stray spaces in the config file
            // do not end up in the stored values.
            string IP1 = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "SYSTEM", "IP1", "0");
            string Port1 = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "SYSTEM", "PORT1", "0");
            IP1 = IP1.Trim();
            Port1 = Port1.Trim();
            string IP2 = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "SYSTEM", "IP2", "0");
            string Port2 = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "SYSTEM", "PORT2", "0");
            IP2 = IP2.Trim();
            Port2 = Port2.Trim();
            string IP3 = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "SYSTEM", "IP3", "0");
            string Port3 = INIAPI.IniAPI.INIGetStringValue(ConfigFile, "SYSTEM", "PORT3", "0");
            IP3 = IP3.Trim();
            Port3 = Port3.Trim();

            // The trimmed values are stored in the per-Scara fields; ports stay strings here and
            // are not parsed.
            this.m_Scara1IP = IP1;
            this.m_Scara1Port = Port1;
            this.m_Scara2IP = IP2;
            this.m_Scara2Port = Port2;
            this.m_Scara3IP = IP3;
            this.m_Scara3Port = Port3;

            // Each listener is started only if its auto-inspect flag is still false when the form
            // loads, and its listening flag is set after the start call returns.
            if (!this.m_bAutoInspect1)
            {
                Fun_TCPServerScara1_Startlisten();
                this.m_TCPServerListen1 = true;
            }
            if (!this.m_bAutoInspect2)
            {
                Fun_TCPServerScara2_Startlisten();
                this.m_TCPServerListen2 = true;
            }
            if (!this.m_bAutoInspect3)
            {
                Fun_TCPServerScara3_Startlisten();
                this.m_TCPServerListen3 = true;
            }
            // All three auto-inspect flags are set true afterwards, whichever listeners were
            // started above.
            this.m_bAutoInspect1 = true;
            this.m_bAutoInspect2 = true;
            this.m_bAutoInspect3 = true;
        }

        #endregion

        #region ==========  自动检测线程  ==========
        /// <summary>
        /// Endless polling loop that performs one inspection per raised bRunAOI. Every outcome is
        /// reported through ycSenddata: "OK", "CMD;" plus the failing ROI numbers, or "ERROR".
        /// </summary>
        public void AOIProcessing()
        {
            // When bRunAOI is false the loop spins again at once, without sleeping.
            while (true)
            {
                if (bRunAOI)
                {
                    // The flag is cleared before the work starts, so one request gives one
                    // inspection; a request raised while an inspection is running triggers one
                    // more pass.
                    bRunAOI = false;
                    // Waits 100 ms between seeing the request and grabbing the image.
                    Thread.Sleep(100);
                    try
                    {
                        // All temporary HALCON objects are declared and emptied up front, so the
                        // two disposal blocks below can release every one of them whichever step
                        // failed.
                        HObject ReducePCBTPR, PCBLineRegion, RegionthresholdTP, ConnectedRegionsTP, SelectedRegionsTP, ContourTP;
                        HObject CrossTP, CircleTP, ContourPolygonTP, ReadROIS, SortROIS;
                        HObject SelectObj1, ReducePCB, Regionthreshold, ConnectedRegions, SelectedRegions;
                        HObject RegionFillUp1, SortedRegions1, Contour1;
                        HObject Rectangle, ReducePCB1, Regionthreshold1, ConnectedRegions1, SelectedRegions1;
                        HObject RegionFillUp2, Contour2;
                        HTuple Width = new HTuple(), Height = new HTuple();
                        HTuple S = new HTuple(), SRow = new HTuple(), SColumn = new HTuple();
                        HTuple hv_Exception = new HTuple();

                        HOperatorSet.GenEmptyObj(out ReducePCBTPR);
                        HOperatorSet.GenEmptyObj(out PCBLineRegion);
                        HOperatorSet.GenEmptyObj(out RegionthresholdTP);
                        HOperatorSet.GenEmptyObj(out ConnectedRegionsTP);
                        HOperatorSet.GenEmptyObj(out SelectedRegionsTP);
                        HOperatorSet.GenEmptyObj(out ContourTP);
                        HOperatorSet.GenEmptyObj(out CrossTP);
                        HOperatorSet.GenEmptyObj(out CircleTP);
                        HOperatorSet.GenEmptyObj(out ContourPolygonTP);
                        HOperatorSet.GenEmptyObj(out ReadROIS);
                        HOperatorSet.GenEmptyObj(out SortROIS);
                        HOperatorSet.GenEmptyObj(out SelectObj1);
                        HOperatorSet.GenEmptyObj(out ReducePCB);
                        HOperatorSet.GenEmptyObj(out Regionthreshold);
                        HOperatorSet.GenEmptyObj(out ConnectedRegions);
                        HOperatorSet.GenEmptyObj(out SelectedRegions);
                        HOperatorSet.GenEmptyObj(out RegionFillUp1);
                        HOperatorSet.GenEmptyObj(out SortedRegions1);
                        HOperatorSet.GenEmptyObj(out Contour1);
                        HOperatorSet.GenEmptyObj(out Rectangle);
                        HOperatorSet.GenEmptyObj(out ReducePCB1);
                        HOperatorSet.GenEmptyObj(out Regionthreshold1);
                        HOperatorSet.GenEmptyObj(out ConnectedRegions1);
                        HOperatorSet.GenEmptyObj(out SelectedRegions1);
                        HOperatorSet.GenEmptyObj(out RegionFillUp2);
                        HOperatorSet.GenEmptyObj(out Contour2);

                        HTuple StandardU, StandardX, StandardY, PrecisionXY, Pp_x, PrecisionU;

                        // Fixed divisor applied to the XY tolerance only; the angle tolerance is
                        // used as entered.
                        Pp_x = 0.0268;

                        // The standards and tolerances are parsed from the text boxes on every
                        // pass. A non-numeric entry throws FormatException, which is not a
                        // HalconException, so it reaches the outer catch and produces "ERROR".
                        StandardX = Convert.ToDouble(this.StandardX_Txt.Text);
                        StandardY = Convert.ToDouble(this.StandardY_Txt.Text);
                        StandardU = Convert.ToDouble(this.StandardU_Txt.Text);

                        // The XY tolerance is divided by Pp_x so it can be compared with Dc and
                        // Dr, which are differences of image coordinates. For example, "0.05"
                        // gives 0.05 / 0.0268 ≈ 1.866.
                        PrecisionXY = Convert.ToDouble(this.PrecisionXY_Txt.Text) / Pp_x;
                        PrecisionU = Convert.ToDouble(this.PrecisionU_Txt.Text);

                        // Any HALCON failure in this block is rethrown after cleanup and answered
                        // with "ERROR" by the outer catch.
                        try
                        {
                            //执行检测功能---printpaste
                            HObject ho_AOIImageMap = null;
                            HOperatorSet.GenEmptyObj(out ho_AOIImageMap);
                            // The empty placeholder is released at once because MapImage hands
                            // back a new object through its out parameter.
                            ho_AOIImageMap.Dispose();
                            // The previous grab is released before the field is overwritten with
                            // the new image.
                            this.ho_AOIImage.Dispose();
                            HOperatorSet.GrabImage(out this.ho_AOIImage, this.hv_AOIAcqHandle);
                            MapImage(this.ho_AOIImage, out ho_AOIImageMap);
                            HOperatorSet.GetImageSize(ho_AOIImageMap, out Width, out Height);
                            // Sets the window part to the full mapped image, so the whole image is
                            // shown and overlays drawn in image coordinates line up with it.
                            HOperatorSet.SetPart(this.hv_AOIWindowHandle, 0, 0, Height-1, Width-1);
                            HOperatorSet.DispObj(ho_AOIImageMap, this.hv_AOIWindowHandle);
                            // Margin mode draws regions as outlines, so the ROIs painted red or
                            // green below do not hide the image.
                            HOperatorSet.SetDraw(this.hv_AOIWindowHandle, "margin");

                            string ConfigPath = Application.StartupPath + "\\Config\\";

                            PCBLineRegion.Dispose();
                            // Reference marks are searched only inside the taught region in
                            // PCBLineRegion.reg.
                            HOperatorSet.ReadRegion(out PCBLineRegion, ConfigPath + "PCBLineRegion.reg");

                            ReducePCBTPR.Dispose();
                            HOperatorSet.ReduceDomain(ho_AOIImageMap, PCBLineRegion, out ReducePCBTPR);

                            RegionthresholdTP.Dispose();
                            // Keeps bright pixels (200–255), splits them into connected blobs,
                            // then keeps blobs with area 400–750 and circularity 0.55–1; "and"
                            // requires both ranges to hold.
                            HOperatorSet.Threshold(ReducePCBTPR, out RegionthresholdTP, 200, 255);
                            ConnectedRegionsTP.Dispose();
                            HOperatorSet.Connection(RegionthresholdTP, out ConnectedRegionsTP);
                            SelectedRegionsTP.Dispose();
                            HOperatorSet.SelectShape(ConnectedRegionsTP, out SelectedRegionsTP, new HTuple("area").TupleConcat("circularity"),
                                "and", new HTuple(400).TupleConcat(0.55), new HTuple(750).TupleConcat(1));
                            ContourTP.Dispose();
                            HOperatorSet.GenContourRegionXld(SelectedRegionsTP, out ContourTP, "border");
                            HTuple  TPRow, TPColumn, Radius;
                            HTuple StartPhi, EndPhi, PointOrder;
                            // Fits one circle per remaining blob, so TPRow/TPColumn hold one
                            // center per mark in Connection order. The angle step below uses
                            // entries 0 and 1 as a reference line, so at least two marks must pass
                            // the filter.
                            HOperatorSet.FitCircleContourXld(ContourTP, "algebraic", -1, 0, 0, 3, 2, out TPRow, out TPColumn, out Radius, out StartPhi, out EndPhi, out PointOrder);


                            CrossTP.Dispose();
                            // Crosses of size 6 rotated by π/4, drawn as X marks on the fitted
                            // centers.
                            HOperatorSet.GenCrossContourXld(out CrossTP, TPRow, TPColumn, 6, 0.785398);

                            CircleTP.Dispose();
                            HOperatorSet.GenCircle(out CircleTP, TPRow, TPColumn, Radius);

                            ContourPolygonTP.Dispose();
                            // Polyline through all mark centers in the order they were found,
                            // drawn after the ROI loop.
                            HOperatorSet.GenContourPolygonXld(out ContourPolygonTP, TPRow, TPColumn);



                            ReadROIS.Dispose();
                            HOperatorSet.ReadRegion(out ReadROIS, ConfigPath + "AOITestROIS.reg");

                            SortROIS.Dispose();
                            // ROIs are sorted by their upper-right corner, row first, ascending.
                            // This order fixes the 1-based number j that is reported for each
                            // failing ROI, so changing the sort changes the reported numbers.
                            HOperatorSet.SortRegion(ReadROIS, out SortROIS, "upper_right", "true", "row");

                            HTuple CountROIS;
                            // With zero ROIs the loop below does not run, AOISteelSheet stays
                            // empty and the result is "OK".
                            HOperatorSet.CountObj(SortROIS, out CountROIS);

                            HTuple AOISteelSheet = new HTuple();
                            // HTuple loop over j = 1 … CountROIS. SelectObj indices are 1-based,
                            // and j is also the number put in the NG list.
                            for (HTuple j = 1; j.Continue(CountROIS, 1); j = j.TupleAdd(1))
                            {
                                HTuple temp_j = new HTuple();
                                try
                                {
                                    SelectObj1.Dispose();
                                    // AreaCenter gives the ROI's center (SRow, SColumn), which
                                    // positions the search rectangle for the second feature below.
                                    HOperatorSet.SelectObj(SortROIS, out SelectObj1, j);
                                    HOperatorSet.AreaCenter(SelectObj1, out S, out SRow, out SColumn);

                                    ReducePCB.Dispose();
                                    HOperatorSet.ReduceDomain(ho_AOIImageMap, SelectObj1, out ReducePCB);
                                    Regionthreshold.Dispose();
                                    // Inside each ROI, dark blobs (0–130) with area 1500–4800 and
                                    // circularity at least 0.65 are kept, and holes are filled so
                                    // the fitted contour is the blob's outer border.
                                    HOperatorSet.Threshold(ReducePCB, out Regionthreshold, 0, 130);
                                    ConnectedRegions.Dispose();
                                    HOperatorSet.Connection(Regionthreshold, out ConnectedRegions);
                                    SelectedRegions.Dispose();
                                    HOperatorSet.SelectShape(ConnectedRegions, out SelectedRegions, new HTuple("area").TupleConcat("circularity"),
                                        "and", new HTuple(1500).TupleConcat(0.65), new HTuple(4800).TupleConcat(1));
                                    RegionFillUp1.Dispose();
                                    HOperatorSet.FillUp(SelectedRegions, out RegionFillUp1);
                                    SortedRegions1.Dispose();
                                    // Sorting by first point row makes C entry 0 the upper blob,
                                    // so the line through the two circles always has the same
                                    // direction and the angle stays comparable between ROIs.
                                    HOperatorSet.SortRegion(RegionFillUp1, out SortedRegions1, "first_point", "true", "row");

                                    Contour1.Dispose();
                                    HOperatorSet.GenContourRegionXld(SortedRegions1, out Contour1, "border");

                                    HTuple C_Row, C_Column, C_Radius;
                                    HTuple C_StartPhi, C_EndPhi, C_PointOrder;
                                    // The code uses only the first two fitted circles. Fewer than
                                    // two makes TupleSelect(1) fail, which the per-ROI catch turns
                                    // into an NG for this ROI.
                                    HOperatorSet.FitCircleContourXld(Contour1, "algebraic", -1, 0, 0, 3, 2, out C_Row, out C_Column,
                                        out C_Radius, out C_StartPhi, out C_EndPhi, out C_PointOrder);


                                    // Midpoint of the two circle centers; it is the reference
                                    // point for the X/Y offset check.
                                    HTuple C_Cc = (C_Column.TupleSelect(0) + C_Column.TupleSelect(1)) / 2;
                                    HTuple C_Rc = (C_Row.TupleSelect(0) + C_Row.TupleSelect(1)) / 2;

                                    HTuple ANGLE;
                                    // Angle between the reference line through marks 0 and 1 and
                                    // the line through this ROI's two circles, returned in
                                    // radians.
                                    HOperatorSet.AngleLl(TPRow.TupleSelect(0), TPColumn.TupleSelect(0),
                                        TPRow.TupleSelect(1), TPColumn.TupleSelect(1),
                                        C_Row.TupleSelect(0), C_Column.TupleSelect(0),
                                        C_Row.TupleSelect(1), C_Column.TupleSelect(1), out ANGLE);

                                    HTuple ANGLE_Deg_U;
                                    HOperatorSet.TupleDeg(ANGLE, out ANGLE_Deg_U);

                                    // Absolute deviation in degrees from StandardU. Example:
                                    // 0.0175 rad → ≈1.003°; with StandardU 0 the deviation is
                                    // 1.003, which fails a PrecisionU of 0.5.
                                    HTuple DeltaAngle_U = (ANGLE_Deg_U - StandardU).TupleAbs();

                                    HTuple AngleToString = DeltaAngle_U.TupleString("#.3f");
                                    HTuple U_Text = j + "-U：" + AngleToString;

                                    // A rotation failure adds j to the NG list and paints the ROI
                                    // red; the X/Y check is then skipped for this ROI.
                                    if ((int)(new HTuple(DeltaAngle_U.TupleGreater(PrecisionU))) != 0)
                                    {
                                        temp_j = j.Clone();
                                        HOperatorSet.TupleConcat(AOISteelSheet, temp_j, out AOISteelSheet);
                                        HOperatorSet.SetColor(hv_AOIWindowHandle, "red");
                                        HOperatorSet.DispObj(SelectObj1, hv_AOIWindowHandle);
                                    }
                                    else
                                    {
                                        Rectangle.Dispose();
                                        // Search rectangle centered 320 columns left of the ROI
                                        // center with phi 0, half-lengths 60 along the columns and
                                        // 180 along the rows (about 121 × 361 pixels). It is not
                                        // clipped to the ROI.
                                        HOperatorSet.GenRectangle2(out Rectangle, SRow, SColumn - 320, 0, 60, 180);
                                        ReducePCB1.Dispose();
                                        HOperatorSet.ReduceDomain(ho_AOIImageMap, Rectangle, out ReducePCB1);
                                        Regionthreshold1.Dispose();
                                        // Same pipeline as above with its own limits: gray 0–150,
                                        // area 500–1300, circularity at least 0.65. Again only the
                                        // first two fitted circles are used.
                                        HOperatorSet.Threshold(ReducePCB1, out Regionthreshold1, 0, 150);
                                        ConnectedRegions1.Dispose();
                                        HOperatorSet.Connection(Regionthreshold1, out ConnectedRegions1);
                                        SelectedRegions1.Dispose();
                                        HOperatorSet.SelectShape(ConnectedRegions1, out SelectedRegions1, new HTuple("area").TupleConcat("circularity"),
                                            "and", new HTuple(500).TupleConcat(0.65), new HTuple(1300).TupleConcat(1));
                                        RegionFillUp2.Dispose();
                                        HOperatorSet.FillUp(SelectedRegions1, out RegionFillUp2);
                                        Contour2.Dispose();
                                        HOperatorSet.GenContourRegionXld(RegionFillUp2, out Contour2, "border");
                                        HTuple T_Row, T_Column, T_Radius;
                                        HTuple T_StartPhi, T_EndPhi, T_PointOrder;
                                        HOperatorSet.FitCircleContourXld(Contour2, "algebraic", -1, 0, 0, 3, 2, out T_Row, out T_Column,
                                            out T_Radius, out T_StartPhi, out T_EndPhi, out T_PointOrder);

                                        // Midpoint of the two circles in the rectangle. Averaging
                                        // makes it independent of which circle comes first, so
                                        // this set needs no sorting.
                                        HTuple T_Cs = (T_Column.TupleSelect(0) + T_Column.TupleSelect(1)) / 2;
                                        HTuple T_Rs = (T_Row.TupleSelect(0) + T_Row.TupleSelect(1)) / 2;

                                        // Offset from the rectangle feature to the ROI feature in
                                        // image coordinates. Example: C_Cc 900 and T_Cs 580 give
                                        // Tc 320.
                                        HTuple Tc = C_Cc - T_Cs;
                                        HTuple Tr = C_Rc - T_Rs;
                                        // Deviation from the standards. Continuing the example,
                                        // StandardX 318 gives Dc 2, which exceeds the scaled
                                        // tolerance 1.866, so the ROI fails.
                                        HTuple Dc = (Tc - StandardX).TupleAbs();
                                        HTuple Dr = (Tr - StandardY).TupleAbs();



                                        HTuple Dc_ToString = Dc.TupleString("#.3f");
                                        HTuple Dr_ToString = Dr.TupleString("#.3f");

                                        HTuple XY_Text = j + "-X:" + Dc_ToString + ",Y:" + Dr_ToString;
                                        // Fails if either axis deviates by more than the scaled
                                        // tolerance. A failing ROI is added to the list and
                                        // painted red; otherwise it is painted green.
                                        if ((int)(new HTuple(Dc.TupleGreater(PrecisionXY)).TupleOr(new HTuple(Dr.TupleGreater(PrecisionXY)))) != 0)
                                        {
                                            temp_j = j.Clone();
                                            HOperatorSet.TupleConcat(AOISteelSheet, temp_j, out AOISteelSheet);
                                            HOperatorSet.SetColor(hv_AOIWindowHandle, "red");
                                            HOperatorSet.DispObj(SelectObj1, hv_AOIWindowHandle);
                                        }
                                        else
                                        {
                                            HOperatorSet.SetColor(hv_AOIWindowHandle, "green");
                                            HOperatorSet.DispObj(SelectObj1, hv_AOIWindowHandle);
                                        }
                                    }

                                }
                                catch (HalconException HDevExpDefaultException)
                                {
                                    // Any HALCON error inside one ROI marks only that ROI as NG,
                                    // paints it red and labels it "未贴钢片" at the ROI center; the
                                    // loop then moves on to the next ROI.
                                    HDevExpDefaultException.ToHTuple(out hv_Exception);

                                    temp_j = j.Clone();
                                    HOperatorSet.TupleConcat(AOISteelSheet, temp_j, out AOISteelSheet);
                                    HOperatorSet.SetColor(hv_AOIWindowHandle, "red");
                                    HOperatorSet.DispObj(SelectObj1, hv_AOIWindowHandle);
                                    vs.disp_message(hv_AOIWindowHandle, "未贴钢片", "image", SRow,
                                        SColumn, "red", "true");
                                }
                                // The mark circles and crosses are redrawn after every ROI, in
                                // whichever color was set last, so they stay on top of the ROI
                                // outlines.
                                HOperatorSet.DispObj(CircleTP, this.hv_AOIWindowHandle);
                                HOperatorSet.DispObj(CrossTP, this.hv_AOIWindowHandle);
                            }
                            // The line width is set to 1 only after the loop, just before the
                            // polyline through the marks is drawn.
                            HOperatorSet.SetLineWidth(hv_AOIWindowHandle, 1);
                            HOperatorSet.DispObj(ContourPolygonTP, this.hv_AOIWindowHandle);


                            // An empty list means every ROI passed both checks, or that there were
                            // no ROIs.
                            if (AOISteelSheet.TupleLength() == 0)
                            {
                                ycSenddata("OK\r\n", 2);
                                Log("AOI检测通过！");

                            }
                            else
                            {
                                // Turns the tuple text into a semicolon list. Example: [2,5]
                                // becomes "2;5", and "CMD;2;5\r\n" is sent.
                                string NGSheets = AOISteelSheet.ToString().Replace("[", "").Replace("]", "").Replace(",", ";");

                                // BeginInvoke posts the text box update to the UI thread. The box
                                // is written only on NG, so after a passing run it still shows the
                                // last NG list.
                                BeginInvoke(new Action(() => this.AOIReuslt_Txt.Text = NGSheets));  //显示NG标示缺陷
                                ycSenddata("CMD;" + NGSheets + "\r\n", 2);
                                Log("AOI检测NG！");
                            }
                            ho_AOIImageMap.Dispose();

                        }
                        catch (HalconException HDevExpDefaultException)
                        {
                            // Cleanup on the HALCON failure path, then a rethrow so the outer
                            // catch still reports "ERROR".
                            ReducePCBTPR.Dispose();
                            PCBLineRegion.Dispose();
                            RegionthresholdTP.Dispose();
                            ConnectedRegionsTP.Dispose();
                            SelectedRegionsTP.Dispose();
                            ContourTP.Dispose();
                            CrossTP.Dispose();
                            CircleTP.Dispose();
                            ContourPolygonTP.Dispose();
                            ReadROIS.Dispose();
                            SortROIS.Dispose();
                            SelectObj1.Dispose();
                            ReducePCB.Dispose();
                            Regionthreshold.Dispose();
                            ConnectedRegions.Dispose();
                            SelectedRegions.Dispose();
                            RegionFillUp1.Dispose();
                            SortedRegions1.Dispose();
                            Contour1.Dispose();
                            Rectangle.Dispose();
                            ReducePCB1.Dispose();
                            Regionthreshold1.Dispose();
                            ConnectedRegions1.Dispose();
                            SelectedRegions1.Dispose();
                            RegionFillUp2.Dispose();
                            Contour2.Dispose();
                            throw HDevExpDefaultException;
                        }

                        // Normal-path release of the same temporaries. Each of them was re-created
                        // with GenEmptyObj or by an operator, so Dispose has an object in every
                        // case.
                        ReducePCBTPR.Dispose();
                        PCBLineRegion.Dispose();
                        RegionthresholdTP.Dispose();
                        ConnectedRegionsTP.Dispose();
                        SelectedRegionsTP.Dispose();
                        ContourTP.Dispose();
                        CrossTP.Dispose();
                        CircleTP.Dispose();
                        ContourPolygonTP.Dispose();
                        ReadROIS.Dispose();
                        SortROIS.Dispose();
                        SelectObj1.Dispose();
                        ReducePCB.Dispose();
                        Regionthreshold.Dispose();
                        ConnectedRegions.Dispose();
                        SelectedRegions.Dispose();
                        RegionFillUp1.Dispose();
                        SortedRegions1.Dispose();
                        Contour1.Dispose();
                        Rectangle.Dispose();
                        ReducePCB1.Dispose();
                        Regionthreshold1.Dispose();
                        ConnectedRegions1.Dispose();
                        SelectedRegions1.Dispose();
                        RegionFillUp2.Dispose();
                        Contour2.Dispose();

                    }
                    catch 
                    {
                        // Catches everything from this pass, including rethrown HALCON errors and
                        // parse errors. It reports "ERROR" and logs, and the while loop keeps
                        // running.
                        ycSenddata("ERROR\r\n", 2);
                        Log("AOI检测异常！");
                    }
                    

                }//if end bRunAOI
            }//while end

        }
        #endregion

        #region ==========  中心标定  ==========

        /// <summary>
        /// Fits a circle to the given points with the robust "geotukey" algorithm and returns its
        /// center, its radius and an XLD contour for display.
        /// </summary>
        public void pts_to_best_circle(out HObject ho_Circle, HTuple hv_Rows, HTuple hv_Cols,
            HTuple hv_ActiveNum, HTuple hv_ArcType, out HTuple hv_RowCenter, out HTuple hv_ColCenter,
            out HTuple hv_Radius)
        {
            // Local iconic variables 
            HObject ho_Contour = null;

            // Local control variables 
            HTuple hv_Length = new HTuple(), hv_StartPhi = new HTuple();
            HTuple hv_EndPhi = new HTuple(), hv_PointOrder = new HTuple();
            HTuple hv_Length1 = new HTuple();

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_Circle);
            HOperatorSet.GenEmptyObj(out ho_Contour);
            //此算子功能是通过给定的点拟合圆，得到圆心，半径
            hv_RowCenter = 0;
            hv_ColCenter = 0;
            hv_Radius = 0;
            ho_Circle.Dispose();
            HOperatorSet.GenEmptyObj(out ho_Circle);

            //Create arc information for plotting
            HOperatorSet.TupleLength(hv_Cols, out hv_Length);
            // The fit runs only if hv_Cols has at least hv_ActiveNum points and hv_ActiveNum is
            // greater than 2. For example, an ActiveNum of 2 never fits, and 3 points with an
            // ActiveNum of 3 do. hv_Rows is not counted.
            if ((int)(new HTuple(hv_Length.TupleGreaterEqual(hv_ActiveNum)).TupleAnd(new HTuple(hv_ActiveNum.TupleGreater(2)))) != 0)
            {
                ho_Contour.Dispose();
                HOperatorSet.GenContourPolygonXld(out ho_Contour, hv_Rows, hv_Cols);
                // The fit overwrites the three default outputs with the tuples it returns.
                HOperatorSet.FitCircleContourXld(ho_Contour, "geotukey", -1, 0, 0, 3, 2, out hv_RowCenter,
                    out hv_ColCenter, out hv_Radius, out hv_StartPhi, out hv_EndPhi, out hv_PointOrder);
                HOperatorSet.TupleLength(hv_StartPhi, out hv_Length1);
                // An empty StartPhi means no circle came out of the fit; the method returns with
                // ho_Circle still empty.
                if ((int)(new HTuple(hv_Length1.TupleLess(1))) != 0)
                {
                    ho_Contour.Dispose();

                    return;

                }
                // "arc" draws only the fitted span from StartPhi to EndPhi. Any other value draws
                // the full circle from 0 to 2π, with resolution 1.
                if ((int)(new HTuple(hv_ArcType.TupleEqual("arc"))) != 0)
                {
                    ho_Circle.Dispose();
                    HOperatorSet.GenCircleContourXld(out ho_Circle, hv_RowCenter, hv_ColCenter,
                        hv_Radius, hv_StartPhi, hv_EndPhi, hv_PointOrder, 1);
                }
                else
                {
                    //显示全部
                    ho_Circle.Dispose();
                    HOperatorSet.GenCircleContourXld(out ho_Circle, hv_RowCenter, hv_ColCenter,
                        hv_Radius, 0, new HTuple(360).TupleRad(), hv_PointOrder,
                        1);
                }
            }
            ho_Contour.Dispose();

            return;
        }

        /// <summary>
        /// Only clears the step label and sets m_zidongbiaoding; the click itself does no
        /// calibration work.
        /// </summary>
        private void AutoBD_Btn_Click(object sender, EventArgs e)
        {

            this.lb_step.Text = "";
            m_zidongbiaoding = true;
        }

        /// <summary>
        /// Same pattern for m_xuanzhuanzhongxin: clears the step label and sets the flag, nothing
        /// else.
        /// </summary>
        private void XZZX_Btn_Click(object sender, EventArgs e)
        {
            this.lb_step.Text = "";
            m_xuanzhuanzhongxin = true;
        }

        #endregion

        #region ==========  参数控件事件  ==========
        /// <summary>
        /// Stores the selected camera index and shows that camera's stored exposure time. The value
        /// is only displayed here; nothing is sent to a camera.
        /// </summary>
        private void Camera_Cmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CAMIndex = Camera_Cmb.SelectedIndex;

            // With no selection (index -1) no case matches and the text box keeps its old value.
            switch (this.CAMIndex)
            {
                case 0:
                    this.ExpTime_Txt.Text = this.ExposureTime1.ToString();
                    break;
                case 1:
                    this.ExpTime_Txt.Text = this.ExposureTime2.ToString();
                    break;
                case 2:
                    this.ExpTime_Txt.Text = this.ExposureTime3.ToString();
                    break;
            }


        }
        #endregion


    }
}
