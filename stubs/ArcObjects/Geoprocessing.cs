// Stand-in for the ESRI ArcObjects geoprocessor (ESRI.ArcGIS.Geoprocessor) and the two tools that
// VCTBiz runs, PolygonToLine (ESRI.ArcGIS.DataManagementTools) and Identity
// (ESRI.ArcGIS.AnalysisTools). The noding and the left/right tests are handed on to
// NetTopologySuite; the output classes go into the stand-in workspace the output path names.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Operation.Linemerge;
using NetTopologySuite.Operation.Union;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.DataManagementTools
{
    public class PolygonToLine
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
    }
}

namespace ESRI.ArcGIS.AnalysisTools
{
    public class Identity
    {
        public object in_features { get; set; }
        public object identity_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object relationship { get; set; }
    }
}

namespace ESRI.ArcGIS.Geoprocessor
{
    using ESRI.ArcGIS.AnalysisTools;
    using ESRI.ArcGIS.DataManagementTools;

    public class Geoprocessor
    {
        private static readonly GeometryFactory s_Factory = new GeometryFactory();
        private readonly List<string> m_Messages = new List<string>();

        public int MessageCount { get { return m_Messages.Count; } }
        public string GetMessage(int index) { return m_Messages[index]; }

        /// <summary>
        /// trackCancel is never read and the call returns null, whereas the ArcObjects geoprocessor
        /// returns a result object; any tool besides the two handled here raises a COMException.
        /// </summary>
        public object Execute(object process, object trackCancel)
        {
            m_Messages.Clear();
            PolygonToLine toLine = process as PolygonToLine;
            Identity identity = process as Identity;
            if (toLine != null)
            {
                RunPolygonToLine(Resolve(toLine.in_features), (string)toLine.out_feature_class);
            }
            else if (identity != null)
            {
                // join_attributes and relationship are never read: the output always gets the line
                // OID and left and right polygon fields and no other attributes, while the
                // ArcObjects tool copies attributes and adds left and right fields only when asked
                // to keep the relationship.
                RunIdentity(Resolve(identity.in_features), Resolve(identity.identity_features), (string)identity.out_feature_class);
            }
            else
            {
                throw new COMException("Tool not supported by the stand-in: " + process);
            }
            m_Messages.Add("Succeeded: " + process.GetType().Name);
            return null;
        }

        /// <summary>A class, or a path string "workspace\[dataset\]class".</summary>
        private static FeatureClass Resolve(object input)
        {
            FeatureClass fc = input as FeatureClass;
            if (fc != null) return fc;
            string path = (string)input;
            string container = path.Substring(0, path.LastIndexOf('\\'));
            string name = path.Substring(container.Length + 1);
            try
            {
                return (FeatureClass)Workspace.Find(container).OpenFeatureClass(name);
            }
            catch (COMException)
            {
                // The class sits in a feature dataset below the workspace.
                return (FeatureClass)Workspace.Find(container.Substring(0, container.LastIndexOf('\\'))).OpenFeatureClass(name);
            }
        }

        /// <summary>Boundary lines, each shared edge once, with the polygons on either side.</summary>
        private void RunPolygonToLine(FeatureClass polygons, string output)
        {
            List<KeyValuePair<int, NtsGeometry>> areas = Areas(polygons);
            List<NtsGeometry> boundaries = new List<NtsGeometry>();
            foreach (KeyValuePair<int, NtsGeometry> area in areas) boundaries.Add(area.Value.Boundary);
            LineMerger merger = new LineMerger();
            merger.Add(UnaryUnionOp.Union(boundaries));
            FeatureClass result = CreateOutput(output, polygons, "LEFT_FID", "RIGHT_FID");
            foreach (LineString edge in merger.GetMergedLineStrings())
            {
                Store(result, edge, areas);
            }
        }

        /// <summary>The input lines split where they meet polygon boundaries, with their line and the polygons on either side.</summary>
        private void RunIdentity(FeatureClass lines, FeatureClass polygons, string output)
        {
            List<KeyValuePair<int, NtsGeometry>> areas = Areas(polygons);
            FeatureClass result = CreateOutput(output, polygons, "FID_" + lines.Name, "LEFT_" + polygons.Name, "RIGHT_" + polygons.Name);
            foreach (Feature row in lines.Rows)
            {
                PolylineClass polyline = row.Shape as PolylineClass;
                if (polyline == null || polyline.PointCount < 2) continue;
                LineString line = s_Factory.CreateLineString(Coordinates(polyline.Points));
                LengthIndexedLine indexed = new LengthIndexedLine(line);
                List<double> cuts = new List<double>();
                foreach (KeyValuePair<int, NtsGeometry> area in areas)
                {
                    NtsGeometry touch = line.Intersection(area.Value.Boundary);
                    for (int i = 0; i < touch.NumGeometries; i++)
                    {
                        NtsGeometry part = touch.GetGeometryN(i);
                        // A line that misses a boundary meets it in an empty geometry.
                        if (part.IsEmpty) continue;
                        LineString shared = part as LineString;
                        foreach (Coordinate c in shared == null ? part.Coordinates : new[] { shared.StartPoint.Coordinate, shared.EndPoint.Coordinate })
                        {
                            double at = indexed.Project(c);
                            if (at > 0 && at < line.Length && !cuts.Contains(at)) cuts.Add(at);
                        }
                    }
                }
                cuts.Sort();
                cuts.Add(line.Length);
                double from = 0;
                foreach (double to in cuts)
                {
                    Store(result, (LineString)indexed.ExtractLine(from, to), areas, row.OID);
                    from = to;
                }
            }
        }

