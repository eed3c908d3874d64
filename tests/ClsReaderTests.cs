/*
 * Runs ClsVCTReader.Exe on sample3.vct and edited copies of it, each time into a fresh workspace
 * from TestData.NewWorkspace, and reads the result back through Imported. The first test checks
 * attributes, geometry and annotation symbols. The second changes the layer's code to 2005010300
 * while its polygons and lines carry 2005010200. The third renames and drops layers through a
 * NameMap. The last imports over a first import with DelExist set inside an editing session.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Importing with the older engine, ClsVCTReader (job 9).</summary>
    public class ClsReaderTests
    {
        [Fact]
        public void ExeImportsTheSample()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            List<string> log = new List<string>();
            ClsVCTReader reader = new ClsVCTReader(TestData.Sample("sample3.vct"), ws);
            // The reader's log messages are collected so that a failed Exe shows them as the
            // assertion message.
            reader.eventLogMsg += msg => log.Add(msg);
            Assert.True(reader.Exe(ws, ""), string.Join("\n", log));
            foreach (string name in new[] { "CLKZD", "DLJX", "DLTB", "DLTBZJ" })
            {
                Assert.Equal(2, Imported.Features(ws, name).Count);
            }
            Assert.Equal("控制点乙", Imported.Value(Imported.ByBsm(ws, "CLKZD", 2), "KZDMC"));
            Assert.Equal(500350.0, ((IPoint)Imported.ByBsm(ws, "CLKZD", 2).Shape).X);
            Assert.Equal(5, ((IPointCollection)Imported.ByBsm(ws, "DLJX", 11).Shape).PointCount);
            // Areas are compared after rounding to six decimal places.
            Assert.Equal(10000.0, ((IArea)Imported.ByBsm(ws, "DLTB", 21).Shape).Area, 6);
            IFeature withHole = Imported.ByBsm(ws, "DLTB", 22);
            Assert.Equal(110000.0, ((IArea)withHole.Shape).Area, 6);
            Assert.Equal("有林地", Imported.Value(withHole, "DLMC"));

            IFeature anno = Imported.ByBsm(ws, "DLTBZJ", 32);
            Assert.Equal("有林地", Imported.Value(anno, "ZJNR"));
            ITextElement text = (ITextElement)((IAnnotationFeature)anno).Annotation;
            Assert.Equal("有林地", text.Text);
            Assert.Equal("宋体", text.Symbol.Font.Name);
            // The expected size is written as 5m because the stdole font's Size is a decimal.
            Assert.Equal(5m, text.Symbol.Font.Size);
            Assert.True(((stdole.IFont)text.Symbol.Font).Bold);
            Assert.Equal(0, ((IRgbColor)text.Symbol.Color).Red);
        }
    
        [Fact]
        public void ProtectionBlockPolygonsOfBothCodesAreBuilt()
        {
            // A JBNTBHPK layer (2005010300) whose polygons and boundary lines carry 2005010200.
            string path = TestData.Variant("sample3.vct", t => t.Replace("DLTB", "JBNTBHPK")
                .Replace("2001010100,地类图斑,Polygon", "2005010300,基本农田保护片,Polygon")
                .Replace("2001010100\r\n地类图斑", "2005010200\r\n地类图斑").Replace("2001040000\r\n地类界线", "2005010200\r\n地类界线"));
            IFeatureWorkspace ws = TestData.NewWorkspace();
            Assert.True(new ClsVCTReader(path, ws).Exe(ws, ""));
            // These are the same areas as DLTB features 21 and 22 in ExeImportsTheSample. Polygons
            // are therefore built whether they carry the layer's code 2005010300 or 2005010200.
            Assert.Equal(10000.0, ((IArea)Imported.ByBsm(ws, "JBNTBHPK", 21).Shape).Area, 6);
            Assert.Equal(110000.0, ((IArea)Imported.ByBsm(ws, "JBNTBHPK", 22).Shape).Area, 6);
        }

        [Fact]
        public void LayerNameMapRenamesAndSkipsLayers()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            NameMap map = new NameMap();
            map.AddNameMap("DLTB", "TB");
            // Mapping to an empty name drops CLKZD altogether. DLTB is written as class TB, and
            // DLJX, which is not in the map, keeps its own name.
            map.AddNameMap("CLKZD", "");
            ClsVCTReader reader = new ClsVCTReader(TestData.Sample("sample3.vct"), ws) { LayerNameMap = map };
            Assert.True(reader.Exe(ws, ""));
            Assert.Equal(110000.0, ((IArea)Imported.ByBsm(ws, "TB", 22).Shape).Area, 6);
            // Opening a class that was never created throws, which is how these asserts check that
            // a class is absent.
            Assert.ThrowsAny<System.Exception>(() => ws.OpenFeatureClass("DLTB"));
            Assert.ThrowsAny<System.Exception>(() => ws.OpenFeatureClass("CLKZD"));
            Assert.Equal(2, Imported.Features(ws, "DLJX").Count);
        }

        [Fact]
        public void DelExistReplacesTheFeaturesOfASecondImport()
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            Assert.True(new ClsVCTReader(TestData.Sample("sample3.vct"), ws).Exe(ws, ""));
            // Each class must hold 2 features after the second run, not 4, so DelExist has removed
            // the first import's features before the new ones are written.
            ClsVCTReader again = new ClsVCTReader(TestData.Sample("sample3.vct"), ws) { DelExist = true, InEditingSession = true };
            Assert.True(again.Exe(ws, ""));
            // DelExist is read where the per-table classes are opened; annotation classes are kept as they are.
            foreach (string name in new[] { "CLKZD", "DLJX", "DLTB" })
            {
                Assert.Equal(2, Imported.Features(ws, name).Count);
            }
            // Although InEditingSession is set, no edit session may be left open on the workspace
            // once Exe returns.
            Assert.False(((IWorkspaceEdit)ws).IsBeingEdited());
        }
    }
}
