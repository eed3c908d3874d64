/*
 * Checks ClsVCTWriter by a round trip. ImportedSample imports sample.vct into a new geodatabase
 * and maps its four classes by feature code. The writer exports them, and VCTReader reads the
 * result both as parsed records and through Exe into a second geodatabase. The first test checks
 * layout, annotation style, attributes, areas and the spatial reference. The second checks that
 * with ResetBSM off, a feature whose BSM field is 0 is left out. Find looks up a feature by one
 * field value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Exporting feature classes to a VCT with ClsVCTWriter (job 10).</summary>
    public class WriterTests
    {
        /// <summary>The classes VCTReader.Exe imported from sample.vct, by their YSDM codes.</summary>
        internal static Dictionary<string, IFeatureClass> ImportedSample(out IFeatureWorkspace ws)
        {
            // The workspace goes back through out, so tests can add features or look them up by
            // BSM.
            ws = TestData.NewWorkspace();
            Assert.True(new VCTReader(TestData.Sample("sample.vct")) { Workspace = ws }.Exe());
            Dictionary<string, IFeatureClass> classes = new Dictionary<string, IFeatureClass>();
            classes.Add("1000110000", ws.OpenFeatureClass("CLKZD"));
            classes.Add("2001040000", ws.OpenFeatureClass("DLJX"));
            classes.Add("2001010100", ws.OpenFeatureClass("DLTB"));
            classes.Add("2001010200", ws.OpenFeatureClass("DLTBZJ"));
            return classes;
        }

        private static IFeature Find(IFeatureWorkspace ws, string className, string field, object value)
        {
            // value.Equals compares with the boxed field value, so the caller must pass the
            // field's own type, such as a string for KZDMC. Single throws unless exactly one
            // feature matches.
            return Imported.Features(ws, className).Single(f => value.Equals(Imported.Value(f, field)));
        }

        [Fact]
        public void ExecuteWriteGivesAFileThatVCTReaderReadsBack()
        {
            IFeatureWorkspace ws;
            string folder = TestData.NewFolder();
            string path = Path.Combine(folder, "out.vct");
            ClsVCTWriter writer = new ClsVCTWriter(ImportedSample(out ws), path) { TemporaryDirectory = folder };
            Assert.True(writer.ExecuteWrite());
            // After writing, the folder holds exactly these four files, compared in ordinal order.
            Assert.Equal(new[] { "Attribute.txt", "Polygon.txt", "ZJ.txt", "out.vct" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray());

            VCTReader layout = new VCTReader(path);
            Assert.True(layout.ReadData());
            Assert.Equal(39512500.0, layout.PointLayers["1000110000"].Values.Max(p => p.X));
            Assert.Equal(2, layout.LineLayers["2001040000"].Count);
            // Each exterior ring and hole of DLTB is a line of its own, which the polygons refer to.
            Dictionary<int, MyLine> rings = layout.LineLayers["2001010100"];
            Assert.Equal(3, rings.Count);
            List<MyPolygon> polygons = layout.PolygonLayers["2001010100"].Values.ToList();
            // The first polygon reads outer ring, 0, hole, as in the sample.
            Assert.Equal(0, polygons[0].BsmList[1]);
            Assert.Equal(3, polygons[0].BsmList.Count);
            // Every nonzero reference names a ring written into the DLTB line layer.
            Assert.True(polygons.SelectMany(p => p.BsmList).Where(b => b != 0).All(rings.ContainsKey));
            MyAnno anno = layout.AnnoLayers["2001010200"].Values.Single(a => a.AnnoContent == "旱地");
            Assert.Equal("宋体", anno.FontName);
            // The written colour is 0,0,0, although the sample's annotation has 255,0,0. Font,
            // style, size, position and angle come through as in the sample.
            Assert.Equal("0,0,0", anno.ColorRGB);
            Assert.Equal("700,1,T", anno.BXX);
            Assert.Equal(10.0, anno.FontSize);
            Assert.Equal(4410500.0, anno.Location.Y);
            Assert.Equal(30.0, anno.Location.Rotation);

            IFeatureWorkspace back = TestData.NewWorkspace();
            Assert.True(new VCTReader(path) { Workspace = back }.Exe());
            foreach (string name in new[] { "CLKZD", "DLJX", "DLTB", "DLTBZJ" })
            {
                Assert.Equal(2, Imported.Features(back, name).Count);
            }
            IFeature point = Find(back, "CLKZD", "KZDMC", "控制点二");
            Assert.Equal(39512500.0, ((IPoint)point.Shape).X);
            // Attribute values, including the Z80 double, survive the trip.
            Assert.Equal(51.8, Imported.Value(point, "Z80"));
            Assert.Equal(840000.0, ((IArea)Find(back, "DLTB", "DLMC", "水田").Shape).Area, 6);
            Assert.Equal(160000.0, ((IArea)Find(back, "DLTB", "DLMC", "旱地").Shape).Area, 6);
            // A date attribute reads back as the same day.
            Assert.Equal(new DateTime(2010, 3, 15), Imported.Value(Find(back, "DLTB", "DLMC", "旱地"), "BGRQ"));
            IFeature text = Find(back, "DLTBZJ", "ZJNR", "旱地");
            Assert.Equal("旱地", ((ITextElement)((IAnnotationFeature)text).Annotation).Text);
            // The spatial reference is carried into the re-import.
            Assert.Equal("esriSRProjCS_Xian1980_3_Degree_GK_Zone_39", ((IGeoDataset)back.OpenFeatureClass("DLTB")).SpatialReference.Name);
        }

        [Fact]
        public void WithoutResetBSMTheFieldGivesTheBSMAndNonPositiveOnesAreLeftOut()
        {
            IFeatureWorkspace ws;
            Dictionary<string, IFeatureClass> classes = ImportedSample(out ws);
            IFeatureClass dltb = classes["2001010100"];
            IFeatureBuffer extra = dltb.CreateFeatureBuffer();
            extra.Shape = Imported.ByBsm(ws, "DLTB", 302).ShapeCopy;
            // A copy of polygon 302's shape with BSM 0.
            extra.set_Value(dltb.FindField("BSM"), 0);
            dltb.Insert(true).InsertFeature(extra);

            string folder = TestData.NewFolder();
            string path = Path.Combine(folder, "out.vct");
            // With ResetBSM false, the writer takes BSMs from the field.
            Assert.True(new ClsVCTWriter(classes, path) { ResetBSM = false, TemporaryDirectory = folder }.ExecuteWrite());
            IFeatureWorkspace back = TestData.NewWorkspace();
            Assert.True(new VCTReader(path) { Workspace = back }.Exe());
            // The re-import must still match the sample, so the BSM 0 copy was not written.
            Imported.AssertSample(back);
        }
    }
}
