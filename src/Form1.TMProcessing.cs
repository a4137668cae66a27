/*
 * Runs an endless polling loop that, whenever the shared bRunTM flag is set, grabs one frame from
 * the TM camera, finds two features with a stored shape model and fits a circle at each. It then
 * reports how far the pair is shifted and rotated from a taught pose. Settings come from files
 * under Config: the shape model, two regions, circle ROI points, the taught pose, a calibration
 * matrix, and the rotation centre in SYSTEM.dat. Results are sent through ycSenddata as a CMD
 * line, logged and shown in three text boxes, and any failure sends ERROR instead. The flag,
 * camera handle, window handle and image are fields shared with the rest of the form.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using HalconDotNet;

namespace DALSAREX
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Never returns, so it must run on its own thread, which is why the text boxes are updated
        /// through BeginInvoke rather than directly.
        /// </summary>
        public void TMProcessing()
        {
            while (true)
            {
                // The 30 ms sleep keeps the idle poll from spinning a core.
                Thread.Sleep(30);
                if (bRunTM)
                {
                    try
                    {
                        // The flag is cleared before the work starts, so a request set while this
                        // pass is running is kept and triggers the next pass.
                        bRunTM = false;
                        Thread.Sleep(80);
                        Log("接收贴膜检测命令！");
                        HObject ho_Region1, ho_Region2, ho_Region3;
                        HObject ho_Spoke1, ho_Spoke2, ho_Spoke3;
                        HObject ho_Circle, ho_RectCross;

                        HTuple hv_HomMat2D, hv_Model1;
                        HTuple hv_LineAngle, hv_PupilRow;
                        HTuple hv_PupilColumn, hv_PupilRadius, hv_PupilArea;
                        HTuple hv_ConCircleRow, hv_ConCircleCol, hv_Row, hv_Column;
                        HTuple hv_Angle, hv_Score, hv_i, hv_RowMove, hv_ColumnMove;
                        HTuple hv_AngleCheck, hv_ArcType;
                        HTuple hv_RowChecked, hv_ColumnChecked;
                        HTuple hv_Angle1;
                        HTuple hv_PupilCenterRow;
                        HTuple hv_PupilCenterColumn;
                        HTuple hv_Width, hv_Height;
                        HTuple hv_UserRow, hv_UserColumn;
                        HTuple hv_CameraRow, hv_CameraColumn;
                        HTuple hv_CenterX, hv_CenterY;
                        HTuple hv_RowMoveCalib, hv_ColumnMoveCalib;
                        HTuple hv_ModelRow, hv_ModelColumn;
                        HTuple hv_HomMat2DInvert;
                        HTuple hv_TestColumn;
                        // Initialize local and output iconic variables 
                        HOperatorSet.GenEmptyObj(out ho_Region2);
                        HOperatorSet.GenEmptyObj(out ho_Spoke1);
                        HOperatorSet.GenEmptyObj(out ho_Region1);
                        HOperatorSet.GenEmptyObj(out ho_Region3);
                        HOperatorSet.GenEmptyObj(out ho_Spoke2);
                        HOperatorSet.GenEmptyObj(out ho_Spoke3);
                        HOperatorSet.GenEmptyObj(out ho_Circle);
                        HOperatorSet.GenEmptyObj(out ho_RectCross);
                        HOperatorSet.SetDraw(hv_TMWindowHandle, "margin");
                        HOperatorSet.SetColor(hv_TMWindowHandle, "green");
                        // Releases the previous frame held in the shared ho_TMImage field before
                        // GrabImage replaces it.
                        ho_TMImage.Dispose();
                        HOperatorSet.GrabImage(out ho_TMImage, hv_TMAcqHandle);
                        HOperatorSet.GetImageSize(ho_TMImage, out hv_Width, out hv_Height);

                        // Fits the window to the full image so overlays drawn later line up with
                        // pixel coordinates.
                        HOperatorSet.SetPart(hv_TMWindowHandle, 0, 0, hv_Height - 1, hv_Width - 1);
                        HOperatorSet.DispObj(ho_TMImage, hv_TMWindowHandle);
                        HOperatorSet.ReadShapeModel(Application.StartupPath + @"\Config\TMModeShape.shm", out hv_Model1);
                        ho_Region1.Dispose();
                        HOperatorSet.ReadRegion(out ho_Region1, Application.StartupPath + @"\Config\TMModeRegion.reg");
                        ho_Region2.Dispose();
                        HOperatorSet.ReadRegion(out ho_Region2, Application.StartupPath + @"\Config\TMTestRegion.reg");
                        HOperatorSet.ReadTuple(Application.StartupPath + @"\Config\TMCircleRoiCol.tup", out hv_ConCircleCol);
                        HOperatorSet.ReadTuple(Application.StartupPath + @"\Config\TMCircleRoiRow.tup", out hv_ConCircleRow);
                        // Only the part of the frame inside TMTestRegion is searched, so matches
                        // outside it are ignored.
                        HOperatorSet.ReduceDomain(ho_TMImage, ho_Region2, out ho_Region3);
                        // The centre of gravity of the model region is the reference point that
                        // each match pose is measured from.
                        HOperatorSet.AreaCenter(ho_Region1, out hv_PupilArea, out hv_PupilRow, out hv_PupilColumn);
                        // Searches a full turn (0 to 360 degrees) for at most two instances with a
                        // score of at least 0.5 and an overlap of at most 0.5, using pyramid
                        // levels 4 down to 1. The results come back as parallel tuples.
                        HOperatorSet.FindShapeModel(ho_Region3, hv_Model1, (new HTuple(0)).TupleRad()
                            , (new HTuple(360)).TupleRad(), 0.5, 2, 0.5, "least_squares", new HTuple(4).TupleConcat(
                            1), 0.75, out hv_Row, out hv_Column, out hv_Angle, out hv_Score);
                        // The model is read from file on every pass and freed right after the
                        // search.
                        HOperatorSet.ClearShapeModel(hv_Model1);
                        hv_RowMove = new HTuple();
                        hv_ColumnMove = new HTuple();
                        // Runs once per match found, so with two matches i is 0 and then 1.
                        for (hv_i = 0; (int)hv_i <= (int)((new HTuple(hv_Score.TupleLength())) - 1); hv_i = (int)hv_i + 1)
                        {
                            // The rigid transform carries the reference point at angle 0 onto the
                            // match's position and angle, so circle ROI points taught in the model
                            // image follow each found instance.
                            HOperatorSet.VectorAngleToRigid(hv_PupilRow, hv_PupilColumn, 0, hv_Row.TupleSelect(
                                hv_i), hv_Column.TupleSelect(hv_i), hv_Angle.TupleSelect(hv_i),//模板检测匹配点
                                out hv_HomMat2D);
                            HOperatorSet.AffineTransPoint2d(hv_HomMat2D, hv_ConCircleRow, hv_ConCircleCol, out hv_RowMoveCalib, out hv_ColumnMoveCalib);
                            ho_Spoke1.Dispose();
                            // The row and column points it returns are what the circle fit below
                            // works on.
                            vs.spoke(ho_Region3, out ho_Spoke1, 30, 60, 15, 1, 30, "positive", "max", hv_RowMoveCalib,
                                hv_ColumnMoveCalib, "outer", out hv_RowChecked, out hv_ColumnChecked, out hv_ArcType);

                            ho_Spoke2.Dispose();
                            pts_to_best_circle(out ho_Spoke2, hv_RowChecked, hv_ColumnChecked, 20, "circle", out hv_PupilCenterRow,
                                out hv_PupilCenterColumn, out hv_PupilRadius);
                            ho_Spoke3.Dispose();
                            HOperatorSet.GenCircle(out ho_Spoke3, hv_PupilCenterRow, hv_PupilCenterColumn,
                                hv_PupilRadius);
                            // The names are crossed: hv_RowMove collects column values and
                            // hv_ColumnMove collects row values, and every later use passes them
                            // in that crossed order.
                            hv_RowMove = hv_RowMove.TupleConcat(hv_PupilCenterColumn);
                            hv_ColumnMove = hv_ColumnMove.TupleConcat(hv_PupilCenterRow);
                            HOperatorSet.DispObj(ho_Spoke3, hv_TMWindowHandle);
                        }
                        ho_Circle.Dispose();
                        HOperatorSet.GenContourPolygonXld(out ho_Circle, hv_ColumnMove, hv_RowMove);
                        // Needs at least two circle centres. With fewer matches TupleSelect(1)
                        // fails and control falls to the catch, which sends ERROR.
                        HOperatorSet.AngleLx(hv_ColumnMove.TupleSelect(0), hv_RowMove.TupleSelect(0), hv_ColumnMove.TupleSelect(
                            1), hv_RowMove.TupleSelect(1), out hv_Angle1);
                        HOperatorSet.TupleDeg(hv_Angle1, out hv_LineAngle);
                        // Folds the angle into -90..90 degrees because the line through the two
                        // centres has no direction. For example, 170 becomes -10 and -135 becomes
                        // 45.
                        if ((int)(new HTuple(hv_LineAngle.TupleGreater(90))) != 0)
                        {
                            hv_LineAngle = hv_LineAngle - 180;
                        }
                        if ((int)(new HTuple(hv_LineAngle.TupleLess(-90))) != 0)
                        {
                            hv_LineAngle = 180 + hv_LineAngle;
                        }
                        // The midpoint of the two centres is the measured position. This variable
                        // holds the mean of the column values, and hv_UserColumn holds the mean of
                        // the row values.
                        hv_UserRow = (hv_RowMove.TupleSelect(0) + hv_RowMove.TupleSelect(1)) / 2;
                        hv_UserColumn = (hv_ColumnMove.TupleSelect(0) + hv_ColumnMove.TupleSelect(1)) / 2;
                        ho_RectCross.Dispose();
                        HOperatorSet.GenCrossContourXld(out ho_RectCross, hv_UserColumn, hv_UserRow, 60, 0);

                        HTuple hv_TestRow, ModelXYU, calib_hom2d;
                        // ModelXYU holds the taught position in its first two elements and the
                        // taught angle in degrees in the third. The position is mapped through the
                        // calibration matrix so it can be compared with the measured point.
                        HOperatorSet.ReadTuple(Application.StartupPath + @"\Config\TMModelXYU.tup", out ModelXYU);
                        HOperatorSet.ReadTuple(Application.StartupPath + @"\Config\calibrationTM.tup", out calib_hom2d);
                        HOperatorSet.AffineTransPoint2d(calib_hom2d, ModelXYU.TupleSelect(0), ModelXYU.TupleSelect(1), out hv_ModelRow, out hv_ModelColumn);

                        // This is the rotation still needed to match the taught pose, in degrees.
                        // For example, a line at 12.5 against a taught 10.0 gives 2.5.
                        hv_AngleCheck = (new HTuple(hv_LineAngle)) - ModelXYU.TupleSelect(2);

                        HOperatorSet.HomMat2dIdentity(out hv_HomMat2D);
                        hv_CenterX = Convert.ToDouble(INIAPI.IniAPI.INIGetStringValue(Application.StartupPath + @"\Config\SYSTEM.dat", "SYSTEM", "TMXZZXX", "0"));
                        hv_CenterY = Convert.ToDouble(INIAPI.IniAPI.INIGetStringValue(Application.StartupPath + @"\Config\SYSTEM.dat", "SYSTEM", "TMXZZXY", "0"));
                        HOperatorSet.HomMat2dRotate(hv_HomMat2D, hv_AngleCheck.TupleRad(), hv_CenterX, hv_CenterY,
                            out hv_HomMat2DInvert);
                        // Rotating the midpoint by the angle difference about that centre gives
                        // where it lands once the rotation is applied, so the shift computed below
                        // is measured after rotation.
                        HOperatorSet.AffineTransPoint2d(hv_HomMat2DInvert, hv_UserRow, hv_UserColumn,
                            out hv_CameraRow,
                            out hv_CameraColumn);
                        HOperatorSet.AffineTransPoint2d(calib_hom2d, hv_CameraRow, hv_CameraColumn, out hv_TestRow, out hv_TestColumn);

                        // Both points are now in calibrated coordinates, so these differences are
                        // the remaining shift along each axis.
                        HTuple row_move = hv_TestRow - hv_ModelRow;
                        HTuple column_move = hv_TestColumn - hv_ModelColumn;

                        // Formats to three decimals, so 0.12345 becomes 0.123. These strings are
                        // what is sent and displayed.
                        row_move = row_move.TupleString("#.3f");
                        column_move = column_move.TupleString("#.3f");
                        hv_AngleCheck = hv_AngleCheck.TupleString("#.3f");
                        HOperatorSet.DispObj(ho_RectCross, hv_TMWindowHandle);
                        HOperatorSet.DispObj(ho_Circle, hv_TMWindowHandle);

                        // The reply has the form CMD;row;column;angle followed by CR LF.
                        string strSendData = "CMD;" + row_move + ";" + column_move + ";" + hv_AngleCheck + "\r\n";
                        ycSenddata(strSendData, 0);
                        Log("发送贴膜检测结果：" + strSendData);

                        ho_Region2.Dispose();
                        ho_Spoke1.Dispose();
                        ho_Region1.Dispose();
                        ho_Region3.Dispose();
                        ho_Spoke2.Dispose();
                        ho_Spoke3.Dispose();
                        ho_Circle.Dispose();
                        ho_RectCross.Dispose();
                        // BeginInvoke posts the text box updates to the UI thread without waiting
                        // for them to finish.
                        BeginInvoke(new Action(() =>
                        {
                            TM_X_Text.Text = row_move;
                            TM_Y_Text.Text = column_move;
                            TM_U_Text.Text = hv_AngleCheck;
                        }));
                    }
                    catch
                    {
                        // Any exception in the pass, such as a missing config file, too few
                        // matches or a failed grab, ends in this single ERROR reply and a log
                        // entry.
                        ycSenddata("ERROR\r\n", 0);
                        Log("贴膜检测异常！");
                    }
                }
            }
        }
    }
}
