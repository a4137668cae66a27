/*
 * Holds HALCON procedures that work on HTuple and HObject values. disp_message writes lines of
 * text at a window or image position. spoke fits a circle or arc through ROI points, spaces
 * rectangular calipers evenly along it and keeps one edge point per caliper. draw_spoke lets the
 * user drag a circle, samples ROI points on it every 10 degrees and returns the caliper regions
 * that spoke builds for them. dev_display_shape_matching_results draws shape-model contours at
 * each match pose. Each procedure disposes the temporary iconic objects it creates, while objects
 * handed out through out parameters are left to the caller.
 */
using HalconDotNet;

namespace DALSAREX
{
    /// <summary>
    /// HDevelop导出的视觉过程
    /// </summary>
    public class Vision
    {
        #region 显示文字
        // Short Description: This procedure writes a text message. 
        public void disp_message(HTuple hv_WindowHandle, HTuple hv_String, HTuple hv_CoordSystem,
            HTuple hv_Row, HTuple hv_Column, HTuple hv_Color, HTuple hv_Box)
        {
            // Local control variables 
            HTuple hv_Row1Part = null, hv_Column1Part = null, hv_Row2Part = null, hv_Column2Part = null;
            HTuple hv_RowWin = null, hv_ColumnWin = null, hv_WidthWin = null, hv_HeightWin = null;
            HTuple hv_Ascent = null, hv_Descent = null, hv_Width = null, hv_Height = null;
            HTuple hv_R1 = null, hv_C1 = null, hv_Index = null;

            // Saves the current image part and then sets the part to the window's pixel size, so
            // text positions and string extents below are in window pixels; the saved part is
            // restored at the end.
            HOperatorSet.GetPart(hv_WindowHandle, out hv_Row1Part, out hv_Column1Part, out hv_Row2Part, out hv_Column2Part);
            HOperatorSet.GetWindowExtents(hv_WindowHandle, out hv_RowWin, out hv_ColumnWin, out hv_WidthWin, out hv_HeightWin);
            HOperatorSet.SetPart(hv_WindowHandle, 0, 0, hv_HeightWin - 1, hv_WidthWin - 1);
            //
            if ((int)(new HTuple(hv_CoordSystem.TupleEqual("window"))) != 0)
            {
                hv_R1 = hv_Row.Clone();
                hv_C1 = hv_Column.Clone();
            }
            else
            {
                //Transform image to window coordinates
                hv_R1 = (hv_Row - hv_Row1Part + 0.5) * hv_HeightWin / (hv_Row2Part - hv_Row1Part + 1);
                // Any CoordSystem other than "window" takes this image branch. For example, with a
                // saved part spanning rows 0 to 999 in a 500-pixel-high window, Row 100 maps to
                // (100 + 0.5) * 500 / 1000 = 50.25; columns map the same way.
                hv_C1 = (hv_Column - hv_Column1Part + 0.5) * hv_WidthWin / (hv_Column2Part - hv_Column1Part + 1);
            }
            //
            //Write the text line by line, each in its color
            for (hv_Index = 0; (int)hv_Index <= (int)((new HTuple(hv_String.TupleLength())) - 1); hv_Index = (int)hv_Index + 1)
            {
                HOperatorSet.GetStringExtents(hv_WindowHandle, hv_String.TupleSelect(hv_Index), out hv_Ascent,
                    out hv_Descent, out hv_Width, out hv_Height);
                HOperatorSet.SetColor(hv_WindowHandle, hv_Color.TupleSelect(hv_Index % (int)(new HTuple(hv_Color.TupleLength()))));
                // Only the first Row and Column are used; line i starts i string heights below
                // them, e.g. with a height of 16 the line at index 2 starts at R1 + 32.
                HOperatorSet.SetTposition(hv_WindowHandle, hv_R1.TupleSelect(0) + hv_Index * hv_Height, hv_C1.TupleSelect(0));
                HOperatorSet.WriteString(hv_WindowHandle, hv_String.TupleSelect(hv_Index));
            }
            //Reset changed window settings
            HOperatorSet.SetPart(hv_WindowHandle, hv_Row1Part, hv_Column1Part, hv_Row2Part, hv_Column2Part);
        }
        #endregion