        private static List<KeyValuePair<int, NtsGeometry>> Areas(FeatureClass polygons)
        {
            List<KeyValuePair<int, NtsGeometry>> areas = new List<KeyValuePair<int, NtsGeometry>>();
            foreach (Feature row in polygons.Rows)
            {
                PolygonClass polygon = row.Shape as PolygonClass;
                if (polygon == null || polygon.IsEmpty) continue;
                List<Polygon> parts = new List<Polygon>();
                foreach (IGeometry exterior in ((GeometryBagClass)polygon.ExteriorRingBag).Geometries)
                {
                    List<LinearRing> holes = new List<LinearRing>();
                    foreach (IGeometry hole in ((GeometryBagClass)polygon.get_InteriorRingBag((IRing)exterior)).Geometries)
                    {
                        holes.Add(s_Factory.CreateLinearRing(Coordinates(((RingClass)hole).Points)));
                    }
                    parts.Add(s_Factory.CreatePolygon(s_Factory.CreateLinearRing(Coordinates(((RingClass)exterior).Points)), holes.ToArray()));
                }
                areas.Add(new KeyValuePair<int, NtsGeometry>(row.OID, s_Factory.BuildGeometry(parts)));
            }
            return areas;
        }

        private static Coordinate[] Coordinates(List<PointClass> points)
        {
            Coordinate[] coordinates = new Coordinate[points.Count];
            for (int i = 0; i < points.Count; i++) coordinates[i] = new Coordinate(points[i].X, points[i].Y);
            return coordinates;
        }

        private static FeatureClass CreateOutput(string output, FeatureClass source, params string[] relationFields)
        {
            int cut = output.LastIndexOf('\\');
            FieldsClass fields = new FieldsClass();
            fields.AddField(new FieldClass() { Name = "OBJECTID", Type = esriFieldType.esriFieldTypeOID });
            fields.AddField(new FieldClass()
            {
                Name = "Shape",
                Type = esriFieldType.esriFieldTypeGeometry,
                GeometryDef = new GeometryDefClass() { GeometryType = esriGeometryType.esriGeometryPolyline, SpatialReference = source.SpatialReference }
            });
            foreach (string name in relationFields) fields.AddField(new FieldClass() { Name = name, Type = esriFieldType.esriFieldTypeInteger });
            return (FeatureClass)Workspace.Find(output.Substring(0, cut)).CreateFeatureClass(output.Substring(cut + 1), fields, null, null, esriFeatureType.esriFTSimple, "Shape", "");
        }

        /// <summary>Stores a line with its leading relation values (the source line's OID, for Identity), then the OIDs of the polygons just left and right of its middle (-1 for none).</summary>
        private static void Store(FeatureClass result, LineString line, List<KeyValuePair<int, NtsGeometry>> areas, params int[] leading)
        {
            if (line.Length == 0) return;
            LengthIndexedLine indexed = new LengthIndexedLine(line);
            double offset = Math.Min(line.Length / 1000, 0.001);
            Coordinate left = indexed.ExtractPoint(line.Length / 2, offset);
            Coordinate right = indexed.ExtractPoint(line.Length / 2, -offset);
            Feature feature = (Feature)result.CreateFeatureBuffer();
            PolylineClass shape = new PolylineClass() { SpatialReference = result.SpatialReference };
            foreach (Coordinate c in line.Coordinates) shape.Points.Add(new PointClass(c.X, c.Y));
            feature.Shape = shape;
            int field = 2;
            foreach (int value in leading) feature.set_Value(field++, value);
            feature.set_Value(field++, Side(left, areas));
            feature.set_Value(field, Side(right, areas));
            result.Store(feature);
        }

        private static int Side(Coordinate at, List<KeyValuePair<int, NtsGeometry>> areas)
        {
            Point point = s_Factory.CreatePoint(at);
            foreach (KeyValuePair<int, NtsGeometry> area in areas)
            {
                if (area.Value.Contains(point)) return area.Key;
            }
            return -1;
        }
    }
}
