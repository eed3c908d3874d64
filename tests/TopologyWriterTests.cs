/*
 * Checks how ClsVCTWriter writes polygons as lists of boundary-line references, using
 * adjacent.vct, whose two 100 x 100 squares share the edge x = 39500100. Each test imports the
 * sample with VCTReader.Exe and writes chosen classes back out. It then reads the file twice:
 * through Exe into a fresh geodatabase, to check the polygons still come out whole, and through
 * ReadData, to see which lines each polygon refers to. SharedLine finds the shared edge by its
 * coordinates, so the checks don't depend on the BSMs the writer hands out.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Exporting polygons as references to shared boundary lines (job 11).</summary>
    public class TopologyWriterTests
    {
        /// <summary>
        /// Each call gets a new geodatabase, so an import never sees another test's features.
        /// </summary>
        private static IFeatureWorkspace ImportAdjacent(string path)
        {
            IFeatureWorkspace ws = TestData.NewWorkspace();
            Assert.True(new VCTReader(path) { Workspace = ws }.Exe());
            return ws;
        }

        /// <summary>Writes the classes, reads the file back and checks the two 100 x 100 polygons.</summary>
        private static VCTReader WriteAndReadBack(Dictionary<string, IFeatureClass> classes, bool resetBSM, bool allPolyToLine, bool createTopoLine, string polygonClass)
        {
            // A folder of its own for the temp files and geodatabase, which are named by the second.
            string folder = TestData.NewFolder();
            string path = Path.Combine(folder, "topo.vct");
            // TemporaryDirectory is the output's own folder, so the writer's scratch files stay
            // out of any shared place.
            ClsVCTWriter writer = new ClsVCTWriter(classes, path) { ResetBSM = resetBSM, AllPolyToLine = allPolyToLine, CreateTopoLine = createTopoLine, TemporaryDirectory = folder };
            Assert.True(writer.ExecuteWrite());

            IFeatureWorkspace back = TestData.NewWorkspace();
            Assert.True(new VCTReader(path) { Workspace = back }.Exe());
            List<IFeature> polygons = Imported.Features(back, polygonClass);
            Assert.Equal(2, polygons.Count);
            // Each square is 100 x 100, so each area must be 10000 to six places. A lost or
            // doubled ring would change it.
            Assert.All(polygons, p => Assert.Equal(10000.0, ((IArea)p.Shape).Area, 6));

            // A second reader over the same file, this one only parsed, gives the line and polygon
            // dictionaries that the callers inspect.
            VCTReader layout = new VCTReader(path);
            Assert.True(layout.ReadData());
            return layout;
        }

        /// <summary>The BSM of the one written line that is the shared edge x = 100.</summary>
        private static int SharedLine(Dictionary<int, MyLine> lines)
        {
            // Single throws when no line, or more than one, lies wholly on x = 39500100. This also
            // proves the shared edge is written exactly once.
            return lines.Single(l => l.Value.PointList.All(p => p.X == 39500100.0)).Key;
        }

        /// <summary>Writes DLJX and DLTB with AllPolyToLine false and checks that both polygons refer to the shared line.</summary>
        private static VCTReader AssertPolygonsShareTheLine(string path, bool resetBSM, int lineCount)
        {
            IFeatureWorkspace ws = ImportAdjacent(path);
            Dictionary<string, IFeatureClass> classes = new Dictionary<string, IFeatureClass>();
            // The keys are the feature codes the writer uses for each class.
            classes.Add("2001040000", ws.OpenFeatureClass("DLJX"));
            classes.Add("2001010100", ws.OpenFeatureClass("DLTB"));
            // AllPolyToLine and CreateTopoLine are both false, so the polygons must refer to the
            // DLJX lines.
            VCTReader layout = WriteAndReadBack(classes, resetBSM, false, false, "DLTB");

            Assert.Equal(lineCount, layout.LineLayers["2001040000"].Count);
            int shared = SharedLine(layout.LineLayers["2001040000"]);
            List<MyPolygon> polygons = layout.PolygonLayers["2001010100"].Values.ToList();
            // Each polygon refers to the shared line exactly once, one with each sign. Single
            // throws on a second reference, and sorted the pair gives {-shared, shared}.
            Assert.Equal(new[] { -shared, shared }, polygons.Select(p => p.BsmList.Single(b => b == shared || b == -shared)).OrderBy(b => b).ToArray());
            return layout;
        }

        [Fact]
        public void WithoutAllPolyToLinePolygonsReferToTheSharedBoundaryLine()
        {
            // Three lines are expected, as in the sample (11, 12 and 13), with BSMs reset by the
            // writer.
            AssertPolygonsShareTheLine(TestData.Sample("adjacent.vct"), true, 3);
        }

        [Fact]
        public void LinesSplitByIdentityKeepEveryBoundaryLine()
        {
            // A line across both polygons is split at the shared edge, so the chains are checked by
            // hit tests; the outer line of the second polygon keeps its own BSM, 72582.
            string path = TestData.Variant("adjacent.vct", t => t
                .Replace("13\r\n2001040000", "72582\r\n2001040000").Replace("13,-11", "72582,-11")
                .Replace("13,2001040000,1", "72582,2001040000,1\r\n14,2001040000,1")
                .Replace("LineEnd", "14\r\n2001040000\r\n地类界线\r\n1\r\n2\r\n39500050.000000,3400050.000000\r\n39500150.000000,3400050.000000\r\nLineEnd"));
            AssertPolygonsShareTheLine(path, false, 4);
        }

        [Fact]
        public void EightReferencesFillOneLineWithoutAStrayBreak()
        {
            // Line 12 split into seven, so the first polygon refers to eight lines.
            string[] parts = { "39500100.000000,3400100.000000", "39500050.000000,3400100.000000", "39500000.000000,3400100.000000", "39500000.000000,3400075.000000", "39500000.000000,3400050.000000", "39500000.000000,3400000.000000", "39500050.000000,3400000.000000", "39500100.000000,3400000.000000" };
            int[] bsms = { 12, 14, 15, 16, 17, 18, 19 };
            string records = string.Concat(bsms.Select((b, i) => b + "\r\n2001040000\r\n地类界线\r\n1\r\n2\r\n" + parts[i] + "\r\n" + parts[i + 1] + "\r\n"));
            string rows = string.Concat(bsms.Select(b => b + ",2001040000,1\r\n"));
            string path = TestData.Variant("adjacent.vct", t => t
                .Replace("12\r\n2001040000\r\n地类界线\r\n1\r\n4\r\n39500100.000000,3400100.000000\r\n39500000.000000,3400100.000000\r\n39500000.000000,3400000.000000\r\n39500100.000000,3400000.000000\r\n", records)
                .Replace("12,2001040000,1\r\n", rows).Replace("2\r\n12,11", "8\r\n12,14,15,16,17,18,19,11"));
            // Nine lines are expected: the seven pieces plus 11 and 13.
            VCTReader layout = AssertPolygonsShareTheLine(path, true, 9);
            Assert.Contains(8, layout.PolygonLayers["2001010100"].Values.Select(p => p.BsmList.Count));
            // No line break is left behind the full line of eight.
            Assert.DoesNotContain("\r" + System.Environment.NewLine, File.ReadAllText(layout.VctFile));
        }

        [Fact]
        public void ALineWithoutBsmIsLeftOutOfThePolygonsOnly()
        {
            IFeatureWorkspace ws = ImportAdjacent(TestData.Sample("adjacent.vct"));
            IFeatureClass dljx = ws.OpenFeatureClass("DLJX");
            IFeatureBuffer shared = (IFeatureBuffer)Imported.ByBsm(ws, "DLJX", 11);
            shared.set_Value(dljx.FindField("BSM"), System.DBNull.Value);
            Dictionary<string, IFeatureClass> classes = new Dictionary<string, IFeatureClass>();
            classes.Add("2001040000", dljx);
            classes.Add("2001010100", ws.OpenFeatureClass("DLTB"));
            string folder = TestData.NewFolder();
            string path = Path.Combine(folder, "topo.vct");
            Assert.True(new ClsVCTWriter(classes, path) { ResetBSM = false, AllPolyToLine = false, TemporaryDirectory = folder }.ExecuteWrite());

            VCTReader layout = new VCTReader(path);
            Assert.True(layout.ReadData());
            Dictionary<int, MyPolygon> polygons = layout.PolygonLayers["2001010100"];
            // Each polygon keeps only its own outer line, with a negative sign. The shared edge is
            // in neither list.
            Assert.Equal(new[] { -12 }, polygons[21].BsmList);
            Assert.Equal(new[] { -13 }, polygons[22].BsmList);
        }

        [Fact]
        public void CreateTopoLineWritesTheSharedEdgeOnce()
        {
            IFeatureWorkspace ws = ImportAdjacent(TestData.Sample("adjacent.vct"));
            Dictionary<string, IFeatureClass> classes = new Dictionary<string, IFeatureClass>();
            // Only the polygon class PDT is written, so every line must come from the polygons
            // themselves.
            classes.Add("1000780000", ws.OpenFeatureClass("PDT"));
            // AllPolyToLine and CreateTopoLine are on, so the writer builds the boundary lines
            // itself.
            VCTReader layout = WriteAndReadBack(classes, true, true, true, "PDT");

            Dictionary<int, MyLine> lines = layout.LineLayers["1000780000"];
            // Three lines, with the shared edge written once and not once per square.
            Assert.Equal(3, lines.Count);
            int shared = SharedLine(lines);
            // Both polygons refer to that one line, in either direction.
            Assert.All(layout.PolygonLayers["1000780000"].Values, p => Assert.Contains(p.BsmList, b => b == shared || b == -shared));
        }
    }
}