        #region 测圆工具
        // Short Description: 沿ROI点拟合的圆（或圆弧）均布卡尺，测出每个卡尺中的边缘点
        public void spoke(HObject ho_Image, out HObject ho_Regions, HTuple hv_Elements,
            HTuple hv_DetectHeight, HTuple hv_DetectWidth, HTuple hv_Sigma, HTuple hv_Threshold,
            HTuple hv_Transition, HTuple hv_Select, HTuple hv_ROIRows, HTuple hv_ROICols,
            HTuple hv_Direct, out HTuple hv_ResultRow, out HTuple hv_ResultColumn, out HTuple hv_ArcType)
        {
            // Local iconic variables 
            HObject ho_Contour = null, ho_Rectangle = null;

            // Local control variables 
            HTuple hv_Width = null, hv_Height = null, hv_RowC = null, hv_ColumnC = null, hv_Radius = null;
            HTuple hv_StartPhi = null, hv_EndPhi = null, hv_PointOrder = null, hv_Step = null;
            HTuple hv_i = null, hv_PhiE = null, hv_RowE = null, hv_ColE = null, hv_Phi = null;
            HTuple hv_MsrHandle = null, hv_RowEdge = null, hv_ColEdge = null, hv_Amplitude = null, hv_Distance = null;
            HTuple hv_Index = null, hv_k = null;

            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_Regions);
            // The outputs start empty, so an early return leaves an empty Regions object and empty
            // result tuples.
            HOperatorSet.GenEmptyObj(out ho_Rectangle);
            hv_ResultRow = new HTuple();
            hv_ResultColumn = new HTuple();
            hv_ArcType = new HTuple();
            HOperatorSet.GetImageSize(ho_Image, out hv_Width, out hv_Height);
            //拟合ROI点所在的圆
            HOperatorSet.GenContourPolygonXld(out ho_Contour, hv_ROIRows, hv_ROICols);
            HOperatorSet.FitCircleContourXld(ho_Contour, "algebraic", -1, 1, 0, 3, 2, out hv_RowC,
                out hv_ColumnC, out hv_Radius, out hv_StartPhi, out hv_EndPhi, out hv_PointOrder);
            // If no circle could be fitted, returns at once with the empty outputs set above and
            // ArcType empty.
            if ((int)(new HTuple((new HTuple(hv_RowC.TupleLength())).TupleLess(1))) != 0)
            {
                ho_Contour.Dispose();
                ho_Rectangle.Dispose();
                return;
            }
            //ROI首尾相接为整圆，否则为圆弧
            if ((int)(new HTuple((hv_EndPhi - hv_StartPhi).TupleGreaterEqual((new HTuple(360)).TupleRad() - 0.001))) != 0)
            {
                hv_ArcType = "circle";
                hv_Step = (hv_EndPhi - hv_StartPhi) / hv_Elements;
            }
            else
            {
                hv_ArcType = "arc";
                // For an arc, EndPhi is shifted by a full turn where needed so that the sweep
                // follows the point order: "negative" needs a decreasing angle and "positive" an
                // increasing one.
                if ((int)(new HTuple(hv_PointOrder.TupleEqual("negative"))) != 0 && (int)(new HTuple(hv_EndPhi.TupleGreater(hv_StartPhi))) != 0)
                {
                    hv_EndPhi = hv_EndPhi - (new HTuple(360)).TupleRad();
                }
                if ((int)(new HTuple(hv_PointOrder.TupleEqual("positive"))) != 0 && (int)(new HTuple(hv_EndPhi.TupleLess(hv_StartPhi))) != 0)
                {
                    hv_EndPhi = hv_EndPhi + (new HTuple(360)).TupleRad();
                }
                // Elements - 1 intervals put the first and last calipers on the ends of the arc,
                // e.g. a 90° arc with 4 elements gives StartPhi plus 0°, 30°, 60° and 90°.
                hv_Step = (hv_EndPhi - hv_StartPhi) / (hv_Elements - 1.0);
            }
            for (hv_i = 0; (int)hv_i <= (int)(hv_Elements - 1); hv_i = (int)hv_i + 1)
            {
                hv_PhiE = hv_StartPhi + hv_i * hv_Step;
                // Image rows grow downward, so the sine is subtracted to make growing angles run
                // counterclockwise on screen.
                hv_RowE = hv_RowC - hv_Radius * hv_PhiE.TupleSin();
                hv_ColE = hv_ColumnC + hv_Radius * hv_PhiE.TupleCos();
                //卡尺方向：inner指向圆心，outer背离圆心
                if ((int)(new HTuple(hv_Direct.TupleEqual("inner"))) != 0)
                {
                    hv_Phi = hv_PhiE + (new HTuple(180)).TupleRad();
                }
                else
                {
                    // Any Direct other than "inner" gives the outward direction.
                    hv_Phi = hv_PhiE.Clone();
                }
                ho_Rectangle.Dispose();
                // GenRectangle2 takes half lengths, so DetectHeight is the caliper's full length
                // along Phi and DetectWidth its full width across it.
                HOperatorSet.GenRectangle2(out ho_Rectangle, hv_RowE, hv_ColE, hv_Phi, hv_DetectHeight / 2.0, hv_DetectWidth / 2.0);
                {
                    HObject ExpTmpOutVar_0;
                    // Every caliper rectangle is added to Regions whether or not it finds an edge;
                    // the concatenated copy replaces the old object, which is disposed first.
                    HOperatorSet.ConcatObj(ho_Regions, ho_Rectangle, out ExpTmpOutVar_0);
                    ho_Regions.Dispose();
                    ho_Regions = ExpTmpOutVar_0;
                }
                HOperatorSet.GenMeasureRectangle2(hv_RowE, hv_ColE, hv_Phi, hv_DetectHeight / 2.0, hv_DetectWidth / 2.0,
                    hv_Width, hv_Height, "nearest_neighbor", out hv_MsrHandle);
                HOperatorSet.MeasurePos(ho_Image, hv_MsrHandle, hv_Sigma, hv_Threshold, hv_Transition,
                    "all", out hv_RowEdge, out hv_ColEdge, out hv_Amplitude, out hv_Distance);
                // The measure handle is closed right after each use, so handles do not pile up
                // over the loop.
                HOperatorSet.CloseMeasure(hv_MsrHandle);
                // A caliper without edges adds nothing, so ResultRow can be shorter than Elements
                // and its indices need not match caliper numbers.
                if ((int)(new HTuple((new HTuple(hv_RowEdge.TupleLength())).TupleGreater(0))) != 0)
                {
                    hv_Index = 0;
                    // Select picks one edge per caliper: "last" the last edge along the profile,
                    // "max" the edge with the largest absolute amplitude (the earliest one on a
                    // tie, since only a strictly greater value replaces it), any other value the
                    // first edge.
                    if ((int)(new HTuple(hv_Select.TupleEqual("last"))) != 0)
                    {
                        hv_Index = (new HTuple(hv_RowEdge.TupleLength())) - 1;
                    }
                    if ((int)(new HTuple(hv_Select.TupleEqual("max"))) != 0)
                    {
                        for (hv_k = 1; (int)hv_k <= (int)((new HTuple(hv_Amplitude.TupleLength())) - 1); hv_k = (int)hv_k + 1)
                        {
                            if ((int)(new HTuple((hv_Amplitude.TupleSelect(hv_k).TupleAbs()).TupleGreater(hv_Amplitude.TupleSelect(hv_Index).TupleAbs()))) != 0)
                            {
                                hv_Index = hv_k.Clone();
                            }
                        }
                    }
                    hv_ResultRow = hv_ResultRow.TupleConcat(hv_RowEdge.TupleSelect(hv_Index));
                    hv_ResultColumn = hv_ResultColumn.TupleConcat(hv_ColEdge.TupleSelect(hv_Index));
                }
            }
            ho_Contour.Dispose();
            ho_Rectangle.Dispose();
        }

