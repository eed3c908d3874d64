/*
 * Checks that VCTReaderEx.ReadData loads sample.vct into SQLite tables in temp.mdb beside the
 * application, and that Exe then imports from those tables into a geodatabase. Rows is how the
 * tests look into that file. It opens its own connection for each query and returns every row as
 * an object array. Each test deletes the file first, so rows from an earlier run are never
 * counted.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Mono.Data.Sqlite;
using Xunit;

namespace VCTBiz.Tests
{
    /// <summary>Loading a VCT into temporary database tables with VCTReaderEx (job 8).</summary>
    public class ReaderExTests
    {
        /// <summary>
        /// Fixed path shared by both tests and the reader. It is opened with the SQLite provider
        /// despite the .mdb extension.
        /// </summary>
        private static readonly string TempMdb = Path.Combine(Application.StartupPath, "temp.mdb");

        /// <summary>
        /// Reads the whole result into memory and disposes the connection before returning, so the
        /// file is not held open between queries.
        /// </summary>
        private static List<object[]> Rows(string sql)
        {
            List<object[]> rows = new List<object[]>();
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + TempMdb))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        [Fact]
        public void ReadDataFillsTheTempTables()
        {
            File.Delete(TempMdb);
            Assert.True(new VCTReaderEx(TestData.Sample("sample.vct")).ReadData());

            List<object[]> points = Rows("select BSM, X, Y from [CLKZD_SHAPE] order by ID");
            Assert.Equal(2, points.Count);
            Assert.Equal(new object[] { 102, 39512500.0, 4412500.0 }, points[1]);
            Assert.Equal(10, Rows("select * from [DLJX_SHAPE]").Count);
            // There is one row per reference a polygon makes, in ID order. 301 gives 201, 0, 202
            // and 302 gives -202, with the sign kept as written.
            Assert.Equal(new object[] { 201, 0, 202, -202 }, Rows("select LINEBSM from [DLTB_SHAPE] order by ID").ConvertAll(r => r[0]));
            List<object[]> annos = Rows("select BSM, X, Y, FONTNAME, COLOR, CONTENT from [DLTBZJ_SHAPE] order by ID");
            Assert.Equal(new object[] { 402, 39510500.0, 4410500.0, "宋体", "255,0,0", "旱地" }, annos[1]);
            // The DLTB table exists but stays empty after ReadData. The annotation attributes get
            // a table of their own named ZJ.
            Assert.Empty(Rows("select * from [DLTB]"));
            Assert.Single(Rows("select * from sqlite_master where name = 'ZJ'"));

            // A second load replaces the rows of the first.
            Assert.True(new VCTReaderEx(TestData.Sample("sample.vct")).ReadData());
            // The counts equal the first load's (2 points, 4 references), not double, so the
            // second load replaced the rows rather than appending.
            Assert.Equal(2, Rows("select * from [CLKZD_SHAPE]").Count);
            Assert.Equal(4, Rows("select * from [DLTB_SHAPE]").Count);
        }

        [Fact]
        public void ExeImportsTheSampleAfterLoadingTheTables()
        {
            File.Delete(TempMdb);
            IFeatureWorkspace ws = TestData.NewWorkspace();
            Assert.True(new VCTReaderEx(TestData.Sample("sample.vct")) { Workspace = ws }.Exe());
            foreach (string name in new[] { "CLKZD", "DLJX", "DLTB", "DLTBZJ" })
            {
                Assert.Equal(2, Imported.Features(ws, name).Count);
            }
            Assert.Equal("控制点二", Imported.Value(Imported.ByBsm(ws, "CLKZD", 102), "KZDMC"));
            Assert.Equal(840000.0, ((IArea)Imported.ByBsm(ws, "DLTB", 301).Shape).Area, 6);
            // The temp tables are still there after Exe has imported from them, with the same four
            // reference rows.
            Assert.Equal(4, Rows("select * from [DLTB_SHAPE]").Count);
            List<string> texts = Imported.Features(ws, "DLTBZJ").ConvertAll(f => ((ITextElement)((IAnnotationFeature)f).Annotation).Text);
            Assert.Equal(new[] { "水田", "旱地" }, texts);
        }
    }
}
