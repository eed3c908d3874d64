using ESRI.ArcGIS.Geometry;

namespace VCTBiz
{
    /// <summary>
    /// 矢量文本文件中的点
    /// </summary>
    public class MyPoint : SimplePoint
    {
        /// <summary>
        /// The coordinates go to SimplePoint unchanged.
        /// </summary>
        public MyPoint(double x, double y) : base(x, y)
        {
        }
    }//#endof MyPoint
}