        // Short Description: 在窗口中画圆，生成测圆工具的ROI点并显示卡尺
        public void draw_spoke(HObject ho_Image, out HObject ho_Regions, HTuple hv_WindowHandle,
            HTuple hv_Elements, HTuple hv_DetectHeight, HTuple hv_DetectWidth, out HTuple hv_ROIRows,
            out HTuple hv_ROICols, out HTuple hv_Direct)
        {
            // Local control variables 
            HTuple hv_Row = null, hv_Column = null, hv_Phi = null, hv_ResultRow = null, hv_ResultColumn = null, hv_ArcType = null;

            // The prompt text asks the user to press the left button at the centre and drag out to
            // the edge.
            disp_message(hv_WindowHandle, "请画圆，按住左键从圆心拖到边缘", "window", 20, 20, "red", "false");
            // The drawn radius is written into the out parameter hv_Direct, so the caller receives
            // the radius through it.
            HOperatorSet.DrawCircle(hv_WindowHandle, out hv_Row, out hv_Column, out hv_Direct);
            //圆上每10度一个ROI点，首尾相接
            hv_Phi = (new HTuple(0)).TupleConcat(10).TupleConcat(20).TupleConcat(30).TupleConcat(40).TupleConcat(50).TupleConcat(60).TupleConcat(70).TupleConcat(80)
                .TupleConcat(90).TupleConcat(100).TupleConcat(110).TupleConcat(120).TupleConcat(130).TupleConcat(140).TupleConcat(150).TupleConcat(160).TupleConcat(170)
                .TupleConcat(180).TupleConcat(190).TupleConcat(200).TupleConcat(210).TupleConcat(220).TupleConcat(230).TupleConcat(240).TupleConcat(250).TupleConcat(260)
                .TupleConcat(270).TupleConcat(280).TupleConcat(290).TupleConcat(300).TupleConcat(310).TupleConcat(320).TupleConcat(330).TupleConcat(340).TupleConcat(350)
                .TupleConcat(0).TupleRad();
            // The 37 angles run from 0 to 350 degrees in steps of 10 and end at 0 again, which
            // closes the ROI polygon into a full turn; rows subtract the sine as in spoke.
            hv_ROIRows = hv_Row - hv_Direct * hv_Phi.TupleSin();
            hv_ROICols = hv_Column + hv_Direct * hv_Phi.TupleCos();
            // Uses fixed settings (Sigma 1, Threshold 30, Transition "all", Select "max", Direct
            // "inner"); the edge points and ArcType are discarded and only the caliper regions are
            // returned.
            spoke(ho_Image, out ho_Regions, hv_Elements, hv_DetectHeight, hv_DetectWidth, 1, 30, "all", "max",
                hv_ROIRows, hv_ROICols, "inner", out hv_ResultRow, out hv_ResultColumn, out hv_ArcType);
        }
        #endregion

