/*
 * Tests VCTReader4, which imports only the layers named in InputLyers, on copies of sample.vct and
 * sample3.vct. One test also sets a domain and checks that it reaches the class's reference.
 * Another calls GetSpatialReference on its own, which takes a zone from the coordinates or else
 * reads the header, and must also remove its temporary folder.
 */
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Importing chosen layers within a domain, VCTReader4 (job 7).</summary>
    public class Reader4Tests
    {
        [Fact]
        public void ExeImportsOnlyTheListedLayersWithinTheDomain()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            VCTReader4 reader = new VCTReader4(TestData.Copy("sample.vct"));
            reader.Workspace = ws;
            reader.InputLyers = new List<string> { "CLKZD", "DLJX", "DLTB" };
            // The arguments are X minimum, X maximum, Y minimum and Y maximum, the same order in
            // which GetDomain returns them below.
            reader.SetDoMain(39500000, 39600000, 4400000, 4500000);
            Assert.True(reader.Exe());

            Assert.Equal(2, Imported.Features(ws, "CLKZD").Count);
            Assert.Equal(2, Imported.Features(ws, "DLJX").Count);
            Assert.Equal("控制点一", Imported.Value(Imported.ByBsm(ws, "CLKZD", 101), "KZDMC"));
            Assert.Equal(840000.0, ((IArea)Imported.ByBsm(ws, "DLTB", 301).Shape).Area, 6);
            // DLTBZJ is not in InputLyers, so no class is created for it.
            Assert.ThrowsAny<System.Exception>(() => ws.OpenFeatureClass("DLTBZJ"));
            Assert.False(Directory.Exists(reader.TMPFilePath));

            double xMin, xMax, yMin, yMax;
            ((IGeoDataset)ws.OpenFeatureClass("DLTB")).SpatialReference.GetDomain(out xMin, out xMax, out yMin, out yMax);
            Assert.Equal(new[] { 39500000.0, 39600000, 4400000, 4500000 }, new[] { xMin, xMax, yMin, yMax });
        }

        [Fact]
        public void GetSpatialReferenceReadsTheZoneOrTheHeader()
        {
            // sample.vct yields zone 39, while sample3.vct, which has no zones, gives the header's
            // 117E central meridian.
            Assert.Equal("esriSRProjCS_Xian1980_3_Degree_GK_Zone_39", new VCTReader4(TestData.Copy("sample.vct")).GetSpatialReference().Name);
            VCTReader4 noZone = new VCTReader4(TestData.Copy("sample3.vct"));
            Assert.Equal(117.0, ((IProjectedCoordinateSystem)noZone.GetSpatialReference()).get_CentralMeridian(true));
            Assert.False(Directory.Exists(noZone.TMPFilePath));
        }

        [Fact]
        public void ExeImportsAFileWithoutZoneNumbers()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            VCTReader4 reader = new VCTReader4(TestData.Copy("sample3.vct"));
            reader.Workspace = ws;
            // No domain is set here, and the import must still succeed on a file without zone
            // numbers.
            reader.InputLyers = new List<string> { "DLTB", "DLTBZJ" };
            Assert.True(reader.Exe());
            Assert.Equal(2, Imported.Features(ws, "DLTB").Count);
            Assert.Equal("有林地", Imported.Value(Imported.ByBsm(ws, "DLTBZJ", 32), "ZJNR"));
        }
    }
}
