/*
 * A SimpleLine with nothing added; it inherits the point list and conversion.
 */
using ESRI.ArcGIS.Geometry;

namespace VCTBiz
{
    public class MyLine:SimpleLine
    {
        public MyLine()
        {
        }
    }//#endof MyLine
}
