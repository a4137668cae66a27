/*
 * Polls a flag on a background loop and, when it is set, runs one vision cycle on the GP camera.
 * The cycle grabs an image, finds up to five plates by gray threshold and area, and locates a
 * small and a big hole in each. For each plate it measures the angle of the line joining the two
 * hole centres and compares it with a stored reference pose for that nozzle. The offsets are
 * converted to calibrated X/Y/U values, shown in the form's text boxes and sent as one "CMD;"
 * line. If the count is not exactly five, or any step throws, it sends "ERROR" instead.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using HalconDotNet;


namespace DALSAREX
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Never returns, so it must run on its own thread. Another part of the form requests a
        /// cycle by setting bRunGP to true. The text boxes are updated through BeginInvoke, not
        /// written directly.
        /// </summary>
        public void GPProcessing()
        {
            while (true)
            {
                // Polls every 30 ms, so a request waits at most about that long before it is
                // picked up.
                Thread.Sleep(30);
                if (bRunGP == true)
                {
                    // The flag is cleared before processing. A request set while this cycle runs
                    // is therefore kept and handled on the next pass.
                    bRunGP = false;
                    // Waits 80 ms after the request before grabbing the image.
                    Thread.Sleep(80);
                    try
                    {
                        Log("接收钢片检测命令！");

                        HObject ho_Region, ho_ConnectedRegions, ho_SelectedRegions, ho_SortedRegions;
                        HObject ho_ObjectSelected, ho_RegionFillUp, ho_JTRegions, ho_ConnectedRegions3;
                        HObject ho_SelectedRegions3, ho_SelectedRegions4, ho_ImageReduced, ho_RegionUnion;
                        HObject ho_RegionDifference, ho_RegionOpening, ho_LinkXLD, ho_CrossContour, ho_Contours;
                        HObject ho_SmallCircleXld, ho_SmallCircle, ho_BigCircleXld, ho_fit_circle, ho_BigCircle;

                        // Local control variables 
                        HTuple hv_GPMinGray = null, hv_CalibHomMat2D = null, hv_ImageWidth = null, hv_ImageHeight = null;
                        HTuple hv_NumRegions = null, hv_i = null;
                        HTuple hv_CircleColumns = null, hv_CircleRows = null;
                        HTuple hv_SmallCircleCols = null, hv_SmallCircleRows = null;
                        HTuple hv_BigCircleCols = null, hv_BigCircleRows = null;
                        HTuple hv_Area = new HTuple(), hv_Row = new HTuple(), hv_Column = new HTuple();
                        HTuple hv_HomMat2DSmall = new HTuple();
                        HTuple hv_SmallOuterRow = new HTuple(), hv_SmallOuterColumn = new HTuple();
                        HTuple hv_Pt2RowM = new HTuple(), hv_Pt2ColumnM = new HTuple(), hv_SmallArcType = new HTuple();
                        HTuple hv_SmallRow = new HTuple(), hv_SmallColumn = new HTuple(), hv_SmallRadius = new HTuple();
                        HTuple hv_Area2 = new HTuple(), hv_Row2 = new HTuple(), hv_Column2 = new HTuple();
                        HTuple hv_HomMat2DBig = new HTuple();
                        HTuple hv_BigOuterRow = new HTuple(), hv_BigOuterColumn = new HTuple();
                        HTuple hv_BigPtRows = new HTuple(), hv_BigPtColumns = new HTuple(), hv_BigArcType = new HTuple();
                        HTuple hv_BigRow = new HTuple(), hv_BigColumn = new HTuple(), hv_BigRadius = new HTuple();
                        HTuple hv_AngleRad = new HTuple(), hv_AngleDeg = new HTuple();
                        HTuple hv_Name = new HTuple(), hv_ParameterU = new HTuple();

                        HTuple hv_SepU = new HTuple(), hv_HomMat2DIdentity1 = new HTuple();
                        HTuple hv_CameraZZX = new HTuple(), hv_CameraZZY = new HTuple();
                        HTuple hv_HomMat2DRotate = new HTuple();
                        HTuple hv_Pt2RowA = new HTuple(), hv_Pt2ColumnA = new HTuple();
                        HTuple hv_Pt2RowB = new HTuple(), hv_Pt2ColumnB = new HTuple();
                        HTuple hv_Pt2RowC = new HTuple(), hv_Pt2ColumnC = new HTuple();
                        HTuple hv_MsgCenterX2 = new HTuple(), hv_MsgCenterY2 = new HTuple();
                        HTuple hv_MoveX = new HTuple(), hv_MoveY = new HTuple();
                        HTuple hv_Count = new HTuple();

                        // Initialize local and output iconic variables 
                        HOperatorSet.GenEmptyObj(out ho_Region);
                        HOperatorSet.GenEmptyObj(out ho_ConnectedRegions);
                        HOperatorSet.GenEmptyObj(out ho_SelectedRegions);
                        HOperatorSet.GenEmptyObj(out ho_SortedRegions);
                        HOperatorSet.GenEmptyObj(out ho_ObjectSelected);
                        HOperatorSet.GenEmptyObj(out ho_RegionFillUp);
                        HOperatorSet.GenEmptyObj(out ho_JTRegions);
                        HOperatorSet.GenEmptyObj(out ho_ConnectedRegions3);
                        HOperatorSet.GenEmptyObj(out ho_SelectedRegions3);
                        HOperatorSet.GenEmptyObj(out ho_SelectedRegions4);
                        HOperatorSet.GenEmptyObj(out ho_ImageReduced);
                        HOperatorSet.GenEmptyObj(out ho_RegionUnion);
                        HOperatorSet.GenEmptyObj(out ho_RegionDifference);
                        HOperatorSet.GenEmptyObj(out ho_RegionOpening);
                        HOperatorSet.GenEmptyObj(out ho_LinkXLD);
                        HOperatorSet.GenEmptyObj(out ho_CrossContour);
                        HOperatorSet.GenEmptyObj(out ho_Contours);
                        HOperatorSet.GenEmptyObj(out ho_SmallCircleXld);
                        HOperatorSet.GenEmptyObj(out ho_SmallCircle);
                        HOperatorSet.GenEmptyObj(out ho_BigCircleXld);
                        HOperatorSet.GenEmptyObj(out ho_fit_circle);
                        HOperatorSet.GenEmptyObj(out ho_BigCircle);

                        // ho_GPImage is a field reused across cycles, so the previous image is
                        // released before GrabImage replaces it.
                        ho_GPImage.Dispose();
                        HOperatorSet.GrabImage(out ho_GPImage, hv_GPAcqHandle);
                        HOperatorSet.GetImageSize(ho_GPImage, out hv_ImageWidth, out hv_ImageHeight);
                        // Sets the window's visible part to the whole image, from (0,0) to
                        // (height−1, width−1), so the grab is shown unscaled and uncropped.
                        HOperatorSet.SetPart(hv_GPWindowHandle, 0, 0, hv_ImageHeight - 1, hv_ImageWidth - 1);
                        HOperatorSet.DispObj(ho_GPImage, hv_GPWindowHandle);
                        ho_Region.Dispose();
                        hv_GPMinGray = System.Convert.ToDouble(GPMinGray_Txt.Text);
                        HOperatorSet.Threshold(ho_GPImage, out ho_Region, hv_GPMinGray, 255);
                        ho_ConnectedRegions.Dispose();
                        HOperatorSet.Connection(ho_Region, out ho_ConnectedRegions);
                        ho_SelectedRegions.Dispose();
                        // Only connected bright regions with an area of 280000 to 350000 pixels
                        // count as plates. Anything smaller or larger is dropped and does not take
                        // up a nozzle index.
                        HOperatorSet.SelectShape(ho_ConnectedRegions, out ho_SelectedRegions, "area", "and", 280000, 350000);
                        ho_SortedRegions.Dispose();
                        // Orders the plates by column, using each region's lower-right point, with
                        // Order "false". This order decides which plate becomes nozzle 1, 2 and so
                        // on.
                        HOperatorSet.SortRegion(ho_SelectedRegions, out ho_SortedRegions, "lower_right", "false", "column");
                        HOperatorSet.CountObj(ho_SortedRegions, out hv_NumRegions);
                        HTuple hv_Messages = new HTuple(), XReg = new HTuple(), YReg = new HTuple(), UReg = new HTuple();
                        string CurrentPath = Application.StartupPath;
                        string Path = CurrentPath + @"\Config";
                        string CalibrationFile = Path + @"\" + "calibrationGP.tup";
                        string ConfigFile = Path + @"\" + "SYSTEM.dat";
                        // The reference tuples are read again on every cycle. In the circle
                        // tuples, index 0 is the taught small-hole centre and index 1 is the
                        // big-hole centre. The four spoke tuples hold the taught edge-search
                        // points for each hole.
                        HOperatorSet.ReadTuple(Path + @"\CircleColumns.tup", out hv_CircleColumns);
                        HOperatorSet.ReadTuple(Path + @"\CircleRows.tup", out hv_CircleRows);
                        HOperatorSet.ReadTuple(Path + @"\SmallCirleCol.tup", out hv_SmallCircleCols);
                        HOperatorSet.ReadTuple(Path + @"\SmallCirleRow.tup", out hv_SmallCircleRows);
                        HOperatorSet.ReadTuple(Path + @"\BigCirleCol.tup", out hv_BigCircleCols);
                        HOperatorSet.ReadTuple(Path + @"\BigCirleRow.tup", out hv_BigCircleRows);


                        hv_i = 1;
                        // hv_i is 1-based because SelectObj counts objects from 1. It also names
                        // the per-nozzle reference file read below.
                        while ((int)(hv_i) <= (int)(hv_NumRegions))
                        {
                            ho_ObjectSelected.Dispose();
                            HOperatorSet.SelectObj(ho_SortedRegions, out ho_ObjectSelected, hv_i);
                            ho_RegionFillUp.Dispose();
                            HOperatorSet.FillUp(ho_ObjectSelected, out ho_RegionFillUp);
                            ho_JTRegions.Dispose();
                            // Filling the plate and then subtracting all the plate regions leaves
                            // only its holes. Those holes are then split into separate regions and
                            // sorted by size.
                            HOperatorSet.Difference(ho_RegionFillUp, ho_SelectedRegions, out ho_JTRegions);
                            ho_ConnectedRegions3.Dispose();
                            HOperatorSet.Connection(ho_JTRegions, out ho_ConnectedRegions3);
                            ho_SelectedRegions3.Dispose();
                            // The small hole is a hole with an area of 2500 to 5300 pixels and a
                            // circularity of at least 0.5. If no hole matches, the empty centre
                            // makes the following transform throw, and the cycle ends in the catch
                            // block.
                            HOperatorSet.SelectShape(ho_ConnectedRegions3, out ho_SelectedRegions3, new HTuple("area").TupleConcat("circularity"),
                                "and", new HTuple(2500).TupleConcat(0.5), new HTuple(5300).TupleConcat(1.0));
                            HOperatorSet.AreaCenter(ho_SelectedRegions3, out hv_Area, out hv_Row, out hv_Column);
                            // Both angles are 0, so the matrix is a pure translation from the
                            // taught small-hole centre to the found one. It moves the taught spoke
                            // points onto this plate's hole.
                            HOperatorSet.VectorAngleToRigid(hv_CircleRows.TupleSelect(0), hv_CircleColumns.TupleSelect(0), 0,
                                hv_Row, hv_Column, 0, out hv_HomMat2DSmall);
                            HOperatorSet.AffineTransPoint2d(hv_HomMat2DSmall, hv_SmallCircleRows, hv_SmallCircleCols, out hv_SmallOuterRow, out hv_SmallOuterColumn);
                            ho_SmallCircleXld.Dispose();
                            vs.spoke(ho_GPImage, out ho_SmallCircleXld, 30, 30, 15, 1, 20, "all", "max", hv_SmallOuterRow,
                                hv_SmallOuterColumn, "inner", out hv_Pt2RowM, out hv_Pt2ColumnM, out hv_SmallArcType);
                            ho_SmallCircle.Dispose();
                            // The fitted centre (hv_SmallRow, hv_SmallColumn) is the end point of
                            // the orientation line used below.
                            pts_to_best_circle(out ho_SmallCircle, hv_Pt2RowM, hv_Pt2ColumnM, 20, "circle", out hv_SmallRow, out hv_SmallColumn, out hv_SmallRadius);

                            HOperatorSet.DispObj(ho_SmallCircle, hv_SetWindowHandle);

                            ho_SelectedRegions4.Dispose();
                            // The big hole is found in the same way, but with an area of 5500 to
                            // 10000 pixels, and it uses the reference at index 1. The two area
                            // ranges do not overlap, so one hole cannot be taken as both.
                            HOperatorSet.SelectShape(ho_ConnectedRegions3, out ho_SelectedRegions4, new HTuple("area").TupleConcat("circularity"),
                                "and", new HTuple(5500).TupleConcat(0.5), new HTuple(10000).TupleConcat(1.0));
                            HOperatorSet.AreaCenter(ho_SelectedRegions4, out hv_Area2, out hv_Row2, out hv_Column2);
                            HOperatorSet.VectorAngleToRigid(hv_CircleRows.TupleSelect(1), hv_CircleColumns.TupleSelect(1), 0, hv_Row2, hv_Column2, 0, out hv_HomMat2DBig);
                            HOperatorSet.AffineTransPoint2d(hv_HomMat2DBig, hv_BigCircleRows, hv_BigCircleCols, out hv_BigOuterRow, out hv_BigOuterColumn);
                            ho_BigCircleXld.Dispose();
                            vs.spoke(ho_GPImage, out ho_BigCircleXld, 30, 30, 15, 1, 20, "all", "max", hv_BigOuterRow,
                                hv_BigOuterColumn, "inner", out hv_BigPtRows, out hv_BigPtColumns, out hv_BigArcType);

                            ho_fit_circle.Dispose();
                            pts_to_best_circle(out ho_fit_circle, hv_BigPtRows, hv_BigPtColumns, 20, "circle", out hv_BigRow, out hv_BigColumn, out hv_BigRadius);
                            ho_BigCircle.Dispose();
                            // A filled circle is built from the fitted parameters so it can be
                            // shown in the settings window.
                            HOperatorSet.GenCircle(out ho_BigCircle, hv_BigRow, hv_BigColumn, hv_BigRadius);
                            HOperatorSet.DispObj(ho_BigCircle, hv_SetWindowHandle);
                            ho_LinkXLD.Dispose();
                            HOperatorSet.GenContourPolygonXld(out ho_LinkXLD, hv_SmallRow.TupleConcat(hv_BigRow), hv_SmallColumn.TupleConcat(hv_BigColumn));
                            // The plate's orientation is the angle of the line from the small-hole
                            // centre to the big-hole centre, measured against the horizontal axis.
                            // It is returned in radians and converted to degrees on the next line.
                            HOperatorSet.AngleLx(hv_SmallRow, hv_SmallColumn, hv_BigRow, hv_BigColumn, out hv_AngleRad);
                            HOperatorSet.TupleDeg(hv_AngleRad, out hv_AngleDeg);
                            // The midpoint of the two hole centres is the plate's reference point.
                            // X is the column and Y is the row.
                            hv_MsgCenterX2 = (hv_SmallColumn + hv_BigColumn) / 2;

                            hv_MsgCenterY2 = (hv_SmallRow + hv_BigRow) / 2;
                            // The reference file depends on the row setting GPROW and the nozzle
                            // index. For example, GPROW 2 and hv_i 3 read Config\GP2RModeXYU3.tup.
                            // Its elements 0 and 1 hold the taught point and element 2 holds the
                            // taught angle in degrees.
                            if (GPROW == 1)
                            {
                                HOperatorSet.ReadTuple((Path + @"\GP1RModeXYU") + hv_i + ".tup", out hv_ParameterU);
                            }
                            if (GPROW == 2)
                            {
                                HOperatorSet.ReadTuple((Path + @"\GP2RModeXYU") + hv_i + ".tup", out hv_ParameterU);
                            }
                            if (GPROW == 3)
                            {
                                HOperatorSet.ReadTuple((Path + @"\GP3RModeXYU") + hv_i + ".tup", out hv_ParameterU);
                            }
                            if (GPROW == 4)
                            {
                                HOperatorSet.ReadTuple((Path + @"\GP4RModeXYU") + hv_i + ".tup", out hv_ParameterU);
                            }
                            if (GPROW == 5)
                            {
                                HOperatorSet.ReadTuple((Path + @"\GP5RModeXYU") + hv_i + ".tup", out hv_ParameterU);
                            }
                            // The angle offset is the measured angle minus the taught angle. For
                            // example, 92.5 measured and 90.0 taught gives a SepU of 2.5 degrees.
                            hv_SepU = hv_AngleDeg - hv_ParameterU.TupleSelect(2);
                            // An offset larger than 30 degrees in either direction ends the loop
                            // early. Fewer than five results are then collected, so the error
                            // branch is taken.
                            if ((int)(new HTuple(((((hv_SepU.TupleAbs()))).TupleGreater(30)))) != 0)
                            {
                                break;
                            }
                            HOperatorSet.HomMat2dIdentity(out hv_HomMat2DIdentity1);

                            // The camera rotation centre is read from SYSTEM.dat. A missing key
                            // defaults to "0", which gives a centre of (0,0).
                            hv_CameraZZX = System.Convert.ToDouble(INIAPI.IniAPI.INIGetStringValue(ConfigFile, "SYSTEM", "GPXZZXX", "0"));
                            hv_CameraZZY = System.Convert.ToDouble(INIAPI.IniAPI.INIGetStringValue(ConfigFile, "SYSTEM", "GPXZZXY", "0"));

                            // Builds a rotation of SepU radians about the camera rotation centre.
                            // It is applied to the plate midpoint so the position offset is
                            // measured with the angle error taken out.
                            HOperatorSet.HomMat2dRotate(hv_HomMat2DIdentity1, hv_SepU.TupleRad(), hv_CameraZZX, hv_CameraZZY,
                                out hv_HomMat2DRotate);
                            // The midpoint is passed as (column, row), the same order as the
                            // rotation centre above. The outputs hold the rotated point in that
                            // order, despite their names.
                            HOperatorSet.AffineTransPoint2d(hv_HomMat2DRotate, hv_MsgCenterX2, hv_MsgCenterY2, out hv_Pt2RowA, out hv_Pt2ColumnA);

                            HOperatorSet.ReadTuple(CalibrationFile, out hv_CalibHomMat2D);
                            // The same calibration matrix maps the rotated midpoint and the taught
                            // point into machine coordinates. Their difference is then the move
                            // that is reported.
                            HOperatorSet.AffineTransPoint2d(hv_CalibHomMat2D, hv_Pt2RowA, hv_Pt2ColumnA, out hv_Pt2RowB, out hv_Pt2ColumnB);
                            HOperatorSet.AffineTransPoint2d(hv_CalibHomMat2D, hv_ParameterU.TupleSelect(0), hv_ParameterU.TupleSelect(1), out hv_Pt2RowC, out hv_Pt2ColumnC);
                            // For example, a calibrated current value of 10.25 and a taught value
                            // of 10.00 give a MoveX of 0.25. MoveY is computed the same way from
                            // the second coordinate.
                            hv_MoveX = hv_Pt2RowB - hv_Pt2RowC;
                            hv_MoveY = hv_Pt2ColumnB - hv_Pt2ColumnC;
                            ho_CrossContour.Dispose();
                            // The cross is drawn at (row, column) = (MsgCenterY2, MsgCenterX2). It
                            // is 60 pixels in size and turned by π/4, so it shows as an X.
                            HOperatorSet.GenCrossContourXld(out ho_CrossContour, hv_MsgCenterY2, hv_MsgCenterX2, 60, 0.785398);
                            ho_Contours.Dispose();

                            HOperatorSet.SetColor(hv_GPWindowHandle, "green");
                            HOperatorSet.DispObj(ho_LinkXLD, hv_GPWindowHandle);
                            HOperatorSet.DispObj(ho_CrossContour, hv_GPWindowHandle);

                            // Builds a text line for this nozzle that contains the X, Y and U
                            // offsets.
                            hv_Name = "偏移值" + "吸嘴" + hv_i + ":  X:" + hv_MoveX + "Y:" + hv_MoveY + "U:" + hv_SepU;
                            HOperatorSet.TupleConcat(hv_Messages, hv_Name, out hv_Messages);
                            // Results are appended in nozzle order, so index k of XReg, YReg and
                            // UReg always belongs to the same plate.
                            HOperatorSet.TupleConcat(XReg, hv_MoveX, out XReg);
                            HOperatorSet.TupleConcat(YReg, hv_MoveY, out YReg);
                            HOperatorSet.TupleConcat(UReg, hv_SepU, out UReg);

                            hv_i = hv_i.TupleAdd(1);
                        }


                        // Results are reported only when exactly five plates were measured. Fewer
                        // plates, an early break, or a run without results all go to the error
                        // branch.
                        HOperatorSet.TupleLength(UReg, out hv_Count);
                        if ((int)(new HTuple(hv_Count.TupleEqual(5))) != 0)
                        {
                            HTuple X1 = XReg.TupleSelect(0);
                            HTuple X2 = XReg.TupleSelect(1);
                            HTuple X3 = XReg.TupleSelect(2);
                            HTuple X4 = XReg.TupleSelect(3);
                            HTuple X5 = XReg.TupleSelect(4);
                            HTuple Y1 = YReg.TupleSelect(0);
                            HTuple Y2 = YReg.TupleSelect(1);
                            HTuple Y3 = YReg.TupleSelect(2);
                            HTuple Y4 = YReg.TupleSelect(3);
                            HTuple Y5 = YReg.TupleSelect(4);
                            HTuple U1 = UReg.TupleSelect(0);
                            HTuple U2 = UReg.TupleSelect(1);
                            HTuple U3 = UReg.TupleSelect(2);
                            HTuple U4 = UReg.TupleSelect(3);
                            HTuple U5 = UReg.TupleSelect(4);


                            // Each value becomes a string with three decimals. X1.S then reads
                            // that string for the text boxes and the command line.
                            X1 = X1.TupleString("#.3f");
                            X2 = X2.TupleString("#.3f");
                            X3 = X3.TupleString("#.3f");
                            X4 = X4.TupleString("#.3f");
                            X5 = X5.TupleString("#.3f");
                            Y1 = Y1.TupleString("#.3f");
                            Y2 = Y2.TupleString("#.3f");
                            Y3 = Y3.TupleString("#.3f");
                            Y4 = Y4.TupleString("#.3f");
                            Y5 = Y5.TupleString("#.3f");
                            U1 = U1.TupleString("#.3f");
                            U2 = U2.TupleString("#.3f");
                            U3 = U3.TupleString("#.3f");
                            U4 = U4.TupleString("#.3f");
                            U5 = U5.TupleString("#.3f");

                            // BeginInvoke posts the text-box updates to the thread that owns the
                            // controls and returns at once. The values captured by the lambda are
                            // already-formatted strings.
                            BeginInvoke(new Action(() =>
                            {
                                GPXZ1_X_Txt.Text = X1.S;
                                GPXZ2_X_Txt.Text = X2.S;
                                GPXZ3_X_Txt.Text = X3.S;
                                GPXZ4_X_Txt.Text = X4.S;
                                GPXZ5_X_Txt.Text = X5.S;

                                GPXZ1_Y_Txt.Text = Y1.S;
                                GPXZ2_Y_Txt.Text = Y2.S;
                                GPXZ3_Y_Txt.Text = Y3.S;
                                GPXZ4_Y_Txt.Text = Y4.S;
                                GPXZ5_Y_Txt.Text = Y5.S;

                                GPXZ1_U_Txt.Text = U1.S;
                                GPXZ2_U_Txt.Text = U2.S;
                                GPXZ3_U_Txt.Text = U3.S;
                                GPXZ4_U_Txt.Text = U4.S;
                                GPXZ5_U_Txt.Text = U5.S;
                            }));

                            // Releases the iconic objects created in this cycle. The image itself
                            // stays in ho_GPImage until the next grab.
                            ho_Region.Dispose();
                            ho_ConnectedRegions.Dispose();
                            ho_SelectedRegions.Dispose();
                            ho_SortedRegions.Dispose();
                            ho_ObjectSelected.Dispose();
                            ho_RegionFillUp.Dispose();
                            ho_JTRegions.Dispose();
                            ho_ConnectedRegions3.Dispose();
                            ho_SelectedRegions3.Dispose();
                            ho_RegionUnion.Dispose();
                            ho_RegionDifference.Dispose();
                            ho_RegionOpening.Dispose();
                            ho_LinkXLD.Dispose();
                            ho_CrossContour.Dispose();
                            ho_Contours.Dispose();
                            ho_SelectedRegions4.Dispose();
                            ho_BigCircleXld.Dispose();
                            ho_fit_circle.Dispose();
                            ho_BigCircle.Dispose();
                            ho_SmallCircleXld.Dispose();
                            ho_SmallCircle.Dispose();
                            ho_ImageReduced.Dispose();

                            // The reply is 15 values separated by semicolons, in the order X1..X5,
                            // Y1..Y5, U1..U5, and ends with CRLF. It is sent with a "CMD;" prefix,
                            // giving a line such as "CMD;0.250;…;1.500\r\n".
                            string cmdSTR = X1.S + ";" + X2.S + ";" + X3.S + ";" + X4.S + ";" + X5.S + ";";
                            cmdSTR += Y1.S + ";" + Y2.S + ";" + Y3.S + ";" + Y4.S + ";" + Y5.S + ";";
                            cmdSTR += U1.S + ";" + U2.S + ";" + U3.S + ";" + U4.S + ";" + U5.S + "\r\n";

                            // The same command text is written to the log right after it is sent.
                            ycSenddata("CMD;" + cmdSTR, 1);
                            Log("发送钢片检测结果:CMD;" + cmdSTR);
                        }
                        else
                        {
                            ho_Region.Dispose();
                            ho_ConnectedRegions.Dispose();
                            ho_SelectedRegions.Dispose();
                            ho_SortedRegions.Dispose();
                            ho_ObjectSelected.Dispose();
                            ho_RegionFillUp.Dispose();
                            ho_JTRegions.Dispose();
                            ho_ConnectedRegions3.Dispose();
                            ho_SelectedRegions3.Dispose();
                            ho_RegionUnion.Dispose();
                            ho_RegionDifference.Dispose();
                            ho_RegionOpening.Dispose();
                            ho_LinkXLD.Dispose();
                            ho_CrossContour.Dispose();
                            ho_Contours.Dispose();
                            ho_SelectedRegions4.Dispose();
                            ho_BigCircleXld.Dispose();
                            ho_fit_circle.Dispose();
                            ho_BigCircle.Dispose();
                            ho_SmallCircleXld.Dispose();
                            ho_SmallCircle.Dispose();
                            ho_ImageReduced.Dispose();
                            // The other side receives a bare "ERROR" line instead of values. The
                            // red message is shown at window position (20,20) on the GP window.
                            ycSenddata("ERROR\r\n", 1);
                            vs.disp_message(hv_GPWindowHandle, "钢片吸取异常！！！", "window", 20, 20, "red", "true");
                            Log("钢片吸取异常！！！");
                        }
                    }
                    catch
                    {
                        // Any exception in the cycle, such as a missing .tup file, bad text-box
                        // input or an empty hole selection, is answered with "ERROR". The loop
                        // then goes back to polling.
                        ycSenddata("ERROR\r\n", 1);
                        Log("钢片检测异常！");
                    }
                }
            }
        }
    }
}
