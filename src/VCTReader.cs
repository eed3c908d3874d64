/*
 * Reads a VCT text file section by section into in-memory dictionaries and writes its shapes and
 * attributes into an ArcObjects feature workspace. Exe drives a run. ReadData first walks the
 * header, the feature code table, the table structures and the point, line, polygon and annotation
 * sections, all through one forward-only StreamReader, so the sections must appear in that order.
 * A spatial reference is then chosen from the zone prefixes counted in the coordinates, or failing
 * that from the header. Next, each attribute table is streamed: it creates a feature class and
 * pairs every row with the stored shape of the same identifier, rebuilding polygons from the lines
 * they reference. Progress, layer-exists decisions and per-layer notices go out through events,
 * and ClearResource releases the reader and the geometry dictionaries at the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ADF;

namespace VCTBiz
{
    /// <summary>
    /// Reading (ReadLayers, ReadData) and exporting (Exe) share one reader that only moves forward.
    /// Each section reader expects the stream to stand before its begin marker and normally leaves
    /// it just past its end marker, and any override must keep that. The Cur* fields and CurYSDM
    /// are scratch state shared by the section readers and are meaningful only inside the section
    /// currently being read.
    /// </summary>
    public class VCTReader:IVCTReader,IVCTExporter
    {
        #region 变量定义
        /// <summary>
        /// VCT文件路径
        /// </summary>
        protected string m_VctFile = string.Empty;
        /// <summary>
        /// 属性表的结构字典
        /// </summary>
        protected Dictionary<string, MyLayer> m_LayerStructs;
        /// <summary>
        /// 属性表描述
        /// </summary>
        protected Dictionary<string, MyFeatureClass> m_Features;
        /// <summary>
        /// 属性表描述
        /// </summary>
        protected Dictionary<string, MyAttrTable> m_AttrTables;        
        /// <summary>
        /// 点虚拟图层
        /// </summary>
        protected Dictionary<string, Dictionary<int, MyPoint>> m_PointLayers = new Dictionary<string, Dictionary<int, MyPoint>>();
        /// <summary>
        /// 线虚拟图层
        /// </summary>
        protected Dictionary<string, Dictionary<int, MyLine>> m_LineLayers = new Dictionary<string, Dictionary<int, MyLine>>();
        /// <summary>
        /// 多边形虚拟图层
        /// </summary>
        protected Dictionary<string, Dictionary<int, MyPolygon>> m_PolygonLayers = new Dictionary<string, Dictionary<int, MyPolygon>>();
        /// <summary>
        /// 注记虚拟图层
        /// </summary>
        protected Dictionary<string, Dictionary<int, MyAnno>> m_AnnoLayers = new Dictionary<string, Dictionary<int, MyAnno>>();
        /// <summary>
        /// 工作空间
        /// </summary>
        protected IFeatureWorkspace m_Workspace;
        /// <summary>
        /// 导出到的空间参考
        /// </summary>
        protected ISpatialReference m_ExportSpatialRef;
        /// <summary>
        /// 坐标转换选项
        /// </summary>
        protected string m_ConfigKeywords = string.Empty;
        /// <summary>
        /// 要素数据集名称
        /// </summary>
        protected string m_FeatureDatasetName = "";

        /// <summary>
        /// 逻辑层映射配置文件
        /// </summary>
        protected List<MyLayerMap> m_LayerMap = new List<MyLayerMap>();
        /// <summary>
        /// 是否只导入配置在逻辑层映射文件中的图层
        /// </summary>        
        protected bool m_OnlyMapedLayer;
        /// <summary>
        /// 线化简
        /// </summary>
        protected bool m_Simplify;

        /// <summary>
        /// Spatial reference of the VCT coordinates, chosen in Exe from the zone counts in DicDH or
        /// from the header values. It is given to any geometry that has none, to rebuilt polygons,
        /// and to the feature dataset, shape fields and annotation classes when no export reference
        /// is set.
        /// </summary>
        protected ISpatialReference m_SpatialRef;
        /// <summary>
        /// The single reader shared by every section reader. Init opens it with GB2312, while
        /// ReadLayers and ClearResource close it. Each Read method therefore starts wherever the
        /// previous one stopped.
        /// </summary>
        protected StreamReader m_StreamReader;
        /// <summary>
        /// Coordinate unit guessed by RecDH from the first X it sees while this is still
        /// esriUnknownUnits. It chooses between a geographic and a projected reference in
        /// ExportSpatialReference, and it is the unit of the annotation reference scale.
        /// </summary>
        protected esriUnits m_Unit;
        /// <summary>
        /// CurPoints, CurLines, CurPolygons and CurAnnos cache the inner dictionary for the element
        /// code held in CurYSDM, so a run of records with one code skips the outer lookup. The
        /// point, polygon and annotation readers set theirs to null while the current code has no
        /// layer.
        /// </summary>
        protected Dictionary<int, MyPoint> CurPoints;
        /// <summary>
        /// Layer of the current element code, or null when the code is not in m_LayerStructs. When
        /// it is null, the point, polygon and annotation readers skip the rest of the record
        /// without parsing it.
        /// </summary>
        protected MyLayer CurLayer;
        protected Dictionary<int, MyLine> CurLines;
        protected Dictionary<int, MyPolygon> CurPolygons;
        protected Dictionary<int, MyAnno> CurAnnos;
        /// <summary>
        /// Central meridian from the header key MERIDIAN or MERIDINAN. It stays -1 until set, and
        /// ExportSpatialReference matches -1 to no zone, which gives an unknown coordinate system
        /// for metre data.
        /// </summary>
        protected int m_Meridinan = -1;
        /// <summary>
        /// Target feature dataset, set in Exe only when FeatureDataset is non-empty. While it is
        /// null, CreateFeatureClass creates classes directly in the workspace.
        /// </summary>
        protected IFeatureDataset m_FeatDataset;
        protected string m_sVctPath = string.Empty;
        /// <summary>
        /// Column separator for every comma-separated record. The SEPARATOR header key resets it to
        /// a comma whatever value the header gives.
        /// </summary>
        protected char m_Delimiter = ',';
        /// <summary>
        /// Whether coordinates carry a zone prefix. Every RecDH call overwrites it, so it reflects
        /// the last coordinate read. It decides between the Zone and CM variants when Exe falls
        /// back to the header meridian.
        /// </summary>
        protected bool m_bHasZoneNum = true;
        protected VCTHelper m_VCTHelper = new VCTHelper();
        /// <summary>
        /// Header extent from the MINX, MINY, MAXX and MAXY keys; each stays double.MinValue until
        /// the header sets it.
        /// </summary>
        protected double m_MaxX = double.MinValue;
        protected double m_MinX = double.MinValue;
        protected double m_MinY = double.MinValue;
        protected double m_MaxY = double.MinValue;
        /// <summary>
        /// Map scale from the header SCALE key, where values under 1000 become 10000. A value of
        /// exactly 50000 selects the 6-degree zone table in ExportSpatialReference and any other
        /// value the 3-degree table. It is also the reference scale of created annotation classes.
        /// </summary>
        protected double m_Scale = 10000;
        /// <summary>
        /// Number of successful inserts between cursor flushes in the export methods. The
        /// FlushCount setter keeps it positive because it is used as a modulus.
        /// </summary>
        protected int m_FlushCount = 2000;
        /// <summary>
        /// Rows between progress events in the export loops. It must stay positive because every
        /// loop divides its row counter by it, which the TrigerEventCount setter ensures.
        /// </summary>
        protected int m_TrigerEventCount = 100;
        /// <summary>
        /// Element code of the previous record. Each section reader resets it to -1 so that its
        /// first record always triggers a layer lookup; after that, only a change of code triggers
        /// a new lookup.
        /// </summary>
        protected string CurYSDM = "-1";
        public bool DelExist;
        /// <summary>
        /// Set by the caller to stop a run. It is polled between sections and inside the line,
        /// polygon, annotation and attribute loops, and a cancelled step returns false.
        /// </summary>
        public bool Canceled;
        public bool InEditingSession;
        //记录错误
        public List<ErrorObj> Errors = new List<ErrorObj>();
        //记录带号
        public Dictionary<string, long> DicDH = new Dictionary<string, long>();
        //记录topo1错误
        protected Dictionary<string, long> DicTopo1Err = new Dictionary<string, long>();
        //记录topo1错误对应的标识码
        protected Dictionary<string, List<int>> DicTopo1BSM = new Dictionary<string, List<int>>();
        /// <summary>
        /// Upper bound on the polygon identifiers kept per layer for the TOPO1 report. The count in
        /// DicTopo1Err keeps rising past it, and RecError appends an ellipsis when more polygons
        /// were counted than listed.
        /// </summary>
        protected int MaxTopoErrBSMCount = 10;

        /// <summary>
        /// When set, ExportPoly drops any polygon whose rebuilt geometry has more than
        /// MaxPointCount vertices, reporting it instead of inserting it.
        /// </summary>
        public bool CheckPointCount;
        public const double BigVCT = 500;
        public int MaxPointCount = 490000;
        //百万VCT XY精度
        public double m_XYResolution = 0.000001;
        /// <summary>
        /// Applied together with m_XYResolution only to projected or unknown references.
        /// Decimal-degree references keep the library's default resolution and tolerance.
        /// </summary>
        public double m_XYTolerance = 0.00001;
        //是否通过模板读取
        public bool IsStandardTDLY = true;
        //读取模式
        public EnumVctReadMode VctReadMode = EnumVctReadMode.OneCodeOneLayer;
        //面图层对应的线图层
        private static Dictionary<string, string> PolyAndLinePair;
        //没有形状的也给建产
        public bool ImportEmpty = true;
        //VCT文件头分隔符
        protected const char m_HeadDelimiter = ':';
        //中央经线对应的带号
        private int m_ZoneNum;
        //当前记录的带号
        private string m_CurDH = "";
        #endregion

        /// <summary>
        /// Lookup table of code, name and element code entries used by ConstructLayer. Every lookup
        /// stops at the first match in insertion order, so where one code appears several times,
        /// the earliest entry supplies the alias.
        /// </summary>
        private static List<CodeName> LayerNameTrans;

        /// <summary>
        /// Fills the two static tables once per process. The order of the Add calls matters because
        /// ConstructLayer takes the first match in list order.
        /// </summary>
        static VCTReader()
        {
            LayerNameTrans = new List<CodeName>();
            PolyAndLinePair = new Dictionary<string, string>();
            // Each entry pairs a code with its name and, where a third value is given, an element
            // code. ConstructLayer's last pass matches that element code against the feature code
            // column.
            LayerNameTrans.Add(new CodeName("CLKZD", "测量控制点", "1000110000"));
            LayerNameTrans.Add(new CodeName("JZKZD", "数字正射影像图纠正控制点", "1000110408"));
            LayerNameTrans.Add(new CodeName("CLKZDZJ", "测量控制点注记", "1000119000"));
            LayerNameTrans.Add(new CodeName("XZQ", "行政区", "1000600100"));
            LayerNameTrans.Add(new CodeName("XZQJX", "行政区界线", "1000600200"));
            LayerNameTrans.Add(new CodeName("XZQZJ", "行政区注记", "1000609000"));
            // Entries created without an element code can be found only by code or by name. The
            // element code pass skips them, because it requires a non-empty element code equal to
            // the feature code.
            LayerNameTrans.Add(new CodeName("XZYSZJ", "行政要素注记"));
            LayerNameTrans.Add(new CodeName("DGX", "等高线", "1000710000"));
            LayerNameTrans.Add(new CodeName("GCZJD", "高程注记点", "1000720000"));
            LayerNameTrans.Add(new CodeName("PDT", "坡度图", "1000780000"));
            LayerNameTrans.Add(new CodeName("DLTB", "地类图斑", "2001010100"));
            LayerNameTrans.Add(new CodeName("DLTBZJ", "地类图斑注记", "2001010200"));
            LayerNameTrans.Add(new CodeName("XZDW", "线状地物", "2001020100"));
            LayerNameTrans.Add(new CodeName("XZDWZJ", "线状地物注记", "2001020200"));
            LayerNameTrans.Add(new CodeName("LXDW", "零星地物", "2001030100"));
            LayerNameTrans.Add(new CodeName("LXDWZJ", "零星地物注记", "2001030200"));
            LayerNameTrans.Add(new CodeName("DLJX", "地类界线", "2001040000"));
            LayerNameTrans.Add(new CodeName("TDLYYSZJ", "土地利用要素注记"));
            LayerNameTrans.Add(new CodeName("ZD", "宗地", "2006010100"));
            LayerNameTrans.Add(new CodeName("ZDZJ", "宗地注记", "2006010200"));
            LayerNameTrans.Add(new CodeName("JZX", "界址线", "2006020100"));
            LayerNameTrans.Add(new CodeName("JZXZJ", "界址线注记", "2006020200"));
            LayerNameTrans.Add(new CodeName("JZD", "界址点", "2006030100"));
            LayerNameTrans.Add(new CodeName("JZDZJ", "界址点注记", "2006030200"));
            // An empty element code, as in these three entries, is passed over by the element code
            // fallback just like a missing one.
            LayerNameTrans.Add(new CodeName("JBNTBHQ", "基本农田保护区", ""));
            LayerNameTrans.Add(new CodeName("JBNTBHP", "基本农田保护片", ""));
            LayerNameTrans.Add(new CodeName("JBNTBHK", "基本农田保护块", ""));
            // The three spellings of one name differ only in full-width brackets, ASCII brackets
            // or none. Each resolves to the same code through the name match in ConstructLayer.
            LayerNameTrans.Add(new CodeName("JBNTBHPK", "基本农田保护片（块）"));
            LayerNameTrans.Add(new CodeName("JBNTBHPK", "基本农田保护片(块)"));
            LayerNameTrans.Add(new CodeName("JBNTBHPK", "基本农田保护片块"));
            LayerNameTrans.Add(new CodeName("JBNTBHTB", "基本农田图斑"));
            LayerNameTrans.Add(new CodeName("JBNTBHTB", "基本农田保护图斑"));
            LayerNameTrans.Add(new CodeName("JBNTZJ", "基本农田注记"));
            LayerNameTrans.Add(new CodeName("JBNTBHTBZJ", "基本农田图斑注记"));
            LayerNameTrans.Add(new CodeName("JBNTBHTBZJ", "基本农田保护图斑注记"));
            LayerNameTrans.Add(new CodeName("KFYQ", "开发园区", "2099010000"));
            LayerNameTrans.Add(new CodeName("KFYQZJ", "开发园区注记", "2099020000"));
            LayerNameTrans.Add(new CodeName("ZJ", "注记", ""));
            // Maps a polygon layer code to the line layer whose lines form its boundaries.
            // IsNeedRead uses it to keep that line layer when only mapped layers are read.
            // ReadTableAttribute uses it to find the primary line dictionary handed to ExportPoly.
            PolyAndLinePair.Add("DLTB", "DLJX");
            PolyAndLinePair.Add("XZQ", "XZQJX");
            PolyAndLinePair.Add("ZD", "JZX");

            //更新
            LayerNameTrans.Add(new CodeName("CLKZDGX", "测量控制点更新", "1000110000"));
            // The update entries reuse the element codes of their base entries, which were added
            // earlier. The element code fallback therefore always finds the base entry first: a
            // feature code equal to that of DLTB resolves to DLTB, never to DLTBGX.
            LayerNameTrans.Add(new CodeName("JZKZDGX", "数字正射影像图纠正控制点更新", "1000110408"));
            LayerNameTrans.Add(new CodeName("CLKZDZJGX", "测量控制点注记更新", "1000119000"));
            LayerNameTrans.Add(new CodeName("XZQGX", "行政区更新", "1000600100"));
            LayerNameTrans.Add(new CodeName("XZQJXGX", "行政区界线更新", "1000600200"));
            LayerNameTrans.Add(new CodeName("XZQZJGX", "行政区注记更新", "1000609000"));
            LayerNameTrans.Add(new CodeName("DGXGX", "等高线更新", "1000710000"));
            LayerNameTrans.Add(new CodeName("GCZJDGX", "高程注记点更新", "1000720000"));
            LayerNameTrans.Add(new CodeName("PDTGX", "坡度图更新", "1000780000"));
            LayerNameTrans.Add(new CodeName("DLTBGX", "地类图斑", "2001010100"));
            LayerNameTrans.Add(new CodeName("DLTBZJGX", "地类图斑注记更新", "2001010200"));
            LayerNameTrans.Add(new CodeName("XZDWGX", "线状地物更新", "2001020100"));
            LayerNameTrans.Add(new CodeName("XZDWZJGX", "线状地物注记更新", "2001020200"));
            LayerNameTrans.Add(new CodeName("LXDWGX", "零星地物更新", "2001030100"));
            LayerNameTrans.Add(new CodeName("LXDWZJGX", "零星地物注记更新", "2001030200"));
            LayerNameTrans.Add(new CodeName("DLJXGX", "地类界线更新", "2001040000"));
            LayerNameTrans.Add(new CodeName("ZDGX", "宗地更新", "2006010100"));
            LayerNameTrans.Add(new CodeName("ZDZJGX", "宗地注记更新", "2006010200"));
            LayerNameTrans.Add(new CodeName("JZXGX", "界址线更新", "2006020100"));
            LayerNameTrans.Add(new CodeName("JZXZJGX", "界址线注记更新", "2006020200"));
            LayerNameTrans.Add(new CodeName("JZDGX", "界址点更新", "2006030100"));
            LayerNameTrans.Add(new CodeName("JZDZJGX", "界址点注记更新", "2006030200"));
            LayerNameTrans.Add(new CodeName("JBNTBHQGX", "基本农田保护区更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHPGX", "基本农田保护片更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHKGX", "基本农田保护块更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHPKGX", "基本农田保护片（块）更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHPKGX", "基本农田保护片(块)更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHPKGX", "基本农田保护片块更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHTBGX", "基本农田图斑更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHTBGX", "基本农田保护图斑更新"));
            LayerNameTrans.Add(new CodeName("KFYQGX", "开发园区更新", "2099010000"));
            LayerNameTrans.Add(new CodeName("KFYQZJGX", "开发园区注记更新", "2099020000"));

            // These entries carry no element code, so they resolve only through the code or name
            // passes of ConstructLayer.
            LayerNameTrans.Add(new CodeName("XZQGXGC", "行政区更新过程"));
            LayerNameTrans.Add(new CodeName("DLTBGXGC", "地类图斑更新过程"));
            LayerNameTrans.Add(new CodeName("XZDWGXGC", "线状地物更新过程"));
            LayerNameTrans.Add(new CodeName("LXDWGXGC", "零星地物更新过程"));
            LayerNameTrans.Add(new CodeName("ZDGXGC", "宗地更新过程"));
            LayerNameTrans.Add(new CodeName("JBNTBHQGXGC", "基本农田保护区更新过程"));
            LayerNameTrans.Add(new CodeName("JBNTBHPKGXGC", "基本农田保护片（块）更新过程"));
            LayerNameTrans.Add(new CodeName("JBNTBHPKGXGC", "基本农田保护片(块)更新过程"));
            LayerNameTrans.Add(new CodeName("JBNTBHPKGXGC", "基本农田保护片块更新过程"));
            LayerNameTrans.Add(new CodeName("JBNTBHTBGXGC", "基本农田图斑更新过程"));
            LayerNameTrans.Add(new CodeName("JBNTBHTBGXGC", "基本农田保护图斑更新过程"));
            LayerNameTrans.Add(new CodeName("KFYQGXGC", "开发园区更新过程"));
            // Update polygon layers are paired with update line layers in the same way as their
            // base layers.
            PolyAndLinePair.Add("DLTBGX", "DLJXGX");
            PolyAndLinePair.Add("XZQGX", "XZQJXGX");
            PolyAndLinePair.Add("ZDGX", "JZXGX");
        }

        /// <summary>
        /// Stores the path and opens the reader through Init, so a new instance stands at the start
        /// of the file and ReadData or Exe can run at once. No handler can be attached during
        /// construction, so an open failure is not shown here; it appears later as a head-section
        /// error when ReadLine meets a null reader.
        /// </summary>
        public VCTReader(string vctFilePath)
        {
            VctFile = vctFilePath;
            Init();
        }
        #region 事件
        /// <summary>
        /// 图层已存在时触发的事件
        /// </summary>
        public event LayerExistHandler OnLayerExist;

        /// <summary>
        /// 显示进度信息的事件
        /// </summary>
        public event ShowProgressHandler OnShowProgress;

        /// <summary>
        /// 图层开始生产前触发的事件
        /// </summary>
        public event BeforeLayerImpHandler OnBeforeLayerImp;

        /// <summary>
        /// 图层创建成功时发生的事件
        /// </summary>
        public event LayerCreatedHandler OnLayerCreated;

        /// <summary>
        /// 图层生产结束时发生的事件
        /// </summary>
        public event LayerImpFinishedHandler OnLayerImpFinish;

        /// <summary>
        /// 图层开始生产时发生的事件
        /// </summary>
        public event LayerImpStartHandler OnLayerImpStart;

        /// <summary>
        /// 图层已存在且设置为跳过时发生的事件
        /// </summary>
        public event LayerSkipedHander OnLayerSkiped;

        /// <summary>
        /// 图层已存在且设置为覆盖时发生的事件
        /// </summary>
        public event LayerOverwritedHander OnLayerOverwrited;

        /// <summary>
        /// 图层生产前对各个字段进行拓展是发生的事件
        /// </summary>
        public event LayerFieldCheckHandler OnLayerFieldCheck;
        #endregion



        #region 属性         
        /// <summary>
        /// 源VCT文件
        /// </summary>
        public string VctFile
        {
            get { return m_VctFile; }
            set { m_VctFile = value; }
        }

        /// <summary>
        /// 属性表的结构字典
        /// </summary>
        public Dictionary<string, MyLayer> LayerStructs
        {
            // Keyed by feature code and filled by ReadVCTFeatureCode. Unlike the geometry
            // dictionaries it is not cleared by ClearResource, so after Exe each layer still holds
            // IsFinded and the feature class created for it.
            get { return m_LayerStructs; }
            set { m_LayerStructs = value; }
        }

        /// <summary>
        /// 属性表描述
        /// </summary>
        public Dictionary<string, MyFeatureClass> Features
        {
            // Exposes m_Features, which ClearResource empties at the end of a run.
            get { return m_Features; }
            set { m_Features = value; }
        }

        /// <summary>
        /// 属性表描述
        /// </summary>
        public Dictionary<string, MyAttrTable> AttrTables
        {
            // Keyed by upper-cased table name. Only tables named as the first table of some layer
            // in the feature code table are kept.
            get { return m_AttrTables; }
            set { m_AttrTables = value; }
        }

        /// <summary>
        /// VCT点图层
        /// </summary>
        public Dictionary<string, Dictionary<int, MyPoint>> PointLayers
        {
            // The outer key is the element code and the inner key the record identifier. Init
            // replaces it with an empty dictionary and ClearResource empties it.
            get { return m_PointLayers; }
            set { m_PointLayers = value; }
        }

        /// <summary>
        /// VCT线图层
        /// </summary>
        public Dictionary<string, Dictionary<int, MyLine>> LineLayers
        {
            // Holds lines of every element code, including codes with no layer, because polygon
            // export may search all of them for referenced line identifiers.
            get { return m_LineLayers; }
            set { m_LineLayers = value; }
        }

        /// <summary>
        /// VCT面图层
        /// </summary>
        public Dictionary<string, Dictionary<int, MyPolygon>> PolygonLayers
        {
            // Polygons are stored as reference lists, keyed the same way as the points; the shapes
            // are built only during export.
            get { return m_PolygonLayers; }
            set { m_PolygonLayers = value; }
        }

        /// <summary>
        /// VCT注记图层
        /// </summary>
        public Dictionary<string, Dictionary<int, MyAnno>> AnnoLayers
        {
            // Annotations read from the geometry section, later completed with their ZJ attribute
            // rows by ReadAnnoAttribute.
            get { return m_AnnoLayers; }
            set { m_AnnoLayers = value; }
        }

        /// <summary>
        /// VCT的空间参考
        /// </summary>
        public ISpatialReference VCTSpatialRef
        {
            get
            {
                // Null until Exe has chosen a reference after reading the data.
                return m_SpatialRef;
            }
        }                
        #endregion

        #region 接口实现
        /// <summary>
        /// 读取VCT图层信息
        /// </summary>
        public List<MyLayer> ReadLayers()
        {
            // Reopens the file so the header and table sections are read from the start even if
            // the reader had moved. The four geometry dictionaries are reset here too.
            Init();
            //读取Head段
            if (!ReadVCTHead())
            {
                // Each failure path closes the reader and returns an empty list rather than null,
                // so callers can enumerate the result directly.
                if (m_StreamReader != null) m_StreamReader.Close();
                return new List<MyLayer>();
            }
            //读取要素编码表
            if (!ReadVCTFeatureCode())
            {
                if (m_StreamReader != null) m_StreamReader.Close();
                return new List<MyLayer>();
            }
            //获取图层属性段信息
            if (!ReadVCTTableStruct())
            {
                if (m_StreamReader != null) m_StreamReader.Close();
                return new List<MyLayer>();
            }

            // The reader is closed right after the table structures, so the geometry sections are
            // never read by this method.
            m_StreamReader.Close();

            List<MyLayer> lst = new List<MyLayer>();
            // The list follows the enumeration of m_LayerStructs. Each layer has its Fields filled
            // if its attribute table was described in the table structure section.
            foreach (MyLayer layer in m_LayerStructs.Values)
            {
                lst.Add(layer);
            }

            return lst;
        }

        /// <summary>
        /// 将VCT数据读到内存里
        /// </summary>
        public virtual bool ReadData()
        {
            // Reads the sections in their fixed file order in one forward pass, stopping at the
            // first failing step and checking Canceled between steps. It does not reopen the file
            // and starts from the reader's current position, which is the start of the file right
            // after construction.
            try
            {
                //导入之前首先进行垃圾回收
                GCCollect();

                //读取Head段
                if (!ReadVCTHead()) { return false; }
                if (Canceled) { return false; }

                //读取要素编码表
                if (!ReadVCTFeatureCode()) { return false; }
                if (Canceled) { return false; }

                //获取图层属性段信息
                if (!ReadVCTTableStruct()) { return false; }
                if (Canceled) { return false; }

                //读取点坐标信息
                if (!ReadVCTPoint()) { return false; }
                if (Canceled) { return false; }

                //读取线坐标信息
                if (!ReadVCTLine()) { return false; }
                if (Canceled) { return false; }

                //读取环坐标信息
                if (!ReadVCTPolygon()) { return false; }
                if (Canceled) { return false; }

                //读取注记坐标信息
                if (!ReadVCTAnnotation()) { return false; }
                // The attribute section is not read here. Exe reads it only after the spatial
                // reference and feature dataset exist, because attribute rows drive feature class
                // creation.
                return true;
            }
            catch (Exception ex)
            {
                // An exception escaping a section reader is reported with its message only, and
                // the method returns false.
                ShowProgress(ex.Message, -1, -1);
            }
            return false;
        }

        /// <summary>
        /// 工作空间
        /// </summary>
        public IFeatureWorkspace Workspace
        {
            get { return m_Workspace; }
            set { m_Workspace = value; }
        }

        /// <summary>
        /// 导出到的空间参考
        /// </summary>
        public ISpatialReference ExportSpatialRef
        {
            get { return m_ExportSpatialRef; }
            set { m_ExportSpatialRef = value; }
        }

        /// <summary>
        /// 坐标转换选项
        /// </summary>
        public string ConfigKeywords
        {
            get { return m_ConfigKeywords; }
            set { m_ConfigKeywords = value; }
        }

        /// <summary>
        /// 要素数据集名称
        /// </summary>
        public string FeatureDataset
        {
            get { return m_FeatureDatasetName; }
            set { m_FeatureDatasetName = value; }
        }
        /// <summary>
        /// 线化简
        /// </summary>
        public bool Simplify
        {
            get { return m_Simplify; }
            set { m_Simplify = value; }
        }

        /// <summary>
        /// 将内存里VCT数据按规则导入GDB
        /// </summary>
        public virtual bool Exe()
        {
            // Reads everything into memory, chooses the spatial reference, reports data errors,
            // creates the dataset, streams the attribute section into feature classes and finally
            // writes the annotation classes. Returning false at any step still runs ClearResource
            // in the finally block.
            try
            {
                if (!ReadData()) { return false; }
                if (Canceled) { return false; }

                // Set when the zone number found in the data produced an unknown coordinate
                // system. That case, like finding no usable zone at all, is handed to the header
                // fallback below.
                bool b = false;                
                int i = 0;
                // Takes the first non-empty zone key in DicDH enumeration order that falls in
                // either range. With data from several zones only that one key decides the
                // reference, and RecError reports the mix.
                foreach (string key in DicDH.Keys)
                {
                    if (key != "")
                    {
                        i = 0;
                        int.TryParse(key,out i);
                        // Keys 12 to 23 are treated as 6-degree zones. Zone 20 gives 20*6-3 = 117,
                        // and a scale of 50000 makes the 6-degree table map 117 back to zone 20
                        // using the prefixed Zone variant.
                        if (i > 11 && i < 24)
                        {
                            m_SpatialRef = this.ExportSpatialReference(esriUnits.esriMeters, 50000, i * 6 - 3, true);
                            b = this.m_SpatialRef is IUnknownCoordinateSystem;
                            break;
                        }
                        else if (i > 24 && i < 46)
                        {
                            // Keys 25 to 45 are treated as 3-degree zones. Zone 39 gives 39*3 =
                            // 117, and any scale other than 50000 selects the 3-degree table,
                            // which maps 117 to zone 39. Key 24 falls in neither range, and
                            // neither does a key of 11 or below.
                            m_SpatialRef = this.ExportSpatialReference(esriUnits.esriMeters, 10000, i * 3, true);
                            b = this.m_SpatialRef is IUnknownCoordinateSystem;                            
                            break;
                        }
                    }
                }
                // b is true only when the zone-derived lookup produced an unknown coordinate
                // system. In that case, and when no key fell into either range, the reference is
                // built from the header's MERIDIAN value, the detected unit and SCALE.
                if (b || m_SpatialRef == null)
                {
                    // In this fallback the unit comes from RecDH's guess and the prefix flag from
                    // the last coordinate read. Decimal-degree data therefore gets the geographic
                    // reference whatever the header meridian says, because degree values never
                    // produce an eight-digit zone key.
                    m_SpatialRef = this.ExportSpatialReference(m_Unit, m_Scale, m_Meridinan, m_bHasZoneNum);
                }
                // Runs after the reference lookups so that m_ZoneNum, which RecError compares with
                // the zones seen in the data, has already been set by ExportSpatialReference.
                this.RecError();                
                //首先建立数据集
                if (this.FeatureDataset.Length != 0)
                {
                    // The dataset takes the export reference when one is set, so features
                    // projected to it fit the dataset; otherwise it takes the VCT reference.
                    if (m_ExportSpatialRef != null)
                    {
                        m_FeatDataset = CreateFeatureDataset(this.Workspace, this.FeatureDataset, m_ExportSpatialRef);
                    }
                    else
                    {
                        m_FeatDataset = CreateFeatureDataset(this.Workspace, this.FeatureDataset, m_SpatialRef);
                    }
                }
                if (this.Canceled) { return false; }                
                //读取属性段
                if (!ReadVCTAttribute()) { return false; }
                // Annotation classes are written last. Annotation rows read in the attribute
                // section are only attached to the stored annotations there, and are exported
                // here.
                if (!ExportAnnosClass(this.Workspace, this.ConfigKeywords)) { return false; }
                if (this.Canceled) { return false; }
            }
            finally
            {
                // Runs on every exit path, including failures and cancellation. It closes the
                // reader and empties the geometry and table dictionaries while leaving the layer
                // list and error reports in place.
                ClearResource();
            }
            return true;
        }
        
        /// <summary>
        /// 逻辑层映射配置文件
        /// </summary>
        public List<MyLayerMap> LayerMap
        {
            // Consulted by IsNeedRead, ReadTableAttribute, ReadAnnoAttribute and
            // GetTargetLayerName. Source names are compared with the layer names as resolved by
            // ConstructLayer, not with the raw feature names.
            get { return m_LayerMap; }
            set { m_LayerMap = value; }
        }
        /// <summary>
        /// 是否只导入配置在逻辑层映射文件中的图层
        /// </summary>
        public bool OnlyMapedLayer
        {
            get { return m_OnlyMapedLayer; }
            set { m_OnlyMapedLayer = value; }
        }
        /// <summary>
        /// 导入要素的FlushCount
        /// </summary>
        public int FlushCount
        {
            set
            {
                // Non-positive values are ignored because the export loops use this value as a
                // modulus, where zero would raise a division by zero.
                if (value > 0)
                {
                    m_FlushCount = value;
                }
            }
            get
            {
                return m_FlushCount;
            }
        }
        /// <summary>
        /// 导入图层的进度通知频率
        /// </summary>
        public int TrigerEventCount
        {
            set
            {
                // Same guard as FlushCount, since this value divides the row counter in every
                // export loop.
                if (value > 0)
                {
                    m_TrigerEventCount = value;
                }
            }
            get
            {
                return m_TrigerEventCount;
            }
        }
        #endregion

        #region 一些基础函数
        /// <summary>
        /// 初始化
        /// </summary>
        protected bool Init()
        {
            // Opens the reader and replaces the four geometry dictionaries with empty ones,
            // reporting and returning false on failure.
            try
            {
                // The file is decoded as GB2312. Layer names and annotation text are read with
                // this encoding. A stream opened by an earlier Init is closed first.
                if (m_StreamReader != null)
                    m_StreamReader.Close();
                m_StreamReader = new StreamReader(this.VctFile, Encoding.GetEncoding("GB2312"));
                // m_AttrTables, DicDH, Errors and the TOPO1 tallies are not reset here. The
                // counting dictionaries keep adding to their entries on later reads with the same
                // instance.
                m_LayerStructs = new Dictionary<string, MyLayer>();
                m_PointLayers = new Dictionary<string, Dictionary<int, MyPoint>>();
                m_LineLayers = new Dictionary<string, Dictionary<int, MyLine>>();
                m_PolygonLayers = new Dictionary<string, Dictionary<int, MyPolygon>>();
                m_AnnoLayers = new Dictionary<string, Dictionary<int, MyAnno>>();
                return true;
            }
            catch (Exception ex)
            {
                ShowProgress("初始化导入引擎失败:" + ex.Message, -1, -1);
                return false;
            }
        }

        /// <summary>
        /// 读取VCT的Head段
        /// </summary>
        protected virtual bool ReadVCTHead()
        {
            // Skips everything up to a line equal to HEADBEGIN in any case, then reads KEY:VALUE
            // lines until HEADEND. Without HEADEND the loop runs to the end of the file, and every
            // later section then reports its begin marker as missing.
            try
            {
                bool bFlag = false;
                string line = string.Empty;

                while(ReadLine(out line))
                {
                    if (line.ToUpper() == "HEADBEGIN")
                    {
                        bFlag = true;
                        break;
                    }
                }

                if (!bFlag)
                {
                    ShowProgress("HeadBegin部分丢失", -1, -1);
                    return false;
                }

                string s1 = string.Empty;
                string s2 = string.Empty;
                IList<string> list = new List<string>();

                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "HEADEND")
                    {
                        break;
                    }

                    // Splits the line on the colon. A line with no colon, or with more than one,
                    // gives a count other than two; it is reported and skipped, so a value that
                    // itself contains a colon is not read.
                    GetSubString(line, m_HeadDelimiter, list);

                    if (list.Count != 2)
                    {
                        ShowProgress("格式不正确:" + line, -1, -1);
                        continue;                        
                    }

                    // Key and value are both trimmed and upper-cased, so the comparisons below
                    // ignore case; numeric values are unaffected.
                    s1 = list[0].Trim();
                    s2 = list[1].Trim();
                    s1 = s1.ToUpper();
                    s2 = s2.ToUpper();

                    // Most checks only report a mismatch and keep reading. Only an unsupported
                    // TOPO value ends the header read with false.
                    if (s1 == "DATAMARK")
                    {
                        if (s2 != "LANDUSE.VCT")
                        {
                            ShowProgress(s2 + "文件格式不正确，应该为LANDUSE.VCT", -1, -1);
                        }
                    }
                    else if (s1 == "VERSION")
                    {
                        if (s2 != "2.0")
                        {
                            ShowProgress(s2 + "版本格式不正确，应该为2.0", -1, -1);
                        }
                    }
                    else if (s1 == "UNIT")
                    {
                        if (s2 != "M" && s2 != "D")
                        {
                            ShowProgress("不支持的单位:" + s2, -1, -1);
                        }
                    }
                    else if (s1 == "DIM")
                    {
                        if (s2 != "2" && s2 != "3")
                        {
                            ShowProgress("不支持的维度:" + s2, -1, -1);
                        }
                    }
                    else if (s1 == "TOPO")
                    {
                        // Only TOPO 1 is accepted. The polygon section is read as lists of line
                        // identifiers, and any other value ends the header read with false.
                        if (s2 == "1")
                        {
                            continue;
                        }
                        ShowProgress("不支持的拓扑关系:" + s2, -1, -1);
                        return false;
                    }
                    else if (s1 == "COORDINATE")
                    {
                        if (s2 != "G" && s2 != "M")
                        {
                            ShowProgress("不支持的坐标格式:" + s2, -1, -1);                            
                        }
                    }
                    else if (s1 == "PROJECTION" || s1 == "PARAMETERS")
                    {
                    }
                    else if (s1 == "MERIDINAN" || s1 == "MERIDIAN")
                    {
                        // The value is parsed as a double and truncated, so 117.5 becomes 117.
                        // ExportSpatialReference recognises only the exact meridians listed in its
                        // tables.
                        m_Meridinan = (int)this.ToDouble(s2);
                    }
                    else if (s1 == "SPHEROID")
                    {
                    }
                    else if (s1 == "MINX")
                    {
                        m_MinX = ToDouble(s2);
                    }
                    else if (s1 == "MINY")
                    {
                        m_MinY = ToDouble(s2);
                    }
                    else if (s1 == "MAXX")
                    {
                        m_MaxX = ToDouble(s2);
                    }
                    else if (s1 == "MAXY")
                    {
                        this.m_MaxY = ToDouble(s2);
                    }
                    else if (s1 == "SEPARATOR")
                    {
                        // Only a comma is supported: whatever the SEPARATOR value is, the
                        // delimiter is set back to a comma.
                        m_Delimiter = ',';
                    }
                    else if (s1 == "DATE")
                    {
                    }
                    else if (s1 == "SCALE")
                    {
                        // A SCALE below 1000 is replaced by 10000, and an unparsable one leaves
                        // the current value. SCALE:500 thus gives 10000, while SCALE:50000 stays
                        // 50000 and later selects the 6-degree zone table.
                        double d = ToDouble(s2);
                        if (!double.IsNaN(d))
                        {
                            m_Scale = d < 1000 ? 10000 : d;
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Head部分错误:" + ex.Message, -1, -1);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 读取VCT要素编码表
        /// </summary>
        protected virtual bool ReadVCTFeatureCode()
        {
            // Each table line reads: feature code, name, geometry type, start time, end time,
            // version, then any number of table names. Layers are keyed by feature code, and only
            // the first line for a code is kept.
            try
            {
                if (m_LayerStructs == null)
                {
                    m_LayerStructs = new Dictionary<string, MyLayer>();
                }
                // Cleared so that a second read on the same instance does not merge with the
                // earlier layer list.
                m_LayerStructs.Clear();

                string line = string.Empty;
                IList<string> list = new List<string>();

                bool bFeatureCode = false;

                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "FEATURECODEBEGIN")
                    {
                        bFeatureCode = true;
                        break;
                    }
                }

                if (!bFeatureCode)
                {
                    ShowProgress("FeatureCodeBegin部分丢失", -1, -1);
                    return false;
                }

                string vctFeatCode = string.Empty;
                string vctFeatName = string.Empty;
                string vctGeomType = string.Empty;
                string vctStartTime = string.Empty;
                string vctEndTime = string.Empty;
                string vctVersion = string.Empty;
                string vctTableNames = string.Empty;

                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "FEATURECODEEND") { break; }

                    GetSubString(line, m_Delimiter, list);

                    // A line with too few columns makes an index throw here. The catch then ends
                    // the whole table read with false, not just this line.
                    vctFeatCode = list[0];
                    // Names are upper-cased so they compare with the upper-case codes in
                    // LayerNameTrans.
                    vctFeatName = list[1].ToUpper();
                    vctGeomType = list[2];
                    vctGeomType = vctGeomType.ToLower();
                    // Image entries are dropped before their time and version columns are read, so
                    // such lines need only three columns.
                    if (vctGeomType == "image")
                    {
                        continue;
                    }
                    vctStartTime = list[3];
                    vctEndTime = list[4];
                    vctVersion = list[5];
                    vctTableNames = "";

                    // Table names start at the seventh column. Each is trimmed, upper-cased and
                    // followed by a comma, so columns DLTB and X give DLTB,X, which ConstructLayer
                    // splits again.
                    for (int i = 6; i < list.Count; i++)
                    {
                        vctTableNames += list[i].Trim().ToUpper()+",";
                    }

                    // ConstructLayer resolves the standard name and alias and takes the first
                    // listed table as the layer's attribute table.
                    MyLayer layer = ConstructLayer(vctFeatCode, vctFeatName, vctGeomType, vctTableNames);
                    // IsNeedRead filters on the resolved layer name, so with OnlyMapedLayer the
                    // layer map must use these resolved names.
                    if (IsNeedRead(layer.LayerName) && !m_LayerStructs.ContainsKey(vctFeatCode))
                    {
                        m_LayerStructs.Add(vctFeatCode, layer);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("FeatureCode部分错误:" + ex.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always true unless OnlyMapedLayer is set. In that case a layer is read only if it is the
        /// source of some map entry, or if it is the line layer paired with a mapped polygon layer,
        /// such as DLJX when the map lists DLTB. This keeps the boundary lines available for
        /// building the polygons.
        /// </summary>
        protected bool IsNeedRead(string layerName)
        {
            bool b = true;
            if (this.OnlyMapedLayer)
            {
                b = false;
                if (m_LayerMap != null)
                {
                    foreach (MyLayerMap map in m_LayerMap)
                    {
                        if (map.SourceLayer == layerName)
                        {
                            b = true;
                            break;
                        }
                        else if (GetLineLayer(map.SourceLayer) == layerName)
                        {
                            b = true;
                            break;
                        }
                    }
                }
            }
            return b;
        }
        /// <summary>
        /// 读取图层属性表结构
        /// </summary>
        protected virtual bool ReadVCTTableStruct()
        {
            // Reads blocks made of a header line NAME,fieldCount followed by exactly that many
            // field lines NAME,TYPE with optional length and precision. Field lines are read with
            // the blank-skipping ReadLine, so blank lines inside a block are not counted.
            try
            {
                if (m_AttrTables == null)
                {
                    m_AttrTables = new Dictionary<string, MyAttrTable>();
                }
                m_AttrTables.Clear();
                bool bFind = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLESTRUCTUREBEGIN")
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    ShowProgress("TableStructureBegin部分丢失", -1, -1);
                    return false;
                }

                //进行读取操作
                IList<string> list = new List<string>();
                string attrName = string.Empty;
                string fieldName = string.Empty;
                string fieldType = string.Empty;
                int fieldLength = 0;
                int fieldPrecision = 0;
                esriFieldType eFieldType = esriFieldType.esriFieldTypeString;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLESTRUCTUREEND")
                    {
                        break;
                    }

                    GetSubString(line, m_Delimiter, list);
                    attrName = list[0].ToUpper();
                    // A count that is not a number throws, and the catch ends the section read
                    // with false.
                    int fieldCount = System.Convert.ToInt32(list[1]);
                    IList<MyField> iList = new List<MyField>();
                    for (int i = 0; i < fieldCount; i++)
                    {
                        this.ReadLine(out line);
                        this.GetSubString(line, m_Delimiter, list);
                        fieldName = list[0].Trim();
                        fieldType = list[1].Trim();
                        // Length and precision default to -1. With exactly three columns the third
                        // is taken as the length; with four or more only the fourth, the
                        // precision, is read.
                        fieldLength = -1;
                        fieldPrecision = -1;
                        if (list.Count == 3)
                        {
                            fieldLength = ToInteger32(list[2].Trim());
                        }
                        else if (list.Count > 3)
                        {
                            fieldPrecision = ToInteger32(list[3].Trim());
                        }

                        fieldType = fieldType.ToUpper();

                        // Type names map as follows: INT and INTEGER to integer, CHAR and VARCHAR
                        // to string, FLOAT to double, DATE and TIME to date, and VARBIN to a
                        // string of length 255.
                        if (fieldType == "INT" || fieldType == "INTEGER")
                        {
                            eFieldType = esriFieldType.esriFieldTypeInteger;
                        }
                        else if (fieldType == "CHAR" || fieldType == "VARCHAR")
                        {
                            eFieldType = esriFieldType.esriFieldTypeString;
                        }
                        else if (fieldType == "FLOAT")
                        {
                            eFieldType = esriFieldType.esriFieldTypeDouble;
                        }
                        else if (fieldType == "DATE" || fieldType == "TIME")
                        {
                            eFieldType = esriFieldType.esriFieldTypeDate;
                        }
                        else if (fieldType == "VARBIN")
                        {
                            eFieldType = esriFieldType.esriFieldTypeString;
                            fieldLength = 255;
                        }
                        MyField field = new MyField(fieldName, fieldLength, fieldPrecision, eFieldType);
                        iList.Add(field);
                    }
                    // Only tables named as some layer's attribute table are kept, and only the
                    // first block for a name. Blocks for other names are still read through, so
                    // the stream stays aligned.
                    bool bFind2 = false;
                    foreach (MyLayer lyr in this.m_LayerStructs.Values)
                    {
                        if (lyr.AttriName == attrName)
                        {
                            bFind2 = true;
                            break;
                        }
                    }
                    if (bFind2 && !this.m_AttrTables.ContainsKey(attrName))
                    {
                        this.m_AttrTables.Add(attrName, new MyAttrTable(attrName, iList));
                    }
                }

                // Each layer then gets its field list by attribute table name. A layer whose table
                // was not described keeps whatever Fields it already had.
                foreach (MyLayer lyr2 in this.m_LayerStructs.Values)
                {
                    if (m_AttrTables.ContainsKey(lyr2.AttriName))
                    {
                        lyr2.Fields = m_AttrTables[lyr2.AttriName].Fields;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("TableStructure部分错误:" + ex.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Variant of ReadVCTTableStruct that takes the grouping from ReadVCTLayerInfo instead of
        /// trusting the declared field counts. It then builds fields and attaches them to layers in
        /// the same way. Field lines with fewer than two parts are ignored.
        /// </summary>
        protected virtual bool ReadVCTTableStructNew()
        {
            try
            {
                if (m_AttrTables == null)
                {
                    m_AttrTables = new Dictionary<string, MyAttrTable>();
                }
                m_AttrTables.Clear();
                bool bFind = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLESTRUCTUREBEGIN")
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    ShowProgress("TableStructureBegin部分丢失", -1, -1);
                    return false;
                }

                //进行读取操作
                IList<string> list = new List<string>();
                string attrName = string.Empty;
                string fieldName = string.Empty;
                string fieldType = string.Empty;
                int fieldLength = 0;
                int fieldPrecision = 0;
                esriFieldType eFieldType = esriFieldType.esriFieldTypeString;
                // ReadVCTLayerInfo consumes every line up to TABLESTRUCTUREEND, so the stream is
                // left past the section just as with the count-based reader.
                Dictionary<string, List<string>> dicLayerFlds = this.ReadVCTLayerInfo();
                string[] subStrings = null;

                    foreach (KeyValuePair<string, List<string>> kv in dicLayerFlds)
                    {
                        attrName = kv.Key.ToUpper();
                        list = kv.Value;
                        IList<MyField> iList = new List<MyField>();
                        for (int i = 0; i < list.Count; i++)
                        {
                            // Lines are split directly here because the grouped lines are raw
                            // text; each part is trimmed before use.
                            subStrings = list[i].Split(m_Delimiter);
                            if (subStrings.Length >= 2)
                            {
                                fieldName = subStrings[0].Trim();
                                fieldType = subStrings[1].Trim();
                                fieldLength = -1;
                                fieldPrecision = -1;
                                if (subStrings.Length == 3)
                                {
                                    fieldLength = ToInteger32(subStrings[2].Trim());
                                }
                                else if (subStrings.Length > 3)
                                {
                                    fieldPrecision = ToInteger32(subStrings[3].Trim());
                                }

                                fieldType = fieldType.ToUpper();

                                if (fieldType == "INT" || fieldType == "INTEGER")
                                {
                                    eFieldType = esriFieldType.esriFieldTypeInteger;
                                }
                                else if (fieldType == "CHAR" || fieldType == "VARCHAR")
                                {
                                    eFieldType = esriFieldType.esriFieldTypeString;
                                }
                                else if (fieldType == "FLOAT")
                                {
                                    eFieldType = esriFieldType.esriFieldTypeDouble;
                                }
                                else if (fieldType == "DATE" || fieldType == "TIME")
                                {
                                    eFieldType = esriFieldType.esriFieldTypeDate;
                                }
                                else if (fieldType == "VARBIN")
                                {
                                    eFieldType = esriFieldType.esriFieldTypeString;
                                    fieldLength = 255;
                                }
                                MyField field = new MyField(fieldName, fieldLength, fieldPrecision, eFieldType);
                                iList.Add(field);
                            }
                        }
                        bool bFind2 = false;
                        foreach (MyLayer lyr in this.m_LayerStructs.Values)
                        {
                            if (lyr.AttriName == attrName)
                            {
                                bFind2 = true;
                                break;
                            }
                        }
                        if (bFind2 && !this.m_AttrTables.ContainsKey(attrName))
                        {
                            this.m_AttrTables.Add(attrName, new MyAttrTable(attrName, iList));
                        }
                    }
                

                foreach (MyLayer lyr2 in this.m_LayerStructs.Values)
                {
                    if (m_AttrTables.ContainsKey(lyr2.AttriName))
                    {
                        lyr2.Fields = m_AttrTables[lyr2.AttriName].Fields;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("TableStructure部分错误:" + ex.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Groups the section's lines by table without using the declared counts. A two-part line
        /// whose second part parses as an integer starts a new table named by its first part. Every
        /// other line is added as a field line to the current table, including a two-part line such
        /// as NAME,CHAR whose second part is not a number. A field line before any table header, or
        /// a repeated table name, throws; the catch reports it and returns the groups gathered so
        /// far.
        /// </summary>
        protected virtual Dictionary<string, List<string>> ReadVCTLayerInfo()
        {
            Dictionary<string, List<string>> dicLayerFlds = new Dictionary<string, List<string>>();
            try
            {
                string line = string.Empty;
                List<string> fieldLst = new List<string>();
                string[] subStrings = null;
                string layerName = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLESTRUCTUREEND")
                    {
                        break;
                    }
                    subStrings = line.Split(m_Delimiter);
                    // A second part of exactly -1 counts as a field line, because ToInteger32 also
                    // returns -1 for text that does not parse.
                    if (subStrings.Length == 2)
                    {
                        if (ToInteger32(subStrings[1]) == -1)
                        {
                            dicLayerFlds[layerName].Add(line);
                        }
                        else
                        {
                            fieldLst = new List<string>();
                            layerName = subStrings[0];
                            dicLayerFlds.Add(layerName, fieldLst);
                        }
                    }
                    else
                    {
                        dicLayerFlds[layerName].Add(line);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("TableStructure部分错误:" + ex.Message, -1, -1);
            }
            return dicLayerFlds;
        }

        /// <summary>
        /// 导入点
        /// </summary>
        protected virtual bool ReadVCTPoint()
        {
            // Each point record consists of the identifier, the element code, two code lines and
            // an X,Y line. Records whose code has no layer are skipped without parsing.
            try
            {
                if (m_PointLayers == null)
                {
                    m_PointLayers = new Dictionary<string, Dictionary<int, MyPoint>>();
                }
                // Cleared so the dictionary holds only the points of this pass, even if it was
                // filled before.
                m_PointLayers.Clear();
                // Reset so the first record always looks up its layer.
                CurYSDM = "-1";
                GCCollect();
                bool bFind = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "POINTBEGIN")
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    ShowProgress("PointBegin部分丢失", -1, -1);
                    return false;
                }

                //进行读取操作
                int bsm = -1;
                double xValue = 0;
                double yValue = 0;
                string ysdm = string.Empty;
                IList<double> dblList = new List<double>();
                MyPoint myPoint;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "POINTEND")
                    {
                        break;
                    }
                    // An identifier line that does not parse becomes -1 and is stored under that
                    // key like any other.
                    bsm = ToInteger32(line);
                    ReadLine(out line);
                    ysdm = line;
                    // The layer lookup runs only when the code changes, so consecutive records
                    // with one code reuse CurLayer and CurPoints.
                    if (ysdm != CurYSDM)
                    {
                        CurYSDM = ysdm;

                        if (m_LayerStructs.ContainsKey(CurYSDM))
                        {
                            CurLayer = m_LayerStructs[CurYSDM];
                        }
                        else
                        {
                            CurLayer = null;
                        }
                        if (CurLayer != null)
                        {
                            if (!m_PointLayers.ContainsKey(CurYSDM))
                            {
                                m_PointLayers.Add(CurYSDM, new Dictionary<int, MyPoint>());
                            }
                            CurPoints = m_PointLayers[CurYSDM];
                        }
                        else
                        {
                            CurPoints = null;
                        }
                    }
                    if (CurLayer == null || CurPoints == null)
                    {
                        // Skips the three remaining lines of an unwanted record. This skip counts
                        // raw lines, blank ones included, while the wanted path below uses the
                        // blank-skipping read.
                        ReadLine(out line, 3);
                    }
                    else
                    {
                        ReadLine(out line);//空间信息意义代码
                        ReadLine(out line);//编辑码
                        ReadLine(out line);
                        // Only the first two numbers of the coordinate line are used, so a third
                        // value in 3D data is ignored.
                        GetSubDouble(line, m_Delimiter, dblList);
                        xValue = dblList[0];
                        yValue = dblList[1];
                        // RecDH counts the zone prefix of X and may set m_Unit from it; X itself
                        // is not changed.
                        RecDH(ref xValue);

                        myPoint = new MyPoint(xValue, yValue);

                        // The first record for an identifier wins. Later duplicates within the
                        // same element code are reported and dropped.
                        if (!CurPoints.ContainsKey(bsm))
                        {
                            CurPoints.Add(bsm, myPoint);
                        }
                        else
                        {
                            ShowProgress("LOG同一类点要素标识码重复，重复的值为" + bsm, -1, -1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Point部分错误:" + ex.Message, -1, -1);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 导入线
        /// </summary>
        protected virtual bool ReadVCTLine()
        {
            // Each line record consists of the identifier, the element code, three code lines of
            // which the third holds the vertex count, and then one X,Y line per vertex. Unlike the
            // point and polygon readers, this one keeps lines of every element code, layer or not,
            // because polygon export may search all line dictionaries for referenced identifiers.
            try
            {
                if (m_LineLayers == null)
                {
                    m_LineLayers = new Dictionary<string, Dictionary<int, MyLine>>();
                }
                m_LineLayers.Clear();
                CurYSDM = "-1";
                GCCollect();
                bool bFind = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "LINEBEGIN")
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    ShowProgress("LineBegin部分丢失", -1, -1);
                    return false;
                }

                //进行读取操作
                int bsm = 0;
                string ysdm = string.Empty;
                int jdCount = 0;
                IList<double> dblList = new List<double>();
                MyLine myLine = null;

                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "LINEEND")
                    {
                        break;
                    }
                    // Cancellation is checked for every record, since this section can be large.
                    if (this.Canceled) { return false; }

                    bsm = ToInteger32(line);
                    ReadLine(out line);
                    ysdm = line;
                    ReadLine(out line);//编辑方向信息码

                    //线属性信息码
                    //走向描述信息码                    
                    ReadLine(out line);
                    //点数
                    ReadLine(out line);

                    // A malformed count parses as -1, and the vertex loop then reads no lines.
                    jdCount = ToInteger32(line);

                    // CurLayer is still looked up, but a dictionary is created for every code
                    // whether or not it has a layer.
                    if (ysdm != CurYSDM)
                    {
                        CurYSDM = ysdm;

                        if (m_LayerStructs.ContainsKey(CurYSDM))
                        {
                            CurLayer = m_LayerStructs[CurYSDM];
                        }
                        else
                        {
                            CurLayer = null;
                        }

                        if (!m_LineLayers.ContainsKey(CurYSDM))
                        {
                            m_LineLayers.Add(CurYSDM, new Dictionary<int, MyLine>());
                        }
                        CurLines = m_LineLayers[CurYSDM];
                    }

                    myLine = new MyLine();
                    // Each vertex line yields one point from its first two numbers. RecDH runs on
                    // every vertex's X, so every vertex adds to the zone tally in DicDH.
                    for (int i = 0; i < jdCount; i++)
                    {
                        this.ReadLine(out line);
                        this.GetSubDouble(line, m_Delimiter, dblList);
                        myLine.Add(new MyPoint(dblList[0], dblList[1]));
                        double dh = dblList[0];
                        RecDH(ref dh);
                    }
                    // As with points, the first line for an identifier wins, and duplicates within
                    // one code are reported.
                    if (!CurLines.ContainsKey(bsm))
                    {
                        CurLines.Add(bsm, myLine);
                    }
                    else
                    {
                        ShowProgress("LOG同一类线要素标识码重复，重复的值为" + bsm, -1, -1);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Line部分错误:" + ex.Message, -1, -1);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 导入面
        /// </summary>
        protected virtual bool ReadVCTPolygon()
        {
            // Each polygon record consists of the identifier, the element code, one code line, a
            // label point X,Y, the count of line references, and then the references written eight
            // per line. The references are signed line identifiers: 0 separates rings and a
            // negative value means the line is walked backwards, which ConstructPolygon2 applies
            // at export.
            try
            {
                if (m_PolygonLayers == null)
                {
                    m_PolygonLayers = new Dictionary<string, Dictionary<int, MyPolygon>>();
                }
                m_PolygonLayers.Clear();

                CurYSDM = "-1";
                GCCollect();
                bool bFind = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "POLYGONBEGIN")
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    ShowProgress("PolygonBegin部分丢失", -1, -1);
                    return false;
                }

                int bsm = -1;
                string ysdm = string.Empty;
                int jdCount = -1;
                double dh = 0;
                IList<double> dblList = new List<double>();
                MyPoint myPoint = null;
                IList<int> iList = new List<int>();
                IList<string> bsmList = new List<string>();
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "POLYGONEND")
                    {
                        break;
                    }

                    if (this.Canceled) { return false; }

                    bsm = ToInteger32(line);

                    ReadLine(out line);

                    ysdm = line;

                    ReadLine(out line);//xxzjm

                    ReadLine(out line);
                    GetSubDouble(line, m_Delimiter, dblList);

                    // The label point's X feeds the zone tally through RecDH, like every
                    // coordinate in the file.
                    myPoint = new MyPoint(dblList[0], dblList[1]);

                    dh = myPoint.X;

                    RecDH(ref dh);

                    iList = new List<int>();

                    ReadLine(out line);
                    jdCount = ToInteger32(line);

                    if (ysdm != CurYSDM)
                    {
                        CurYSDM = ysdm;

                        if (m_LayerStructs.ContainsKey(CurYSDM))
                        {
                            CurLayer = m_LayerStructs[CurYSDM];
                        }
                        else
                        {
                            CurLayer = null;
                        }

                        if (CurLayer != null)
                        {
                            if (!m_PolygonLayers.ContainsKey(CurYSDM))
                            {
                                m_PolygonLayers.Add(CurYSDM, new Dictionary<int, MyPolygon>());
                            }
                            CurPolygons = m_PolygonLayers[CurYSDM];
                        }
                        else
                        {
                            CurPolygons = null;
                        }
                    }

                    if (CurLayer == null || CurPolygons == null)
                    {
                        // (jdCount + 7) / 8 is the number of reference lines at eight references
                        // per line: 8 references take 1 line, 9 take 2, and 0 take none. A
                        // malformed count of -1 also gives 0 lines.
                        ReadLine(out line, (jdCount + 7) / 8);
                    }
                    else
                    {
                        int jdValue = -1;
                        // Every value on a reference line is kept, including the 0 separators,
                        // whatever the number of values on the line.
                        for (int i = 0; i < (jdCount + 7) / 8; i++)
                        {
                            ReadLine(out line);
                            GetSubString(line, m_Delimiter, bsmList);
                            for (int j = 0; j < bsmList.Count; j++)
                            {
                                jdValue = ToInteger32(bsmList[j]);
                                iList.Add(jdValue);
                                // RecTopo1 checks each reference against the paired line layer.
                                // This works only because the line section has already been read,
                                // leaving m_LineLayers filled.
                                this.RecTopo1(bsm, ysdm, jdValue);
                            }
                        }

                        MyPolygon myPolygon = new MyPolygon(iList, myPoint);
                        // The first polygon for an identifier wins, and later duplicates within
                        // one code are reported.
                        if (!CurPolygons.ContainsKey(bsm))
                        {
                            CurPolygons.Add(bsm, myPolygon);
                        }
                        else
                        {
                            ShowProgress("LOG同一类面要素标识码重复，重复的值为" + bsm, -1, -1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Polygon部分错误:" + ex.Message, -1, -1);
                return false;
            }
            return true;
        }
        /// <summary>
        /// /导入注记层
        /// </summary>
        protected virtual bool ReadVCTAnnotation()
        {
            // Each annotation record consists of the identifier, the element code and nine further
            // lines: edit type, font name, color, bxx, font size, spacing, text, a position
            // description, and an X,Y,rotation line. These are read with ReadNextLine, which does
            // not skip blank lines, so an empty text line still takes its slot.
            try
            {
                if (this.Canceled) { return false; }
                if (m_AnnoLayers == null)
                {
                    m_AnnoLayers = new Dictionary<string, Dictionary<int, MyAnno>>();
                }
                m_AnnoLayers.Clear();
                CurYSDM = "-1";
                GCCollect();
                bool bFind = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "ANNOTATIONBEGIN")
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    ShowProgress("AnnotationBegin部分丢失", -1, -1);
                    return false;
                }
                if (this.Canceled) { return false; }
                int bsm = -1;
                string ysdm = string.Empty;
                string fontName = string.Empty;
                string color = string.Empty;
                string bxx = string.Empty;
                double fontSize = 0;
                double interval = 0;
                string content = string.Empty;
                double dh = 0;
                IList<double> dblList = new List<double>();
                AnnoPoint annoP;
                MyAnno anno;

                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "ANNOTATIONEND")
                    {
                        break;
                    }

                    if (this.Canceled)
                    {
                        return false;
                    }
                    bsm = ToInteger32(line);

                    // The element code is also read with ReadNextLine, so it must be the line
                    // directly after the identifier.
                    ReadNextLine(out line);
                    ysdm = line;
                    if (ysdm != CurYSDM)
                    {
                        CurYSDM = ysdm;

                        if (m_LayerStructs.ContainsKey(CurYSDM))
                        {
                            CurLayer = m_LayerStructs[CurYSDM];
                        }
                        else
                        {
                            CurLayer = null;
                        }
                        if (CurLayer != null)
                        {
                            if (!m_AnnoLayers.ContainsKey(CurYSDM))
                            {
                                m_AnnoLayers.Add(CurYSDM, new Dictionary<int, MyAnno>());
                            }
                            CurAnnos = m_AnnoLayers[CurYSDM];
                        }
                        else
                        {
                            CurAnnos = null;
                        }
                    }
                    if (CurLayer == null || CurAnnos == null)
                    {
                        // Unwanted records skip nine raw lines, matching the nine ReadNextLine
                        // calls of a wanted record.
                        ReadLine(out line, 9);
                    }
                    else
                    {
                        ReadNextLine(out line);//编辑类型信息码
                        ReadNextLine(out line);//编辑信息码
                        fontName = line;
                        ReadNextLine(out line);//注记类型信息码
                        color = line;
                        ReadNextLine(out line);//字体信息码
                        bxx = line;
                        ReadNextLine(out line);//fontSize
                        fontSize = ToDouble(line);
                        ReadNextLine(out line);//interval
                        interval = ToDouble(line);
                        ReadNextLine(out line);//注记的内容
                        content = line;
                        ReadNextLine(out line);//注记位置的描述
                        ReadNextLine(out line);
                        GetSubDouble(line, m_Delimiter, dblList);
                        // A position line with fewer than three numbers ends the whole annotation
                        // read with false, not just this record.
                        if (dblList.Count < 3)
                        {
                            ShowProgress("VCT注记部分格式错误！该行应该为注记位置的描述，实际为：" + line, -1, -1);
                            return false;
                        }

                        if (this.Canceled)
                        {
                            return false;
                        }

                        // X, Y and rotation; the rotation becomes the text angle when the
                        // annotation is exported.
                        annoP = new AnnoPoint(dblList[0], dblList[1], dblList[2]);

                        dh = annoP.X;
                        RecDH(ref dh);
                        // Attributes are not known yet. ReadAnnoAttribute fills them later from
                        // the ZJ table in the attribute section.
                        anno = new MyAnno(fontName, color, bxx, fontSize, interval, content, annoP);

                        // The first annotation for an identifier wins, and later duplicates within
                        // one code are reported.
                        if (!CurAnnos.ContainsKey(bsm))
                        {
                            CurAnnos.Add(bsm, anno);
                        }
                        else
                        {
                            ShowProgress("LOG同一类注记要素标识码重复，重复的值为" + bsm, -1, -1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Annotation部分错误:" + ex.Message, -1, -1);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 导入属性
        /// </summary>
        protected virtual bool ReadVCTAttribute()
        {
            // Reads tables in the order they appear, each being a table name line followed by rows
            // up to TABLEEND. Every handler must consume its table through TABLEEND, because the
            // next line read here is taken as the next table's name.
            try
            {
                GCCollect();
                bool bFind = false;
                string line = string.Empty;
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "ATTRIBUTEBEGIN")
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    ShowProgress("AttributeBegin部分丢失", -1, -1);
                    return false;
                }

                //进行读取操作
                while (ReadLine(out line))
                {
                    if (line.ToUpper() == "ATTRIBUTEEND")
                    {
                        break;
                    }

                    // Annotation attributes arrive under the table name ZJ. They are attached to
                    // the stored annotations instead of being exported at once.
                    if (line.ToUpper() == "ZJ")
                    {
                        ReadAnnoAttribute();
                    }
                    else
                    {
                        string tableName = line.ToUpper();
                        ReadTableAttribute(tableName);
                        // Cancellation is checked after each ordinary table; an annotation table
                        // runs to its end.
                        if (this.Canceled) { return false; }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowProgress("Attribute部分错误:" + ex.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 按行读取文件，并且去掉前后的空格和TAB等字符
        /// </summary>
        /// <param name="line">返回的行字符串</param>
        protected bool ReadLine(out string line)
        {
            // Returns the next non-empty trimmed line, skipping blank lines. At the end of the
            // file it returns false and line is null.
            while ((line = m_StreamReader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length != 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 按行读取文件，并且去掉前后的空格和TAB等字符
        /// </summary>
        /// <param name="read">要读的文件</param>
        /// <param name="line">返回的行字符串</param>
        protected bool ReadLine(System.IO.StreamReader read, out string line)
        {
            // Same as the parameterless version but reads from any reader, and any read exception
            // becomes false.
            line = string.Empty;
            try
            {
                while ((line = read.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length != 0)
                    {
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
        /// 直接跳过指定的行数，不处理这些行
        /// </summary>
        /// <param name="line"></param>
        /// <param name="lineCount"></param>
        /// <returns></returns>
        protected bool ReadLine(out string line, int lineCount)
        {
            // Reads lineCount raw lines, blank ones included, and leaves the last one in line. The
            // counter is decremented at each check: for 3 the checks see 3, 2, 1 and 0, and the
            // last check breaks with the counter at -1. Reaching the end of the file first leaves
            // it at 0 or more and returns false. A lineCount of 0 reads nothing and returns true
            // with an empty line.
            line = "";
            string tmp;
            do
            {
                if (lineCount-- <= 0)
                {
                    break;
                }
                line = tmp = m_StreamReader.ReadLine();
            } while (tmp != null);


            if (lineCount == -1)
            {
                line = line.Trim();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 直接输出下一行的内容
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        protected bool ReadNextLine(out string line)
        {
            // Reads exactly one raw line, trimmed, without skipping blanks. It is used where an
            // empty line is a valid field value.
            if ((line = m_StreamReader.ReadLine()) != null)
            {
                line = line.Trim();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 直接输出下一行的内容
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        protected bool ReadNextLine(System.IO.StreamReader read, out string line)
        {
            // Reader-parameter form of ReadNextLine that maps any read exception to false.
            line = string.Empty;
            try
            {
                if ((line = read.ReadLine()) != null)
                {
                    line = line.Trim();
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 字符串以某字符分割
        /// </summary>
        /// <param name="str"></param>
        /// <param name="delimiter"></param>
        /// <param name="strList"></param>
        protected void GetSubString(string str, char delimiter, IList<string> strList)
        {
            // Refills the caller's list in place, clearing it first, so values from an earlier
            // call must be used before the next call on the same list. Empty columns are kept:
            // a,,b gives three entries.
            strList.Clear();
            string[] subStrings = str.Split(delimiter);
            int subLen = subStrings.GetLength(0);
            for (int i = 0; i < subLen; i++)
            {
                strList.Add(subStrings[i]);
            }
        }
        /// <summary>
        /// 将字符串转换为双精度浮点数
        /// </summary>
        /// <param name="str"></param>
        /// <param name="delimiter"></param>
        /// <param name="dblList"></param>
        protected void GetSubDouble(string str, char delimiter, IList<double> dblList)
        {
            dblList.Clear();
            string[] subStrings = str.Split(delimiter);
            int subLen = subStrings.GetLength(0);
            for (int i = 0; i < subLen; i++)
            {
                dblList.Add(ToDouble(subStrings[i]));
            }
        }

        /// <summary>
        /// 将字符串转换为整数，如果为空或格式不对返回-1
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        protected int ToInteger32(string str)
        {
            // Any conversion failure returns -1, so -1 doubles as the error value that the export
            // methods test for.
            try
            {
                return System.Convert.ToInt32(str);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 将字符串转换为双精度浮点数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        protected double ToDouble(string str)
        {
            try
            {
                return System.Convert.ToDouble(str);
            }
            catch
            {
                return double.NaN;
            }
        }
        /// <summary>
        /// 从属性描述行中获取标识码
        /// </summary>
        /// <param name="attriLine"></param>
        /// <returns></returns>
        protected int GetBsmFromAttriLine(string attriLine)
        {
            // Takes the text before the first delimiter, so 12,X gives 12. Having no delimiter, a
            // delimiter in the first position, or text that is not an integer all give -1.
            int pos = attriLine.IndexOf(m_Delimiter);
            if (pos <= 0)
            {
                return -1;
            }
            try
            {
                return ToInteger32(attriLine.Substring(0, pos));
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 从属性描述段中获取要素类型
        /// </summary>
        /// <param name="attriLine"></param>
        /// <returns></returns>
        protected string GetYsdmFromAttriLine(string attriLine)
        {
            // Returns the second column, trimmed: 7,300,x gives 300. A line with fewer than two
            // delimiters makes Substring throw, and ReadAnnoAttribute passes that exception on to
            // ReadVCTAttribute's catch.
            string str = attriLine.Substring(attriLine.IndexOf(m_Delimiter) + 1);
            return str.Substring(0, str.IndexOf(m_Delimiter)).Trim();
        }
        #endregion

        /// <summary>
        /// Reads from the current position to the end of the file and returns the elapsed time. The
        /// reader is left at the end, so no section can be read afterwards without reopening.
        /// </summary>
        public TimeSpan TestRead()
        {
            DateTime dt = DateTime.Now;
            string line = string.Empty;
            while (ReadLine(out line)) ;
            return DateTime.Now - dt;
        }
        //导入点属性
        protected virtual bool ExportPoint(string attriTable, IFeatureClass pFeatureClass, IDictionary<int, MyPoint> m_DicPoints)
        {
            // Streams the rows of one attribute table up to TABLEEND, pairs each row with the
            // stored point of the same identifier, and inserts one feature per row through a
            // buffered insert cursor. When the class is null or there are no points, the rows are
            // still consumed so the attribute reader stays aligned. The cursor is released in
            // finally on every path.
            IFeatureCursor pFCur = null;
            try
            {
                string layerName = string.Empty;
                if (pFeatureClass == null)
                {
                    ShowProgress(attriTable + "要素类为空引用,可能创建失败", -1, -1);
                    this.ReadToTableEnd();
                    return false;
                }
                layerName = (pFeatureClass as IDataset).Name;
                if (m_DicPoints.Count == 0)
                {
                    ShowProgress(attriTable + " 中要素个数为0", -1, -1);
                    this.ReadToTableEnd();
                    return false;
                }
                DateTime dt = DateTime.Now;
                int total = m_DicPoints.Count;
                int count = 0;
                ShowProgress("", total, 0);
                IList<string> list = new List<string>();
                IList<int> iList = new List<int>();
                // Field positions are looked up once. Column j of a row goes to fields[j], written
                // at the index FindField returned for that name; an index of -1 makes set_Value
                // throw, and that value is skipped.
                IList<MyField> fields = m_AttrTables[attriTable].Fields;                               
                int fieldContentCount = fields.Count;                
                for (int i = 0; i < fieldContentCount; i++)
                {
                    iList.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                int stepValue = -1;
                // A buffered insert cursor holds features until Flush, which is why the loop
                // flushes periodically and once more after the last row.
                pFCur = pFeatureClass.Insert(true);
                IFeatureBuffer pFBuffer = null;
                IPoint pPoint = null;
                int successCount = 0;
                string fieldContent = string.Empty;
                MyPoint myPoint = null;
                int bsm = -1;
                string msg = string.Empty;
                while (this.ReadLine(out msg))
                {
                    if (msg.ToUpper() == "TABLEEND")
                    {
                        break;
                    }

                    count++;

                    // With the default of 100, a progress event fires at rows 100, 200 and so on.
                    if (count % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", total, count);
                    }
                    GetSubString(msg, m_Delimiter, list);

                    // The identifier is the first column. A row whose identifier does not parse,
                    // or has no stored point, is reported and skipped.
                    bsm = ToInteger32(list[0]);
                    if (bsm == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + list[0], -1, -1);
                        continue;
                    }
                    if (m_DicPoints.ContainsKey(bsm))
                    {
                        myPoint = m_DicPoints[bsm];
                    }
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素缺少图形描述部分", -1, -1);
                        continue;
                    }
                    pPoint = myPoint.ToESRIPoint();
                    if (pPoint == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素图形构建失败", -1, -1);
                        continue;
                    }
                    pFBuffer = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        // Geometry gets the VCT reference if it has none, then is projected to the
                        // export reference when one is set. Any failure here is swallowed and
                        // leaves the buffer without a shape, and the row is still inserted.
                        if (pPoint.SpatialReference == null)
                        {
                            pPoint.SpatialReference = this.m_SpatialRef;
                        }
                        if (this.m_ExportSpatialRef != null)
                        {
                            pPoint.Project(this.m_ExportSpatialRef);
                        }
                        pFBuffer.Shape = pPoint;
                    }
                    catch
                    {
                    }
                    // Only as many values as both the row and the field list provide are written.
                    // With five fields and a three-column row, three values are set and the rest
                    // keep their buffer defaults.
                    stepValue = Math.Min(fieldContentCount, list.Count);
                    for (int j = 0; j < stepValue; j++)
                    {
                        fieldContent = list[j];
                        try
                        {
                            pFBuffer.set_Value(iList[j], String2Object(fieldContent, fields[j]));
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        // A failed insert is reported with its identifier and does not raise
                        // successCount.
                        pFCur.InsertFeature(pFBuffer);
                        successCount++;
                    }
                    catch (Exception ex)
                    {
                        ShowProgress("LOG标识码为" + bsm + "的要素导入失败：" + ex.Message, -1, -1);
                    }
                    // Flushes after every m_FlushCount successful inserts; with the default that
                    // is at 2000, 4000 and so on.
                    if (successCount % m_FlushCount == 0)
                    {
                        pFCur.Flush();
                    }
                }
                pFCur.Flush();
                // Rows without geometry are counted too, so the reported total is the larger of
                // the stored point count and the row count.
                if (total < count)
                {
                    total = count;
                }
                // Reports the total against the successful inserts and the elapsed time to
                // OnLayerImpFinish.
                FinishImport(layerName, total, successCount, DateTime.Now - dt);
                return true;
            }
            catch (Exception ex)
            {
                ShowProgress("导入" + attriTable + "出错:" + ex.Message, -1, -1);
                return false;
            }
            finally
            {
                if (pFCur != null)
                {
                    ComReleaser.ReleaseCOMObject(pFCur);
                    pFCur = null;
                }
            }
        }

        //导入线属性
        protected bool ExportLine(string attriTable, IFeatureClass pFeatureClass, IDictionary<int, MyLine> m_DicLines)
        {
            // Same row-driven loop as ExportPoint, building each polyline from the stored vertex
            // list with the same identifier. Errors here are reported with 2 and 2 as progress
            // values instead of -1.
            IFeatureCursor pFCur = null;
            try
            {
                string layerName = string.Empty;
                if (pFeatureClass == null)
                {
                    ShowProgress(attriTable + "要素类为空引用,可能创建失败", -1, -1);
                    this.ReadToTableEnd();
                    return false;
                }
                layerName = (pFeatureClass as IDataset).Name;
                if (m_DicLines.Count == 0)
                {
                    ShowProgress(attriTable + " 中要素个数为0", -1, -1);
                    this.ReadToTableEnd();
                    return false;
                }
                DateTime dt = DateTime.Now;
                int total = m_DicLines.Count;
                int count = 0;
                ShowProgress("", total, 0);
                IList<string> list = new List<string>();
                IList<int> iList = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;                
                int fieldContentCount = fields.Count;
                for (int i = 0; i < fieldContentCount; i++)
                {
                    iList.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                int stepValue = -1;
                pFCur = pFeatureClass.Insert(true);
                IFeatureBuffer pFBuffer = null;
                IPolyline pPolyline = null;
                int successCount = 0;
                string fieldContent = string.Empty;
                int bsm = 0;
                MyLine myLine = null;
                string msg = string.Empty;
                while (this.ReadLine(out msg))
                {
                    if (msg.ToUpper() == "TABLEEND")
                    {
                        break;
                    }

                    count++;

                    if (count % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", total, count);
                    }
                    this.GetSubString(msg, m_Delimiter, list);

                    bsm = ToInteger32(list[0]);
                    if (bsm == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + list[0], -1, -1);
                        continue;
                    }
                    if (m_DicLines.ContainsKey(bsm))
                    {
                        myLine = m_DicLines[bsm];
                    }
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素缺少图形描述部分", -1, -1);
                        continue;
                    }

                    // A null polyline is reported and its row skipped.
                    pPolyline = myLine.ToESRIPolyline();
                    if (pPolyline == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素图形构建失败", -1, -1);
                        continue;
                    }

                    pFBuffer = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        if (pPolyline.SpatialReference == null)
                        {
                            pPolyline.SpatialReference = this.m_SpatialRef;
                        }
                        if (this.m_ExportSpatialRef != null)
                        {
                            pPolyline.Project(this.m_ExportSpatialRef);
                        }
                        pFBuffer.Shape = pPolyline;
                    }
                    catch
                    {
                    }
                    stepValue = Math.Min(fieldContentCount, list.Count);

                    for (int j = 0; j < stepValue; j++)
                    {
                        fieldContent = list[j];
                        try
                        {
                            pFBuffer.set_Value(iList[j], this.String2Object(fieldContent, fields[j]));
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        pFCur.InsertFeature(pFBuffer);
                        successCount++;
                    }
                    catch (Exception ex)
                    {
                        ShowProgress("LOG标识码为" + bsm + "的要素导入失败：" + ex.Message, -1, -1);
                    }


                    if (successCount % m_FlushCount == 0)
                    {
                        pFCur.Flush();
                    }
                }
                pFCur.Flush();
                if (total < count)
                {
                    total = count;
                }
                FinishImport(layerName, total, successCount, DateTime.Now - dt);
                return true;
            }
            catch (Exception ex)
            {
                string msg = "导入" + attriTable + "出错:" + ex.Message;
                ShowProgress(msg, 2, 2);
                return false;
            }
            finally
            {
                if (pFCur != null)
                {
                    ComReleaser.ReleaseCOMObject(pFCur);
                    pFCur = null;
                }
            }
        }

        /// <summary>
        /// Row-driven like ExportPoint, but each polygon is rebuilt by ConstructPolygon2 from the
        /// lines it references, looked up first in dicLine, the paired line layer, and then in
        /// dicXtraLine.
        /// </summary>
        protected bool ExportPoly(string attriTable, IFeatureClass pFeatureClass, IDictionary<int, MyPolygon> m_DicPolygons, IDictionary<int, MyLine> dicLine, IDictionary<int, MyLine> dicXtraLine)
        {
            IFeatureCursor pFCur = null;
            try
            {
                string layerName = string.Empty;
                string msg = string.Empty;
                if (pFeatureClass == null)
                {
                    msg = attriTable + "要素类为空引用,可能创建失败";
                    ShowProgress(msg, 2, 2);
                    this.ReadToTableEnd();
                    return false;
                }
                layerName = (pFeatureClass as IDataset).Name;
                if (m_DicPolygons.Count == 0)
                {
                    msg = attriTable + "中要素个数为0";
                    ShowProgress(msg, 2, 2);
                    this.ReadToTableEnd();
                    return false;
                }
                // The table is given up only when both line sources are empty. If either has
                // lines, the rows are processed.
                bool bFind = true;
                if (dicLine.Count == 0)
                {
                    bFind = false;
                }
                if (!bFind && dicXtraLine != null)
                {
                    if (dicXtraLine.Count == 0)
                    {
                        msg = attriTable + "没有对应的线层描述";
                        ShowProgress(msg, 2, 2);
                        this.ReadToTableEnd();
                        return false;
                    }
                }

                DateTime dt = DateTime.Now;
                int total = m_DicPolygons.Count;
                int count = 0;
                ShowProgress("", total, 0);
                IList<string> list = new List<string>();
                IList<int> iList = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;                
                int fieldContentCount = fields.Count;
                for (int i = 0; i < fieldContentCount; i++)
                {
                    iList.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                IPolygon pPolygon = null;
                int stepValue = -1;
                pFCur = pFeatureClass.Insert(true);
                IFeatureBuffer pFBuffer = null;
                int successCount = 0;
                string fieldContent = string.Empty;
                string bsmValue;
                int bsm;
                MyPolygon myPolygon = null;
                while (this.ReadLine(out msg))
                {
                    if (msg.ToUpper() == "TABLEEND")
                    {
                        break;
                    }

                    count++;

                    if (count % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", total, count);
                    }
                    GetSubString(msg, m_Delimiter, list);
                    bsmValue = list[0];
                    bsm = ToInteger32(bsmValue);
                    if (bsm == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + bsmValue, -1, -1);
                        continue;
                    }

                    if (m_DicPolygons.ContainsKey(bsm))
                    {
                        myPolygon = m_DicPolygons[bsm];
                    }
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素缺少图形描述", -1, -1);
                        continue;
                    }
                    // ConstructPolygon2 joins the referenced lines into rings. It returns null
                    // when the polygon has no references or when building throws.
                    pPolygon = this.ConstructPolygon2(ref myPolygon, ref dicLine, ref dicXtraLine,ref msg);
                    if (pPolygon == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素图形构建失败", -1, -1);
                        continue;
                    }
                    // With CheckPointCount set, a polygon with more than MaxPointCount vertices
                    // (490000 by default) is reported and not inserted.
                    if (CheckPointCount)
                    {
                        IPointCollection pc = (IPointCollection)pPolygon;
                        if (pc.PointCount > MaxPointCount)
                        {
                            ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素图形点数超限", -1, -1);
                            continue;
                        }
                    }                    
                    pFBuffer = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        if (pPolygon.SpatialReference == null)
                        {
                            pPolygon.SpatialReference = this.m_SpatialRef;
                        }
                        if (this.m_ExportSpatialRef != null)
                        {
                            pPolygon.Project(this.m_ExportSpatialRef);
                        }
                        pFBuffer.Shape = pPolygon;
                    }
                    catch
                    {
                    }

                    stepValue = Math.Min(fieldContentCount, list.Count);

                    for (int j = 0; j < stepValue; j++)
                    {
                        fieldContent = list[j];
                        // Unlike the point and line exports, empty or whitespace values are not
                        // written, so a blank integer column leaves the field at its buffer
                        // default instead of storing DBNull.
                        if (fieldContent.Trim().Length == 0) { continue; }
                        try
                        {
                            pFBuffer.set_Value(iList[j], this.String2Object(fieldContent, fields[j]));
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        pFCur.InsertFeature(pFBuffer);
                        successCount++;
                    }
                    catch (Exception ex)
                    {
                        ShowProgress("LOG标识码为" + bsm + "的要素导入失败：" + ex.Message, -1, -1);
                    }
                    if (successCount % m_FlushCount == 0)
                    {
                        pFCur.Flush();
                    }
                }
                pFCur.Flush();

                if (total < count)
                {
                    total = count;
                }
                FinishImport(layerName, total, successCount, DateTime.Now - dt);
                return true;
            }
            catch (Exception ex)
            {
                string msg = "导入" + attriTable + "失败:" + ex.Message;
                ShowProgress(msg, 2, 2);
                return false;
            }
            finally
            {
                if (pFCur != null)
                {
                    ComReleaser.ReleaseCOMObject(pFCur);
                    pFCur = null;
                }
            }
        }

        /// <summary>
        /// Writes every stored annotation of one element code rather than driving from rows. Each
        /// becomes an annotation feature whose text element carries the text, rotation and font,
        /// and whose attributes come from the row saved by ReadAnnoAttribute, split onto the fields
        /// of the ZJ table. One text element, symbol and font object are reused for all annotations
        /// and assigned to each feature in turn.
        /// </summary>
        protected bool ExportAnno(IFeatureClass pFeatureClass, IDictionary<int, MyAnno> dic)
        {            
            IFeatureCursor pFCur = null;
            try
                {
                    string msg = string.Empty;
                    int total = dic.Count;
                    int acceptCount = 0;
                    int successCount = 0;
                    if (pFeatureClass == null)
                    {
                        return false;
                    }
                    IDataset pDS = pFeatureClass as IDataset;
                    string layerName = pDS.Name;
                    DateTime dtStart = DateTime.Now;
                    // With no annotations, no cursor is opened, and FinishImport still reports the
                    // layer with zero counts.
                    if (total > 0)
                    {
                        ShowProgress("", total, 0);
                        IList<string> list = new List<string>();
                        IList<int> iList = new List<int>();
                        // Attribute fields always come from the ZJ table. If m_AttrTables lacks
                        // it, the lookup throws and the catch reports the layer as failed.
                        IList<MyField> fields = m_AttrTables["ZJ"].Fields;                        
                        int fieldContentCount = fields.Count;
                        for (int i = 0; i < fieldContentCount; i++)
                        {
                            iList.Add(pFeatureClass.FindField(fields[i].FieldName));
                        }
                        int stepValue = -1;
                        pFCur = pFeatureClass.Insert(true);                        
                        IFeatureBuffer pFBuffer = null;
                        IPoint pPoint = null;                        
                        string fieldValue = string.Empty;
                        string fieldContent = string.Empty;
                        // Created once and refilled for every annotation, so each feature receives
                        // the properties set just before its buffer is created.
                        ITextElement pTextElement = new TextElementClass();
                        ITextSymbol pTextSymbol = new TextSymbolClass();
                        IElement pTextElem = pTextElement as IElement;
                        stdole.IFontDisp pFtDisp = new stdole.StdFontClass() as stdole.IFontDisp;
                        stdole.IFont pFont = pFtDisp as stdole.IFont;
                        foreach (MyAnno myAnno in dic.Values)
                        {
                            acceptCount++;

                            if ((acceptCount % m_TrigerEventCount) == 0)
                            {
                                ShowProgress("", total, acceptCount);
                            }
                            pPoint = myAnno.Location.ToESRIPoint();
                            // An annotation whose location yields no point is skipped without a
                            // message and is not counted as a success.
                            if (pPoint != null)
                            {
                                try
                                {
                                    if (pPoint.SpatialReference == null)
                                    {
                                        pPoint.SpatialReference = this.m_SpatialRef;
                                    }
                                    if (this.m_ExportSpatialRef != null)
                                    {
                                        pPoint.Project(this.m_ExportSpatialRef);
                                    }
                                }
                                catch
                                {
                                }
                                pTextElem.Geometry = pPoint;
                                pTextElement.Text = myAnno.AnnoContent;
                                // The rotation read from the position line becomes the symbol
                                // angle.
                                pTextSymbol.Angle = myAnno.Location.Rotation;
                                pFont.Name = myAnno.FontName;
                                pFont.Size = (decimal)myAnno.FontSize;
                                // The bxx value splits into three parts. The first is the weight,
                                // where 700 means bold; the second is italic, where 0 means
                                // upright and anything else italic; the third is underline, where
                                // T or Y means underlined. For example, 700,0,T gives bold,
                                // upright and underlined.
                                GetSubString(myAnno.BXX, m_Delimiter, list);
                                if (list.Count == 3)
                                {
                                    if (list[0] == "700")
                                    {
                                        pFont.Bold = true;
                                    }
                                    else
                                    {
                                        pFont.Bold = false;
                                    }
                                    if (list[1] == "0")
                                    {
                                        pFont.Italic = false;
                                    }
                                    else
                                    {
                                        pFont.Italic = true;
                                    }
                                    if (list[2] == "T" || list[2] == "Y")
                                    {
                                        pFont.Underline = true;
                                    }
                                    else
                                    {
                                        pFont.Underline = false;
                                    }
                                }
                                pTextSymbol.Font = pFtDisp;
                                pTextElement.Symbol = pTextSymbol;
                                
                                pFBuffer = pFeatureClass.CreateFeatureBuffer();
                                // The buffer is cast to IAnnotationFeature so that the text
                                // element becomes the feature's annotation.
                                IAnnotationFeature pAnnoF = pFBuffer as IAnnotationFeature;
                                pAnnoF.Annotation = pTextElem;                                

                                // The saved row begins with the identifier and element code, and
                                // its columns are written in order onto the ZJ fields.
                                fieldValue = myAnno.Attribute; //注记属性值
                                GetSubString(fieldValue, m_Delimiter, list);//该函数不会判断出属性注记信息为空的情况。其结果可能是类似0,,
                                                             
                                stepValue = Math.Min(fieldContentCount, list.Count);
                                for (int j = 0; j < stepValue; j++)
                                {
                                    fieldContent = list[j];
                                    try
                                    {
                                        pFBuffer.set_Value(iList[j], String2Object(fieldContent, fields[j]));
                                    }
                                    catch
                                    {
                                    }
                                }
                                // Insert failures here are swallowed without a message.
                                try
                                {
                                    pFCur.InsertFeature(pFBuffer);
                                    successCount++;
                                }
                                catch
                                {
                                }
                                if (successCount % m_FlushCount == 0)
                                {
                                    pFCur.Flush();
                                }
                            }
                        }
                        pFCur.Flush();
                    }
                    // The reported total is the number of stored annotations, including those
                    // skipped for lacking a point.
                    FinishImport(layerName, total, successCount, DateTime.Now - dtStart);
                    return true;
                }
                catch (Exception ex)
                {
                    string msg = "导入注记出错:" + ex.Message;
                    ShowProgress(msg, 2, 2);
                    return false;
                }
                finally
                {
                    if (pFCur != null)
                    {
                        ComReleaser.ReleaseCOMObject(pFCur);
                        pFCur = null;
                    }
                }
        }

        /// <summary>       
        /// 建立文本要素
        /// </summary>
        /// <param name="sText">文本内容</param>
        /// <param name="dX">X坐标</param>
        /// <param name="dY">Y坐标</param>
        /// <param name="dAngle">旋转角度</param>
        /// <returns>文本要素对象</returns>
        protected ITextElement MakeTextElement(string sText, double dX, double dY, double dAngle)
        {
            // Builds a scaled text element at X,Y with symbol ID 0. For a non-zero angle given in
            // degrees, it rotates the element about its anchor point; 90 degrees becomes about
            // 1.5708 radians.
            ITextElement pTextElement = new TextElementClass();
            pTextElement.ScaleText = true;
            pTextElement.Text = sText;

            {  
                IGroupSymbolElement pGpSym = (IGroupSymbolElement)pTextElement; 
                pGpSym.SymbolID = 0;
            }
            IElement pElement = (IElement)pTextElement;
            IPoint pPnt = new PointClass();
            pPnt.PutCoords(dX, dY);
            pElement.Geometry = pPnt;
            
            if (dAngle != 0)
            {
                const double PI = 3.141592657;
                ITransform2D pTrans = (ITransform2D)pTextElement;
                pTrans.Rotate(pPnt, dAngle * (PI / 180));
            }

            return pTextElement;
        }
        #region 一些逻辑上的函数

        /// <summary>
        /// For each annotation layer with stored annotations, raises the start, before-import and
        /// field-check events and resolves the target name through the layer map. It then lets
        /// TreatExistLayer settle any existing class, creates the annotation class and exports all
        /// stored annotations. Layers with no stored annotations are skipped entirely, whatever
        /// ImportEmpty says.
        /// </summary>
        protected bool ExportAnnosClass(IFeatureWorkspace pFeatureWs, string configKeyWord)
        {
            MyAnno myAnno=null;
            string ysdm;
            
                try
                {
                    myAnno = null;
                    foreach (MyLayer layer in m_LayerStructs.Values)
                    {
                        if (layer.LayerType == EnumLayerType.enumLayerTypeAnnotation)
                        {
                            if (this.Canceled) { return false; }
                                ysdm = layer.YSDM;
                                if (m_AnnoLayers.ContainsKey(ysdm))
                                {
                                    CurAnnos = m_AnnoLayers[ysdm];
                                    if (CurAnnos != null && CurAnnos.Count != 0)
                                    {
                                        myAnno = null;
                                        foreach (int bsm in CurAnnos.Keys)
                                        {
                                            // The first annotation in the dictionary serves as the
                                            // template for the class's default text symbol: its
                                            // font name, size, rotation and spacing.
                                            myAnno = CurAnnos[bsm];
                                            break;
                                        }
                                        if (myAnno != null)
                                        {
                                            layer.IsFinded = true;

                                            this.StartImport(this.GetTargetLayerName(layer.LayerName), 1);
                                            BeforeLayerImpArgs e1 = new BeforeLayerImpArgs();
                                            this.BeforeLayerImport(this.GetTargetLayerName(layer.LayerName), e1);
                                            // A handler cancelling either event skips just this
                                            // layer.
                                            if (e1.Cancel) { continue; }
                                            LayerCheckArgs e2 = new LayerCheckArgs();
                                            e2.layer = layer;
                                            this.CheckLayerField(layer.LayerName, e2);
                                            if (e2.Cancel) { continue; }

                                            IList<MyField> fields = layer.Fields;
                                            string tableName = this.GetTargetLayerName(layer.LayerName);
                                            // TreatExistLayer returns false when an existing class
                                            // is kept or cannot be deleted; nothing is then
                                            // created or written for this layer.
                                            if (TreatExistLayer(tableName))
                                            {
                                                // CreateAnnoFeatureClass checks for an existing
                                                // class again. After an overwrite the class is gone,
                                                // so it is created fresh.
                                                layer.m_FeatureClass = this.CreateAnnoFeatureClass(pFeatureWs, tableName, fields, myAnno);
                                                Dictionary<int, MyAnno> dic = m_AnnoLayers[ysdm];
                                                layer.IsFinded = true;
                                                this.ExportAnno(layer.m_FeatureClass, dic);
                                            }

                                        }
                                    }
                                }

                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    ShowProgress("导入注记时出错:" + ex.Message, -1, -1);
                    return false;
                }
        }
        /// <summary>
        /// 将String格式的数据导入到正确的字段中
        /// </summary>
        /// <param name="value"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        protected object String2Object(string value, MyField field)
        {
            // Converts one text value to the field's type. A value that does not convert, and any
            // exception, gives DBNull, so a bad value leaves the field empty rather than failing
            // the row.
            try
            {
                esriFieldType fieldType = field.FieldType;
                object vtObject = DBNull.Value;
                switch (fieldType)
                {
                    case esriFieldType.esriFieldTypeString:
                        vtObject = value;
                        // Strings longer than the declared length are cut to it: with length 4,
                        // ABCDEF becomes ABCD.
                        if (value.Length > field.FieldLength)
                        {
                            vtObject = value.Substring(0, field.FieldLength);
                        }
                        break;
                    case esriFieldType.esriFieldTypeInteger:
                        int fieldValue = 0;
                        // When int.TryParse fails the result stays DBNull, so 12.5 in an integer
                        // field stores nothing.
                        if (int.TryParse(value, out fieldValue))
                        {
                            vtObject = fieldValue;
                        }
                        break;
                    case esriFieldType.esriFieldTypeDouble:
                        double fieldDValue = 0;
                        if (double.TryParse(value, out fieldDValue))
                        {
                            vtObject = fieldDValue;
                        }
                        break;
                    case esriFieldType.esriFieldTypeDate:
                        int year = 0;
                        int month = 0;
                        int day = 0;
                        // An eight-character value is read as four digits of year, two of month
                        // and two of day. A ten-character value skips a one-character separator
                        // after the year and after the month. Any other length gives no date.
                        if (value.Length == 8)
                        {
                            year = Convert.ToInt32(value.Substring(0, 4));
                            month = Convert.ToInt32(value.Substring(4, 2));
                            day = Convert.ToInt32(value.Substring(6, 2));
                        }
                        else if (value.Length == 10)
                        {
                            year = System.Convert.ToInt32(value.Substring(0, 4));
                            month = System.Convert.ToInt32(value.Substring(5, 2));
                            day = Convert.ToInt32(value.Substring(8, 2));
                        }

                        // A zero component, or an impossible date that makes the DateTime
                        // constructor throw, ends as DBNull.
                        if (year > 0 && month > 0 && day > 0)
                        {
                            DateTime dt = new DateTime(year, month, day);
                            vtObject = dt;
                        }
                        break;
                }
                return vtObject;
            }
            catch
            {
                return DBNull.Value;
            }
        }

        //构建区弧段关系
        protected IPolygon ConstructPolygon(MyPolygon myPoly, ref  IDictionary<int, MyLine> dicLine, ref IDictionary<int, MyLine> dicLineXtra)
        {
            // Builds a polygon from its referenced lines like ConstructPolygon2, but instead of
            // comparing points it drops one end vertex of every line after the first. This takes
            // for granted that each line starts where the previous one ended.
            try
            {
                int iLen = myPoly.BsmList.Count;
                if (iLen == 0) { return null; }
                int i = 0;
                int value = -1;
                bool bFindXtra = dicLineXtra != null;

                IDictionary<int, int> dicKI = new Dictionary<int, int>();
                // Same ring split at 0 references as in ConstructPolygon2.
                dicKI.Add(0, iLen - 1);
                int previous = 0;
                for (i = 0; i < iLen; i++)
                {
                    value = myPoly.BsmList[i];
                    if (value == 0)
                    {
                        dicKI[previous] = i - 1;
                        dicKI.Add(i + 1, iLen - 1);
                        previous = i + 1;
                    }
                }

                IList<SimplePoint> pointList = null;                
                object missing = System.Type.Missing;
                IPolygon pPoly = new PolygonClass();
                IGeometryCollection pGeos = pPoly as IGeometryCollection;
                IPoint pPoint = null;
                // isFirst is set once for the whole polygon, so only the very first line found
                // keeps its joining vertex.
                bool isFirst = true;                
                int polyCount = 0;
                //注意此时虽然有多个外环(每个外环一个循环)，但ysdm一定是一样的(符合VCT规定)
                //如果dicKI的count>1,则说明此循环中记录着多个外环，i是从上一个外环一直到当前外环
                foreach (KeyValuePair<int, int> kv in dicKI)
                {                    
                    IRing pRing = new RingClass();
                    IPointCollection pPC = pRing as IPointCollection;                    
                    for (i = kv.Key; i <= kv.Value; i++)
                    {
                        value = myPoly.BsmList[i];
                        if (value < 0)
                        {
                            value *= -1;
                            if (dicLine.ContainsKey(value))
                            {
                                pointList = dicLine[value].PointList;
                                int listCount = pointList.Count;
                                //负标识码表示线段逆序参与构面，因此逆序添加点
                                int end = listCount - 2;
                                // For a reversed line the vertex dropped is its last one at index
                                // listCount-1, so the walk starts at listCount-2.
                                if (isFirst)
                                {
                                    end = listCount - 1;
                                    isFirst = false;
                                }
                                for (int j = end; j >= 0; j--)
                                {
                                    pPoint = pointList[j].ToESRIPoint();
                                    if (pPoint != null)
                                    {
                                        pPC.AddPoint(pPoint, ref missing, ref missing);
                                    }
                                }
                            }
                            else if (bFindXtra && dicLineXtra.ContainsKey(value))
                            {
                                pointList = dicLineXtra[value].PointList;
                                int listCount = pointList.Count;
                                int end = listCount - 2;
                                if (isFirst)
                                {
                                    end = listCount - 1;
                                    isFirst = false;
                                }
                                for (int j = end; j >= 0; j--)
                                {
                                    pPoint = pointList[j].ToESRIPoint();
                                    if (pPoint != null)
                                    {
                                        pPC.AddPoint(pPoint, ref missing, ref missing);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (dicLine.ContainsKey(value))
                            {
                                pointList = dicLine[value].PointList;
                                int listCount = pointList.Count;
                                int start = 1;
                                if (isFirst)
                                {
                                    start = 0;
                                    isFirst = false;
                                }
                                for (int j = start; j < listCount; j++)
                                {
                                    pPoint = pointList[j].ToESRIPoint();
                                    if (pPoint != null)
                                    {
                                        pPC.AddPoint(pPoint, ref missing, ref missing);
                                    }
                                }
                            }
                            else if (bFindXtra && dicLineXtra.ContainsKey(value))
                            {
                                pointList = dicLineXtra[value].PointList;
                                int listCount = pointList.Count;
                                int start = 1;
                                if (isFirst)
                                {
                                    start = 0;
                                    isFirst = false;
                                }
                                for (int j = start; j < listCount; j++)
                                {
                                    pPoint = pointList[j].ToESRIPoint();
                                    if (pPoint != null)
                                    {
                                        pPC.AddPoint(pPoint, ref missing, ref missing);
                                    }
                                }
                            }
                        }
                    }
                    if (pPC.PointCount > 0)
                    {
                        pRing.Close();
                        // The first ring that gets points is made exterior and every later ring
                        // interior, reversing orientation where needed.
                        if ((!pRing.IsExterior && polyCount == 0) || (pRing.IsExterior && polyCount > 0))
                        {
                            pRing.ReverseOrientation();
                        }                        
                        pGeos.AddGeometry(pRing, ref missing, ref missing);
                        polyCount++;
                    }
                }
                // The VCT reference is assigned here, and Simplify applies SimplifyEx as in
                // ConstructPolygon2.
                if (this.m_SpatialRef != null)
                {
                    pPoly.SpatialReference = this.m_SpatialRef;
                }
                if (Simplify)
                {
                    this.SimplifyEx(ref pPoly);
                }
                return pPoly;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Splits the polygon's references into rings at each 0, appends the vertices of each
        /// referenced line in order, or in reverse for a negative reference, and closes each ring.
        /// A vertex that EqualTo finds equal to the last appended one is skipped, so the shared end
        /// point of two consecutive lines appears once. A reference found in neither dictionary
        /// contributes nothing.
        /// </summary>
        protected IPolygon ConstructPolygon2(ref MyPolygon myPoly, ref  IDictionary<int, MyLine> dicLine, ref IDictionary<int, MyLine> dicLineXtra,ref string err)
        {
            try
            {
                err=string.Empty;
                int iLen = myPoly.BsmList.Count;
                // A polygon without references fails, with the reason given in err.
                if (iLen == 0) { err="缺少构造线"; return null; }
                int i = 0;
                int value = -1;
                bool bFindXtra = dicLineXtra != null;

                IDictionary<int, int> dicKI = new Dictionary<int, int>();
                // dicKI maps each ring's first reference index to its last. With references
                // 5,-7,0,9 it starts as 0→3; the 0 at index 2 changes that to 0→1 and adds 3→3,
                // giving rings over indices 0..1 and 3..3. A trailing 0 adds an entry whose range
                // is empty, and that ring gets no points and is skipped below.
                dicKI.Add(0, iLen - 1);
                int previous = 0;
                for (i = 0; i < iLen; i++)
                {
                    value = myPoly.BsmList[i];
                    if (value == 0)
                    {
                        dicKI[previous] = i - 1;
                        dicKI.Add(i + 1, iLen - 1);
                        previous = i + 1;
                    }
                }

                IList<SimplePoint> pointList = null;
                object missing = System.Type.Missing;
                IPolygon pPoly = new PolygonClass();
                IGeometryCollection pGeos = pPoly as IGeometryCollection;
                IPoint pPoint = null;                
                int polyCount = 0;
                // spnt is cleared for each ring, so the first vertex of every ring is always
                // added.
                SimplePoint spnt = null;
                //注意此时虽然有多个外环(每个外环一个循环)，但ysdm一定是一样的(符合VCT规定)
                //如果dicKI的count>1,则说明此循环中记录着多个外环，i是从上一个外环一直到当前外环
                foreach (KeyValuePair<int, int> kv in dicKI)
                {
                    IRing pRing = new RingClass();
                    IPointCollection pPC = pRing as IPointCollection;
                    spnt = null;
                    for (i = kv.Key; i <= kv.Value; i++)
                    {
                        value = myPoly.BsmList[i];
                        if (value < 0)
                        {
                            // The absolute value is looked up. dicLine is searched first, so an
                            // identifier present in both dictionaries always uses the paired line
                            // layer.
                            value *= -1;
                            if (dicLine.ContainsKey(value))
                            {
                                pointList = dicLine[value].PointList;
                                int listCount = pointList.Count;
                                //负标识码表示线段逆序参与构面，因此逆序添加点
                                for (int j = listCount - 1; j >= 0; j--)
                                {
                                    // For example, lines from (1,1) to (2,2) and from (2,2) to
                                    // (3,3) in a row give 1,1 then 2,2 then 3,3, with the shared
                                    // 2,2 only once.
                                    if (!pointList[j].EqualTo(spnt))
                                    {
                                        spnt = pointList[j];
                                        pPoint = spnt.ToESRIPoint();
                                        if (pPoint != null)
                                        {
                                            pPC.AddPoint(pPoint, ref missing, ref missing);
                                        }
                                    }
                                }
                            }
                            else if (bFindXtra && dicLineXtra.ContainsKey(value))
                            {
                                pointList = dicLineXtra[value].PointList;
                                int listCount = pointList.Count;
                                for (int j = listCount - 1; j >= 0; j--)
                                {
                                    if (!pointList[j].EqualTo(spnt))
                                    {
                                        spnt = pointList[j];
                                        pPoint = spnt.ToESRIPoint();
                                        if (pPoint != null)
                                        {
                                            pPC.AddPoint(pPoint, ref missing, ref missing);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (dicLine.ContainsKey(value))
                            {
                                pointList = dicLine[value].PointList;
                                int listCount = pointList.Count;
                                for (int j = 0; j < listCount; j++)
                                {
                                    if (!pointList[j].EqualTo(spnt))
                                    {
                                        spnt = pointList[j];
                                        pPoint = spnt.ToESRIPoint();
                                        if (pPoint != null)
                                        {
                                            pPC.AddPoint(pPoint, ref missing, ref missing);
                                        }
                                    }
                                }
                            }
                            else if (bFindXtra && dicLineXtra.ContainsKey(value))
                            {
                                pointList = dicLineXtra[value].PointList;
                                int listCount = pointList.Count;
                                for (int j = 0; j < listCount; j++)
                                {
                                    if (!pointList[j].EqualTo(spnt))
                                    {
                                        spnt = pointList[j];
                                        pPoint = spnt.ToESRIPoint();
                                        if (pPoint != null)
                                        {
                                            pPC.AddPoint(pPoint, ref missing, ref missing);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (pPC.PointCount > 0)
                    {
                        // Close makes the ring end at its first point.
                        pRing.Close();
                        // The first ring, in the order dicKI is enumerated, is forced to be
                        // exterior and every later ring interior, reversing orientation where
                        // needed.
                        if ((!pRing.IsExterior && polyCount == 0) || (pRing.IsExterior && polyCount > 0))
                        {
                            pRing.ReverseOrientation();
                        }
                        pGeos.AddGeometry(pRing, ref missing, ref missing);
                        polyCount++;
                    }
                }
                // The VCT reference is assigned here. ExportPoly then projects to the export
                // reference if one is set.
                if (this.m_SpatialRef != null)
                {
                    pPoly.SpatialReference = this.m_SpatialRef;
                }
                // With Simplify set, SimplifyEx runs on every polygon, and its failures are
                // ignored.
                if (Simplify)
                {
                    this.SimplifyEx(ref pPoly);
                }
                return pPoly;
            }
            catch (Exception ex)
            {
                // The exception message is handed back through err, and the caller sees null.
                err = ex.Message;
                return null;
            }
        }
                
        /// <summary>
        /// 几何图形化简
        /// </summary>
        /// <param name="pGeom"></param>
        protected void SimplifyGeometry(ref IGeometry pGeom)
        {
            // Simplifies a geometry in place through ITopologicalOperator3. Exceptions, including
            // a failed cast, are swallowed and leave the geometry as it was.
            try
            {
                ITopologicalOperator3 pT = (ITopologicalOperator3)pGeom;
                pT.Simplify();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 多边形自交检查
        /// </summary>
        /// <param name="pPoly"></param>
        protected void SimplifyEx(ref IPolygon pPoly)
        {
            // Runs IPolygon4.SimplifyEx with the first two flags false and the third true. Any
            // failure leaves the polygon unchanged.
            try
            {
                IPolygon4 pT = (IPolygon4)pPoly;
                pT.SimplifyEx(false, false, true);
            }
            catch
            {
            }
        }
        //建立要素类
        protected IFeatureClass CreateFeatureClass(MyLayer layer,IFeatureWorkspace pFWS, IFeatureDataset pFDS)
        {
            // Builds the field set, resolves the target name through the layer map, lets
            // TreatExistLayer settle an existing class, and creates the class. The result, which
            // may be null, is also stored on layer.m_FeatureClass. A null result makes
            // ReadTableAttribute consume the table's rows without exporting.
            try
            {
                if (layer == null)
                {
                    return null;
                }
                string targetName = string.Empty;
                IFeatureClass featureClass = null;
                string name = layer.LayerName;
                // ExportFields chooses the shape field's reference, preferring the export
                // reference when one is set.
                IFields arcFields = ExportFields(layer);
                string errMsg = string.Empty;
                try
                {
                    targetName = GetTargetLayerName(layer.LayerName);
                        if (TreatExistLayer(targetName))
                        {
                            featureClass = CreateFeatureClass(pFWS, pFDS, arcFields, targetName, "Shape", this.m_ConfigKeywords, ref errMsg);
                            if (featureClass == null)
                            {
                                ShowProgress("创建图层:" + name + " 失败:" + errMsg, -1, -1);
                            }
                            else
                            {
                                LayerCreated(targetName, true, "");
                            }
                        }
                }
                catch (Exception ex)
                {
                    ShowProgress("创建图层:" + name + " 失败:" + ex.Message, -1, -1);
                    featureClass = null;
                }
                // A skipped or failed layer stores null here, replacing any earlier class on the
                // layer.
                layer.m_FeatureClass = featureClass;
                return featureClass;
            }
            catch (Exception ex)
            {
                ShowProgress("创建图层:" + layer.LayerType + " 失败:" + ex.Message, -1, -1);
                return null;
            }
        }

        /// <summary>
        /// Returns true when creation may go ahead: either no class of that name opened, or one did
        /// and a LayerExist handler asked to overwrite and the delete succeeded. An existing class
        /// with no handler, or with a handler that leaves overwrite false, is reported as skipped,
        /// and the method returns false.
        /// </summary>
        private bool TreatExistLayer(string targetName)
        {
            bool b = false;
            IFeatureClass existFeatureClass = null;
            try
            {
                // OpenFeatureClass throws for a class that does not exist; the empty catch leaves
                // b false in that case.
                existFeatureClass = this.Workspace.OpenFeatureClass(targetName);
                b = true;
            }
            catch
            {
            }
            if (b)
            {
                LayerExistArgs e = new LayerExistArgs();
                e.overwrite = false;
                this.LayerExist(targetName, e);
                if (e.overwrite)
                {
                    ShowProgress("图层 " + targetName + " 已存在，覆盖...", -1, -1);

                    string errMsg = "";
                    // DeleteFeatureClass turns off archiving and versioning before deleting. A
                    // failed delete reports the reason and returns false.
                    if (!DeleteFeatureClass(ref existFeatureClass, ref errMsg))
                    {
                        ShowProgress("删除图层:" + targetName + " 失败:" + errMsg, -1, -1);
                        return false;
                    }
                    this.OverwriteLayer(targetName);
                }
                else
                {
                    if (existFeatureClass != null)
                    {
                        // On the skip path the opened class is released here, since this method
                        // does not return it.
                        ComReleaser.ReleaseCOMObject(existFeatureClass);
                        existFeatureClass = null;
                    }
                    ShowProgress("图层 " + targetName + " 已存在，跳过...", -1, -1);
                    this.SkipLayer(targetName);
                    return false;
                }
            }
            return true;
        }

        //建立注记要素类
        protected IFeatureClass CreateAnnoFeatureClass(IFeatureWorkspace pfws, string LayerName, IList<MyField> listFld, MyAnno anno)
        {
            // Builds an annotation class from the standard annotation required fields plus the
            // layer's fields. It uses one default text symbol taken from the template annotation,
            // a reference scale of m_Scale in m_Unit, and label properties for a single class
            // named after the layer. If the class already exists, a LayerExist handler decides
            // between deleting and recreating it or returning null.
            try
            {
                IObjectClassDescription pFeatureDescription = new AnnotationFeatureClassDescriptionClass();
                IFeatureClassDescription pFCDESCRIPT = (IFeatureClassDescription)pFeatureDescription;
                IFields pFields = pFeatureDescription.RequiredFields;
                IFieldsEdit pFlds = (IFieldsEdit)pFields;
                // The shape field gets the export reference when one is set, otherwise the VCT
                // reference, matching what ExportFields does for feature classes.
                int shapeFieldIndex = pFields.FindField(pFCDESCRIPT.ShapeFieldName);
                if (shapeFieldIndex != -1)
                {
                    IField pShapeField = pFields.get_Field(shapeFieldIndex);
                    IGeometryDefEdit pEDIT = (IGeometryDefEdit)pShapeField.GeometryDef;
                    if (m_ExportSpatialRef != null)
                    {
                        pEDIT.SpatialReference_2 = m_ExportSpatialRef;
                    }
                    else
                    {
                        pEDIT.SpatialReference_2 = m_SpatialRef;
                    }
                }
              
                // The layer's own fields follow the required annotation fields, in table structure
                // order.
                foreach (MyField field in listFld)
                {
                  pFlds.AddField(field.ToESRIField());
                }              
                IGraphicsLayerScale pSCALE = new GraphicsLayerScaleClass();
                // Reference scale and units come from the header SCALE and from the unit guessed
                // by RecDH.
                pSCALE.ReferenceScale = m_Scale;  
                pSCALE.Units = m_Unit;                             
                IFormattedTextSymbol pTextSymbol = new TextSymbolClass();
                stdole.IFontDisp pFontDisp = new stdole.StdFontClass()as stdole.IFontDisp;
                pFontDisp.Name = anno.FontName;
                pFontDisp.Size = (decimal)anno.FontSize;
                pTextSymbol.Font = pFontDisp;               
                // The default symbol is black and takes the template's rotation and character
                // spacing.
                IRgbColor pRgbColor =new RgbColorClass();
                pRgbColor.Red = 0;
                pRgbColor.Green = 0;
                pRgbColor.Blue = 0;
                pTextSymbol.Color = pRgbColor;
                pTextSymbol.Angle = anno.Location.Rotation;
                pTextSymbol.RightToLeft = false;
                pTextSymbol.VerticalAlignment = esriTextVerticalAlignment.esriTVABaseline;
                pTextSymbol.HorizontalAlignment = esriTextHorizontalAlignment.esriTHAFull;

                pTextSymbol.CharacterSpacing = anno.Interval;
                pTextSymbol.Case = esriTextCase.esriTCNormal;
                ISymbolCollection pSymbolCollection=new SymbolCollectionClass();  
                // The symbol is stored at ID 0, the same ID the label properties below point to.
                pSymbolCollection.set_Symbol(0, (ISymbol)pTextSymbol);              
                
                // Label properties for the single annotation class, named after the layer and not
                // linked to features.
                IAnnotateLayerProperties pALP = new LabelEngineLayerPropertiesClass();
                #region new 注记
                pALP.Class = LayerName;
                pALP.FeatureLinked = false;
                pALP.AddUnplacedToGraphicsContainer = false;
                pALP.CreateUnplacedElements = true;
                pALP.DisplayAnnotation = true;
                pALP.UseOutput = true;
                #endregion
                ILabelEngineLayerProperties pLELP = (ILabelEngineLayerProperties)pALP;
                IAnnotationExpressionEngine pAEE = new AnnotationVBScriptEngineClass();
                pLELP.ExpressionParser = pAEE;
                pLELP.Expression = "[DESCRIPTION]";
                pLELP.IsExpressionSimple = true;
                pLELP.Offset = 0;                
                pLELP.SymbolID = 0;                                               
                pLELP.Symbol = pTextSymbol;  
           
                IAnnotateLayerTransformationProperties pALTP = (IAnnotateLayerTransformationProperties)pALP;
                // The transformation properties repeat the graphics scale's reference scale and
                // units, with a ratio of 1.
                pALTP.ReferenceScale = pSCALE.ReferenceScale;
                pALTP.Units = pSCALE.Units;
                pALTP.ScaleRatio = 1;
                
                IAnnotateLayerPropertiesCollection pAnnoLyrPropCol = new AnnotateLayerPropertiesCollectionClass();
                pAnnoLyrPropCol.Add(pALP);
                
                IFeatureClass pFClass = null;
                bool exist = false;
                try
                {
                    // OpenFeatureClass throwing means no class of that name exists, so exist stays
                    // false.
                    pFClass = pfws.OpenFeatureClass(LayerName);
                    exist = true;
                }
                catch
                {
                }
                if (!exist)
                {
                    // A same-named table is dropped first, subject to IsSafeTableName, and the
                    // class is then created in m_FeatDataset with m_ConfigKeywords.
                    DelTable(pfws as IWorkspace, LayerName);
                    IFeatureWorkspaceAnno pFeatAnno = (IFeatureWorkspaceAnno)pfws;
                    pFClass = pFeatAnno.CreateAnnotationClass(LayerName, pFields, pFeatureDescription.InstanceCLSID, pFeatureDescription.ClassExtensionCLSID, pFCDESCRIPT.ShapeFieldName, m_ConfigKeywords, m_FeatDataset, null as IFeatureClass, pAnnoLyrPropCol, pSCALE, pSymbolCollection, false);
                    
                    LayerCreated(LayerName, true, "");
                }
                else
                {
                    // Without a handler, overwrite stays false and the existing class is not
                    // replaced.
                    LayerExistArgs e = new LayerExistArgs();
                    e.overwrite = false;
                    this.LayerExist(LayerName, e);
                    if (e.overwrite)
                    {
                        string errMsg = string.Empty;
                        if (!DeleteFeatureClass(ref pFClass, ref errMsg))
                        {
                            ShowProgress("删除图层失败：原因：" + errMsg, -1, -1);
                            pFClass = null;
                        }
                        else
                        {
                            IFeatureWorkspaceAnno pFeatAnno = (IFeatureWorkspaceAnno)pfws;
                            pFClass = pFeatAnno.CreateAnnotationClass(LayerName, pFields, pFeatureDescription.InstanceCLSID, pFeatureDescription.ClassExtensionCLSID, pFCDESCRIPT.ShapeFieldName, m_ConfigKeywords, m_FeatDataset, null as IFeatureClass, pAnnoLyrPropCol, pSCALE, pSymbolCollection, false);
                            LayerCreated(LayerName, true, "");
                        }
                    }
                    else
                    {
                        // Unlike TreatExistLayer, this path raises no skip event and returns null.
                        ShowProgress("图层已经存在，跳过。", -1, -1);
                        pFClass = null;
                    }
                }
                return pFClass;
            }
            catch (Exception ex)
            {
                ShowProgress("创建注记层失败,图层名:" + LayerName + " " + ex.Message, -1, -1);
                return null;
            }
        }
        //CREAT:建立要素类
        protected IFeatureClass CreateFeatureClass(IFeatureWorkspace pFWS, IFeatureDataset pFDS, IFields pFields, string FCName, string GeomFieldName, string ConfigKeyWords,ref string errMsg)
        {
             // Drops any same-named table first, along with its spatial metadata row when the
             // keyword is SDO_GEOMETRY. It then creates a simple feature class in the dataset when
             // one is given, otherwise in the workspace. Any failure returns null with the message
             // in errMsg.
             try
            {   
                errMsg = string.Empty;
                if (pFDS == null)
                {
                    // ToUpper makes the keyword check case-insensitive. An empty keyword skips the
                    // metadata delete, while a null one throws into the catch.
                    if (ConfigKeyWords.ToUpper() == "SDO_GEOMETRY")
                    {
                        DelSDOMeta(pFWS as IWorkspace, FCName);
                    }
                    DelTable(pFWS as IWorkspace, FCName);
                    return pFWS.CreateFeatureClass(FCName, pFields, null, null, esriFeatureType.esriFTSimple, GeomFieldName, ConfigKeyWords);                    
                }
                else
                {
                    if (ConfigKeyWords.ToUpper() == "SDO_GEOMETRY")
                    {
                        DelSDOMeta(pFWS as IWorkspace, FCName);
                    }
                    DelTable(pFWS as IWorkspace, FCName);
                    return pFDS.CreateFeatureClass(FCName, pFields, null, null, esriFeatureType.esriFTSimple, GeomFieldName, ConfigKeyWords);                    
                }
             }
             catch(Exception ex)
             {
                 errMsg = ex.Message;
                 return null;
             }
        }
        
        /// <summary>
        /// Opens the named dataset and creates it with pSR only when opening throws. An existing
        /// dataset is used as it is, whatever its reference.
        /// </summary>
        protected IFeatureDataset CreateFeatureDataset(IFeatureWorkspace pFWS, string sFeatureDatasetName, ISpatialReference pSR)
        {
            try
            {
                IFeatureDataset pFeaDataSet = null;
                try
                {
                    pFeaDataSet = pFWS.OpenFeatureDataset(sFeatureDatasetName);
                }
                catch
                {
                    pFeaDataSet = pFWS.CreateFeatureDataset(sFeatureDatasetName, pSR);
                }
                return pFeaDataSet;
            }
            catch (Exception ex)
            {
                ShowProgress("创建数据集:" + sFeatureDatasetName + " 失败:" + ex.Message, -1, -1);
                return null;
            }
        }
        
        /// <summary>
        /// Deletes the metadata row whose table name equals the upper-cased layer name, with any
        /// single quote in the name doubled inside the string literal. The outcome comes back as
        /// true or false and errors are not reported.
        /// </summary>
        private static bool DelSDOMeta(IWorkspace pWorkspace, string layername)
        {
            string sql = "delete user_sdo_geom_metadata where table_name = '" + layername.ToUpper().Replace("'", "''") + "'";
            return DoWorkspaceSQL(pWorkspace, sql);
        }

        /// <summary>
        /// Issues a drop table statement only for names that pass IsSafeTableName. Any SQL error,
        /// such as a table that does not exist, is ignored.
        /// </summary>
        private static void DelTable(IWorkspace pWorkspace, string tableName)
        {
            if (!IsSafeTableName(tableName))
            {
                return;
            }
            string sql = "drop table " + tableName;
            try
            {
                pWorkspace.ExecuteSQL(sql);
            }
            catch{
            }            
        }

        /// <summary>
        /// 表名只允许字母、数字、下划线和点
        /// </summary>
        private static bool IsSafeTableName(string tableName)
        {
            // An empty name, or any character that is not a letter, digit, underscore or dot,
            // rejects the name: DLTB and A.B pass, while A-B and names with a space fail.
            // char.IsLetterOrDigit also accepts non-Latin letters.
            if (string.IsNullOrEmpty(tableName))
            {
                return false;
            }
            foreach (char ch in tableName)
            {
                if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the statement and maps any exception to false.
        /// </summary>
        private static bool DoWorkspaceSQL(IWorkspace pWorkspace, string sql)
        {
            try
            {
                pWorkspace.ExecuteSQL(sql);
                return true;
            }
            catch
            {
                return false;
            }
        }

        //导入属性
        protected virtual void ReadTableAttribute(string tableName)
        {
            // Handles one table other than ZJ. It finds the layer whose attribute table has this
            // name and decides from the layer map and the before-import and field-check events
            // whether to import it. It creates the feature class when there are shapes or
            // ImportEmpty is set, then passes the rows to the export method for the layer type.
            // Each of these paths consumes the rows through TABLEEND.
            try
            {
                if (this.Canceled) { return; }
                MyLayer pLayer = null;
                foreach (MyLayer lyr in m_LayerStructs.Values)
                {
                    if (lyr.AttriName.ToUpper() == tableName.ToUpper())
                    {
                        pLayer = lyr;
                        pLayer.IsFinded = true;
                        break;
                    }
                }
                // A table that belongs to no layer is read through and ignored, and no events are
                // raised for it.
                if (pLayer == null)
                {
                    this.ReadToTableEnd();
                    
                    return;
                }

                // Under OnlyMapedLayer only direct sources of the layer map are imported. The
                // paired line layers that IsNeedRead also admitted supply geometry only, unless
                // they are mapped themselves.
                bool needImport = false;
                if (this.OnlyMapedLayer)
                {
                    if (LayerMap != null)
                    {
                        foreach (MyLayerMap map in m_LayerMap)
                        {
                            if (pLayer.LayerName == map.SourceLayer)
                            {
                                needImport = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    needImport = true;
                }
                DateTime dt = DateTime.Now;
                // StartImport fires before the cancel checks, and a FinishImport with zero counts
                // follows when the layer is not imported.
                StartImport(GetTargetLayerName(pLayer.LayerName), 1);
                BeforeLayerImpArgs e1 = new BeforeLayerImpArgs();
                BeforeLayerImport(GetTargetLayerName(pLayer.LayerName), e1);
                if (e1.Cancel)
                {
                    needImport = false;
                }
                LayerCheckArgs e2 = new LayerCheckArgs();
                e2.layer = pLayer;
                CheckLayerField(pLayer.LayerName, e2);
                if (e2.Cancel)
                {
                    needImport = false;
                }
                // A cancelled or unmapped layer still has its rows consumed, and FinishImport
                // reports zero counts.
                if (!needImport)
                {
                    ReadToTableEnd();
                    FinishImport(GetTargetLayerName(pLayer.LayerName), 0, 0, DateTime.Now - dt);
                    return;
                }

                IFeatureClass pFC = null;                
                    string ysdm = pLayer.YSDM;
                    switch (pLayer.LayerType)
                    {
                        case EnumLayerType.enumLayerTypePoint:
                            if (m_PointLayers.ContainsKey(ysdm))
                            {
                                int total = m_PointLayers[ysdm].Count;
                                // ImportEmpty lets a layer whose code is present with zero shapes
                                // still get a feature class. ExportPoint then reports zero
                                // features and consumes the rows.
                                if (total > 0 || ImportEmpty)
                                {
                                    pFC = CreateFeatureClass(pLayer, m_Workspace, m_FeatDataset);
                                }
                                else
                                {
                                    pLayer.IsFinded = false;
                                    ShowProgress(pLayer.LayerName + "为空图层，跳过", -1, -1);
                                }
                            }
                            else
                            {
                                pLayer.IsFinded = false;
                                ShowProgress(pLayer.LayerName + "为空图层，跳过", -1, -1);
                            }
                            if (pFC != null)
                            {
                                Dictionary<int, MyPoint> dic = m_PointLayers[ysdm];
                                ExportPoint(tableName, pFC, dic);
                            }
                            else
                            {
                                this.ReadToTableEnd();
                                FinishImport(GetTargetLayerName(pLayer.LayerName), 0, 0, DateTime.Now - dt);
                            }
                            break;
                        case EnumLayerType.enumLayerTypeLine:
                            if (m_LineLayers.ContainsKey(ysdm))
                            {
                                int total = m_LineLayers[ysdm].Count;
                                if (total > 0 || this.ImportEmpty)
                                {
                                    pFC = CreateFeatureClass(pLayer, m_Workspace, m_FeatDataset);
                                }
                                else
                                {
                                    pLayer.IsFinded = false;
                                    ShowProgress(pLayer.LayerName + "为空图层，跳过", -1, -1);
                                }
                            }
                            else
                            {
                                pLayer.IsFinded = false;
                                ShowProgress(pLayer.LayerName + "为空图层，跳过", -1, -1);
                            }
                            if (pFC != null)
                            {
                                Dictionary<int, MyLine> dic = m_LineLayers[ysdm];
                                ExportLine(tableName, pFC, dic);
                            }
                            else
                            {
                                this.ReadToTableEnd();
                                FinishImport(GetTargetLayerName(pLayer.LayerName), 0, 0, DateTime.Now - dt);
                            }
                            break;
                        case EnumLayerType.enumLayerTypePolygon:
                            if (m_PolygonLayers.ContainsKey(ysdm))
                            {
                                int total = m_PolygonLayers[ysdm].Count;
                                if (total > 0 || this.ImportEmpty)
                                {
                                    pFC = CreateFeatureClass(pLayer, m_Workspace, m_FeatDataset);
                                }
                                else
                                {
                                    pLayer.IsFinded = false;
                                    ShowProgress(pLayer.LayerName + "为空图层，跳过", -1, -1);
                                }
                            }
                            else
                            {
                                pLayer.IsFinded = false;
                                ShowProgress(pLayer.LayerName + "为空图层，跳过", -1, -1);
                            }
                            if (pFC != null)
                            {
                                Dictionary<int, MyPolygon> dicPoly = m_PolygonLayers[ysdm];
                                // The paired line layer is found by name through PolyAndLinePair,
                                // and then its element code through m_LayerStructs. Without a
                                // pair, or when that layer was not read, dicLine stays empty.
                                string lineLayerName = GetLineLayer(pLayer.LayerName);
                                string lineYsdm = "";
                                if (lineLayerName != "")
                                {
                                    foreach (MyLayer lyr in m_LayerStructs.Values)
                                    {
                                        if (lyr.LayerName == lineLayerName)
                                        {
                                            lineYsdm = lyr.YSDM;
                                            break;
                                        }
                                    }
                                }
                                Dictionary<int, MyLine> dicLine = new Dictionary<int, MyLine>();
                                if (m_LineLayers.ContainsKey(lineYsdm))
                                {
                                    dicLine = m_LineLayers[lineYsdm];
                                }
                                // The extra line source is the line dictionary with the polygon's
                                // own element code. Failing that, it is the first line dictionary
                                // containing the absolute value of the first non-zero leading
                                // reference found among the polygons.
                                Dictionary<int, MyLine> dicXtraLine = new Dictionary<int, MyLine>();
                                if (m_LineLayers.ContainsKey(ysdm))
                                {
                                    dicXtraLine = m_LineLayers[ysdm];
                                }
                                else
                                {
                                    int bsm = 0;
                                    // The scan stops at the first polygon whose first reference is
                                    // non-zero. A first reference of -1532, for example, leads to
                                    // searching every line dictionary for 1532.
                                    foreach (int bsmValue in dicPoly.Keys)
                                    {
                                        if (dicPoly[bsmValue].BsmList.Count > 0)
                                        {
                                            bsm = dicPoly[bsmValue].BsmList[0];
                                            if (bsm != 0)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    if (bsm != 0)
                                    {
                                        bsm = Math.Abs(bsm);
                                        foreach(string s in m_LineLayers.Keys)
                                        {
                                            if (m_LineLayers[s].ContainsKey(bsm))
                                            {
                                                dicXtraLine = m_LineLayers[s];
                                                break;
                                            }
                                        }
                                    }
                                }

                                // ExportPoly consumes this table's rows through TABLEEND, building
                                // each polygon from dicLine first and dicXtraLine second.
                                ExportPoly(tableName, pFC, dicPoly, dicLine, dicXtraLine);
                            }
                            else 
                            {
                                this.ReadToTableEnd();
                                FinishImport(GetTargetLayerName(pLayer.LayerName), 0, 0, DateTime.Now - dt);
                            }
                            break;                      
                    }

                
            }
            catch (Exception ex)
            {
                ShowProgress("读取" + tableName + "属性错误" + ex.Message, -1, -1);
            }
        }

        //导入注记属性
        protected virtual void ReadAnnoAttribute()
        {
            // Attaches each row of the ZJ table to the stored annotation with the same element
            // code and identifier, keeping the whole row text; nothing is written to the workspace
            // here. It reads until TABLEEND and returns there.
            CurYSDM = "-1";
            int bsm = -1;
            string msg = string.Empty;
            string ysdm = string.Empty;
            // needImport is computed only when the element code changes and holds for the rows of
            // that code that follow.
            bool needImport = false;

            while (this.ReadLine(out msg))
            {
                if (msg.ToUpper() == "TABLEEND") { return; }

                // The identifier comes from the first column and the element code from the second.
                bsm = GetBsmFromAttriLine(msg);
                ysdm = this.GetYsdmFromAttriLine(msg);
                if (ysdm != CurYSDM)
                {
                    CurYSDM = ysdm;
                    needImport = false;
                    // A dictionary is created for an unknown code so that CurAnnos is never null.
                    // When such rows are imported, each one finds no annotation and is reported.
                    if (!m_AnnoLayers.ContainsKey(CurYSDM))
                    {
                        m_AnnoLayers.Add(CurYSDM, new Dictionary<int, MyAnno>());
                    }
                    CurAnnos = m_AnnoLayers[CurYSDM];
                    MyLayer layer = null;
                    foreach (MyLayer lyr in m_LayerStructs.Values)
                    {
                        if (lyr.YSDM == CurYSDM)
                        {
                            layer = lyr;
                            break;
                        }
                    }
                    // With OnlyMapedLayer set, a code that has no layer, or whose layer is not
                    // mapped, has its rows ignored.
                    if (this.OnlyMapedLayer)
                    {
                        if (LayerMap != null && layer != null)
                        {
                            foreach (MyLayerMap map in m_LayerMap)
                            {
                                if (layer.LayerName == map.SourceLayer)
                                {
                                    needImport = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        needImport = true;
                    }
                }
                if (needImport)
                {
                    if (!CurAnnos.ContainsKey(bsm))
                    {
                        ShowProgress("LOG注记要素缺少注记空间信息，标识码为" + bsm, -1, -1);
                        continue;
                    }
                    else
                    {
                        // The full row, identifier and code included, is stored; ExportAnno later
                        // splits it onto the ZJ fields.
                        CurAnnos[bsm].Attribute = msg;
                    }
                }
            }
        }
        /// <summary>
        /// Consumes rows up to and including TABLEEND, so the attribute reader's next read is the
        /// next table name. Errors are swallowed, and without a TABLEEND the reader ends up at the
        /// end of the file.
        /// </summary>
        protected void ReadToTableEnd()
        {
            try
            {
                string msg = string.Empty;
                while (ReadLine(out msg))
                {
                    if (msg.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        //取出导出到的空间参考
        protected ISpatialReference ExportSpatialReference(esriUnits coordUnit, double scale, int Meridinan, bool hasZoneNum)
        {
            // Maps a unit, scale and central meridian to a Xian 1980 reference. Decimal degrees
            // give the geographic system whatever the meridian. For other units, a scale of
            // exactly 50000 looks the meridian up in the 6-degree table and any other scale in the
            // 3-degree table, with hasZoneNum choosing the Zone variant over the CM variant. An
            // unlisted meridian gives an unknown coordinate system and leaves m_ZoneNum unchanged.
            bool notFind = false;
            ISpatialReference pSR = null;
            ISpatialReferenceFactory pSRFactory = new SpatialReferenceEnvironmentClass();
            // This is only an initial value. Every listed meridian overwrites it, and an unlisted
            // one takes the unknown-system branch instead.
            esriSRProjCS4Type srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_102E;
            if (coordUnit == esriUnits.esriDecimalDegrees)
            {
                //西安80
                pSR = pSRFactory.CreateGeographicCoordinateSystem((int)(esriSRGeoCS3Type.esriSRGeoCS_Xian1980));
            }
            else
            {
                //6度分带
                if (scale == 50000)
                {
                    // 6-degree table: meridians 75 to 135 in steps of 6 map to zones 13 to 23,
                    // i.e. zone = (meridian + 3) / 6, so 117 gives zone 20.
                    switch (Meridinan)
                    {
                        case 75:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_13;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_75E;
                            }
                            // Each matched case also sets m_ZoneNum, which RecError compares with
                            // the zone keys counted in the data.
                            m_ZoneNum = 13;
                            break;
                        case 81:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_14;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_81E;
                            }
                            m_ZoneNum = 14;
                            break;
                        case 87:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_15;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_87E;
                            }
                            m_ZoneNum = 15;
                            break;
                        case 93:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_16;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_93E;
                            }
                            m_ZoneNum = 16;
                            break;
                        case 99:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_17;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_99E;
                            }
                            m_ZoneNum = 17;
                            break;
                        case 105:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_18;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_105E;
                            }
                            m_ZoneNum = 18;
                            break;
                        case 111:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_19;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_111E;
                            }
                            m_ZoneNum = 19;
                            break;
                        case 117:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_20;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_117E;
                            }
                            m_ZoneNum = 20;
                            break;
                        case 123:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_21;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_123E;
                            }
                            m_ZoneNum = 21;
                            break;
                        case 129:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_22;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_129E;
                            }
                            m_ZoneNum = 22;
                            break;
                        case 135:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_23;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_135E;
                            }
                            m_ZoneNum = 23;
                            break;
                        default:
                            notFind = true;
                            break;
                    }
                }
                //3度分带
                else
                {
                    // 3-degree table: meridians 75 to 135 in steps of 3 map to zones 25 to 45,
                    // i.e. zone = meridian / 3, so 117 gives zone 39.
                    switch (Meridinan)
                    {
                        case 75:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_25;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_75E;
                            }
                            m_ZoneNum = 25;
                            break;
                        case 78:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_26;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_78E;
                            }
                            m_ZoneNum = 26;
                            break;
                        case 81:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_27;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_81E;
                            }
                            m_ZoneNum = 27;
                            break;
                        case 84:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_28;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_84E;
                            }
                            m_ZoneNum = 28;
                            break;
                        case 87:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_29;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_87E;
                            }
                            m_ZoneNum = 29;
                            break;
                        case 90:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_30;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_90E;
                            }
                            m_ZoneNum = 30;
                            break;
                        case 93:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_31;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_93E;
                            }
                            m_ZoneNum = 31;
                            break;
                        case 96:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_32;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_96E;
                            }
                            m_ZoneNum = 32;
                            break;
                        case 99:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_33;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_99E;
                            }
                            m_ZoneNum = 33;
                            break;
                        case 102:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_34;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_102E;
                            }
                            m_ZoneNum = 34;
                            break;
                        case 105:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_35;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_105E;
                            }
                            m_ZoneNum = 35;
                            break;
                        case 108:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_36;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_108E;
                            }
                            m_ZoneNum = 36;
                            break;
                        case 111:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_37;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_111E;
                            }
                            m_ZoneNum = 37;
                            break;
                        case 114:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_38;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_114E;
                            }
                            m_ZoneNum = 38;
                            break;
                        case 117:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_39;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_117E;
                            }
                            m_ZoneNum = 39;
                            break;
                        case 120:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_40;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_120E;
                            }
                            m_ZoneNum = 40;
                            break;
                        case 123:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_41;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_123E;
                            }
                            m_ZoneNum = 41;
                            break;
                        case 126:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_42;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_126E;
                            }
                            m_ZoneNum = 42;
                            break;
                        case 129:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_43;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_129E;
                            }
                            m_ZoneNum = 43;
                            break;
                        case 132:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_44;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_132E;
                            }
                            m_ZoneNum = 44;
                            break;
                        case 135:
                            if (hasZoneNum)
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_45;
                            }
                            else
                            {
                                srProj = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_135E;
                            }
                            m_ZoneNum = 45;
                            break;
                        default:
                            notFind = true;
                            break;
                    }
                }
                if (notFind)
                {
                    // An unknown system is also what makes Exe retry with the header values after
                    // a zone-based lookup.
                    pSR = new UnknownCoordinateSystemClass();
                }
                else
                {
                    pSR = pSRFactory.CreateProjectedCoordinateSystem((int)srProj);
                }
            }
            // Every result gets high precision. Decimal degrees get the default resolution and
            // tolerance; all other cases get m_XYResolution of 0.000001 and m_XYTolerance of
            // 0.00001.
            IControlPrecision2 control = pSR as IControlPrecision2;
            ISpatialReferenceResolution resolution = pSR as ISpatialReferenceResolution;
            ISpatialReferenceTolerance tolerance = pSR as ISpatialReferenceTolerance;
            control.IsHighPrecision = true;
            if (coordUnit == esriUnits.esriDecimalDegrees)
            {
                resolution.SetDefaultXYResolution();
                tolerance.SetDefaultXYTolerance();
            }
            else
            {
                resolution.set_XYResolution(true, this.m_XYResolution);
                tolerance.XYTolerance = this.m_XYTolerance;
            }
            return pSR;
        }
        //Fields：建立要素类的字段序列
        protected IFields ExportFields(MyLayer lyr)
        {
            // Builds OBJECTID, a Shape field and the layer's own fields in that order. Failing to
            // make either of the first two returns null, while a layer field whose ToESRIField
            // returns null is just left out.
            try
            {
                if (lyr == null)
                {
                    return null;
                }
                string geomType = lyr.GetLayerTypeStr(lyr.LayerType);
                IFields lyrFields = new FieldsClass();
                IFieldsEdit lyrFieldsEdit = lyrFields as IFieldsEdit;
                IField lyrField = null;
                {
                    lyrField = CreateOIDField("OBJECTID");
                    if (lyrField == null)
                    {
                        return null;
                    }
                    lyrFieldsEdit.AddField(lyrField);
                }
                {
                    // The shape field takes the export reference when set, so the class matches
                    // the features after projection.
                    if (m_ExportSpatialRef != null)
                    {
                        lyrField = CreateShapeField("Shape", geomType, this.m_ExportSpatialRef);
                    }
                    else
                    {
                        lyrField = CreateShapeField("Shape", geomType, this.m_SpatialRef);
                    }

                    if (lyrField == null)
                    {
                        return null;
                    }
                    lyrFieldsEdit.AddField(lyrField);
                }
                {
                    //以下详细描述属性字段                    
                    foreach (MyField field in lyr.Fields)
                    {
                        lyrField = field.ToESRIField();
                        if(lyrField!=null)
                        {
                            lyrFieldsEdit.AddField(lyrField);
                        }
                    }
                }
                return lyrFields;
            }
            catch { return null; }
        }

        /// <summary>
        /// An object ID field with only its type and name set.
        /// </summary>
        protected IField CreateOIDField(string name)
        {
            try
            {
                IField field = new FieldClass();
                IFieldEdit fieldEdit = field as IFieldEdit;
                fieldEdit.Type_2 = esriFieldType.esriFieldTypeOID;
                fieldEdit.Name_2 = name;
                return field;
            }
            catch { return null; }
        }
        /// <summary>
        /// Accepts only POINT, LINE, POLYGON and ANNOTATION, with ANNOTATION mapping to polygon
        /// geometry. Any other type string returns null, which in turn makes ExportFields return
        /// null. The geometry definition has one grid level of size 0.
        /// </summary>
        protected IField CreateShapeField(string name, string type, ISpatialReference pSR)
        {
            try
            {
                IField field = new FieldClass();
                IFieldEdit fieldEdit = field as IFieldEdit;
                fieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;
                IGeometryDef geoDef = new GeometryDefClass();
                IGeometryDefEdit geoDefEdit = geoDef as IGeometryDefEdit;                
                geoDefEdit.SpatialReference_2 = pSR;
                geoDefEdit.GridCount_2 = 1;
                geoDefEdit.set_GridSize(0, 0);
                fieldEdit.GeometryDef_2 = geoDef;
                switch (type)
                {
                    case "POINT":
                        geoDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPoint;
                        break;
                    case "LINE":
                        geoDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPolyline;
                        break;
                    case "POLYGON":
                        geoDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPolygon;
                        break;
                    case "ANNOTATION":
                         geoDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPolygon;
                        break;
                    default:
                        return null;                       
                }
                fieldEdit.Name_2 = name;
                return field;
            }
            catch { return null; }
        }
        //释放Com对象
        protected bool ReleaseComObject(object o)
        {
            // Releases the object through ComReleaser. Setting o to null affects only the local
            // parameter, so the caller's reference remains.
            try
            {
                ComReleaser.ReleaseCOMObject(o);
                o = null;
                return true;
            }
            catch { return false; }
        }
        //开始编辑会话
        protected bool StartEditing()
        {
            // Starts an edit session without undo/redo if none is running, ends any open edit
            // operation and then starts a new one, so the caller always gets a fresh operation.
            try
            {
                IWorkspaceEdit2 wes = this.Workspace as IWorkspaceEdit2;
                if (!wes.IsBeingEdited())
                {
                    wes.StartEditing(false);
                }
                if (wes.IsInEditOperation)
                {
                    wes.StopEditOperation();
                }
                wes.StartEditOperation();
                return true;
            }
            catch (Exception e)
            {
                ShowProgress("开始编辑会话失败：" + e.Message,-1,-1);
                return false;
            }
        }
        //结束编辑会话
        protected bool StopEditing()
        {
            // Ends any open edit operation, then stops the session with its edits saved.
            try
            {
                IWorkspaceEdit2 wes = this.Workspace as IWorkspaceEdit2;
                if (wes.IsInEditOperation)
                {
                    wes.StopEditOperation();
                }
                if (wes.IsBeingEdited())
                {
                    wes.StopEditing(true);
                }

                return true;
            }
            catch (Exception e)
            {
                ShowProgress("结束编辑会话失败：" + e.Message, -1, -1);
                return false;
            }
        }
        //删除要素
        protected void DeleteAllFeatures(IFeatureClass pFC, bool inEditingSession)
        {
            // Deletes every feature one at a time through a search cursor with no filter. With
            // inEditingSession, the deletes run inside an edit operation that is stopped and saved
            // afterwards. A failure to start editing is reported, and the deletes still run.
            try
            {
                if (pFC == null)
                {
                    return;
                }
                IWorkspaceEdit pWSEdit = null;
                bool InEditOperation = false;
                try
                {
                    if (inEditingSession)
                    {
                        IDataset temp = pFC as IDataset;
                        pWSEdit = temp.Workspace as IWorkspaceEdit;
                        if (!pWSEdit.IsBeingEdited())
                        {
                            pWSEdit.StartEditing(false);
                        }
                        pWSEdit.StartEditOperation();
                        InEditOperation = true;
                    }
                }
                catch(Exception e)
                {
                    ShowProgress("开始编辑会话失败：" + e.Message, -1, -1);
                }
                // A null filter returns every feature of the class.
                IFeatureCursor pFCur 
                    = pFC.Search(null, false);
                IFeature pFeature = null;
                while ((pFeature = pFCur.NextFeature()) != null)
                {
                    pFeature.Delete();
                }
                ComReleaser.ReleaseCOMObject(pFCur);
                pFCur = null;
                try
                {
                    if (inEditingSession)
                    {
                        if (InEditOperation)
                        {
                            pWSEdit.StopEditOperation();
                            pWSEdit.StopEditing(true);
                        }
                    }
                }
                catch (Exception e)
                {
                    ShowProgress("结束编辑会话失败：" + e.Message, -1, -1);
                }
            }
            catch (COMException pEx)
            {
                ShowProgress("删除图层要素失败:" + pEx.Message + " 错误代码:" + pEx.ErrorCode, -1, -1);
            }
            catch (Exception pEx)
            {
                ShowProgress("删除图层要素失败:" + pEx.Message, -1, -1);
            }


        }


        /// <summary>
        /// Turns off archiving and versioning first. A failure there is kept in errMsg while the
        /// delete is still attempted, and a delete failure appends its own message.
        /// </summary>
        protected bool DeleteFeatureClass(ref IFeatureClass pFeatureClass, ref string errMsg)
        {
            try
            {
                errMsg = string.Empty;
                DisableVersioningAndArchiving(ref pFeatureClass, ref errMsg);
                IDataset pDs = (IDataset)pFeatureClass;
                pDs.Delete();
                return true;
            }
            catch (Exception ex)
            {
                errMsg += ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Disables archiving if it is on, then unregisters the class from versioning if it is
        /// registered. A class that does not support these interfaces fails the cast and returns
        /// false with the message.
        /// </summary>
        protected bool DisableVersioningAndArchiving(ref IFeatureClass featureClass, ref string errMsg)
        {
            try
            {
                bool bIsReigster = false;
                bool bHasMadeEdits = false;
                IVersionedObject3 pVObj = (IVersionedObject3)featureClass;
                IArchivableObject pAObj = (IArchivableObject)pVObj;
                if (pAObj.IsArchiving)
                {
                    pAObj.DisableArchiving(true, false);
                }
                pVObj.GetVersionRegistrationInfo(out bIsReigster, out bHasMadeEdits);
                if (bIsReigster)
                {
                    pVObj.UnRegisterAsVersioned3(false);
                }
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }
        //激发事件
        protected void ShowProgress(string msg, int total, int current)
        {
            // Raises OnShowProgress with the current thread as sender. Callers pass -1 and -1 for
            // a plain message, an empty message with a total and count for progress, and 2 and 2
            // for some export errors.
            if (this.OnShowProgress != null)
                this.OnShowProgress(Thread.CurrentThread, new ShowProgressArgs(total, current, msg));
        }

        protected void ShowProgress(string msg)
        {
            ShowProgress(msg, -1, -1);
        }

        /// <summary>
        /// These helpers raise their events only when a handler is attached.
        /// </summary>
        protected void FinishImport(string layerName, int totalCount, int successCount, TimeSpan ts)
        {
            if (this.OnLayerImpFinish != null)
            {
                this.OnLayerImpFinish(layerName, totalCount, successCount, ts);
            }
        }

        protected void StartImport(string layerName, int totalCount)
        {
            if (this.OnLayerImpStart != null)
            {
                this.OnLayerImpStart(layerName, totalCount);
            }
        }

        protected void CheckLayerField(string layerName, LayerCheckArgs e)
        {
            if (this.OnLayerFieldCheck != null)
            {
                this.OnLayerFieldCheck(layerName, e);
            }
        }

        protected void BeforeLayerImport(string layerName, BeforeLayerImpArgs e)
        {
            if (this.OnBeforeLayerImp != null)
            {
                this.OnBeforeLayerImp(layerName, e);
            }
        }

        protected void LayerCreated(string layerName, bool success, string msg)
        {
            if (this.OnLayerCreated != null)
            {
                this.OnLayerCreated(layerName, success, msg);
            }
        }

        /// <summary>
        /// Without a handler, callers keep overwrite at the false they set, so existing layers are
        /// skipped.
        /// </summary>
        protected void LayerExist(string layerName, LayerExistArgs e)
        {
            if (this.OnLayerExist != null)
            {
                this.OnLayerExist(layerName, e);
            }
        }

        protected void SkipLayer(string layerName)
        {
            if (this.OnLayerSkiped != null)
            {
                this.OnLayerSkiped(layerName);

            }
        }

        protected void OverwriteLayer(string layerName)
        {
            if (this.OnLayerOverwrited != null)
            {
                this.OnLayerOverwrited(layerName);
            }
        }

        #endregion

        /// <summary>
        /// 清理资源
        /// </summary>
        protected virtual void ClearResource()
        {
            // Closes and drops the reader, empties every geometry dictionary, the Cur caches,
            // m_Features and m_AttrTables, and then forces a collection. m_LayerStructs, DicDH,
            // Errors and the TOPO1 tallies are left intact, so layer results and reports stay
            // readable after Exe.
            try
            {
                if (m_StreamReader != null)
                {
                    m_StreamReader.Close();
                    m_StreamReader.Dispose();
                    m_StreamReader = null;
                }                
                if (m_PointLayers != null)
                {
                    foreach (string ysdm in m_PointLayers.Keys)
                    {
                        m_PointLayers[ysdm].Clear();
                    }
                    m_PointLayers.Clear();
                }
                if (m_PolygonLayers != null)
                {
                    foreach (string ysdm in m_PolygonLayers.Keys)
                    {
                        m_PolygonLayers[ysdm].Clear();
                    }
                    m_PolygonLayers.Clear();
                }
                if (m_LineLayers != null)
                {
                    foreach (string ysdm in m_LineLayers.Keys)
                    {
                        m_LineLayers[ysdm].Clear();
                    }
                    m_LineLayers.Clear();
                }
                if (m_AnnoLayers != null)
                {
                    foreach (string ysdm in m_AnnoLayers.Keys)
                    {
                        m_AnnoLayers[ysdm].Clear();
                    }
                    m_AnnoLayers.Clear();
                }

                if (CurAnnos!=null)
                {
                    CurAnnos.Clear();
                }
                if (CurLines != null)
                {
                    CurLines.Clear();
                }
                if (CurPoints != null)
                {
                    CurPoints.Clear();
                }
                if (CurPolygons != null)
                {
                    CurPolygons.Clear();
                }
                // m_Features is only cleared here and is never filled in this class.
                if (m_Features != null)
                {
                    m_Features.Clear();                    
                }
                if (m_AttrTables != null)
                {
                    m_AttrTables.Clear();
                    
                }
                GCCollect();
            }
            catch (Exception ex)
            {
                ShowProgress("清理内存出错：" + ex.Message, -1, -1);
            }
        }

        #region GetMethod
        /// <summary>
        /// 创建图层
        /// </summary>
        /// <param name="vctFeatCode"></param>
        /// <param name="vctFeatName"></param>
        /// <param name="vctGeomType"></param>
        /// <param name="vctTableNames"></param>
        /// <returns></returns>
        private MyLayer ConstructLayer(string vctFeatCode, string vctFeatName, string vctGeomType, string vctTableNames)
        {
            // Turns one feature code line into a MyLayer, resolving a standard code and alias
            // through LayerNameTrans in four passes that stop at the first success. The passes
            // are: the first table name as a code (skipped for ZJ); the feature name as a code or
            // as a name; the first table name as a code again (which can match ZJ); and, with
            // IsStandardTDLY, the feature code against the entries' element codes. If none
            // matches, name and alias stay the feature name and IsStdLayer stays false.
            if (vctFeatCode == null)
            {
                vctFeatCode = "";
            }
            else
            {
                vctFeatCode = vctFeatCode.Trim();
            }
            if (vctFeatName == null)
            {
                vctFeatName = "";
            }
            else
            {
                vctFeatName = vctFeatName.Trim();
            }
            if (vctGeomType == null)
            {
                vctGeomType = "";
            }
            else
            {
                vctGeomType = vctGeomType.Trim();
            }
            if (vctTableNames == null)
            {
                vctTableNames = "";
            }
            else
            {
                vctTableNames = vctTableNames.Trim();
            }
            MyLayer layer = new MyLayer();
            layer.YSDM = vctFeatCode;
            layer.IsStdLayer = false;
            string layerName = vctFeatName;
            string layerAlias = vctFeatName;
            string attrName = "";
            // Empty parts from trailing or repeated commas are dropped. The first name becomes the
            // attribute table and the rest become ExtAttriNames.
            List<string> tableNames = GetStrList(vctTableNames, ',');
            if (tableNames.Count > 0)
            {
                attrName = tableNames[0];
                tableNames.RemoveAt(0);
            }
            bool find = false;
            foreach (CodeName cName in LayerNameTrans)
            {
                // With ZJ as the first table this pass is skipped, so the feature name gets a
                // chance in pass two before ZJ itself can match in pass three.
                if (attrName != "ZJ")
                {
                    if (cName.Code == attrName)
                    {
                        layerName = cName.Code;
                        layerAlias = cName.Name;
                        layer.IsStdLayer = true;
                        find = true;
                        break;
                    }
                }
            }
            if (!find)
            {
                foreach (CodeName cName in LayerNameTrans)
                {
                    // Matching a code keeps the name and takes the entry's alias. Matching a name
                    // swaps in the code and keeps that name as the alias, so a feature name equal
                    // to the name registered for XZQ becomes layer XZQ.
                    if (cName.Code == layerName)
                    {
                        layerAlias = cName.Name;
                        layer.IsStdLayer = true;
                        break;
                    }
                    if (cName.Name == layerName)
                    {
                        layerName = cName.Code;
                        layer.IsStdLayer = true;
                        break;
                    }
                }
            }
            
            if (!layer.IsStdLayer)
            {
                foreach (CodeName cName in LayerNameTrans)
                {
                    if (cName.Code == attrName)
                    {
                        layerName = cName.Code;
                        layerAlias = cName.Name;
                        layer.IsStdLayer = true;
                        break;
                    }
                }
            }

            // Last resort, matching the feature code against element codes. The first entry in
            // table order wins, so a feature code shared by a base layer and its update layer
            // resolves to the base layer.
            if (!layer.IsStdLayer && IsStandardTDLY)
            {
                foreach (CodeName cName in LayerNameTrans)
                {
                    if (cName.YSDM != "" && cName.YSDM == vctFeatCode)
                    {
                        layerName = cName.Code;
                        layerAlias = cName.Name;
                        layer.IsStdLayer = true;
                        break;
                    }
                }
            }
           
            layer.AttriName = attrName;
            layer.ExtAttriNames = tableNames;
            layer.LayerAliasName = layerAlias;
            layer.LayerName = layerName;
            // When GetLayerType returns enumLayerTypeAny, the layer carries a message naming the
            // unrecognised type.
            layer.LayerType = layer.GetLayerType(vctGeomType);
            if (layer.LayerType == EnumLayerType.enumLayerTypeAny)
            {
                layer.Message = "无法识别的要素类型：" + vctGeomType;
            }
            
            return layer;
        }

        /// <summary>
        /// 获取字符列表
        /// </summary>
        /// <param name="str"></param>
        /// <param name="seperate"></param>
        /// <returns>List(of String)</returns>
        private static List<string> GetStrList(string str, char seperate)
        {
            // Splits on the separator and drops empty parts, so DLTB,,X, gives DLTB and X.
            List<string> strList = new List<string>();
            if (str != null)
            {
                foreach (string s in str.Split(seperate))
                {
                    if (s != null && s != string.Empty)
                    {
                        strList.Add(s);
                    }
                }
            }
            return strList;
        }
        #endregion
        /// <summary>
        /// 面状要素对应线状要素图层名
        /// </summary>
        /// <param name="polygonLayer"></param>
        /// <returns></returns>
        protected static string GetLineLayer(string polygonLayer)
        {
            // Returns the paired line layer code, or an empty string when the polygon layer has no
            // pair.
            if (PolyAndLinePair.ContainsKey(polygonLayer))
            {
                return PolyAndLinePair[polygonLayer];
            }
            return "";
        }

        /// <summary>
        /// Returns the target of the first map entry whose source equals the given name. It returns
        /// the name itself when no entry matches or the map is null.
        /// </summary>
        public string GetTargetLayerName(string orgLayerName)
        {
            string target = orgLayerName;
            if (m_LayerMap != null)
            {
                foreach (MyLayerMap map in m_LayerMap)
                {
                    if (map.SourceLayer == orgLayerName)
                    {
                        target = map.TargetLayer;
                        break;
                    }
                }
            }
            return target;
        }

        #region 记录带号及topo1错误
        /// <summary>
        /// 记录带号信息
        /// </summary>
        /// <param name="x"></param>
        protected void RecDH(ref double x)
        {
            // Reads the zone prefix from the integer part of X. Eight digits mean the first two
            // are the zone, so 39512345.6 records zone 39 and sets m_bHasZoneNum. Any other length
            // records the empty key and clears the flag, so 512345.6 counts as having no zone.
            // Each call adds one to that key's count in DicDH.
            m_CurDH = ((int)x).ToString();
            if (m_CurDH.Length == 8)
            {
                m_CurDH = m_CurDH.Substring(0, 2);
                m_bHasZoneNum = true;
            }
            else
            {
                m_CurDH = "";
                m_bHasZoneNum = false;
            }
            if (!DicDH.ContainsKey(m_CurDH))
            {
                DicDH.Add(m_CurDH, 0);
            }
            DicDH[m_CurDH] = DicDH[m_CurDH] + 1;
            // The unit is fixed by the first value seen while m_Unit is unknown: 0 to 180
            // inclusive means decimal degrees and anything else metres. Later values do not change
            // it.
            if (m_Unit == esriUnits.esriUnknownUnits)
            {
                if (x >= 0 && x <= 180)
                {
                    m_Unit = esriUnits.esriDecimalDegrees;
                }
                else
                {
                    m_Unit = esriUnits.esriMeters;
                }
            }
        }
        /// <summary>
        /// 记录Topo1错误
        /// </summary>
        /// <param name="polyBSM"></param>
        /// <param name="polyYSDM"></param>
        /// <param name="lineBSM"></param>
        protected void RecTopo1(int polyBSM, string polyYSDM, int lineBSM)
        {
            // Counts polygons of three element codes that reference a positive line identifier
            // missing from the paired line code. A polygon whose identifier is already listed is
            // not counted again, and the first MaxTopoErrBSMCount such identifiers per layer are
            // kept for the report. The code pairs are the element codes given in LayerNameTrans
            // for DLTB and DLJX, XZQ and XZQJX, and ZD and JZX.
            try
            {
                string lineYSDM = string.Empty;
                string layerName = string.Empty;
                // Separators (0) and reversed references (negative) are not checked.
                if (lineBSM <= 0) { return; }
                if (polyYSDM == "2001010100")
                {
                    lineYSDM = "2001040000";
                    layerName = "地类图斑(DLTB)";
                }
                else if (polyYSDM == "1000600100")
                {
                    lineYSDM = "1000600200";
                    layerName = "行政区(XZQ)";
                }
                else if (polyYSDM == "2006010100")
                {
                    lineYSDM = "2006020100";
                    layerName = "宗地(ZD)";
                }
                else
                {
                    return;
                }
                //里面没有标识码或者没有对应的ysdm
                if (!m_LineLayers.ContainsKey(lineYSDM) || !m_LineLayers[lineYSDM].ContainsKey(lineBSM))
                {
                    // The first error for a layer creates both its count and its identifier list;
                    // later ones add to them.
                    if (DicTopo1Err.ContainsKey(layerName))
                    {
                        if (!DicTopo1BSM[layerName].Contains(polyBSM))
                        {
                            DicTopo1Err[layerName] = DicTopo1Err[layerName] + 1;
                            if (DicTopo1BSM[layerName].Count < MaxTopoErrBSMCount)
                            {
                                DicTopo1BSM[layerName].Add(polyBSM);
                            }
                        }
                    }
                    else
                    {
                        DicTopo1Err.Add(layerName, 1);
                        List<int> lst = new List<int>();
                        lst.Add(polyBSM);
                        DicTopo1BSM.Add(layerName, lst);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 记录错误
        /// </summary>
        public void RecError()
        {
            // Turns the tallies into messages. A mix of zones, or of zoned and unzoned
            // coordinates, and a single zone that differs from m_ZoneNum go to both Errors and
            // ShowProgress. The per-layer TOPO1 counts go only to ShowProgress.
            try
            {
                // More than one key means several zones, or zoned and unzoned data together. For
                // example, with 300 under key 39 and 100 under the empty key, the total is 400,
                // zone 39 has 75%, and the unzoned share is 100 - 75 = 25%.
                if (DicDH.Count > 1)
                {
                    bool hasNoZone = false;
                    if (DicDH.ContainsKey(""))
                    {
                        hasNoZone = true;
                    }
                    List<string> keys = new List<string>();
                    List<double> rates = new List<double>();
                    long total = 0;
                    foreach (KeyValuePair<string, long> kv in DicDH)
                    {
                        total += kv.Value;
                        if (kv.Key != "")
                        {
                            keys.Add(kv.Key);
                        }
                    }
                    keys.Sort();
                    StringBuilder sb = new StringBuilder();
                    long count = 0;
                    double rate = 0;
                    double rateSum = 0;
                    for (int i = 0; i < keys.Count; i++)
                    {
                        count = DicDH[keys[i]];
                        // Shares are rounded to two decimals before they are summed.
                        rate = Math.Round(((double)count / total) * 100.0, 2);
                        rateSum += rate;
                        rates.Add(rate);
                        sb.Append(keys[i]);
                        sb.Append("，");
                    }
                    if (sb.Length > 0)
                    {
                        // Drops the full-width comma appended after the last zone key.
                        sb.Length -= 1;
                    }
                    string str = sb.ToString();
                    sb.Length = 0;
                    if (hasNoZone)
                    {
                        sb.Append("VCT中既包含带带号（" + str + "）的数据，又包含不带带号的数据，其中");
                    }
                    else
                    {
                        sb.Append("VCT中既包含多个带号（" + str + "）的数据，其中");
                    }
                    
                    for (int i = 0; i < keys.Count; i++)
                    {
                        sb.Append(keys[i]);
                        sb.Append("带数据所占比例为");
                        sb.Append(rates[i]);
                        sb.Append("%，");
                    }
                    // Rounding can push the sum of the shares slightly past 100, so it is capped
                    // before the unzoned remainder is taken.
                    if (rateSum > 100)
                    {
                        rateSum = 100;
                    }
                    if (hasNoZone)
                    {
                        // The share without a zone number is whatever remains of 100%. rateSum is
                        // capped at 100, because rounding can push the sum slightly past it.
                        sb.Append("不带带号的数据所占比例为" + Math.Round(100 - rateSum, 2) + "%。");
                    }
                    else
                    {
                        sb.Length -= 1;
                        sb.Append("。");
                    }
                    Errors.Add(new ErrorObj("VCT数据错误", sb.ToString()));
                    this.ShowProgress(sb.ToString(), -1, -1);
                }
                // A single zone key is compared with m_ZoneNum as text. m_ZoneNum is 0 until
                // ExportSpatialReference matches a meridian.
                if (DicDH.Count == 1 && !DicDH.ContainsKey(""))
                {
                    string onlyStr=string.Empty;
                    foreach (string s in DicDH.Keys)
                    {
                        if (s != m_ZoneNum.ToString())
                        {
                            onlyStr = string.Format("中央经线所在带号与实际坐标数据的带号不匹配，前者为{0}，后者为{1}",m_ZoneNum,s);
                            Errors.Add(new ErrorObj("VCT数据错误", onlyStr));
                            this.ShowProgress(onlyStr, -1, -1);
                        }
                    }
                }
                long cnt = 0;
                string msg;
                StringBuilder bsmText;
                bool hasMore;
                // Each TOPO1 message names the layer and its count, followed by up to
                // MaxTopoErrBSMCount polygon identifiers.
                foreach (string s in DicTopo1Err.Keys)
                {
                    cnt = DicTopo1Err[s];
                    msg = s + "存在不符合TOPO1描述的要素" + cnt + "个";
                    bsmText = new StringBuilder();
                    hasMore = false;
                    if (DicTopo1BSM.ContainsKey(s))
                    {
                        // hasMore is true when more polygons were counted than identifiers were
                        // kept, and it adds an ellipsis after the listed identifiers.
                        hasMore = cnt > DicTopo1BSM[s].Count;
                        foreach (int bsm in DicTopo1BSM[s])
                        {
                            bsmText.Append(bsm);
                            bsmText.Append(',');
                        }
                    }
                    // bsmText ends with a comma whenever it is non-empty, so a length above 1
                    // means at least one identifier; that trailing comma is removed.
                    if (bsmText.Length > 1)
                    {
                        bsmText.Length -= 1;
                        msg += ",标识码有" + bsmText.ToString();
                        if (hasMore)
                        {
                            msg += "...";
                        }
                    }
                    this.ShowProgress(msg, -1, -1);
                }
            }
            catch
            {
            }            
        }
        #endregion

        protected enum enumReportType
        {
            rtInform=0,
            rtError,
            rtWarning
        }
        //内存收集器
        protected bool GCCollect()
        {
            // Collects, waits for pending finalizers and repeats, so objects that were reachable
            // only until their finalizer ran are reclaimed in the second pass. It is called before
            // each large section and during cleanup.
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
  
   
}
