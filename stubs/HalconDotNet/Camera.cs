// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): cameras (image folders) and image files.
namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        public static void OpenFramegrabber(HTuple name, HTuple horizontalResolution, HTuple verticalResolution, HTuple imageWidth, HTuple imageHeight, HTuple startRow, HTuple startColumn, HTuple field, HTuple bitsPerChannel, HTuple colorSpace, HTuple generic, HTuple externalTrigger, HTuple cameraType, HTuple device, HTuple port, HTuple lineIn, out HTuple acqHandle) { throw NotYet("OpenFramegrabber"); }
        public static void GrabImageStart(HTuple acqHandle, HTuple maxDelay) { throw NotYet("GrabImageStart"); }
        public static void GrabImage(out HObject image, HTuple acqHandle) { throw NotYet("GrabImage"); }
        public static void SetFramegrabberParam(HTuple acqHandle, HTuple param, HTuple value) { throw NotYet("SetFramegrabberParam"); }
        public static void CloseFramegrabber(HTuple acqHandle) { throw NotYet("CloseFramegrabber"); }
        public static void ReadImage(out HObject image, HTuple fileName) { throw NotYet("ReadImage"); }
        public static void WriteImage(HObject image, HTuple format, HTuple fillColor, HTuple fileName) { throw NotYet("WriteImage"); }
        public static void GetImageSize(HObject image, out HTuple width, out HTuple height) { throw NotYet("GetImageSize"); }
        public static void GenCrossContourXld(out HObject cross, HTuple row, HTuple column, HTuple size, HTuple angle) { throw NotYet("GenCrossContourXld"); }
    }
}
