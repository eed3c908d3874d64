/*
 * Adds a rotation value to a SimplePoint so annotation text can be placed at an angle.
 */
using ESRI.ArcGIS.Geometry;

namespace VCTBiz
{
    public class AnnoPoint : SimplePoint 
    {
        public double Rotation;
        public AnnoPoint(double x, double y, double r) : base(x, y)
        {
            this.Rotation = r;
        }
    }
}
