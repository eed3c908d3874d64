// Stand-in for ESRI ArcObjects (ESRI.ArcGIS.Geometry), which cannot be had on this machine: a
// plain in-memory geometry model with only the types and members that VCTBiz calls. It is not
// the engine; it keeps coordinates so that the library's own code runs and its results can be
// read back.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType { esriGeometryPoint = 1, esriGeometryPolyline = 2, esriGeometryPolygon = 3 }

    public enum esriGeometryHitPartType { esriGeometryPartBoundary = 1 }

    public interface IGeometry
    {
        ISpatialReference SpatialReference { get; set; }
        bool IsEmpty { get; }
        void Project(ISpatialReference newReferenceSystem);
    }

    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        void PutCoords(double x, double y);
    }

    public interface IPointCollection
    {
        int PointCount { get; }
        void AddPoint(IPoint inPoint, ref object before, ref object after);
        IPoint get_Point(int i);
    }

    public interface IGeometryCollection
    {
        void AddGeometry(IGeometry inGeometry, ref object before, ref object after);
    }

    public interface IPolyline : IGeometry
    {
        IPoint FromPoint { get; }
        IPoint ToPoint { get; }
    }

    public interface IRing : IGeometry
    {
        bool IsExterior { get; }
        void Close();
        void ReverseOrientation();
    }

    public interface IPolygon : IGeometry { }

    public interface IPolygon4 : IPolygon
    {
        IGeometryBag ExteriorRingBag { get; }
        IGeometryBag get_InteriorRingBag(IRing exteriorRing);
        void SimplifyEx(bool allowMultipartNonSimple, bool allowOverlappingRings, bool orientRings);
    }

    public interface IGeometryBag { }

    public interface IEnumGeometry
    {
        IGeometry Next();
        void Reset();
    }

    public interface ITopologicalOperator3
    {
        void Simplify();
    }

    public interface IArea
    {
        double Area { get; }
        IPoint LabelPoint { get; }
    }

    public interface IHitTest
    {
        bool HitTest(IPoint queryPoint, double searchRadius, esriGeometryHitPartType geometryPart, IPoint hitPoint,
            ref double hitDistance, ref int hitPartIndex, ref int hitSegmentIndex, ref bool bRightSide);
    }

    public interface ITransform2D
    {
        void Rotate(IPoint origin, double rotationAngle);
    }

    public interface IEnvelope
    {
        double XMin { get; }
        double YMin { get; }
        double XMax { get; }
        double YMax { get; }
    }

    /// <summary>Shared part of every geometry: its spatial reference.</summary>
    public abstract class GeometryBase : IGeometry
    {
        public ISpatialReference SpatialReference { get; set; }
        public abstract bool IsEmpty { get; }
        // The stand-in does no datum or projection arithmetic: it only takes the new reference.
        public void Project(ISpatialReference newReferenceSystem) { SpatialReference = newReferenceSystem; }
        public abstract GeometryBase Copy();
        public abstract IEnumerable<PointClass> Vertices { get; }
    }

    public class PointClass : GeometryBase, IPoint
    {
        private double m_X = double.NaN;
        private double m_Y = double.NaN;
        public PointClass() { }
        public PointClass(double x, double y) { m_X = x; m_Y = y; }
        public double X { get { return m_X; } set { m_X = value; } }
        public double Y { get { return m_Y; } set { m_Y = value; } }
        public void PutCoords(double x, double y) { m_X = x; m_Y = y; }
        public override bool IsEmpty { get { return double.IsNaN(m_X) || double.IsNaN(m_Y); } }
        public override GeometryBase Copy() { return new PointClass(m_X, m_Y) { SpatialReference = SpatialReference }; }
        public override IEnumerable<PointClass> Vertices { get { yield return this; } }
    }

    /// <summary>A run of vertices: the body of a polyline or a ring.</summary>
    public abstract class PathBase : GeometryBase, IPointCollection
    {
        public readonly List<PointClass> Points = new List<PointClass>();
        public int PointCount { get { return Points.Count; } }
        /// <summary>
        /// The before and after arguments are ignored and every vertex is appended at the end,
        /// whereas in ArcObjects a before or after index inserts the point at that position.
        /// </summary>
        public void AddPoint(IPoint inPoint, ref object before, ref object after)
        {
            // Vertices are copied in, as the engine does; the caller may reuse its point object.
            Points.Add(new PointClass(inPoint.X, inPoint.Y));
        }
        public IPoint get_Point(int i) { return new PointClass(Points[i].X, Points[i].Y) { SpatialReference = SpatialReference }; }
        public override bool IsEmpty { get { return Points.Count == 0; } }
        public override IEnumerable<PointClass> Vertices { get { return Points; } }
        protected T CopyPoints<T>(T copy) where T : PathBase
        {
            foreach (PointClass p in Points) copy.Points.Add(new PointClass(p.X, p.Y));
            copy.SpatialReference = SpatialReference;
            return copy;
        }
    }

    public class PolylineClass : PathBase, IPolyline
    {
        public IPoint FromPoint { get { return get_Point(0); } }
        public IPoint ToPoint { get { return get_Point(Points.Count - 1); } }
        public override GeometryBase Copy() { return CopyPoints(new PolylineClass()); }
    }

    public class RingClass : PathBase, IRing
    {
        /// <summary>Twice the signed area, positive when the vertices run counter-clockwise.</summary>
        public double SignedArea2
        {
            get
            {
                double sum = 0;
                for (int i = 0; i < Points.Count; i++)
                {
                    PointClass a = Points[i], b = Points[(i + 1) % Points.Count];
                    sum += a.X * b.Y - b.X * a.Y;
                }
                return sum;
            }
        }
        // Exterior rings run clockwise.
        public bool IsExterior { get { return SignedArea2 < 0; } }
        public void Close()
        {
            if (Points.Count == 0) return;
            PointClass first = Points[0], last = Points[Points.Count - 1];
            if (first.X != last.X || first.Y != last.Y) Points.Add(new PointClass(first.X, first.Y));
        }
        public void ReverseOrientation() { Points.Reverse(); }
        public override GeometryBase Copy() { return CopyPoints(new RingClass()); }

        /// <summary>Even-odd test of a point against this ring.</summary>
        public bool Contains(double x, double y)
        {
            bool inside = false;
            for (int i = 0, j = Points.Count - 1; i < Points.Count; j = i++)
            {
                PointClass a = Points[i], b = Points[j];
                if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
            }
            return inside;
        }

        /// <summary>True when a point inside the other ring lies inside this one.</summary>
        public bool ContainsRing(RingClass other)
        {
            if (other == this || other.Points.Count < 3) return false;
            IPoint p = PolygonClass.InteriorPoint(new RingClass[] { other }, other);
            return Contains(p.X, p.Y);
        }
    }

    public class GeometryBagClass : IGeometryBag, IEnumGeometry
    {
        public readonly List<IGeometry> Geometries = new List<IGeometry>();
        private int m_Next;
        public IGeometry Next() { return m_Next < Geometries.Count ? Geometries[m_Next++] : null; }
        public void Reset() { m_Next = 0; }
    }

    public class PolygonClass : GeometryBase, IPolygon4, IPointCollection, IGeometryCollection, IArea, ITopologicalOperator3, IHitTest
    {
        public readonly List<RingClass> Rings = new List<RingClass>();

        /// <summary>
        /// The before and after arguments are ignored and the ring always goes last; the cast also
        /// accepts only this stub's own rings, while ArcObjects takes any ring it is handed.
        /// </summary>
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after)
        {
            // The ring itself is kept, as the engine keeps the part it is handed.
            Rings.Add((RingClass)inGeometry);
        }

        public int PointCount { get { int n = 0; foreach (RingClass r in Rings) n += r.PointCount; return n; } }
        /// <summary>
        /// The before and after arguments are ignored and the point always goes onto the last ring,
        /// which is created if there is none.
        /// </summary>
        public void AddPoint(IPoint inPoint, ref object before, ref object after)
        {
            if (Rings.Count == 0) Rings.Add(new RingClass());
            Rings[Rings.Count - 1].AddPoint(inPoint, ref before, ref after);
        }
        public IPoint get_Point(int i)
        {
            foreach (RingClass r in Rings)
            {
                if (i < r.PointCount) return r.get_Point(i);
                i -= r.PointCount;
            }
            throw new ArgumentOutOfRangeException("i");
        }

        public override bool IsEmpty { get { return PointCount == 0; } }
        public override IEnumerable<PointClass> Vertices { get { foreach (RingClass r in Rings) foreach (PointClass p in r.Points) yield return p; } }
        public override GeometryBase Copy()
        {
            PolygonClass copy = new PolygonClass() { SpatialReference = SpatialReference };
            foreach (RingClass r in Rings) copy.Rings.Add((RingClass)r.Copy());
            return copy;
        }

        public IGeometryBag ExteriorRingBag
        {
            get
            {
                GeometryBagClass bag = new GeometryBagClass();
                foreach (RingClass r in Rings) if (r.IsExterior) bag.Geometries.Add(r);
                return bag;
            }
        }

        public IGeometryBag get_InteriorRingBag(IRing exteriorRing)
        {
            RingClass outer = (RingClass)exteriorRing;
            GeometryBagClass bag = new GeometryBagClass();
            foreach (RingClass r in Rings)
            {
                // A hole belongs to the smallest exterior ring that holds it.
                if (r.IsExterior || !outer.ContainsRing(r)) continue;
                RingClass owner = null;
                foreach (RingClass e in Rings)
                {
                    if (e.IsExterior && e.ContainsRing(r) && (owner == null || Math.Abs(e.SignedArea2) < Math.Abs(owner.SignedArea2))) owner = e;
                }
                if (owner == outer) bag.Geometries.Add(r);
            }
            return bag;
        }

        /// <summary>Orients the rings: a ring inside an even number of others is exterior (clockwise), else a hole.</summary>
        public void SimplifyEx(bool allowMultipartNonSimple, bool allowOverlappingRings, bool orientRings)
        {
            // All three flags are ignored and rings are always reoriented; unlike ArcObjects,
            // which nodes crossing segments and drops duplicate vertices while simplifying, this
            // stub only drops rings under three vertices, closes the rest and sets their
            // orientation.
            Rings.RemoveAll(r => r.PointCount < 3);
            foreach (RingClass r in Rings) r.Close();
            bool[] hole = new bool[Rings.Count];
            for (int i = 0; i < Rings.Count; i++)
            {
                int depth = 0;
                foreach (RingClass other in Rings) if (other.ContainsRing(Rings[i])) depth++;
                hole[i] = depth % 2 == 1;
            }
            for (int i = 0; i < Rings.Count; i++)
            {
                if (Rings[i].IsExterior == hole[i]) Rings[i].ReverseOrientation();
            }
        }
        public void Simplify() { SimplifyEx(false, false, true); }

        /// <summary>Exterior (clockwise) rings count positive, holes negative.</summary>
        public double Area { get { double sum = 0; foreach (RingClass r in Rings) sum -= r.SignedArea2 / 2; return sum; } }

        /// <summary>A point inside the polygon, away from its holes.</summary>
        public IPoint LabelPoint
        {
            get
            {
                RingClass main = null;
                foreach (RingClass r in Rings) if (main == null || Math.Abs(r.SignedArea2) > Math.Abs(main.SignedArea2)) main = r;
                if (main == null || main.PointCount == 0) return new PointClass();
                IPoint p = InteriorPoint(Rings, main);
                p.SpatialReference = SpatialReference;
                return p;
            }
        }

        /// <summary>The middle of the widest span that a horizontal line through the main ring cuts from the rings.</summary>
        public static IPoint InteriorPoint(IEnumerable<RingClass> rings, RingClass main)
        {
            double yMin = double.MaxValue, yMax = double.MinValue;
            foreach (PointClass p in main.Points) { yMin = Math.Min(yMin, p.Y); yMax = Math.Max(yMax, p.Y); }
            double bestX = main.Points[0].X, bestY = main.Points[0].Y, bestWidth = 0;
            foreach (double f in new double[] { 0.5, 0.3, 0.7, 0.1, 0.9 })
            {
                double y = yMin + (yMax - yMin) * f;
                List<double> xs = new List<double>();
                foreach (RingClass r in rings)
                {
                    for (int i = 0, j = r.Points.Count - 1; i < r.Points.Count; j = i++)
                    {
                        PointClass a = r.Points[i], b = r.Points[j];
                        if ((a.Y > y) != (b.Y > y)) xs.Add((b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X);
                    }
                }
                xs.Sort();
                for (int k = 0; k + 1 < xs.Count; k += 2)
                {
                    if (xs[k + 1] - xs[k] > bestWidth) { bestWidth = xs[k + 1] - xs[k]; bestX = (xs[k] + xs[k + 1]) / 2; bestY = y; }
                }
                if (bestWidth > 0) break;
            }
            return new PointClass(bestX, bestY);
        }

        /// <summary>Finds the nearest boundary segment within the radius; parts are counted in ring order.</summary>
        public bool HitTest(IPoint queryPoint, double searchRadius, esriGeometryHitPartType geometryPart, IPoint hitPoint,
            ref double hitDistance, ref int hitPartIndex, ref int hitSegmentIndex, ref bool bRightSide)
        {
            // The geometryPart argument is ignored, and each ring is tested only along its
            // boundary segments.
            bool hit = false;
            double best = searchRadius;
            for (int part = 0; part < Rings.Count; part++)
            {
                List<PointClass> pts = Rings[part].Points;
                for (int s = 0; s + 1 < pts.Count; s++)
                {
                    PointClass a = pts[s], b = pts[s + 1];
                    double dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
                    double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((queryPoint.X - a.X) * dx + (queryPoint.Y - a.Y) * dy) / len2));
                    double px = a.X + t * dx, py = a.Y + t * dy;
                    double d = Math.Sqrt((queryPoint.X - px) * (queryPoint.X - px) + (queryPoint.Y - py) * (queryPoint.Y - py));
                    if (d <= best)
                    {
                        best = d; hit = true;
                        hitDistance = d; hitPartIndex = part; hitSegmentIndex = s;
                        bRightSide = dx * (queryPoint.Y - a.Y) - dy * (queryPoint.X - a.X) < 0;
                        if (hitPoint != null) hitPoint.PutCoords(px, py);
                    }
                }
            }
            return hit;
        }
    }
}
