/*
 * Tests VCTReader3, which imports through a temporary folder, on copies of sample.vct and
 * sample3.vct. Each run must produce what VCTReader produces and then remove the folder named by
 * TMPFilePath. One test drops the DLJX attribute table to check that this layer is left out while
 * the others still import.
 */
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Importing a large VCT through temp files, VCTReader3 (job 6).</summary>
    public class Reader3Tests
    {
        [Fact]
        public void ExeImportsTheSampleAndRemovesItsTempFolder()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            VCTReader3 reader = new VCTReader3(TestData.Copy("sample.vct")) { Workspace = ws };
            Assert.True(reader.Exe());
            Imported.AssertSample(ws);
            // The temporary folder must be gone once Exe returns.
            Assert.False(Directory.Exists(reader.TMPFilePath));
        }

        [Fact]
        public void ExeTakesTheHeaderReferenceWhenNoCoordinateCarriesAZone()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            Assert.True(new VCTReader3(TestData.Copy("sample3.vct")) { Workspace = ws }.Exe());
            IProjectedCoordinateSystem sr = (IProjectedCoordinateSystem)((IGeoDataset)ws.OpenFeatureClass("DLTB")).SpatialReference;
            Assert.Equal(117.0, sr.get_CentralMeridian(true));
            Assert.Equal(2, Imported.Features(ws, "DLTB").Count);
        }

        [Fact]
        public void ALayerWithoutAttributeTableIsLeftOut()
        {
            // Removes the whole DLJX table block: its name, two records and TableEnd.
            string path = TestData.Variant("sample.vct", t => t.Replace("DLJX\r\n201,2001040000,1\r\n202,2001040000,1\r\nTableEnd\r\n", ""));
            IFeatureWorkspace ws = TestData.NewWorkspace();
            Assert.True(new VCTReader3(path) { Workspace = ws }.Exe());
            Assert.ThrowsAny<System.Exception>(() => ws.OpenFeatureClass("DLJX"));
            // The DLTB polygons still reach their full area even though no DLJX class exists.
            Assert.Equal(840000.0, ((IArea)Imported.ByBsm(ws, "DLTB", 301).Shape).Area, 6);
            Assert.Equal(2, Imported.Features(ws, "DLTBZJ").Count);
            Assert.Equal(2, Imported.Features(ws, "CLKZD").Count);
        }
    }
}
