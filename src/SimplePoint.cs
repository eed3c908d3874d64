using ESRI.ArcGIS.Geometry;

namespace VCTBiz
{
    /// <summary>
    /// Plain coordinate pair from the text format; converts to an ArcObjects point on demand.
    /// </summary>
    public class SimplePoint
    {
        /// <summary>
        /// 坐标X
        /// </summary>
        public double X = 0;
        /// <summary>
        /// 坐标 Y 
        /// </summary>
        public double Y = 0;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public SimplePoint (double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
        /// <summary>
        /// 转为ESRI结点对象
        /// </summary>
        /// <returns></returns>
        public IPoint ToESRIPoint()
        {
            try
            {
                IPoint point = new PointClass();
                point.X = this.X;
                point.Y = this.Y;
                return point;
            }
            catch
            {
                // Any COM failure creating the point yields null, and callers must skip it.
                return null;
            }
        }
        /// <summary>
        /// 点相等判断容差
        /// </summary>
        public static double Tolerance = 0.000000001;
        /// <summary>
        /// 点与点相等的判断（坐标差平方和不大于 Tolerance）
        /// </summary>
        /// <param name="otherPt"></param>
        /// <returns></returns>
        public bool EqualTo(SimplePoint otherPt)
        {
            if (otherPt == null) return false;
            double dx = X - otherPt.X;
            double dy = Y - otherPt.Y;
            // Tolerance is compared with the squared distance, so 1e-9 means points within about
            // 3.2e-5 units count as equal.
            return (dx * dx + dy * dy) <= (  Tolerance);
        }
    }
}
