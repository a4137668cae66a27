/*
 * Setup handlers for the vision form, all drawing into hv_SetWindowHandle and all needing
 * ho_SetImage to hold an image. On the film camera (CAMIndex 0), the user draws a search rectangle
 * and a circle-measuring spoke, and both are saved under Config. A third handler combines those
 * files with a stored shape model to compute and save a reference centre and angle. That handler
 * also reads TMModeShape.shm and TMModeRegion.reg, which none of these handlers write, so all of
 * those files must exist before it runs. On the AOI camera (CAMIndex 2), the handlers fit bright
 * circular marks inside a drawn rectangle and show the saved test ROIs.
 */
using System;
using System.Windows.Forms;
using HalconDotNet;

namespace DALSAREX
{
    public partial class Form1 : Form
    {
        #region 贴膜设置
        /// <summary>
        /// Lets the user drag a rectangle on the setup window and saves it as the film search
        /// region. The model-parameter handler later reads this file and limits shape matching to
        /// it. Only the film camera (CAMIndex 0) is accepted.
        /// </summary>
        private void TMTestRegion_btn_Click(object sender, EventArgs e)
        {
            //检验数据为空
            if (CAMIndex == 0)
            {
                // CountObj is 0 when no image is present, so the handler stops before any drawing
                // starts.
                if (ho_SetImage.CountObj() == 0)
                {
                    MessageBox.Show("图像数据空！");
                    return;
                }
                // The button stays disabled while DrawRectangle1 blocks waiting for the user, so a
                // second click cannot start another drawing. The final statement re-enables it on
                // every path except the empty-image return, which leaves before the button was
                // disabled.
                TMTestRegion_btn.Enabled = false;
                try
                {
                    //初始化
                    HOperatorSet.GenEmptyObj(out HObject ho_TestRec1);
                    vs.disp_message(hv_SetWindowHandle, "请选择特征区域！", "window", 20, 20, "red", "false");

                    // Focus moves to the HALCON window control so the mouse drawing goes there.
                    hWindowControl4.Focus();
                    // Blocks until the user finishes the rectangle with a right click, then
                    // returns the top-left and bottom-right corners as row/column.
                    HOperatorSet.DrawRectangle1(hv_SetWindowHandle, out HTuple hv_RectangleRow1, out HTuple hv_RectangleCol1,
                        out HTuple hv_RectangleRow2, out HTuple hv_RectangleCol2);

                    ho_TestRec1.Dispose();
                    HOperatorSet.GenRectangle1(out ho_TestRec1, hv_RectangleRow1, hv_RectangleCol1, hv_RectangleRow2, hv_RectangleCol2);
                    HOperatorSet.DispObj(ho_TestRec1, hv_SetWindowHandle);
                    // Overwrites any earlier TMTestRegion.reg. A failed write falls into the catch
                    // and is only logged.
                    HOperatorSet.WriteRegion(ho_TestRec1, Application.StartupPath + "\\Config\\TMTestRegion.reg");
                    ho_TestRec1.Dispose();
                    Log("贴膜ROI区域创建成功！");
                }
                catch
                {
                    Log("贴膜ROI区域创建失败！");
                }
            }
            else
            {
                MessageBox.Show("请选择贴膜相机！");
            }
            TMTestRegion_btn.Enabled = true;
        }
        /// <summary>
        /// Has the user place a spoke around a circle and saves the spoke's row and column tuples.
        /// The model-parameter handler later maps those points onto each match. The radius output
        /// is not written to disk.
        /// </summary>
        private void CreatSpokeRegion_Btn_Click(object sender, EventArgs e)
        {


            if (CAMIndex == 0)
            {
                if (ho_SetImage.CountObj() == 0)
                {
                    MessageBox.Show("图像数据空！");
                    return;
                }
                try
                {

                    // The drawing colour is red while the spoke is drawn and is set back to green
                    // after saving. If a step throws, the colour stays red.
                    HOperatorSet.SetColor(hv_SetWindowHandle, "red");
                    CreatSpokeRegion_Btn.Enabled = false;

                    HOperatorSet.GenEmptyObj(out HObject ho_Spoke);

                    ho_Spoke.Dispose();
                    // The numbers 30, 60, 15 here are the same leading values passed to vs.spoke
                    // in the model-parameter handler, so keep them matched.
                    vs.draw_spoke(ho_SetImage, out ho_Spoke, hv_SetWindowHandle, 30, 60, 15,
                        out HTuple hv_Matrix_TMRoiRow, out HTuple hv_Matrix_TMRoiCol, out HTuple hv_Matrix_TMRoiRad);

                    HOperatorSet.DispObj(ho_Spoke, hv_SetWindowHandle);
                    // Rows and columns go to separate files, and the model-parameter handler reads
                    // both back as the point pairs for its affine transform.
                    HOperatorSet.WriteTuple(hv_Matrix_TMRoiRow, Application.StartupPath + "\\Config\\TMCircleRoiRow.tup");
                    HOperatorSet.WriteTuple(hv_Matrix_TMRoiCol, Application.StartupPath + "\\Config\\TMCircleRoiCol.tup");


                    ho_Spoke.Dispose();

                    HOperatorSet.SetColor(hv_SetWindowHandle, "green");


                    Log("测圆工具创建成功！");

                }
                catch
                {
                    Log("测圆工具创建失败！");
                    CreatSpokeRegion_Btn.Enabled = true;
                }
            }
            else
            {
                MessageBox.Show("请选择贴膜相机！");
            }

            // Runs on both the success and catch paths, so the button always comes back once the
            // empty-image check has passed.
            CreatSpokeRegion_Btn.Enabled = true;
        }
        #endregion
        #region 显示和退出
        /// <summary>
        /// Rebuilds the film reference pose. It finds the stored shape model inside the saved
        /// search region and measures one circle per match. It then saves the midpoint of the first
        /// two circle centres and the angle of the line through them to TMModelXYU.tup. CAMIndex is
        /// not checked here.
        /// </summary>
        private void CreatTMModelParam_btn_Click(object sender, EventArgs e)
        {
            if (ho_SetImage.CountObj() == 0)
            {
                MessageBox.Show("图像数据空！");
                return;
            }
            try
            {


                HObject ho_ModelRegion = null;
                HObject ho_Selected_TestRec = null;
                HTuple hv_Model_ID = null;
                HTuple hv_Matrix_TMRoiRow = null;
                HTuple hv_Matrix_TMRoiCol = null;
                HTuple hv_MatchRow = null;
                HTuple hv_MatchColumn = null;
                HTuple hv_Area = null;
                HTuple hv_Col = null;
                HTuple hv_Row = null;
                HTuple hv_Angle = null;
                HTuple hv_Matrix_TMCircleRow = new HTuple();
                HTuple hv_Matrix_TMCircleCol = new HTuple();

                HTuple hv_Score = null;
                HTuple hv_HomMat2D = null;
                HTuple hv_Matrix_TMCircleRowTrans = new HTuple();
                HTuple hv_Matrix_TMCircleColTrans = new HTuple();
                HObject ho_Arcs = null;
                HTuple hv_Contour_Row = new HTuple();
                HTuple hv_Contour_Col = new HTuple();
                HTuple hv_ArcType = new HTuple();
                HObject ho_Circle = null;
                HTuple hv_Circle1_Row = null;
                HTuple hv_Circle1_Col = null;
                HTuple hv_Circle1_Rad = null;
                HTuple hv_Centre_mean_y = null;
                HTuple hv_Centre_mean_x = null;
                HObject ho_Line_mx = null;
                HTuple hv_Angle_line = null;
                HTuple hv_Line_center_mean = new HTuple();
                HTuple hv_Xy = new HTuple();
                HObject ho_CrossNow = null;
                HObject ho_CrossBest = null;

                HOperatorSet.GenEmptyObj(out HObject ho_TestRec);
                HOperatorSet.GenEmptyObj(out ho_ModelRegion);
                HOperatorSet.GenEmptyObj(out ho_Selected_TestRec);
                HOperatorSet.GenEmptyObj(out ho_Circle);
                HOperatorSet.GenEmptyObj(out ho_Line_mx);
                HOperatorSet.GenEmptyObj(out ho_CrossNow);
                HOperatorSet.GenEmptyObj(out ho_CrossBest);
                HOperatorSet.GenEmptyObj(out ho_Arcs);
                HOperatorSet.SetDraw(hv_SetWindowHandle, "margin");
                HOperatorSet.SetColor(hv_SetWindowHandle, "green");
                HOperatorSet.DispObj(ho_SetImage, hv_SetWindowHandle);
                // The model and regions are read from Config. A missing file throws, and the catch
                // shows the failure message.
                HOperatorSet.ReadShapeModel(Application.StartupPath + "\\Config\\TMModeShape.shm", out hv_Model_ID);
                ho_ModelRegion.Dispose();
                HOperatorSet.ReadRegion(out ho_ModelRegion, Application.StartupPath + "\\Config\\TMModeRegion.reg");
                ho_TestRec.Dispose();
                HOperatorSet.ReadRegion(out ho_TestRec, Application.StartupPath + "\\Config\\TMTestRegion.reg");

                HOperatorSet.ReadTuple(Application.StartupPath + "\\Config\\TMCircleRoiCol.tup", out hv_Matrix_TMRoiCol);
                HOperatorSet.ReadTuple(Application.StartupPath + "\\Config\\TMCircleRoiRow.tup", out hv_Matrix_TMRoiRow);
                ho_Selected_TestRec.Dispose();
                // Matching searches only the pixels inside the saved search rectangle.
                HOperatorSet.ReduceDomain(ho_SetImage, ho_TestRec, out ho_Selected_TestRec);
                // The model region's centre is the reference point that the rigid transform below
                // maps onto each match.
                HOperatorSet.AreaCenter(ho_ModelRegion, out hv_Area, out hv_Row, out hv_Col);
                // Search settings: a full turn (0 to 6.29 rad), minimum score 0.5, all matches
                // (0), overlap up to 0.5, least-squares subpixel, pyramid levels 4 down to 1, and
                // greediness 0.75.
                HOperatorSet.FindShapeModel(ho_Selected_TestRec, hv_Model_ID, 0, 6.29,
                    (new HTuple(0.5)), 0, 0.5, "least_squares", new HTuple(4).TupleConcat(1), 0.75,
                    out hv_MatchRow, out hv_MatchColumn, out hv_Angle, out hv_Score);
                // The model handle is freed as soon as the search finishes; only the match tuples
                // are used afterwards.
                HOperatorSet.ClearShapeModel(hv_Model_ID);
                // One pass per match. With no matches the loop is skipped, and the later
                // TupleSelect(0) throws into the catch.
                for (int j = 0; j <= (int)((new HTuple(hv_Score.TupleLength())) - 1); j++)
                {


                    // Maps the model region centre at angle 0 onto match j's position and angle.
                    // The resulting rigid matrix moves the saved spoke points onto this match.
                    HOperatorSet.VectorAngleToRigid(hv_Row, hv_Col, 0, hv_MatchRow.TupleSelect(j), hv_MatchColumn.TupleSelect(j),
                        hv_Angle.TupleSelect(j), out hv_HomMat2D);
                    HOperatorSet.AffineTransPoint2d(hv_HomMat2D, hv_Matrix_TMRoiRow, hv_Matrix_TMRoiCol,
                        out hv_Matrix_TMCircleRowTrans, out hv_Matrix_TMCircleColTrans);
                    ho_Arcs.Dispose();
                    vs.spoke(ho_Selected_TestRec, out ho_Arcs, 30, 60, 15, 1, 30, "positive", "max", hv_Matrix_TMCircleRowTrans,
                        hv_Matrix_TMCircleColTrans, "outer", out hv_Contour_Row, out hv_Contour_Col, out hv_ArcType);

                    ho_Circle.Dispose();
                    // The fitted centre and radius drive both the displayed circle and the
                    // collected centre tuples.
                    pts_to_best_circle(out ho_Circle, hv_Contour_Row, hv_Contour_Col, 20, "circle", out hv_Circle1_Row,
                        out hv_Circle1_Col, out hv_Circle1_Rad);
                    ho_CrossBest.Dispose();
                    HOperatorSet.GenCircle(out ho_CrossBest, hv_Circle1_Row, hv_Circle1_Col, hv_Circle1_Rad);
                    // The tuples are crossed: hv_Matrix_TMCircleRow collects each circle's column
                    // and hv_Matrix_TMCircleCol its row. Every later use swaps them back.
                    HOperatorSet.TupleConcat(hv_Matrix_TMCircleRow, hv_Circle1_Col, out hv_Matrix_TMCircleRow);
                    HOperatorSet.TupleConcat(hv_Matrix_TMCircleCol, hv_Circle1_Row, out hv_Matrix_TMCircleCol);

                    HOperatorSet.DispObj(ho_CrossBest, hv_SetWindowHandle);


                }
                ho_Line_mx.Dispose();
                // Polyline through the circle centres in match order, taking its rows from ...Col
                // and its columns from ...Row.
                HOperatorSet.GenContourPolygonXld(out ho_Line_mx, hv_Matrix_TMCircleCol, hv_Matrix_TMCircleRow);
                // Only the first two centres are used, so at least two matches are needed; with
                // one, TupleSelect(1) throws and the catch reports failure. AngleLx gives the
                // angle in radians of the line from the first centre to the second, measured
                // against the horizontal.
                HOperatorSet.AngleLx(hv_Matrix_TMCircleCol.TupleSelect(0), hv_Matrix_TMCircleRow.TupleSelect(0), hv_Matrix_TMCircleCol.TupleSelect(
                    1), hv_Matrix_TMCircleRow.TupleSelect(1), out hv_Angle_line);
                HOperatorSet.TupleDeg(hv_Angle_line, out hv_Angle_line);
                // Folds the direction into -90..90 degrees so the orientation does not depend on
                // which centre comes first. For example, 135 becomes -45 and -170 becomes 10.
                if ((int)(new HTuple(hv_Angle_line.TupleGreater(90))) != 0)
                {
                    hv_Angle_line = hv_Angle_line - 180;
                }
                if ((int)(new HTuple(hv_Angle_line.TupleLess(-90))) != 0)
                {
                    hv_Angle_line = 180 + hv_Angle_line;
                }
                // Because of the crossed tuples, hv_Centre_mean_y is the mean column and
                // hv_Centre_mean_x is the mean row. For example, centres at (row 100, col 200) and
                // (row 140, col 260) give y = 230 and x = 120.
                hv_Centre_mean_y = (hv_Matrix_TMCircleRow.TupleSelect(0) + hv_Matrix_TMCircleRow.TupleSelect(1)) / 2;
                hv_Centre_mean_x = (hv_Matrix_TMCircleCol.TupleSelect(0) + hv_Matrix_TMCircleCol.TupleSelect(1)) / 2;

                ho_CrossNow.Dispose();
                // A green cross marks the midpoint, while the red crosses drawn next mark every
                // circle centre.
                HOperatorSet.GenCrossContourXld(out ho_CrossNow, hv_Centre_mean_x, hv_Centre_mean_y, 60, 0);
                ho_CrossBest.Dispose();
                HOperatorSet.GenCrossContourXld(out ho_CrossBest, hv_Matrix_TMCircleCol, hv_Matrix_TMCircleRow, 60, 0);
                HOperatorSet.SetColor(hv_SetWindowHandle, "red");
                HOperatorSet.DispObj(ho_CrossBest, hv_SetWindowHandle);
                HOperatorSet.SetColor(hv_SetWindowHandle, "green");
                HOperatorSet.DispObj(ho_CrossNow, hv_SetWindowHandle);
                HOperatorSet.DispObj(ho_Line_mx, hv_SetWindowHandle);
                // The saved order is mean column, mean row, then angle in degrees.
                HOperatorSet.TupleConcat(hv_Line_center_mean, hv_Centre_mean_y, out hv_Line_center_mean);
                HOperatorSet.TupleConcat(hv_Line_center_mean, hv_Centre_mean_x, out hv_Line_center_mean);
                HOperatorSet.TupleConcat(hv_Line_center_mean, hv_Angle_line, out hv_Line_center_mean);
                HOperatorSet.WriteTuple(hv_Line_center_mean, Application.StartupPath + "\\Config\\TMModelXYU.tup");


                // The label X shows the mean column and Y shows the mean row.
                hv_Xy = "中心坐标X:" + hv_Centre_mean_y + "Y:" + hv_Centre_mean_x + "U:" + hv_Angle_line;
                vs.disp_message(hv_SetWindowHandle, hv_Xy, "window", 20, 20, "red", "true");


                ho_TestRec.Dispose();
                ho_ModelRegion.Dispose();
                ho_Selected_TestRec.Dispose();
                ho_Circle.Dispose();
                ho_Line_mx.Dispose();
                ho_CrossBest.Dispose();
                ho_Arcs.Dispose();
                ho_CrossNow.Dispose();
            }
            catch
            {
                MessageBox.Show("膜的模板参数创建失败！");
            }
        }
        /// <summary>
        /// Closes each acquisition handle that is non-null, then ends the whole process with exit
        /// code 0 instead of closing the form.
        /// </summary>
        private void Exit_Btn_Click(object sender, EventArgs e)
        {
            if (hv_TMAcqHandle != null)
                HOperatorSet.CloseFramegrabber(hv_TMAcqHandle);
            if (hv_GPAcqHandle != null)
                HOperatorSet.CloseFramegrabber(hv_GPAcqHandle);
            if (hv_AOIAcqHandle != null)
                HOperatorSet.CloseFramegrabber(hv_AOIAcqHandle);
            System.Environment.Exit(0);
        }
        #endregion
        #region 全自动
        /// <summary>
        /// Only raises the bRunAOI flag; this handler does no other work.
        /// </summary>
        private void Manual_Btn_Click(object sender, EventArgs e)
        {
            bRunAOI = true;
        }
        #endregion

