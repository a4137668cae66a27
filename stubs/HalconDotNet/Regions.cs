// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): regions, contours, 2D geometry, tuple files and drawing.
namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        public static void Threshold(HObject image, out HObject region, HTuple minGray, HTuple maxGray) { throw NotYet("Threshold"); }
        public static void Connection(HObject region, out HObject connectedRegions) { throw NotYet("Connection"); }
        public static void SelectShape(HObject regions, out HObject selectedRegions, HTuple features, HTuple operation, HTuple min, HTuple max) { throw NotYet("SelectShape"); }
        public static void SortRegion(HObject regions, out HObject sortedRegions, HTuple sortMode, HTuple order, HTuple rowOrCol) { throw NotYet("SortRegion"); }
        public static void FillUp(HObject region, out HObject regionFillUp) { throw NotYet("FillUp"); }
        public static void Difference(HObject region, HObject sub, out HObject regionDifference) { throw NotYet("Difference"); }
        public static void AreaCenter(HObject regions, out HTuple area, out HTuple row, out HTuple column) { throw NotYet("AreaCenter"); }
        public static void ReduceDomain(HObject image, HObject region, out HObject imageReduced) { throw NotYet("ReduceDomain"); }
        public static void Rectangle1Domain(HObject image, out HObject imageReduced, HTuple row1, HTuple column1, HTuple row2, HTuple column2) { throw NotYet("Rectangle1Domain"); }
        public static void GenCircle(out HObject circle, HTuple row, HTuple column, HTuple radius) { throw NotYet("GenCircle"); }
        public static void GenRectangle1(out HObject rectangle, HTuple row1, HTuple column1, HTuple row2, HTuple column2) { throw NotYet("GenRectangle1"); }
        public static void GenRectangle2(out HObject rectangle, HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2) { throw NotYet("GenRectangle2"); }
        public static void SelectObj(HObject objects, out HObject objectSelected, HTuple index) { throw NotYet("SelectObj"); }
        public static void ReadRegion(out HObject region, HTuple fileName) { throw NotYet("ReadRegion"); }
        public static void WriteRegion(HObject region, HTuple fileName) { throw NotYet("WriteRegion"); }
        public static void ReadTuple(HTuple fileName, out HTuple tuple) { throw NotYet("ReadTuple"); }
        public static void WriteTuple(HTuple tuple, HTuple fileName) { throw NotYet("WriteTuple"); }
        public static void GenContourRegionXld(HObject regions, out HObject contours, HTuple mode) { throw NotYet("GenContourRegionXld"); }
        public static void GenContourPolygonXld(out HObject contour, HTuple row, HTuple col) { throw NotYet("GenContourPolygonXld"); }
        public static void GenCircleContourXld(out HObject contCircle, HTuple row, HTuple column, HTuple radius, HTuple startPhi, HTuple endPhi, HTuple pointOrder, HTuple resolution) { throw NotYet("GenCircleContourXld"); }
        public static void AffineTransContourXld(HObject contours, out HObject contoursAffineTrans, HTuple homMat2D) { throw NotYet("AffineTransContourXld"); }
        public static void FitCircleContourXld(HObject contours, HTuple algorithm, HTuple maxNumPoints, HTuple maxClosureDist, HTuple clippingEndPoints, HTuple iterations, HTuple clippingFactor, out HTuple row, out HTuple column, out HTuple radius, out HTuple startPhi, out HTuple endPhi, out HTuple pointOrder) { throw NotYet("FitCircleContourXld"); }
        public static void HomMat2dIdentity(out HTuple homMat2DIdentity) { throw NotYet("HomMat2dIdentity"); }
        public static void HomMat2dRotate(HTuple homMat2D, HTuple phi, HTuple px, HTuple py, out HTuple homMat2DRotate) { throw NotYet("HomMat2dRotate"); }
        public static void VectorAngleToRigid(HTuple row1, HTuple column1, HTuple angle1, HTuple row2, HTuple column2, HTuple angle2, out HTuple homMat2D) { throw NotYet("VectorAngleToRigid"); }
        public static void AffineTransPoint2d(HTuple homMat2D, HTuple px, HTuple py, out HTuple qx, out HTuple qy) { throw NotYet("AffineTransPoint2d"); }
        public static void VectorToHomMat2d(HTuple px, HTuple py, HTuple qx, HTuple qy, out HTuple homMat2D) { throw NotYet("VectorToHomMat2d"); }
        public static void AngleLl(HTuple rowA1, HTuple columnA1, HTuple rowA2, HTuple columnA2, HTuple rowB1, HTuple columnB1, HTuple rowB2, HTuple columnB2, out HTuple angle) { throw NotYet("AngleLl"); }
        public static void AngleLx(HTuple row1, HTuple column1, HTuple row2, HTuple column2, out HTuple angle) { throw NotYet("AngleLx"); }
        public static void TupleConcat(HTuple t1, HTuple t2, out HTuple concat) { throw NotYet("TupleConcat"); }
        public static void TupleLength(HTuple tuple, out HTuple length) { throw NotYet("TupleLength"); }
        public static void TupleDeg(HTuple rad, out HTuple deg) { throw NotYet("TupleDeg"); }
        public static void DrawRectangle1(HTuple windowHandle, out HTuple row1, out HTuple column1, out HTuple row2, out HTuple column2) { throw NotYet("DrawRectangle1"); }
        public static void DrawCircle(HTuple windowHandle, out HTuple row, out HTuple column, out HTuple radius) { throw NotYet("DrawCircle"); }
    }
}
