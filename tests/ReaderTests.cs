/*
 * Checks how VCTReader and VCTReader2 parse the sample files. ReadLayers returns the layer list
 * with its fields. ReadData fills dictionaries keyed first by feature code and then by BSM. Broken
 * copies made by TestData.Variant check three things: a missing section stops the read with a
 * progress message naming it, records with unlisted codes are skipped, and a layer of unknown name
 * is named from its code. AssertSampleLayers holds the checks that both engines must pass.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Previewing a VCT's layers (job 2) and reading it into memory (job 3).</summary>
    public class ReaderTests
    {
        /// <summary>
        /// Checks layer order, types and attribute names. The annotation layer's attributes are
        /// named ZJ, unlike its layer name DLTBZJ.
        /// </summary>
        private static void AssertSampleLayers(List<MyLayer> layers)
        {
            Assert.Equal(new[] { "CLKZD", "DLJX", "DLTB", "DLTBZJ" }, layers.Select(l => l.LayerName));
            Assert.Equal(new[] { EnumLayerType.enumLayerTypePoint, EnumLayerType.enumLayerTypeLine, EnumLayerType.enumLayerTypePolygon, EnumLayerType.enumLayerTypeAnnotation },
                layers.Select(l => l.LayerType).ToArray());
            Assert.Equal(new[] { "CLKZD", "DLJX", "DLTB", "ZJ" }, layers.Select(l => l.AttriName));
            // Index 2 is DLTB in the order just checked.
            MyLayer dltb = layers[2];
            Assert.Equal("2001010100", dltb.YSDM);
            Assert.Equal("BSM", dltb.Fields[0].FieldName);
            Assert.Equal(esriFieldType.esriFieldTypeInteger, dltb.Fields[0].FieldType);
            MyField dlmc = dltb.Fields.First(f => f.FieldName == "DLMC");
            Assert.Equal(esriFieldType.esriFieldTypeString, dlmc.FieldType);
            Assert.Equal(60, dlmc.FieldLength);
        }

        [Fact]
        public void ReadLayersListsTheSampleLayers()
        {
            List<MyLayer> layers = new VCTReader(TestData.Sample("sample.vct")).ReadLayers();
            AssertSampleLayers(layers);
            Assert.Equal("地类图斑", layers[2].LayerAliasName);
            // Field counts are checked only for VCTReader, since the second engine reads
            // sample2.vct.
            Assert.Equal(25, layers[2].Fields.Count);
            Assert.Equal(14, layers[3].Fields.Count);
        }

        [Fact]
        public void ReadLayersOfTheSecondEngineListsTheSampleLayers()
        {
            AssertSampleLayers(new VCTReader2(TestData.Sample("sample2.vct")).ReadLayers());
        }

        [Fact]
        public void TableStructureTypesAndLengthsFollowTheColumns()
        {
            List<MyField> fields = new VCTReader(TestData.Sample("sample.vct")).ReadLayers()[0].Fields.ToList();
            // DZJ comes back as a string of length 255.
            MyField dzj = fields.First(f => f.FieldName == "DZJ");
            Assert.Equal(esriFieldType.esriFieldTypeString, dzj.FieldType);
            Assert.Equal(255, dzj.FieldLength);
            // With four columns the fourth is the precision and the length stays unset.
            MyField x80 = fields.First(f => f.FieldName == "X80");
            Assert.Equal(esriFieldType.esriFieldTypeDouble, x80.FieldType);
            Assert.Equal(-1, x80.FieldLength);
            Assert.Equal(3, x80.FieldPrecision);
        }

        [Fact]
        public void ReadLayersWithoutAHeadGivesNoLayers()
        {
            string path = TestData.Variant("sample.vct", t => t.Replace("HeadBegin", "Head"));
            List<string> messages = new List<string>();
            VCTReader reader = new VCTReader(path);
            reader.OnShowProgress += (s, e) => messages.Add(e.Message);
            // With the head marker renamed, ReadLayers returns an empty list instead of throwing,
            // and reports the missing part through OnShowProgress.
            Assert.Empty(reader.ReadLayers());
            Assert.Contains("HeadBegin部分丢失", messages);
        }

        [Fact]
        public void ReadDataFillsPointsLinesPolygonsAndAnnotations()
        {
            VCTReader reader = new VCTReader(TestData.Sample("sample.vct"));
            Assert.True(reader.ReadData());

            // PointLayers is keyed by feature code, then by BSM.
            MyPoint point = reader.PointLayers["1000110000"][102];
            Assert.Equal(39512500.0, point.X);
            Assert.Equal(4412500.0, point.Y);
            Assert.Equal(2, reader.PointLayers["1000110000"].Count);

            MyLine line = reader.LineLayers["2001040000"][202];
            Assert.Equal(5, line.PointList.Count);
            Assert.Equal(39510700.0, line.PointList[1].X);
            Assert.Equal(4410300.0, line.PointList[1].Y);

            MyPolygon withHole = reader.PolygonLayers["2001010100"][301];
            // A polygon lists the BSMs of its boundary lines. The 0 separates the outer ring (201)
            // from the hole (202).
            Assert.Equal(new[] { 201, 0, 202 }, withHole.BsmList);
            Assert.Equal(39510150.0, withHole.LabelPoint.X);
            Assert.Equal(new[] { -202 }, reader.PolygonLayers["2001010100"][302].BsmList);

            MyAnno anno = reader.AnnoLayers["2001010200"][402];
            Assert.Equal("宋体", anno.FontName);
            Assert.Equal("255,0,0", anno.ColorRGB);
            Assert.Equal("700,1,T", anno.BXX);
            Assert.Equal(10.0, anno.FontSize);
            Assert.Equal("旱地", anno.AnnoContent);
            Assert.Equal(39510500.0, anno.Location.X);
            Assert.Equal(4410500.0, anno.Location.Y);
            Assert.Equal(30.0, anno.Location.Rotation);
            // DicDH ends up with the single key "39", holding the value 16.
            Assert.Equal(new[] { "39" }, reader.DicDH.Keys);
            Assert.Equal(16L, reader.DicDH["39"]);
        }

        [Fact]
        public void ReadDataStopsAtAMissingSectionAndWhenCanceled()
        {
            List<string> messages = new List<string>();
            VCTReader reader = new VCTReader(TestData.Variant("sample.vct", t => t.Replace("LineBegin", "Lines")));
            reader.OnShowProgress += (s, e) => messages.Add(e.Message);
            // ReadData returns false instead of throwing when LineBegin is missing.
            Assert.False(reader.ReadData());
            Assert.Contains("LineBegin部分丢失", messages);

            VCTReader canceled = new VCTReader(TestData.Sample("sample.vct"));
            // Setting Canceled before the read is enough to make ReadData return false.
            canceled.Canceled = true;
            Assert.False(canceled.ReadData());
        }

        [Fact]
        public void RecordsOfUnlistedCodesAreSkippedInStep()
        {
            // The first point and annotation carry a code missing from the feature code table.
            string path = TestData.Variant("sample.vct", t => t
                .Replace("101\r\n1000110000", "101\r\n1000119999")
                .Replace("401\r\n2001010200", "401\r\n2001019999"));
            VCTReader reader = new VCTReader(path);
            // Unlisted codes don't fail the read. Those records are dropped and the rest of each
            // layer is kept.
            Assert.True(reader.ReadData());
            Assert.Equal(new[] { 102 }, reader.PointLayers["1000110000"].Keys);
            Assert.Equal(new[] { 402 }, reader.AnnoLayers["2001010200"].Keys);
            // Polygons are untouched by the changed point and annotation codes.
            Assert.Equal(2, reader.PolygonLayers["2001010100"].Count);
        }
    
        [Fact]
        public void ALayerOfUnknownNameIsNamedByItsFeatureCode()
        {
            string path = TestData.Variant("sample.vct", t => t.Replace("2001010200,地类图斑注记,Annotation,0,0,0,ZJ", "2099020000,园区注记,Annotation,0,0,0,YQZJ"));
            MyLayer layer = new VCTReader(path).ReadLayers().Single(l => l.YSDM == "2099020000");
            // The row's name YQZJ is not used. The layer is named KFYQZJ and still counts as a
            // standard layer.
            Assert.Equal("KFYQZJ", layer.LayerName);
            Assert.True(layer.IsStdLayer);
        }
    }
}
