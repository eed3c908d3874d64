/*
 * Exports feature classes, keyed by element code (ysdm), to one GB2312 text file in fixed
 * sections: header, feature codes, table structure, points, lines, polygons, annotations and
 * attributes. ExecuteWrite runs the section writers in that order. Attribute rows, some polygon
 * records and annotation attribute rows go first to three temporary text files, which are later
 * copied into the main file. Polygons are either written ring by ring as lines, or matched to
 * boundary lines from geoprocessing in a temporary file geodatabase and chained end to end into
 * signed id lists. Line dictionaries and the shared m_nStartBsm counter carry state between
 * sections.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections;

using ESRI.ArcGIS.ADF;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;

namespace VCTBiz
{
    /// <summary>
    /// Holds the output writers, temp file paths, identifier counter and line dictionaries for one
    /// export. Callers set the properties and then call ExecuteWrite. Each ExecuteWrite call
    /// reopens the writers in Init and releases them in Finish, so the writers are only valid while
    /// a run is in progress.
    /// </summary>
    public class ClsVCTWriter
    {
        #region Define
        /// <summary>
        /// Comma placed between values on one output line, matching the Separator entry written in
        /// the header. The char form is used inside format strings and the string form in
        /// concatenation.
        /// </summary>
        const char m_cSeparator = ',';
        const string m_sSeparator = ",";
        #endregion

        #region Class

        /// <summary>
        /// Plain record pairing a polygon's OID and BSM with its attribute line and label point
        /// text; -1 marks an id that has not been set.
        /// </summary>
        public class PolyFeat
        {
            public string Attribute = string.Empty;
            public string LableXY = string.Empty;
            public int BSM = -1;
            public int OID = -1;
            public PolyFeat(int oid, int bsm, string attri, string lableXY)
            {
                OID = oid;
                BSM = bsm;
                Attribute = attri;
                LableXY = lableXY;

            }
        }
        /// <summary>
        /// Ends, midpoint and ids of one boundary line, used by GroupOIDs and its helpers to chain
        /// lines into rings. FirstPt and EndPt follow vertex order. A negative id in a polygon's
        /// list means the line is walked from EndPt back to FirstPt.
        /// </summary>
        public class LineFeat
        {
            public SystemPoint FirstPt;//逻辑起始点
            public SystemPoint EndPt;//逻辑结束点
            /// <summary>
            /// Only the five-argument constructor sets it; lines built by InitLineClassSpecial
            /// leave it null.
            /// </summary>
            public SystemPoint MidPt;//图形的中心点
            /// <summary>
            /// bsm is the identifier written to the line record; oid is the source feature OID, or
            /// -1 for edges made by PolygonToLine.
            /// </summary>
            public int bsm = -1;
            public int oid = -1;
            public LineFeat(SystemPoint fstPt, SystemPoint endPt, int nBsm, int nOid)
            {
                bsm = nBsm;
                oid = nOid;
                FirstPt = fstPt;
                EndPt = endPt;
            }
            public LineFeat(SystemPoint fstPt, SystemPoint endPt, SystemPoint midPt, int nBsm, int nOid)
            {
                bsm = nBsm;
                oid = nOid;
                FirstPt = fstPt;
                EndPt = endPt;
                MidPt = midPt;
            }
        }

        /// <summary>
        /// Managed coordinate pair used by IsPointEqual and GetPartIndex when endpoints are
        /// compared during chaining.
        /// </summary>
        public class SystemPoint
        {
            public double X;
            public double Y;

            public SystemPoint(double x, double y)
            {
                X = x;
                Y = y;
            }

        }

        #endregion

        #region delegate
        /// <summary>
        /// Signature of the handler that receives each progress or error message.
        /// </summary>
        public delegate void LogMessageHandler(string msg);
        #endregion

        #region event
        /// <summary>
        /// Raised by LogMsg for every message; with no subscriber the messages are dropped.
        /// </summary>
        public event LogMessageHandler eventLogMsg;
        #endregion
        #region Privates

        private string m_vctPath = string.Empty;
        //这三类临时文件路径
        private string AttriPath = string.Empty;
        private string PolyPath = string.Empty;
        private string ZJPath = string.Empty;
        /// <summary>
        /// Every writer that assigns a new BSM post-increments this counter, so identifiers stay
        /// unique across all layers of one run. Ring lines and PolygonToLine edges always draw from
        /// it, even when ResetBSM is false and features keep their stored BSM.
        /// </summary>
        private int m_nStartBsm = 10000000;//地类界线成面时使用的标识码起始数（多任务运行时避免标识码重复）

        /// <summary>
        /// m_VctWriter writes the final file. The other three buffer attribute rows, polygon
        /// records and annotation attribute rows, and each is closed and set to null once its file
        /// has been copied into the main file.
        /// </summary>
        private StreamWriter m_VctWriter = null;
        private StreamWriter m_AttrWriter = null;
        private StreamWriter m_PolygonWriter = null;
        private StreamWriter m_ZJWriter = null;
        private VCTHelper m_VCTHelper = null;

        /// <summary>
        /// Element code to feature class. Every section iterates these keys, and their enumeration
        /// order sets the order of feature codes and table structures.
        /// </summary>
        IDictionary<string, IFeatureClass> m_dicYsdmFeatCls;
        /// <summary>
        /// Line dictionaries keyed by source OID. InitLineClass fills them while the line section
        /// runs, and the five-argument TopoProcess reads them during the polygon section. They stay
        /// null when their line layer is absent and are cleared after the polygon section.
        /// </summary>
        IDictionary<int, LineFeat> m_dicXZQJX;
        IDictionary<int, LineFeat> m_dicDLJX;
        IDictionary<int, LineFeat> m_dicJZX;

        //处理拓扑时产生一个临时数据库
        IWorkspace m_TmpWorkspace;
        /// <summary>
        /// Caps how many messages of each error kind one layer logs; skipped features are still
        /// counted past the cap.
        /// </summary>
        int MaxErrCount = 30;

        bool m_bResetBSM = true;//是否重置标识码
        /// <summary>
        /// Together with AllPolyToLine it decides, in WriteVCTPolygon, whether the six ring-to-line
        /// layers go through PolygonToLine or are written ring by ring.
        /// </summary>
        bool m_bCreateTopoLine = false;//是否仅生成所有边界（土地图斑、用途扩区等都不分割）

        //所有面要素是否都成线
        bool m_bAllPolyToLine = true;

        /// <summary>
        /// Set only through TemporaryDirectory. When it is empty, the system temp path holds the
        /// three text files and the temporary geodatabase.
        /// </summary>
        string m_strTmpDirectory = string.Empty;//当使用shapefile路径时，使用此目录

        /// <summary>
        /// Lines written to each temp file since its last periodic flush.
        /// </summary>
        int attricount = 0, polycount = 0, zjcount = 0;
        #endregion
        #region Properties

        /// <summary>
        /// Write-only, default true. When true, the three layers that have boundary line layers are
        /// written ring by ring as lines instead of being built from those line layers.
        /// </summary>
        public bool AllPolyToLine
        {
            set { m_bAllPolyToLine = value; }
        }
        public bool ResetBSM
        {
            get
            { return m_bResetBSM; }
            set
            { m_bResetBSM = value; }
        }
        public bool CreateTopoLine
        {
            get
            { return m_bCreateTopoLine; }
            set
            { m_bCreateTopoLine = value; }
        }

        public string TemporaryDirectory
        {
            get
            { return m_strTmpDirectory; }
            set
            {
                // A path that does not exist is ignored without any message, and the previous
                // value stays.
                if (Directory.Exists(value))
                    m_strTmpDirectory = value;
            }
        }
        /// <summary>
        /// m_Tolerance is the point-equality tolerance for chaining, and m_SearchRadius is the
        /// hit-test radius in GetPartIndex. WriteVCTHead overwrites both from the spatial
        /// reference, and these initial values remain when the reference is neither projected nor
        /// geographic.
        /// </summary>
        double m_Tolerance = 0.01; //和高斯投影有关 0.0000000001
        double m_SearchRadius = 0.001;//和高斯投影有关 1
        #endregion

        #region By Main

        /// <summary>
        /// Stores the dictionary and output path only. Nothing is opened until ExecuteWrite runs.
        /// </summary>
        public ClsVCTWriter(IDictionary<string, IFeatureClass> dicYSDMFeatureClass, string strVCTPath)
        {

            m_dicYsdmFeatCls = dicYSDMFeatureClass;
            m_vctPath = strVCTPath;
        }


        /// <summary>
        ///  获取可写入对象，设置好属性值，调用该方法开始导出
        /// </summary>
        /// <returns></returns>
        public bool ExecuteWrite()
        {
            // The order of steps is fixed. The line section must run before the polygon section,
            // because the polygon section reads the line dictionaries and also writes LineEnd. A
            // step that returns false ends the run after Finish closes the writers and deletes the
            // temp workspace. Exceptions from the polygon, annotation and attribute steps, which
            // have no catch of their own, are not caught here and propagate to the caller.
            DateTime d1 = DateTime.Now;
            if (!Init())
            {
                Finish();
                return false;
            }

            if (!WriteVCTHead())
            {
                Finish();
                return false;
            }
            if (!WriteVCTFeatureCode())
            {
                Finish();
                return false;
            }
            if (!WriteVCTTableStructure())
            {
                Finish();
                return false;
            }
            if (!WriteVCTPoint())
            {
                Finish();
                return false;
            }
            if (!WriteVCTLine())
            {
                Finish();
                return false;
            }
            // WriteVCTPolygon returns false only when the temporary file geodatabase cannot be
            // created.
            if (!WriteVCTPolygon())
            {
                Finish();
                return false;
            }
            if (!WriteVCTAnnotation())
            {
                Finish();
                return false;
            }
            if (!WriteVCTAttribute())
            {
                Finish();
                return false;
            }
            // Finish runs on success as well. The log line reports the hours, minutes and seconds
            // of the whole run.
            Finish();
            TimeSpan t2 = DateTime.Now - d1;
            LogMsg("\r\n-------------------------------------------------------------------------------");
            this.LogMsg(string.Format("导出完成,总耗时:{0}小时{1}分{2}秒", t2.Hours, t2.Minutes, t2.Seconds));
            return true;
        }
        //初始化文件流
        private bool Init()
        {
            try
            {
                LogMsg("正在初始化VCT导出引擎");
                // The main file is overwritten, not appended, and written in GB2312, the same
                // encoding WriteFile uses to read the temp files back.
                m_VctWriter = new StreamWriter(m_vctPath, false, Encoding.GetEncoding("GB2312"));
                // The temp files go to TemporaryDirectory when it is set, else to the user temp
                // path. Their names are fixed, so each run overwrites the previous run's files.
                string strUserTemp = Path.GetTempPath();
                if (m_strTmpDirectory != string.Empty)
                    strUserTemp = m_strTmpDirectory;

                AttriPath = Path.Combine(strUserTemp, "Attribute.txt");
                m_AttrWriter = new StreamWriter(AttriPath, false, Encoding.GetEncoding("GB2312"));
                PolyPath = Path.Combine(strUserTemp, "Polygon.txt");
                m_PolygonWriter = new StreamWriter(PolyPath, false, Encoding.GetEncoding("GB2312"));
                ZJPath = Path.Combine(strUserTemp, "ZJ.txt");
                m_ZJWriter = new StreamWriter(ZJPath, false, Encoding.GetEncoding("GB2312"));
                m_VCTHelper = new VCTHelper();
                // Counters are reset so a repeated run on the same object starts its periodic
                // flushing from zero.
                attricount = 0; polycount = 0; zjcount = 0;
                // With ResetBSM the numbering restarts at 1. Without it the counter keeps its
                // current value and is used only for ring lines and PolygonToLine edges.
                if (m_bResetBSM)
                    m_nStartBsm = 1;
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("初始化VCT导出引擎失败：" + ex.Message);
                return false;
            }

        }
        //写VCT文件的头文件
        private bool WriteVCTHead()
        {
            try
            {
                LogMsg("正在导出VCT文件头HeadBegin部分");

                IFeatureClass pFeatureClass = null;
                string strLastYSDM = string.Empty;
                // Picks the layer whose extent and spatial reference go into the header: the first
                // key met that equals one of the three listed codes, or the last key enumerated if
                // none matches. An empty dictionary leaves strLastYSDM empty, the lookup throws,
                // and the header step fails.
                foreach (string s in m_dicYsdmFeatCls.Keys)
                {
                    if (s == "2001010100")
                    {
                        pFeatureClass = m_dicYsdmFeatCls[s];
                        break;
                    }
                    else if (s == "2006010100")
                    {
                        pFeatureClass = m_dicYsdmFeatCls[s];
                        break;
                    }
                    else if (s == "1000600100")
                    {
                        pFeatureClass = m_dicYsdmFeatCls[s];
                        break;
                    }
                    else
                        strLastYSDM = s;
                }
                if (pFeatureClass == null)
                    pFeatureClass = m_dicYsdmFeatCls[strLastYSDM];

                StringBuilder sb = new StringBuilder();
                sb.AppendLine("HeadBegin");
                sb.AppendLine("Datamark:LANDUSE.VCT");
                sb.AppendLine("Version:2.0");
                string Unit = "M";
                string strMeridian = "120";
                IGeoDataset pGeoDataset = (IGeoDataset)pFeatureClass;
                IEnvelope pEnvelope = pGeoDataset.Extent;
                ISpatialReference pSpatialReference = pGeoDataset.SpatialReference;
                // Projected data gives unit M and a meridian truncated to a whole number, so 117.5
                // becomes 117, with tolerance 0.01 and search radius 1. Geographic data gives unit
                // D, keeps the meridian text 120, and uses tolerance 1e-10 and radius 0.001.
                if (pSpatialReference is IProjectedCoordinateSystem)
                {
                    Unit = "M";
                    ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem pProjectCoordinateSys = (ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem)pSpatialReference;
                    strMeridian = ((int)pProjectCoordinateSys.get_CentralMeridian(true)).ToString();

                    m_Tolerance = 0.01;
                    m_SearchRadius = 1;

                }
                else if (pSpatialReference is IGeographicCoordinateSystem)
                {
                    Unit = "D";
                    m_Tolerance = 0.0000000001;
                    m_SearchRadius = 0.001;
                }

                // The remaining header lines are constants except Unit, Meridian, the extent
                // written with six decimals, and the current date written as year, month and day
                // padded to eight digits.
                DateTime dt = DateTime.Now;
                sb.AppendLine(string.Concat("Unit:", Unit));
                sb.AppendLine("Dim:2");
                sb.AppendLine("Topo:1");
                sb.AppendLine("Coordinate:M");
                sb.AppendLine("Projection:Gauss-Kruger");
                sb.AppendLine("Spheroid:Krassovesky Spheroid");
                sb.AppendLine("Parameters:6378140,6356755");
                sb.AppendLine(string.Concat("Meridian:", strMeridian));
                sb.AppendLine(string.Concat("MinX:", pEnvelope.XMin.ToString("F6")));
                sb.AppendLine(string.Concat("MinY:", pEnvelope.YMin.ToString("F6")));
                sb.AppendLine(string.Concat("MaxX:", pEnvelope.XMax.ToString("F6")));
                sb.AppendLine(string.Concat("MaxY:", pEnvelope.YMax.ToString("F6")));
                sb.AppendLine("Scale:10000");
                sb.AppendLine(string.Concat("Date:", string.Format("{0:D4}{1:D2}{2:D2}", dt.Year, dt.Month, dt.Day)));
                sb.AppendLine("Separator:,");
                sb.AppendLine("HeadEnd");

                // The header is built in memory, written in one call, then flushed.
                m_VctWriter.Write(sb.ToString());
                Flush();
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导出HeadBegin部分失败：" + ex.Message);
                return false;
            }
        }
        //成果属性代码
        private bool WriteVCTFeatureCode()
        {
            try
            {
                string str = string.Empty;
                string Layer = string.Empty;
                string LayerType = string.Empty;
                string Layername = string.Empty;

                LogMsg("正在导出FeatureCodeBegin部分");
                WriteLine("FeatureCodeBegin");
                // One line per key: code, display name, layer type, three constant zeros, then the
                // table name. Every annotation layer gets the table name ZJ, so all of them share
                // one attribute table.
                foreach (string sQuery in m_dicYsdmFeatCls.Keys)
                {
                    str = sQuery + m_sSeparator;
                    Layer = m_VCTHelper.YSDM2Lyr(sQuery);
                    Layername = m_VCTHelper.YSDM2LyrCHS(sQuery);
                    str += Layername + m_sSeparator;
                    LayerType = m_VCTHelper.YSDM2LyrType(sQuery);
                    str += LayerType + m_sSeparator;
                    str += "0,0,0,";

                    if (LayerType == "Annotation")
                    {
                        str += "ZJ";
                    }
                    else
                    {
                        str += Layer;
                    }
                    WriteLine(str);

                }
                WriteLine("FeatureCodeEnd");
                Flush();
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导出FeatureCodeBegin部分失败：" + ex.Message);
                return false;
            }
        }
        //定义Table的字段
        private bool WriteVCTTableStructure()
        {
            try
            {
                bool bHasZJ = false;
                string strLayerType = string.Empty;
                string strAttriName = string.Empty;
                LogMsg("正在导出TableStructBegin部分");
                WriteLine("TableStructureBegin");

                // Writes one field list per table. All annotation layers map to the ZJ table, so
                // only the first annotation layer in enumeration order supplies its field
                // descriptions.
                foreach (string strQuery in m_dicYsdmFeatCls.Keys)
                {
                    strLayerType = m_VCTHelper.YSDM2LyrType(strQuery);

                    if (strLayerType == "Annotation")
                    {
                        if (bHasZJ) continue;
                        strAttriName = "ZJ";
                        WriteFields(strAttriName, m_dicYsdmFeatCls[strQuery]);

                        bHasZJ = true;
                    }
                    else
                    {
                        strAttriName = m_VCTHelper.YSDM2Lyr(strQuery);
                        WriteFields(strAttriName, m_dicYsdmFeatCls[strQuery]);
                    }


                }
                WriteLine("TableStructureEnd");
                Flush();
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导出TableStructBegin部分失败：" + ex.Message);
                return false;
            }
        }
        #endregion

        #region 图形要素

        /// <summary>
        ///  导出点
        /// </summary>
        /// <returns></returns>
        private bool WriteVCTPoint()
        {

            try
            {
                // Only codes from YSDMOfPoint that are also in the dictionary are written, in the
                // helper's order. A layer failure is logged inside writepoint and does not stop
                // the section.
                DateTime dtTemp = DateTime.Now;
                WriteLine("PointBegin");

                foreach (string s in m_VCTHelper.YSDMOfPoint)
                {
                    if (m_dicYsdmFeatCls.ContainsKey(s))
                        writepoint(s, m_dicYsdmFeatCls[s]);
                }

                WriteLine("PointEnd");
                TimeSpan t_sum = DateTime.Now - dtTemp;

                LogMsg(string.Format("所有点层导出结束,总耗时:{0}小时{1}分{2}秒", t_sum.Hours, t_sum.Minutes, t_sum.Seconds));
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导出PointBegin失败：" + ex.Message);
                return false;
            }
        }
        //导出线
        private bool WriteVCTLine()
        {
            try
            {
                DateTime dtTemp = DateTime.Now;
                // LineBegin is opened here, but LineEnd is written by WriteVCTPolygon, because
                // polygon layers exported as rings or PolygonToLine edges add their lines to this
                // section first.
                WriteLine("LineBegin");

                // For the three boundary line codes, writepolyline also fills the line
                // dictionaries that TopoProcess reads later.
                foreach (string s in m_VCTHelper.YSDMOfLine)
                {
                    if (m_dicYsdmFeatCls.ContainsKey(s))
                        writepolyline(s, m_dicYsdmFeatCls[s]);

                }

                TimeSpan t_sum = DateTime.Now - dtTemp;
                LogMsg(string.Format("所有线层导出结束,总耗时:{0}小时{1}分{2}秒", t_sum.Hours, t_sum.Minutes, t_sum.Seconds));
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导出PointBegin失败：" + ex.Message);
                return false;
            }
        }

        //导出面
        private bool WriteVCTPolygon()
        {
            DateTime dtTemp = DateTime.Now;

            string strErrMessage = "";

            // The temporary file geodatabase holds every Identity and PolygonToLine output. It
            // stays open in m_TmpWorkspace until Finish deletes it.
            m_TmpWorkspace = CreateTmpFGDB(ref strErrMessage);
            if (m_TmpWorkspace == null)
            {
                LogMsg(strErrMessage);
                return false;
            }
            //预留地成线
            if (m_dicYsdmFeatCls.ContainsKey("1000780000"))
            {
                // With both flags true, PolygonToLine splits these polygons into edges that are
                // each written once, and the polygon records list those edges. Otherwise
                // write_pdt_kfyq_jbnt makes every ring of every polygon its own line, so a
                // boundary shared by two polygons is written twice. The same choice applies to
                // each of the six codes below.
                if (m_bAllPolyToLine && m_bCreateTopoLine)
                    TopoProcess("1000780000", m_dicYsdmFeatCls["1000780000"], "pdtjx");
                else//按地物分解，面层次导出
                    write_pdt_kfyq_jbnt("1000780000", m_dicYsdmFeatCls["1000780000"]);
            }
            //编辑地类成线
            if (m_dicYsdmFeatCls.ContainsKey("2099010000"))
            {
                if (this.m_bAllPolyToLine && m_bCreateTopoLine)
                    TopoProcess("2099010000", m_dicYsdmFeatCls["2099010000"], "kfyqjx");
                else//按地物分解，面层次导出
                    write_pdt_kfyq_jbnt("2099010000", m_dicYsdmFeatCls["2099010000"]);
            }
            //补划图斑
            if (m_dicYsdmFeatCls.ContainsKey("2005010400"))
            {
                if (m_bAllPolyToLine && m_bCreateTopoLine)
                    TopoProcess("2005010400", m_dicYsdmFeatCls["2005010400"], "bhtbjx");

                else//按地物分解，往外套其他图斑 
                    write_pdt_kfyq_jbnt("2005010400", m_dicYsdmFeatCls["2005010400"]);
            }
            //补划坡
            if (m_dicYsdmFeatCls.ContainsKey("2005010200"))
            {
                if (m_bAllPolyToLine && m_bCreateTopoLine)
                    TopoProcess("2005010200", m_dicYsdmFeatCls["2005010200"], "bhpjx");

                else//按地物分解，往外套其他图斑 
                    write_pdt_kfyq_jbnt("2005010200", m_dicYsdmFeatCls["2005010200"]);
            }
            //补划块
            if (m_dicYsdmFeatCls.ContainsKey("2005010300"))
            {
                if (m_bAllPolyToLine && m_bCreateTopoLine)
                    TopoProcess("2005010300", m_dicYsdmFeatCls["2005010300"], "bhkjx");

                else//按地物分解，往外套其他图斑 
                    write_pdt_kfyq_jbnt("2005010300", m_dicYsdmFeatCls["2005010300"]);
            }
            //补划权
            if (m_dicYsdmFeatCls.ContainsKey("2005010100"))
            {
                if (m_bAllPolyToLine && m_bCreateTopoLine)
                    TopoProcess("2005010100", m_dicYsdmFeatCls["2005010100"], "bhqjx");
                else//按地物分解，往外套其他图斑 
                    write_pdt_kfyq_jbnt("2005010100", m_dicYsdmFeatCls["2005010100"]);

            }
            // These three codes have boundary line layers. With AllPolyToLine they are written
            // ring by ring here, inside the line section; without it they are built later by
            // writepolygon from their boundary lines.
            if (m_dicYsdmFeatCls.ContainsKey("1000600100"))
            {
                if (m_bAllPolyToLine)
                    write_pdt_kfyq_jbnt("1000600100", m_dicYsdmFeatCls["1000600100"]);
            }

            if (m_dicYsdmFeatCls.ContainsKey("2001010100"))
            {
                if (m_bAllPolyToLine)
                    write_pdt_kfyq_jbnt("2001010100", m_dicYsdmFeatCls["2001010100"]);
            }
            if (m_dicYsdmFeatCls.ContainsKey("2006010100"))
            {
                if (m_bAllPolyToLine)
                    write_pdt_kfyq_jbnt("2006010100", m_dicYsdmFeatCls["2006010100"]);
            }

            // Closing the line section here means every line written above, including ring lines
            // and PolygonToLine edges, lands inside it.
            WriteLine("LineEnd");
            WriteLine("PolygonBegin");

            // The polygon temp writer must be closed before WriteFile reopens the file for
            // reading. It is set to null, so no AddPolygon call may follow in this run.
            m_PolygonWriter.Flush();
            m_PolygonWriter.Close();
            m_PolygonWriter.Dispose();
            m_PolygonWriter = null;
            WriteFile(PolyPath);

            // Records from writepolygon go straight to the main file, after the copied temp
            // polygons, because the line section is already closed.
            if (!m_bAllPolyToLine)
            {//行政区划、地类图斑、宗地按界线拓扑成面
                if (m_dicYsdmFeatCls.ContainsKey("1000600100"))
                    writepolygon("1000600100", m_dicYsdmFeatCls["1000600100"]);
                if (m_dicYsdmFeatCls.ContainsKey("2001010100"))
                    writepolygon("2001010100", m_dicYsdmFeatCls["2001010100"]);
                if (m_dicYsdmFeatCls.ContainsKey("2006010100"))
                    writepolygon("2006010100", m_dicYsdmFeatCls["2006010100"]);
            }

            // The line dictionaries are needed only while topology is built, and are emptied here
            // to release memory.
            if (m_dicDLJX != null)
                m_dicDLJX.Clear();
            if (m_dicXZQJX != null)
                m_dicXZQJX.Clear();
            if (m_dicJZX != null)
                m_dicJZX.Clear();

            WriteLine("PolygonEnd");
            this.Flush();
            TimeSpan t_sum = DateTime.Now - dtTemp;
            LogMsg(string.Format("所有面层导出结束,总耗时:{0}小时{1}分{2}秒", t_sum.Hours, t_sum.Minutes, t_sum.Seconds));

            return true;
        }

        //导出注记
        private bool WriteVCTAnnotation()
        {
            DateTime dtTemp = DateTime.Now;

            WriteLine("AnnotationBegin");
            // Annotation records go to the main file, while their attribute rows go to the ZJ temp
            // file through AddZJ.
            foreach (string s in m_VCTHelper.YSDMOfAnno)
            {
                if (m_dicYsdmFeatCls.ContainsKey(s))
                    writeannotation(s, m_dicYsdmFeatCls[s]);

            }
            WriteLine("AnnotationEnd");

            TimeSpan t_sum = DateTime.Now - dtTemp;
            LogMsg(string.Format("所有注记层导出结束,总耗时:{0}小时{1}分{2}秒", t_sum.Hours, t_sum.Minutes, t_sum.Seconds));

            return true;
        }


        /// <summary>
        /// 导出属性表  写到Attribute 里 
        /// </summary>
        /// <returns></returns>
        private bool WriteVCTAttribute()
        {
            DateTime dtTemp = DateTime.Now;
            LogMsg("正在导出属性部分");

            WriteLine("AttributeBegin");

            // The attribute temp writer is closed before its file is read back. Rows from every
            // layer are copied in the order they were written, each table opened by its name line
            // and closed by TableEnd.
            m_AttrWriter.Flush();
            m_AttrWriter.Close();
            m_AttrWriter.Dispose();
            m_AttrWriter = null;
            WriteFile(AttriPath);

            m_ZJWriter.Flush();
            m_ZJWriter.Close();
            m_ZJWriter.Dispose();
            m_ZJWriter = null;
            // The ZJ table is written only when AddZJ stored at least one row. Its name line and
            // TableEnd are written here around the copied rows, because annotation writing buffers
            // no table header.
            if (m_HasZJ)
            {
                WriteLine("ZJ");
                WriteFile(ZJPath);
                WriteLine("TableEnd");
            }

            WriteLine("AttributeEnd");
            this.Flush();

            TimeSpan t_sum = DateTime.Now - dtTemp;
            LogMsg(string.Format("属性部分导出结束,总耗时:{0}小时{1}分{2}秒", t_sum.Hours, t_sum.Minutes, t_sum.Seconds));

            return true;
        }


        #endregion
        #region 导出各种几何类型

        /// <summary>
        /// Writes one point layer. Field indexes are looked up once, then each feature yields an
        /// attribute row whose first value is the BSM, plus a five-line point record. Any exception
        /// logs and returns false, and rows and records already written stay.
        /// </summary>
        private bool writepoint(string ysdm, IFeatureClass pPointClass)//点
        {
            string strLayerName = m_VCTHelper.YSDM2Lyr(ysdm);
            string strLayerNameCHS = m_VCTHelper.YSDM2LyrCHS(ysdm);
            // The first field in the list is treated as the BSM field. Every later field is
            // written as text, and a missing field is written as blank.
            string[] arrFields = m_VCTHelper.Lyr2Fields(strLayerName);

            LogMsg("正在导出" + strLayerNameCHS);

            int nExportFeatNum = 0;   //导出的要素个数
            int nAllCount = 0;
            try
            {
                IList<int> listFieldIndex = new List<int>();

                for (int i = 0; i < arrFields.GetLength(0); i++)
                {
                    listFieldIndex.Add(pPointClass.FindField(arrFields[i]));
                }
                int nLength = listFieldIndex.Count;

                IPoint pPoint = null;

                int nBsm = -1;
                // The table name line opens this layer's block in the attribute temp file;
                // TableEnd closes it after the loop.
                AddAttribute(strLayerName);

                nAllCount = pPointClass.FeatureCount(null);
                IFeatureCursor pCursor = pPointClass.Search(null, true);
                IFeature pFeature = null;
                int nError = 0;
                int nErrorIgnored = 0;
                while ((pFeature = pCursor.NextFeature()) != null)
                {
                    string sAttri = string.Empty;
                    //取得该点要素的属性
                    for (int i = 0; i < nLength; i++)
                    {
                        if (i > 0)
                        {
                            sAttri += m_sSeparator + GetValue2String(pFeature, listFieldIndex[i]);
                        }
                        else
                        {
                            // With ResetBSM the counter advances even for features later skipped
                            // for an empty shape, so exported BSMs can have gaps. Without it the
                            // stored value is used, and a missing or unreadable field gives -1.
                            // With an empty field list nBsm stays -1 and every feature is skipped.
                            if (m_bResetBSM)
                                nBsm = m_nStartBsm++;
                            else
                                nBsm = GetBSM(pFeature, listFieldIndex[i]);
                            sAttri += nBsm;
                        }
                    }
                    // A BSM of zero or below drops the feature entirely, with no attribute row and
                    // no record.
                    if (nBsm <= 0)
                    {
                        nErrorIgnored++;
                        if (nErrorIgnored <= MaxErrCount)
                            LogMsg("标识码为空");

                        continue;
                    }

                    pPoint = pFeature.Shape as IPoint;
                    if (pPoint == null || pPoint.IsEmpty)
                    {
                        nError++;
                        if (nError <= MaxErrCount)
                            LogMsg("标识码为" + nBsm + "的要素图形为空");
                        continue;
                    }

                    // Record layout: BSM, element code, display name, the constant 1, then x,y
                    // with six decimals, so 500123.5 is written as 500123.500000.
                    AddAttribute(sAttri);
                    WriteLine(nBsm.ToString());
                    WriteLine(ysdm);
                    WriteLine(strLayerNameCHS);
                    WriteLine("1");
                    WriteLine(string.Format("{0:F6}{1}{2:F6}", pPoint.X, m_cSeparator, pPoint.Y));

                    nExportFeatNum++;
                }
                this.Flush();
                AddAttribute("TableEnd");

                LogMsg(string.Format("导出结束,总{0}要素,成功导出{1}要素", nAllCount, nExportFeatNum));
                ComReleaser.ReleaseCOMObject(pCursor);
                pCursor = null;
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导出" + strLayerNameCHS + "失败：" + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Two codes are written here directly as plain lines. Three boundary codes go through
        /// InitLineClass, which writes the same kind of records and also fills a line dictionary.
        /// Any other code gets only an empty attribute table, with a name line and TableEnd.
        /// </summary>
        private bool writepolyline(string ysdm, IFeatureClass pLineClass)//没有机制保证线文件中标识码的唯一性
        {
            string strLayerName = m_VCTHelper.YSDM2Lyr(ysdm);
            string strLayerNameCHS = m_VCTHelper.YSDM2LyrCHS(ysdm);
            string[] arrFields = m_VCTHelper.Lyr2Fields(strLayerName);

            try
            {
                AddAttribute(strLayerName);

                if (ysdm == "2001020100" || ysdm == "1000710000")//普通线
                {
                    LogMsg("正在导出" + strLayerNameCHS);
                    IList<int> listFieldIndex = new List<int>();

                    for (int i = 0; i < arrFields.GetLength(0); i++)
                    {
                        listFieldIndex.Add(pLineClass.FindField(arrFields[i]));
                    }
                    int nLength = listFieldIndex.Count;

                    IPolyline pLine = null;
                    IPointCollection pPointCollection = null;
                    IPoint pPoint = null;
                    int nPointNum = 0;

                    int nBsm = -1;
                    int nExportFeatNum = 0;   //导出的要素个数

                    int nAllCount = pLineClass.FeatureCount(null);
                    IFeatureCursor pCursor = pLineClass.Search(null, true);
                    IFeature pFeature = null;
                    int nErrorIgnored = 0;
                    int nError = 0;

                    while ((pFeature = pCursor.NextFeature()) != null)
                    {
                        string sAttri = string.Empty;
                        //取得该线要素的属性
                        for (int i = 0; i < nLength; i++)
                        {
                            if (i > 0)
                            {
                                sAttri += m_sSeparator + GetValue2String(pFeature, listFieldIndex[i]);
                            }
                            else
                            {
                                if (m_bResetBSM)
                                    nBsm = m_nStartBsm++;
                                else
                                    nBsm = GetBSM(pFeature, listFieldIndex[i]);
                                sAttri += nBsm;
                            }
                        }
                        if (nBsm <= 0)
                        {
                            nErrorIgnored++;
                            if (nErrorIgnored <= MaxErrCount)
                                LogMsg(string.Format("标识码为空"));
                            continue;
                        }
                        // ShapeCopy gives a separate geometry, so the shape stays usable while the
                        // recycling cursor moves on.
                        pLine = pFeature.ShapeCopy as IPolyline;
                        if (pLine == null || pLine.IsEmpty)
                        {
                            nError++;
                            if (nError < MaxErrCount)
                                LogMsg(string.Format("图形为空,标识码{0}", nBsm));
                            continue;
                        }

                        // Line record layout: BSM, code, name, the constant 1, the vertex count,
                        // then one x,y line per vertex across all parts.
                        AddAttribute(sAttri);
                        WriteLine(nBsm.ToString());
                        WriteLine(ysdm);
                        WriteLine(strLayerNameCHS);
                        WriteLine("1");
                        pPointCollection = pLine as IPointCollection;
                        nPointNum = pPointCollection.PointCount;
                        WriteLine(nPointNum.ToString());
                        for (int i = 0; i < nPointNum; i++)
                        {
                            pPoint = pPointCollection.get_Point(i);
                            WriteLine(string.Format("{0:F6}{1}{2:F6}", pPoint.X, m_cSeparator, pPoint.Y));
                        }

                        nExportFeatNum++;
                    }
                    ComReleaser.ReleaseCOMObject(pCursor);
                    pCursor = null;
                    LogMsg(string.Format("导出结束,总{0}要素,成功导出{1}要素", nAllCount, nExportFeatNum));
                }
                else if (ysdm == "2001040000")
                {
                    // Capacity is preset to the feature count. The dictionary is keyed by OID,
                    // which the Identity output's FID field later refers back to.
                    IFeatureClass pNewClass = m_dicYsdmFeatCls[ysdm];
                    int nLineCount = pNewClass.FeatureCount(null);
                    m_dicDLJX = new Dictionary<int, LineFeat>(nLineCount);
                    InitLineClass(ysdm, pNewClass, ref m_dicDLJX);
                }
                else if (ysdm == "1000600200")
                {
                    IFeatureClass pNewClass = m_dicYsdmFeatCls[ysdm];
                    int nLineCount = pNewClass.FeatureCount(null);

                    m_dicXZQJX = new Dictionary<int, LineFeat>(nLineCount);
                    InitLineClass(ysdm, m_dicYsdmFeatCls[ysdm], ref m_dicXZQJX);

                }
                else if (ysdm == "2006020100")
                {
                    IFeatureClass pNewClass = m_dicYsdmFeatCls[ysdm];
                    int nLineCount = pNewClass.FeatureCount(null);
                    m_dicJZX = new Dictionary<int, LineFeat>(nLineCount);
                    InitLineClass(ysdm, m_dicYsdmFeatCls[ysdm], ref m_dicJZX);
                }

                this.Flush();
                AddAttribute("TableEnd");
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导出" + strLayerNameCHS + "失败：" + ex.Message);
                return false;
            }
        }



        //按对应界线层拓扑成面
        private void writepolygon(string ysdm, IFeatureClass pPolyClass)//处理地类图斑，土地权属等图斑文件
        {
            // Builds one polygon layer from its boundary line layer through the five-argument
            // TopoProcess. The line layer must be in the dictionary and must already have filled
            // its line dictionary during the line section. Any other code does nothing, and a
            // missing line layer is only logged.
            if (ysdm == "2001010100")//地类图斑
            {
                if (m_dicYsdmFeatCls.ContainsKey("2001040000"))//地面地类界线
                {
                    TopoProcess("2001040000", "2001010100", m_dicYsdmFeatCls["2001040000"], pPolyClass, "TBJX");
                }
                else
                {
                    LogMsg("导出地类图斑图层失败，不存在对应的地类界线图层！");
                }

            }
            else if (ysdm == "2006010100")//宗地
            {
                if (m_dicYsdmFeatCls.ContainsKey("2006020100"))//界址线
                {
                    TopoProcess("2006020100", "2006010100", m_dicYsdmFeatCls["2006020100"], pPolyClass, "ZDJX");
                }
                else
                {
                    LogMsg("导出宗地图层失败，不存在对应的界址线图层！");
                }

            }
            else if (ysdm == "1000600100")//行政区划
            {
                if (m_dicYsdmFeatCls.ContainsKey("1000600200"))
                {
                    TopoProcess("1000600200", "1000600100", m_dicYsdmFeatCls["1000600200"], pPolyClass, "XZJX");
                }
                else
                {
                    LogMsg("导出行政区划图层失败，不存在对应的行政区划界线图层！");
                }

            }

        }

        //导出注记
        private bool writeannotation(string ysdm, IFeatureClass pAnnotationClass)
        {
            // Writes one annotation layer using the ZJ field list. Each feature yields a ZJ
            // attribute row and a record of BSM, code, name, font name, R,G,B,
            // weight,italic,underline, font size, character spacing, text, the constant 1, then
            // x,y,angle. Unlike the other layers, a BSM of zero or below is still written.
            string strLayerNameCHS = m_VCTHelper.YSDM2LyrCHS(ysdm);
            LogMsg("正在导出" + strLayerNameCHS);
            string[] arrFields = m_VCTHelper.Lyr2Fields("ZJ");
            IFeatureCursor pCursor = null;
            try
            {
                IList<int> listFieldIndex = new List<int>();

                for (int i = 0; i < arrFields.GetLength(0); i++)
                {
                    listFieldIndex.Add(pAnnotationClass.FindField(arrFields[i]));
                }
                int nLength = listFieldIndex.Count;



                int nBsm = -1;
                IFeature pFeature = null;
                IAnnotationFeature pAnnoFeature = null;
                IElement pEle = null;
                ITextElement txtEle = null;
                ITextSymbol pTextSymbol = null;
                IRgbColor pRgb = null;
                IPoint pPoint = null;
                stdole.IFontDisp pFontDis = null;
                stdole.IFont pFont = null;

                string Bold = "400";
                string Italic = "0";
                string Underline = "F";
                string strFontSize = "8";
                string strCharSpacing = "100";
                string strAnnoText = "";
                double xPoint = 0;
                double yPoint = 0;
                double angleValue = 0;

                // FontSize and CharacterSpacing are read from fields of the annotation class
                // itself. If either is missing, get_Value throws on the first feature and the
                // layer stops there through the catch.
                int nFontSizeColNum = pAnnotationClass.FindField("FontSize");
                int nCharSpacingColNum = pAnnotationClass.FindField("CharacterSpacing");

                pCursor = pAnnotationClass.Search(null, true);
                pFeature = pCursor.NextFeature();
                while (pFeature != null)
                {
                    string sAttri = string.Empty;
                    for (int i = 0; i < nLength; i++)
                    {
                        if (i > 0)
                        {
                            sAttri += m_sSeparator + GetValue2String(pFeature, listFieldIndex[i]);
                        }
                        else
                        {
                            if (m_bResetBSM)
                                nBsm = m_nStartBsm++;
                            else
                                nBsm = GetBSM(pFeature, listFieldIndex[i]);

                            sAttri += nBsm;
                        }
                    }



                    AddZJ(sAttri);
                    WriteLine(nBsm.ToString());
                    WriteLine(ysdm);
                    WriteLine(strLayerNameCHS);

                    pAnnoFeature = pFeature as IAnnotationFeature;
                    pEle = pAnnoFeature.Annotation;
                    txtEle = pEle as ITextElement;
                    pTextSymbol = txtEle.Symbol;
                    pPoint = pEle.Geometry as IPoint;
                    // Annotation placed along a line is written at the line's start point.
                    if (pPoint == null && pEle.Geometry is IPolyline)
                        pPoint = ((IPolyline)pEle.Geometry).FromPoint;
                    if (pPoint != null)
                    {
                        xPoint = pPoint.X;
                        yPoint = pPoint.Y;
                    }
                    pFontDis = pTextSymbol.Font;
                    pFont = pFontDis as stdole.IFont;
                    WriteLine(pFont.Name);

                    pRgb = pTextSymbol.Color as IRgbColor;
                    // Color is written as the decimal red, green and blue components.
                    WriteLine(string.Format("{0}{1}{2}{1}{3}", pRgb.Red, m_sSeparator, pRgb.Green, pRgb.Blue));
                    // Weight is written as 700 for bold and 400 otherwise, italic as 1 or 0, and
                    // underline as T or F.
                    if (pFont.Bold)
                        Bold = "700";
                    else
                        Bold = "400";
                    if (pFont.Italic)
                        Italic = "1";
                    else
                        Italic = "0";
                    if (pFont.Underline)
                        Underline = "T";
                    else
                        Underline = "F";

                    WriteLine(Bold + m_sSeparator + Italic + m_sSeparator + Underline);
                    strFontSize = pFeature.get_Value(nFontSizeColNum).ToString();
                    WriteLine(strFontSize);
                    strCharSpacing = pFeature.get_Value(nCharSpacingColNum).ToString();
                    WriteLine(strCharSpacing);
                    strAnnoText = txtEle.Text;
                    WriteLine(strAnnoText);
                    WriteLine("1");
                    angleValue = pTextSymbol.Angle;
                    // Position and rotation share one line, with the angle taken from the text
                    // symbol.
                    WriteLine(string.Format("{0:F6}{1}{2:F6},{3:F6}", xPoint, m_sSeparator, yPoint, angleValue));
                    pFeature = pCursor.NextFeature();
                }
                ComReleaser.ReleaseCOMObject(pCursor);
                pCursor = null;
                return true;

            }
            catch (Exception ex)
            {
                ComReleaser.ReleaseCOMObject(pCursor);
                LogMsg("导出" + strLayerNameCHS + "失败：" + ex.Message);
                return false;
            }
        }
        #endregion
        #region TOPO

        //编辑地类、用途扩区面、预留地等面层次，不做分解，每个环单独成线
        bool write_pdt_kfyq_jbnt(string ysdm, IFeatureClass pPolygonClass)//处理地类图斑，土地权属等图斑文件
        {
            // Writes each ring of each polygon as a separate line in the still-open line section,
            // and buffers a polygon record that lists those ring lines. Ring lines always draw
            // fresh BSMs from m_nStartBsm, whatever ResetBSM says, while the polygon's own BSM
            // follows ResetBSM.
            string strLayerName = m_VCTHelper.YSDM2Lyr(ysdm);
            string strLayerNameCHS = m_VCTHelper.YSDM2LyrCHS(ysdm);
            LogMsg("正在导出" + strLayerNameCHS);
            try
            {
                string[] arrPolyFields = m_VCTHelper.Lyr2Fields(strLayerName);
                IList<int> listFieldIndex = new List<int>();
                for (int i = 0; i < arrPolyFields.GetLength(0); i++)
                {
                    listFieldIndex.Add(pPolygonClass.FindField(arrPolyFields[i]));
                }
                int nAttriFldNum = listFieldIndex.Count;
                AddAttribute(strLayerName);
                StringBuilder sb = new StringBuilder();
                IList<int> listPartIdx = new List<int>();
                IPolygon4 pOutPolygon4 = null;
                //组面图斑的外环
                IGeometryBag pETempPolyRingBag = null;
                IGeometryBag pITempPolyRingBag = null;
                IEnumGeometry pETempEnumPolyGeos = null;
                IEnumGeometry pITempEnumPolyGeos = null;
                IPointCollection pPointCollection = null; //某个面的某个子面
                IPoint pPoint = null;
                IRing pExteriorRing = null;
                IRing pInteriorRing = null;
                IArea pArea = null;
                int nRingPointCount = 0;
                int nAllPartsCount = 0;
                int nPartIdxCount = 0;
                int nBSM = -1;
                int nExportCount = 0;//导出的个数
                IFeatureCursor pCursor = pPolygonClass.Search(null, true);
                int nAllCount = pPolygonClass.FeatureCount(null);
                IFeature pFeature = null;
                while ((pFeature = pCursor.NextFeature()) != null)
                {
                    // Empty or non-polygon shapes are skipped before any BSM is assigned, so they
                    // use up no counter value.
                    pOutPolygon4 = pFeature.ShapeCopy as IPolygon4;

                    int nOID = pFeature.OID;

                    if (pOutPolygon4 == null || pOutPolygon4.IsEmpty)
                        continue;

                    listPartIdx.Clear();
                    nAllPartsCount = 0;

                    string sAttri = string.Empty;

                    //取得要素的属性
                    for (int i = 0; i < nAttriFldNum; i++)
                    {

                        if (i > 0)
                        {
                            sAttri += "," + GetValue2String(pFeature, listFieldIndex[i]);
                        }
                        else
                        {
                            if (m_bResetBSM)
                                nBSM = m_nStartBsm++;
                            else
                                nBSM = GetBSM(pFeature, listFieldIndex[i]);
                            sAttri += nBSM;

                        }
                    }

                    // A BSM of zero or below skips the feature without a log message, unlike the
                    // other writers.
                    if (nBSM <= 0)
                        continue;

                    AddAttribute(sAttri);
                    // The polygon header goes to the polygon temp file, because the main file is
                    // still inside the line section.
                    AddPolygon(nBSM.ToString());
                    AddPolygon(ysdm);
                    AddPolygon(strLayerNameCHS);

                    pArea = pOutPolygon4 as IArea;
                    // The label point from IArea gives the polygon's marker position.
                    AddPolygon(string.Format("{0:F6},{1:F6}", pArea.LabelPoint.X, pArea.LabelPoint.Y));

                    #region 逐子面书写
                    // Exterior rings are walked from ExteriorRingBag, and each is followed at once
                    // by its own interior rings, so holes stay next to their outer ring in the
                    // list.
                    pETempPolyRingBag = pOutPolygon4.ExteriorRingBag;
                    pETempEnumPolyGeos = pETempPolyRingBag as IEnumGeometry;
                    pETempEnumPolyGeos.Reset();
                    pExteriorRing = pETempEnumPolyGeos.Next() as IRing;

                    while (pExteriorRing != null)
                    {
                        pPointCollection = pExteriorRing as IPointCollection;
                        nRingPointCount = pPointCollection.PointCount;

                        //每个环作为一条线，使用新的标识码
                        nBSM = m_nStartBsm++;
                        WriteLine(nBSM.ToString());
                        WriteLine(ysdm);
                        WriteLine(strLayerNameCHS);
                        WriteLine("1");
                        WriteLine(nRingPointCount.ToString());
                        for (int i = 0; i < nRingPointCount; i++)
                        {
                            pPoint = pPointCollection.get_Point(i);
                            WriteLine(string.Format("{0:F6},{1:F6}", pPoint.X, pPoint.Y));
                        }

                        //记录索引号和面数
                        nAllPartsCount++;
                        // A 0 separates rings in the list. For example, two exterior rings, the
                        // first with one hole, drawing BSMs 11, 12 and 13, give 11,0,12,0,13 and a
                        // count of 5.
                        if (nAllPartsCount > 1)
                        {
                            listPartIdx.Add(0);
                        }
                        listPartIdx.Add(nBSM);

                        //再找内环
                        pITempPolyRingBag = pOutPolygon4.get_InteriorRingBag(pExteriorRing);
                        pITempEnumPolyGeos = pITempPolyRingBag as IEnumGeometry;
                        pITempEnumPolyGeos.Reset();
                        pInteriorRing = pITempEnumPolyGeos.Next() as IRing;
                        while (pInteriorRing != null)
                        {
                            pPointCollection = pInteriorRing as IPointCollection;
                            nRingPointCount = pPointCollection.PointCount;

                            nBSM = m_nStartBsm++;
                            WriteLine(nBSM.ToString());
                            WriteLine(ysdm);
                            WriteLine(strLayerNameCHS);
                            WriteLine("1");
                            WriteLine(nRingPointCount.ToString());
                            for (int i = 0; i < nRingPointCount; i++)
                            {
                                pPoint = pPointCollection.get_Point(i);
                                WriteLine(string.Format("{0:F6},{1:F6}", pPoint.X, pPoint.Y));
                            }

                            //记录索引号和面数
                            listPartIdx.Add(0);
                            listPartIdx.Add(nBSM);

                            pInteriorRing = pITempEnumPolyGeos.Next() as IRing;

                        }
                        pExteriorRing = pETempEnumPolyGeos.Next() as IRing;
                    }
                    #endregion

                    // The count includes the 0 separators.
                    nPartIdxCount = listPartIdx.Count;


                    AddPolygon(nPartIdxCount.ToString());
                    sb.Length = 0;
                    // Ids are written eight per line and comma separated, and the last appended
                    // character is then dropped. For 11,0,12,0,13 the builder ends with a comma,
                    // which is removed.
                    for (int i = 0; i < nPartIdxCount; i++)
                    {
                        sb.Append(listPartIdx[i]);
                        if ((i + 1) % 8 == 0)
                            sb.Append("\r\n");
                        else
                            sb.Append(m_sSeparator);
                    }
                    if (sb.Length > 0)
                        sb.Length -= 1;

                    AddPolygon(sb.ToString());
                    nExportCount++;
                    // Flushes the main file every 10000 polygons.
                    if (nExportCount % 10000 == 0)
                        Flush();
                }
                AddAttribute("TableEnd");

                LogMsg(string.Format("导出结束,总{0}要素,成功导出{1}要素", nAllCount, nExportCount));
                Flush();
                ComReleaser.ReleaseCOMObject(pCursor);
                pCursor = null;
                return true;

            }
            catch (Exception ex)
            {
                LogMsg("导出" + strLayerNameCHS + "失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs Identity with the boundary lines as input and the polygons as identity features,
        /// and opens the result from the temp workspace. It turns the result into a map from
        /// polygon OID to signed line OIDs and passes that map, with the matching line dictionary,
        /// to InitPolyClass. If the result cannot be opened, the failure is logged and the layer
        /// gets no polygon records and no attribute table.
        /// </summary>
        private void TopoProcess(string lineYSDM, string polyYSDM, IFeatureClass pLineClass, IFeatureClass pPolyclass, string outName)//处理需要更多属性的图斑层与LineCLass
        {
            IFeatureClass pOutputClass = null;
            string strErrMessage = "";

            // Both classes are passed to Identity as full paths built by GetClassFullPath.
            string pLineFullPath = GetClassFullPath(pLineClass);
            string pPolyFullPath = GetClassFullPath(pPolyclass);

            ProcessIdentity(pLineFullPath, pPolyFullPath, m_TmpWorkspace, outName, ref strErrMessage);

            IFeatureWorkspace pFeatureWorkspace = m_TmpWorkspace as IFeatureWorkspace;
            try
            {   //打开拓扑后的界线
                pOutputClass = pFeatureWorkspace.OpenFeatureClass(outName);
            }
            catch (Exception ex)
            {
                strErrMessage += ex.Message;
            }

            // Errors from Identity are visible only here, through strErrMessage.
            if (pOutputClass == null)
            {
                LogMsg("创建TOPO失败：" + strErrMessage);
                return;
            }

            // When the Identity output count differs from the input line count, InitPolyClass is
            // told to use GroupOIDs_Special, which also checks line ends against the polygon
            // boundary.
            bool bNeedSearch = false;

            int nPolyCount = pPolyclass.FeatureCount(null);
            if (pLineClass.FeatureCount(null) != pOutputClass.FeatureCount(null))
                bNeedSearch = true;

            IDictionary<int, IList<int>> dic = new Dictionary<int, IList<int>>(nPolyCount);

            // InitOutPutClass releases the output class and sets pOutputClass to null, so it must
            // not be used after this call.
            InitOutPutClass(ref pOutputClass, ref dic);
            // The line code picks the line dictionary, filled earlier by InitLineClass, that
            // supplies the endpoints. Any other code builds the map and writes nothing.
            if (lineYSDM == "2001040000")
                InitPolyClass(polyYSDM, pPolyclass, ref dic, ref m_dicDLJX, bNeedSearch);
            else if (lineYSDM == "2006020100")
                InitPolyClass(polyYSDM, pPolyclass, ref dic, ref m_dicJZX, bNeedSearch);
            else if (lineYSDM == "1000600200")
                InitPolyClass(polyYSDM, pPolyclass, ref dic, ref m_dicXZQJX, bNeedSearch);
        }
        //将（该类型）图斑分解成线，用于成线不成面的预留地等面
        private void TopoProcess(string polyYSDM, IFeatureClass pPolyClass, string outName)
        {
            // Runs PolygonToLine on the polygon layer into the temp workspace, writes each
            // resulting edge as a line with a new BSM, then writes polygon records that reference
            // those edges. This runs inside the line section, which is why InitLineClassSpecial
            // writes to the main file while InitPolyClassSpecial buffers its polygons in the temp
            // file.
            string strErrMessage = "";

            IFeatureClass pOutputClass = null;
            // The return value is not read here; a failure shows when the output cannot be opened
            // below.
            ProcessPolygonToLine(pPolyClass, m_TmpWorkspace, outName, ref strErrMessage);

            IFeatureWorkspace pFeatureWorkspace = m_TmpWorkspace as IFeatureWorkspace;
            try
            {   //打开面转线后的结果
                pOutputClass = pFeatureWorkspace.OpenFeatureClass(outName);
            }
            catch (Exception ex)
            {
                strErrMessage += ex.Message;
            }

            if (pOutputClass == null)
            {
                LogMsg("创建TOPO失败：" + strErrMessage);
                return;
            }

            int nOutputFeatCount = pOutputClass.FeatureCount(null);

            int nPolyCount = pPolyClass.FeatureCount(null);

            IDictionary<int, IList<int>> dicLines = new Dictionary<int, IList<int>>(nPolyCount);
            // Unlike the five-argument path, these maps are local and keyed by the new edge BSM
            // rather than a source OID.
            IDictionary<int, LineFeat> dic = new Dictionary<int, LineFeat>(nOutputFeatCount);

            // The order matters: the edge pass fills both maps, and the polygon pass then consumes
            // them.
            InitLineClassSpecial(polyYSDM, pOutputClass, ref dicLines, ref dic);

            InitPolyClassSpecial(polyYSDM, pPolyClass, ref dicLines, ref dic);
        }

        /// <summary>
        /// Writes every PolygonToLine edge to the line section with a fresh BSM and records its
        /// ends in dicLineFeat, keyed by that BSM. It also adds the BSM to the lists of the
        /// polygons on each side, negated for the LEFT_FID polygon and positive for the RIGHT_FID
        /// one. No attribute rows are written for these edges, and no midpoint is stored.
        /// </summary>
        private void InitLineClassSpecial(string polyYSDM, IFeatureClass pOutputClass, ref IDictionary<int, IList<int>> dic, ref IDictionary<int, LineFeat> dicLineFeat)
        {
            string strLayerNameCHS = m_VCTHelper.YSDM2LyrCHS(polyYSDM);

            try
            {
                int fldIdxLeft = -1;
                int fldIdxRight = -1;
                fldIdxLeft = pOutputClass.FindField("LEFT_FID");
                fldIdxRight = pOutputClass.FindField("RIGHT_FID");
                // Without both side fields nothing is written and both maps stay empty. The
                // polygon pass then writes only its table name and TableEnd.
                if (fldIdxLeft == -1 || fldIdxRight == -1)
                    return;
                int bsm = -1;
                int lidtemp = -1;
                int ridtemp = -1;
                IPoint pPoint = null;
                IPointCollection pPointCollection = null;
                int nPointNum = -1;
                SystemPoint firstPt = null;
                SystemPoint lastPt = null;
                IList<int> arr = null;
                int nCount = 0;
                IFeatureCursor pCur = pOutputClass.Search(null, true);
                IFeature pFeat = pCur.NextFeature();

                while (pFeat != null)
                {
                    // Each edge draws a new BSM regardless of ResetBSM.
                    bsm = m_nStartBsm++;
                    WriteLine(bsm.ToString());
                    WriteLine(polyYSDM);
                    WriteLine(strLayerNameCHS);
                    WriteLine("1");
                    pPointCollection = pFeat.ShapeCopy as IPointCollection;
                    nPointNum = pPointCollection.PointCount;
                    WriteLine(nPointNum.ToString());
                    for (int i = 0; i < nPointNum; i++)
                    {
                        pPoint = pPointCollection.get_Point(i);
                        if (i == 0)
                        {
                            firstPt = new SystemPoint(pPoint.X, pPoint.Y);
                        }
                        if (i == nPointNum - 1)
                        {
                            lastPt = new SystemPoint(pPoint.X, pPoint.Y);
                        }
                        WriteLine(string.Format("{0:F6}{1}{2:F6}", pPoint.X, m_cSeparator, pPoint.Y));
                    }

                    LineFeat lfeat = new LineFeat(firstPt, lastPt, bsm, -1);
                    dicLineFeat.Add(bsm, lfeat);
                    // GetBSM serves here as a plain integer reader and returns -1 when the value
                    // cannot be converted; a side of -1 is skipped.
                    lidtemp = GetBSM(pFeat, fldIdxLeft);
                    ridtemp = GetBSM(pFeat, fldIdxRight);
                    // For example, edge BSM 40 with LEFT_FID 3 and RIGHT_FID 8 adds -40 to polygon
                    // 3's list and 40 to polygon 8's list.
                    if (lidtemp != -1)
                    {
                        if (dic.ContainsKey(lidtemp))
                        {
                            arr = dic[lidtemp];
                            // An edge already listed for this polygon, with either sign, is not
                            // added again.
                            if (!arr.Contains(bsm) && !arr.Contains(-1 * bsm))
                            {
                                arr.Add(-1 * bsm);
                            }
                        }
                        else
                        {
                            IList<int> l = new List<int>();
                            l.Add(-1 * bsm);
                            dic.Add(lidtemp, l);
                        }
                    }
                    if (ridtemp != -1)
                    {
                        if (dic.ContainsKey(ridtemp))
                        {
                            arr = dic[ridtemp];
                            if (!arr.Contains(bsm) && !arr.Contains(-1 * bsm))
                            {
                                dic[ridtemp].Add(bsm);
                            }
                        }
                        else
                        {
                            IList<int> l = new List<int>();
                            l.Add(bsm);
                            dic.Add(ridtemp, l);
                        }
                    }
                    nCount++;
                    // Flushes the main file every 1000 edges.
                    if (nCount % 1000 == 0)
                        Flush();

                    pFeat = pCur.NextFeature();
                }
                ComReleaser.ReleaseCOMObject(pCur);
                pCur = null;
            }
            catch (Exception ex)
            {
                LogMsg("导出" + strLayerNameCHS + "对应的线层失败：" + ex.Message);
            }
        }

        /// <summary>
        /// Writes a boundary line layer to the line section as writepolyline does for plain lines.
        /// It also stores each exported line's first point, last point, midpoint, BSM and OID in
        /// dic, keyed by OID. Attribute rows go into the table that writepolyline opened; this
        /// method writes no table name or TableEnd itself.
        /// </summary>
        private bool InitLineClass(string ysdm, IFeatureClass pLineClass, ref IDictionary<int, LineFeat> dic)
        {
            string strLayerName = m_VCTHelper.YSDM2Lyr(ysdm);
            string strLayerNameCHS = m_VCTHelper.YSDM2LyrCHS(ysdm);
            LogMsg("正在导出" + strLayerNameCHS);

            try
            {
                string[] arrFields = m_VCTHelper.Lyr2Fields(strLayerName);
                IList<int> listFieldIndex = new List<int>();

                for (int i = 0; i < arrFields.GetLength(0); i++)
                {
                    listFieldIndex.Add(pLineClass.FindField(arrFields[i]));
                }
                int nLength = listFieldIndex.Count;

                IPolyline pLine = null;
                IPointCollection pPointCollection = null;
                IPoint pPoint = null;
                int nPointNum = 0;

                int nBsm = -1;
                int nExportFeatNum = 0;   //导出的要素个数
                int nAllCount = pLineClass.FeatureCount(null);
                IFeatureCursor pCursor = pLineClass.Search(null, true);
                IFeature pFeature = null;
                LineFeat lfeat = null;
                int nOid = -1;
                SystemPoint firstPt = null;
                SystemPoint lastPt = null;
                SystemPoint pt = null;
                int nSum = 0, nErrCount = 0;
                while ((pFeature = pCursor.NextFeature()) != null)
                {
                    string sAttri = string.Empty;
                    //取得该线要素的属性
                    nOid = pFeature.OID;
                    for (int i = 0; i < nLength; i++)
                    {
                        if (i > 0)
                        {
                            sAttri += "," + GetValue2String(pFeature, listFieldIndex[i]);
                        }
                        else
                        {
                            if (m_bResetBSM)
                                nBsm = m_nStartBsm++;
                            else
                                nBsm = GetBSM(pFeature, listFieldIndex[i]);
                            sAttri += nBsm;
                        }
                    }

                    // Features skipped here are absent from dic, so GroupOIDs later passes over
                    // their OIDs.
                    if (nBsm <= 0)
                    {
                        nSum++;
                        if (nSum < MaxErrCount)
                        {
                            LogMsg("标识码为空");
                        }
                        continue;
                    }

                    pLine = pFeature.ShapeCopy as IPolyline;
                    if (pLine == null || pLine.IsEmpty)
                    {
                        nErrCount++;
                        if (nErrCount <= MaxErrCount)
                        {
                            LogMsg("图形为空,标识码" + nBsm);
                        }
                        continue;
                    }
                    AddAttribute(sAttri);
                    WriteLine(nBsm.ToString());
                    WriteLine(ysdm);
                    WriteLine(strLayerNameCHS);
                    WriteLine("1");
                    pPointCollection = pLine as IPointCollection;
                    nPointNum = pPointCollection.PointCount;

                    WriteLine(nPointNum.ToString());

                    for (int i = 0; i < nPointNum; i++)
                    {

                        pPoint = pPointCollection.get_Point(i);
                        if (i == 0)
                        {
                            firstPt = new SystemPoint(pPoint.X, pPoint.Y);
                        }
                        if (i == nPointNum - 1)
                        {
                            lastPt = new SystemPoint(pPoint.X, pPoint.Y);
                        }
                        WriteLine(string.Format("{0:F6}{1}{2:F6}", pPoint.X, m_cSeparator, pPoint.Y));
                    }

                    double midPtX, midPtY, startX, endX, startY, endY;
                    // The midpoint, used by GetLineOnRingIdx, is a vertex near the middle when
                    // there are more than two vertices: with 5 vertices, (5 + 1) / 2 = 3 picks the
                    // fourth. With two vertices it is the average of the ends, so (0,0) and (10,4)
                    // give (5,2).
                    if (nPointNum > 2)
                    {
                        pPoint = pPointCollection.get_Point((nPointNum + 1) / 2);
                        pt = new SystemPoint(pPoint.X, pPoint.Y);
                    }
                    else
                    {
                        startX = pLine.FromPoint.X;
                        endX = pLine.ToPoint.X;
                        midPtX = (startX + endX) / 2.0;
                        startY = pLine.FromPoint.Y;
                        endY = pLine.ToPoint.Y;
                        midPtY = (startY + endY) / 2.0;
                        pt = new SystemPoint(midPtX, midPtY);
                    }
                    lfeat = new LineFeat(firstPt, lastPt, pt, nBsm, nOid);
                    dic.Add(nOid, lfeat);
                    nExportFeatNum++;
                    if (nExportFeatNum % 1000 == 0)
                        Flush();
                }
                LogMsg(string.Format("导出结束,总{0}要素,成功导出{1}要素", nAllCount, nExportFeatNum));
                ComReleaser.ReleaseCOMObject(pCursor);
                pCursor = null;
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导出" + strLayerNameCHS + "失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// For each polygon that appears in dic, writes its attribute row and a buffered polygon
        /// record whose body is the chained edge BSM list from GroupOIDs. The record holds BSM,
        /// code, name, label point, the id count, then the ids eight per line.
        /// </summary>
        private bool InitPolyClassSpecial(string ysdm, IFeatureClass pfeatureclass, ref IDictionary<int, IList<int>> dic, ref IDictionary<int, LineFeat> dicLineFeat)
        {
            string strLayerName = m_VCTHelper.YSDM2Lyr(ysdm);
            string strLayerNameCHS = m_VCTHelper.YSDM2LyrCHS(ysdm);
            LogMsg("正在导出" + strLayerNameCHS);

            try
            {
                string[] arrFields = m_VCTHelper.Lyr2Fields(strLayerName);
                IList<int> listFieldIndex = new List<int>();

                for (int i = 0; i < arrFields.GetLength(0); i++)
                {
                    listFieldIndex.Add(pfeatureclass.FindField(arrFields[i]));
                }
                int nLength = listFieldIndex.Count;

                AddAttribute(strLayerName);

                int nBsm = -1;
                int nOID = -1;
                StringBuilder sb = new StringBuilder();
                IArea pArea = null;
                IList<int> lines = null;
                IList<IList<int>> groupLines = new List<IList<int>>();
                IPolygon pPolygon = null;
                int nMissIdCount = 0;
                int nEmptyMapCount = 0;
                int nPointNum = -1;
                int nFeatureCount = pfeatureclass.FeatureCount(null);
                int nExportFeatCount = 0;     //需要导出的面的个数
                IFeatureCursor pCursor = pfeatureclass.Search(null, true);
                IFeature pFeature = null;
                while ((pFeature = pCursor.NextFeature()) != null)
                {
                    pPolygon = pFeature.ShapeCopy as IPolygon;
                    nOID = pFeature.OID;
                    // Polygons without any PolygonToLine edge are skipped without a log message
                    // and get no attribute row.
                    if (dic.ContainsKey(nOID))
                    {
                        string sAttri = string.Empty;
                        for (int i = 0; i < nLength; i++)
                        {
                            if (i > 0)
                            {
                                sAttri += "," + GetValue2String(pFeature, listFieldIndex[i]);
                            }
                            else
                            {
                                if (m_bResetBSM)
                                    nBsm = m_nStartBsm++;
                                else
                                    nBsm = GetBSM(pFeature, listFieldIndex[i]);
                                sAttri += nBsm;
                            }
                        }
                        if (nBsm <= 0)
                        {
                            nMissIdCount++;
                            if (nMissIdCount <= MaxErrCount)
                            {
                                LogMsg("标识码为空");
                            }
                            continue;
                        }

                        if (pPolygon == null || pPolygon.IsEmpty)
                        {
                            nEmptyMapCount++;
                            if (nEmptyMapCount <= MaxErrCount)
                            {
                                LogMsg("图形为空,标识码" + nBsm);
                            }
                            continue;
                        }
                        #region 写数据
                        AddAttribute(sAttri);
                        AddPolygon(nBsm.ToString());
                        AddPolygon(ysdm);
                        AddPolygon(strLayerNameCHS);

                        pArea = pPolygon as IArea;

                        AddPolygon(string.Format("{0:F6}{1}{2:F6}", pArea.LabelPoint.X, m_cSeparator, pArea.LabelPoint.Y));
                        #endregion

                        // GroupOIDs consumes this list, removing each id as it places it.
                        lines = dic[nOID];

                        GroupOIDs(pPolygon, lines, ref groupLines, ref dicLineFeat);

                        sb.Length = 0;
                        nPointNum = 0;

                        // Groups are joined by a 0 before each group after the first, and the
                        // count includes those zeros. For example, groups [5,-6] and [9] give
                        // 5,-6,0,9 and a count of 4.
                        for (int i = 0; i < groupLines.Count; i++)
                        {
                            if (i > 0)
                            {
                                sb.Append("0");
                                nPointNum++;
                                if (nPointNum % 8 == 0)
                                    sb.Append("\r\n");
                                else
                                    sb.Append(m_sSeparator);
                            }
                            for (int j = 0; j < groupLines[i].Count; j++)
                            {
                                sb.Append(groupLines[i][j]);
                                nPointNum++;
                                if (nPointNum % 8 == 0)
                                    sb.Append("\r\n");
                                else
                                    sb.Append(m_sSeparator);
                            }
                        }
                        // The trailing separator is dropped, or the line break after a full line of
                        // eight; an empty group list leaves nothing to drop.
                        if (sb.Length > 0)
                            sb.Length -= (nPointNum % 8 == 0) ? 2 : 1;

                        AddPolygon(nPointNum.ToString());
                        AddPolygon(sb.ToString());

                        nExportFeatCount++;
                    }
                }
                LogMsg(string.Format("导出结束,总{0}要素,成功导出{1}要素", nFeatureCount, nExportFeatCount));
                AddAttribute("TableEnd");
                ComReleaser.ReleaseCOMObject(pCursor);
                pCursor = null;


                return true;

            }
            catch (Exception ex)
            {
                LogMsg("导出" + strLayerNameCHS + "失败：" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// For each polygon OID present in dicLines, writes a polygon record straight into the main
        /// file, which must already be in the polygon section. The body is the signed line BSM list
        /// from GroupOIDs, or from GroupOIDs_Special when isSpecial is true.
        /// </summary>
        private bool InitPolyClass(string ysdm, IFeatureClass pfeatureclass, ref IDictionary<int, IList<int>> dicLines, ref IDictionary<int, LineFeat> dicLineFeat, bool isSpecial)
        {
            //处理地类图斑等图斑文件
            //对于面要素类中的每一个多边形,根据其OID在线要素找到对应的线集合,按线首尾相连成面

            string strLayerName = m_VCTHelper.YSDM2Lyr(ysdm);
            string strLayerNameCHS = m_VCTHelper.YSDM2LyrCHS(ysdm);
            LogMsg("正在导出" + strLayerNameCHS);
            try
            {
                string[] arrFields = m_VCTHelper.Lyr2Fields(strLayerName);
                IList<int> listFieldIndex = new List<int>();

                for (int i = 0; i < arrFields.GetLength(0); i++)
                {
                    listFieldIndex.Add(pfeatureclass.FindField(arrFields[i]));
                }
                int nLength = listFieldIndex.Count;

                AddAttribute(strLayerName);

                int nBsm = -1;
                int nOID = -1;
                StringBuilder sb = new StringBuilder();
                IArea pArea = null;
                IList<int> lines = null;
                IList<IList<int>> groupLines = new List<IList<int>>();
                IPolygon pPolygon = null;
                int nMissIdCount = 0;//标识码为空错误计数
                int nEmptyMapCount = 0;//图形为空且不算标识码为空的行数的计数
                int nPointNum = 0;//某一个面输出的线的段数
                int nExportNoZero = 0;

                int nFeatureCount = pfeatureclass.FeatureCount(null);
                int nExportFeatCount = 0;     //需要导出的面的个数
                IFeatureCursor pCursor = pfeatureclass.Search(null, true);
                IFeature pFeature = null;
                while ((pFeature = pCursor.NextFeature()) != null)
                {
                    pPolygon = pFeature.ShapeCopy as IPolygon;

                    nOID = pFeature.OID;
                    // Polygons that Identity related to no line are skipped and get no attribute
                    // row.
                    if (dicLines.ContainsKey(nOID))
                    {

                        string sAttri = string.Empty;
                        for (int i = 0; i < nLength; i++)
                        {
                            if (i > 0)
                            {
                                sAttri += "," + GetValue2String(pFeature, listFieldIndex[i]);
                            }
                            else
                            {
                                if (m_bResetBSM)
                                    nBsm = m_nStartBsm++;
                                else
                                    nBsm = GetBSM(pFeature, listFieldIndex[i]);
                                sAttri += nBsm;
                            }
                        }
                        // A polygon skipped here keeps its entry in dicLines; only written
                        // polygons are removed.
                        if (nBsm <= 0)
                        {

                            nMissIdCount++;
                            if (nMissIdCount <= MaxErrCount)
                            {
                                LogMsg("标识码为空");
                            }
                            continue;
                        }

                        if (pPolygon == null || pPolygon.IsEmpty)
                        {
                            nEmptyMapCount++;
                            if (nEmptyMapCount <= MaxErrCount)
                            {
                                LogMsg("图形为空,标识码" + nBsm);
                            }
                            continue;
                        }

                        AddAttribute(sAttri);
                        WriteLine(nBsm.ToString());
                        WriteLine(ysdm);
                        WriteLine(strLayerNameCHS);

                        pArea = pPolygon as IArea;
                        WriteLine(string.Format("{0:F6}{1}{2:F6}", pArea.LabelPoint.X, m_cSeparator, pArea.LabelPoint.Y));

                        // The list holds signed source OIDs. GroupOIDs maps them through
                        // dicLineFeat to BSMs, so the record lists BSMs, not OIDs.
                        lines = dicLines[nOID];
                        if (isSpecial)
                            GroupOIDs_Special(pPolygon, lines, ref groupLines, ref dicLineFeat);
                        else
                            GroupOIDs(pPolygon, lines, ref groupLines, ref dicLineFeat);

                        sb.Length = 0;
                        nPointNum = 0;

                        for (int i = 0; i < groupLines.Count; i++)
                        {
                            if (i > 0)
                            {
                                sb.Append("0");
                                nPointNum++;
                                if (nPointNum % 8 == 0)
                                    sb.Append("\r\n");
                                else
                                    sb.Append(m_sSeparator);
                            }
                            for (int j = 0; j < groupLines[i].Count; j++)
                            {
                                sb.Append(groupLines[i][j]);
                                nPointNum++;
                                if (nPointNum % 8 == 0)
                                    sb.Append("\r\n");
                                else
                                    sb.Append(m_sSeparator);
                            }
                        }
                        // An empty builder means GroupOIDs matched no boundary lines. The polygon
                        // is still written, with a count of 0 and a blank reference line. Otherwise
                        // the trailing separator is dropped, or the line break after a full line.
                        if (sb.Length > 0)
                            sb.Length -= (nPointNum % 8 == 0) ? 2 : 1;
                        else
                        {
                            nExportNoZero++;
                            if (nExportNoZero < MaxErrCount)
                            {
                                LogMsg("导出有误,未找到对应线,标识码" + nBsm);
                            }
                        }

                        WriteLine(nPointNum.ToString());
                        WriteLine(sb.ToString());

                        nExportFeatCount++;

                        if (nExportFeatCount % 10000 == 0)
                            Flush();


                        // Removing the entry frees its list once the polygon is written.
                        dicLines.Remove(nOID);
                        ComReleaser.ReleaseCOMObject(pPolygon);
                        pPolygon = null;
                        ComReleaser.ReleaseCOMObject(pFeature);
                        pFeature = null;
                    }
                }
                LogMsg("导出结束,总" + nFeatureCount + "要素,成功导出" + nExportFeatCount + "要素");
                AddAttribute("TableEnd");
                Flush();

                ComReleaser.ReleaseCOMObject(pCursor);
                pCursor = null;
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导出" + strLayerNameCHS + "失败：" + ex.Message);
                return false;
            }
        }

        //将图斑边界线匹配该图斑
        private void GroupOIDs_Special(IPolygon pPolygon, IList<int> listOid, ref IList<IList<int>> result, ref IDictionary<int, LineFeat> dicLine)
        {
            // Works like GroupOIDs, but a starting line is kept only if both its ends hit the
            // polygon boundary within m_SearchRadius, and each next line only if its far end also
            // hits. A group goes to the front when its checked points both lie on part 0: for a
            // closed single line its end and midpoint, otherwise the starting line's two ends. Any
            // exception stops grouping silently and keeps the groups built so far.
            try
            {

                result.Clear();

                LineFeat line = null;
                int oid = -1;
                int currentBSM = -1;
                int curIdx = -1;
                int otherIdx = -1;
                SystemPoint currentStart = null;
                SystemPoint currentEnd = null;
                SystemPoint currentPointStart = null;
                SystemPoint currentPointMid = null;
                SystemPoint currentPointEnd = null;

                while (listOid.Count > 0)
                {
                    oid = listOid[0];
                    // A line left out of the line section (no BSM or no shape) is passed over.
                    if (!dicLine.ContainsKey(Math.Abs(oid)))
                    {
                        listOid.Remove(oid);
                        continue;
                    }

                    // A positive id is walked in vertex order. A negative one is walked from EndPt
                    // to FirstPt, and its written BSM is negated to match.
                    if (oid > 0)
                    {
                        line = dicLine[oid];

                        currentEnd = line.EndPt;
                        currentStart = line.FirstPt;

                        currentPointStart = line.FirstPt;
                        currentPointEnd = line.EndPt;
                        currentPointMid = line.MidPt;

                        currentBSM = line.bsm;
                    }
                    else
                    {
                        line = dicLine[-1 * oid];

                        currentEnd = line.FirstPt;
                        currentStart = line.EndPt;

                        currentPointStart = line.EndPt;
                        currentPointEnd = line.FirstPt;
                        currentPointMid = line.MidPt;

                        currentBSM = (-1) * line.bsm;
                    }

                    // A dropped line is removed from listOid, so every pass of the outer loop
                    // shrinks the list and the loop ends.
                    GetPartIndex(ref currentEnd, ref pPolygon, ref curIdx);
                    if (curIdx == -1)//不在面边界上
                    {
                        listOid.Remove(oid);
                        continue;
                    }

                    GetPartIndex(ref currentStart, ref pPolygon, ref curIdx);
                    if (curIdx == -1)//不在面边界上
                    {
                        listOid.Remove(oid);
                        continue;
                    }

                    IList<int> nextList = new List<int>();
                    nextList.Add(currentBSM);
                    listOid.Remove(oid);
                    bool bIsClosed = true;
                    // A line whose ends coincide forms a closed ring by itself and is not chained.
                    // Otherwise lines are appended until the chain returns to its start or no
                    // connecting line remains, so an unclosed chain still forms a group.
                    if (!IsPointEqual(ref currentPointStart, ref currentPointEnd, m_Tolerance))
                    {
                        bIsClosed = false;
                        while (GetNextObjectID_Special(ref pPolygon, ref currentEnd, ref listOid, ref dicLine, ref currentBSM))
                        {
                            nextList.Add(currentBSM);
                            if (IsPointEqual(ref currentPointStart, ref currentEnd, m_Tolerance))
                            {
                                break;
                            }
                        }
                    }
                    if (bIsClosed)//只有一条线
                    {
                        GetPartIndex(ref currentEnd, ref pPolygon, ref curIdx);
                        GetPartIndex(ref currentPointMid, ref pPolygon, ref otherIdx);
                    }
                    else
                    {
                        GetPartIndex(ref currentPointStart, ref pPolygon, ref curIdx);
                        GetPartIndex(ref currentPointEnd, ref pPolygon, ref otherIdx);
                    }
                    if (curIdx == 0 && otherIdx == 0)//与外环合并
                    {
                        result.Insert(0, nextList);
                    }
                    else//复杂多边形
                    {
                        result.Add(nextList);
                    }
                }
            }
            catch { }
        }


        private void GroupOIDs(IPolygon pPolygon, IList<int> listOid, ref IList<IList<int>> result, ref IDictionary<int, LineFeat> dicLine)
        {
            try
            {

                result.Clear();

                LineFeat line = null;
                int oid = -1;
                int currentBSM = -1;
                int ring = 0;//在外环、内环取值分别为：0、其他
                SystemPoint currentStart = null;
                SystemPoint currentEnd = null;
                SystemPoint currentPointStart = null;
                SystemPoint currentPointEnd = null;

                while (listOid.Count > 0)
                {
                    oid = listOid[0];
                    // A line left out of the line section (no BSM or no shape) is passed over.
                    if (!dicLine.ContainsKey(Math.Abs(oid)))
                    {
                        listOid.Remove(oid);
                        continue;
                    }

                    if (oid > 0)
                    {
                        line = dicLine[oid];

                        currentEnd = line.EndPt;
                        currentStart = line.FirstPt;

                        currentPointStart = line.FirstPt;
                        currentPointEnd = line.EndPt;

                        currentBSM = line.bsm;
                    }
                    else
                    {
                        line = dicLine[-1 * oid];

                        currentEnd = line.FirstPt;
                        currentStart = line.EndPt;

                        currentPointStart = line.EndPt;
                        currentPointEnd = line.FirstPt;

                        currentBSM = (-1) * line.bsm;
                    }

                    IList<int> nextList = new List<int>();
                    nextList.Add(currentBSM);
                    listOid.Remove(oid);

                    // ring is the part index of the first line, and only lines on the same part
                    // are chained to it. A first line that hits no part gives -1, and its group is
                    // appended after the outer ring.
                    ring = GetLineOnRingIdx(ref line, ref pPolygon);
                    
                    if (!IsPointEqual(ref currentPointStart, ref currentPointEnd, m_Tolerance))
                    {
                        while (GetNextObjectID(ref pPolygon, ref currentEnd, ref listOid, ref dicLine, ref currentBSM, ref ring))
                        {
                            nextList.Add(currentBSM);
                            // Closure is tested against the starting line's start point, using
                            // m_Tolerance.
                            if (IsPointEqual(ref currentPointStart, ref currentEnd, m_Tolerance))
                            {
                                break;
                            }
                        }
                    }

                    if (ring == 0)//与外环合并
                    {
                        result.Insert(0, nextList);
                    }
                    else//复杂多边形
                    {
                        result.Add(nextList);
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// The part index of a line is the larger of the indexes hit by its first point and its
        /// midpoint, or -1 if neither hits; for example 0 and 2 give 2. When MidPt is null,
        /// GetPartIndex fails inside its try and leaves -1, so the first point alone decides.
        /// </summary>
        private int GetLineOnRingIdx(ref LineFeat line, ref IPolygon pPoly)//确认在外环，还是N个内环
        {
            try
            {
                int nIdx1 = -1, nIdx2 = -1;
                GetPartIndex(ref line.FirstPt, ref pPoly, ref nIdx1);
                GetPartIndex(ref line.MidPt, ref pPoly, ref nIdx2);
                return Math.Max(nIdx1, nIdx2);
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Searches the remaining ids for a line with an end at pCurrentPoint. The stored sign is
        /// ignored; the direction comes from which end matched, and the far end must also hit the
        /// polygon boundary. On success it moves pCurrentPoint to the far end, sets the signed BSM
        /// and removes the id. False means no usable line remains.
        /// </summary>
        private bool GetNextObjectID_Special(ref IPolygon pPolygon, ref SystemPoint pCurrentPoint, ref IList<int> OIDs, ref IDictionary<int, LineFeat> dicLine, ref int nBSM)
        {
            try
            {
                int retOID = -1;
                int tOID = -1;
                int length = OIDs.Count;

                LineFeat line = null;
                bool equalOnTheEnd = false;
                int nIdx = -1;

                for (int i = 0; i < length; i++)
                {
                    tOID = OIDs[i];
                    if (tOID < 0)
                        tOID *= -1;

                    if (!dicLine.ContainsKey(tOID))
                    {
                        continue;
                    }

                    line = dicLine[tOID];

                    if (IsPointOnLine(ref pCurrentPoint, ref line, m_Tolerance, ref equalOnTheEnd))
                    {
                        retOID = OIDs[i];

                        // Matching the line's EndPt means walking it backwards, so the BSM is
                        // negated and FirstPt becomes the new current point.
                        if (equalOnTheEnd)
                        {
                            GetPartIndex(ref line.FirstPt, ref pPolygon, ref nIdx);
                            if (nIdx == -1)
                                continue;
                            pCurrentPoint = line.FirstPt;
                            nBSM = -1 * (line.bsm);
                        }
                        else
                        {
                            GetPartIndex(ref line.EndPt, ref pPolygon, ref nIdx);
                            if (nIdx == -1)
                                continue;
                            pCurrentPoint = line.EndPt;
                            nBSM = (line.bsm);
                        }

                        OIDs.Remove(retOID);
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Same search as GetNextObjectID_Special, except that a candidate must lie on the same
        /// polygon part as the chain, judged by GetLineOnRingIdx, instead of having its far end hit
        /// the boundary.
        /// </summary>
        private bool GetNextObjectID(ref IPolygon pPolygon, ref SystemPoint pCurrentPoint, ref IList<int> OIDs, ref IDictionary<int, LineFeat> dicLine, ref int nBSM, ref int CurrentPartIdx)
        {
            try
            {
                int retOID = -1;
                int tOID = -1;
                int length = OIDs.Count;

                LineFeat line = null;
                bool equalOnTheEnd = false;
                
                int nIdx = -1;

                // length is taken before the loop. Removal happens only just before returning, so
                // the index never runs past the list.
                for (int i = 0; i < length; i++)
                {
                    tOID = OIDs[i];
                    if (tOID < 0)
                        tOID *= -1;

                    if (!dicLine.ContainsKey(tOID))
                    {
                        continue;
                    }

                    line = dicLine[tOID];

                    if (IsPointOnLine(ref pCurrentPoint, ref line, m_Tolerance, ref equalOnTheEnd))
                    {
                        retOID = OIDs[i];

                        // In both directions the line must sit on CurrentPartIdx. A line on
                        // another part stays in the list for a later group.
                        if (equalOnTheEnd)
                        {
                            nIdx = GetLineOnRingIdx(ref line, ref pPolygon);
                            if (nIdx != CurrentPartIdx)
                                continue;
                            pCurrentPoint = line.FirstPt;
                            nBSM = -1 * (line.bsm);

                            OIDs.Remove(retOID);
                            return true;
                        }
                        else
                        {
                            nIdx = GetLineOnRingIdx(ref line, ref pPolygon);
                            if (nIdx != CurrentPartIdx)
                                continue;
                            pCurrentPoint = line.EndPt;
                            nBSM = line.bsm;

                            OIDs.Remove(retOID);
                            return true;
                        }

                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Turns the managed point into a COM point and hit-tests it against the polygon boundary.
        /// PartIndex receives the index of the part that was hit.
        /// </summary>
        private bool GetPartIndex(ref SystemPoint pt, ref IPolygon pPolygon, ref int PartIndex)
        {
            try
            {
                IPoint input = new PointClass();
                input.PutCoords(pt.X, pt.Y);

                IHitTest pHitTest = pPolygon as IHitTest;
                IPoint hitPoint = new PointClass();
                double dtolerance = 0.00001;
                int segmentidx = -1;
                bool hitPointOnTheRightSide = true;
                bool bHit = false;
                PartIndex = -1;
                // The hit test searches the polygon boundary within m_SearchRadius, which is 1 for
                // projected data and 0.001 for geographic data. On a miss PartIndex stays -1, and
                // callers treat that as a point off this polygon.
                bHit = pHitTest.HitTest(input,
                    m_SearchRadius, esriGeometryHitPartType.esriGeometryPartBoundary,
                    hitPoint, ref dtolerance,
                   ref PartIndex, ref segmentidx, ref hitPointOnTheRightSide);

                return bHit;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Reports whether pt coincides with either end of the line, not whether it lies along it.
        /// equalOnTheEnd is false for a FirstPt match and true for an EndPt match. Closed lines,
        /// whose ends coincide, never match, so they only ever start a group.
        /// </summary>
        private bool IsPointOnLine(ref SystemPoint pt, ref LineFeat line, double tolerance, ref bool equalOnTheEnd)
        {
            if (pt == null || line == null)
            {
                return false;
            }
            if (this.IsPointEqual(ref line.FirstPt, ref line.EndPt, tolerance))
            {

                return false;
            }
            if (IsPointEqual(ref pt, ref line.FirstPt, tolerance))
            {
                equalOnTheEnd = false;
                return true;
            }
            if (IsPointEqual(ref pt, ref line.EndPt, tolerance))
            {
                equalOnTheEnd = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the squared distance with the squared tolerance, strictly. At tolerance 0.01,
        /// points (0,0) and (0.003,0.004) are 0.005 apart and count as equal. A null point throws
        /// inside the try and gives false.
        /// </summary>
        private bool IsPointEqual(ref SystemPoint pt1, ref SystemPoint pt2, double tolerance)
        {
            try
            {
                double deltaX = pt1.X - pt2.X;
                double deltaY = pt1.Y - pt2.Y;
                if (deltaX * deltaX + deltaY * deltaY < tolerance * tolerance)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the Identity output into dic, mapping polygon OID to signed line OIDs. A line is
        /// added negated to the polygon in its LEFT_ field and positive to the polygon in its
        /// RIGHT_ field, and is not added again if already listed with either sign. Missing fields
        /// or unreadable values give -1, and a side of -1 is skipped.
        /// </summary>
        private bool InitOutPutClass(ref IFeatureClass pOutputClass, ref IDictionary<int, IList<int>> dic)
        {
            this.GarbageCollect();
            IFeatureCursor pcur = null;
            try
            {
                dic.Clear();
                IFields pFields = pOutputClass.Fields;
                IField pField = null;
                int nIdxOID = -1;
                int nIdxLeft = -1;
                int nIdxRight = -1;
                IList<int> lines = null;
                // Fields are matched by upper-cased prefix. Each match overwrites the earlier one,
                // so the last field with each prefix is used.
                for (int i = 0; i < pFields.FieldCount; i++)
                {
                    pField = pFields.get_Field(i);
                    if (pField.Name.ToUpper().StartsWith("LEFT_"))
                    {
                        nIdxLeft = i;
                    }
                    else if (pField.Name.ToUpper().StartsWith("RIGHT_"))
                    {
                        nIdxRight = i;
                    }
                    else if (pField.Name.ToUpper().StartsWith("FID_"))
                    {
                        nIdxOID = i;
                    }
                }
                int nLeft = -1;
                int nRight = -1;
                int nWY = -1;

                pcur = pOutputClass.Search(null, true);
                IFeature pFeature = null;
                while ((pFeature = pcur.NextFeature()) != null)
                {
                    nLeft = GetIntegerValue(pFeature, nIdxLeft);
                    nRight = GetIntegerValue(pFeature, nIdxRight);
                    // nWY, read from the FID_ field, is taken as the line's source OID and must
                    // match the keys of the line dictionary filled by InitLineClass.
                    nWY = GetIntegerValue(pFeature, nIdxOID);
                    if (nLeft != -1)
                    {
                        if (dic.ContainsKey(nLeft))
                        {
                            lines = dic[nLeft];
                            if (!lines.Contains(nWY * (-1)) && !lines.Contains(nWY))
                            {
                                try
                                {
                                    lines.Add(nWY * (-1));
                                }
                                catch (System.Exception ex)
                                {
                                    LogMsg(ex.Message);
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                IList<int> newlines = new List<int>();
                                newlines.Add((nWY * (-1)));
                                dic.Add(nLeft, newlines);
                            }
                            catch (System.Exception ex)
                            {
                                LogMsg(ex.Message);
                            }
                        }
                    }
                    if (nRight != -1)
                    {
                        if (dic.ContainsKey(nRight))
                        {
                            lines = dic[nRight];
                            if (!lines.Contains(nWY) && !lines.Contains(nWY * (-1)))
                            {
                                try
                                {
                                    lines.Add(nWY);
                                }
                                catch (System.Exception ex)
                                {
                                    LogMsg(ex.Message);
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                IList<int> newlines = new List<int>();
                                newlines.Add(nWY);
                                dic.Add(nRight, newlines);
                            }
                            catch (System.Exception ex)
                            {
                                LogMsg(ex.Message);
                            }
                        }
                    }
                    ComReleaser.ReleaseCOMObject(pFeature);
                }
                ComReleaser.ReleaseCOMObject(pcur);
                // The output class is released here, and the caller's reference is set to null.
                ComReleaser.ReleaseCOMObject(pOutputClass);
                pcur = null;
                pOutputClass = null;
                
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("初始化TOPO图层失败：" + ex.Message);
                ComReleaser.ReleaseCOMObject(pcur);
                

                pcur = null;
                return false;
            }
        }

        /// <summary>
        /// Reads a field as an int. Any exception, including a failed conversion of DBNull or of
        /// text, gives -1, which the callers treat as a missing id.
        /// </summary>
        private int GetBSM(IFeature feature, int bsmindex)
        {
            try
            {
                return Convert.ToInt32(feature.get_Value(bsmindex));
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Same conversion as GetBSM, used for the Identity output fields.
        /// </summary>
        private int GetIntegerValue(IFeature pFeature, int fldindex)
        {
            try
            {
                return Convert.ToInt32(pFeature.get_Value(fldindex));
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Runs the PolygonToLine tool on the class's full path and writes outName into the given
        /// workspace folder. The tool's messages are concatenated into proMsg. InitLineClassSpecial
        /// expects LEFT_FID and RIGHT_FID fields in this output.
        /// </summary>
        private bool ProcessPolygonToLine(IFeatureClass pPolyClass, IWorkspace pWorkspace, string outName, ref string proMsg)
        {
            string strSrcFullPath = GetClassFullPath(pPolyClass);
            proMsg = "";
            try
            {
                string strFilepath = pWorkspace.PathName;
                ESRI.ArcGIS.DataManagementTools.PolygonToLine pPo2Lin = new ESRI.ArcGIS.DataManagementTools.PolygonToLine();
                ESRI.ArcGIS.Geoprocessor.Geoprocessor pGP = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();

                pPo2Lin.in_features = strSrcFullPath;

                // The callers in this class pass a distinct output name for each layer, so no two
                // runs in one temp geodatabase share a name.
                pPo2Lin.out_feature_class = strFilepath + "\\" + outName;
                pGP.Execute(pPo2Lin, null);
                for (int i = 0; i < pGP.MessageCount; i++)
                {
                    proMsg += pGP.GetMessage(i);
                }
                #region 释放COM资源
                ComReleaser.ReleaseCOMObject(pPo2Lin);
                ComReleaser.ReleaseCOMObject(pGP);
                pPo2Lin = null;
                pGP = null;
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                proMsg += ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs Identity with the lines as input and the polygons as identity features, keeping
        /// only FID attributes plus the left and right relationship fields that InitOutPutClass
        /// reads. After a successful Execute the messages replace proMsg; on an exception its
        /// message is appended to what proMsg already held.
        /// </summary>
        private bool ProcessIdentity(string linepath,string polypath, IWorkspace pWorkspace, string outName, ref string proMsg)
        {
            try
            {
                ESRI.ArcGIS.AnalysisTools.Identity pIdentity = new ESRI.ArcGIS.AnalysisTools.Identity();
                ESRI.ArcGIS.Geoprocessor.Geoprocessor pGP = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                pIdentity.in_features = linepath;//line
                pIdentity.identity_features = polypath;//poly
                pIdentity.join_attributes = "ONLY_FID";
                pIdentity.relationship = "KEEP_RELATIONSHIPS";
                string strFilepath = pWorkspace.PathName;
                pIdentity.out_feature_class = strFilepath + "\\" + outName;
                pGP.Execute(pIdentity, null);
                proMsg = "";
                for (int i = 0; i < pGP.MessageCount; i++)
                {
                    proMsg += pGP.GetMessage(i);
                }
                return true;
            }
            catch (Exception ex)
            {
                proMsg += ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same Identity run, but taking the classes themselves and returning the opened output
        /// class, or null with the error in proMsg.
        /// </summary>
        private IFeatureClass ProcessIdentity(IFeatureClass pLineClass, IFeatureClass pPolyClass, IWorkspace pWorkspace, string outName, ref string proMsg)
        {
            try
            {
                ESRI.ArcGIS.AnalysisTools.Identity pIdentity = new ESRI.ArcGIS.AnalysisTools.Identity();
                ESRI.ArcGIS.Geoprocessor.Geoprocessor pGP = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                pIdentity.in_features = pLineClass;//line
                pIdentity.identity_features = pPolyClass;//poly
                pIdentity.join_attributes = "ONLY_FID";
                pIdentity.relationship = "KEEP_RELATIONSHIPS";
                string strFilepath = pWorkspace.PathName;
                pIdentity.out_feature_class = strFilepath + "\\" + outName;
                pGP.Execute(pIdentity, null);
                proMsg = "";
                for (int i = 0; i < pGP.MessageCount; i++)
                {
                    proMsg += pGP.GetMessage(i);
                }
                IFeatureWorkspace pFWS = pWorkspace as IFeatureWorkspace;
                IFeatureClass pFetCls = pFWS.OpenFeatureClass(outName);
                return pFetCls;
            }
            catch (Exception ex)
            {
                proMsg += ex.Message;
                return null;
            }
        }


        /// <summary>
        /// 生成临时个人数据库(mdb)
        /// </summary>
        /// <returns></returns>
        private IWorkspace CreateTmpMdb(ref string errMessage)
        {
            // Creates a personal geodatabase in TemporaryDirectory, or in the user temp path, and
            // opens it. On failure it returns null and errMessage holds the reason.
            IWorkspace pWorkspace = null;
            try
            {
                //create the workspace factory
                IWorkspaceFactory pWorkspaceFactory = new ESRI.ArcGIS.DataSourcesGDB.AccessWorkspaceFactoryClass();
                IWorkspaceName pWorkspaceName = null;
                //define the workspace properties
                string strUserTemp = Path.GetTempPath();
                if (this.m_strTmpDirectory.Length > 0)
                    strUserTemp = this.m_strTmpDirectory;
                DateTime dt = DateTime.Now;
                // The name is built from the padded date and time down to the millisecond.
                string strWorkspaceName = dt.ToString("yyyyMMddHHmmssfff") + ".mdb";
                //create the workspace
                pWorkspaceName = pWorkspaceFactory.Create(strUserTemp, strWorkspaceName, null, 0);

                //Open an IWorkspace to work with the workspace
                IName pName = (IName)pWorkspaceName;
                pWorkspace = pName.Open() as IWorkspace;

                return pWorkspace;
            }
            catch (Exception ex)
            {
                errMessage = "创建临时工作空间失败：" + ex.Message;
                return null;
            }
        }


        /// <summary>
        /// 生成临时FileGeodatabase
        /// </summary>
        /// <returns></returns>
        private IWorkspace CreateTmpFGDB(ref string errMessage)
        {
            // The file geodatabase is a folder, which Finish later deletes recursively.
            // WriteVCTPolygon uses it for all geoprocessing output in a run.
            IWorkspace pWorkspace = null;
            try
            {
                //create the workspace factory
                IWorkspaceFactory pWorkspaceFactory = new ESRI.ArcGIS.DataSourcesGDB.FileGDBWorkspaceFactoryClass();
                IWorkspaceName pWorkspaceName = null;
                //define the workspace properties
                string strUserTemp = Path.GetTempPath();
                if (this.m_strTmpDirectory.Length > 0)
                    strUserTemp = this.m_strTmpDirectory;
                DateTime dt = DateTime.Now;
                // Same naming as the mdb variant.
                string strWorkspaceName = dt.ToString("yyyyMMddHHmmssfff") + ".gdb";
                //create the workspace
                pWorkspaceName = pWorkspaceFactory.Create(strUserTemp, strWorkspaceName, null, 0);

                //Open an IWorkspace to work with the workspace
                IName pName = (IName)pWorkspaceName;
                pWorkspace = pName.Open() as IWorkspace;

                return pWorkspace;
            }
            catch (Exception ex)
            {
                errMessage = "创建临时工作空间失败：" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// A field index of -1, meaning the field is missing, gives an empty string, as does any
        /// exception. Date fields are written as year, month and day padded to eight digits; a null
        /// date fails the cast and gives an empty string. Other values use ToString, so DBNull
        /// gives an empty string and numbers follow the current culture.
        /// </summary>
        private string GetValue2String(IFeature pFeature, int index)
        {
            try
            {
                object pValue = null;
                if (index == -1)
                    return "";
                pValue = pFeature.get_Value(index);
                if (pFeature.Fields.get_Field(index).Type == esriFieldType.esriFieldTypeDate)
                {
                    DateTime dt;
                    dt = (DateTime)pValue;
                    return string.Format("{0:D4}{1:D2}{2:D2}", dt.Year, dt.Month, dt.Day);
                }
                else
                {
                    return pValue.ToString();
                }
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Writes one table definition: name,count, then one line per field from the helper's field
        /// list. Each field uses the helper's special description when that is non-empty, else
        /// GetFieldDescription. A null field list writes nothing and still returns true.
        /// </summary>
        private bool WriteFields(string strAttriName, IFeatureClass pFC)
        {
            try
            {
                int nFldsLength = 0;
                string strCur = string.Empty;
                string strOutput = string.Empty;
                string[] wtfieldArray = m_VCTHelper.Lyr2Fields(strAttriName);

                if (wtfieldArray != null)
                {
                    nFldsLength = wtfieldArray.GetLength(0);
                    WriteLine(strAttriName + m_sSeparator + nFldsLength);
                    for (int i = 0; i < nFldsLength; i++)
                    {
                        strCur = wtfieldArray[i];
                        strOutput = m_VCTHelper.FindSpecialFields(strAttriName, strCur);
                        if (strOutput == "")
                            strOutput = GetFieldDescription(pFC, strCur);
                        WriteLine(strOutput);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }

        }

        //获取一个字段的字段名，类型，长度，精度
        private string GetFieldDescription(IFeatureClass pFC, string Fld)
        {
            // Output forms: Date,8; Float,precision,scale for double and single; Int,10 for a
            // field named BSM, else Int,precision; Char,length for text, so a text field F of
            // length 60 gives F,Char,60. A missing field, or any other type such as an OID or
            // geometry field, gives the bare name.
            int idxFld = pFC.FindField(Fld);
            string sFldOutput = Fld;
            if (idxFld == -1)
            {
                return sFldOutput;
            }
            IField pField = pFC.Fields.get_Field(idxFld);
            esriFieldType FT = pField.Type;
            switch (FT)
            {
                case esriFieldType.esriFieldTypeDate:
                    sFldOutput += ",Date,8";
                    break;
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeSingle:
                    sFldOutput += ",Float," + pField.Precision + "," + pField.Scale;
                    break;
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSmallInteger:
                    if (Fld == "BSM")
                        sFldOutput += ",Int,10";
                    else
                        sFldOutput += ",Int," + pField.Precision;
                    break;
                case esriFieldType.esriFieldTypeString:
                    sFldOutput += ",Char," + pField.Length;
                    break;
            }
            return sFldOutput;//以“字段名称，类型，长度（，精度）”的格式输出
        }

        /// <summary>
        /// Deletes a dataset through IDataset and swallows any failure.
        /// </summary>
        private void DeleteFeatureClass(IFeatureClass pFC)
        {
            try
            {
                IDataset pDataSet = pFC as IDataset;
                pDataSet.Delete();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds a path that the geoprocessing tools can open. Shapefile workspaces give
        /// folder\name.shp, and local databases give the path, then the feature dataset if any,
        /// then the class name. Remote databases use their path the same way or, when it is empty,
        /// rewrite tempconn.sde in the user temp folder from the connection properties and use it
        /// as the root. Other workspace types and exceptions give an empty string.
        /// </summary>
        private string GetClassFullPath(IFeatureClass pfeatureclass)
        {
            try
            {
                IDataset pDataSet = pfeatureclass as IDataset;
                IWorkspace pWorkspace = pDataSet.Workspace;
                string pWSPath = "";
                switch (pWorkspace.Type)
                {
                    case esriWorkspaceType.esriFileSystemWorkspace:
                        pWSPath = pWorkspace.PathName;
                        // Trailing backslashes are trimmed so that exactly one separator is added
                        // before the name.
                        pWSPath = pWSPath.TrimEnd("\\".ToCharArray());
                        pWSPath += "\\" + pDataSet.Name + ".shp";
                        break;
                    case esriWorkspaceType.esriLocalDatabaseWorkspace:
                        pWSPath = pWorkspace.PathName;
                        pWSPath = pWSPath.TrimEnd("\\".ToCharArray());
                        if (pfeatureclass.FeatureDataset != null)
                        {
                            pWSPath += "\\" + pfeatureclass.FeatureDataset.Name;
                        }
                        pWSPath += "\\" + pDataSet.Name;
                        break;
                    case esriWorkspaceType.esriRemoteDatabaseWorkspace:
                        if (pWorkspace.PathName.Length == 0)//sde 要素为临时要素
                        {
                            string directory = Path.GetTempPath();
                            string connName = "tempconn.sde";
                            if (File.Exists(Path.Combine(directory, connName)))
                            {
                                File.Delete(Path.Combine(directory, connName));
                            }

                            IPropertySet pProps = pWorkspace.ConnectionProperties;
                            IWorkspaceFactory sdeWSFact = new ESRI.ArcGIS.DataSourcesGDB.SdeWorkspaceFactoryClass();
                            sdeWSFact.Create(directory, connName, pProps, 0);

                            pWSPath = Path.Combine(directory, connName);
                            if (pfeatureclass.FeatureDataset != null)
                            {
                                pWSPath += "\\" + pfeatureclass.FeatureDataset.Name;
                            }
                            pWSPath += "\\" + pDataSet.Name;
                        }
                        else
                        {
                            pWSPath = pWorkspace.PathName;
                            pWSPath = pWSPath.TrimEnd("\\".ToCharArray());
                            if (pfeatureclass.FeatureDataset != null)
                            {
                                pWSPath += "\\" + pfeatureclass.FeatureDataset.Name;
                            }
                            pWSPath += "\\" + pDataSet.Name;
                        }
                        break;
                }
                return pWSPath;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Forces a full collection; a failure is only logged.
        /// </summary>
        private void GarbageCollect()
        {
            try
            {
                GC.Collect();
            }
            catch (Exception ex)
            {
                LogMsg(ex.Message);
            }
        }
        #endregion
        #region RWMethod
        private void WriteLine(string line)
        {
            m_VctWriter.WriteLine(line);
        }

        private void Flush()
        {
            m_VctWriter.Flush();
        }

        private void LogMsg(string msg)
        {
            if (eventLogMsg != null)
                eventLogMsg(msg);
        }

        /// <summary>
        /// Closes every writer still open, then releases and deletes the temporary geodatabase: a
        /// directory is removed recursively, otherwise the path is deleted as a file. The three
        /// temp text files are closed but left on disk. An exception skips the remaining steps and
        /// returns false.
        /// </summary>
        private bool Finish()
        {
            try
            {
                // After a failed step the temp file writers may still be open.
                if (m_AttrWriter != null) m_AttrWriter.Close();
                if (m_PolygonWriter != null) m_PolygonWriter.Close();
                if (m_ZJWriter != null) m_ZJWriter.Close();
                if (m_VctWriter != null)
                {
                    m_VctWriter.Close();
                    m_VctWriter.Dispose();
                    m_VctWriter = null;
                }

                if (m_TmpWorkspace != null)
                {
                    // The path must be read before the COM release, since the workspace object is
                    // released right after.
                    string strWorkspaceFullName = m_TmpWorkspace.PathName;
                    ComReleaser.ReleaseCOMObject(m_TmpWorkspace);
                    m_TmpWorkspace = null;

                    if (Directory.Exists(strWorkspaceFullName))
                        Directory.Delete(strWorkspaceFullName, true);
                    else
                        File.Delete(strWorkspaceFullName);
                }

                GC.Collect();

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Appends one line to the attribute temp file and flushes that file every 10000 lines.
        /// </summary>
        private void AddAttribute(string sAttri)
        {
            m_AttrWriter.WriteLine(sAttri);
            attricount++;
            if (attricount == 10000)
            {
                m_AttrWriter.Flush();
                attricount = 0;
            }


        }

        /// <summary>
        /// Appends one line to the polygon temp file. It can be called only until WriteVCTPolygon
        /// closes that writer and copies the file into the PolygonBegin section.
        /// </summary>
        private void AddPolygon(string sPolygon)
        {
            m_PolygonWriter.WriteLine(sPolygon);
            polycount++;
            if (polycount == 50000)
            {
                m_AttrWriter.Flush();
                polycount = 0;
            }
        }
        /// <summary>
        /// Appends an annotation attribute row to the ZJ temp file and marks the ZJ table as
        /// needed.
        /// </summary>
        private void AddZJ(string sZJ)
        {
            m_ZJWriter.WriteLine(sZJ);
            m_HasZJ=true;
            zjcount++;
            if (zjcount == 50000)
            {
                m_AttrWriter.Flush();
                zjcount = 0;
            }
        }
        /// <summary>
        /// Set by AddZJ and read by WriteVCTAttribute. Init does not reset it, so once set on this
        /// object it stays true for later runs.
        /// </summary>
        bool m_HasZJ = false;

        

        /// <summary>
        /// Copies a temp file line by line into the main file, reading it back as GB2312. A read
        /// failure is logged, and the section goes on without the rest of that file.
        /// </summary>
        private void WriteFile(string fileName)
        {
            try
            {
                string strLine = string.Empty;
                int nCount = 0;
                using (StreamReader sr = new StreamReader(fileName, Encoding.GetEncoding("GB2312")))
                {
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        WriteLine(strLine);
                        nCount++;
                        if (nCount == 100000)
                            Flush();
                    }
                    Flush();
                    sr.Close();
                    sr.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogMsg(fileName + ":" + ex.Message);
            }
        }
        #endregion
    }
}
