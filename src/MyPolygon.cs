/*
 * Represents a polygon as a list of integer arc indexes plus a label point, without holding any
 * geometry itself.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;

namespace VCTBiz
{
    /// <summary>
    /// 矢量文本文件中的简单面，面中只含有蛇行弧段，没有包括线
    /// </summary>
    public class MyPolygon
    {
        /// <summary>
        /// 蛇形弧段index列表
        /// </summary>
        public IList<int> BsmList;
        /// <summary>
        /// 面标注点
        /// </summary>
        public MyPoint LabelPoint;
        /// <summary>
        /// Starts with an empty index list and a label point at (0,0).
        /// </summary>
        public MyPolygon()
        {
            this.BsmList = new List<int>();
            this.LabelPoint = new MyPoint(0,0);
        }
        /// <summary>
        /// Keeps the caller's list object itself, so later changes to that list show through here.
        /// </summary>
        public MyPolygon(IList<int> bsmlist,MyPoint pt)
        {
            this.BsmList = bsmlist;
            this.LabelPoint = pt;
        }
    }//#endof MyPolygon
}