        #region 显示匹配结果
        public void dev_display_shape_matching_results(HTuple hv_WindowHandle, HTuple hv_ModelID,
            HTuple hv_Color, HTuple hv_Row, HTuple hv_Column, HTuple hv_Angle, HTuple hv_ScaleR,
            HTuple hv_ScaleC, HTuple hv_Model)
        {
            // Local iconic variables 
            HObject ho_ModelContours = null, ho_ContoursAffinTrans = null;

            // Local control variables 
            HTuple hv_NumMatches = null, hv_Index = null, hv_HomMat2D = null;

            //This procedure displays the results of Shape-Based Matching.
            //
            hv_NumMatches = new HTuple(hv_Row.TupleLength());
            // Nothing is drawn when Row is empty.
            if ((int)(new HTuple(hv_NumMatches.TupleGreater(0))) != 0)
            {
                // Model contours are taken at pyramid level 1 in model coordinates around the
                // origin; VectorAngleToRigid from (0, 0, 0) then moves them to each match's row,
                // column and angle.
                HOperatorSet.GetShapeModelContours(out ho_ModelContours, hv_ModelID, 1);
                HOperatorSet.SetColor(hv_WindowHandle, hv_Color);
                for (hv_Index = 0; (int)hv_Index <= (int)(hv_NumMatches - 1); hv_Index = (int)hv_Index + 1)
                {
                    HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_Row.TupleSelect(hv_Index), hv_Column.TupleSelect(hv_Index),
                        hv_Angle.TupleSelect(hv_Angle.TupleLength() == 1 ? 0 : (int)hv_Index), out hv_HomMat2D);
                    HOperatorSet.AffineTransContourXld(ho_ModelContours, out ho_ContoursAffinTrans, hv_HomMat2D);
                    HOperatorSet.DispObj(ho_ContoursAffinTrans, hv_WindowHandle);
                    // Each transformed copy is disposed inside the loop, so only one exists at a
                    // time.
                    ho_ContoursAffinTrans.Dispose();
                }
                ho_ModelContours.Dispose();
            }
        }
        #endregion
    }
}
