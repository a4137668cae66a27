/*
 * Handles the re-inspection parameter page of the main form. One button derives reference values
 * from the current image. Bright circular regions inside a stored region give a reference line.
 * Four dark circular regions inside a rectangle the user draws give two pairs, from which an angle
 * and an X/Y offset are computed and put into text boxes. A second button writes those text boxes,
 * plus two precision values, to the AOIParam section of Config\SYSTEM.dat, so the reference must
 * be created or typed before saving. Other handlers save a minimum-gray value on every edit,
 * trigger one grab, track a combo box index and release designer components.
 */
using HalconDotNet;
using INIAPI;
using System;
using System.Windows.Forms;

namespace DALSAREX
{
    public partial class Form1 : Form
    {
        #region //复检参数
       /// <summary>
       /// Builds the reference angle (U) and offsets (X, Y) from ho_SetImage and only shows them in
       /// the StandardX/Y/U text boxes without saving. Any HALCON error, including one during the
       /// interactive drawing, lands in the catch and shows a failure box.
       /// </summary>
       private void CreatStandard_btn_Click(object sender, EventArgs e)
        {
            try
            {
                // HALCON objects hold unmanaged memory; each is created empty first so that every
                // Dispose call below is valid on every path, including the early return.
                HObject ho_PCBLineRegion, ho_Regins, ho_Regins1, ho_ConnectedRegins12, ho_SelectedRegions1, ho_Contours1, ho_ModelContours1;
                HObject ho_Regins2, ho_ConnectedRegins22, ho_SelectedRegions21, ho_SelectedRegions2, ho_Contours3, ho_Contours, ho_ModelContours, ho_ModelContours2;
                HOperatorSet.GenEmptyObj(out ho_PCBLineRegion);
                HOperatorSet.GenEmptyObj(out ho_Regins);
                HOperatorSet.GenEmptyObj(out ho_Regins1);
                HOperatorSet.GenEmptyObj(out ho_ConnectedRegins12);
                HOperatorSet.GenEmptyObj(out ho_SelectedRegions1);
                HOperatorSet.GenEmptyObj(out ho_Contours1);
                HOperatorSet.GenEmptyObj(out ho_ModelContours1);
                HOperatorSet.GenEmptyObj(out ho_Regins2);
                HOperatorSet.GenEmptyObj(out ho_ConnectedRegins22);
                HOperatorSet.GenEmptyObj(out ho_SelectedRegions21);
                HOperatorSet.GenEmptyObj(out ho_SelectedRegions2);
                HOperatorSet.GenEmptyObj(out ho_Contours3);
                HOperatorSet.GenEmptyObj(out ho_Contours);
                HOperatorSet.GenEmptyObj(out ho_ModelContours);
                HOperatorSet.GenEmptyObj(out ho_ModelContours2);


                HTuple hv_Row = null, hv_Column = null, hv_Radius = null, hv_StartPhi1 = null, hv_EndPhi1 = null, hv_PointOrder = null;
                HTuple hv_Row1 = null, hv_Column1 = null;
                HTuple hv_RectRow1 = null, hv_RectColumn1 = null, hv_RectRow2 = null, hv_RectColumn2 = null;

                /*标准生成*/

                HOperatorSet.SetDraw(hv_SetWindowHandle, "margin");
                HObject ho_MapImage;
                HOperatorSet.GenEmptyObj(out ho_MapImage);
                // MapImage fills an out parameter, so the empty placeholder is released first; the
                // same Dispose-then-assign pattern before each operator frees the object about to
                // be replaced.
                ho_MapImage.Dispose();
                MapImage(ho_SetImage, out ho_MapImage);
                HOperatorSet.DispObj(ho_MapImage, hv_SetWindowHandle);
                ho_PCBLineRegion.Dispose();
                // The region file must exist in the Config folder beside the executable; if it is
                // missing, ReadRegion throws and the catch reports failure.
                HOperatorSet.ReadRegion(out ho_PCBLineRegion, Application.StartupPath + @"\Config\" + "PCBLineRegion.reg");
                ho_Regins.Dispose();
                HOperatorSet.ReduceDomain(ho_MapImage, ho_PCBLineRegion, out ho_Regins);
                ho_Regins1.Dispose();
                // Keeps only bright pixels, gray 210 to 255, inside the stored region.
                HOperatorSet.Threshold(ho_Regins, out ho_Regins1, 210, 255);
                ho_ConnectedRegins12.Dispose();
                HOperatorSet.Connection(ho_Regins1, out ho_ConnectedRegins12);
                ho_SelectedRegions1.Dispose();
                // Both limits must hold ("and"): area 400 to 750 pixels and circularity 0.7 to 1,
                // leaving small round bright blobs.
                HOperatorSet.SelectShape(ho_ConnectedRegins12, out ho_SelectedRegions1, new HTuple("area").TupleConcat("circularity"), "and",
                    new HTuple(400).TupleConcat(0.7), new HTuple(750).TupleConcat(1));

                ho_Contours1.Dispose();
                HOperatorSet.GenContourRegionXld(ho_SelectedRegions1, out ho_Contours1, "border");
                // Fits one circle per blob, so hv_Row and hv_Column hold one center each. Only
                // entries 0 and 1 are used later as the reference line, so at least two blobs must
                // be found.
                HOperatorSet.FitCircleContourXld(ho_Contours1, "algebraic", -1, 0, 0, 3, 2, out hv_Row, out hv_Column,
                    out hv_Radius, out hv_StartPhi1, out hv_EndPhi1, out hv_PointOrder);

                ho_ModelContours1.Dispose();
                // Polygon through all bright centers, displayed later as the reference line.
                HOperatorSet.GenContourPolygonXld(out ho_ModelContours1, hv_Row, hv_Column);
                vs.disp_message(hv_SetWindowHandle, "请选择单个钢片", "window", 12, 12, "black", "true");
                hWindowControl4.Focus();
                // DrawRectangle1 waits until the user finishes drawing in the window; the control
                // is focused first so the mouse input goes to it.
                HOperatorSet.DrawRectangle1(hv_SetWindowHandle, out hv_RectRow1, out hv_RectColumn1, out hv_RectRow2, out hv_RectColumn2);



                ho_Regins2.Dispose();
                HOperatorSet.GenRectangle1(out ho_Regins2, hv_RectRow1, hv_RectColumn1, hv_RectRow2, hv_RectColumn2);

                ho_Regins.Dispose();
                HOperatorSet.ReduceDomain(ho_MapImage, ho_Regins2, out ho_Regins);
                ho_ConnectedRegins22.Dispose();
                // Keeps dark pixels, gray 0 to 150, inside the drawn rectangle only.
                HOperatorSet.Threshold(ho_Regins, out ho_ConnectedRegins22, 0, 150);

                ho_SelectedRegions21.Dispose();
                HOperatorSet.Connection(ho_ConnectedRegins22, out ho_SelectedRegions21);


                ho_SelectedRegions1.Dispose();
                // Dark candidates must have area 600 to 4300 pixels and circularity 0.65 to 1.
                HOperatorSet.SelectShape(ho_SelectedRegions21, out ho_SelectedRegions1, new HTuple("area").TupleConcat("circularity"), "and",
                       new HTuple(600).TupleConcat(0.65), new HTuple(4300).TupleConcat(1));

                HOperatorSet.CountObj(ho_SelectedRegions1, out HTuple regionCount);
                // More than four candidates is rejected with a message after all objects are
                // released. Fewer than four passes this check, but the later reads up to index 3
                // then fail and the catch shows the failure message.
                if ((int)new HTuple(regionCount.TupleGreater(4)) != 0)
                {

                    ho_PCBLineRegion.Dispose();
                    ho_Regins.Dispose();
                    ho_Regins1.Dispose();
                    ho_ConnectedRegins12.Dispose();
                    ho_SelectedRegions1.Dispose();
                    ho_Contours.Dispose();
                    ho_Contours1.Dispose();
                    ho_SelectedRegions2.Dispose();
                    ho_Regins2.Dispose();
                    ho_SelectedRegions21.Dispose();
                    ho_ConnectedRegins22.Dispose();
                    ho_ModelContours2.Dispose();
                    ho_ModelContours.Dispose();
                    ho_ModelContours1.Dispose();
                    ho_Contours3.Dispose();
                    ho_MapImage.Dispose();
                    MessageBox.Show("请选择单个钢片！");
                    return;
                }

                ho_SelectedRegions2.Dispose();
                // Sorts ascending by the column of each region's upper-left corner, so indices 0
                // and 1 are the two leftmost and 2 and 3 the two rightmost; the pairing below
                // depends on this order.
                HOperatorSet.SortRegion(ho_SelectedRegions1, out ho_SelectedRegions2, "upper_left", "true", "column");


                ho_Contours1.Dispose();
                HOperatorSet.GenContourRegionXld(ho_SelectedRegions2, out ho_Contours1, "border");
                // Overwrites hv_Radius and the angle outputs of the first fit; from that fit only
                // hv_Row and hv_Column are used afterwards.
                HOperatorSet.FitCircleContourXld(ho_Contours1, "algebraic", -1, 0, 0, 3, 2, out hv_Row1, out hv_Column1,
                     out hv_Radius, out hv_StartPhi1, out hv_EndPhi1, out hv_PointOrder);





                ho_Contours3.Dispose();
                HOperatorSet.GenCircle(out ho_Contours3, hv_Row1, hv_Column1, hv_Radius);
                ho_Contours.Dispose();
                HOperatorSet.GenContourPolygonXld(out ho_Contours, hv_Row1.TupleSelect(2).TupleConcat(hv_Row1.TupleSelect(3)),
                      hv_Column1.TupleSelect(2).TupleConcat(hv_Column1.TupleSelect(3)));
                // Angle between the reference line (bright centers 0 and 1) and the line through
                // dark circles 2 and 3; it is converted to degrees and made absolute so U ignores
                // the sign.
                HOperatorSet.AngleLl(hv_Row.TupleSelect(0), hv_Column.TupleSelect(0), hv_Row.TupleSelect(1), hv_Column.TupleSelect(1), hv_Row1.TupleSelect(2),
                    hv_Column1.TupleSelect(2), hv_Row1.TupleSelect(3), hv_Column1.TupleSelect(3), out HTuple angle1);
                HOperatorSet.TupleDeg(angle1, out HTuple degAngle);
                HTuple absAngle = degAngle.TupleAbs();
                // Midpoint of the left pair; for example columns 100 and 120 give 110.
                HTuple centerColumn1 = (hv_Column1.TupleSelect(0) + hv_Column1.TupleSelect(1)) * 0.5;
                HTuple centerRow1 = (hv_Row1.TupleSelect(0) + hv_Row1.TupleSelect(1)) * 0.5;
                ho_ModelContours.Dispose();
                HOperatorSet.GenCrossContourXld(out ho_ModelContours, centerRow1, centerColumn1, 20, 0);
                HTuple centerColumn2 = (hv_Column1.TupleSelect(2) + hv_Column1.TupleSelect(3)) * 0.5;
                HTuple centerRow2 = (hv_Row1.TupleSelect(2) + hv_Row1.TupleSelect(3)) * 0.5;
                ho_ModelContours2.Dispose();
                HOperatorSet.GenCrossContourXld(out ho_ModelContours2, centerRow2, centerColumn2, 20, 0);



                // Offsets are right-pair midpoint minus left-pair midpoint in pixels: left
                // midpoint column 110 and right midpoint 310 give DeltaX 200; DeltaY is formed the
                // same way from rows.
                HTuple DeltaX = centerColumn2 - centerColumn1;
                HTuple DeltaY = centerRow2 - centerRow1;
                HOperatorSet.DispObj(ho_ModelContours1, hv_SetWindowHandle);
                HOperatorSet.DispObj(ho_Contours, hv_SetWindowHandle);

                // From here DeltaX, DeltaY and absAngle hold strings with three decimals, which is
                // what the text boxes receive.
                DeltaX = DeltaX.TupleString("#.3f");
                DeltaY = DeltaY.TupleString("#.3f");
                absAngle = absAngle.TupleString("#.3f");

                HOperatorSet.DispObj(ho_Regins2, hv_SetWindowHandle);
                HTuple disRes1 = "U:" + absAngle;
                HTuple disRes2 = "X:" + DeltaX + "Y：" + DeltaY;

                // Labels are placed in image coordinates at the right-pair midpoint, the second
                // one 100 pixels lower.
                vs.disp_message(hv_SetWindowHandle, disRes1, "image", centerRow2, centerColumn2, "black", "true");
                vs.disp_message(hv_SetWindowHandle, disRes2, "image", centerRow2 + 100, centerColumn2, "black", "true");

                Log("钢片参考值创建成功！");

                ho_PCBLineRegion.Dispose();
                ho_Regins.Dispose();
                ho_Regins1.Dispose();
                ho_ConnectedRegins12.Dispose();
                ho_SelectedRegions1.Dispose();
                ho_Contours.Dispose();
                ho_Contours1.Dispose();
                ho_SelectedRegions2.Dispose();
                ho_Regins2.Dispose();
                ho_SelectedRegions21.Dispose();
                ho_ConnectedRegins22.Dispose();
                ho_ModelContours2.Dispose();
                ho_ModelContours.Dispose();
                ho_ModelContours1.Dispose();
                ho_Contours3.Dispose();
                ho_MapImage.Dispose();

                // Values are only displayed here; SaveAOIParam_Btn_Click is what writes them to
                // the file.
                StandardX_Txt.Text = DeltaX;
                StandardY_Txt.Text = DeltaY;
                StandardU_Txt.Text = absAngle;

            }
            catch
            {
                // The exception itself is discarded; the user sees only this generic message.
                MessageBox.Show("创建参考值失败！");
            }
        }

        /// <summary>
        /// 保存复检参数
        /// </summary>
        private void SaveAOIParam_Btn_Click(object sender, EventArgs e)
        {
            // Same INI file as the other handlers; text box contents are written as typed, with no
            // validation.
            string strPath = System.Windows.Forms.Application.StartupPath + "\\Config\\SYSTEM.dat";
            try
            {
                // Five keys go to the AOIParam section, one call each; keys written before a
                // failing call are not rolled back.
                IniAPI.INIWriteValue(strPath, "AOIParam", "StandardX", StandardX_Txt.Text);//保存参数到INI文件
                IniAPI.INIWriteValue(strPath, "AOIParam", "StandardY", StandardY_Txt.Text);//保存参数到INI文件
                IniAPI.INIWriteValue(strPath, "AOIParam", "StandardU", StandardU_Txt.Text);//保存参数到INI文件
                IniAPI.INIWriteValue(strPath, "AOIParam", "PrecisionXY", PrecisionXY_Txt.Text);//保存参数到INI文件
                IniAPI.INIWriteValue(strPath, "AOIParam", "PrecisionU", PrecisionU_Txt.Text);//保存参数到INI文件
                Log("复检参数保存成功！");
            }
            catch
            {
                // Failure is only logged, with no dialog, unlike the reference creation above.
                Log("复检参数保存失败！");
            }
        }
        #endregion

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Runs on every text change, so each keystroke rewrites MinGray in GPParam and logs;
        /// partial or empty text is stored as typed.
        /// </summary>
        private void GPMinGray_Txt_TextChanged(object sender, EventArgs e)
        {
            string strPath = System.Windows.Forms.Application.StartupPath + "\\Config\\SYSTEM.dat";
            try
            {
                IniAPI.INIWriteValue(strPath, "GPParam", "MinGray", GPMinGray_Txt.Text);//保存参数到INI文件
                Log("参数保存成功！");
            }
            catch
            {
                Log("参数保存失败！");
            }
        }

        private void CreatGPMeusareModel_Btn_Click(object sender, EventArgs e)
        {
            // Only grabs one image through GrabOne; no model is built in this handler.
            GrabOne();
        }

        private void GPRow_Cmbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so GPRowM can hold -1.
            GPRowM = GPRow_Cmbx.SelectedIndex;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is null when the designer added no components; base.Dispose runs in every
            // case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
