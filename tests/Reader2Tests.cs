/*
 * Tests VCTReader2 on sample2.vct, with AssertSample2 checking the result class by class. The same
 * checks follow three routes: Exe alone, Read2Mdb through the IRead2Mdb interface, and Exe after
 * ReadLayers. The last route shows that an earlier layer read does not block the import. Two more
 * tests place the classes in a feature dataset with an export reference, and check the table
 * positions that ReadPositionInfo finds in a copy padded with blank lines.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Importing with the positioned engine, VCTReader2 (job 5).</summary>
    public class Reader2Tests
    {
        private static void AssertSample2(IFeatureWorkspace ws)
        {
            // Every class of the sample must hold exactly two features.
            foreach (string name in new[] { "CLKZD", "DLJX", "DLTB", "DLTBZJ" })
            {
                Assert.Equal(2, Imported.Features(ws, name).Count);
            }
            Assert.Equal("I002", Imported.Value(Imported.ByBsm(ws, "CLKZD", 2), "KZDDH"));
            Assert.Equal(3400250.0, ((IPoint)Imported.ByBsm(ws, "CLKZD", 2).Shape).Y);
            Assert.Equal(5, ((IPointCollection)Imported.ByBsm(ws, "DLJX", 12).Shape).PointCount);
            IFeature withHole = Imported.ByBsm(ws, "DLTB", 21);
            Assert.Equal("水田", Imported.Value(withHole, "DLMC"));
            Assert.Equal(80000.0, ((IArea)withHole.Shape).Area, 6);
            Assert.Equal(10000.0, ((IArea)Imported.ByBsm(ws, "DLTB", 22).Shape).Area, 6);
            // The annotation's text is checked both as the ZJNR attribute and on the annotation
            // element itself.
            IFeature anno = Imported.ByBsm(ws, "DLTBZJ", 32);
            Assert.Equal("旱地", Imported.Value(anno, "ZJNR"));
            Assert.Equal("旱地", ((ITextElement)((IAnnotationFeature)anno).Annotation).Text);
        }

        [Fact]
        public void ExeImportsTheSample()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            VCTReader2 reader = new VCTReader2(TestData.Sample("sample2.vct")) { Workspace = ws };
            Assert.True(reader.Exe());
            AssertSample2(ws);
            Assert.Equal("esriSRProjCS_Xian1980_3_Degree_GK_Zone_39", ((IGeoDataset)ws.OpenFeatureClass("DLJX")).SpatialReference.Name);
        }

        [Fact]
        public void Read2MdbImportsTheSample()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            // The reader is held as IRead2Mdb, so the interface's Read2Mdb is the method called.
            IRead2Mdb reader = new VCTReader2(TestData.Sample("sample2.vct")) { Workspace = ws };
            reader.Read2Mdb();
            AssertSample2(ws);
        }

        [Fact]
        public void ExeAfterReadLayersImportsTheSample()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            VCTReader2 reader = new VCTReader2(TestData.Sample("sample2.vct")) { Workspace = ws };
            // ReadLayers finds four layers and leaves the reader able to run Exe afterwards.
            Assert.Equal(4, reader.ReadLayers().Count);
            Assert.True(reader.Exe());
            AssertSample2(ws);
        }

        [Fact]
        public void ClassesInADatasetTakeTheExportReference()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            ISpatialReference export = new SpatialReferenceEnvironmentClass().CreateProjectedCoordinateSystem((int)esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_117E);
            VCTReader2 reader = new VCTReader2(TestData.Sample("sample2.vct")) { Workspace = ws, FeatureDataset = "BASE", ExportSpatialRef = export };
            Assert.True(reader.Exe());
            IFeatureClass dltb = ws.OpenFeatureClass("DLTB");
            Assert.Equal("BASE", dltb.FeatureDataset.Name);
            // Both the class and the shape must carry the very instance given as ExportSpatialRef.
            Assert.Same(export, ((IGeoDataset)dltb).SpatialReference);
            Assert.Same(export, Imported.ByBsm(ws, "DLTB", 21).Shape.SpatialReference);
        }

        [Fact]
        public void PositionScanCountsBlankLines()
        {
            // Blank lines after the PointBegin marker and before the first attribute table.
            string path = TestData.Variant("sample2.vct", t => t
                .Replace("PointBegin\r\n", "PointBegin\r\n\r\n\r\n")
                .Replace("AttributeBegin\r\n", "AttributeBegin\r\n\r\n"));
            // The lines array counts from 0, while StartLine and EndLine count from 1. So
            // lines[StartLine - 1] is the first record, the line before it is the table name, and
            // lines[EndLine - 1] is the TableEnd marker.
            string[] lines = System.IO.File.ReadAllLines(path);
            VCTReader2 reader = new VCTReader2(path) { Workspace = TestData.NewWorkspace() };
            // The positions checked below hold only if the inserted blank lines are counted.
            reader.ReadPositionInfo();
            TableRange clkzd = reader.TableRanges["CLKZD"];
            Assert.Equal("CLKZD", lines[clkzd.StartLine - 2]);
            Assert.StartsWith("1,1000110000", lines[clkzd.StartLine - 1]);
            Assert.Equal("TableEnd", lines[clkzd.EndLine - 1]);
            Assert.Equal("TableEnd", lines[reader.TableRanges["ZJ"].EndLine - 1]);

            // The padded file must still import exactly as the unpadded one does.
            Assert.True(reader.Exe());
            AssertSample2(reader.Workspace);
        }
    }
}
