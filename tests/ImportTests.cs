/*
 * Exercises VCTReader.Exe on sample.vct, sample3.vct and edited copies, each import going into a
 * new workspace. A full import is checked with Imported.AssertSample. Other tests cover: the
 * per-zone coordinate counts in DicDH and their errors; the header's reference when no coordinate
 * has a zone; LayerMap with OnlyMapedLayer, FeatureDataset and ExportSpatialRef; the
 * skip-or-overwrite choice made through OnLayerExist for existing classes; and the report for a
 * polygon that points at a missing line.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Importing a VCT into a workspace with VCTReader.Exe (job 4).</summary>
    public class ImportTests
    {
        [Fact]
        public void ExeImportsEveryLayerOfTheSample()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            VCTReader reader = new VCTReader(TestData.Sample("sample.vct")) { Workspace = ws };
            List<string> messages = new List<string>();
            // Progress messages are collected and become the failure text of the next assertion.
            reader.OnShowProgress += (s, e) => messages.Add(e.Message);
            Assert.True(reader.Exe(), string.Join("\n", messages));
            // All 16 counted coordinates of sample.vct fall under zone 39, and a single zone
            // raises no error.
            Assert.Equal(16L, reader.DicDH["39"]);
            Assert.Empty(reader.Errors);
            Imported.AssertSample(ws);
        }
    
        [Fact]
        public void ExeTakesTheHeaderReferenceWhenNoCoordinateCarriesAZone()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            VCTReader reader = new VCTReader(TestData.Sample("sample3.vct")) { Workspace = ws };
            Assert.True(reader.Exe());
            // No coordinate carries a zone, so DicDH holds one empty key. The class then gets the
            // header's reference, a system on the 117E central meridian rather than a numbered
            // zone.
            Assert.Equal(new[] { "" }, reader.DicDH.Keys);
            IProjectedCoordinateSystem sr = (IProjectedCoordinateSystem)((IGeoDataset)ws.OpenFeatureClass("DLTB")).SpatialReference;
            Assert.Equal("esriSRProjCS_Xian1980_3_Degree_GK_CM_117E", sr.Name);
            Assert.Equal(2, Imported.Features(ws, "DLTB").Count);
        }

        [Fact]
        public void ExeFollowsTheLayerMapIntoTheFeatureDatasetAndExportReference()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            // OnlyMapedLayer limits the import to the two layers in LayerMap, which are written as
            // TB and TBZJ inside the BASE dataset.
            VCTReader reader = new VCTReader(TestData.Sample("sample.vct")) { Workspace = ws, FeatureDataset = "BASE", OnlyMapedLayer = true };
            reader.LayerMap.Add(new MyLayerMap("DLTB", "TB"));
            reader.LayerMap.Add(new MyLayerMap("DLTBZJ", "TBZJ"));
            reader.ExportSpatialRef = new SpatialReferenceEnvironmentClass().CreateProjectedCoordinateSystem((int)esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_117E);
            Assert.True(reader.Exe());
            IFeatureClass tb = ws.OpenFeatureClass("TB");
            Assert.Equal("BASE", tb.FeatureDataset.Name);
            // Assert.Same requires the very ExportSpatialRef instance, both on the class and on
            // each feature's shape, not an equal copy.
            Assert.Same(reader.ExportSpatialRef, ((IGeoDataset)tb).SpatialReference);
            Assert.Same(reader.ExportSpatialRef, Imported.ByBsm(ws, "TB", 302).Shape.SpatialReference);
            Assert.Equal(840000.0, ((IArea)Imported.ByBsm(ws, "TB", 301).Shape).Area, 6);
            Assert.Equal(2, Imported.Features(ws, "TBZJ").Count);
            foreach (string skipped in new[] { "DLTB", "DLJX", "CLKZD" })
            {
                Assert.ThrowsAny<System.Exception>(() => ws.OpenFeatureClass(skipped));
            }
        }

        [Fact]
        public void ExistingLayersAreSkippedUnlessOverwritten()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            Assert.True(new VCTReader(TestData.Sample("sample.vct")) { Workspace = ws }.Exe());
            IFeatureClass first = ws.OpenFeatureClass("DLTB");

            List<string> skipped = new List<string>();
            VCTReader again = new VCTReader(TestData.Sample("sample.vct")) { Workspace = ws };
            again.OnLayerSkiped += name => skipped.Add(name);
            Assert.True(again.Exe());
            Assert.Equal(new[] { "CLKZD", "DLJX", "DLTB", "DLTBZJ" }, skipped.OrderBy(n => n).ToArray());
            // The reopened DLTB is the same object as before, so the skipped class was left
            // untouched.
            Assert.Same(first, ws.OpenFeatureClass("DLTB"));

            List<string> overwritten = new List<string>();
            VCTReader overwrite = new VCTReader(TestData.Sample("sample.vct")) { Workspace = ws };
            // Setting e.overwrite in OnLayerExist makes the reader replace each class. Afterwards
            // DLTB is a new object and still holds 2 features, not 4.
            overwrite.OnLayerExist += (name, e) => e.overwrite = true;
            overwrite.OnLayerOverwrited += name => overwritten.Add(name);
            Assert.True(overwrite.Exe());
            Assert.Equal(4, overwritten.Count);
            Assert.NotSame(first, ws.OpenFeatureClass("DLTB"));
            Assert.Equal(2, Imported.Features(ws, "DLTB").Count);
            Assert.Equal(2, Imported.Features(ws, "DLTBZJ").Count);
        }

        [Fact]
        public void MixedZonesAreReportedAsErrors()
        {
            // Moving one X from 39512500 to 40512500 shifts one count from zone 39 to zone 40, so
            // 16 becomes 15 and 1.
            string path = TestData.Variant("sample.vct", t => t.Replace("39512500.000000,4412500.000000", "40512500.000000,4412500.000000"));
            VCTReader reader = new VCTReader(path) { Workspace = TestData.NewWorkspace() };
            // Exe still succeeds. The mixed zones come back as a single ErrorObj that names both
            // zones, joined by a full-width comma.
            Assert.True(reader.Exe());
            Assert.Equal(15L, reader.DicDH["39"]);
            Assert.Equal(1L, reader.DicDH["40"]);
            ErrorObj error = Assert.Single(reader.Errors);
            Assert.Contains("39，40", error.ErrDesc);
        }
    
        [Fact]
        public void APolygonWhoseLineIsMissingIsReported()
        {
            // The last line reference of polygon 302 becomes 203, a line the file does not
            // contain.
            string path = TestData.Variant("sample.vct", t => t.Replace("1\r\n-202\r\nPolygonEnd", "1\r\n203\r\nPolygonEnd"));
            IFeatureWorkspace ws = TestData.NewWorkspace();
            VCTReader reader = new VCTReader(path) { Workspace = ws };
            List<string> messages = new List<string>();
            reader.OnShowProgress += (s, e) => messages.Add(e.Message);
            Assert.True(reader.Exe());
            // The reader reports the count and BSM of the polygons that fail the TOPO1 check. It
            // still stores 302, with an empty shape, and leaves polygon 301 whole.
            Assert.Contains("地类图斑(DLTB)存在不符合TOPO1描述的要素1个,标识码有302", messages);
            Assert.True(Imported.ByBsm(ws, "DLTB", 302).Shape.IsEmpty);
            Assert.Equal(840000.0, ((IArea)Imported.ByBsm(ws, "DLTB", 301).Shape).Area, 6);
        }
    }
}
