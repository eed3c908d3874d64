/*
 * Reads imported features back out of a workspace: every feature of a class, one field value, or
 * the single feature with a given BSM. AssertSample then checks the four classes that sample.vct
 * yields, as imported by VCTReader and VCTReader3. The check goes down to attributes, shapes,
 * annotation text and symbol, and the zone-39 reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Reads back what a reader imported into a workspace.</summary>
    internal static class Imported
    {
        public static List<IFeature> Features(IFeatureWorkspace ws, string className)
        {
            // A null filter returns every row. A non-recycling cursor hands out a separate feature
            // object per row, which the list needs because it keeps them all.
            IFeatureCursor cursor = ws.OpenFeatureClass(className).Search(null, false);
            List<IFeature> list = new List<IFeature>();
            for (IFeature f = cursor.NextFeature(); f != null; f = cursor.NextFeature()) list.Add(f);
            return list;
        }

        public static object Value(IFeature feature, string field)
        {
            int index = feature.Fields.FindField(field);
            // FindField gives -1 for an unknown field; failing here names that field rather than
            // failing inside get_Value.
            Assert.True(index >= 0, "missing field " + field);
            return feature.get_Value(index);
        }

        public static IFeature ByBsm(IFeatureWorkspace ws, string className, int bsm)
        {
            // Single throws when no feature matches or several do, so each call also asserts that
            // the BSM is unique within the class. Convert.ToInt32 accepts whatever numeric type
            // the BSM field holds.
            return Features(ws, className).Single(f => Convert.ToInt32(Value(f, "BSM")) == bsm);
        }

        /// <summary>The four classes of sample.vct with their features, attributes and zone-39 reference.</summary>
        public static void AssertSample(IFeatureWorkspace ws)
        {
            foreach (string name in new[] { "CLKZD", "DLJX", "DLTB", "DLTBZJ" })
            {
                Assert.Equal(2, Features(ws, name).Count);
            }
            IFeature point = ByBsm(ws, "CLKZD", 102);
            Assert.Equal("控制点二", Value(point, "KZDMC"));
            Assert.Equal(51.8, Value(point, "Z80"));
            Assert.Equal(39512500.0, ((IPoint)point.Shape).X);

            IFeature line = ByBsm(ws, "DLJX", 201);
            Assert.Equal(5, ((IPointCollection)line.Shape).PointCount);

            IFeature withHole = ByBsm(ws, "DLTB", 301);
            Assert.Equal("水田", Value(withHole, "DLMC"));
            Assert.Equal(new DateTime(2010, 3, 15), Value(withHole, "BGRQ"));
            // Areas are compared after rounding to six decimal places.
            Assert.Equal(840000.0, ((IArea)withHole.Shape).Area, 6);
            Assert.Equal(160000.0, ((IArea)ByBsm(ws, "DLTB", 302).Shape).Area, 6);

            IFeature anno = ByBsm(ws, "DLTBZJ", 402);
            Assert.Equal("旱地", Value(anno, "ZJNR"));
            ITextElement text = (ITextElement)((IAnnotationFeature)anno).Annotation;
            Assert.Equal("旱地", text.Text);
            Assert.Equal("宋体", text.Symbol.Font.Name);
            Assert.Equal(10m, text.Symbol.Font.Size);
            Assert.Equal(30.0, text.Symbol.Angle);
            // The annotation's anchor is read from the element's geometry, not from the feature's
            // shape.
            Assert.Equal(4410500.0, ((IPoint)((IElement)text).Geometry).Y);
            Assert.Equal("水田", Value(ByBsm(ws, "DLTBZJ", 401), "ZJNR"));

            ISpatialReference sr = ((IGeoDataset)ws.OpenFeatureClass("DLTB")).SpatialReference;
            Assert.Equal("esriSRProjCS_Xian1980_3_Degree_GK_Zone_39", sr.Name);
        }
    }
}