        /// <summary>
        /// AOI camera only (CAMIndex 2). The user draws a rectangle around a mark, and bright blobs
        /// of the right size and roundness are fitted with circles. The thresholded region is saved
        /// to PCBLineRegion.reg.
        /// </summary>
        private void CreatPCBLine_Btn_Click(object sender, EventArgs e)
        {

            if (CAMIndex == 2)
            {
                if (ho_SetImage.CountObj() == 0)
                {
                    MessageBox.Show("图像数据空！");
                }
                else
                {

                    HOperatorSet.GenEmptyObj(out HObject ho_ImageReduced3);
                    HOperatorSet.GenEmptyObj(out HObject ho_Region4);
                    HOperatorSet.GenEmptyObj(out HObject ho_ConnectedRegions3);
                    HOperatorSet.GenEmptyObj(out HObject ho_SelectedRegions3);
                    HOperatorSet.GenEmptyObj(out HObject ho_Contours);
                    HOperatorSet.GenEmptyObj(out HObject ho_TestCross);
                    HOperatorSet.GenEmptyObj(out HObject ho_CheckPoint);
                    HOperatorSet.GenEmptyObj(out HObject ho_PolygonCircle);

                    try
                    {

                        HTuple hv_Row1 = null;
                        HTuple hv_Column1 = null;
                        HTuple hv_Row2 = null;
                        HTuple hv_Column2 = null;

                        HTuple hv_Row3 = null;
                        HTuple hv_Column3 = null;
                        HTuple hv_Radius3 = null;
                        HTuple hv_StartPhi = null;

                        HTuple hv_EndPhi = null;

                        HTuple hv_PointOrder = null;
                        //Mark点轮廓标记

                        HOperatorSet.SetDraw(hv_SetWindowHandle, "margin");

                        vs.disp_message(hv_SetWindowHandle, "请选择Mark点所在区域！", "window", 20, 20, "red", "false");
                        hWindowControl4.Focus();
                        HOperatorSet.DrawRectangle1(hv_SetWindowHandle, out hv_Row1, out hv_Column1,
                            out hv_Row2, out hv_Column2);
                        ho_ImageReduced3.Dispose();
                        // Restricts the image domain to the drawn rectangle so thresholding sees
                        // only that area.
                        HOperatorSet.Rectangle1Domain(ho_SetImage, out ho_ImageReduced3, hv_Row1,
                            hv_Column1, hv_Row2, hv_Column2);
                        ho_Region4.Dispose();
                        // Keeps bright pixels with grey values 210 to 255.
                        HOperatorSet.Threshold(ho_ImageReduced3, out ho_Region4, 210, 255);
                        ho_ConnectedRegions3.Dispose();
                        HOperatorSet.Connection(ho_Region4, out ho_ConnectedRegions3);
                        ho_SelectedRegions3.Dispose();
                        // Keeps blobs with area 450 to 650 pixels and circularity 0.7 to 1; both
                        // conditions must hold ("and").
                        HOperatorSet.SelectShape(ho_ConnectedRegions3, out ho_SelectedRegions3, new HTuple(
                            "area").TupleConcat("circularity"), "and", new HTuple(450).TupleConcat(
                            0.7), new HTuple(650).TupleConcat(1));
                        ho_Contours.Dispose();
                        // Next, each kept blob's border contour gets an algebraic circle fit over
                        // all its points, with 3 robust iterations and clipping factor 2, giving
                        // one centre and radius per blob.
                        HOperatorSet.GenContourRegionXld(ho_SelectedRegions3, out ho_Contours,
                            "border");
                        //轮廓圆拟合
                        HOperatorSet.FitCircleContourXld(ho_Contours, "algebraic", -1, 0, 0, 3, 2, out hv_Row3,
                            out hv_Column3, out hv_Radius3, out hv_StartPhi, out hv_EndPhi, out hv_PointOrder);
                        ho_TestCross.Dispose();
                        // Cross of size 6 turned 0.785398 rad (45 degrees), so it draws as an X at
                        // each fitted centre.
                        HOperatorSet.GenCrossContourXld(out ho_TestCross, hv_Row3, hv_Column3, 6, 0.785398);
                        ho_CheckPoint.Dispose();
                        HOperatorSet.GenCircle(out ho_CheckPoint, hv_Row3, hv_Column3, hv_Radius3);
                        ho_PolygonCircle.Dispose();
                        // Polyline joining the fitted centres in blob order; it is the only one of
                        // these objects that gets displayed.
                        HOperatorSet.GenContourPolygonXld(out ho_PolygonCircle, hv_Row3, hv_Column3);

                        string strPath = Application.StartupPath + "\\Config\\";
                        // The saved region is the full threshold result ho_Region4, not the blobs
                        // kept by SelectShape or the fitted circles.
                        HOperatorSet.WriteRegion(ho_Region4, strPath + "PCBLineRegion.reg");
                        HOperatorSet.DispObj(ho_PolygonCircle, hv_SetWindowHandle);
                        ho_ImageReduced3.Dispose();
                        ho_Region4.Dispose();
                        ho_ConnectedRegions3.Dispose();
                        ho_SelectedRegions3.Dispose();
                        ho_Contours.Dispose();

                        ho_TestCross.Dispose();
                        ho_CheckPoint.Dispose();
                        ho_PolygonCircle.Dispose();
                    }
                    catch
                    {
                        MessageBox.Show("请选择AOI相机！");
                    }
                }
            }
            else
            {
                MessageBox.Show("请选择AOI相机！");
            }
        }

        /// <summary>
        /// AOI camera only. Reads AOITestROIS.reg from Config and draws its outlines ("margin") on
        /// the setup window. A missing or unreadable file lands in the catch.
        /// </summary>
        private void ShowTestRectangle_Btn_Click(object sender, EventArgs e)
        {

            if (CAMIndex == 2)
            {
                if (ho_SetImage.CountObj() == 0)
                {
                    MessageBox.Show("图像为空！");
                }
                else
                {
                    try
                    {
                        HOperatorSet.SetDraw(hv_SetWindowHandle, "margin");

                        HOperatorSet.GenEmptyObj(out HObject ho_ROIS);

                        ho_ROIS.Dispose();
                        HOperatorSet.ReadRegion(out ho_ROIS, Application.StartupPath + "\\Config\\AOITestROIS.reg");
                        HOperatorSet.DispObj(ho_ROIS, hv_SetWindowHandle);

                        ho_ROIS.Dispose();
                    }
                    catch
                    {
                        MessageBox.Show("显示异常，请确认文件是否存在！");
                    }

                }
            }
            else
            {
                MessageBox.Show("请选择AOI相机！");
            }
        }
    }

}
