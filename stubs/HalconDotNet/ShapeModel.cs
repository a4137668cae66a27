// Stand-in for HALCON's HOperatorSet (MVTec HALCON's .NET library is not to be had here): shape-based matching.
namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        public static void CreateShapeModel(HObject template, HTuple numLevels, HTuple angleStart, HTuple angleExtent, HTuple angleStep, HTuple optimization, HTuple metric, HTuple contrast, HTuple minContrast, out HTuple modelID) { throw NotYet("CreateShapeModel"); }
        public static void FindShapeModel(HObject image, HTuple modelID, HTuple angleStart, HTuple angleExtent, HTuple minScore, HTuple numMatches, HTuple maxOverlap, HTuple subPixel, HTuple numLevels, HTuple greediness, out HTuple row, out HTuple column, out HTuple angle, out HTuple score) { throw NotYet("FindShapeModel"); }
        public static void GetShapeModelContours(out HObject modelContours, HTuple modelID, HTuple level) { throw NotYet("GetShapeModelContours"); }
        public static void WriteShapeModel(HTuple modelID, HTuple fileName) { throw NotYet("WriteShapeModel"); }
        public static void ReadShapeModel(HTuple fileName, out HTuple modelID) { throw NotYet("ReadShapeModel"); }
    }
}
