// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): camera parameters, poses and the image rectification of the AOI job.
namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        public static void ReadCamPar(HTuple camParFile, out HTuple cameraParam) { throw NotYet("ReadCamPar"); }
        public static void ReadPose(HTuple poseFile, out HTuple pose) { throw NotYet("ReadPose"); }
        public static void GenImageToWorldPlaneMap(out HObject map, HTuple cameraParam, HTuple worldPose, HTuple widthIn, HTuple heightIn, HTuple widthMapped, HTuple heightMapped, HTuple scale, HTuple mapType) { throw NotYet("GenImageToWorldPlaneMap"); }
        public static void MapImage(HObject image, HObject map, out HObject imageMapped) { throw NotYet("MapImage"); }
    }
}
