/*
 * Imports a VCT exchange file into a geodatabase workspace. Exe runs Init, then reads the head,
 * feature code, table structure, point, line, polygon and annotation sections into dictionaries
 * keyed by bsm. It then builds a spatial reference and reads the attribute section, joining each
 * table's rows by bsm to stored geometry and inserting them into an opened or newly created
 * feature class; annotation rows are attached to the stored annotations, whose classes are written
 * last. All readers share one forward-only StreamReader, so sections must come in this order and
 * each table must be read to its TABLEEND line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.AnalysisTools;

namespace VCTBiz
{
    /// <summary>
    /// VCT导入类
    /// </summary>
    public class ClsVCTReader
    {
        /// <summary>
        /// When true, CreateFeatureClass(ClsLayerBase, ...) empties an existing target feature
        /// class through DeleteAllFeatures before rows are inserted. A class that has to be created
        /// is not affected, and ExportFeatureClasses does not read this flag.
        /// </summary>
        public bool DelExist;
        /// <summary>
        /// Passed to DeleteAllFeatures as its inEditingSession argument. When true, the deletions
        /// run inside an edit operation, and inside an edit session that the method starts itself
        /// if the workspace is not already being edited.
        /// </summary>
        public bool InEditingSession;

        /// <summary>
        /// Name of the feature dataset that Exe opens or creates once the spatial reference is
        /// known. When it is left empty, no dataset is made and new feature classes are created
        /// directly in the workspace.
        /// </summary>
        public string FeatureDataset = string.Empty;
        
        /// <summary>
        /// When true, ConstructPolygon passes every polygon it builds to SimplifyEx before
        /// returning it. A failure inside SimplifyEx is swallowed, so the polygon is then used as
        /// built.
        /// </summary>
        public bool Simplify;
        

        //日志记录
        public delegate void LogMessageHandler(string msg);
        /// <summary>
        /// Receives each message as a category label, two vertical bars, and the text. LogMsg
        /// returns at once when nothing is subscribed, so an unsubscribed reader still imports but
        /// reports nothing.
        /// </summary>
        public event LogMessageHandler eventLogMsg;
        /// <summary>
        /// Separates key from value in the HeadBegin section only. Every other section splits its
        /// fields on m_Delimiter.
        /// </summary>
        private const char m_HeadDelimiter = ':';
        /// <summary>
        /// Insert cursors flush after every 5000 inserted features. For example, with 12000 rows,
        /// flushes happen at 5000 and 10000, and the final explicit Flush writes the remaining
        /// 2000.
        /// </summary>
        private const int m_FlushCount = 5000;

        /// <summary>
        /// Stays -1 until the header has a MERIDIAN or MERIDINAN key. ExportSpatialReference has no
        /// case for -1, so without that key a projected import gets an unknown coordinate system.
        /// </summary>
        private int m_Meridinan = -1;
        /// <summary>
        /// Built by Exe only after every geometry section is read, because ExportSpatialReference
        /// depends on m_Unit and m_bHasZoneNum as set by ReadVCTLine. ExportFields,
        /// CreateAnnoFeatureClass and ConstructPolygon all read it, so it must exist before the
        /// attribute section is processed.
        /// </summary>
        private ISpatialReference m_SpatialRef;
        private string m_sVctPath = string.Empty;
        /// <summary>
        /// The single reader shared by every Read and Export method. Each method continues from
        /// where the previous one stopped, so a method that leaves a table unread would make the
        /// next caller start in the middle of that table.
        /// </summary>
        private System.IO.StreamReader m_StreamReader;
        /// <summary>
        /// Field separator for every section except the header. It is used to split feature codes,
        /// table structures, coordinates, boundary lists, attribute rows and annotation style
        /// strings.
        /// </summary>
        private char m_Delimiter = ',';
        /// <summary>
        /// Chooses between the zone-numbered and the central-meridian projection in
        /// ExportSpatialReference. ReadVCTLine overwrites it from the integer digit count of the
        /// first line coordinate that it inspects.
        /// </summary>
        private bool m_bHasZoneNum = true;
        /// <summary>
        /// Translates between feature codes and layer or table names, in both directions (YSDM2Lyr
        /// and Lyr2YSDM).
        /// </summary>
        private VCTHelper m_VCTHelper = new VCTHelper();
        /// <summary>
        /// Optional renaming of layer names before classes are opened or created. A name that maps
        /// to an empty string makes the layer skipped entirely.
        /// </summary>
        private NameMap m_NameMap;

        /// <summary>
        /// Spatial domain bounds read from the header keys MINX, MINY, MAXX and MAXY. Each stays
        /// double.MinValue when its key is absent and becomes NaN when the value cannot be parsed.
        /// </summary>
        private double m_MaxX = double.MinValue;//XMax of Spatial Domain in VCT file
        private double m_MinX = double.MinValue;
        private double m_MinY = double.MinValue;
        private double m_MaxY = double.MinValue;//YMax of Spatial Domain in VCT file
        /// <summary>
        /// Starts as meters. ReadVCTLine switches it to decimal degrees when the first inspected
        /// coordinate has three integer digits, which makes ExportSpatialReference build a
        /// geographic system; CreateAnnoFeatureClass also uses it as the annotation scale unit.
        /// </summary>
        private esriUnits m_Unit = esriUnits.esriMeters;
        /// <summary>
        /// Set by the header SCALE key when the value parses. A value of exactly 50000 selects the
        /// six-degree projection table in ExportSpatialReference, and any other value selects the
        /// three-degree table; it is also the annotation reference scale.
        /// </summary>
        private double m_Scale = 10000;

        /// <summary>
        /// Set once the coordinate width of a line has been inspected, so only one line decides
        /// m_Unit and m_bHasZoneNum for the whole file.
        /// </summary>
        private bool m_flagKnownZoneNum;

        /// <summary>
        /// Dataset name used only by ExportFeatureClasses. It is never assigned in this class, so
        /// that method's dataset branch runs only if the value is set some other way.
        /// </summary>
        private string m_FeatureDatasetName = string.Empty;

        //要素集
        private IFeatureDataset m_FeatDataset;

        /// <summary>
        /// Workspace given to the constructor. ReadTableAttribute opens and creates every
        /// non-annotation class here, while Exe's own workspace parameter only receives the
        /// annotation classes.
        /// </summary>
        private IFeatureWorkspace m_FeatWork;
            
            
        /// <summary>
        /// Keyed by feature code and holds only codes for which YSDM2Lyr returned a non-empty layer
        /// name. Each layer later carries the feature class that its features are written into.
        /// </summary>
        private IDictionary<string,ClsLayerBase> m_DicLayers;
        /// <summary>
        /// Keyed by attribute table name as written in TableStructure. Each value lists the fields
        /// in declared order, and export methods map row columns to fields by that same position.
        /// </summary>
        private IDictionary<string,IList<MyField>> m_DicLayerFields;
        /// <summary>
        /// Point dictionaries are keyed by bsm and filled by ReadVCTPoint according to each
        /// record's feature code. The attribute section later looks up each row's bsm in them to
        /// find its coordinate.
        /// </summary>
        private IDictionary<int, MyPoint> m_DicCLKZD;
        private IDictionary<int, MyPoint> m_DicJZKZD;
        private IDictionary<int, MyPoint> m_DicLXDW;
        private IDictionary<int, MyPoint> m_DicGCZJD;
        private IDictionary<int, MyPoint> m_DicJZD;
        /// <summary>
        /// key is line ysdm
        /// </summary>
        private IDictionary<int, MyLine> m_DicDLJX;
        /// <summary>
        /// key is line ysdm
        /// </summary>
        private IDictionary<int, MyLine> m_DicXZQJX;
        /// <summary>
        /// key is line ysdm
        /// </summary>
        private IDictionary<int, MyLine> m_DicJZX;
        /// <summary>
        /// key is line ysdm
        /// </summary>
        private IDictionary<int, MyLine> m_DicDGX;
        /// <summary>
        /// key is line ysdm
        /// </summary>
        private IDictionary<int, MyLine> m_DicXZDW;
        /// <summary>
        /// key is bsm,覆盖要素（多图层组合）的图形，因为地类图斑与界址线的组合方式为按界址线顺序组成地类图斑，不是简单要素与图形对应
        /// </summary>
        private IDictionary<int, MyLine> m_DicXZQLine;
        /// <summary>
        /// key is line ysdm
        /// </summary>
        private IDictionary<int, MyLine> m_DicDLTBLine;
        /// <summary>
        /// Boundary lines stored under the same feature code as the ZD polygons. ConstructPolygon
        /// uses them as the extra dictionary when a boundary bsm is not found among the JZX lines.
        /// </summary>
        private IDictionary<int, MyLine> m_DicZDLine;
        /// <summary>
        /// key is line ysdm
        /// </summary>
        private IDictionary<int, MyLine> m_DicJBNTBHQLine;
        /// <summary>
        /// Line dictionaries holding the boundaries of the matching polygon dictionaries.
        /// ExportPoly passes each one as the main boundary source and passes no extra source with
        /// it.
        /// </summary>
        private IDictionary<int, MyLine> m_DicJBNTBHPKLine;
        private IDictionary<int, MyLine> m_DicJBNTBHTBLine;
        private IDictionary<int, MyLine> m_DicKFYQLine;
        private IDictionary<int, MyLine> m_DicPDTLine;
        /// <summary>
        /// key is polygon ysdm
        /// </summary>
        private IDictionary<int, MyPolygon> m_DicXZQ;
        /// <summary>
        /// key is polygon ysdm
        /// </summary>
        private IDictionary<int, MyPolygon> m_DicDLTB;
        /// <summary>
        /// Polygon dictionaries hold, for each bsm, only a label point and the ordered list of
        /// boundary bsm values. The actual ring coordinates are assembled later from the line
        /// dictionaries in ConstructPolygon.
        /// </summary>
        private IDictionary<int, MyPolygon> m_DicZD;
        private IDictionary<int, MyPolygon> m_DicJBNTBHQ;
        private IDictionary<int, MyPolygon> m_DicJBNTBHPK;
        private IDictionary<int, MyPolygon> m_DicJBNTBHTB;
        private IDictionary<int, MyPolygon> m_DicKFYQ;
        private IDictionary<int, MyPolygon> m_DicPDT;
        /// <summary>
        /// Annotation dictionaries are keyed by bsm and filled by ReadVCTAnnotation.
        /// ReadAnnoAttribute later stores each annotation's whole ZJ attribute row in its Attribute
        /// property.
        /// </summary>
        private IDictionary<int, MyAnno> m_DicAnnoCLKZD;
        private IDictionary<int, MyAnno> m_DicAnnoXZQ;
        private IDictionary<int, MyAnno> m_DicAnnoDLTB;
        private IDictionary<int, MyAnno> m_DicAnnoXZDW;
        private IDictionary<int, MyAnno> m_DicAnnoLXDW;
        private IDictionary<int, MyAnno> m_DicAnnoZD;
        private IDictionary<int, MyAnno> m_DicAnnoJZD;
        private IDictionary<int, MyAnno> m_DicAnnoJZX;
        private IDictionary<int, MyAnno> m_DicAnnoJBNT;
        private IDictionary<int, MyAnno> m_DicAnnoKFYQ;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sVct">VCT文件路径</param>
        /// <param name="pFWS">导入目标要素集，不准创建，由外部代码创建好</param>
        public ClsVCTReader(string sVct, IFeatureWorkspace pFWS)
        {
            // Only stores the path and the workspace. The file is opened by Init inside Exe, so a
            // missing file is reported there rather than here.
            m_sVctPath = sVct;
            m_FeatWork = pFWS;
        }
       
        /// <summary>
        /// 执行导入函数
        /// </summary>
        /// <param name="pFWs">目标导入要素集</param>
        /// <param name="ConfigKeyword">ArcSDE存储配置关键字，由不同空间数据库自定义</param>
        public bool Exe(IFeatureWorkspace pFWs, string ConfigKeyword)
        {
            // Init reopens the file and recreates every dictionary, so each call to Exe starts
            // from the beginning of the file with empty state.
            if (!Init())
            {
                return false;
            }
            // Start time for the total duration that is logged after the annotations have been
            // written.
            DateTime allTimeBegin = DateTime.Now;

            this.LogMsg("正在读取VCT文件头HeadBegin部分", enumReportType.rtInform);
            // Each read step scans forward to its own begin marker. Any false result returns
            // immediately, and ClearResource is only reached after every step has succeeded.
            if (!this.ReadVCTHead())
            {
                return false;
            }

            // Must run before the attribute section, because ReadTableAttribute finds each table's
            // layer through m_DicLayers.
            this.LogMsg("正在读取FeatureCodeBegin部分", enumReportType.rtInform);
            if (!this.ReadVCTFeatureCode())
            {
                return false;
            }

            // Fills m_DicLayerFields. Every export method indexes this dictionary by table name,
            // so an attribute table without a structure entry fails with an exception.
            this.LogMsg("正在读取TableStructure部分", enumReportType.rtInform);
            if (!this.ReadVCTTableStruct())
            {
                return false;
            }

            // Points, lines, polygons and annotations are kept in memory until the attribute
            // section joins them to rows by bsm.
            this.LogMsg("正在读取点", enumReportType.rtInform);
            if (!this.ReadVCTPoint())
            {
                return false;
            }

            // Besides storing lines, this step inspects coordinate width to set m_Unit and
            // m_bHasZoneNum, which the spatial reference built below depends on.
            this.LogMsg("正在读取线", enumReportType.rtInform);
            if (!this.ReadVCTLine())
            {
                return false;
            }

            this.LogMsg("正在读取面", enumReportType.rtInform);
            if (!this.ReadVCTPolygon())
            {
                return false;
            }

            this.LogMsg("正在读取注记", enumReportType.rtInform);
            if (!this.ReadVCTAnnotation())
            {
                return false;
            }

            //根据M级带构建投影坐标系统
            m_SpatialRef = ExportSpatialReference(m_Meridinan, m_bHasZoneNum);

            //根据输入的数据集名称，创建数据集
            if (FeatureDataset.Length != 0)
            {
                // m_SpatialRef has just been built from the header meridian and the coordinate
                // form found while reading lines. If CreateFeatureDataset fails it returns null,
                // and new classes are then created at workspace level.
                m_FeatDataset = CreateFeatureDataset(m_FeatWork, FeatureDataset, m_SpatialRef);
            }
            //最耗时部分，读取VCT属性表，图形信息不从VCT文件中读取了，如果直接从文件中读取图形并构建要素时间会更长，而且不完整，比如多个地类图斑要素组合成一个认为可以的图斑的情况
            this.LogMsg("正在读取属性", enumReportType.rtInform);
            // This step must follow the spatial reference and dataset creation, since feature
            // classes and polygons are built as each table is read. It must also precede
            // ExportAnnosClass, because the ZJ table attaches the attribute rows that ExportAnno
            // writes.
            if (!this.ReadVCTAttribute())
            {
                return false;
            }

            //导入注记层
            if (!this.ExportAnnosClass(pFWs, ConfigKeyword))
            {
                return false;
            }


            //释放资源
            ClearResource();

            TimeSpan ts = DateTime.Now - allTimeBegin;

            //写日志
            LogMsg("\r\n-------------------------------------------------------------------------------", enumReportType.rtInform);
            // The duration is printed from its Hours, Minutes and Seconds components.
            LogMsg(string.Format("导入完成,总耗时:{0}小时{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds), enumReportType.rtInform);
            return true;
        }

        /// <summary>
        /// 图层名称映射表
        /// </summary>
        public NameMap LayerNameMap
        {
            // Read by ExportFeatureClasses and CreateFeatureClass(ClsLayerBase, ...) when choosing
            // the target class name; a null map keeps the layer names unchanged.
            get { return m_NameMap; }
            set { m_NameMap = value; }
        }

        #region 日志输出
        
        /// <summary>
        /// Selects the label that LogMsg puts in front of each message.
        /// </summary>
        enum enumReportType
        {
            rtInform,//消息
            rtError,//错误
            rtWarning,//警告
        }
        /// <summary>
        /// Builds "label||text"; for example, an error "x" is sent as 错误||x, so a subscriber can
        /// split the label from the text on the double bar.
        /// </summary>
        private void LogMsg(string msg, enumReportType type)
        {
            //判断一下是否有绑定事件，如果有，则执行之
            if (eventLogMsg == null) return;
            if (type == enumReportType.rtError)
            {
                eventLogMsg("错误" + "||" + msg);
            }
            else if (type == enumReportType.rtInform)
            {
                eventLogMsg("消息" + "||" + msg);
            }
            else if (type == enumReportType.rtWarning)
            {
                eventLogMsg("警告" + "||" + msg);
            }
        }
        #endregion

        #region 初始化和资源释放部分
        /// <summary>
        /// 初始化图层字典
        /// </summary>
        private bool Init()
        {
            // Any failure here, such as a missing file or an unavailable encoding, is logged and
            // returns false before any section is read.
            try
            {
                // The file is decoded as GB2312, so VCT files in another encoding would be read
                // with wrong characters in names and attribute text.
                m_StreamReader = new StreamReader(m_sVctPath, Encoding.GetEncoding("GB2312"));
                m_DicLayers = new Dictionary<string,ClsLayerBase>();
                m_DicLayerFields = new Dictionary<string, IList<MyField>>();

                //点
                m_DicCLKZD = new Dictionary<int, MyPoint>();
                m_DicJZKZD = new Dictionary<int, MyPoint>();
                m_DicLXDW = new Dictionary<int, MyPoint>();
                m_DicGCZJD = new Dictionary<int, MyPoint>();
                m_DicJZD = new Dictionary<int, MyPoint>();

                //线
                m_DicDLJX = new Dictionary<int, MyLine>();
                m_DicXZQJX = new Dictionary<int, MyLine>();
                m_DicJZX = new Dictionary<int, MyLine>();
                m_DicDGX = new Dictionary<int, MyLine>();
                m_DicXZDW = new Dictionary<int, MyLine>();
                m_DicJBNTBHQLine = new Dictionary<int, MyLine>();
                m_DicJBNTBHPKLine = new Dictionary<int, MyLine>();
                m_DicJBNTBHTBLine = new Dictionary<int, MyLine>();
                m_DicKFYQLine = new Dictionary<int, MyLine>();
                m_DicPDTLine = new Dictionary<int, MyLine>();//pdtLine
                m_DicXZQLine = new Dictionary<int, MyLine>();
                m_DicDLTBLine = new Dictionary<int, MyLine>();
                m_DicZDLine = new Dictionary<int, MyLine>();

                //面
                m_DicXZQ = new Dictionary<int, MyPolygon>();
                m_DicDLTB = new Dictionary<int, MyPolygon>();
                m_DicZD = new Dictionary<int, MyPolygon>();
                m_DicJBNTBHQ = new Dictionary<int, MyPolygon>();
                m_DicJBNTBHPK = new Dictionary<int, MyPolygon>();
                m_DicJBNTBHTB = new Dictionary<int, MyPolygon>();
                m_DicKFYQ = new Dictionary<int, MyPolygon>();
                m_DicPDT = new Dictionary<int, MyPolygon>();

                //注记
                m_DicAnnoCLKZD = new Dictionary<int, MyAnno>();
                m_DicAnnoXZQ = new Dictionary<int, MyAnno>();
                m_DicAnnoDLTB = new Dictionary<int, MyAnno>();
                m_DicAnnoXZDW = new Dictionary<int, MyAnno>();
                m_DicAnnoLXDW = new Dictionary<int, MyAnno>();
                m_DicAnnoZD = new Dictionary<int, MyAnno>();
                m_DicAnnoJZD = new Dictionary<int, MyAnno>();
                m_DicAnnoJZX = new Dictionary<int, MyAnno>();
                m_DicAnnoJBNT = new Dictionary<int, MyAnno>();
                m_DicAnnoKFYQ = new Dictionary<int, MyAnno>();
                return true;
            }
            catch(Exception ex)
            {
                LogMsg("初始化导入引擎失败:" + ex.Message, enumReportType.rtError);
                return false;
            }
        }

        /// <summary>
        /// 清理
        /// </summary>
        private void ClearResource()
        {
            // Called only at the end of a successful Exe. Any exception is swallowed, so cleanup
            // never changes that run's result.
            try
            {

                // The reader is closed here so the VCT file is no longer held open once the import
                // finishes.
                if (m_StreamReader != null)
                {
                    m_StreamReader.Close();
                    m_StreamReader.Dispose();
                    m_StreamReader = null;
                }

                // Every dictionary is cleared and then set to null. Any later use without another
                // Init, which Exe performs, would throw a NullReferenceException.
                m_DicLayers.Clear();
                m_DicLayers = null;
                m_DicLayerFields.Clear();
                m_DicLayerFields = null;

                //点
                m_DicCLKZD.Clear();
                m_DicJZKZD.Clear();
                m_DicLXDW.Clear();
                m_DicGCZJD.Clear();
                m_DicJZD.Clear();

                //线
                m_DicDLJX.Clear();
                m_DicXZQJX.Clear();
                m_DicJZX.Clear();
                m_DicDGX.Clear();
                m_DicXZDW.Clear();
                m_DicJBNTBHQLine.Clear();
                m_DicJBNTBHPKLine.Clear();
                m_DicJBNTBHTBLine.Clear();
                m_DicKFYQLine.Clear();
                m_DicPDTLine.Clear();
                m_DicZDLine.Clear(); 
                m_DicXZQLine.Clear();
                m_DicDLTBLine.Clear();
                

                //面
                m_DicXZQ.Clear();
                m_DicDLTB.Clear();
                m_DicZD.Clear();
                m_DicJBNTBHQ.Clear();
                m_DicJBNTBHPK.Clear();
                m_DicJBNTBHTB.Clear();
                m_DicKFYQ.Clear();
                m_DicPDT.Clear();

               //注记
                m_DicAnnoCLKZD.Clear();
                m_DicAnnoXZQ.Clear();
                m_DicAnnoDLTB.Clear();
                m_DicAnnoXZDW.Clear();
                m_DicAnnoLXDW.Clear();
                m_DicAnnoZD.Clear();
                m_DicAnnoJZD.Clear();
                m_DicAnnoJZX.Clear();
                m_DicAnnoJBNT.Clear();
                m_DicAnnoKFYQ.Clear();

                m_DicCLKZD = null;
                m_DicJZKZD = null;
                m_DicLXDW = null;
                m_DicGCZJD = null;
                m_DicJZD = null;

                //线
                m_DicDLJX = null;
                m_DicXZQJX = null;
                m_DicJZX = null;
                m_DicDGX = null;
                m_DicXZDW = null;
                m_DicJBNTBHQLine = null;
                m_DicJBNTBHPKLine = null;
                m_DicJBNTBHTBLine = null;
                m_DicKFYQLine = null;
                m_DicPDTLine = null;

                m_DicZDLine = null;
                m_DicXZQLine = null;
                m_DicDLTBLine = null;

                //面
                m_DicXZQ = null;
                m_DicDLTB = null;
                m_DicZD = null;
                m_DicJBNTBHQ = null;
                m_DicJBNTBHPK = null;
                m_DicJBNTBHTB = null;
                m_DicKFYQ = null;
                m_DicPDT = null;

                //注记
                m_DicAnnoCLKZD = null;
                m_DicAnnoXZQ = null;
                m_DicAnnoDLTB = null;
                m_DicAnnoXZDW = null;
                m_DicAnnoLXDW = null;
                m_DicAnnoZD = null;
                m_DicAnnoJZD = null;
                m_DicAnnoJZX = null;
                m_DicAnnoJBNT = null;
                m_DicAnnoKFYQ = null;

                // Forces a full garbage collection after the references to the large dictionaries
                // have been dropped.
                System.GC.Collect();
            }
            catch
            { 
            }
        }//Clear
        #endregion

        #region 交换文件的读取部分
        /// <summary>
        /// 读取VCT头信息
        /// </summary>
        private bool ReadVCTHead()
        {
            // Lines before HEADBEGIN are skipped. The marker is compared upper-cased, so
            // "HeadBegin" also matches.
            try
            {
                bool flagHeadBegin = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "HEADBEGIN")
                    {
                        flagHeadBegin = true;
                        break;
                    }
                }
                if (!flagHeadBegin)
                {
                    LogMsg("HeadBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                string key = string.Empty;
                string subline = string.Empty;
                IList<string> lstSub = new List<string>();
                // Reading stops at HEADEND. If the file ends first, the loop just ends and the
                // head still counts as read successfully.
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "HEADEND") break;

                    GetSubString(line, m_HeadDelimiter, lstSub);

                    // A value containing a colon splits into three parts and stops the import. For
                    // example, "DATE:12:30" is rejected even though DATE itself is ignored.
                    if (lstSub.Count != 2)
                    {
                        LogMsg("格式不正确:" + line, enumReportType.rtError);
                        return false;
                    }

                    key = lstSub[0].Trim();
                    subline = lstSub[1].Trim();
                    // Key and value are both upper-cased, so lower-case values in the file, such
                    // as "m" for UNIT, are accepted.
                    key = key.ToUpper();
                    subline = subline.ToUpper();
                    if (key == "DATAMARK")
                    { 
                        // A different DATAMARK only produces a warning, and reading continues.
                        if (subline != "LANDUSE.VCT")
                        {
                            LogMsg(subline + "文件格式不正确，应该为LANDUSE.VCT", enumReportType.rtWarning);
                        }
                    }
                    else if (key == "VERSION")
                    {
                        // Any version string other than "2.0" ends the import, even though the
                        // message is logged at warning level.
                        if (subline != "2.0")
                        {
                            LogMsg(subline + "版本格式不正确，应该为2.0", enumReportType.rtWarning);
                            return false;
                        }
                    }
                    else if (key == "UNIT")
                    {
                        // "M" sets meters. "D" is accepted but leaves m_Unit as it is, so degrees
                        // are only recognised later from coordinate width in ReadVCTLine.
                        if (subline == "M")
                        {
                            m_Unit = esriUnits.esriMeters;
                        }
                        else if (subline == "D")
                        {
                            continue;
                        }
                        else
                        {
                            LogMsg("不支持的单位:" + subline, enumReportType.rtError);
                            return false;
                        }
                    }
                    else if (key == "DIM")
                    {
                        // DIM accepts only 2 or 3, TOPO only 1, and COORDINATE only G or M; any
                        // other value ends the import with an error.
                        if (subline == "2" || subline == "3")
                        {
                            continue;
                        }
                        else
                        {
                            LogMsg("不支持的维度:" + subline, enumReportType.rtError);
                            return false;
                        }
                    }
                    else if (key == "TOPO")
                    {
                        if (subline == "1")
                        {
                            continue;
                        }
                        else
                        {
                            LogMsg("不支持的拓扑关系:" + subline, enumReportType.rtError);
                            return false;
                        }
                    }
                    else if (key == "COORDINATE")
                    {
                        if (subline == "G" || subline == "M")
                        {
                            continue;
                        }
                        else
                        {
                            LogMsg("不支持的坐标格式:" + subline, enumReportType.rtError);
                            return false;
                        }
                    }
                    else if (key == "PROJECTION")
                    {
                        continue;
                    }
                    else if (key == "PARAMETERS")
                    {
                        //不支持
                        continue;
                    }

                    else if (key == "MERIDINAN" || key == "MERIDIAN")
                    {
                        // Both spellings of the key are accepted. The value is parsed as a double
                        // and cast to int, so "117.0" gives 117, which ExportSpatialReference then
                        // matches against its meridian cases.
                        m_Meridinan =(int) ToDouble(subline);
                    }
                    else if (key == "SPHEROID")
                    {
                        continue;
                    }
                    else if (key == "MINX")
                    {
                        // Bounds are stored as parsed; a value that cannot be parsed is stored as
                        // NaN.
                        m_MinX = ToDouble(subline);
                    }
                    else if (key == "MINY")
                    {
                        m_MinY = ToDouble(subline);
                    }
                    else if (key == "MAXX")
                    {
                        m_MaxX = ToDouble(subline);
                    }
                    else if (key == "MAXY")
                    {
                        m_MaxY = ToDouble(subline);
                    }
                    else if (key == "SEPARATOR")
                    {
                        m_Delimiter = ',';
                    }
                    else if (key == "DATE")
                    {
                        continue;
                    }
                    else if (key == "SCALE")
                    {
                        // A value that cannot be parsed gives NaN, which keeps the default of
                        // 10000. Any parsed value, even a non-round one, replaces it.
                        double dScale = ToDouble(subline);
                        if (!double.IsNaN(dScale))
                        {
                            m_Scale = dScale;
                        }
                    }
                }//End while
            }
            catch (Exception ex)
            {
                LogMsg("Head部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            // Keys not listed above, such as unknown extensions, fall through every branch and are
            // ignored.
            return true;
        }//ReadHead

        /// <summary>
        /// 读取交换文件要素代码
        /// </summary>
        /// <returns>成功true</returns>
        private bool ReadVCTFeatureCode()
        {
            // Lines before FEATURECODEBEGIN are skipped, so anything left after HEADEND is passed
            // over without error.
            try
            {
                // The layers dictionary is emptied first, so a repeated read never keeps codes
                // from an earlier file.
                m_DicLayers.Clear();
                string line = string.Empty;
                IList<string> array = new List<string>();
                bool ok = false;

                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "FEATURECODEBEGIN")
                    {
                        ok = true;
                        break;
                    }
                }
                if (!ok)
                {
                    this.LogMsg("FeatureCodeBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                string id = string.Empty;//要素代码
                string layerName = string.Empty;
                string geomType = string.Empty;
                string attriName = string.Empty;
                ClsLayerBase fc;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "FEATURECODEEND")
                    {
                        break;
                    }
                    GetSubString(line, m_Delimiter, array);
                    // Each feature code line needs at least seven columns. Column 0 is the code,
                    // column 2 the geometry type, and column 6 the attribute table name. A shorter
                    // line throws and fails the whole section.
                    id =  array[0] ;
                    geomType = array[2] ;
                    geomType = geomType.ToLower();
                    // Image layers are skipped before any lookup, so no class is ever created for
                    // them.
                    if (geomType == "image")
                        continue;
                    // Codes that the helper cannot map to a layer name are dropped. Such codes are
                    // never exported, even when later sections contain data for them.
                    layerName = m_VCTHelper.YSDM2Lyr(id);
                    if (layerName.Length == 0) continue;
                    attriName =array[6] ;
                    fc = new ClsLayerBase(layerName, attriName, id, geomType);
                    // When a code appears twice, the first line wins and later duplicates are
                    // ignored.
                    if (!m_DicLayers.ContainsKey(id))
                    {
                        m_DicLayers.Add(id, fc);
                    }
                }
            }
            catch (Exception ex)
            {
                LogMsg("FeatureCode部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }//ReadFeatureCode




        /// <summary>
        /// 读取表结构
        /// </summary>
        private bool ReadVCTTableStruct()
        {
            // The section is located by scanning forward; a missing TABLESTRUCTUREBEGIN marker
            // ends the import.
            try
            {
                bool ok = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLESTRUCTUREBEGIN")
                    {
                        ok = true;
                        break;
                    }
                }
                if (!ok)
                {
                    this.LogMsg("TableStructureBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                IList<string> array = new List<string>();
                string tableName = string.Empty;
                string fieldName = string.Empty;
                string fieldType = string.Empty;
                int nFieldLength = 0;
                int nFieldPrecision = 0;
                esriFieldType eType = esriFieldType.esriFieldTypeString;
                // Each table block is a header line with the table name and field count, followed
                // by exactly that many field lines.
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLESTRUCTUREEND")
                    {
                        break;
                    }
                    GetSubString(line, m_Delimiter, array);
                    //获取表名和要素个数
                    tableName = array[0] ;
                    // Convert.ToInt32 throws on a non-numeric count, which fails the whole section
                    // through the catch below.
                    int count = Convert.ToInt32(array[1]) ;
                    IList<MyField> lstFields = new List<MyField>();
                    //逐个获取要素个数个字段的信息
                    for (int i = 0; i < count; ++i)
                    {
                        // Field lines are read with ReadLine, so blank lines between them do not
                        // count toward the declared field count.
                        ReadLine(out line);
                        GetSubString(line, m_Delimiter, array);
                        fieldName =array[0].Trim() ;
                        fieldType =array[1].Trim() ;
                        // Length and precision start at -1 so that fields without those columns
                        // are marked as undeclared.
                        nFieldLength = -1;
                        nFieldPrecision = -1;
                        // A third column gives the length; for example, "DLMC,Char,60" produces a
                        // 60-character string field.
                        if (array.Count == 3)
                        {
                            nFieldLength = ToInteger32(array[2].Trim());
                        }
                        else if (array.Count > 3)
                        {
                            nFieldPrecision = ToInteger32(array[3].Trim()) ;
                        }

                        fieldType = fieldType.ToUpper();
                        // Types are matched upper-cased. An unrecognised type keeps whatever eType
                        // the previous field had, because eType is declared outside both loops;
                        // before the first field it is String.
                        if (fieldType == "INT" || fieldType == "INTEGER")
                        {
                            eType = esriFieldType.esriFieldTypeInteger;
                        }
                        else if (fieldType == "CHAR" || fieldType == "VARCHAR")
                        {
                            eType = esriFieldType.esriFieldTypeString;
                        }
                        else if (fieldType == "FLOAT")
                        {
                            eType = esriFieldType.esriFieldTypeDouble;
                        }
                        else if (fieldType == "DATE" || fieldType == "TIME")
                        {
                            eType = esriFieldType.esriFieldTypeDate;
                        }
                        else if (fieldType == "VARBIN")
                        {
                            // Binary fields are imported as 255-character strings.
                            eType = esriFieldType.esriFieldTypeString;
                            nFieldLength = 255;
                        }

                        MyField myField = new MyField(fieldName, nFieldLength, nFieldPrecision, eType);
                        lstFields.Add(myField);
                    }
                    // Only the first structure for a table name is kept; later blocks with the
                    // same name are read and discarded.
                    if (!m_DicLayerFields.ContainsKey(tableName))//同一图层一个表头
                    {
                        m_DicLayerFields.Add(tableName, lstFields);
                    }
                }
            }
            catch (Exception ex)
            {
                LogMsg("TableStructure部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }//ReadVCTTableStruct

        /// <summary>
        /// 读取VCT点，按要素代码存入点字典
        /// </summary>
        private bool ReadVCTPoint()
        {
            // Lines before POINTBEGIN are skipped; a missing marker ends the import.
            try
            {
                bool flagPointBegin = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "POINTBEGIN")
                    {
                        flagPointBegin = true;
                        break;
                    }
                }
                if (!flagPointBegin)
                {
                    LogMsg("PointBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                int bsm = -1;//要素标识码
                double x = 0;
                double y = 0;
                string ysdm = string.Empty;
                IList<double> lstDoubles = new List<double>() ;
                MyPoint point; 
                // Each point record is the bsm, the feature code, three further lines and then the
                // coordinate line.
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "POINTEND") break;
                    // A bsm that cannot be parsed becomes -1, so such records share the key -1 and
                    // only the first of them is kept.
                    bsm = ToInteger32(line);

                    // The feature code is kept as the raw trimmed line and is compared exactly
                    // against the cases below.
                    ReadLine(out line);
                    ysdm = line; 
                    
                    // The first two reads skip fields that are not used; the third holds the X,Y
                    // coordinate line.
                    ReadLine(out line);
                    ReadLine(out line);
                    ReadLine(out line); 
                    
                    GetSubDouble(line, m_Delimiter, lstDoubles);
                    // Only the first two values are used, so a third value such as Z is ignored. A
                    // line with fewer than two values throws and fails the whole point section.
                    x = lstDoubles[0]; y = lstDoubles[1];
                    point = new MyPoint(x, y);

                    // Points whose codes are not listed are read and dropped. For listed codes, a
                    // repeated bsm keeps the first point.
                    switch (ysdm)
                    {
                        case "1000110000":
                            if (!m_DicCLKZD.ContainsKey(bsm))
                                m_DicCLKZD.Add(bsm, point);
                            break;
                        case "1000110408":
                            if (!m_DicJZKZD.ContainsKey(bsm))
                                m_DicJZKZD.Add(bsm, point);
                            break;
                        case "2006030100":
                            if (!m_DicJZD.ContainsKey(bsm))
                                m_DicJZD.Add(bsm, point);
                            break;
                        case "1000720000":
                            if (!m_DicGCZJD.ContainsKey(bsm))
                                m_DicGCZJD.Add(bsm, point);
                            break;
                        case "2001030100":
                            if (!m_DicLXDW.ContainsKey(bsm))
                                m_DicLXDW.Add(bsm, point);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogMsg("Point部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }//ReadVCTPoint

        /// <summary>
        /// 读取VCT线，按要素代码存入线字典
        /// </summary>
        private bool ReadVCTLine()
        {
            // Lines before LINEBEGIN are skipped; a missing marker ends the import.
            try
            {
                bool flagLineBegin = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "LINEBEGIN")
                    {
                        flagLineBegin = true;
                        break;
                    }
                }
                if (!flagLineBegin)
                {
                    LogMsg("LineBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                int bsm = 0;//要素标识码
                string ysdm = string.Empty;
                int pointCount = 0;
                
                IList<double> oList = new List<double>() ;
                MyLine oLine;

                // Each line record is the bsm, the feature code, two skipped lines, the point
                // count and then one X,Y line per point.
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "LINEEND")
                    {
                        break;
                    }
                    bsm = ToInteger32(line);

                    ReadLine(out line);
                    ysdm =  line;

                    // The first two of these reads are skipped; the third holds the point count.
                    ReadLine(out line);
                    ReadLine(out line);
                    ReadLine(out line);
                    pointCount = ToInteger32(line);

                    // A count that cannot be parsed gives -1, so the loop does not run and an
                    // empty line is stored under this bsm.
                    oLine = new MyLine();
                    // Only the first two values of each point line are used. A point line with
                    // fewer values throws and fails the whole line section.
                    for (int j = 0; j < pointCount; ++j)
                    {
                        ReadLine(out line);
                        GetSubDouble(line, m_Delimiter, oList);
                        oLine.Add(new MyPoint(oList[0], oList[1]));//X,Y
                    }

                    //根据该图形在交换文件中实际存储值的整数位数判断投影参数：3位为经纬度，6位没有带号，8位带有带号
                    if (!m_flagKnownZoneNum)
                    {
                        try
                        {
                            // oList still holds the last point of the current line. Its text
                            // before the decimal point decides the coordinate form: "39512345.6"
                            // has 8 digits (zone number present), "512345.6" has 6 (no zone), and
                            // "117.25" has 3 (degrees).
                            string str = oList[0].ToString();
                            int nPos = str.IndexOf('.');
                            if (nPos == -1) nPos = str.Length;
                            if (nPos == 3)
                            {
                                m_Unit = esriUnits.esriDecimalDegrees;
                                m_bHasZoneNum = false;
                            }
                            else if (nPos == 6)
                            {
                                m_bHasZoneNum = false;
                            }
                            else if (nPos == 8)
                            {
                                m_bHasZoneNum = true;
                            }
                            // Once set, later lines are no longer inspected. A width other than 3,
                            // 6 or 8 leaves the defaults but still sets the flag. If the first
                            // line has no points, oList[0] throws, the flag stays false, and the
                            // next line is tried.
                            m_flagKnownZoneNum = true;
                        }
                        catch
                        { 
                        }
                    }

                    // Polygon-code lines go into the *Line dictionaries used as extra boundaries.
                    // Unlisted codes are dropped, and a repeated bsm keeps the first line.
                    switch (ysdm)
                    {
                        case "2001040000":
                            if (!m_DicDLJX.ContainsKey(bsm))
                                m_DicDLJX.Add(bsm, oLine);
                            break;
                        case "2006020100":
                            if (!m_DicJZX.ContainsKey(bsm))
                                m_DicJZX.Add(bsm, oLine);
                            break;
                        case "1000600200":
                            if (!m_DicXZQJX.ContainsKey(bsm))
                                m_DicXZQJX.Add(bsm, oLine);
                            break;
                        case "2001020100":
                            if (!m_DicXZDW.ContainsKey(bsm))
                                m_DicXZDW.Add(bsm, oLine);
                            break;
                        case "1000710000":
                            if (!m_DicDGX.ContainsKey(bsm))
                                m_DicDGX.Add(bsm, oLine);
                            break;
                        case "1000780000":
                            if (!m_DicPDTLine.ContainsKey(bsm))
                                m_DicPDTLine.Add(bsm, oLine);
                            break;
                        case "2005010100":
                            if (!m_DicJBNTBHQLine.ContainsKey(bsm))
                                m_DicJBNTBHQLine.Add(bsm, oLine);
                            break;
                        // Both codes share one line dictionary, which matches the shared polygon
                        // dictionary in ReadVCTPolygon.
                        case "2005010200":
                        case "2005010300":
                            if (!m_DicJBNTBHPKLine.ContainsKey(bsm))
                                m_DicJBNTBHPKLine.Add(bsm, oLine);
                            break;
                        case "2005010400":
                            if (!m_DicJBNTBHTBLine.ContainsKey(bsm))
                                m_DicJBNTBHTBLine.Add(bsm, oLine);
                            break;
                        case "2099010000":
                            if (!m_DicKFYQLine.ContainsKey(bsm))
                                m_DicKFYQLine.Add(bsm, oLine);
                            break;
                        case "1000600100":
                            if (!m_DicXZQLine.ContainsKey(bsm))
                                m_DicXZQLine.Add(bsm, oLine);
                            break;
                        case "2001010100":
                            if (!m_DicDLTBLine.ContainsKey(bsm))
                                m_DicDLTBLine.Add(bsm, oLine);
                            break;
                        case "2006010100":
                            if (!m_DicZDLine.ContainsKey(bsm))
                                m_DicZDLine.Add(bsm, oLine);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogMsg("Line部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }//ReadVCTLine

        /// <summary>
        /// 读取VCT面，按要素代码存入面字典
        /// </summary>
        private bool ReadVCTPolygon()
        {
            // Lines before POLYGONBEGIN are skipped; a missing marker ends the import.
            try
            {
                bool flagPolygonBegin = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "POLYGONBEGIN")
                    {
                        flagPolygonBegin = true;
                        break;
                    }
                }
                if (!flagPolygonBegin)
                {
                    LogMsg("PolygonBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                int bsm = -1;//要素标识码
                string ysdm = string.Empty;
                int nBoundaryCount = -1;
                IList<double> dList = new List<double>() ;
                IList<string> lstBsmStr = new List<string>() ;
                MyPoint oPoint;
                IList<int> lstBsm;
                int tempBsm;
                MyPolygon oPolygon;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "POLYGONEND")
                    {
                        break;
                    }
                    // Each polygon record is the bsm, the feature code, one skipped line, the
                    // label point, the boundary count and the boundary bsm lines.
                    bsm = ToInteger32(line); //标识码

                    ReadLine(out line);
                    ysdm = line;//要素代码

                    // The first read skips a field that is not used; the second holds the label
                    // point coordinates.
                    ReadLine(out line);
                    ReadLine(out line);
                    GetSubDouble(line, m_Delimiter, dList);

                    // The label point is stored with the polygon. ConstructPolygon does not use it
                    // to build geometry.
                    oPoint = new MyPoint(dList[0], dList[1]);

                    // A new list is created for every polygon because MyPolygon keeps it as its
                    // BsmList.
                    lstBsm = new List<int>() ;
                    ReadLine(out line);
                    nBoundaryCount = ToInteger32(line);
                    tempBsm = -1;
                    // Boundaries are written up to eight per line, so (count + 7) / 8 rounds up
                    // the number of lines. For example, 20 boundaries give 27 / 8 = 3 lines
                    // holding 8, 8 and 4 values; a count of 0 or -1 reads no lines.
                    for (int i = 0; i < (nBoundaryCount + 7) / 8;++i )
                    {
                        ReadLine(out line);
                        // Every value on each line is added, so the list's length follows the file
                        // contents rather than the declared count. A 0 entry separates rings and a
                        // negative entry marks a reversed boundary, as handled in
                        // ConstructPolygon.
                        GetSubString(line, m_Delimiter, lstBsmStr);
                        for (int j = 0; j < lstBsmStr.Count ; j++)
                        {
                            tempBsm = ToInteger32(lstBsmStr[j]) ;
                            lstBsm.Add(tempBsm);
                        }
                    }//End for each point
                    oPolygon = new MyPolygon(lstBsm, oPoint);

                    // Polygons whose codes are not listed are dropped, and a repeated bsm keeps
                    // the first polygon.
                    switch (ysdm)
                    {
                        case "2006010100":
                            if (!m_DicZD.ContainsKey(bsm))
                                m_DicZD.Add(bsm, oPolygon);
                            break;
                        case "2005010100":
                            if (!m_DicJBNTBHQ.ContainsKey(bsm))
                                m_DicJBNTBHQ.Add(bsm, oPolygon);
                            break;
                        // Both feature codes share one polygon dictionary, as in ReadVCTLine.
                        case "2005010200":
                        case "2005010300":
                            if (!m_DicJBNTBHPK.ContainsKey(bsm))
                                m_DicJBNTBHPK.Add(bsm, oPolygon);
                            break;
                        case "2005010400":
                            if (!m_DicJBNTBHTB.ContainsKey(bsm))
                                m_DicJBNTBHTB.Add(bsm, oPolygon);
                            break;
                        case "2099010000":
                            if (!m_DicKFYQ.ContainsKey(bsm))
                                m_DicKFYQ.Add(bsm, oPolygon);
                            break;
                        case "1000780000":
                            if (!m_DicPDT.ContainsKey(bsm))
                                m_DicPDT.Add(bsm, oPolygon);
                            break;
                        case "1000600100":
                            if (!m_DicXZQ.ContainsKey(bsm))
                                m_DicXZQ.Add(bsm, oPolygon);
                            break;
                        case "2001010100":
                            if (!m_DicDLTB.ContainsKey(bsm))//为了简便，不会产生简单要素组合出现的问题，简单交换文件为按边界按顺序组合的
                                m_DicDLTB.Add(bsm, oPolygon);
                            break;
                        default:
                            break;
                    }
                }//Next Polygon
            }
            catch(Exception ex)
            {
                LogMsg("Polygon部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取VCT注记部分 
        /// </summary>
        private bool ReadVCTAnnotation()
        {
            // Lines before ANNOTATIONBEGIN are skipped; a missing marker ends the import.
            try
            {
                bool flagAnno = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "ANNOTATIONBEGIN")
                    {
                        flagAnno = true;
                        break;
                    }
                }
                if (!flagAnno)
                {
                    LogMsg("AnnotationBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                int bsm = -1;//要素标识码
                string ysdm = string.Empty;
                string fontName = string.Empty;
                string color = string.Empty;
                string bxx = string.Empty;
                double dSize = 0;
                double dInterval =0;
                string content = string.Empty;
                IList<double> dList = new List<double>() ;
                AnnoPoint oPoint;
                MyAnno oMyAnno;

                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "ANNOTATIONEND")
                    {
                        break;
                    }
                    // The bsm is read with ReadLine so that blank lines between records are
                    // skipped. The fields after it use ReadNextLine, which keeps blank lines, so
                    // an empty field still takes its place and later fields do not shift.
                    bsm = ToInteger32(line);//标识码

                    ReadNextLine(out line);
                    ysdm = line;//要素代码

                    ReadNextLine(out line);
                    // The first of these two reads is a field that is not used. The second is the
                    // font name, and the colour follows it.
                    ReadNextLine(out line);
                    fontName = line;//字体

                    ReadNextLine(out line);
                    color = line; //颜色

                    ReadNextLine(out line);
                    bxx = line;//字形

                    ReadNextLine(out line);
                    dSize =ToDouble(line); //字体大小

                    ReadNextLine(out line);
                    dInterval = ToDouble(line);//字间距

                    ReadNextLine(out line);
                    content = line; //注记内容

                    ReadNextLine(out line);
                    // The control point count is parsed but not used; exactly one position line is
                    // read next.
                    ToInteger32(line);//控制点数，暂时不考虑

                    ReadNextLine(out line);
                    GetSubDouble(line, m_Delimiter, dList);
                    // The position line needs X, Y and a third value. A shorter line ends the
                    // import, because the reader cannot tell where the next record starts.
                    if (dList.Count < 3)
                    {
                        LogMsg("VCT注记部分格式错误！该行应该为注记位置的描述，实际为：" + line, enumReportType.rtError);
                        return false;
                    }
                    // The third value becomes the Rotation that ExportAnno and
                    // CreateAnnoFeatureClass use as the text angle.
                    oPoint = new AnnoPoint(dList[0], dList[1], dList[2]);

                    // Font, colour, style string, size, spacing and content are stored as read.
                    // The colour is not used by ExportAnno or CreateAnnoFeatureClass, which sets
                    // black for the class symbol.
                    oMyAnno = new MyAnno(fontName, color, bxx,
                        dSize, dInterval,content, oPoint);

                    //根据注记的要素代码，将注记加入到对应的注记字典中去
                    switch (ysdm)
                    {
                        // Annotations with unlisted codes are dropped, and a repeated bsm keeps
                        // the first annotation.
                        case "1000119000":
                            if (!m_DicAnnoCLKZD.ContainsKey(bsm))
                                m_DicAnnoCLKZD.Add(bsm, oMyAnno);
                            break;
                        case "1000609000":
                            if (!m_DicAnnoXZQ.ContainsKey(bsm))
                                m_DicAnnoXZQ.Add(bsm, oMyAnno);
                            break;
                        case "2001010200":
                            if (!m_DicAnnoDLTB.ContainsKey(bsm))
                                m_DicAnnoDLTB.Add(bsm, oMyAnno);
                            break;
                        case "2001020200":
                            if (!m_DicAnnoXZDW.ContainsKey(bsm))
                                m_DicAnnoXZDW.Add(bsm, oMyAnno);
                            break;
                        case "2001030200":
                            if (!m_DicAnnoLXDW.ContainsKey(bsm))
                                m_DicAnnoLXDW.Add(bsm, oMyAnno);
                            break;
                        case "2099020000":
                            if (!m_DicAnnoKFYQ.ContainsKey(bsm))
                                m_DicAnnoKFYQ.Add(bsm, oMyAnno);
                            break;
                        case "2006030200":
                            if (!m_DicAnnoJZD.ContainsKey(bsm))
                                m_DicAnnoJZD.Add(bsm, oMyAnno);
                            break;
                        case "2006020200":
                            if (!m_DicAnnoJZX.ContainsKey(bsm))
                                m_DicAnnoJZX.Add(bsm, oMyAnno);
                            break;
                        case "2006010200":
                            if (!m_DicAnnoZD.ContainsKey(bsm))
                                m_DicAnnoZD.Add(bsm, oMyAnno); 
                            break;
                        default:
                            break;
                    }
                }//Next Anno
            }
            catch (Exception ex)
            {
                LogMsg("Annotation部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取VCT属性表
        /// </summary>
        private bool ReadVCTAttribute()
        {
            // Lines before ATTRIBUTEBEGIN are skipped; a missing marker ends the import.
            try
            {
                bool flagAttriBegin = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "ATTRIBUTEBEGIN")
                    {
                        flagAttriBegin = true;
                        break;
                    }
                }
                if (!flagAttriBegin)
                {
                    LogMsg("AttributeBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                // Each table starts with a line holding its name, and both handlers below read up
                // to that table's TABLEEND. The next line read here is therefore the next table's
                // name, or ATTRIBUTEEND.
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "ATTRIBUTEEND")  break;
                    // The ZJ table carries annotation attributes, which are attached to the stored
                    // annotations rather than written to a feature class at this point.
                    if (line.ToUpper() == "ZJ")
                    {
                        ReadAnnoAttribute();
                    }
                    else
                    {
                        // The name is passed upper-cased, so the switch in ReadTableAttribute
                        // compares against upper-case table names. That method logs its own
                        // errors, so one failing table does not end this loop.
                        ReadTableAttribute(line.ToUpper());
                    }
                }//Next attri table
            }
            catch (Exception ex)
            {
                LogMsg("Attribute部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }
        #endregion

        #region VCT到GDB的导入
        /// <summary>
        /// 将VCT表字典中包含的所有要素类(不包括注记层），全部输出到GDB的要素类中。
        /// </summary>
        /// <remarks>
        /// 根据字典m_DicLayers创建图层
        /// </remarks>
        private bool ExportFeatureClasses(IFeatureWorkspace pFWS,string configKeyWord)
        {
            // Creates or opens one feature class per non-annotation layer. Returns false only when
            // a field set cannot be built or an unexpected error occurs; a failure to create a
            // single class is logged and the loop moves on.
            try
            {
                string layerName = string.Empty;
                DateTime time0 = DateTime.Now;
                // The spatial reference is rebuilt here from the current meridian and zone flag,
                // so this method needs the line section to have been read already.
                m_SpatialRef = ExportSpatialReference(m_Meridinan, m_bHasZoneNum);

                
                ClsLayerBase lyrBase = null;
                IFeatureClass pFeatureClass=null;
                IFeatureDataset pFeatureDataset=null;
                //如果要创建临时数据集，则创建，否则不创建。
                if (m_FeatureDatasetName.Trim().Length > 0)
                {
                    pFeatureDataset = CreateFeatureDataset(pFWS, m_FeatureDatasetName, m_SpatialRef);
                }
                foreach (string sYSDM in m_DicLayers.Keys)
                {
                    //去除附属信息层
                    //2001010200:地类图斑名
                    //1000119000:测量控制点注记
                    //2006010200:宗地注记
                    //2006020200:界址线注记
                    //2006030200:界址点注记
                    //1000609000:行政区
                    //2001020200:行政单位
                    //2001030200:零星地物
                    //2099020000:开发园区注记
                    //1000119000:测量控制点
                    if (sYSDM == "2001010200" || sYSDM == "1000119000" ||
                        sYSDM == "2006010200" || sYSDM == "2006020200" ||
                        sYSDM == "2006030200" || sYSDM == "1000609000" || 
                        sYSDM == "2001020200" || sYSDM == "2001030200" || 
                        sYSDM == "2099020000" || sYSDM == "1000119000"  )
                        continue;

                    // Listed codes are skipped before this lookup, so those layers never reach
                    // field building.
                    lyrBase = m_DicLayers[sYSDM];
                    layerName = lyrBase.m_LayerName;
                    // Compared upper-cased; annotation classes are made by CreateAnnoFeatureClass,
                    // which needs the ZJ field structure and a sample annotation.
                    if (lyrBase.m_GeomType.ToUpper() == "ANNOTATION")//注记层要单独创建
                    {
                        continue;
                    }
                    this.LogMsg("正在创建图层:" + layerName, enumReportType.rtInform);
                    // ExportFields returns null when the geometry type has no shape mapping, which
                    // ends the whole method with false.
                    IFields pFields = ExportFields(lyrBase);//根据不同要素类型创建字段集
                    if (pFields == null)
                    {
                        LogMsg("创建图层:" + layerName + " 失败,请检查VCT TableStructBegin描述部分", enumReportType.rtError);
                        return false;
                    }
                    //创建图层
                    try
                    {
                        string name = lyrBase.m_LayerName;
                        //如果要进行图层名转换，则查找并转换为相应的图层名
                        if (m_NameMap != null)
                        {
                            // Only layers listed in the map are renamed; a layer not in the map
                            // keeps its own name.
                            if (m_NameMap.Contains(name))
                            {
                                name = m_NameMap[name];
                                if (name == string.Empty)
                                {
                                    LogMsg(layerName + " 被跳过", enumReportType.rtWarning);
                                    continue;
                                }
                            }
                        }

                        // OpenFeatureClass throws when no class has that name, so a caught
                        // exception here means the class still needs to be created.
                        bool flagOpenFC = false;
                        try
                        {
                            pFeatureClass = pFWS.OpenFeatureClass(name);
                            flagOpenFC = true;
                        }
                        catch
                        {
                        }
                        // An existing class is reused as it is; this path does not delete its
                        // features.
                        if (flagOpenFC)
                        {
                            lyrBase.m_FeatureClass = pFeatureClass;
                            continue;
                        }
                        // Uses the caller's configuration keyword and the optional dataset. A null
                        // result is logged inside CreateFeatureClass and stored on the layer, so
                        // later exports for that layer skip their table.
                        lyrBase.m_FeatureClass = CreateFeatureClass(pFWS, pFeatureDataset, pFields, name, "Shape", configKeyWord);
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged per layer and the loop continues with the next code.
                        LogMsg("创建图层:" + layerName + " 失败:" + ex.Message, enumReportType.rtError);
                    }
                }//End for each list
                TimeSpan ts = DateTime.Now - time0;
                LogMsg(string.Format("创建图层结束,耗时{0}小时{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds), enumReportType.rtInform);
            }
            catch (Exception ex)
            {
                LogMsg("创建图层错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }//ExportFeatureClasses

        /// <summary>
        /// 导出VCT中读取出来的要素到要素类
        /// </summary>
        private bool ExportFeatures()
        {
            // Each export call reads one attribute table from the shared stream up to the next
            // TABLEEND line, whichever table that is, in m_DicLayers enumeration order.
            try
            {
                ClsLayerBase lyrBase = null;
                string attriTable = string.Empty;

                DateTime time0 = DateTime.Now;

                //遍历所有图层
                foreach (string lyrID in m_DicLayers.Keys)
                {
                    //获取图层
                    lyrBase = m_DicLayers[lyrID];
                    attriTable = lyrBase.m_AttriName; 
                    // Polygon cases pass a main boundary dictionary and, for three of them, an
                    // extra one; codes not listed are passed over without reading from the stream.
                    switch (lyrID)
                    {
                        case "1000110000"://测量控制点
                            ExportPoint(attriTable, lyrBase.m_FeatureClass, m_DicCLKZD);
                            break;
                        case "1000110408"://界址控制点
                            ExportPoint(attriTable, lyrBase.m_FeatureClass, m_DicJZKZD);
                            break;
                        case "2001010100"://地类图斑
                            ExportPoly(attriTable, lyrBase.m_FeatureClass, m_DicDLTB, m_DicDLJX, m_DicDLTBLine);
                            break;
                        case "2001040000"://地类界线
                            ExportLine(attriTable, lyrBase.m_FeatureClass, m_DicDLJX);
                            break;
                        case "2006010100"://宗地
                            ExportPoly(attriTable, lyrBase.m_FeatureClass, m_DicZD, m_DicJZX, m_DicZDLine);
                            break;
                        case "2006020100"://界址线
                            ExportLine(attriTable, lyrBase.m_FeatureClass, m_DicJZX);
                            break;
                        case "2006030100"://界址点
                            ExportPoint(attriTable, lyrBase.m_FeatureClass, m_DicJZD);
                            break;
                        case "1000600100"://行政区
                            ExportPoly(attriTable, lyrBase.m_FeatureClass, m_DicXZQ, m_DicXZQJX, m_DicXZQLine);
                            break;
                        case "1000600200"://行政区界线
                            ExportLine(attriTable, lyrBase.m_FeatureClass, m_DicXZQJX);
                            break;
                        case "1000720000"://高程注记
                            ExportPoint(attriTable, lyrBase.m_FeatureClass, m_DicGCZJD);
                            break;
                        case "1000710000"://等高线
                            ExportLine(attriTable, lyrBase.m_FeatureClass, m_DicDGX);
                            break;
                        case "1000780000"://盘底图
                            ExportPoly(attriTable, lyrBase.m_FeatureClass, m_DicPDT, m_DicPDTLine, null);
                            break;
                        case "2001020100"://行政单位
                            ExportLine(attriTable, lyrBase.m_FeatureClass, m_DicXZDW);
                            break;
                        case "2001030100"://零星地物
                            ExportPoint(attriTable, lyrBase.m_FeatureClass, m_DicLXDW);
                            break;
                        case "2005010100"://基本农田保护区
                            ExportPoly(attriTable, lyrBase.m_FeatureClass, m_DicJBNTBHQ, m_DicJBNTBHQLine, null);
                            break;
                        case "2005010200":
                        case "2005010300":
                            ExportPoly(attriTable, lyrBase.m_FeatureClass, m_DicJBNTBHPK, m_DicJBNTBHPKLine, null);
                            break;
                        case "2005010400":
                            ExportPoly(attriTable, lyrBase.m_FeatureClass, m_DicJBNTBHTB, m_DicJBNTBHTBLine, null);
                            break;
                        case "2099010000"://开发园区
                            ExportPoly(attriTable, lyrBase.m_FeatureClass, m_DicKFYQ, m_DicKFYQLine, null);
                            break;
                        default:
                            break;
                    }
                }//Next Feature Class
                TimeSpan ts = DateTime.Now - time0;
                LogMsg(string.Format("导入所有要素结束,耗时:{0}小时{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds), enumReportType.rtInform);
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导入要素时出错:" + ex.Message, enumReportType.rtError);
                return false;
            }
        }

        /// <summary>
        /// 将VCT点要素导入到GDB点类
        /// </summary>
        /// <param name="attriTable">地类名，用于查找tablestruct列表，找到属性字段</param>
        /// <param name="pFeatureClass">导入的目标要素类</param>
        /// <param name="m_DicPoints">要素图形及属性链表</param>
        private bool ExportPoint(string attriTable, IFeatureClass pFeatureClass, IDictionary<int, MyPoint> m_DicPoints)
        {
            // Writes the rows of one attribute table as point features, pairing each row with the
            // stored point of the same bsm. Returns false without inserting when there is no class
            // or no points, but first reads the table to its end.
            try
            {
                //如果没有点要素类，则返回
                if (pFeatureClass == null)
                {
                    // Reading to TABLEEND keeps the stream aligned, so the next table name is read
                    // correctly by ReadVCTAttribute.
                    ReadToTableEnd();
                    return false;
                }
                // An empty point dictionary is reported as an error and the table's rows are
                // skipped.
                if (m_DicPoints.Count == 0)
                {
                    LogMsg(attriTable + " 中要素个数为0", enumReportType.rtError);
                    ReadToTableEnd();
                    return false;
                }

                DateTime time0 = DateTime.Now;
                LogMsg("正在导入" + attriTable + " 总共" + m_DicPoints.Count + "要素", enumReportType.rtInform);
                //逐行读取属性表文件
                IList<string> lstStrs = new List<string>();
                IList<int> lstIndex = new List<int>();//字段数组
                // Throws KeyNotFoundException when TableStructure had no entry for this table; the
                // outer catch logs it and returns false.
                IList<MyField> lstMyFields = m_DicLayerFields[attriTable];//字段数组
                int nFieldCount = lstMyFields.Count;
                for (int i = 0; i < nFieldCount; i++)
                {
                    // Indexes follow the declared field order, and FindField returns -1 for a
                    // field the class lacks. set_Value with -1 throws, and the swallowed exception
                    // leaves that column unset.
                    lstIndex.Add(pFeatureClass.FindField(lstMyFields[i].FieldName));
                }

                int fieldCount = -1;
                // A buffered insert cursor is used; rows reach the class only when Flush is
                // called, which is why flushes happen periodically and once more at the end.
                IFeatureCursor pFCur = pFeatureClass.Insert(true);
                IFeatureBuffer pFB = null;
                IPoint point = null;

                int nCount = 0;//导入的个数

                string sLine = string.Empty;
                string strRes =string.Empty;
                MyPoint myPoint = null;
                int bsm = -1;//标识码
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                    GetSubString(sLine, m_Delimiter, lstStrs);

                    // Column 0 is the bsm. A value of -1 means it could not be parsed, so such
                    // rows are logged and skipped.
                    bsm = ToInteger32(lstStrs[0]);
                    if (bsm == -1)
                    {
                        LogMsg(attriTable + "标识码描述错误，标识码为" + lstStrs[0], enumReportType.rtWarning);
                        continue;
                    }

                    //找到匹配标识码点
                    if (m_DicPoints.ContainsKey(bsm))
                    {
                        myPoint = m_DicPoints[bsm];
                    }
                    else
                    {
                        LogMsg(attriTable + "标识码为" + bsm.ToString() + "的要素缺少图形描述部分", enumReportType.rtWarning);
                        continue;
                    }

                    // A null point means MyPoint could not build a geometry; the row is skipped
                    // with a warning.
                    point = myPoint.ToESRIPoint();
                    if (point == null)
                    {
                        LogMsg(attriTable + "标识码为" + bsm.ToString() + "的要素图形构建失败", enumReportType.rtWarning);
                        continue;
                    }

                    // A new buffer is created for each row, so no values carry over from the
                    // previous row.
                    pFB = pFeatureClass.CreateFeatureBuffer();
                    // Fields are matched by position, using only as many as both sides have. For
                    // example, a row with 5 values and a 7-field structure sets fields 0 to 4, and
                    // values beyond the structure are ignored.
                    fieldCount = Math.Min(nFieldCount, lstStrs.Count);
                    //逐个读取字段信息
                    try
                    {
                        pFB.Shape = point;
                    }
                    catch
                    {
                    }
                    for (int i = 0; i < fieldCount; i++)
                    {
                        //获取字段
                        strRes = lstStrs[i];

                        try
                        {
                            // String2Object turns each text value into the field's type and
                            // returns DBNull when conversion fails. Errors from set_Value are
                            // swallowed, so one bad column does not drop the row.
                            pFB.set_Value(lstIndex[i],String2Object(strRes,lstMyFields[i]));
                        }
                        catch
                        {
                        }
                    }//End for each field

                    pFCur.InsertFeature(pFB);
                    nCount++;
                    // With m_FlushCount at 5000, the cursor is flushed after the 5000th, 10000th
                    // and each later multiple of 5000 features.
                    if (nCount % m_FlushCount == 0)
                    {
                        pFCur.Flush();
                    }

                }//ENd while read line

                // The final flush writes whatever remains in the buffer after the last periodic
                // flush.
                pFCur.Flush();
                TimeSpan ts = DateTime.Now - time0;
                LogMsg(string.Format("导入" + attriTable + "结束,成功导入{3}要素,耗时:{0}小时{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds, nCount), enumReportType.rtInform);

                // The insert cursor is released as soon as the table is finished.
                ReleaseComObject(pFCur);
            }
            catch (Exception ex)
            {
                LogMsg("导入" + attriTable + "出错:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 导出线(线的所有点都导入，不检测是否在行政区内)
        /// </summary>
        private bool ExportLine(string attriTable, IFeatureClass pFeatureClass, IDictionary<int, MyLine> m_DicLines)
        {
            // Same flow as ExportPoint, with stored lines converted to polylines. The line
            // dictionary's keys are the line bsm values.
            try
            {
                //如果没有线要素类，则返回
                if (pFeatureClass == null)
                {
                    // Reading to TABLEEND keeps the shared stream aligned with the next table when
                    // this one cannot be written.
                    ReadToTableEnd();
                    return false;
                }
                if (m_DicLines.Count == 0)
                {
                    LogMsg(attriTable + " 中要素个数为0", enumReportType.rtError);
                    ReadToTableEnd();
                    return false;
                }

                DateTime time0 = DateTime.Now;
                LogMsg("正在导入" + attriTable + " 总共" + m_DicLines.Count + "要素", enumReportType.rtInform);
                //逐行读取属性表文件
                IList<string> lstStrs = new List<string>();
                IList<int> lstIndex = new List<int>();//字段数组
                // As in ExportPoint, this throws when no structure exists for the table, and the
                // outer catch logs it.
                IList<MyField> lstMyFields = m_DicLayerFields[attriTable];//字段数组
                int nFieldCount = lstMyFields.Count;
                for (int i = 0; i < nFieldCount; i++)
                {
                    lstIndex.Add(pFeatureClass.FindField(lstMyFields[i].FieldName));
                };

                //遍历要素
                int fieldCount = -1;
                // Buffered insert cursor; see the flush handling below.
                IFeatureCursor pFCur = pFeatureClass.Insert(true);
                IFeatureBuffer pFB = null;
                IPolyline line = null;
                int nCount = 0;

                string sLine = string.Empty;
                string strRes = string.Empty;

                int bsm = 0;
                MyLine myLine = null;
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                    GetSubString(sLine,  m_Delimiter , lstStrs);
                    // The first column is the bsm. Rows that cannot be parsed are skipped, and so
                    // are rows whose bsm has no stored line.
                    bsm = ToInteger32(lstStrs[0]);
                    if (bsm == -1)
                    {
                        LogMsg(attriTable + "标识码描述错误，标识码为" + lstStrs[0], enumReportType.rtWarning);
                        continue;
                    }

                    if (m_DicLines.ContainsKey(bsm))
                    {
                        myLine = m_DicLines[bsm];
                    }
                    else
                    {
                        LogMsg(attriTable + "标识码为" + bsm.ToString() + "的要素缺少图形描述部分", enumReportType.rtWarning);
                        continue;
                    }

                    // ToESRIPolyline returns null when it cannot build a polyline; such rows are
                    // skipped with a warning.
                    line = myLine.ToESRIPolyline();
                    if (line == null)
                    {
                        LogMsg(attriTable + "标识码为" + bsm.ToString() + "的要素图形构建失败", enumReportType.rtWarning);
                        continue;
                    }

                    pFB = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        pFB.Shape = line;
                    }
                    catch
                    {
                    }
                    // Only as many fields as both the row and the structure have are set, matched
                    // by position.
                    fieldCount = Math.Min(nFieldCount, lstStrs.Count);
                    //逐个读取字段信息
                    for (int i = 0; i < fieldCount; i++)
                    {
                        //获取字段
                        strRes = lstStrs[i] ;
                        try
                        {
                            pFB.set_Value(lstIndex[i], String2Object(strRes, lstMyFields[i]));
                        }
                        catch
                        {
                        }
                    }//End for each field

                    pFCur.InsertFeature(pFB);
                    nCount++;
                    // Periodic flush every m_FlushCount inserted features, with a final flush
                    // after the loop.
                    if (nCount % m_FlushCount == 0) pFCur.Flush();
                }//ENd while read line

                pFCur.Flush();
                // The cursor is released through ComReleaser and the local reference is dropped.
                ComReleaser.ReleaseCOMObject(pFCur);
                pFCur = null;

                TimeSpan ts = DateTime.Now - time0;
                LogMsg(string.Format("导入" + attriTable + "结束,成功导入{3}要素,耗时:{0}小时{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds, nCount), enumReportType.rtInform);
            }
            catch (Exception ex)
            {
                LogMsg("导入"+attriTable+"出错:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 导出面要素，面图形由边界线按标识码组合构造
        /// </summary>
        /// <param name="dicLine">属性的主体线描述</param>
        /// <param name="dicXtraLine">附加的边界线描述</param>
        private bool ExportPoly(string attriTable, IFeatureClass pFeatureClass, IDictionary<int, MyPolygon> m_DicPolygons, IDictionary<int, MyLine> dicLine, IDictionary<int, MyLine> dicXtraLine)
        {
            // Writes polygon rows, building each shape from boundary lines through
            // ConstructPolygon. Rows whose bsm has no stored polygon, or whose shape cannot be
            // built, are skipped with a warning.
            try
            {
                //如果没有面要素类，则返回
                if (pFeatureClass == null)
                {
                    ReadToTableEnd();
                    return false;
                }
                //如果对应的面层要素个数为0，返回
                if (m_DicPolygons.Count == 0)
                {
                    LogMsg(attriTable + "中要素个数为0", enumReportType.rtError);
                    ReadToTableEnd();
                    return false;
                }
                // The table is skipped only when the main boundary dictionary is empty and an
                // extra dictionary is given that is also empty; with a null extra dictionary,
                // reading continues even if the main one is empty.
                bool flagHasLine = true;
                if (dicLine.Count == 0) flagHasLine = false;
                if (!flagHasLine && dicXtraLine != null && dicXtraLine.Count == 0)
                {
                    LogMsg(attriTable + "没有对应的线层描述", enumReportType.rtError);
                    ReadToTableEnd();
                    return false;
                }

                DateTime time0 = DateTime.Now;
                LogMsg("正在导入" + attriTable + " 总共" + m_DicPolygons.Count.ToString() + "要素", enumReportType.rtInform);
                //逐行读取属性表文件
                IList<string> lstFields = new List<string>();
                IList<int> lstIndex = new List<int>();//字段数组
                // As in the other exporters, this throws when TableStructure had no entry for the
                // table.
                IList<MyField> lstMyFields = m_DicLayerFields[attriTable];//字段数组
                int nFieldCount = lstMyFields.Count;
                for (int i = 0; i < nFieldCount; i++)
                {
                    lstIndex.Add(pFeatureClass.FindField(lstMyFields[i].FieldName));
                }

                //遍历要素
                IPolygon pPolygon = null;
                int nCount = 0;
                string attriItem = string.Empty;

                int bsm = -1;//要素标识码
                MyPolygon myPolygon = null;
                string poiAttriLine = string.Empty;

                // Buffered insert cursor, flushed every m_FlushCount features and once more at the
                // end.
                IFeatureCursor pFCur = pFeatureClass.Insert(true);
                IFeatureBuffer pFB = null;

                while (ReadLine(out poiAttriLine))
                {
                    if (poiAttriLine.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                    GetSubString(poiAttriLine , m_Delimiter, lstFields);

                    // The first column is the bsm; -1 marks a value that could not be parsed.
                    bsm = ToInteger32(lstFields[0]);
                    if (bsm == -1)
                    {
                        LogMsg(attriTable + "标识码描述错误，标识码为" + lstFields[0], enumReportType.rtWarning);
                        continue;
                    }
                    //找到匹配标识码的面
                    if (m_DicPolygons.ContainsKey(bsm))
                    {
                        myPolygon = m_DicPolygons[bsm];
                    }
                    else
                    {
                        LogMsg(attriTable + "标识码为" + bsm.ToString() + "的要素缺少图形描述", enumReportType.rtWarning);
                        continue;
                    }

                    // Both dictionaries are passed by ref, but ConstructPolygon only reads them.
                    pPolygon = ConstructPolygon(myPolygon , ref dicLine, ref dicXtraLine);
                    if (pPolygon == null)
                    {
                        LogMsg(attriTable + "标识码为" + bsm.ToString() + "的要素图形构建失败", enumReportType.rtWarning);
                        continue;
                    }


                    pFB = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        pFB.Shape = pPolygon;
                    }
                    catch
                    {
                    }
                    //逐个读取字段信息
                    int fieldCount = Math.Min(nFieldCount, lstFields.Count);
                    for (int i = 0; i < fieldCount; i++)
                    {
                        attriItem = lstFields[i];
                        // Unlike ExportPoint and ExportLine, blank values here are not passed to
                        // String2Object, so those fields keep the buffer's default value.
                        if (attriItem.Trim().Length == 0)
                        {
                            continue;
                        }
                        try
                        {
                            pFB.set_Value(lstIndex[i], String2Object(attriItem, lstMyFields[i]));
                        }
                        catch
                        {
                        }
                    }//End for each field

                    pFCur.InsertFeature(pFB);
                    nCount++;
                    if (nCount % m_FlushCount == 0)
                        pFCur.Flush();
                }//End while read line

                // Final flush for rows after the last multiple of m_FlushCount.
                pFCur.Flush();
                ComReleaser.ReleaseCOMObject(pFCur);
                pFCur = null;

                TimeSpan ts = DateTime.Now - time0;
                LogMsg(string.Format("导入" + attriTable + "结束,成功导入{3}要素,耗时:{0}小时{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds, nCount), enumReportType.rtInform);
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导入" + attriTable + "失败:" + ex.Message, enumReportType.rtError);
                return false;
            }
        }

        /// <summary>
        /// 读取直到下一属性开始
        /// </summary>
        private void ReadToTableEnd()
        {
            // Used whenever a table cannot be imported, so that the next line the stream returns
            // belongs to the following table. Errors are swallowed.
            try
            {
                string sLine = string.Empty;
                while (ReadLine(out sLine))
                {
                    if (sLine.ToUpper() == "TABLEEND") break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 根据字典创建并导入所有的注记层要素
        /// </summary>
        private bool ExportAnnosClass(IFeatureWorkspace pFeatureWs, string configKeyWord)
        {
            // Creates and fills one annotation class for each annotation code present in
            // m_DicLayers. A code with annotations but missing from m_DicLayers is never exported.
            // ExportAnno's result is not checked, so the method returns true unless an exception
            // escapes.
            try
            {
                ClsLayerBase myLayer = null;
                string attriTable = string.Empty;

                // Holds the sample annotation whose font, size, spacing and rotation define each
                // new class's symbol.
                MyAnno oMyAnno = null;//该注记要素类的一些LblEngine的属性使用该注记对象进行获取

                //逐个注记要素类，判断并创建，然后导入数据
                foreach (string sYSDM in m_DicLayers.Keys)
                {
                    // attriTable is read for each layer; the fields themselves always come from
                    // the ZJ structure.
                    myLayer = m_DicLayers[sYSDM];
                    attriTable = myLayer.m_AttriName;//获取属性表的名字

                    // Codes that do not match a case, including every non-annotation layer, are
                    // passed over.
                    switch (sYSDM)
                    {
                        case "1000119000":
                            // An empty dictionary skips the layer without creating a class.
                            if (m_DicAnnoCLKZD.Count <= 0)
                                continue;
                            // The loop breaks on its first pass, so only the first annotation in
                            // enumeration order is sampled.
                            foreach (int key in m_DicAnnoCLKZD.Keys)
                            {
                                oMyAnno = m_DicAnnoCLKZD[key];
                                break;
                            }
                            // Returns the existing class when one with the mapped name already
                            // exists, or null on failure. In that case ExportAnno returns false
                            // without inserting anything.
                            myLayer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, sYSDM, oMyAnno);
                            // Annotations are written from memory and the stream is not read, so
                            // this can run after the attribute section has ended.
                            ExportAnno(myLayer.m_FeatureClass, m_DicAnnoCLKZD);
                            break;
                        case "2001010200":
                            if (m_DicAnnoDLTB.Count <= 0)
                                continue;
                            foreach (int key in m_DicAnnoDLTB.Keys)
                            {
                                oMyAnno = m_DicAnnoDLTB[key];
                                break;
                            }
                            myLayer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, sYSDM, oMyAnno);
                            ExportAnno(myLayer.m_FeatureClass, m_DicAnnoDLTB);
                            break;
                        case "2006010200":
                            if (m_DicAnnoZD.Count <= 0)
                                continue;
                            foreach (int key in m_DicAnnoZD.Keys)
                            {
                                oMyAnno = m_DicAnnoZD[key];
                                break;
                            }
                            myLayer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, sYSDM, oMyAnno);
                            ExportAnno(myLayer.m_FeatureClass, m_DicAnnoZD);
                            break;
                        case "2006020200":
                            if (m_DicAnnoJZX.Count <= 0)
                                continue;
                            foreach (int key in m_DicAnnoJZX.Keys)
                            {
                                oMyAnno = m_DicAnnoJZX[key];
                                break;
                            }
                            myLayer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, sYSDM, oMyAnno);
                            ExportAnno(myLayer.m_FeatureClass, m_DicAnnoJZX);
                            break;
                        case "2006030200":
                            if (m_DicAnnoJZD.Count <= 0)
                                continue;
                            foreach (int key in m_DicAnnoJZD.Keys)
                            {
                                oMyAnno = m_DicAnnoJZD[key];
                                break;
                            }
                            myLayer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, sYSDM, oMyAnno);
                            ExportAnno(myLayer.m_FeatureClass, m_DicAnnoJZD);
                            break;
                        case "1000609000":
                            if (m_DicAnnoXZQ.Count <= 0)
                                continue;
                            foreach (int key in m_DicAnnoXZQ.Keys)
                            {
                                oMyAnno = m_DicAnnoXZQ[key];
                                break;
                            }
                            myLayer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, sYSDM, oMyAnno);
                            ExportAnno(myLayer.m_FeatureClass, m_DicAnnoXZQ);
                            break;
                        case "2001020200":
                            if (m_DicAnnoXZDW.Count <= 0)
                                continue;
                            foreach (int key in m_DicAnnoXZDW.Keys)
                            {
                                oMyAnno = m_DicAnnoXZDW[key];
                                break;
                            }
                            myLayer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, sYSDM, oMyAnno);
                            ExportAnno(myLayer.m_FeatureClass, m_DicAnnoXZDW);
                            break;
                        case "2001030200":
                            if (m_DicAnnoLXDW.Count <= 0)
                                continue;
                            foreach (int key in m_DicAnnoLXDW.Keys)
                            {
                                oMyAnno = m_DicAnnoLXDW[key];
                                break;
                            }
                            myLayer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, sYSDM, oMyAnno);
                            ExportAnno(myLayer.m_FeatureClass, m_DicAnnoLXDW);
                            break;
                        case "2099020000":
                            if (m_DicAnnoKFYQ.Count <= 0)
                                continue;
                            foreach (int key in m_DicAnnoKFYQ.Keys)
                            {
                                oMyAnno = m_DicAnnoKFYQ[key];
                                break;
                            }
                            myLayer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, sYSDM, oMyAnno);
                            ExportAnno(myLayer.m_FeatureClass, m_DicAnnoKFYQ);
                            break;
                        default:
                            break;
                    }
                }
                // Reached even when individual classes could not be created or filled.
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导入注记时出错:" + ex.Message, enumReportType.rtError);
                return false;
            }
        }

        /// <summary>
        /// 导出VCT注记要素到GDB中对应的注记要素类
        /// </summary>
        /// <param name="dic">注记字典</param>
        private bool ExportAnno(IFeatureClass pFeatureClass, IDictionary<int, MyAnno> dic)
        {
            // Writes each stored annotation as an annotation feature with text, position, rotation
            // and font style, plus its ZJ attribute values. Returns false when there is no class
            // or no annotations, or when an exception aborts the class.
            try
            {
                //如果没有该种注记层，则返回
                if (pFeatureClass == null)
                {
                    return false;
                }

                //如果注记的个数为0，返回
                if (dic.Count == 0)
                {
                    return false;
                }

                // The dataset name is used only for the log messages.
                IDataset dataset = pFeatureClass as IDataset;
                string name = dataset.Name;

                DateTime time0 = DateTime.Now;
                LogMsg("正在导入" + name + " 总共" + dic.Count + "要素", enumReportType.rtInform);

                //逐行读取属性表文件
                IList<int> lstIndex = new List<int>();//字段数组
                // Every annotation class uses the ZJ structure. A missing ZJ entry throws here and
                // is logged by the catch below.
                IList<MyField> lstMyFields = m_DicLayerFields["ZJ"];//字段数组
               
                int nFieldCount = lstMyFields.Count;
                for (int i = 0; i < nFieldCount; i++)
                {
                    // As in the other exporters, a field the class lacks gets index -1, and
                    // setting that column fails silently.
                    lstIndex.Add(pFeatureClass.FindField(lstMyFields[i].FieldName));
                }

                int fieldCount = -1;
                // Buffered insert cursor, flushed every m_FlushCount features and once more at the
                // end.
                IFeatureCursor pFCur = pFeatureClass.Insert(true);
                IFeatureBuffer pFB = null;

                IPoint point = null;

                int nCount = 0;
                string poiAttriLine = string.Empty;//临时变量，属性行
                string attriItem = string.Empty;
                // Dictionary values are written in enumeration order, one feature per annotation.
                foreach (MyAnno oMyAnno in dic.Values)
                {
                    // Annotations whose location cannot become a point are skipped without a
                    // message.
                    point = oMyAnno.Location.ToESRIPoint();
                    if (point == null) continue;
                    // Each feature gets its own text element and symbol, so the font and angle are
                    // set per annotation rather than shared.
                    ITextElement pText  = new TextElementClass();
                    ITextSymbol pTextSym = new TextSymbolClass();
                    IElement pElement = pText as IElement;
                    pElement.Geometry = point;
                    pText.Text = oMyAnno.AnnoContent;
                    // The rotation read as the third position value becomes the symbol angle.
                    pTextSym.Angle = oMyAnno.Location.Rotation;

                    //获取字体的相关属性
                    stdole.IFontDisp pFont = new stdole.StdFontClass() as stdole.IFontDisp;
                    // The same font object is edited through IFont and then assigned to the symbol
                    // through IFontDisp.
                    stdole.IFont pIFont = pFont as stdole.IFont;
                    pIFont.Name = oMyAnno.FontName;
                    pIFont.Size =Convert.ToDecimal( oMyAnno.FontSize);

                    IList<string> lstSub = new List<string>();
                    // The style string is split on m_Delimiter into weight, italic flag and
                    // underline flag.
                    GetSubString(oMyAnno.BXX, m_Delimiter, lstSub);

                    // Styles apply only when there are exactly three parts. For example, "700,0,T"
                    // gives bold, not italic and underlined; any other part count leaves the new
                    // font's defaults.
                    if (lstSub.Count == 3)
                    {
                        if (lstSub[0] == "700")//bold
                        {
                            pIFont.Bold = true;
                        }
                        else
                        {
                            pIFont.Bold = false;
                        }
                        if (lstSub[1] == "0")//italic
                        {
                            pIFont.Italic = false;
                        }
                        else
                        {
                            pIFont.Italic = true;
                        }
                        if (lstSub[2] == "T" || lstSub[2] == "Y")//是否下划线
                        {
                            pIFont.Underline = true;
                        }
                        else
                        {
                            pIFont.Underline = false;
                        }
                    }
                    // The font is assigned after the style flags, so the symbol carries the final
                    // bold, italic and underline settings.
                    pTextSym.Font = pFont;

                    pText.Symbol = pTextSym;
                    pFB = pFeatureClass.CreateFeatureBuffer();

                    // Storing the element on the buffer's annotation gives the feature its text,
                    // position and symbol.
                    IAnnotationFeature pAF = pFB as IAnnotationFeature;
                    pAF.Annotation = pElement;

                    // The whole ZJ row was stored, so its columns, starting with bsm and code, map
                    // by position onto the ZJ fields.
                    poiAttriLine = oMyAnno.Attribute;
                    GetSubString(poiAttriLine ,  m_Delimiter, lstSub);
                    // lstSub is reused here, so the style parts are replaced by the attribute
                    // values.
                    fieldCount = Math.Min(nFieldCount, lstSub.Count);
                    //逐个读取字段信息
                    for (int i = 0; i < fieldCount; i++)
                    {
                        //获取字段
                        attriItem = lstSub[i] ;
                        try
                        {
                            // Conversion failures and missing fields are swallowed, as in the
                            // other exporters.
                            pFB.set_Value(lstIndex[i], String2Object(attriItem, lstMyFields[i]));
                        }
                        catch
                        {
                        }
                    }//End for each field
                    
                    pFCur.InsertFeature(pFB);
                    nCount++;

                    if (nCount % m_FlushCount == 0)
                    {
                        pFCur.Flush();
                    }
                }//End while has value

                // Final flush for rows after the last multiple of m_FlushCount.
                pFCur.Flush();
                TimeSpan ts = DateTime.Now - time0;
                LogMsg(string.Format("导入" + name + "结束,成功导入{3}要素,耗时:{0}小时{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds, nCount), enumReportType.rtInform);

                ReleaseComObject(pFCur);
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导入注记出错:" + ex.Message, enumReportType.rtError);
                return false;
            }
        }
        #endregion

        #region 各种转换函数
        /// <summary>
        /// 根据字段类型，将属性字符串转换为字段值，无法转换时为DBNull
        /// </summary>
        /// <param name="value">属性字符串</param>
        /// <param name="field">字段描述</param>
        private object String2Object(string value, MyField field)
        {
            // Converts one attribute text to a value for the field's type. Any text that cannot be
            // converted becomes DBNull, and types with no case here (neither string, integer,
            // double nor date) also get DBNull.
            try
            {
                // DBNull is the default, so any case that fails to parse leaves the field null.
                object result = DBNull.Value;
                switch (field.FieldType)
                {
                    case esriFieldType.esriFieldTypeString:
                        result = value;
                        // Strings longer than the declared length are cut; for example, "ABCDEFG"
                        // with length 5 becomes "ABCDE".
                        if (value.Length > field.FieldLength)
                        {
                            result = value.Substring(0, field.FieldLength);
                        }
                        break;
                    case esriFieldType.esriFieldTypeInteger:
                        int nValue = 0;
                        // Non-numeric text, or text outside the int range, becomes DBNull.
                        if (int.TryParse(value, out nValue))
                        {
                            result = nValue;
                        }
                        break;
                    case esriFieldType.esriFieldTypeDouble:
                        double dValue = 0;
                        // Parsing uses the current culture's number format.
                        if (double.TryParse(value, out dValue))
                        {
                            result = dValue;
                        }
                        break;
                    case esriFieldType.esriFieldTypeDate:
                        int year = 0;
                        int month = 0;
                        int day = 0;
                        // Eight characters are read as digits yyyyMMdd. Ten characters are read at
                        // positions 0-3, 5-6 and 8-9, so any separator character works. Any other
                        // length stays DBNull.
                        if (value.Length == 8)//yyyyMMdd
                        {
                            year = Convert.ToInt32(value.Substring(0, 4));
                            month = Convert.ToInt32(value.Substring(4, 2));
                            day = Convert.ToInt32(value.Substring(6, 2));
                        }
                        else if (value.Length == 10)//yyyy-MM-dd
                        {
                            // Non-digit text in these positions throws, and the outer catch
                            // returns DBNull.
                            year = Convert.ToInt32(value.Substring(0, 4));
                            month = Convert.ToInt32(value.Substring(5, 2));
                            day = Convert.ToInt32(value.Substring(8, 2));
                        }
                        // The DateTime constructor throws for impossible values such as month 13;
                        // the catch turns that into DBNull.
                        if (year > 0 && month > 0 && day > 0)
                        {
                            result = new DateTime(year, month, day);
                        }
                        break;
                    default:
                        break;
                }
                return result;
            }
            catch
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// 根据面的边界线标识码构造多边形
        /// </summary>
        private IPolygon ConstructPolygon(MyPolygon myPoly , ref IDictionary<int, MyLine> dicLine, ref IDictionary<int, MyLine> dicLineXtra)
        {
            // Builds a polygon from the ordered boundary bsm list, looking up each boundary first
            // in dicLine and then in dicLineXtra. Returns null for an empty list or on any
            // exception, which ExportPoly reports as a failed shape.
            try
            {
                // An empty boundary list returns null; the row is then skipped with a warning.
                int nCount = myPoly.BsmList.Count;
                if (nCount == 0) return null;

                int i = 0;
                int nBsm = -1;

                // A null extra dictionary disables the second lookup.
                bool flagXtraLine = true;
                if (dicLineXtra == null) flagXtraLine = false;

                //Store ring info
                IDictionary<int, int> dic = new Dictionary<int, int>();
                // dic maps each ring's first index to its last index in BsmList. It starts as one
                // ring covering the whole list.
                dic.Add(0, nCount - 1);
                int nStart = 0;

                //switch ring and record seperated polygon
                for (i = 0; i < nCount; i++)
                {
                    nBsm = myPoly.BsmList[i];
                    // A 0 entry ends the current ring and opens a new one after it. For example,
                    // [5, -7, 0, 9, 12] gives ranges 0 to 1 and 3 to 4: one ring from boundaries 5
                    // and reversed 7, and one from 9 and 12.
                    if (nBsm == 0)
                    {
                        dic[nStart] = i - 1;
                        dic.Add(i + 1, nCount - 1);
                        nStart = i + 1;
                    }
                }

                //construct polygon
                IList<SimplePoint> lstPoints = null;
                // Type.Missing fills the optional before and after arguments of AddPoint, so
                // points are appended at the end.
                object missing = Type.Missing;
                IPolygon polygon = new PolygonClass();
                IGeometryCollection pPolygonCol = polygon as IGeometryCollection;
                IPoint point = null;
                // flagFirst is set once per polygon, not per ring. Only the very first boundary
                // used keeps its starting vertex; every later boundary drops the vertex it shares
                // with the boundary before it.
                bool flagFirst = true;
                IRing iRing;
                bool isInteriorRing = false;
                IPointCollection iPointCol;
                int m;
                int nTempBsm;
                // Ring ranges are visited in the dictionary's enumeration order. The first ring
                // that produces points is treated as the exterior ring.
                foreach (KeyValuePair<int, int> pair in dic)
                {
                    iRing = new RingClass();
                    iPointCol = iRing as IPointCollection;

                    for (i = pair.Key; i <= pair.Value; ++i)
                    {
                        // Boundary ids that are in neither dictionary add no points and are
                        // skipped without a message.
                        nBsm = myPoly.BsmList[i];

                        // A negative id uses the boundary stored under its absolute value,
                        // traversed from end to start.
                        if (nBsm < 0)
                        {
                            //负的标识码表示反向使用该边界线
                            nTempBsm = (-1) * nBsm;
                            // The main dictionary is tried first; the extra dictionary is used
                            // only when the id is not found there.
                            if (dicLine.ContainsKey(nTempBsm))
                            {
                                lstPoints = dicLine[ nTempBsm].PointList ;
                                int iX = lstPoints.Count;
                                // Reversed traversal starts at the second-to-last point, because
                                // the last point is the vertex shared with the previous boundary.
                                // For example, a 5-point line is taken as points 3, 2, 1, 0, or as
                                // 4 to 0 when it is the first boundary.
                                int iUStart = iX - 2;
                                if (flagFirst)
                                {
                                    iUStart = iX - 1;
                                    flagFirst = false;
                                }
                                // Points that cannot be converted are skipped while the rest of
                                // the boundary is still added.
                                for (int j = iUStart; j >= 0; j--)
                                {
                                    point = lstPoints[j].ToESRIPoint();
                                    if (point == null)
                                        continue;
                                    iPointCol.AddPoint(point, ref missing, ref missing);
                                }
                            }
                            else if (flagXtraLine && dicLineXtra.ContainsKey(nTempBsm))
                            {
                                // Same reversed traversal, using the extra dictionary.
                                lstPoints = dicLineXtra[ nTempBsm].PointList;
                                int iX = lstPoints.Count;
                                
                                int iUStart = iX - 2;
                                if (flagFirst)
                                {
                                    iUStart = iX - 1;
                                    flagFirst = false;
                                }
                                for (int j = iUStart; j >= 0; j--)
                                {
                                    point = lstPoints[j].ToESRIPoint() ;
                                    if (point == null)
                                        continue;
                                    iPointCol.AddPoint(point, ref missing, ref missing);
                                }
                            }
                        }
                        else
                        {
                            // Positive ids are traversed from start to end.
                            if (dicLine.ContainsKey(nBsm))
                            {
                                lstPoints = dicLine[nBsm].PointList;
                                int iX = lstPoints.Count;
                                // Forward traversal starts at index 1 to skip the vertex shared
                                // with the previous boundary. The first boundary starts at 0.
                                int iStart = 1;
                                if (flagFirst)
                                {
                                    iStart = 0;
                                    flagFirst = false;
                                }
                                // Every remaining point of the boundary is appended in order.
                                for (m = iStart; m < iX; ++m)
                                {
                                    point = lstPoints[m].ToESRIPoint() ;
                                    if (point == null)
                                        continue;
                                    iPointCol.AddPoint(point, ref missing, ref missing);
                                }
                            }
                            else if (flagXtraLine && dicLineXtra.ContainsKey(nBsm))
                            {
                                lstPoints = dicLineXtra[nBsm].PointList;
                                int iX = lstPoints.Count;
                                int iStart = 1;
                                if (flagFirst)
                                {
                                    iStart = 0;
                                    flagFirst = false;
                                }
                                for (m = iStart; m < iX; ++m)
                                {
                                    point = lstPoints[m].ToESRIPoint() ;
                                    if (point == null)
                                        continue;
                                    iPointCol.AddPoint(point, ref missing, ref missing);
                                }
                            }
                        }
                    }//EndFor
                    // Rings with no points are not added, so a range made only of unknown ids
                    // leaves no empty ring behind.
                    if(iPointCol.PointCount > 0)
                    {
                        iRing.Close();
                        //外环调整为顺时针，内环调整为逆时针
                        if ((iRing.IsExterior == false && !isInteriorRing) || (iRing.IsExterior == true && isInteriorRing))
                        {
                            iRing.ReverseOrientation();
                        }
                        // After the first non-empty ring, every later ring is oriented as an
                        // interior ring.
                        if (!isInteriorRing)
                            isInteriorRing = true;
                        pPolygonCol.AddGeometry(iRing, ref missing, ref missing);
                    }
                }
                // The spatial reference is attached only when Exe or ExportFeatureClasses has
                // already built it.
                if (m_SpatialRef != null)
                    polygon.SpatialReference = m_SpatialRef;
                // Simplification is optional and controlled by the public Simplify flag.
                if (Simplify)
                {
                    SimplifyEx(ref polygon);
                }
                
                return polygon;
            }
            catch
            {
                // Any exception, such as an out-of-range index, returns null, and the caller skips
                // the row.
                return null;
            }
        }

        /// <summary>
        /// 简化几何图形
        /// </summary>
        private void SimplifyGeometry(ref IGeometry pGeom)
        {
            try
            {
                // Simplifies in place through ITopologicalOperator3; failures are swallowed and
                // the geometry is left unchanged.
                ITopologicalOperator3 pSim = pGeom as ITopologicalOperator3;
                pSim.Simplify();
            }
            catch
            { 
            }
        }

        /// <summary>
        /// 简化多边形
        /// </summary>
        private void SimplifyEx(ref IPolygon pPoly)
        {
            try
            {
                // Simplifies the polygon in place through IPolygon4.SimplifyEx. Errors are
                // swallowed, so an unsimplified polygon can still be written.
                IPolygon4 poly = pPoly as IPolygon4;
                poly.SimplifyEx(false, false, true);
            }
            catch
            { }

        }

        /// <summary>
        /// 创建注记类
        /// </summary>
        private IFeatureClass CreateAnnoFeatureClass(IFeatureWorkspace pfws, string ysdm, MyAnno anno)
        {
            try
            {
                // The class name comes directly from the feature code, and the layer name map is
                // not applied here.
                string sFCName = m_VCTHelper.YSDM2Lyr(ysdm);
                IObjectClassDescription pOCDescription = new AnnotationFeatureClassDescriptionClass();
                IFeatureClassDescription pFCDescription = (IFeatureClassDescription)pOCDescription;
                IFields pFields = pOCDescription.RequiredFields;
                IFieldsEdit pFieldsEdit = pFields as IFieldsEdit;
                // The required annotation fields already contain a shape field; it receives the
                // reader's spatial reference.
                int pIndex = pFields.FindField(pFCDescription.ShapeFieldName);
                if (pIndex != -1)
                {
                    IField pField = pFields.get_Field(pIndex);
                    IGeometryDefEdit pGeomDef = pField.GeometryDef as IGeometryDefEdit;
                    pGeomDef.SpatialReference = m_SpatialRef;
                }
                //初始化属性字段
                IList<MyField> lstMyFields = m_DicLayerFields["ZJ"];
                // The ZJ fields are appended after the required annotation fields; a missing ZJ
                // structure throws and returns null through the catch below.
                foreach (MyField oMyField in lstMyFields)
                {
                    pFieldsEdit.AddField(oMyField.ToESRIField());
                }

                //构造一个图形比例对象，该对象表述注记所处的基础比例、单位、缩放比例
                IGraphicsLayerScale graphicScale = new GraphicsLayerScaleClass();
                // The reference scale and units come from the header SCALE value and the unit
                // detected from coordinates.
                graphicScale.ReferenceScale = m_Scale;
                graphicScale.Units = m_Unit;

                //构造一个文本符号
                IFormattedTextSymbol pTextSym1 = new TextSymbolClass();
                // The default symbol copies font name, size, spacing and rotation from the sample
                // annotation, so every class's default symbol depends on which annotation was
                // sampled.
                stdole.IFontDisp pFont1 = new stdole.StdFontClass() as stdole.IFontDisp;
                pFont1.Name = anno.FontName;
                pFont1.Size = Convert.ToDecimal(anno.FontSize);
                pTextSym1.Font = pFont1;
                IRgbColor pColor = new RgbColorClass();
                // The default text colour is black; the annotation's own colour field is not
                // applied.
                pColor.Red = 0; pColor.Green = 0; pColor.Blue = 0;
                pTextSym1.Color = pColor;

                pTextSym1.Angle = anno.Location.Rotation;
                pTextSym1.RightToLeft = false;
                pTextSym1.VerticalAlignment = esriTextVerticalAlignment.esriTVABaseline;
                pTextSym1.HorizontalAlignment = esriTextHorizontalAlignment.esriTHAFull;

                // Character spacing comes from the sample annotation's interval field.
                pTextSym1.CharacterSpacing = anno.Interval;
                pTextSym1.Case = esriTextCase.esriTCNormal;

                //创建注记要素类的引擎符号集合
                ISymbolCollection pSymColl = new SymbolCollectionClass();
                // The text symbol is stored under id 0, and SymbolID below refers to that slot.
                pSymColl.set_Symbol(0, (ISymbol)pTextSym1);

                //构造一个根据图层名、字段进行注记（一对一）的结构
                IAnnotateLayerProperties pLbEngineLayerPpts = new LabelEngineLayerPropertiesClass();
                // The label class is named after the feature class and is not linked to any
                // feature class.
                pLbEngineLayerPpts.Class = sFCName;
                pLbEngineLayerPpts.FeatureLinked = false;
                pLbEngineLayerPpts.AddUnplacedToGraphicsContainer = false;
                pLbEngineLayerPpts.CreateUnplacedElements = true;
                pLbEngineLayerPpts.DisplayAnnotation = true;
                pLbEngineLayerPpts.UseOutput = true;

                //构造一个VBScript表达式引擎对象
                ILabelEngineLayerProperties labelEngineLayerPpt = pLbEngineLayerPpts as ILabelEngineLayerProperties;
                // A VBScript expression engine evaluates the label expression.
                IAnnotationExpressionEngine pAnnoEngine = new AnnotationVBScriptEngineClass();
                labelEngineLayerPpt.ExpressionParser = pAnnoEngine ;

                //构造一个注记表达式
                labelEngineLayerPpt.Expression = "[DESCRIPTION]";
                // The expression is a plain field reference, so it is marked simple.
                labelEngineLayerPpt.IsExpressionSimple = true;
                labelEngineLayerPpt.Offset = 0;
                labelEngineLayerPpt.SymbolID = 0;

                labelEngineLayerPpt.Symbol = pTextSym1;

                //设置基础比例、比例单位、缩放比例至注记引擎
                IAnnotateLayerTransformationProperties pAnLyrTPpts = pLbEngineLayerPpts as IAnnotateLayerTransformationProperties;
                // The transformation properties repeat the graphics scale so that stored text
                // sizes follow the same reference scale.
                pAnLyrTPpts.ReferenceScale = graphicScale.ReferenceScale;
                pAnLyrTPpts.Units = graphicScale.Units;
                pAnLyrTPpts.ScaleRatio = 1;

                //创建注记表达属性的集合(IAnnotateLayerPropertiesCollection)
                IAnnotateLayerPropertiesCollection pAnLyrPptsColl = new AnnotateLayerPropertiesCollectionClass();
                // The collection holds this single label class and is passed when the annotation
                // class is created.
                pAnLyrPptsColl.Add(pLbEngineLayerPpts);

                //查看要素类是否已经存在
                IFeatureClass pAnnoFC = null;
                bool isExist = false;
                // Opening first means an existing class is reused as it is, and none of the symbol
                // or scale settings built above are applied to it.
                try
                {
                    pAnnoFC = pfws.OpenFeatureClass(sFCName);
                    isExist = true;
                }
                catch
                {
                }
                //如果不存在，则创建注记类
                if (!isExist)
                {
                    // The class is created through IFeatureWorkspaceAnno with the description's
                    // CLSIDs, the fields, the label collection, the graphics scale and the symbol
                    // collection.
                    IFeatureWorkspaceAnno pfwsa = pfws as IFeatureWorkspaceAnno;
                    pAnnoFC = pfwsa.CreateAnnotationClass(sFCName, pFields, pOCDescription.InstanceCLSID, pOCDescription.ClassExtensionCLSID,
                        pFCDescription.ShapeFieldName, "", null, null, pAnLyrPptsColl, graphicScale, pSymColl, false);
                }
                // The returned class may be an existing one or a new one.
                return pAnnoFC;
            }
            catch (Exception ex)
            {
                LogMsg("创建注记层失败,要素代码:" + ysdm + " " + ex.Message, enumReportType.rtError);
                return null;
            }
        }
        /// <summary>
        /// 创建要素类,带有Geodatabase属性，可以导入要素数据集
        /// </summary>
        private IFeatureClass CreateFeatureClass(IFeatureWorkspace pFWS, IFeatureDataset pFDS, IFields pFields, string FCName, string GeomFieldName, string ConfigKeyWords)
        {
            try
            {
                // A non-null dataset holds the new class; otherwise the class is created at
                // workspace level. Any failure is logged and returns null.
                if (pFDS != null)
                {
                    return pFDS.CreateFeatureClass(FCName, pFields, null, null, esriFeatureType.esriFTSimple, GeomFieldName, ConfigKeyWords);
                }
                else
                {
                    return pFWS.CreateFeatureClass(FCName, pFields, null, null, esriFeatureType.esriFTSimple, GeomFieldName, ConfigKeyWords);
                }
            }
            catch (Exception ex)
            {
                LogMsg(FCName + "创建失败：" + ex.Message, enumReportType.rtError);

                return null;
            }
        }

        /// <summary>
        /// 打开或创建要素数据集
        /// </summary>
        private IFeatureDataset CreateFeatureDataset(IFeatureWorkspace pFWS, string sFeatureDatasetName, ISpatialReference pSR)
        {
            try
            {
                IFeatureDataset pFDS = null;

                // OpenFeatureDataset throws when the dataset does not exist, so the catch creates
                // it with the given spatial reference. An existing dataset keeps its own spatial
                // reference.
                try
                {
                    pFDS = pFWS.OpenFeatureDataset(sFeatureDatasetName);
                }
                catch
                {
                    // If creation also throws, the outer catch logs the error and returns null.
                    pFDS = pFWS.CreateFeatureDataset(sFeatureDatasetName, pSR);
                }
                return pFDS;
            }
            catch (Exception ex)
            {
                LogMsg("创建数据集:" + sFeatureDatasetName + " 失败:" + ex.Message, enumReportType.rtError);
                return null;
            }
        }

        /// <summary>
        /// 读取属性表，创建对应的要素类，并将图形及属性行插入要素类
        /// </summary>
        /// <param name="tableName">属性表名</param>
        private void ReadTableAttribute(string tableName)
        {
            try
            {
                string attriLine = string.Empty;
                IFeatureClass featureClass = null;
                // The upper-cased table name is mapped back to a feature code, because m_DicLayers
                // is keyed by code.
                string tableYSDM = m_VCTHelper.Lyr2YSDM(tableName);//转换为要素代码
                ClsLayerBase cLayer = GetLayerFromAttriTableName(tableYSDM);//根据要素代码获取图层

                // Called before the layer null check; it returns null for a null layer, so the
                // order does not create anything for unknown tables.
                featureClass = CreateFeatureClass(cLayer, m_FeatWork, m_FeatDataset);
                // Tables without a layer are read to TABLEEND so that the stream stays aligned
                // with the next table.
                if (cLayer == null)//层不存在
                {
                    while (ReadLine(out attriLine))
                    {
                        if (attriLine.ToUpper() == "TABLEEND") break;
                    }
                }
                else
                {
                    // featureClass can still be null (for example, a name mapped to empty or a
                    // failed creation); each exporter then reads the table to its end and returns
                    // false.
                    switch (tableName)
                    {
                        case "CLKZD":
                            // Each table name selects the dictionaries that hold its geometry. For
                            // polygons, the second and third arguments are the main and extra
                            // boundary sources.
                            ExportPoint(tableName, featureClass, m_DicCLKZD);
                            break;
                        case "LXDW":
                            ExportPoint(tableName, featureClass, m_DicLXDW);
                            break;
                        case "JZKZD":
                            ExportPoint(tableName, featureClass, m_DicJZKZD);
                            break;
                        case "JZD":
                            ExportPoint(tableName, featureClass, m_DicJZD);
                            break;
                        case "GCZJD":
                            ExportPoint(tableName, featureClass, m_DicGCZJD);
                            break;
                        case "XZQJX":
                            ExportLine(tableName, featureClass, m_DicXZQJX);
                            break;
                        case "DLJX":
                            ExportLine(tableName, featureClass, m_DicDLJX);
                            break;
                        case "JZX":
                            ExportLine(tableName, featureClass, m_DicJZX);
                            break;
                        case "DGX":
                            ExportLine(tableName, featureClass, m_DicDGX);
                            break;
                        case "XZDW":
                            ExportLine(tableName, featureClass, m_DicXZDW);
                            break;
                        case "XZQ":
                            ExportPoly(tableName, featureClass, m_DicXZQ, m_DicXZQJX, m_DicXZQLine);
                            break;
                        case "ZD":
                            ExportPoly(tableName, featureClass, m_DicZD, m_DicJZX, m_DicZDLine);
                            break;
                        case "DLTB":
                            ExportPoly(tableName, featureClass, m_DicDLTB, m_DicDLJX, m_DicDLTBLine);
                            break;
                        case "PDT":
                            ExportPoly(tableName, featureClass, m_DicPDT, m_DicPDTLine, null);
                            break;
                        case "KFYQ":
                            ExportPoly(tableName, featureClass, m_DicKFYQ, m_DicKFYQLine, null);
                            break;
                        case "JBNTBHQ":
                            ExportPoly(tableName, featureClass, m_DicJBNTBHQ, m_DicJBNTBHQLine, null);
                            break;
                        case "JBNTBHPK":
                            ExportPoly(tableName, featureClass, m_DicJBNTBHPK, m_DicJBNTBHPKLine, null);
                            break;
                        case "JBNTBHTB":
                            ExportPoly(tableName, featureClass, m_DicJBNTBHTB, m_DicJBNTBHTBLine, null);
                            break;
                        default:
                            //不处理的表，跳过至表尾
                            while (ReadLine(out attriLine))
                            {
                                if (attriLine.ToUpper() == "TABLEEND") break;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogMsg("读取" + tableName + "属性错误" + ex.Message, enumReportType.rtError);
            }
        }//TableAttribute

        /// <summary>
        /// 读取注记属性方法
        /// </summary>
        private void ReadAnnoAttribute()
        {
            // Attaches each ZJ row to the stored annotation with the same bsm and code, keeping
            // the whole line for ExportAnno to split later. It has no catch, so a malformed row
            // propagates to ReadVCTAttribute and fails the attribute section.
            int bsm = -1;//要素标识码
            string strAttri = string.Empty;//属性行
            string ysdm = string.Empty;//要素代码

            // Reads until TABLEEND; if the file ends first, the loop ends the same way.
            while (ReadLine(out strAttri))
            {
                if (strAttri.ToUpper() == "TABLEEND") return;

                // The bsm is the first column and the code the second; both are taken straight
                // from the raw line.
                bsm = GetBsmFromAttriLine(strAttri);
                ysdm = GetYsdmFromAttriLine(strAttri);

                //根据注记拥有的标识码的属性，找到属性，并加入到属性链表中去
                switch (ysdm)
                {
                    // Rows whose bsm has no stored annotation of that code are ignored. A repeated
                    // row replaces the earlier stored line.
                    case "1000119000":
                        if (!m_DicAnnoCLKZD.ContainsKey(bsm))
                            break;
                        m_DicAnnoCLKZD[bsm].Attribute = strAttri;
                        break;
                    case "2001010200":
                        if (!m_DicAnnoDLTB.ContainsKey(bsm))
                            break;
                        m_DicAnnoDLTB[bsm].Attribute = strAttri;
                        break;
                    case "2006010200":
                        if (!m_DicAnnoZD.ContainsKey(bsm))
                            break;
                        m_DicAnnoZD[bsm].Attribute = strAttri;
                        break;
                    case "2006020200":
                        if (!m_DicAnnoJZX.ContainsKey(bsm))
                            break;
                        m_DicAnnoJZX[bsm].Attribute = strAttri;
                        break;
                    case "2006030200":
                        if (!m_DicAnnoJZD.ContainsKey(bsm))
                            break;
                        m_DicAnnoJZD[bsm].Attribute = strAttri;
                        break;
                    case "1000609000":
                        if (!m_DicAnnoXZQ.ContainsKey(bsm))
                            break;
                        m_DicAnnoXZQ[bsm].Attribute = strAttri;
                        break;
                    case "2001020200":
                        if (!m_DicAnnoXZDW.ContainsKey(bsm))
                            break;
                        m_DicAnnoXZDW[bsm].Attribute = strAttri;
                        break;
                    case "2001030200":
                        if (!m_DicAnnoLXDW.ContainsKey(bsm))
                            break;
                        m_DicAnnoLXDW[bsm].Attribute = strAttri;
                        break;
                    case "2099020000":
                        // Same attachment as the other cases, written without the early break.
                        if (m_DicAnnoKFYQ.ContainsKey(bsm))
                            m_DicAnnoKFYQ[bsm].Attribute = strAttri;
                        break;
                    default:
                        break;
                }//End for each anno
            }//End while read line
        }//AnnoAttribute
        #endregion

        #region 小工具方法
        /// <summary>
        /// 根据属性行的字段获取标识码
        /// </summary>
        private int GetBsmFromAttriLine(string attriLine)
        {
            // A delimiter missing (-1) or at position 0, meaning an empty first column, gives -1.
            // For example, "12,2001010200,x" gives 12.
            int npos = attriLine.IndexOf(m_Delimiter);//获取第一个','的位置
            if (npos <= 0)
            {
                return -1;
            }
            try
            {
                // ToInteger32 already returns -1 on failure, so this catch only guards against
                // unexpected exceptions.
                return ToInteger32(attriLine.Substring(0, npos));
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 根据行中，获取ysdm子串
        /// </summary>
        private string GetYsdmFromAttriLine(string attriLine)
        {
            // Drops the first column; for "12,2001010200,x" this leaves "2001010200,x".
            string str1st = attriLine.Substring(attriLine.IndexOf(m_Delimiter) + 1);//去除了第一个字段，得到后面的部分
            // A row with only one delimiter has no second delimiter, so Substring receives -1 and
            // throws.
            return str1st.Substring(0, str1st.IndexOf(m_Delimiter)).Trim();//得到一部分，然后去除空白字符
        }


        /// <summary>
        /// 根据要素代码获取图层
        /// </summary>
        private ClsLayerBase GetLayerFromAttriTableName(string sAttriTable)
        {
            // Despite its name, this takes a feature code, which is the key of m_DicLayers.
            if (m_DicLayers.ContainsKey(sAttriTable))
            {
                return m_DicLayers[sAttriTable];
            }
            return null;
        }

        /// <summary>
        /// 创建相应的要素类，带有Geodatabase属性，可以导入要素数据集
        /// </summary>
        private IFeatureClass CreateFeatureClass(ClsLayerBase layer, IFeatureWorkspace pFWS, IFeatureDataset pFDS)
        {
            // Opens or creates the target class for a layer during the attribute section, using
            // m_FeatWork and the dataset chosen by Exe. Returns null for a null layer, a missing
            // field structure, a name mapped to empty, or a failed creation.
            try
            {
                if (layer == null)
                {
                    return null;
                }
                string layerName = string.Empty;


                IFeatureClass pFeatureClass = null;

                string attriName = layer.m_AttriName;
                // Indexing throws when TableStructure had no entry for the layer's table. The
                // outer catch then logs the error and returns null.
                IList<MyField> lstFields = m_DicLayerFields[attriName];

                //layerName is shape file name
                layerName = layer.m_LayerName;
                LogMsg("正在创建图层:" + layerName, enumReportType.rtInform);


                IFields pFields = ExportFields(layer);//根据不同要素类型创建字段集
                if (pFields == null)
                {
                    LogMsg("创建图层:" + layerName + " 失败,请检查VCT TableStructBegin描述部分", enumReportType.rtError);
                    return null;
                }
                //创建图层
                try
                {
                    // The layer name may be replaced by the name map. An empty mapping skips the
                    // layer.
                    string name = layer.m_LayerName;
                    //如果要进行图层名转换，则查找并转换为相应的图层名
                    if (m_NameMap != null)
                    {
                        if (m_NameMap.Contains(name))
                        {
                            name = m_NameMap[name];
                            if (name == string.Empty)
                            {
                                LogMsg(layerName + " 被跳过", enumReportType.rtWarning);
                                return null;
                            }
                        }
                    }

                    // The open is attempted on m_FeatWork. Opening throws when the class does not
                    // exist, which leads to creation below.
                    bool flagOpenFC = false;
                    try
                    {
                        pFeatureClass = m_FeatWork.OpenFeatureClass(name);
                        flagOpenFC = true;
                        // Existing contents are removed only when DelExist is set, so by default
                        // new rows are added to the existing features.
                        if (DelExist)
                        {
                            DeleteAllFeatures(pFeatureClass, InEditingSession);
                        }
                    }
                    catch
                    {
                    }
                    // A new class is created with an empty configuration keyword, either in pFDS
                    // or, when that is null, in pFWS.
                    if (!flagOpenFC)
                    {
                        pFeatureClass = CreateFeatureClass(pFWS, pFDS, pFields, name, "Shape", "");
                    }

                    layer.m_FeatureClass = pFeatureClass;

                }
                catch (Exception ex)
                {
                    LogMsg("创建图层:" + layerName + " 失败:" + ex.Message, enumReportType.rtError);
                }

                // The class is also stored on the layer so that it stays linked to its code.
                return pFeatureClass;
            }
            catch (Exception ex)
            {
                LogMsg("创建图层:" + layer.m_LayerName + " 失败:" + ex.Message, enumReportType.rtError);
                return null;
            }
        }

        /// <summary>
        /// 获取字符串数组
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <param name="delimiter">分隔符</param>
        /// <param name="strList">返回的字符串链表</param>
        private void GetSubString(string str, char delimiter, IList<string> strList)
        {
            // The list is cleared first, so callers can reuse one list for every line.
            strList.Clear();
            // Split keeps empty entries: "a,,b" gives "a", "", "b", and a trailing delimiter adds
            // an empty last entry.
            string[] array = str.Split(delimiter);
            for (int i = 0, j = array.GetLength(0); i < j; ++i)
            {
                strList.Add(array[i]) ;
            }
        }
        private void GetSubDouble(string str, char delimiter, IList<double> dblList)
        {
            dblList.Clear();
            string[] array = str.Split(delimiter);
            for (int i = 0, j = array.GetLength(0); i < j; ++i)
            {
                dblList.Add(ToDouble(array[i]));
            }
        }
        /// <summary>
        /// 转换为整数，失败返回-1
        /// </summary>
        private int ToInteger32(string str)
        {
            // Returns -1 for text that is not an integer, so an actual "-1" cannot be told apart
            // from a failure. Decimal text such as "3.5" also fails.
            try
            {
                // Convert.ToInt32 returns 0 for a null string instead of throwing.
                return Convert.ToInt32(str);
            }
            catch
            {
                return -1;
            }
        }
        private double ToDouble(string str)
        {
            // Returns NaN on failure, and parses using the current culture's number format.
            try
            {
                return Convert.ToDouble(str);
            }
            catch
            {
                return Double.NaN;
            }
        }
        /// <summary>
        /// read a non-empty line from vctfile
        /// </summary>
        private bool ReadLine(out string line)
        {
            // Skips blank and whitespace-only lines. At end of file, line is null and false is
            // returned.
            while ((line = m_StreamReader.ReadLine()) != null)
            {
                // Lines are trimmed, so section markers and values match even with surrounding
                // spaces.
                line = line.Trim();//去除头尾的空格字符
                if (line.Length != 0)
                {
                    return true;
                }
            }
            return false;
        }
        private bool ReadNextLine(out string line)
        {
            // Unlike ReadLine, blank lines are returned as empty strings. At end of file, line is
            // null and false is returned.
            if ((line = m_StreamReader.ReadLine()) != null)
            {
                line = line.Trim();//去除头尾的空格字符
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 据输入参数创建投影参数的空间参考
        /// </summary>
        private ISpatialReference ExportSpatialReference(int Meridinan, bool hasZoneNum)
        {
            // Chooses a coordinate system from unit, scale, meridian and zone flag, then applies
            // high precision with fixed resolution and tolerance.
            bool notFind = false;
            ISpatialReference pSR = null;
            ISpatialReferenceFactory pSRFact = new SpatialReferenceEnvironmentClass();
            // This initial value is always replaced by a switch case, or ignored when no case
            // matches.
            esriSRProjCS4Type projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_102E;

            //地理坐标系
            if (m_Unit == esriUnits.esriDecimalDegrees)
            {
                // Degree coordinates get the Xian1980 geographic system, whatever the meridian.
                pSR = pSRFact.CreateGeographicCoordinateSystem((int)esriSRGeoCS3Type.esriSRGeoCS_Xian1980);
            }
            //投影坐标系
            else
            {
                //1:5万
                if (m_Scale == 50000)
                {
                    // At a scale of 50000, meridians 75 to 135 in steps of 6 map to six-degree
                    // zones 13 to 23. For example, 117 gives Zone_20 with a zone number, or
                    // CM_117E without one.
                    switch (Meridinan)
                    {
                        case 75:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_13; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_75E; };
                            break;
                        case 81:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_14; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_81E; };
                            break;
                        case 87:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_15; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_87E; };
                            break;
                        case 93:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_16; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_93E; };
                            break;
                        case 99:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_17; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_99E; };
                            break;
                        case 105:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_18; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_105E; };
                            break;
                        case 111:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_19; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_111E; };
                            break;
                        case 117:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_20; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_117E; };
                            break;
                        case 123:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_21; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_123E; };
                            break;
                        case 129:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_22; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_129E; };
                            break;
                        case 135:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_23; }
                            else { projType =  esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_135E; };
                            break;
                        default:
                            notFind = true;
                            break;
                    }
                }
                //1：1万
                else
                {
                    // Any other scale uses the three-degree table: meridians 75 to 135 in steps of
                    // 3 map to zones 25 to 45. For example, 117 gives Zone_39, or CM_117E without
                    // a zone number.
                    switch (Meridinan)
                    {
                        case 75:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_25; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_75E; };
                            break;
                        case 78:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_26; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_78E; };
                            break;
                        case 81:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_27; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_81E; };
                            break;
                        case 84:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_28; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_84E; };
                            break;
                        case 87:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_29; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_87E; };
                            break;
                        case 90:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_30; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_90E; };
                            break;
                        case 93:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_31; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_93E; };
                            break;
                        case 96:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_32; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_96E; };
                            break;
                        case 99:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_33; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_99E; };
                            break;
                        case 102:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_34; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_102E; };
                            break;
                        case 105:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_35; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_105E; };
                            break;
                        case 108:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_36; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_108E; };
                            break;
                        case 111:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_37; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_111E; };
                            break;
                        case 114:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_38; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_114E; };
                            break;
                        case 117:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_39; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_117E; };
                            break;
                        case 120:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_40; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_120E; };
                            break;
                        case 123:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_41; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_123E; };
                            break;
                        case 126:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_42; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_126E; };
                            break;
                        case 129:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_43; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_129E; };
                            break;
                        case 132:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_44; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_132E; };
                            break;
                        case 135:
                            if (hasZoneNum) { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_45; }
                            else { projType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_135E; };
                            break;
                        default:
                            notFind = true;
                            break;
                    }

                }
                // An unmatched meridian, including the default -1, produces an unknown coordinate
                // system instead of an error.
                if (notFind)//默认
                {
                    pSR = new UnknownCoordinateSystemClass();
                }
                else
                {
                    pSR = pSRFact.CreateProjectedCoordinateSystem((int)projType);
                }
            }

            // High precision is set on every branch, including geographic and unknown systems.
            IControlPrecision2 pControl = pSR as IControlPrecision2;
            pControl.IsHighPrecision = true;
            ISpatialReferenceResolution pSRR = pSR as ISpatialReferenceResolution;
            // The XY resolution of 0.000001 is in the system's own units.
            pSRR.set_XYResolution(true, 0.000001);
            ISpatialReferenceTolerance pSRT = pSR as ISpatialReferenceTolerance;
            // The tolerance of 0.00001 is ten times the resolution.
            pSRT.XYTolerance = 0.00001;

            return pSR;
        }

        /// <summary>
        /// 导出要素类，根据其他内容生成字段集
        /// </summary>
        private IFields ExportFields(ClsLayerBase lyr)
        {
            // Builds OBJECTID, then Shape, then the declared attribute fields. Returns null for a
            // null layer, an unsupported geometry type or any exception.
            try
            {
                if (lyr == null)
                {
                    return null;
                }
                //属性表名
                string attriTable = lyr.m_AttriName;
                //几何类型
                string geomType = lyr.m_GeomType;

                //新建字段集
                IFields pFields = new FieldsClass();
                IFieldsEdit pFieldsEdit = pFields as IFieldsEdit;
                IField pField = null;

                //创建OID字段
                pField = CreateOIDField("OBJECTID");
                // A failed OID field aborts the whole field set.
                if (pField == null)
                {
                    return null;
                }
                pFieldsEdit.AddField(pField);

                //创建Shape字段
                pField = CreateShapeField("Shape", geomType,m_SpatialRef );
                // A null shape field means the geometry type did not match a case in
                // CreateShapeField; callers log this as a table structure problem.
                if (pField == null)
                {
                    return null;
                }
                pFieldsEdit.AddField(pField);

                //创建属性字段
                if (m_DicLayerFields.ContainsKey(attriTable))
                {
                    // Without a structure entry, the field set has only OBJECTID and Shape.
                    IList<MyField> myListFields = m_DicLayerFields[attriTable];

                    foreach (MyField myField in myListFields)
                    {
                        pField = myField.ToESRIField();
                        // Fields that MyField cannot convert are left out; the other fields keep
                        // their relative order.
                        if (pField != null)
                        {
                            pFieldsEdit.AddField(pField);
                        }
                    }//End for each field
                }
                return pFields;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 创建OID字段
        /// </summary>
        private IField CreateOIDField(string name)
        {
            // Creates a field that has only a type and a name; any failure returns null.
            try
            {
                IField pField = new FieldClass();

                #region Standard
                IFieldEdit pFieldEdit = pField as IFieldEdit;
                pFieldEdit.Type = esriFieldType.esriFieldTypeOID;
                pFieldEdit.Name = name;
                #endregion

                return pField;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 创建几何字段，几何类型不支持时返回null
        /// </summary>
        private IField CreateShapeField(string name, string type, ISpatialReference pSR)
        {
            IField pField = null;
            try
            {
                // Builds the geometry field with the given spatial reference and a single grid of
                // size 0.
                pField = new FieldClass();

                #region Standard
                IFieldEdit pFieldEdit = pField as IFieldEdit;
                pFieldEdit.Type = esriFieldType.esriFieldTypeGeometry;

                IGeometryDef pGeoDef = new GeometryDefClass();
                IGeometryDefEdit pGeoDefEdit = pGeoDef as IGeometryDefEdit;
                pGeoDefEdit.SpatialReference = pSR;
                // One grid level whose size is set to 0.
                pGeoDefEdit.GridCount = 1;
                pGeoDefEdit.set_GridSize(0, 0.0);
                pFieldEdit.GeometryDef = pGeoDef;

                // The type text must be upper-case to match; any other spelling returns null.
                switch (type)
                {
                    case "POINT":
                        pGeoDefEdit.GeometryType = esriGeometryType.esriGeometryPoint;
                        break;
                    case "LINE":
                        pGeoDefEdit.GeometryType = esriGeometryType.esriGeometryPolyline;
                        break;
                    case "POLYGON":
                        pGeoDefEdit.GeometryType = esriGeometryType.esriGeometryPolygon;
                        break;
                    // Annotation layers get a polygon shape definition. However,
                    // ExportFeatureClasses skips annotation layers, and they are created through
                    // CreateAnnoFeatureClass instead.
                    case "ANNOTATION":
                        pGeoDefEdit.GeometryType = esriGeometryType.esriGeometryPolygon;
                        break;
                    default:
                        // Unsupported types return null so that ExportFields can reject the layer.
                        return null;
                }
                pFieldEdit.Name = name;
                #endregion

                return pField;
            }
            catch
            {
                pField = null;
            }

            return pField;
        }

        #region COM释放与编辑会话
        /// <summary>
        /// 释放COM对象
        /// </summary>
        private bool ReleaseComObject(object o)
        {
            // Releases the COM object through ComReleaser and reports failure as false instead of
            // throwing.
            try
            {
                ComReleaser.ReleaseCOMObject(o);
                // Assigning null clears only this method's copy of the reference; the caller's
                // variable is unchanged.
                o = null;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Starts an edit session on m_FeatWork when none is active, closes any open edit
        /// operation, and opens a new one. Returns false and logs the error if any step fails.
        /// </summary>
        private bool StartEditing()
        {
            try
            {
                // The workspace must support IWorkspaceEdit2; otherwise the null reference throws
                // and the catch reports the failure.
                IWorkspaceEdit2 pWS = m_FeatWork as IWorkspaceEdit2;
                if (!pWS.IsBeingEdited())
                {
                    pWS.StartEditing(false);

                }
                // An open operation is stopped first because StartEditOperation cannot begin while
                // another one is active.
                if (pWS.IsInEditOperation)
                {
                    pWS.StopEditOperation();
                }
                pWS.StartEditOperation();
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("开始编辑会话失败：" + ex.Message, enumReportType.rtError);
                return false;
            }
        }

        private bool StopEditing()
        {
            try
            {
                // Closes the edit operation first, then stops the session and saves its edits.
                IWorkspaceEdit2 pWS = m_FeatWork as IWorkspaceEdit2;
                if (pWS.IsInEditOperation)
                {
                    pWS.StopEditOperation();
                }
                if (pWS.IsBeingEdited())
                {
                    // Passing true saves all edits made during the session.
                    pWS.StopEditing(true);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("结束编辑会话失败：" + ex.Message, enumReportType.rtError);
                return false;
            }
        }

        /// <summary>
        /// Deletes every feature of pFC one at a time through a search cursor. With
        /// inEditingSession set, the deletions run inside an edit operation. Errors are logged,
        /// never thrown.
        /// </summary>
        private void DeleteAllFeatures(IFeatureClass pFC, bool inEditingSession)
        {
            try
            {
                if (pFC == null) return;

                IWorkspaceEdit pWE = null;
                bool startEdit=false;
                bool startSession = false;
                try
                {
 
                    // The session and operation belong to the workspace that holds the feature
                    // class.
                    if (inEditingSession)
                    {
                        IDataset pDS = pFC as IDataset;
                        pWE = pDS.Workspace as IWorkspaceEdit;
                        // startSession records that this method opened the session, so that only
                        // such a session is stopped below.
                        if (!pWE.IsBeingEdited())
                        {
                            pWE.StartEditing(false);
                            startSession = true;
                        }
                        // If starting the operation throws, startEdit stays false, and the
                        // deletion below still runs without an edit operation.
                        pWE.StartEditOperation();

                        startEdit = true;
                    }
                }
                catch (Exception ex)
                {
                    this.LogMsg("开始编辑会话失败：" + ex.Message, enumReportType.rtError);
                }

                // A non-recycling cursor with a null filter visits every feature in the class.
                IFeatureCursor pFCursor = pFC.Search(null, false);
                IFeature pFeature = null;
                while ((pFeature = pFCursor.NextFeature()) != null)
                {
                    // Each feature is deleted individually; an exception here skips the edit
                    // cleanup and is logged by the catches below.
                    pFeature.Delete();
                }
                ComReleaser.ReleaseCOMObject(pFCursor);
                pFCursor = null;

                try
                {
                    if (inEditingSession)
                    {
                        if (startEdit)
                        {
                            pWE.StopEditOperation();
                            // The session is stopped and saved only if this method started it; a
                            // caller's own session stays open.
                            if (startSession)
                                pWE.StopEditing(true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogMsg("结束编辑会话失败：" + ex.Message, enumReportType.rtError);
                }
            }
            catch (COMException ex)
            {
                // COM failures also log their HRESULT error code.
                LogMsg("删除图层要素失败:" + ex.Message + " 错误代码:" + ex.ErrorCode, enumReportType.rtError);
            }
            catch (Exception ex)
            {
                LogMsg("删除图层要素失败:" + ex.Message, enumReportType.rtError);
            }
        }
        #endregion
        #endregion

    }
}
