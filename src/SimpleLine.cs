/*
 * Holds an ordered point string and turns it into an ArcGIS polyline. Points are appended through
 * Add and cleared with RemoveAll, and ToESRIPolyline converts each one in list order into a
 * vertex.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;

namespace VCTBiz
{
    public class SimpleLine
    {
        /// <summary>
        /// 点对象列表（点串）
        /// </summary>
        public IList<SimplePoint> PointList;
        /// <summary>
        /// 线对象 构造函数
        /// </summary>
        public SimpleLine()
        {
            PointList = new List<SimplePoint>();
        }
        /// <summary>
        /// 增加一个点
        /// </summary>
        public void Add(SimplePoint pt)
        {
            PointList.Add(pt);
        }
        /// <summary>
        /// 移除所有点
        /// </summary>
        public void RemoveAll()
        {
            PointList.Clear();
        }
        public IPolyline ToESRIPolyline()
        {
            try
            {
                // An empty point list gives null rather than an empty polyline, so callers must
                // check for null.
                if (PointList.Count == 0)
                    return null;
                IPoint point = null;
                IPolyline line = new PolylineClass();
                IPointCollection ptcol = (IPointCollection)line;
                // Passing Type.Missing for both the before and after arguments appends each point
                // at the end, keeping the list order.
                object obj = System.Type.Missing;
                foreach (SimplePoint pt in PointList)
                {
                    point = pt.ToESRIPoint();
                    // A point whose conversion fails is skipped, so the polyline can have fewer
                    // vertices than the list.
                    if (point != null)
                    {
                        ptcol.AddPoint(point, ref obj, ref obj);
                    }
                }
                return line;
            }
            catch
            {
                // Any exception while building gives null, the same result as an empty list.
                return null;
            }
        }
        /// <summary>
        /// 返回反向线
        /// </summary>
        /// <returns></returns>
        public IPolyline ToESRIPolylineReverse()
        {
            return null;
        }
    }//#endof SimpleLine
}
