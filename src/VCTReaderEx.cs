/*
 * Imports a VCT exchange file in passes and mirrors its geometry into a Jet database file named
 * temp.mdb in the application's startup folder. ReadData runs the base header, feature-code and
 * table-structure reads, then opens the database. It creates one table per attribute table and one
 * <layer>_SHAPE table per layer, then reads the point, line, polygon and annotation sections in
 * that order. Each section pass fills in-memory dictionaries keyed first by feature code and then
 * by record ID, and inserts rows through one shared command. The attribute pass later looks up
 * those dictionaries to export features for each layer whose table it meets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ESRI.ArcGIS.Geodatabase;
using System.Data.OleDb;
using System.Windows.Forms;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geoprocessor;

namespace VCTBiz
{
    /// <summary>
    /// Extends VCTReader so that each geometry record is staged in a Jet table as well as in the
    /// base class's dictionaries; the connection and command fields carry state from one pass to
    /// the next.
    /// </summary>
    public class VCTReaderEx : VCTReader
    {
        /// <summary>
        /// Full path of the database file, set by CreateMDB.
        /// </summary>
        String mdbPath = "";
        /// <summary>
        /// Opened once in CreateMDB and then used by CreateTables and by every reading pass, so
        /// ReadData must call CreateMDB before any of them.
        /// </summary>
        OleDbConnection mdbConn;
        /// <summary>
        /// Shared insert command, created on first use by whichever pass gets there first. Each
        /// pass clears its parameters and installs its own, and points CommandText at a table
        /// whenever the feature code changes.
        /// </summary>
        OleDbCommand cmd;
        // 绑定参数还是直接用Sql
        private bool UseSqlParaBind = true;

        /// <summary>
        /// Only hands the file path to the base class; the database is not opened until ReadData
        /// runs.
        /// </summary>
        public VCTReaderEx(string vctFilePath)
            : base(vctFilePath)
        {

        }

        /// <summary>
        /// Runs the steps in a fixed order and returns false at the first one that fails, or after
        /// any step once Canceled is set. The section readers need the feature codes and layer
        /// structures from the earlier steps, and the inserts need the open database and its
        /// tables. An exception from any step is reported through ShowProgress and turns into
        /// false.
        /// </summary>
        public override bool ReadData()
        {
            try
            {

                //读取VCT文件头
                if (!ReadVCTHead()) return false;
                if (Canceled) return false;

                //读取 VCT_FeatureCode
                if (!ReadVCTFeatureCode()) return false;
                if (Canceled) return false;

                //读取 VCT_TableStructure
                if (!ReadVCTTableStruct()) return false;
                if (Canceled) return false;

                // The database comes after the structure reads because CreateTables builds its
                // tables from m_AttrTables and m_LayerStructs.
                if (!CreateMDB()) return false;
                if (Canceled) return false;

                if (!CreateTables()) return false;
                if (Canceled) return false;

                // The section passes follow the file's section order, and each one looks for its
                // begin marker among the lines that follow where the previous pass stopped.
                if (!ReadVCTPoint()) return false;
                if (Canceled) return false;

                if (!ReadVCTLine()) return false;
                if (Canceled) return false;

                if (!ReadVCTPolygon()) return false;
                if (Canceled) return false;

                if (!ReadVCTAnnotation()) return false;
                if (Canceled) return false;

                return true;
            }
            catch (Exception ex)
            {
                ShowProgress(ex.Message);
            }
            // Reached only when an exception was caught above.
            return false;
        }

        /// <summary>
        /// Connects to temp.mdb through the Jet 4.0 provider and opens the connection. Opening does
        /// not create the file, so the file must already exist. A failure to open throws to
        /// ReadData's handler, so this method itself only ever returns true.
        /// </summary>
        private bool CreateMDB()
        {
            // The path depends only on where the application starts, not on which VCT file is
            // read.
            mdbPath = Application.StartupPath + @"\temp.mdb";

            String strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdbPath + ";Persist Security Info=false";
            mdbConn = new OleDbConnection(strConn);

            mdbConn.Open();

            return true;
        }
        /// <summary>
        /// Builds one table per attribute table, with a column per field, and one shape table per
        /// layer, with columns chosen by layer type. Each table is dropped before it is created.
        /// Errors for any single table are swallowed, and the method always returns true. A table
        /// that could not be made therefore shows up only later, as inserts that fail and are
        /// likewise swallowed.
        /// </summary>
        private bool CreateTables()
        {
            try
            {
                // A local command, separate from the cmd field that the reading passes share.
                OleDbCommand cmd = mdbConn.CreateCommand();
                MyField f;
                StringBuilder sb = new StringBuilder();
                foreach (MyAttrTable tb in m_AttrTables.Values)
                {
                    // Resetting the length clears the previous table's statement so the builder
                    // can be reused.
                    sb.Length = 0;
                    sb.Append("create table " + QuoteName(tb.AttriName) + "(");
                    for (int i = 0; i < tb.Fields.Count; i++)
                    {
                        f = tb.Fields[i];

                        // Names are bracketed so spaces or reserved words in VCT names do not
                        // break the statement.
                        sb.Append(QuoteName(f.FieldName) + " " + GetMdbFieldType(f.FieldType, f.FieldLength, f.FieldScale) + ",");
                    }
                    // Removes the trailing comma. For fields A (integer) and B (string), the
                    // builder holds "create table [T]([A] Int,[B] Text," and after the trim and
                    // the next append it reads "create table [T]([A] Int,[B] Text)".
                    sb.Length -= 1;
                    sb.Append(")");
                    try
                    {
                        // A table left over in an existing temp.mdb is dropped first, so its rows
                        // do not mix with this import's; a missing table fails the drop.
                        cmd.CommandText = "drop table " + QuoteName(tb.AttriName);
                        try { cmd.ExecuteNonQuery(); } catch { }
                        // A create failure falls to the empty catch below, and the loop moves on
                        // to the next table.
                        cmd.CommandText = sb.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    catch
                    {

                    }
                }
                // One shape table per layer structure, named LayerName plus _SHAPE; the reading
                // passes build the same name when they retarget their inserts.
                foreach (MyLayer l in m_LayerStructs.Values)
                {
                    sb.Length = 0;
                    sb.Append("create table " + QuoteName(l.LayerName + "_SHAPE") + "(");
                    // These columns must match the parameters each pass installs, in count and
                    // order: four for points and lines, three for polygons and ten for
                    // annotations. The first column takes the pass's running row number and the
                    // second the record ID.
                    switch (l.LayerType)
                    {
                        case EnumLayerType.enumLayerTypeAnnotation:
                            // Jet Text(20) columns hold up to 20 characters, so a longer font
                            // name, colour, style or content makes that row's insert fail, and the
                            // annotation pass swallows the failure.
                            sb.Append("ID INT,BSM INT,X Double,Y Double,FONTNAME Text(20),COLOR Text(20),BXX Text(20),FONTSIZE Double,TEXTINTERVAL Double,CONTENT Text(20)");
                            break;
                        case EnumLayerType.enumLayerTypePoint:
                            sb.Append("ID INT,BSM INT,X Double,Y Double");
                            break;
                        case EnumLayerType.enumLayerTypeLine:
                            sb.Append("ID INT,BSM INT,X Double,Y Double");
                            break;
                        case EnumLayerType.enumLayerTypePolygon:
                            // Each row links a polygon ID to one of its arc IDs, so a polygon with
                            // five arcs takes five rows.
                            sb.Append("ID INT,BSM INT,LINEBSM INT");
                            break;
                        default:
                            sb.Append("BSM INT");
                            break;
                    }
                    sb.Append(")");
                    try
                    {
                        cmd.CommandText = "drop table " + QuoteName(l.LayerName + "_SHAPE");
                        try { cmd.ExecuteNonQuery(); } catch { }
                        cmd.CommandText = sb.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    catch
                    {
                    }

                }
            }
            catch
            {
            }

            return true;
        }
        /// <summary>
        /// Maps field types to Jet column types: Date maps to Date, Double to Double and Integer to
        /// Int. Every other type, strings included, becomes Text.
        /// </summary>
        private string GetMdbFieldType(esriFieldType fieldType, int len, int scale)
        {
            string fldType = "Text";

            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeDate:
                    fldType = "Date";
                    break;
                case esriFieldType.esriFieldTypeDouble:
                    fldType = "Double";
                    break;
                case esriFieldType.esriFieldTypeInteger:
                    fldType = "Int";
                    break;
                default:
                    break;
            }

            return fldType;
        }

        /// <summary>
        /// Reads the point section up to POINTEND. Each record is an ID line, a feature-code line,
        /// two lines this pass does not use, and a coordinate line whose first two numbers are x
        /// and y. Points whose code is in m_LayerStructs go into m_PointLayers under that code and
        /// into that layer's shape table; points with other codes are skipped. Returns false when
        /// the begin marker is missing or an exception escapes the record loop.
        /// </summary>
        protected override bool ReadVCTPoint()
        {

            try
            {
                if (m_PointLayers == null) m_PointLayers = new Dictionary<String, Dictionary<int, MyPoint>>();

                // Clearing after the null check means a second run starts from an empty map
                // instead of adding to the previous one.
                m_PointLayers.Clear();

                // Seeds the previous code so that the first record takes the lookup branch, unless
                // its own code is "-1", and sets CurLayer, CurPoints and CommandText.
                CurYSDM = "-1";

                //开始读点
                bool isFindPoint = false;

                String sLine = String.Empty;
                // Every line before the marker is passed over. The comparison upper-cases the
                // line, so "PointBegin" also matches.
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "POINTBEGIN")
                    {
                        isFindPoint = true;
                        break;
                    }
                }
                if (!isFindPoint)
                {
                    ShowProgress("PointBegin部分丢失");
                    return false;
                }
                int nPntID;
                double x;
                double y;
                String strYsdm;

                // One list is passed to GetSubDouble for every coordinate line, and x and y are
                // read from its first two slots right after each call.
                IList<double> ilDW = new List<Double>();

                if (cmd == null)
                {
                    cmd = mdbConn.CreateCommand();
                }

                // Counts rows across the whole pass, not per table: if the first layer's points
                // take IDs 1 to 3, the next layer's first point gets 4. It is incremented before
                // each insert is tried, so a failed insert still uses up a number.
                int rowIndex = 0;

                // {0} is filled with the bracketed shape-table name each time the feature code
                // changes.
                string strSQL = @"insert into {0} " +
                                                "VALUES(?,?,?,?)";

                // Removes the parameters of any earlier pass. The four added here bind by position
                // to the ID, BSM, X and Y columns, because OLE DB marks them with ? and not by
                // name.
                cmd.Parameters.Clear();
                if (UseSqlParaBind)
                {
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                }

                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "POINTEND")
                    {
                        break;
                    }

                    nPntID = ToInteger32(sLine);//点序号
                    ReadLine(out sLine);
                    strYsdm = sLine;//要素代码
                    // The lookup runs only when the code differs from the previous record's, so
                    // codes A, A, B, A trigger it three times; when A returns, the same dictionary
                    // and table are picked up again.
                    if (strYsdm != CurYSDM)
                    {
                        CurYSDM = strYsdm;
                        if (m_LayerStructs.ContainsKey(CurYSDM))
                        {
                            CurLayer = m_LayerStructs[CurYSDM];
                            // CommandText is rebuilt only for a known code. For an unknown code it
                            // keeps the last table, which the skip branch below does not use.
                            cmd.CommandText = string.Format(strSQL, QuoteName(CurLayer.LayerName + "_SHAPE"));
                        }
                        else
                        {
                            CurLayer = null;
                        }
                        if (CurLayer != null)
                        {
                            if (!m_PointLayers.ContainsKey(CurYSDM))
                                m_PointLayers.Add(CurYSDM, new Dictionary<int, MyPoint>());
                            CurPoints = m_PointLayers[CurYSDM];
                        }
                        else
                        {
                            CurPoints = null;
                        }
                    }
                    // For an unknown code, the call passes 3, matching the three lines the normal
                    // path reads, so the next read lands on the next record's ID line.
                    if (CurLayer == null || CurPoints == null)
                    {
                        ReadLine(out sLine, 3);
                        continue;
                    }

                    ReadLine(out sLine);
                    ReadLine(out sLine);
                    ReadLine(out sLine);//顶点坐标
                    GetSubDouble(sLine, m_Delimiter, ilDW);//分解各顶点坐标

                    x = ilDW[0];
                    y = ilDW[1];
                    // Only x goes through RecDH; both the stored point and the table row take the
                    // adjusted x.
                    RecDH(ref x);
                    // A repeated ID keeps the first point in the dictionary, but every occurrence
                    // still gets its own table row.
                    if (!CurPoints.ContainsKey(nPntID))
                    {
                        CurPoints.Add(nPntID, new MyPoint(x, y));
                    }

                    // A failed insert is swallowed and reading goes on. An exception while reading
                    // or parsing the record is outside this try, so it ends the whole pass with
                    // false.
                    try
                    {
                        if (UseSqlParaBind)
                        {

                            // The pre-increment gives the first row of the pass the number 1.
                            cmd.Parameters[0].Value = (++rowIndex);
                            cmd.Parameters[1].Value = nPntID;
                            cmd.Parameters[2].Value = x;
                            cmd.Parameters[3].Value = y;
                        }
                        else
                        {
                            // Without binding, the whole statement is built as text for each row,
                            // with the same values in the same order.
                            cmd.CommandText = "insert into " + QuoteName(CurLayer.LayerName + "_SHAPE") + " " +
                                                "VALUES(" + (++rowIndex) + "," + nPntID + "," + x + "," + y + ")";
                        }
                        cmd.ExecuteNonQuery();
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Point部分错误:" + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the line section up to LINEEND. Each record is an ID line, a feature-code line, an
        /// unused line, an edge-join line, a vertex-count line, and then one coordinate line per
        /// vertex. A line whose code is known becomes a MyLine in m_LineLayers and gets one
        /// shape-table row per vertex, each carrying the line ID. ReadTableAttribute later hands
        /// these lines to the line and polygon exports.
        /// </summary>
        protected override bool ReadVCTLine()
        {
            try
            {
                if (m_LineLayers == null) m_LineLayers = new Dictionary<string, Dictionary<int, MyLine>>();

                m_LineLayers.Clear();

                CurYSDM = "-1";

                //开始读弧
                bool isFindLine = false;

                String sLine = String.Empty;
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "LINEBEGIN")
                    {
                        isFindLine = true;
                        break;
                    }
                }
                if (!isFindLine)
                {
                    ShowProgress("LineBegin部分丢失");
                    return false;
                }

                int nLinID;
                int nLinksNum;
                IList<double> ilDW = new List<Double>();

                if (cmd == null)
                {
                    cmd = mdbConn.CreateCommand();
                }

                // Runs across all line layers at one number per vertex row: two lines with 3 and 2
                // vertices take row IDs 1 to 5.
                int rowIndex = 0;

                string strSQL = @"insert into {0} " +
                                                "VALUES(?,?,?,?)";

                cmd.Parameters.Clear();
                if (UseSqlParaBind)
                {
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                }
                double x = 0.0;
                double y = 0.0;

                String strYsdm = String.Empty;
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "LINEEND")
                    {
                        break;
                    }

                    // Cancellation is checked once per record here, as well as between the steps
                    // of ReadData.
                    if (Canceled) return false;

                    nLinID = ToInteger32(sLine);//线序号
                    ReadLine(out sLine);
                    strYsdm = sLine;//要素代码
                    ReadLine(out sLine);
                    ReadLine(out sLine);//接边信息
                    ReadLine(out sLine);
                    // The vertex count is read before the layer check because the skip branch
                    // needs it to know how many lines to pass over.
                    nLinksNum = ToInteger32(sLine);//顶点数

                    if (strYsdm != CurYSDM)
                    {
                        CurYSDM = strYsdm;
                        if (m_LayerStructs.ContainsKey(CurYSDM))
                        {
                            CurLayer = m_LayerStructs[CurYSDM];
                            cmd.CommandText = string.Format(strSQL, QuoteName(CurLayer.LayerName + "_SHAPE"));
                        }
                        else
                        {
                            CurLayer = null;
                        }
                        if (CurLayer != null)
                        {
                            if (!m_LineLayers.ContainsKey(CurYSDM))
                                m_LineLayers.Add(CurYSDM, new Dictionary<int, MyLine>());

                            CurLines = m_LineLayers[CurYSDM];
                        }
                        else
                        {
                            CurLines = null;
                        }
                    }
                    // An unknown code skips exactly nLinksNum coordinate lines, for example four
                    // lines for a four-vertex record.
                    if (CurLayer == null || CurLines == null)
                    {
                        ReadLine(out sLine, nLinksNum);
                        continue;
                    }

                    MyLine line = new MyLine();
                    //线
                    for (int j = 0; j < nLinksNum; j++)
                    {
                        ReadLine(out sLine);//顶点坐标
                        GetSubDouble(sLine, m_Delimiter, ilDW);//分解各顶点坐标
                        // The line goes to CurLines and to the temp table, one row per vertex
                        // keyed by the line's BSM.
                        line.Add(new MyPoint(ilDW[0], ilDW[1]));

                        // The MyLine above keeps the raw first value, while the row written here
                        // gets the RecDH-adjusted x.
                        x = ilDW[0];
                        RecDH(ref x);
                        y = ilDW[1];

                        try
                        {
                            if (UseSqlParaBind)
                            {

                                cmd.Parameters[0].Value = (++rowIndex);
                                cmd.Parameters[1].Value = nLinID;
                                cmd.Parameters[2].Value = x;
                                cmd.Parameters[3].Value = y;
                            }
                            else
                            {
                                cmd.CommandText = "insert into " + QuoteName(CurLayer.LayerName + "_SHAPE") + " " +
                                                    "VALUES(" + (++rowIndex) + "," + nLinID + "," + x + "," + y + ")";
                            }
                            cmd.ExecuteNonQuery();
                        }
                        catch
                        {
                        }
                    }
                    // The line is added after all its vertices are read. A repeated line ID keeps
                    // the first MyLine, though the repeat's vertices still went into the table.
                    if (!CurLines.ContainsKey(nLinID))
                    {
                        CurLines.Add(nLinID, line);
                    }
                }
            }

            catch (Exception ex)
            {
                ShowProgress("Line部分错误:" + ex.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reads the polygon section up to POLYGONEND. Each record is an ID line, a feature-code
        /// line, an unused line, and a coordinate line whose first two numbers give the polygon's
        /// point. Then come an arc-count line and the arc IDs, eight per line. Each arc ID is
        /// recorded through RecTopo1 and written as one shape-table row. The polygon itself is kept
        /// as its list of arc IDs plus that point.
        /// </summary>
        protected override bool ReadVCTPolygon()
        {
            try
            {
                if (m_PolygonLayers == null) m_PolygonLayers = new Dictionary<string, Dictionary<int, MyPolygon>>();

                m_PolygonLayers.Clear();

                CurYSDM = "-1";

                bool isFindPolygon = false;

                String sLine = String.Empty;
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "POLYGONBEGIN")
                    {
                        isFindPolygon = true;
                        break;
                    }
                }
                if (!isFindPolygon)
                {
                    ShowProgress("PolygonBegin部分丢失");
                    return false;
                }

                int nPlyID;
                int nLinksNum = -1;
                double pX = 0;
                String strYsdm = "-1";

                IList<double> ilDW = new List<Double>();
                IList<string> ilBS = new List<String>();

                if (cmd == null)
                {
                    cmd = mdbConn.CreateCommand();
                }

                // Counts arc rows across the whole pass, so a polygon with 10 arcs uses ten
                // numbers.
                int rowIndex = 0;

                string strSQL = @"insert into {0} " +
                                                "VALUES(?,?,?)";

                cmd.Parameters.Clear();
                if (UseSqlParaBind)
                {
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                }
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "POLYGONEND")
                    {
                        break;
                    }

                    if (Canceled) return false;

                    nPlyID = ToInteger32(sLine);//面序号
                    ReadLine(out sLine);
                    strYsdm = sLine;//要素代码
                    ReadLine(out sLine);//属性点坐标
                    ReadLine(out sLine);//顶点坐标
                    GetSubDouble(sLine, m_Delimiter, ilDW);//分解各顶点坐标
                    //获取属性点坐标信息
                    MyPoint p = new MyPoint(ilDW[0], ilDW[1]);
                    pX = p.X;
                    RecDH(ref pX);
                    // A fresh list for each record, holding the polygon's arc IDs in file order.
                    IList<int> list = new List<int>();
                    ReadLine(out sLine);//面构成弧段数

                    nLinksNum = ToInteger32(sLine);

                    if (strYsdm != CurYSDM)
                    {
                        CurYSDM = strYsdm;
                        if (m_LayerStructs.ContainsKey(CurYSDM))
                        {
                            CurLayer = m_LayerStructs[CurYSDM];
                            cmd.CommandText = string.Format(strSQL, QuoteName(CurLayer.LayerName + "_SHAPE"));
                        }
                        else
                        {
                            CurLayer = null;
                        }
                        if (CurLayer != null)
                        {
                            if (!m_PolygonLayers.ContainsKey(CurYSDM))
                                m_PolygonLayers.Add(CurYSDM, new Dictionary<int, MyPolygon>());

                            CurPolygons = m_PolygonLayers[CurYSDM];
                        }
                        else
                        {
                            CurPolygons = null;
                        }
                    }
                    if (CurLayer == null || CurPolygons == null)
                    {
                        // Arc IDs take (n + 7) / 8 lines, which is the count rounded up to whole
                        // lines of eight: 17 arcs give 24 / 8 = 3 lines, 16 arcs give 2, and 0
                        // arcs give none.
                        ReadLine(out sLine, (nLinksNum + 7) / 8);
                        continue;
                    }

                    int nLineID = -1;
                    // The inner loop takes as many IDs as GetSubString finds on each line instead
                    // of a fixed eight, so a shorter last line is handled.
                    for (int j = 0; j < (nLinksNum + 7) / 8; j++)
                    {
                        ReadLine(out sLine);//弧段记录行
                        //分解弧段记录
                        GetSubString(sLine, m_Delimiter, ilBS);
                        for (int i = 0; i < ilBS.Count; i++)
                        {
                            nLineID = ToInteger32(ilBS[i]);//分解出弧段标识
                            // Each arc ID goes into the polygon's list and then to RecTopo1 and an
                            // insert; RecTopo1 runs whether or not that insert later succeeds.
                            list.Add(nLineID);//添加线ID
                                              //注意：拓扑关系到转换文件层次时，已经没有弧段与多边形的关系。
                                              //      原文件意义：该面对左弧段的知道关系；

                            RecTopo1(nPlyID, strYsdm, nLineID);

                            try
                            {
                                if (UseSqlParaBind)
                                {

                                    cmd.Parameters[0].Value = (++rowIndex);
                                    cmd.Parameters[1].Value = nPlyID;
                                    cmd.Parameters[2].Value = nLineID;
                                }
                                else
                                {
                                    cmd.CommandText = "insert into " + QuoteName(CurLayer.LayerName + "_SHAPE") + " " +
                                                        "VALUES(" + (++rowIndex) + "," + nPlyID + "," + nLineID + ")";
                                }
                                cmd.ExecuteNonQuery();
                            }
                            catch
                            {
                            }
                        }
                    }
                    // A repeated polygon ID keeps the first list and point, although its arcs were
                    // still recorded and inserted.
                    if (!CurPolygons.ContainsKey(nPlyID))
                    {
                        CurPolygons.Add(nPlyID, new MyPolygon(list, p));
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Polygon部分错误:" + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the annotation section up to ANNOTATIONEND, using ReadNextLine for the fields of a
        /// known code's record. That record becomes a MyAnno whose AnnoPoint holds x, y and the
        /// angle, plus one ten-column shape-table row. The angle appears only in the AnnoPoint. A
        /// position line with too few numbers ends the pass with false.
        /// </summary>
        protected override bool ReadVCTAnnotation()
        {
            try
            {
                if (Canceled) return false;

                if (m_AnnoLayers == null) m_AnnoLayers = new Dictionary<string, Dictionary<int, MyAnno>>();

                m_AnnoLayers.Clear();
                CurYSDM = "-1";

                //开始读注记
                bool isFindAnnotation = false;

                String sLine = String.Empty;
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "ANNOTATIONBEGIN")
                    {
                        isFindAnnotation = true;
                        break;
                    }
                }
                if (!isFindAnnotation)
                {
                    ShowProgress("AnnotationBegin部分丢失");
                    return false;
                }

                if (Canceled) return false;

                int nBSM;
                double x;
                double y;
                String strYsdm = String.Empty;
                IList<double> ilDW = new List<Double>();

                if (cmd == null)
                {
                    cmd = mdbConn.CreateCommand();
                }

                int rowIndex = 0;

                string strSQL = @"insert into {0} " +
                                      "VALUES(?,?,?,?,?,?,?,?,?,?)";
                cmd.Parameters.Clear();
                if (UseSqlParaBind)
                {
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                    AddParameter(cmd, OleDbType.Char, DBNull.Value);
                    AddParameter(cmd, OleDbType.Char, DBNull.Value);
                    AddParameter(cmd, OleDbType.Char, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                    AddParameter(cmd, OleDbType.Char, DBNull.Value);
                }

                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "ANNOTATIONEND")
                    {
                        break;
                    }

                    if (Canceled) return false;

                    nBSM = ToInteger32(sLine);//注记序号
                    // The fields of a kept record are read with ReadNextLine, while the skip
                    // branch below uses ReadLine with a count of nine.
                    ReadNextLine(out sLine);
                    strYsdm = sLine;//要素代码
                    if (strYsdm != CurYSDM)
                    {
                        CurYSDM = strYsdm;
                        if (m_LayerStructs.ContainsKey(CurYSDM))
                        {
                            CurLayer = m_LayerStructs[CurYSDM];
                            cmd.CommandText = string.Format(strSQL, QuoteName(CurLayer.LayerName + "_SHAPE"));
                        }
                        else
                        {
                            CurLayer = null;
                        }
                        if (CurLayer != null)
                        {
                            if (!m_AnnoLayers.ContainsKey(CurYSDM))
                                m_AnnoLayers.Add(CurYSDM, new Dictionary<int, MyAnno>());

                            CurAnnos = m_AnnoLayers[CurYSDM];
                        }
                        else
                        {
                            CurAnnos = null;
                        }
                    }
                    if (CurLayer == null || CurAnnos == null)
                    {
                        // Nine lines follow the ID and code: one unused line, font name, colour,
                        // style, size, interval, content, type, and position. These must stay in
                        // step with the reads below.
                        ReadLine(out sLine, 9);
                        continue;
                    }
                    ReadNextLine(out sLine);
                    ReadNextLine(out sLine);//字体名称
                    String strFontName = sLine;
                    ReadNextLine(out sLine);
                    String strColor = sLine;
                    ReadNextLine(out sLine);
                    String strBXX = sLine;
                    ReadNextLine(out sLine);
                    double dblFontSize = ToDouble(sLine);

                    ReadNextLine(out sLine);
                    double dblInterval = ToDouble(sLine);

                    ReadNextLine(out sLine);//注记内容
                    String strContent = sLine;

                    ReadNextLine(out sLine);//获取注记要素类型(未使用，保留)
                    ToInteger32(sLine);
                    ReadNextLine(out sLine);//获取注记位置
                    GetSubDouble(sLine, m_Delimiter, ilDW);//注记几何
                    // The position line needs at least three numbers: x, y and the angle. A shorter
                    // line stops the whole annotation pass rather than just this record.
                    if (ilDW.Count < 3)
                    {
                        ShowProgress("VCT注记部分格式错误！该行应该为注记位置的描述，实际为：" + sLine);
                        return false;
                    }

                    if (Canceled) return false;

                    // The position line is x,y,angle.
                    x = ilDW[0];
                    y = ilDW[1];
                    RecDH(ref x);
                    if (!CurAnnos.ContainsKey(nBSM))
                    {
                        // The dictionary keeps the first record for a repeated ID, and the table
                        // still gets a row for each occurrence.
                        CurAnnos.Add(nBSM, new MyAnno(strFontName, strColor, strBXX, dblFontSize, dblInterval, strContent, new AnnoPoint(x, y, ilDW[2])));
                    }
                    try
                    {
                        if (UseSqlParaBind)
                        {
                            // The order must match the annotation columns: ID, BSM, X, Y,
                            // FONTNAME, COLOR, BXX, FONTSIZE, TEXTINTERVAL, CONTENT. Values go in
                            // by position.
                            cmd.Parameters[0].Value = (++rowIndex);
                            cmd.Parameters[1].Value = nBSM;
                            cmd.Parameters[2].Value = x;
                            cmd.Parameters[3].Value = y;
                            cmd.Parameters[4].Value = strFontName;
                            cmd.Parameters[5].Value = strColor;
                            cmd.Parameters[6].Value = strBXX;
                            cmd.Parameters[7].Value = dblFontSize;
                            cmd.Parameters[8].Value = dblInterval;
                            cmd.Parameters[9].Value = strContent;
                        }
                        else
                        {
                            // QuoteText keeps each text value inside its literal, so a content of
                            // it's is written as 'it''s'.
                            cmd.CommandText = "insert into " + QuoteName(CurLayer.LayerName + "_SHAPE") + " " +
                                                    "VALUES(" + (++rowIndex) + "," + nBSM + "," + x + "," + y + "," + QuoteText(strFontName) + "," +
                                                    QuoteText(strColor) + "," + QuoteText(strBXX) + "," + dblFontSize + "," + dblInterval + "," + QuoteText(strContent) + ")";
                        }
                        cmd.ExecuteNonQuery();
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Annotation部分错误:" + ex.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reads the attribute section up to ATTRIBUTEEND. Each line reached at the top of the loop
        /// is taken as a table name and handed to ReadTableAttribute, which reads on through that
        /// table's rows; a ZJ line is not handed on. Returns false on a missing begin marker, on
        /// cancellation after a table, or on an exception. Exceptions inside ReadTableAttribute are
        /// reported there and do not reach this handler.
        /// </summary>
        protected override bool ReadVCTAttribute()
        {
            try
            {
                bool isFindAttribute = false;

                String sLine = String.Empty;
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "ATTRIBUTEBEGIN")
                    {
                        isFindAttribute = true;
                        break;
                    }
                }
                if (!isFindAttribute)
                {
                    ShowProgress("AttributeBegin部分丢失");
                    return false;
                }

                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "ATTRIBUTEEND")
                        break;

                    string tableName;
                    if (sLine.ToUpper() != "ZJ")//注记属性不写入FC属性，另外单独处理
                    {
                        // Upper-cased here, and ReadTableAttribute upper-cases both sides again
                        // when it matches AttriName.
                        tableName = sLine.ToUpper();
                        ReadTableAttribute(tableName);
                        if (Canceled)
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Attribute部分错误:" + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Handles one attribute table. It finds the layer whose AttriName matches the name without
        /// regard to case, decides whether to convert it, creates its feature class, and passes the
        /// matching export method the geometry the earlier passes stored under the layer's feature
        /// code. When the layer is not converted or has no geometry, ReadToTableEnd moves past its
        /// rows and FinishImport reports zero counts with the elapsed time.
        /// </summary>
        protected override void ReadTableAttribute(String tableName)
        {
            try
            {
                if (Canceled) return;

                IFeatureClass pFeatClass = null;
                MyLayer layer = null;

                foreach (MyLayer l in this.m_LayerStructs.Values)
                {
                    if (l.AttriName.ToUpper() == tableName.ToUpper())
                    {
                        layer = l;
                        // Marks that this layer's attribute table was met in the file.
                        layer.IsFinded = true;
                        break;
                    }
                }
                // When no layer claims the table, its rows are skipped without any import being
                // started or finished.
                if (layer == null)
                {
                    ReadToTableEnd();
                    return;
                }

                if (cmd == null)
                {
                    cmd = mdbConn.CreateCommand();
                }

                cmd.Parameters.Clear();
                if (UseSqlParaBind)
                {
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                    AddParameter(cmd, OleDbType.Char, DBNull.Value);
                    AddParameter(cmd, OleDbType.Char, DBNull.Value);
                    AddParameter(cmd, OleDbType.Char, DBNull.Value);
                    AddParameter(cmd, OleDbType.Double, DBNull.Value);
                    AddParameter(cmd, OleDbType.Integer, DBNull.Value);
                    AddParameter(cmd, OleDbType.Char, DBNull.Value);
                }

                // The key into m_PointLayers, m_LineLayers and m_PolygonLayers, since those maps
                // were filled under each record's feature code.
                string strYsdm = layer.YSDM;

                bool isConvert = false;
                // With OnlyMapedLayer set, a layer is converted only if some LayerMap entry names
                // it as SourceLayer, so a null LayerMap converts nothing. Without the flag, every
                // matched layer is converted unless the field check cancels it.
                if (this.OnlyMapedLayer)
                {
                    if (this.LayerMap != null)
                    {
                        foreach (MyLayerMap map in this.LayerMap)
                        {
                            if (layer.LayerName == map.SourceLayer)
                            {
                                isConvert = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    isConvert = true;
                }
                // Start time for the elapsed span passed to FinishImport on the zero-count paths.
                DateTime start = DateTime.Now;
                // StartImport is called before the field check, so a layer that is then skipped
                // still gets a matching FinishImport below.
                StartImport(this.GetTargetLayerName(layer.LayerName), 1);
                LayerCheckArgs arg = new LayerCheckArgs();
                arg.layer = layer;
                this.CheckLayerField(layer.LayerName, arg);
                // CheckLayerField can veto the layer through arg.Cancel, which overrides the
                // mapping decision.
                if (arg.Cancel)
                {
                    isConvert = false;
                }
                if (!isConvert)
                {
                    this.ReadToTableEnd();
                    FinishImport(this.GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                    return;
                }
                else
                {
                    // The feature class is created before the geometry lookup, and a null result
                    // sends the layer down the skip branch of its type.
                    pFeatClass = CreateFeatureClass(layer, m_Workspace, m_FeatDataset);

                    if (layer.LayerType == EnumLayerType.enumLayerTypePoint)
                    {
                        if (pFeatClass != null && m_PointLayers.ContainsKey(strYsdm))
                        {
                            Dictionary<int, MyPoint> dicPoint = m_PointLayers[strYsdm];
                            ExportPoint(tableName, pFeatClass, dicPoint);
                        }
                        else
                        {
                            this.ReadToTableEnd();
                            if (layer != null)
                            {
                                FinishImport(this.GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);

                            }
                        }
                    }
                    else if (layer.LayerType == EnumLayerType.enumLayerTypeLine)
                    {
                        // A missing code means no line of this layer was read with a known code in
                        // the line pass; the table's rows are then skipped with zero counts.
                        if (pFeatClass != null && m_LineLayers.ContainsKey(strYsdm))
                        {
                            Dictionary<int, MyLine> dicPolyline = m_LineLayers[strYsdm];
                            ExportLine(tableName, pFeatClass, dicPolyline);
                        }
                        else
                        {
                            this.ReadToTableEnd();
                            if (layer != null)
                            {
                                FinishImport(this.GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                            }
                        }
                    }
                    else if (layer.LayerType == EnumLayerType.enumLayerTypePolygon)
                    {
                        if (pFeatClass != null && m_PolygonLayers.ContainsKey(strYsdm))
                        {
                            Dictionary<int, MyPolygon> dicPolygon = m_PolygonLayers[strYsdm];
                            // The polygon export needs the arcs of a paired line layer found by
                            // layer name, plus any lines filed under the polygon's own code. A
                            // missing pairing leaves strLineYsdm empty, so an empty dictionary is
                            // used.
                            string strLineLayer = VCTReader.GetLineLayer(layer.LayerName);
                            string strLineYsdm = "";
                            if (strLineLayer != "")
                            {
                                foreach (MyLayer l in m_LayerStructs.Values)
                                {
                                    if (l.LayerName == strLineLayer)
                                    {
                                        strLineYsdm = l.YSDM;
                                        break;
                                    }
                                }
                            }
                            Dictionary<int, MyLine> dicLine = new Dictionary<int, MyLine>();
                            if (m_LineLayers.ContainsKey(strLineYsdm))
                            {
                                dicLine = m_LineLayers[strLineYsdm];
                            }
                            Dictionary<int, MyLine> dicXtraLine = new Dictionary<int, MyLine>();
                            if (m_LineLayers.ContainsKey(strYsdm))
                            {
                                dicXtraLine = m_LineLayers[strYsdm];
                            }
                            // When the paired line layer has the polygon's own feature code, the
                            // same dictionary is passed as both dicLine and dicXtraLine.
                            ExportPoly(tableName, pFeatClass, dicPolygon, dicLine, dicXtraLine);
                        }
                        else
                        {
                            this.ReadToTableEnd();
                            FinishImport(this.GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is shown and the exception goes no further, so ReadVCTAttribute
                // carries on with its loop.
                ShowProgress("读取" + tableName + "属性错误" + ex.Message);
            }
        }

        /// <summary>
        /// Appends a parameter with the given OLE DB type and initial value; its position in the
        /// collection is all that links it to a ? in the statement.
        /// </summary>
        private void AddParameter(OleDbCommand cmd, OleDbType dbType, object value)
        {
            OleDbParameter par = cmd.CreateParameter();

            par.OleDbType = dbType;
            par.Value = value;

            cmd.Parameters.Add(par);
        }

        /// <summary>
        /// Wraps a table or column name in brackets for Jet SQL and doubles any closing bracket, so
        /// A]B becomes [A]]B].
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Makes a SQL text literal: null becomes '' and each single quote is doubled, so it's
        /// becomes 'it''s'.
        /// </summary>
        private static string QuoteText(string text)
        {
            return "'" + (text == null ? "" : text.Replace("'", "''")) + "'";
        }
    }
}
