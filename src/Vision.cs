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
                hv_C1 = (hv_Column - hv_Column1Part + 0.5) * hv_WidthWin / (hv_Column2Part - hv_Column1Part + 1);
            }
            //
            //Write the text line by line, each in its color
            for (hv_Index = 0; (int)hv_Index <= (int)((new HTuple(hv_String.TupleLength())) - 1); hv_Index = (int)hv_Index + 1)
            {
                HOperatorSet.GetStringExtents(hv_WindowHandle, hv_String.TupleSelect(hv_Index), out hv_Ascent,
                    out hv_Descent, out hv_Width, out hv_Height);
                HOperatorSet.SetColor(hv_WindowHandle, hv_Color.TupleSelect(hv_Index % (int)(new HTuple(hv_Color.TupleLength()))));
                HOperatorSet.SetTposition(hv_WindowHandle, hv_R1.TupleSelect(0) + hv_Index * hv_Height, hv_C1.TupleSelect(0));
                HOperatorSet.WriteString(hv_WindowHandle, hv_String.TupleSelect(hv_Index));
            }
            //Reset changed window settings
            HOperatorSet.SetPart(hv_WindowHandle, hv_Row1Part, hv_Column1Part, hv_Row2Part, hv_Column2Part);
        }
        #endregion

        #region 测圆工具
        public void spoke(HObject ho_Image, out HObject ho_Regions, HTuple hv_Elements,
            HTuple hv_DetectHeight, HTuple hv_DetectWidth, HTuple hv_Sigma, HTuple hv_Threshold,
            HTuple hv_Transition, HTuple hv_Select, HTuple hv_ROIRows, HTuple hv_ROICols,
            HTuple hv_Direct, out HTuple hv_ResultRow, out HTuple hv_ResultColumn, out HTuple hv_ArcType)
        {
            throw new HalconException("spoke: not yet written");
        }

        public void draw_spoke(HObject ho_Image, out HObject ho_Regions, HTuple hv_WindowHandle,
            HTuple hv_Elements, HTuple hv_DetectHeight, HTuple hv_DetectWidth, out HTuple hv_ROIRows,
            out HTuple hv_ROICols, out HTuple hv_Direct)
        {
            throw new HalconException("draw_spoke: not yet written");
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
            if ((int)(new HTuple(hv_NumMatches.TupleGreater(0))) != 0)
            {
                HOperatorSet.GetShapeModelContours(out ho_ModelContours, hv_ModelID, 1);
                HOperatorSet.SetColor(hv_WindowHandle, hv_Color);
                for (hv_Index = 0; (int)hv_Index <= (int)(hv_NumMatches - 1); hv_Index = (int)hv_Index + 1)
                {
                    HOperatorSet.VectorAngleToRigid(0, 0, 0, hv_Row.TupleSelect(hv_Index), hv_Column.TupleSelect(hv_Index),
                        hv_Angle.TupleSelect(hv_Angle.TupleLength() == 1 ? 0 : (int)hv_Index), out hv_HomMat2D);
                    HOperatorSet.AffineTransContourXld(ho_ModelContours, out ho_ContoursAffinTrans, hv_HomMat2D);
                    HOperatorSet.DispObj(ho_ContoursAffinTrans, hv_WindowHandle);
                    ho_ContoursAffinTrans.Dispose();
                }
                ho_ModelContours.Dispose();
            }
        }
        #endregion
    }
}
