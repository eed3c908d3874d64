/*
 * Reads a VCT text exchange file and loads its points, lines, polygons and annotation into an
 * ArcGIS feature workspace. Exe first scans the whole file once with a private reader to record
 * where the point section and each attribute table lie. It then drives the primary reader forward
 * through the header, feature code, table structure and geometry sections, caching each kept
 * record by feature code and id. The attribute section is read last: for every table belonging to
 * a selected layer a feature class is opened or created and the rows are joined by id to the
 * cached geometry, with polygons rebuilt from cached boundary lines, while the ZJ rows are
 * attached to cached text that ExportAnnosClass then writes as annotation classes. The layer
 * dictionary, both readers, the Cur* fields and the header settings are shared between these steps
 * and are only filled correctly in this call order, and all messages and progress leave through
 * the events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ADF;

namespace VCTBiz
{
    /// <summary>
    /// Implements IRead2Mdb for one file. The path is given to the constructor, and the layer
    /// structures and geometry caches are rebuilt by Init, which both the constructor and
    /// ReadLayers call. An instance holds open file readers from construction until ClearResource
    /// or ReadLayers closes them.
    /// </summary>
    public  class VCTReader2:IRead2Mdb 
    {
        #region Variant
        #region Public

        /// <summary>
        /// Separates key from value in header lines. A header line must split into exactly two
        /// parts on this character, so a line whose value holds a second colon is rejected as
        /// malformed and the header fails.
        /// </summary>
        private const char m_HeadDelimiter = ':';

        /// <summary>
        /// VCT 文件
        /// </summary>
        string m_VctFile = string.Empty;

        #region Layer Struct

        /// <summary>
        /// Layer definitions from the feature code section, keyed by the feature code as it appears
        /// in the file. Geometry records carry that code on their second line, which is how each
        /// record finds its layer. Only layers accepted by IsNeedRead are stored, and the first
        /// definition of a code wins.
        /// </summary>
        protected Dictionary<string, MyLayer> m_LayerStructs;

        /// <summary>
        /// 图层名/图层
        /// </summary>
        private Dictionary<string, MyFeatureClass> m_Features;

        /// <summary>
        /// 属性表
        /// </summary>
        private Dictionary<string, MyAttrTable> m_AttrTables;

        #endregion

        #region Layer Objects

        /// <summary>
        /// 点层
        /// </summary>
        protected Dictionary<string, Dictionary<int, MyPoint>> m_PointLayers = new Dictionary<string, Dictionary<int, MyPoint>>();

        /// <summary>
        /// 线层
        /// </summary>
        protected Dictionary<string, Dictionary<int, MyLine>> m_LineLayers = new Dictionary<string, Dictionary<int, MyLine>>();

        /// <summary>
        /// 面层
        /// </summary>
        protected Dictionary<string, Dictionary<int, MyPolygon>> m_PolygonLayers = new Dictionary<string, Dictionary<int, MyPolygon>>();

        /// <summary>
        /// 注记层
        /// </summary>
        protected Dictionary<string, Dictionary<int, MyAnno>> m_AnnoLayers = new Dictionary<string, Dictionary<int, MyAnno>>();

        #endregion

       
        /// <summary>
        /// Configuration keyword string handed unchanged to every CreateFeatureClass call, whether
        /// the class is created in the feature dataset or directly in the workspace.
        /// </summary>
        protected string m_ConfigKeywords = string.Empty ;

        /// <summary>
        /// Source-to-target layer name pairs. GetTargetLayerName renames output classes through
        /// this list, and with OnlyMapedLayer set it also decides which layers are read in
        /// IsNeedRead and exported in ReadTableAttribute.
        /// </summary>
        protected List<MyLayerMap> m_LayerMap = new List<MyLayerMap>();

        #region Event
        /// <summary>
        /// layer已经存在时触发 立即导出/忽略
        /// </summary>
        private LayerExistHandler m_LayerExist;

        /// <summary>
        /// 汇报进度
        /// </summary>
        private ShowProgressHandler m_ShowProgress;

        /// <summary>
        /// 图层创建成功后触发
        /// </summary>
        private LayerCreatedHandler m_LayerCreated;

        /// <summary>
        /// 图层对象导出完成后触发
        /// </summary>
        private LayerImpFinishedHandler m_LayerImpFinish;

        /// <summary>
        /// 开始导入一个图层时触发
        /// </summary>
        private LayerImpStartHandler m_LayerImpStart;

        #endregion
        #endregion
        #region Private

        /// <summary>
        /// Central meridian from the header's MERIDINAN or MERIDIAN entry, truncated to an integer.
        /// The -1 default matches no case in ExportSpatialReference, so a file without this entry
        /// yields an unknown coordinate system for a projected unit.
        /// </summary>
        private int m_Meridinan = -1;
        private string m_sVctPath = string.Empty;

        /// <summary>
        /// Reads the file sequentially, section by section. Every Read* and Export* method
        /// continues from wherever the previous one left this reader, so the call order in ReadData
        /// and Exe, and each table handler consuming rows through its TABLEEND, keep the reader
        /// aligned.
        /// </summary>
        private VCTTextReader m_PrimReader;
        /// <summary>
        /// Second cursor over the same file, used only by ReadVCTPoint to step through a layer's
        /// attribute rows while the primary reader stays in the point section.
        /// </summary>
        private VCTTextReader m_SecondReader;
        /// <summary>
        /// Field delimiter for geometry, table structure and attribute lines, and also for the
        /// annotation style string. The header's SEPARATOR entry sets it to a comma whatever value
        /// the entry holds.
        /// </summary>
        private char m_Delimiter = ',';
        /// <summary>
        /// Whether projected X coordinates carry a zone prefix. ReadVCTLine may change it from the
        /// first kept line, and ExportSpatialReference uses it to pick the zone-numbered system
        /// over the central-meridian one.
        /// </summary>
        private bool m_bHasZoneNum = true;
        private VCTHelper m_VCTHelper = new VCTHelper();

        /// <summary>
        /// Line positions recorded by ReadPositionInfo in the reader's CurrentPosition numbering:
        /// each Begin is the line after its marker and each End is the marker line itself.
        /// ReadVCTPoint seeks to PointBegin and stops at PointEnd.
        /// </summary>
        private int PointBegin;
        private int PointEnd;
        private int LineBegin;
        private int LineEnd;
        private int PolygonBegin;
        private int PolygonEnd;
        private int AnnotationBegin;
        private int AnnotationEnd;
        private int AttributeBegin;
        private int AttributeEnd;

        /// <summary>
        /// Per-section working state. CurYSDM holds the feature code of the record being read,
        /// CurLayer its layer definition or null when that code was not kept, and the Cur*
        /// dictionaries the cache receiving records of that code. They are looked up again only
        /// when the code differs from the previous record; a code that returns later finds its
        /// existing cache through ContainsKey.
        /// </summary>
        private Dictionary<int, MyPoint> CurPoints;
        private MyLayer CurLayer;
        private Dictionary<int, MyLine> CurLines;
        private Dictionary<int, MyPolygon> CurPolygons;
        private Dictionary<int, MyAnno> CurAnnos;
        /// <summary>
        /// The "-1" sentinel is put back at the start of each section so that the first record of
        /// the section always triggers the layer lookup.
        /// </summary>
        private string CurYSDM = "-1";

        /// <summary>
        /// Insert cursors are flushed after every this many inserted features and once more when a
        /// layer is finished.
        /// </summary>
        private int m_FlushCount = 5000;
        /// <summary>
        /// A progress event is raised every this many attribute rows or annotations; with the
        /// default 100 that is after rows 100, 200, 300 and so on.
        /// </summary>
        private int m_TrigerEventCount = 100;

        public bool DelExist;
        public bool InEditingSession;

        #region Parser

        #region Head
        /// <summary>
        /// Extent from the header. Each value starts at double.MinValue until its MINX, MINY, MAXX
        /// or MAXY entry is read, and an entry that does not parse becomes NaN.
        /// </summary>
        private double m_MaxX = double.MinValue;
        private double m_MinX = double.MinValue;
        private double m_MinY = double.MinValue;
        private double m_MaxY = double.MinValue;
        /// <summary>
        /// Map units for the spatial reference choice and the annotation reference scale. It is
        /// meters by default or from UNIT:M, and ReadVCTLine switches it to decimal degrees when an
        /// X coordinate has a three-digit integer part.
        /// </summary>
        private esriUnits m_Unit = esriUnits.esriMeters;
        /// <summary>
        /// Reference scale from the header's SCALE entry. Exactly 50000 selects the 6-degree zones
        /// in ExportSpatialReference and any other value the 3-degree zones; it also becomes the
        /// reference scale of every annotation class.
        /// </summary>
        private double m_Scale = 10000;
        /// <summary>
        /// Set once the first kept line has been inspected, so the zone detection in ReadVCTLine
        /// runs at most once per instance even across several calls.
        /// </summary>
        private bool m_flagKnownZoneNum = false;//是否确定了带号
        #endregion

        #region Feature Code
        #endregion

        #region Table Struct
        #endregion

        public string ConfigKeywords 
        {
            get { return m_ConfigKeywords; }

            set { m_ConfigKeywords = value; }
        }


        #endregion

        #endregion

        /// <summary>
        /// 数据集名称
        /// </summary>
        protected string m_FeatureDatasetName = "";

        /// <summary>
        /// 导出工作空间
        /// </summary>
        protected IFeatureWorkspace m_Workspace;

        /// <summary>
        /// 导出用空间参考
        /// </summary>
        protected ISpatialReference m_ExportSpatialRef;
        /// <summary>
        /// When true, ConstructPolygon passes each rebuilt polygon through SimplifyEx before
        /// returning it.
        /// </summary>
        protected bool m_Simplify;

        #endregion

        #region Construstor

        /// <summary>
        /// Stores the path and calls Init, which opens both readers at once, so the file is opened
        /// from construction on. Init reports its own failure through LogMsg instead of throwing.
        /// </summary>
        public VCTReader2(string vctFilePath)
        {
            this.VctFile = vctFilePath;
            Init();
        }

        #endregion

        #region Property
        #region New

        /// <summary>
        /// The event accessors are marked Synchronized, so adding or removing a handler locks on
        /// this instance. The handlers are raised by ShowProgress, StartImport, FinishImport and
        /// the class creation methods.
        /// </summary>
        public event LayerExistHandler OnLayerExist
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { this.m_LayerExist += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { this.m_LayerExist -= value; }
        }

        /// <summary>
        /// Every message and every progress step arrives through this event. LogMsg sends text with
        /// total and current both -1, the export loops send empty text with real counts, and some
        /// export errors send text with total and current both 2.
        /// </summary>
        public event ShowProgressHandler OnShowProgress
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { this.m_ShowProgress += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { this.m_ShowProgress -= value; }
        }

        /// <summary>
        /// Raised with the class name only after an existing class was deleted and recreated
        /// because a LayerExist handler asked to overwrite it; a class created for a name that did
        /// not exist raises nothing.
        /// </summary>
        public event LayerCreatedHandler OnLayerCreated
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { this.m_LayerCreated += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { this.m_LayerCreated -= value; }
        }

        /// <summary>
        /// Raised by FinishImport after an export loop with the planned count, which is the number
        /// of cached geometries, the number actually inserted and the elapsed time.
        /// </summary>
        public event LayerImpFinishedHandler OnLayerImpFinish
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { this.m_LayerImpFinish += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { this.m_LayerImpFinish -= value; }
        }

        /// <summary>
        /// Raised by StartImport before an export loop with the target class name and the number of
        /// cached geometries, which can differ from the number of attribute rows that follow.
        /// </summary>
        public event LayerImpStartHandler OnLayerImpStart
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { this.m_LayerImpStart += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { this.m_LayerImpStart -= value; }
        }


        #endregion

        public string VctFile
        {
            get { return m_VctFile; }
            set { m_VctFile = value; }
        }

        /// <summary>
        /// Exposes the layer dictionary. Init replaces it with a new instance, so a reference taken
        /// before ReadLayers goes stale; ReadVCTFeatureCode clears and refills the current one.
        /// </summary>
        public Dictionary<string, MyLayer> LayerStructs
        {
            get { return m_LayerStructs; }
            set { m_LayerStructs = value; }
        }

        public Dictionary<string, MyFeatureClass> Features
        {
            get { return m_Features; }
            set { m_Features = value; }
        }

        public Dictionary<string, MyAttrTable> AttrTables
        {
            get { return m_AttrTables; }
            set { m_AttrTables = value; }
        }

        /// <summary>
        /// The geometry caches are filled by the ReadVCT* geometry methods, keyed by feature code
        /// and then by the record's id. ClearResource empties them at the end of Exe.
        /// </summary>
        public Dictionary<string, Dictionary<int, MyPoint>> PointLayers
        {
            get { return m_PointLayers; }
            set { m_PointLayers = value; }
        }

        public Dictionary<string, Dictionary<int, MyLine>> LineLayers
        {
            get { return m_LineLayers; }
            set { m_LineLayers = value; }
        }

        public Dictionary<string, Dictionary<int, MyPolygon>> PolygonLayers
        {
            get { return m_PolygonLayers; }
            set { m_PolygonLayers = value; }
        }

        public Dictionary<string, Dictionary<int, MyAnno>> AnnoLayers
        {
            get { return m_AnnoLayers; }
            set { m_AnnoLayers = value; }
        }

        /// <summary>
        /// Reads only the header, feature code and table structure sections, which is enough to
        /// list the layers a file offers without touching geometry or any workspace. Init runs
        /// first, so every call starts from fresh readers and dictionaries. A failing stage yields
        /// an empty list rather than null.
        /// </summary>
        public List<MyLayer> ReadLayers()
        {
            Init();
            if (!ReadVCTHead())
            {
                return new List<MyLayer>();
            }
            if (!ReadVCTFeatureCode())
            {
                return new List<MyLayer>();
            }
            if (!ReadVCTTableStruct())
            {
                return new List<MyLayer>();
            }
            // The primary reader is closed here because this path never reaches ClearResource; the
            // secondary reader opened by Init stays open.
            m_PrimReader.Close();

            List<MyLayer> lst = new List<MyLayer>();
            foreach (MyLayer lyr in m_LayerStructs.Values)
            {
                lst.Add(lyr);
            }
            return lst;
        }

        /// <summary>
        /// 描述范围
        /// </summary>
        protected Dictionary<string, TableRange> m_TableRanges;
        protected Dictionary<string, FeatureRange> m_FeatureRanges;

        /// <summary>
        /// Per-table line ranges filled by ReadPositionInfo, keyed by the upper-cased table name.
        /// ReadVCTPoint looks up a layer's table here through its AttriName, which is upper-cased
        /// in the feature code section, so the keys match.
        /// </summary>
        public Dictionary<string, TableRange> TableRanges
        {
            get { return m_TableRanges; }
            set { m_TableRanges = value; }
        }

        public Dictionary<string, FeatureRange> FeatureRanges
        {
            get { return m_FeatureRanges; }
            set { m_FeatureRanges = value; }
        }

        #endregion

        #region Function
        /// <summary>
        /// Uses a private reader of its own, so the primary and secondary readers keep their
        /// positions. The scan covers the whole file, and a file without some marker leaves the
        /// matching Begin or End field at its earlier value.
        /// </summary>
        public void ReadPositionInfo()
        {
            // 扫描一次文件，记录各段位置（与VCTTextReader.CurrentPosition同一行号）：Begin为标记的下一行，
            // End为标记所在行；每个属性表的范围为表名的下一行到TableEnd所在行
            m_TableRanges = new Dictionary<string, TableRange>();
            VCTTextReader reader = new VCTTextReader(VctFile);
            reader.Open();
            string line = string.Empty;
            // Table names are recognised only between ATTRIBUTEBEGIN and ATTRIBUTEEND. Rows
            // between a table name and its TABLEEND also fall into the default branch but are
            // ignored there, because range is still set.
            bool inAttribute = false;
            TableRange range = null;
            while (reader.ReadLine(out line))
            {
                // Markers are compared upper-cased against the whole line, so the file may write
                // them in any letter case.
                switch (line.ToUpper())
                {
                    case "POINTBEGIN": PointBegin = reader.CurrentPosition + 1; break;
                    case "POINTEND": PointEnd = reader.CurrentPosition; break;
                    case "LINEBEGIN": LineBegin = reader.CurrentPosition + 1; break;
                    case "LINEEND": LineEnd = reader.CurrentPosition; break;
                    case "POLYGONBEGIN": PolygonBegin = reader.CurrentPosition + 1; break;
                    case "POLYGONEND": PolygonEnd = reader.CurrentPosition; break;
                    case "ANNOTATIONBEGIN": AnnotationBegin = reader.CurrentPosition + 1; break;
                    case "ANNOTATIONEND": AnnotationEnd = reader.CurrentPosition; break;
                    case "ATTRIBUTEBEGIN": AttributeBegin = reader.CurrentPosition + 1; inAttribute = true; break;
                    case "ATTRIBUTEEND": AttributeEnd = reader.CurrentPosition; inAttribute = false; break;
                    case "TABLEEND":
                        if (range != null)
                        {
                            range.EndLine = reader.CurrentPosition;
                            range = null;
                        }
                        break;
                    default:
                        if (inAttribute && range == null)
                        {
                            // A table starts on the line after its name. Example: ATTRIBUTEBEGIN
                            // at position 900, the name line at 901 and TABLEEND at 1500 give a
                            // range from 902 to 1500.
                            range = new TableRange(line.ToUpper(), reader.CurrentPosition + 1, -1);
                            // A table name that appears twice overwrites the earlier range, so the
                            // last occurrence wins.
                            m_TableRanges[range.TableName] = range;
                        }
                        break;
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Runs the geometry reading stages in file order on the primary reader. Every stage except
        /// the point stage scans forward for its own begin marker, so a section is found only if
        /// the earlier stages stopped before it. The first failing stage ends the call with false,
        /// and an exception from any stage is logged and also gives false. Attributes are not read
        /// here; Exe reads them afterwards from where this call left the reader.
        /// </summary>
        public bool ReadData()
        {
            try
            {

                if (!ReadVCTHead())
                {
                    return false;
                }
                if (!ReadVCTFeatureCode())
                {
                    return false;
                }
                if (!ReadVCTTableStruct())
                {
                    return false;
                }
                if (!ReadVCTPoint())
                {
                    return false;
                }
                if (!ReadVCTLine())
                {
                    return false;
                }
                if (!ReadVCTPolygon())
                {
                    return false;
                }
                if (!ReadVCTAnnotation())
                {
                    return false;
                }
                return true;

            }
            catch (Exception ex)
            {
                LogMsg(ex.Message, enumReportType.rtError);
            }
            return false;
        }

        public IFeatureWorkspace Workspace
        {
            get { return m_Workspace; }
            set { m_Workspace = value; }
        }

        /// <summary>
        /// Optional target spatial reference. When it is null, geometry stays in the reference
        /// derived from the header and the line coordinates; when set, every exported shape is
        /// projected into it and new shape fields use it.
        /// </summary>
        public ISpatialReference ExportSpatialRef
        {
            get { return m_ExportSpatialRef; }
            set { m_ExportSpatialRef = value; }
        }

        /// <summary>
        /// 数据集名称
        /// </summary>
        public string FeatureDataset
        {
            // When non-empty, Exe opens or creates a feature dataset of this name and new feature
            // classes are created inside it; when empty they are created directly in the
            // workspace.
            get { return m_FeatureDatasetName; }
            set { m_FeatureDatasetName = value; }
        }

        public bool Simplify
        {
            get
            {
                return m_Simplify;
            }
            set
            {
                m_Simplify = value;
            }
        }



        /// <summary>
        /// Full import in a fixed order: position scan, sequential reading of header through
        /// annotation geometry, spatial reference choice, optional dataset, attribute tables with
        /// their export, then annotation classes. A failing stage releases readers and caches
        /// through ClearResource and returns false. Success also ends in ClearResource, so the
        /// cached geometry is gone once the call returns.
        /// </summary>
        public bool Exe()
        {
            //读取vct文件
            LogMsg("正在解析VCT：" + this.VctFile, enumReportType.rtInform);
            // This scan has to come before ReadData because ReadVCTPoint seeks to PointBegin,
            // stops at PointEnd and looks up table ranges, all of which are filled here.
            this.ReadPositionInfo();
            // The primary reader is opened again here before ReadData starts its forward scans
            // from it.
            m_PrimReader.Open();
            if (!this.ReadData())
            {
                ClearResource();
                return false;
            }


            //是否新建空间参考

            this.m_SpatialRef = ExportSpatialReference(m_Meridinan, m_bHasZoneNum);
            // The dataset takes the export reference when one is set and the derived reference
            // otherwise, which is the same choice ExportFields makes for the shape field of each
            // new class.
            if (FeatureDataset.Length != 0)
            {
                if (this.m_ExportSpatialRef != null)
                {
                    m_FeatDataset = CreateFeatureDataset(Workspace, FeatureDataset, this.m_ExportSpatialRef);
                }
                else
                {
                    m_FeatDataset = CreateFeatureDataset(Workspace, FeatureDataset, this.m_SpatialRef);
                }
            }

            //注记图层不写属性
            if (!this.ReadVCTAttribute())
            {
                // Reached when the attribute section is missing or its loop throws. A failure
                // inside one table is logged by ReadTableAttribute and does not end the import.
                ClearResource();
                return false;
            }
            //先数矢量，然后导注记 还按原来导入
            if (!ExportAnnosClass(Workspace, ConfigKeywords))
            {
                ClearResource();
                return false;
            }
            // Reached only after the attribute pass and the annotation pass both returned true;
            // the readers and geometry caches are released here as well.
            ClearResource();




            return true;
        }

        public List<MyLayerMap> LayerMap
        {
            get { return m_LayerMap; }
            set { m_LayerMap = value; }
        }

        protected bool m_OnlyMapedLayer;

        public bool OnlyMapedLayer
        {
            get { return m_OnlyMapedLayer; }
            set { m_OnlyMapedLayer = value; }
        }

        /// <summary>
        /// Values of zero or less are ignored, which keeps the modulo tests in the insert loops
        /// from dividing by zero.
        /// </summary>
        public int FlushCount
        {
            get { return m_FlushCount; }
            set
            {
                if (value > 0)
                {
                    m_FlushCount = value;
                }
            }
        }

        /// <summary>
        /// Values of zero or less are ignored for the same reason as FlushCount.
        /// </summary>
        public int TrigerEventCount
        {
            get { return m_TrigerEventCount; }
            set
            {
                if (value > 0)
                {
                    m_TrigerEventCount = value;
                }
            }
        }

        /// <summary>
        /// Dataset opened or created by Exe, or null when FeatureDataset is empty or creation
        /// failed; CreateFeatureClass then creates classes directly in the workspace.
        /// </summary>
        private ESRI.ArcGIS.Geodatabase.IFeatureDataset m_FeatDataset;
        /// <summary>
        /// Spatial reference derived by ExportSpatialReference. It is given to source geometry that
        /// has none before that geometry is projected to the export reference, it is stamped on
        /// every constructed polygon, and it is the shape field reference when no export reference
        /// is set.
        /// </summary>
        private ESRI.ArcGIS.Geometry.ISpatialReference m_SpatialRef;
        #endregion

       
       

        /// <summary>
        /// 初始化VCT导入
        /// </summary>
        private bool Init()
        {
            // Opens both readers immediately and replaces every layer and geometry dictionary with
            // a fresh one. The attribute tables and table ranges are not reset here;
            // ReadVCTTableStruct and ReadPositionInfo rebuild them.
            try
            {
                // Readers opened by an earlier Init are closed first.
                if (m_PrimReader != null) m_PrimReader.Close();
                if (m_SecondReader != null) m_SecondReader.Close();
                m_PrimReader = new VCTTextReader(VctFile);
                m_PrimReader.Open();

                m_SecondReader = new VCTTextReader(VctFile);
                m_SecondReader.Open();

                m_LayerStructs = new Dictionary<string, MyLayer>();
                m_PointLayers = new Dictionary<string, Dictionary<int, MyPoint>>();
                m_LineLayers = new Dictionary<string, Dictionary<int, MyLine>>();
                m_PolygonLayers = new Dictionary<string, Dictionary<int, MyPolygon>>();
                m_AnnoLayers = new Dictionary<string, Dictionary<int, MyAnno>>();
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("初始化导入引擎失败:" + ex.Message, enumReportType.rtError);
                return false;
            }
        }

        /// <summary>
        /// 读取Vct头
        /// </summary>
        private bool ReadVCTHead()
        {
            // Skips lines until HEADBEGIN, then treats each line up to HEADEND as a key:value
            // pair, with both parts trimmed and upper-cased. Unknown keys are passed over;
            // recognised keys either update a setting or are checked, and a failed check returns
            // false. A file without HEADEND runs to its end and still returns true.
            try
            {
                #region 读取元数据

                bool hasBegin = false;
                string line = string.Empty;

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "HEADBEGIN")
                    {
                        hasBegin = true;
                        break;
                    }
                }
                if (!hasBegin)
                {
                    LogMsg("HeadBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                string element = string.Empty;
                string value = string.Empty;
                IList<string> arr = new List<string>();
                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "HEADEND")
                    {
                        break;
                    }
                    // arr is reused for every header line; GetSubString clears it first.
                    this.GetSubString(line, m_HeadDelimiter, arr);
                    // A line such as "Scale:10000" gives two parts. An empty line gives one part
                    // and a value holding another colon gives three; both are rejected.
                    if (arr.Count != 2)
                    {
                        LogMsg("格式不正确:" + line, enumReportType.rtError);
                        return false;
                    }
                    element = arr[0].Trim();
                    value = arr[1].Trim();

                    element = element.ToUpper();
                    value = value.ToUpper();


                    if (element == "DATAMARK")
                    {
                        // A different data mark only warns, and reading goes on.
                        if (value != "LANDUSE.VCT")
                        {
                            LogMsg(value + "文件格式不正确，应该为LANDUSE.VCT", enumReportType.rtWarning);
                        }
                    }
                    else if (element == "VERSION")
                    {
                        // Unlike the data mark, a version other than 2.0 stops the import after
                        // the warning.
                        if (value != "2.0")
                        {
                            LogMsg(value + "版本格式不正确，应该为2.0", enumReportType.rtWarning);
                            return false;
                        }
                    }
                    else if (element == "UNIT")
                    {
                        // M selects meters. D is accepted but leaves the unit as it is; degrees
                        // are only set later, from the coordinates, in ReadVCTLine.
                        if (value == "M")
                        {
                            m_Unit = esriUnits.esriMeters;
                        }
                        else if (value == "D")
                        {
                            continue;
                        }
                        else
                        {
                            LogMsg("不支持的单位:" + value, enumReportType.rtError);
                            return false;
                        }
                    }
                    else if (element == "DIM")
                    {
                        // Only 2 and 3 pass; the dimension itself is not stored.
                        if (value != "2" && value != "3")
                        {
                            LogMsg("不支持的维度:" + value, enumReportType.rtError);
                            return false;
                        }
                    }
                    else if (element == "TOPO")
                    {
                        if (value != "1")
                        {
                            LogMsg("不支持的拓扑关系:" + value, enumReportType.rtError);
                            return false;
                        }
                    }
                    else if (element == "COORDINATE")
                    {
                        // G and M both pass; the choice itself is not stored.
                        if (value != "G" && value != "M")
                        {
                            LogMsg("不支持的坐标格式:" + value, enumReportType.rtError);
                            return false;
                        }
                    }
                    else if (
                            element == "PROJECTION" ||
                            element == "PARAMETERS"
                           )
                    {
                        //暂且忽略这几个参数
                        continue;
                    }
                    else if (
                            element == "MERIDINAN" ||
                            element == "MERIDIAN"
                            )
                    {
                        this.m_Meridinan = (int)ToDouble(value);
                    }
                    else if (
                        element == "SPHEROID"
                        )
                    {
                        //暂且忽略这几个参数
                        continue;
                    }
                    else if (
                        element == "MINX"
                        )
                    {
                        this.m_MinX = ToDouble(value);
                    }
                    else if (
                        element == "MINY"
                        )
                    {
                        this.m_MinY = ToDouble(value);
                    }
                    else if (
                        element == "MAXX"
                        )
                    {
                        this.m_MaxX = ToDouble(value);
                    }
                    else if (
                        element == "MAXY"
                        )
                    {
                        this.m_MaxY = ToDouble(value);
                    }
                    else if (
                        element == "SEPARATOR"
                        )
                    {
                        // The value is not parsed; a comma is used regardless of what the entry
                        // says.
                        m_Delimiter = ',';
                    }
                    else if (
                        element == "DATE"
                        )
                    {
                        //暂且忽略这几个参数
                        continue;
                    }
                    else if (
                        element == "SCALE"
                        )
                    {
                        // A scale that does not parse leaves the previous value in place instead
                        // of storing NaN.
                        double scale = ToDouble(value);
                        if (!double.IsNaN(scale))
                        {
                            m_Scale = scale;
                        }
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                LogMsg("Head部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }



        /// <summary>
        /// 读取要素代码
        /// </summary>
        private bool ReadVCTFeatureCode()
        {
            // Rebuilds m_LayerStructs from the FEATURECODEBEGIN section, searched forward from the
            // current reader position, so the header must already have been read. An exception on
            // any line fails the section.
            try
            {
                if (m_LayerStructs == null)
                {
                    m_LayerStructs = new Dictionary<string, MyLayer>();
                }
                m_LayerStructs.Clear();

                #region 读取数据


                string line = string.Empty;

                IList<string> arr = new List<string>();

                bool hasBegin = false;
                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "FEATURECODEBEGIN")
                    {
                        hasBegin = true;
                        break;
                    }
                }
                if (!hasBegin)
                {
                    LogMsg("FeatureCodeBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                string shortName = string.Empty;
                string featName = string.Empty;
                string geomType = string.Empty;

                string startTime = string.Empty;
                string endTime = string.Empty;
                string version = string.Empty;
                string relationTables = string.Empty;

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "FEATURECODEEND")
                    {
                        break;
                    }
                    // The fields are read as code, name, geometry type, start time, end time,
                    // version and then related tables. Lines of the "image" type are skipped. A
                    // line with fewer than six fields throws and ends the section.
                    this.GetSubString(line, m_Delimiter, arr);

                    //要素代码
                    shortName = arr[0];
                    //要素名称
                    featName = arr[1].ToUpper();

                    geomType = arr[2];

                    // Lower-cased for the image test and passed to ConstructLayer in that form to
                    // derive the layer type.
                    geomType = geomType.ToLower();
                    if (geomType == "image")
                    {
                        continue;
                    }

                    startTime = arr[3];
                    endTime = arr[4];
                    version = arr[5];

                    // Fields from the seventh on become an upper-case, comma-terminated list, so
                    // "a" and "b" give "A,B,". GetStrList later drops the empty tail, and
                    // ConstructLayer makes the first name the attribute table.
                    relationTables = "";
                    for (int i = 6; i < arr.Count; i++)
                    {
                        relationTables += arr[i].Trim().ToUpper() + ",";
                    }

                    // The layer is built before the filter because IsNeedRead tests the internal
                    // layer name, which ConstructLayer may turn from a standard name into its
                    // code.
                    MyLayer lyr = ConstructLayer(shortName, featName, geomType, relationTables);
                    //看图层名是否需要读取
                    if (IsNeedRead(lyr.LayerName) && !m_LayerStructs.ContainsKey(shortName))
                    {
                        // Keyed by the code exactly as read, which is what the geometry records
                        // repeat on their second line; a second definition of the same code is
                        // dropped.
                        m_LayerStructs.Add(shortName, lyr);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogMsg("FeatureCode部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }




        /// <summary>
        /// Without OnlyMapedLayer every layer is read. With it, a layer is read if some map entry
        /// names it as source, or if it is the boundary line layer paired with a mapped polygon
        /// source; mapping XZQ, for example, also admits XZQJX so that XZQ polygons can be rebuilt
        /// from those lines.
        /// </summary>
        private bool IsNeedRead(string layerName)
        {
            //如果只需要部分图层,那么判断图层名是否需要导入
            bool ret = true;
            if (OnlyMapedLayer)
            {
                //默认不需要导
                ret = false;
                if (m_LayerMap != null)
                {
                    foreach (MyLayerMap map in m_LayerMap)
                    {
                        if (map.SourceLayer == layerName)
                        {
                            ret = true;
                            break;
                        }
                        else if (GetLineLayer(map.SourceLayer) == layerName)
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }



        /// <summary>
        /// 读取属性要素结构
        /// </summary>

        private bool ReadVCTTableStruct()
        {
            // Reads the TABLESTRUCTUREBEGIN section. Each table is a header line "name,fieldCount"
            // followed by exactly that many field lines, which are consumed even when the table is
            // not kept. Only tables named as the attribute table of a kept layer are stored, and
            // their field lists are then attached to those layers. A field count that does not
            // parse throws and fails the whole section.
            try
            {
                #region 读取数据
                if (m_AttrTables == null)
                {
                    m_AttrTables = new Dictionary<string, MyAttrTable>();
                }

                m_AttrTables.Clear();




                bool hasBegin = false;
                string line = string.Empty;

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLESTRUCTUREBEGIN")
                    {
                        hasBegin = true;
                        break;
                    }
                }
                if (!hasBegin)
                {
                    LogMsg("TableStructureBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                IList<string> list = new List<string>();

                #region 每个表的表头
                string name = string.Empty;
                string enName = string.Empty;
                string type = string.Empty;
                int length = 0;
                int decLength = 0;
                esriFieldType fldType = esriFieldType.esriFieldTypeString;

                #endregion

                #region 枚举读取左右表

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLESTRUCTUREEND")
                    {
                        break;
                    }
                    this.GetSubString(line, m_Delimiter, list);

                    //表头
                    //表名
                    name = list[0].ToUpper();
                    //表中字段个数
                    int count = Convert.ToInt32(list[1]);

                    IList<MyField> fields = new List<MyField>();

                    //字段描述段
                    for (int i = 0; i < count; i++)
                    {
                        m_PrimReader.ReadLine(out line);
                        this.GetSubString(line, m_Delimiter, list);
                        // Each field line holds name, type, and optionally a length and decimal
                        // places.
                        enName = list[0].Trim();
                        type = list[1].Trim();

                        // -1 means no size was given. With exactly three parts the third is the
                        // length; with four or more only the fourth is read, as decimal places,
                        // and the length stays -1.
                        length = -1;
                        decLength = -1;
                        if (list.Count == 3)
                        {
                            length = ToInteger32(list[2].Trim());
                        }
                        else if (list.Count > 3)
                        {
                            decLength = ToInteger32(list[3].Trim());
                        }

                        type = type.ToUpper();
                        // Types map to integer, string, double or date, and VARBIN becomes a
                        // 255-character string. Any other type keeps the fldType left by the
                        // previous field, starting from string for the first.
                        if (type == "INT" || type == "INTEGER")
                        {
                            fldType = esriFieldType.esriFieldTypeInteger;
                        }
                        else if (type == "CHAR" || type == "VARCHAR")
                        {
                            fldType = esriFieldType.esriFieldTypeString;
                        }
                        else if (type == "FLOAT")
                        {
                            fldType = esriFieldType.esriFieldTypeDouble;
                        }
                        else if (type == "DATE" || type == "TIME")
                        {
                            fldType = esriFieldType.esriFieldTypeDate;
                        }
                        else if (type == "VARBIN")
                        {
                            fldType = esriFieldType.esriFieldTypeString;
                            length = 255;
                        }
                        MyField fld = new MyField(enName, length, decLength, fldType);
                        fields.Add(fld);
                    }

                    //是否属于当前读取的要素类
                    bool flagUsed = false;
                    // A table is kept if any kept layer names it as its attribute table; tables of
                    // filtered or image layers are read and discarded.
                    foreach (MyLayer lyr in m_LayerStructs.Values)
                    {
                        if (lyr.AttriName == name)
                        {
                            flagUsed = true;
                            break;
                        }
                    }

                    //加进去一个表格结构
                    if (flagUsed && !m_AttrTables.ContainsKey(name))
                    {
                        // When a table name repeats, the first structure is kept.
                        m_AttrTables.Add(name, new MyAttrTable(name, fields));
                    }
                }
                #endregion

                //按属性名给layer添加字段列表
                foreach (MyLayer lyr in m_LayerStructs.Values)
                {
                    // Layers whose table never appeared keep whatever Fields they already had.
                    if (m_AttrTables.ContainsKey(lyr.AttriName))
                    {
                        //该图层的属性结构已经读进来了
                        lyr.Fields = m_AttrTables[lyr.AttriName].Fields;
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                LogMsg("TableStructure部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读点
        /// </summary>
        private bool ReadVCTPoint()
        {
            // Each point record has five lines: id, feature code, location code, layer name and
            // code, and "x,y". The loop stops on the first line whose position reaches PointEnd,
            // which is the POINTEND marker line itself, so the reader is left just past the point
            // section for ReadVCTLine.
            try
            {
                if (m_PointLayers == null)
                {
                    m_PointLayers = new Dictionary<string, Dictionary<int, MyPoint>>();
                }

                m_PointLayers.Clear();

                CurYSDM = "-1";

                TableRange myRange = null;

                IFeatureClass pFeatureClass = null;

                string line = string.Empty;

                // The point reader depends on PointBegin, PointEnd and the table ranges, and it
                // writes the features directly when the layer's class already exists. The
                // secondary reader steps through the attribute rows in parallel, and when a point's
                // id does not match the current attribute row, or the class is not created yet, the
                // point is only cached.
                m_PrimReader.ReadToLine(out line, PointBegin);
                int lineNum1 = -1;
                int lineNum2 = -1;
                double x = 0;
                double y = 0;
                string ysdm1 = string.Empty;

                IList<double> list = new List<double>();
                IFeatureCursor pWPointCursor = null;
                IFeatureBuffer pFeature = null;
                IPoint pPoint = null;

                IList<string> lstWBX = new List<string>();
                IList<int> lstWBXInt = new List<int>();
                IList<MyField> fields = null;
                int FieldCount = 0;
                int lngFactDataCount = -1;
                int lngCount = 0;
                string val = string.Empty;
                while (m_PrimReader.ReadLine(out line))
                {
                    if (m_PrimReader.CurrentPosition >= PointEnd)
                    {
                        break;
                    }
                    //要素位置信息
                    lineNum1 = ToInteger32(line);
                    //要素代码
                    m_PrimReader.ReadLine(out line);
                    // The code line is used raw, so it must match the feature code key exactly for
                    // the record to be kept.
                    ysdm1 = line;
                    // A new code looks up its layer and cache. Records of layers filtered out
                    // leave CurLayer and CurPoints null, and their remaining lines are skipped.
                    if (ysdm1 != CurYSDM)
                    {
                        CurYSDM = ysdm1;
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

                            pFeatureClass = CurLayer.m_FeatureClass;
                        }
                        else
                        {
                            CurPoints = null;
                        }
                        // 要素类由ReadVCTAttribute创建，尚未创建时点只缓存，由ExportPoint导出
                        if (CurLayer != null && pFeatureClass != null)
                        {
                            // Changing layers flushes and releases the previous insert cursor
                            // before a new one is opened on the new class.
                            if (pWPointCursor != null)
                            {
                                pWPointCursor.Flush();
                                ComReleaser.ReleaseCOMObject(pWPointCursor);
                                pWPointCursor = null;
                            }
                            pWPointCursor = pFeatureClass.Insert(true);
                            // The indexer throws KeyNotFoundException when the layer's table has
                            // no recorded range, and the catch then ends the point section with
                            // false.
                            myRange = m_TableRanges[CurLayer.AttriName];

                            // Moves the secondary reader to the layer's first attribute row.
                            // ReadToLine is used directly only when the reader is still before
                            // that row; otherwise Open is called on it first.
                            if (m_SecondReader.CurrentPosition < myRange.StartLine)
                            {
                                m_SecondReader.ReadToLine(out line, myRange.StartLine);
                            }
                            else
                            {
                                m_SecondReader.Open();
                                m_SecondReader.ReadToLine(out line, myRange.StartLine);
                            }

                            // Maps each table field, by position, to the field index of the same
                            // name in the class; FindField gives -1 for a name the class lacks.
                            lstWBXInt.Clear();
                            fields = m_AttrTables[CurLayer.AttriName].Fields;
                            FieldCount = fields.Count;
                            for (int i = 0; i < FieldCount; i++)
                            {
                                lstWBXInt.Add(pFeatureClass.FindField(fields[i].FieldName));
                            }
                        }
                    }


                    // The three-line overload is used where the other branch reads the three
                    // remaining lines one by one.
                    if (CurLayer == null || CurPoints == null)
                    {
                        m_PrimReader.ReadLine(out line, 3);
                    }
                    else
                    {
                        //定位点编码
                        m_PrimReader.ReadLine(out line);
                        //图层名称及编码
                        m_PrimReader.ReadLine(out line);
                        //点坐标x,y
                        m_PrimReader.ReadLine(out line);
                        GetSubDouble(line, m_Delimiter, list);
                        x = list[0];
                        y = list[1];
                        MyPoint pt = new MyPoint(x, y);
                        // Without a feature class the point is only cached by id for ExportPoint;
                        // when an id repeats, the first point is kept.
                        if (pFeatureClass == null)
                        {
                            if (!CurPoints.ContainsKey(lineNum1))
                            {
                                CurPoints.Add(lineNum1, pt);
                            }
                            continue;
                        }

                        //属性行
                        m_SecondReader.ReadLine(out line);
                        // One attribute row is taken per point, so points and rows are paired in
                        // order. Reaching the table's end line ends the whole point loop, not just
                        // the current layer.
                        if (m_SecondReader.CurrentPosition >= myRange.EndLine)
                        {
                            break;
                        }
                        GetSubString(line, m_Delimiter, lstWBX);

                        lineNum2 = ToInteger32(lstWBX[0]);

                        // The first field of the row is its id. Only when it equals the point's id
                        // is the feature written at once; the row carries the field values in
                        // table-structure order.
                        if (lineNum1 == lineNum2)
                        {
                            #region 一一对应关系

                            // ToESRIPoint may yield null, in which case neither a feature is
                            // written nor the point cached.
                            pPoint = pt.ToESRIPoint();
                            if (pPoint != null)
                            {
                                pFeature = pFeatureClass.CreateFeatureBuffer();

                                #region insert write
                                // Only as many values as both the row and the table have are
                                // written; a row of 5 values against 4 table fields writes 4.
                                lngFactDataCount = Math.Min(FieldCount, lstWBX.Count);
                                try
                                {
                                    // Geometry without a reference is given the derived one so
                                    // Project has a source system; if projecting or assigning
                                    // throws, the buffer goes on without a shape.
                                    if (m_ExportSpatialRef != null)
                                    {
                                        if (pPoint.SpatialReference == null)
                                        {
                                            pPoint.SpatialReference = m_SpatialRef;
                                        }
                                        pPoint.Project(m_ExportSpatialRef);
                                    }
                                    pFeature.Shape = pPoint;
                                }
                                catch
                                {
                                }
                                for (int i = 0; i < lngFactDataCount; i++)
                                {
                                    val = lstWBX[i];
                                    try
                                    {
                                        pFeature.set_Value(lstWBXInt[i], String2Object(val, fields[i]));
                                    }
                                    catch
                                    {
                                    }
                                }
                                pWPointCursor.InsertFeature(pFeature);
                                lngCount++;
                                #endregion

                                // With the default of 5000, cursors are flushed after the 5000th,
                                // 10000th and later inserts.
                                if (lngCount % m_FlushCount == 0)
                                {
                                    pWPointCursor.Flush();
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            // A point whose id differs from the current row is cached instead. The
                            // row already read for it is not offered to the next point.
                            if (!CurPoints.ContainsKey(lineNum1))
                            {
                                CurPoints.Add(lineNum1, pt);
                            }
                        }
                    }
                }
                // The last cursor of the section is flushed and released here.
                if (pWPointCursor != null)
                {
                    pWPointCursor.Flush();
                    ComReleaser.ReleaseCOMObject(pWPointCursor);
                    pWPointCursor = null;
                }

            }
            catch (Exception ex)
            {
                LogMsg("Point部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }


        /// <summary>
        /// 读取线
        /// </summary>
        private bool ReadVCTLine()
        {
            // Reads the LINEBEGIN section, searched forward. Each record is id, feature code,
            // three further lines that are not used, the point count, and then one "x,y" line per
            // point. Records of kept layers become MyLine objects cached by code and id; others
            // are skipped by their count.
            try
            {
                #region 读取数据
                if (m_LineLayers == null)
                {
                    m_LineLayers = new Dictionary<string, Dictionary<int, MyLine>>();
                }

                m_LineLayers.Clear();

                CurYSDM = "-1";

                #region 第一次,读取层,和要素描述

                bool hasBegin = false;
                string line = string.Empty;

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "LINEBEGIN")
                    {
                        hasBegin = true;
                        break;
                    }
                }
                if (!hasBegin)
                {
                    LogMsg("LineBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                //要素位置定位
                int lineNum = 0;
                //线要素代码
                string ysdm = string.Empty;
                //数据段中行数
                int linePointCount = 0;

                IList<double> list = new List<double>();
                #endregion
                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "LINEEND")
                    {
                        break;
                    }
                    //要素位置信息
                    lineNum = ToInteger32(line);
                    m_PrimReader.ReadLine(out line);
                    ysdm = line;
                    m_PrimReader.ReadLine(out line);
                    m_PrimReader.ReadLine(out line);
                    m_PrimReader.ReadLine(out line);
                    // A count that does not parse becomes -1, and the kept branch then adds no
                    // points for that record.
                    linePointCount = ToInteger32(line);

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
                            if (!m_LineLayers.ContainsKey(CurYSDM))
                            {
                                m_LineLayers.Add(CurYSDM, new Dictionary<int, MyLine>());
                            }
                            CurLines = m_LineLayers[CurYSDM];
                        }
                        else
                        {
                            CurLines = null;
                        }
                    }





                    if (CurLayer == null || CurLines == null)
                    {
                        // Skips exactly the coordinate lines so that the next read lands on the
                        // following record's id.
                        m_PrimReader.ReadLine(out line, linePointCount);
                    }
                    else
                    {
                        //实际数据开始
                        MyLine myLine = new MyLine();
                        for (int i = 0; i < linePointCount; i++)
                        {
                            m_PrimReader.ReadLine(out line);
                            // Only the first two values are used, so a third value such as Z is
                            // ignored.
                            GetSubDouble(line, m_Delimiter, list);
                            myLine.Add(new MyPoint(list[0], list[1]));
                        }
                        // Zone detection looks at list[0], which after the loop holds the X of
                        // this line's last point, and counts its integer digits; a whole number
                        // counts all its digits. Examples: 116.5 gives 3, treated as degrees
                        // without zone; 512345.6 gives 6, projected without zone; 39512345.6 gives
                        // 8, projected with the zone prefix. Other lengths change nothing but
                        // still mark detection as done.
                        if (!m_flagKnownZoneNum)
                        {
                            try
                            {
                                string x0 = list[0].ToString();
                                int dotIndex = x0.IndexOf('.');
                                if (dotIndex == -1)
                                {
                                    dotIndex = x0.Length;
                                }
                                if (dotIndex == 3)
                                {

                                    //经纬度
                                    m_Unit = esriUnits.esriDecimalDegrees;
                                    m_bHasZoneNum = false;
                                }
                                else if (dotIndex == 6)
                                {
                                    m_bHasZoneNum = false;
                                }
                                else if (dotIndex == 8)
                                {
                                    m_bHasZoneNum = true;
                                }

                                m_flagKnownZoneNum = true;
                            }
                            catch
                            {
                            }
                        }

                        //加进去一个图形
                        if (!CurLines.ContainsKey(lineNum))
                        {
                            // When an id repeats within one code, the first line is kept and the
                            // duplicate is logged.
                            CurLines.Add(lineNum, myLine);
                        }
                        else
                        {
                            LogMsg("同一类线要素标识码重复，重复的值为" + lineNum, enumReportType.rtError);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogMsg("Line部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取面
        /// </summary>
        private bool ReadVCTPolygon()
        {
            // Reads POLYGONBEGIN records: id, feature code, two coordinate lines of which the
            // second is split as "x,y" for the label point, the boundary id count, then the ids
            // eight to a line. The ids and the point are kept in a MyPolygon; the shape is built
            // later in ExportPoly, once all lines are cached.
            try
            {
                #region 读取数据
                if (m_PolygonLayers == null)
                {
                    m_PolygonLayers = new Dictionary<string, Dictionary<int, MyPolygon>>();
                }

                m_PolygonLayers.Clear();

                CurYSDM = "-1";
                #region 第一次,读取层,和要素描述
                bool hasBegin = false;
                string line = string.Empty;

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "POLYGONBEGIN")
                    {
                        hasBegin = true;
                        break;
                    }
                }
                if (!hasBegin)
                {
                    LogMsg("PolygonBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                //要素位置定位
                int lineNum;
                string ysdm;
                //几何图形数据段行数
                int geomLineCount;
                //起始点坐标串,坐标分隔符,小数点精度
                double x;
                double y;

                IList<double> arrX = new List<double>();
                IList<string> arrStrBsm = new List<string>();

                #endregion

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "POLYGONEND")
                    {
                        break;
                    }
                    //多边形位置行号
                    lineNum = ToInteger32(line);
                    //要素代码
                    m_PrimReader.ReadLine(out line);
                    ysdm = line;
                    //起始点X坐标
                    m_PrimReader.ReadLine(out line);
                    //起始点Y坐标
                    m_PrimReader.ReadLine(out line);
                    //起始点坐标字符串
                    GetSubDouble(line, m_Delimiter, arrX);
                    x = arrX[0];
                    y = arrX[1];

                    MyPoint tmpPoint = new MyPoint(x, y);
                    //边界线标识码字符串行数
                    List<int> BsmList = new List<int>();
                    m_PrimReader.ReadLine(out line);
                    geomLineCount = ToInteger32(line);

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
                        // The count is turned into a line count by rounding up to eight ids per
                        // line: 10 ids need (10+7)/8 = 2 lines, 16 need 2, 17 need 3.
                        m_PrimReader.ReadLine(out line, (geomLineCount + 7) / 8);
                    }
                    else
                    {
                        int bsmValue2 = -1;

                        for (int i = 0; i < (geomLineCount + 7) / 8; i++)
                        {
                            m_PrimReader.ReadLine(out line);
                            GetSubString(line, m_Delimiter, arrStrBsm);
                            // Every value on a line is taken, so the number of ids per line need
                            // not be eight; only the number of lines read depends on the count.
                            for (int j = 0; j < arrStrBsm.Count; j++)
                            {
                                bsmValue2 = ToInteger32(arrStrBsm[j]);
                                BsmList.Add(bsmValue2);
                            }
                        }

                        // A zero in the id list separates rings and a negative id means the line
                        // is used backward; ConstructPolygon reads the list that way.
                        MyPolygon myPoly = new MyPolygon(BsmList, tmpPoint);

                        //加进去一个图形
                        if (!CurPolygons.ContainsKey(lineNum))
                        {
                            // When an id repeats within one code, the first polygon is kept and
                            // the duplicate is logged.
                            CurPolygons.Add(lineNum, myPoly);
                        }
                        else
                        {
                            LogMsg("同一类面要素标识码重复，重复的值为" + lineNum, enumReportType.rtError);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogMsg("Polygon部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取注记
        /// </summary>
        private bool ReadVCTAnnotation()
        {
            // Reads ANNOTATIONBEGIN records: id, feature code, then nine lines of location code,
            // font, colour, style, size, spacing, content, text line count and "x,y,angle". One
            // content line is read per record. Record fields are read with ReadNextLine, while the
            // marker search and the id use ReadLine.
            try
            {
                #region 读取数据
                if (m_AnnoLayers == null)
                {
                    m_AnnoLayers = new Dictionary<string, Dictionary<int, MyAnno>>();
                }

                m_AnnoLayers.Clear();

                CurYSDM = "-1";

                #region 第一次读取
                bool hasBegin = false;
                string line = string.Empty;

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "ANNOTATIONBEGIN")
                    {
                        hasBegin = true;
                        break;
                    }
                }
                if (!hasBegin)
                {
                    LogMsg("AnnotationBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                //要素位置定位
                int lineNum = -1;
                string ysdm = string.Empty;
                //注记字体名称
                string fontName = string.Empty;
                //注记颜色
                string color = string.Empty;
                //注记字形
                string bxx = string.Empty;
                //注记字体大小
                double fontSize = 0;
                //注记字间隔
                double interval = 0;
                //注记内容
                string content = string.Empty;

                IList<double> arrDouble = new List<double>();
                #endregion

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "ANNOTATIONEND")
                    {
                        break;
                    }
                    //要素位置信息
                    lineNum = ToInteger32(line);
                    //要素代码
                    m_PrimReader.ReadNextLine(out line);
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
                        // Nine lines, the same number the kept branch reads after the code.
                        m_PrimReader.ReadLine(out line, 9);
                    }
                    else
                    {

                        //定位点编码
                        m_PrimReader.ReadNextLine(out line);

                        //字体名
                        m_PrimReader.ReadNextLine(out line);
                        fontName = line;

                        //颜色
                        m_PrimReader.ReadNextLine(out line);
                        color = line;

                        //字形
                        m_PrimReader.ReadNextLine(out line);
                        bxx = line;

                        //字大小
                        m_PrimReader.ReadNextLine(out line);
                        fontSize = ToDouble(line);

                        //字间隔
                        m_PrimReader.ReadNextLine(out line);
                        interval = ToDouble(line);

                        //内容
                        m_PrimReader.ReadNextLine(out line);
                        content = line;

                        //注记文本行数
                        m_PrimReader.ReadNextLine(out line);

                        //注记位置坐标x,y,旋转角度
                        m_PrimReader.ReadNextLine(out line);
                        GetSubDouble(line, m_Delimiter, arrDouble);

                        // A position line with fewer than three values fails the whole annotation
                        // section, unlike most malformed values elsewhere, which become -1 or NaN.
                        if (arrDouble.Count < 3)
                        {
                            LogMsg("VCT注记部分格式错误！该行应该为注记位置的描述，实际为：" + line, enumReportType.rtError);
                            return false;
                        }

                        // Position and rotation go into the AnnoPoint; ExportAnno and
                        // CreateAnnoFeatureClass use the rotation as the text angle.
                        AnnoPoint myAnnoPt = new AnnoPoint(arrDouble[0], arrDouble[1], arrDouble[2]);

                        MyAnno myAnno = new MyAnno(fontName, color,
                                                   bxx, fontSize, interval,
                                                   content, myAnnoPt);
                        if (!CurAnnos.ContainsKey(lineNum))
                        {
                            // When an id repeats within one code, the first annotation is kept and
                            // the duplicate is logged.
                            CurAnnos.Add(lineNum, myAnno);
                        }
                        else
                        {
                            LogMsg("同一类注记要素标识码重复，重复的值为" + lineNum, enumReportType.rtError);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogMsg("Annotation部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取属性
        /// </summary>
        private bool ReadVCTAttribute()
        {
            // Runs after all geometry is cached. Each table inside ATTRIBUTEBEGIN is introduced by
            // its name line and ends at TABLEEND; the handlers below consume rows up to and
            // including that TABLEEND, so the next line read here is the next table name.
            try
            {
                #region 读取数据
                bool hasBegin = false;
                string line = string.Empty;

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "ATTRIBUTEBEGIN")
                    {
                        hasBegin = true;
                        break;
                    }
                }
                if (!hasBegin)
                {
                    LogMsg("AttributeBegin部分丢失", enumReportType.rtError);
                    return false;
                }

                #region 数据集
                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "ATTRIBUTEEND")
                    {
                        break;
                    }
                    // The ZJ table carries annotation attributes for every annotation code.
                    // ReadAnnoAttribute attaches them to the cached text, and ExportAnnosClass
                    // writes them later, instead of exporting here.
                    if (line.ToUpper() == "ZJ")
                    {
                        ReadAnnoAttribute();
                    }
                    else
                    {
                        // Names are upper-cased to match AttriName values, which come upper-cased
                        // from the feature code section.
                        string tableName = line.ToUpper();
                        ReadTableAttribute(tableName);
                    }
                }
                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                LogMsg("Attribute部分错误:" + ex.Message, enumReportType.rtError);
                return false;
            }
            return true;
        }











        /// <summary>
        /// 替代split
        /// </summary>
        /// <param name="str">源字符串</param>
        /// <param name="delimiter">分隔符</param>
        /// <param name="strList">分隔结果</param>
        private void GetSubString(string str, char delimiter, IList<string> strList)
        {
            // Clearing first lets one list serve a whole loop. String.Split keeps empty pieces, so
            // "a,,b" gives three items and an empty line gives a single empty item.
            strList.Clear();

            string[] arr = str.Split(delimiter);
            for (int a = arr.GetLength(0), i = 0; i < a; i++)
            {
                strList.Add(arr[i]);
            }
        }

        private void GetSubDouble(string str, char delimiter, IList<double> dblList)
        {
            dblList.Clear();

            string[] arr = str.Split(delimiter);
            for (int a = arr.GetLength(0), i = 0; i < a; i++)
            {
                dblList.Add(ToDouble(arr[i]));
            }
        }

        private int ToInteger32(string str)
        {
            // Convert.ToInt32 returns 0 for null; empty or non-numeric text and values outside the
            // int range return -1.
            try
            {
                return Convert.ToInt32(str);
            }
            catch
            {
                return -1;
            }
        }

        private double ToDouble(string str)
        {
            try
            {
                return Convert.ToDouble(str);
            }
            catch
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Returns the first field of an attribute row as an integer, so "12,A,x" gives 12. A row
        /// without the delimiter, or with an empty first field, gives -1.
        /// </summary>
        private int GetBsmFromAttriLine(string attriLine)
        {
            int idx = attriLine.IndexOf(m_Delimiter);
            if (idx <= 0)
            {
                return -1;
            }
            try
            {
                return ToInteger32(attriLine.Substring(0, idx));
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the trimmed second field, so "12, A ,x" gives "A". The row needs at least two
        /// delimiters; with fewer, Substring receives a negative length and throws.
        /// </summary>
        private string GetYsdmFromAttriLine(string attriLine)
        {
            string tmp = attriLine.Substring(attriLine.IndexOf(m_Delimiter) + 1);
            return tmp.Substring(0, tmp.IndexOf(m_Delimiter)).Trim();
        }


        /// <summary>
        /// Times how long the primary reader takes to read from its current position to the end of
        /// the file, and leaves it there.
        /// </summary>
        public TimeSpan TestRead()
        {
            DateTime t1 = DateTime.Now;
            string line = string.Empty;
            while (m_PrimReader.ReadLine(out line))
            {
            }
            return DateTime.Now - t1;
        }
        #region Export to gdb
        /// <summary>
        /// vct的点应该不存在旋转符号了
        /// </summary>
        private bool ExportPoint(string attriTable, IFeatureClass pFeatureClass, IDictionary<int, MyPoint> m_DicPoints)
        {
            // Writes a point layer by walking its attribute table on the primary reader, which
            // must sit on the first row after the table name. Each row's first field is looked up
            // among the cached points. Rows without geometry are logged and skipped, and cached
            // points without a row are never written. The early exits skip to TABLEEND so the
            // reader stays aligned for ReadVCTAttribute.
            try
            {

                string name = string.Empty;
                if (pFeatureClass == null)
                {
                    LogMsg(attriTable + "要素类为空引用,可能创建失败", enumReportType.rtError);
                    //指针跳出描述范围
                    ReadToTableEnd();
                    return false;
                }
                name = ((IDataset)pFeatureClass).Name;
                if (m_DicPoints.Count == 0)
                {
                    LogMsg(attriTable + " 中要素个数为0", enumReportType.rtError);
                    //指针跳出描述范围
                    ReadToTableEnd();
                    return false;
                }

                DateTime dtFirstTime = DateTime.Now;
                // The progress total is the cached point count, while i counts attribute rows.
                int lngTotalRecordCount = m_DicPoints.Count;
                int i = 0;

                StartImport(name, lngTotalRecordCount);

                IList<string> lstWBX = new List<string>();
                IList<int> lstWBXInt = new List<int>();
                // Field order follows the table structure, which is also the order of the values
                // in each row.
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int FieldCount = fields.Count;
                for (int j = 0; j < FieldCount; j++)
                {
                    lstWBXInt.Add(pFeatureClass.FindField(fields[j].FieldName));
                }

                int lngFactDataCount = -1;

                IFeatureCursor pWPointCursor = pFeatureClass.Insert(true);
                IFeatureBuffer pFeature = null;
                IPoint pPoint = null;

                int lngCount = 0;
                string line = string.Empty;
                string val = string.Empty;
                int featureNum = -1;

                MyPoint myPoint = null;
                // Rows are read until TABLEEND; the last flush after the loop runs even when the
                // file ends without that marker.
                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                    i++;
                    if (i % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", lngTotalRecordCount, i);
                    }

                    GetSubString(line, m_Delimiter, lstWBX);

                    featureNum = ToInteger32(lstWBX[0]);

                    if (m_DicPoints.ContainsKey(featureNum))
                    {
                        myPoint = m_DicPoints[featureNum];
                    }
                    else
                    {
                        LogMsg(attriTable + "标识码为" + featureNum
                                      + "的要素缺少图形描述部分", enumReportType.rtWarning);
                        continue;
                    }

                    // A null shape is logged and skipped without touching the cursor.
                    pPoint = myPoint.ToESRIPoint();
                    if (pPoint == null)
                    {
                        LogMsg(attriTable + "标识码为" + featureNum
                              + "的要素图形构建失败", enumReportType.rtWarning);
                        
                        continue;
                    }

                    
                    pFeature = pFeatureClass.CreateFeatureBuffer();
                    #region insert write
                    lngFactDataCount = Math.Min(FieldCount, lstWBX.Count);
                    try
                    {
                        if (m_ExportSpatialRef != null)
                        {
                            //如果图形的spatialReference为空 则用源数据的空间参考投影
                            if (pPoint.SpatialReference == null)
                            {
                                pPoint.SpatialReference = m_SpatialRef;
                            }
                            pPoint.Project(m_ExportSpatialRef);
                        }
                        pFeature.Shape = pPoint;
                    }
                    catch
                    {
                    }
                    for (int j = 0; j < lngFactDataCount; j++)
                    {
                        val = lstWBX[j];
                        try
                        {
                            pFeature.set_Value(lstWBXInt[j], String2Object(val, fields[j]));
                        }
                        catch
                        {
                        }
                    }
                    pWPointCursor.InsertFeature(pFeature);
                    lngCount++;
                    #endregion

                    if (lngCount % m_FlushCount == 0)
                    {
                        pWPointCursor.Flush();
                    }

                }

                pWPointCursor.Flush();
                
                ComReleaser.ReleaseCOMObject(pWPointCursor);
                pWPointCursor = null;

                // FinishImport gets the cached count as total and lngCount as the number actually
                // inserted; rows without geometry or with a failed shape lower the latter.
                FinishImport(name, lngTotalRecordCount, lngCount, DateTime.Now - dtFirstTime);
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导入" + attriTable + "出错:" + ex.Message, enumReportType.rtError);
                return false;
            }
        }

        /// <summary>
        /// 导线层
        /// </summary>
        private bool ExportLine(string attriTable, IFeatureClass pFeatureClass, IDictionary<int, MyLine> m_DicLines)
        {
            // Runs the same row-driven loop as ExportPoint for lines: each row joins by id to a
            // cached MyLine, which becomes a polyline, is projected when an export reference is
            // set, and is inserted with the row values. An exception is sent as progress text with
            // total and current 2 instead of going through LogMsg.
            try
            {
                string name = string.Empty;
                if (pFeatureClass == null)
                {
                    LogMsg(attriTable + "要素类为空引用,可能创建失败", enumReportType.rtError);
                    //指针跳出描述范围
                    ReadToTableEnd();
                    return false;
                }
                name = ((IDataset)pFeatureClass).Name;
                if (m_DicLines.Count == 0)
                {
                    LogMsg(attriTable + " 中要素个数为0", enumReportType.rtError);
                    //指针跳出描述范围
                    ReadToTableEnd();
                    return false;
                }

                DateTime dtFirstTime = DateTime.Now;
                int lngTotalRecordCount = m_DicLines.Count;
                int i = 0;
                StartImport(name, lngTotalRecordCount);

                IList<string> lstWBX = new List<string>();
                IList<int> lstWBXInt = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int lngFieldCount = fields.Count;
                for (int j = 0; j < lngFieldCount; j++)
                {
                    lstWBXInt.Add(pFeatureClass.FindField(fields[j].FieldName));
                }

                int lngFactDataCount = -1;

                IFeatureCursor pWLineCursor = pFeatureClass.Insert(true);
                IFeatureBuffer pFeature = null;
                IPolyline pPolyline = null;
                //导入元素计数
                int lngCount = 0;
                string line = string.Empty;
                string val = string.Empty;
                //读取属性行
                int featureNum = -1;
                MyLine myLine = null;

                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                    i++;
                    if (i % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", lngTotalRecordCount, i);
                    }

                    GetSubString(line, m_Delimiter, lstWBX);

                    featureNum = ToInteger32(lstWBX[0]);


                    // Rows whose id has no cached line are logged as warnings and skipped.
                    if (m_DicLines.ContainsKey(featureNum))
                    {
                        myLine = m_DicLines[featureNum];
                    }
                    else
                    {
                        LogMsg(attriTable + "标识码为" + featureNum
                                      + "的要素缺失图形描述部分",enumReportType.rtWarning);
                        continue;
                    }

                    // The polyline is built from the cached point list on each row, so a line with
                    // several rows would be written several times.
                    pPolyline = myLine.ToESRIPolyline();

                    try
                    {
                        if (m_ExportSpatialRef != null)
                        {
                            if (pPolyline.SpatialReference == null)
                            {
                                pPolyline.SpatialReference = m_SpatialRef;
                            }
                            pPolyline.Project(m_ExportSpatialRef);
                        }
                        pFeature.Shape = pPolyline;
                    }
                    catch
                    {
                    }

                    if (pPolyline == null)
                    {
                        LogMsg(attriTable + "标识码为" + featureNum
                                      + "的要素图形构建失败", enumReportType.rtWarning);
                        continue;
                    }

                    // A fresh buffer is created for each row and given the prepared polyline.
                    pFeature = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        pFeature.Shape = pPolyline;
                    }
                    catch
                    {
                    }

                    #region insert write
                    lngFactDataCount = Math.Min(lngFieldCount, lstWBX.Count);
                    for (int j = 0; j < lngFactDataCount; j++)
                    {
                        val = lstWBX[j];
                        try
                        {
                            pFeature.set_Value(lstWBXInt[j], String2Object(val, fields[j]));
                        }
                        catch
                        {
                        }
                    }
                    pWLineCursor.InsertFeature(pFeature);
                    lngCount++;
                    #endregion
                    // Flushing follows the same FlushCount rule as the point export.
                    if (lngCount % m_FlushCount == 0)
                    {
                        pWLineCursor.Flush();
                    }

                }
                pWLineCursor.Flush();
                ComReleaser.ReleaseCOMObject(pWLineCursor);
                pWLineCursor = null;
                FinishImport(name, lngTotalRecordCount, lngCount, DateTime.Now - dtFirstTime);
                return true;
            }
            catch (Exception ex)
            {
                string msg = "导入" + attriTable + "出错:" + ex.Message;
                ShowProgress(msg, 2, 2);

                return false;
            }
        }

        /// <summary>
        /// 导面层，要用到line
        /// </summary>
        private bool ExportPoly(string attriTable, IFeatureClass pFeatureClass, IDictionary<int, MyPolygon> m_DicPolygons,
            IDictionary<int, MyLine> dicLine, IDictionary<int, MyLine> dicXtraLine)
        {
            // Writes a polygon layer: each attribute row is joined by id to a cached MyPolygon,
            // whose rings ConstructPolygon rebuilds from boundary line ids. dicLine holds the
            // lines of the paired boundary layer and dicXtraLine the lines filed under the
            // polygon's own code; ReadTableAttribute passes empty dictionaries, not null, when
            // either is absent.
            try
            {
                #region 值设置
                string name = string.Empty;
                string error = string.Empty;
                if (pFeatureClass == null)
                {
                    error = attriTable + "要素类为空引用,可能创建失败";
                    ShowProgress(error, 2, 2);
                    //指针跳出描述范围
                    ReadToTableEnd();

                    return false;
                }
                name = ((IDataset)pFeatureClass).Name;
                if (m_DicPolygons.Count == 0)
                {
                    error = attriTable + "中要素个数为0";
                    ShowProgress(error, 2, 2);

                    //指针跳出描述范围

                    ReadToTableEnd();
                    return false;
                }
                // The layer is refused only when both line sources are empty. DLTB with DLJX lines
                // passes, and DLTB with no DLJX lines but with lines under its own code passes
                // too.
                bool flag = true;
                //是不是面层
                if (dicLine.Count == 0)
                {
                    flag = false;
                }
                //不是面层但有界线
                if (!flag && dicXtraLine != null && dicXtraLine.Count == 0)
                {
                    error = attriTable + "没有对应的线层描述";
                    ShowProgress(error, 2, 2);
                    //指针跳出描述范围
                    ReadToTableEnd();
                    return false;
                }

                DateTime dtFirstTime = DateTime.Now;
                int lngTotalRecordCount = m_DicPolygons.Count;
                int i = 0;
                #endregion

                StartImport(name, lngTotalRecordCount);

                #region 字段InsertCursor
                IList<string> lstWBX = new List<string>();
                IList<int> lstWBXInt = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int lngFieldCount = fields.Count;
                for (int j = 0; j < lngFieldCount; j++)
                {
                    lstWBXInt.Add(pFeatureClass.FindField(fields[j].FieldName));
                }
                #endregion

                IPolygon pPolygon = null;
                int lngFactDataCount = -1;

                int lngCount = 0;
                string line = string.Empty;
                string val = string.Empty;

                //读取属性行
                int featureNum = -1;
                MyPolygon myPoly = null;

                // The insert cursor is opened only after all early exits, so a refused layer
                // leaves no cursor to release.
                IFeatureCursor pWAreaCursor = pFeatureClass.Insert(true);
                IFeatureBuffer pFeature = null;

                while (m_PrimReader.ReadLine(out line))
                {
                    #region m_PrimReader.ReadLine(out line)
                    if (line.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                    i++;
                    if (i % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", lngTotalRecordCount, i);
                    }
                    GetSubString(line, m_Delimiter, lstWBX);
                    featureNum = ToInteger32(lstWBX[0]);

                    if (m_DicPolygons.ContainsKey(featureNum))
                    {
                        myPoly = m_DicPolygons[featureNum];
                    }
                    else
                    {
                        string message = attriTable + "标识码为" + featureNum + "的要素缺少图形描述";
                        LogMsg(message, enumReportType.rtWarning);
                        continue;
                    }

                    // Returns null when the polygon has no ids or the build throws; the null check
                    // below then logs the row and skips it.
                    pPolygon = ConstructPolygon(myPoly, ref dicLine, ref dicXtraLine);

                    try
                    {
                        if (m_ExportSpatialRef != null)
                        {
                            if (pPolygon.SpatialReference == null)
                            {
                                pPolygon.SpatialReference = m_SpatialRef;
                            }
                            pPolygon.Project(m_ExportSpatialRef);
                        }
                        pFeature.Shape = pPolygon;
                    }
                    catch
                    {
                    }
                    if (pPolygon == null)
                    {
                        error = attriTable + "标识码为" + featureNum + "的要素图形构建失败";
                        LogMsg(error, enumReportType.rtWarning);
                        continue;
                    }

                    pFeature = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        pFeature.Shape = pPolygon;
                    }
                    catch
                    {
                    }

                    lngFactDataCount = Math.Min(lngFieldCount, lstWBX.Count);

                    for (int j = 0; j < lngFactDataCount; j++)
                    {
                        val = lstWBX[j];
                        // Blank values are skipped here so the field keeps its default, unlike the
                        // point and line exports, which pass them to String2Object.
                        if (val.Trim().Length == 0)
                        {
                            continue;
                        }
                        try
                        {
                            pFeature.set_Value(lstWBXInt[j], String2Object(val, fields[j]));
                        }
                        catch
                        {
                        }
                    }
                    pWAreaCursor.InsertFeature(pFeature);
                    lngCount++;
                    #endregion

                    if (lngCount % m_FlushCount == 0)
                    {
                        pWAreaCursor.Flush();
                    }
                }
                pWAreaCursor.Flush();
                ComReleaser.ReleaseCOMObject(pWAreaCursor);
                pWAreaCursor = null;
                FinishImport(name, lngTotalRecordCount, lngCount, DateTime.Now - dtFirstTime);
                return true;
            }
            catch (Exception ex)
            {
                string msg = "导入" + attriTable + "失败:" + ex.Message;
                ShowProgress(msg, 2, 2);
                return false;
            }
        }

        /// <summary>
        /// 注记专用接口
        /// </summary>
        private bool ExportAnno(IFeatureClass pFeatureClass, IDictionary<int, MyAnno> dic)
        {
            // Writes one annotation class from cached MyAnno objects in dictionary order, not
            // driven by attribute rows. Each anno's Attribute, filled by ReadAnnoAttribute,
            // supplies the field values. Returns false without any message when the class is null
            // or there are no annos.
            try
            {
                int total = dic.Count;
                int count = 0;
                #region
                //判断目的地是否有效
                if (pFeatureClass == null)
                {
                    return false;
                }
                if (total == 0)
                {
                    return false;
                }
                #endregion

                IDataset pDs = pFeatureClass as IDataset;
                string name = pDs.Name;


                DateTime dtFirstTime = DateTime.Now;
                StartImport(name, total);

                IList<string> lstWBX = new List<string>();
                IList<int> lstWBXInt = new List<int>();
                // All annotation layers share the ZJ table structure; the indexer throws when that
                // table was not kept, which ends the export through the catch.
                IList<MyField> fields = m_AttrTables["ZJ"].Fields;
                int FieldCount = fields.Count;
                for (int j = 0; j < FieldCount; j++)
                {
                    lstWBXInt.Add(pFeatureClass.FindField(fields[j].FieldName));
                }

                //插入游标
                IFeatureCursor pWAnnoCursor = pFeatureClass.Insert(true);
                IFeatureBuffer featBuffer = null;

                IPoint pPoint = null;
                IElement pEle = null;
                ITextElement pTextEle = null;
                IFormattedTextSymbol pFTS = null;

                string attribute = string.Empty;
                int lngFactDataCount = -1;

                int lngCount = 0;
                string val = string.Empty;

                #region 插入注记
                // One text element, symbol and font are reused for every annotation, and each
                // property is set again before a buffer takes the element.
                pTextEle = new TextElementClass();
                pFTS = new TextSymbolClass();
                pEle = pTextEle as IElement;
                stdole.IFontDisp pFontDisp = new stdole.StdFontClass() as stdole.IFontDisp;
                stdole.IFont pFont = pFontDisp as stdole.IFont;

                foreach (MyAnno my in dic.Values)
                {
                    count++;
                    if (count % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", total, count);
                    }

                    // The location is projected when an export reference is set, using the derived
                    // reference as source when the point has none.
                    pPoint = my.Location.ToESRIPoint();
                    try
                    {
                        if (m_ExportSpatialRef != null)
                        {
                            if (pPoint.SpatialReference == null)
                            {
                                pPoint.SpatialReference = m_SpatialRef;
                            }
                            pPoint.Project(m_ExportSpatialRef);
                        }
                    }
                    catch
                    {
                    }

                    if (pPoint == null)
                    {
                        continue;
                    }
                    pEle.Geometry = pPoint;
                    pTextEle.Text = my.AnnoContent;

                    // The rotation read with the position becomes the text angle.
                    pFTS.Angle = my.Location.Rotation;
                    pFont.Name = my.FontName;
                    pFont.Size = (decimal)my.FontSize;

                    IList<string> list = new List<string>();
                    // The style string is split on the data delimiter into weight, italic flag and
                    // underline flag: "700,1,T" gives bold, italic, underlined text and "400,0,F"
                    // plain text. A style without exactly three parts leaves bold, italic and
                    // underline as the previous annotation set them.
                    GetSubString(my.BXX, m_Delimiter, list);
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
                    pFTS.Font = pFontDisp;
                    pTextEle.Symbol = pFTS;

                    // Each annotation gets its own buffer, with the element as its annotation.
                    featBuffer = pFeatureClass.CreateFeatureBuffer();
                    IAnnotationFeature pAnnoFeature = featBuffer as IAnnotationFeature;
                    pAnnoFeature.Annotation = pEle;

                    attribute = my.Attribute;
                    // Attribute holds the whole ZJ row, so its values fill the fields by position
                    // as in the other exports.
                    GetSubString(attribute, m_Delimiter, lstWBX);
                    lngFactDataCount = Math.Min(FieldCount, lstWBX.Count);

                    for (int j = 0; j < lngFactDataCount; j++)
                    {
                        val = lstWBX[j];
                        try
                        {
                            featBuffer.set_Value(lstWBXInt[j], String2Object(val, fields[j]));
                        }
                        catch
                        {
                        }
                    }

                    pWAnnoCursor.InsertFeature(featBuffer);

                    lngCount++;
                    if (lngCount % m_FlushCount == 0)
                    {
                        pWAnnoCursor.Flush();
                    }
                }
                pWAnnoCursor.Flush();
                #endregion
                ComReleaser.ReleaseCOMObject(pWAnnoCursor);
                pWAnnoCursor = null;
                FinishImport(name, total, lngCount, DateTime.Now - dtFirstTime);
                return true;
            }
            catch (Exception ex)
            {
                string msg = "导入注记出错:" + ex.Message;
                ShowProgress(msg, 2, 2);
                return false;
            }
        }


        private bool ExportAnnosClass(IFeatureWorkspace pFeatureWs, string configKeyWord)
        {
            // Creates and fills one annotation class for each annotation layer that has cached
            // text. The first cached anno in dictionary enumeration serves as template for the
            // class symbol. The result is true unless an exception occurs, whatever ExportAnno
            // reports.
            try
            {
                string ysdm = string.Empty;
                MyAnno anno = null;
                string LayerName = string.Empty;
                foreach (MyLayer layer in m_LayerStructs.Values)
                {
                    if (layer.LayerType != EnumLayerType.enumLayerTypeAnnotation)
                    {
                        continue;
                    }
                    //创建注记层
                    ysdm = layer.YSDM;
                    if (!m_AnnoLayers.ContainsKey(ysdm))
                    {
                        continue;
                    }
                    CurAnnos = m_AnnoLayers[ysdm];
                    if (CurAnnos == null || CurAnnos.Count == 0)
                    {
                        continue;
                    }
                    anno = null;
                    // Only the first entry is taken, as the font, size, angle and spacing
                    // template.
                    foreach (int featNum in CurAnnos.Keys)
                    {
                        anno = CurAnnos[featNum];
                        break;
                    }
                    if (anno == null)
                    {
                        continue;
                    }
                    IList<MyField> lstFld = layer.Fields;

                    // The class name goes through the layer map like that of ordinary layers.
                    LayerName = GetTargetLayerName(layer.LayerName);
                    // The created or opened class is also stored on the layer, as
                    // CreateFeatureClass does for ordinary layers.
                    layer.m_FeatureClass = CreateAnnoFeatureClass(pFeatureWs, LayerName, lstFld, anno);

                    Dictionary<int, MyAnno> dicAnno = m_AnnoLayers[ysdm];

                    ExportAnno(layer.m_FeatureClass, dicAnno);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("导入注记时出错:" + ex.Message, enumReportType.rtError);
                return false;
            }
        }

        private object String2Object(string value, MyField field)
        {
            // Converts one attribute text to the field's type and gives DBNull when that is not
            // possible. Integer and double text that does not parse gives DBNull, and any
            // exception also ends in DBNull.
            try
            {
                esriFieldType ft = field.FieldType;
                object obj = System.DBNull.Value;

                switch (ft)
                {
                    case esriFieldType.esriFieldTypeString:
                        obj = value;

                        // Text longer than the field length is cut, so "ABCDEF" in a 4-character
                        // field becomes "ABCD".
                        if (value.Length > field.FieldLength)
                        {
                            obj = value.Substring(0, field.FieldLength);
                        }
                        break;

                    case esriFieldType.esriFieldTypeInteger:
                        int vint = 0;
                        if (int.TryParse(value, out vint))
                        {
                            obj = vint;
                        }
                        break;

                    case esriFieldType.esriFieldTypeDouble:
                        double vdouble = 0;
                        if (double.TryParse(value, out vdouble))
                        {
                            obj = vdouble;
                        }
                        break;

                    case esriFieldType.esriFieldTypeDate:
                        int iyear = 0;
                        int imonth = 0;
                        int iday = 0;
                        // Dates are accepted as eight characters in the YYYYMMDD form or ten in
                        // the YYYY-MM-DD form, where the characters at positions 4 and 7 are
                        // skipped whatever they are. Other lengths give DBNull, and a date that
                        // does not exist, such as month 13, throws inside the try and also gives
                        // DBNull.
                        if (value.Length == 8)
                        {
                            iyear = Convert.ToInt32(value.Substring(0, 4));
                            imonth = Convert.ToInt32(value.Substring(4, 2));
                            iday = Convert.ToInt32(value.Substring(6, 2));
                        }
                        else if (value.Length == 10)
                        {
                            iyear = Convert.ToInt32(value.Substring(0, 4));
                            imonth = Convert.ToInt32(value.Substring(5, 2));
                            iday = Convert.ToInt32(value.Substring(8, 2));
                        }
                        // A zero year, month or day leaves DBNull.
                        if (
                            iyear > 0 && imonth > 0 && iday > 0
                            )
                        {
                            DateTime dt = new DateTime(iyear, imonth, iday);
                            obj = dt;
                        }
                        break;
                }

                return obj;
            }
            catch
            {
                return System.DBNull.Value;
            }
        }

        private IPolygon ConstructPolygon(MyPolygon myPoly, ref IDictionary<int, MyLine> dicLine, ref IDictionary<int, MyLine> dicLineXtra)
        {
            // Builds an ArcGIS polygon from the boundary ids. Zero splits the list into rings, a
            // positive id adds that line forward and a negative id adds the line with the opposite
            // id backward. Each id is looked up first in dicLine and then in dicLineXtra, and an
            // id found in neither adds nothing. Returns null for an empty list or on any
            // exception.
            try
            {
                #region 读取数据
                //一个面要素标识码对应多个线要素
                //根据线要素面的组合成面,注意有内外区

                IList<int> bsmList = myPoly.BsmList;
                int count = bsmList.Count;
                if (count == 0)
                {
                    return null;
                }
                int i = 0;
                int BSM = -1;
                bool haveLayerLine = dicLineXtra != null;

                // Maps each ring's first index to its last. Example: ids 5,-7,0,9,10 start as
                // {0:4}; the 0 at index 2 sets {0:1} and adds {3:4}, giving rings 5,-7 and 9,10.
                Dictionary<int, int> dic = new Dictionary<int, int>();

                //分区，处理内区和外区
                dic.Add(0, count - 1);
                //上一个区域的开始
                int startIndex = 0;
                for (i = 0; i < count; i++)
                {
                    BSM = bsmList[i];
                    //区界分隔符。
                    //第一个是外区，第二个是内区，第三个是内区。。。
                    if (BSM == 0)
                    {
                        //上一区域结束
                        dic[startIndex] = i - 1;
                        // A trailing 0 adds a key equal to count with an empty range; that ring
                        // gets no points and is dropped by the point-count check.
                        dic.Add(i + 1, count - 1);
                        //上一个区域开始
                        startIndex = i + 1;
                    }
                }

                #endregion

                IList<SimplePoint> lstPt = null;
                object o = Type.Missing;

                IPolygon pPolygon = new PolygonClass();
                IGeometryCollection pPolygons = pPolygon as IGeometryCollection;

                IPoint pEachPoint = null;
                // bFirst is set once for the whole polygon: only the very first line placed keeps
                // its starting vertex, and every later line skips the vertex it shares with the
                // previous one.
                bool bFirst = true;

                int m = 0;

                foreach (KeyValuePair<int, int> kv in dic)
                {
                    #region
                    IRing pRing = new ESRI.ArcGIS.Geometry.RingClass();
                    IPointCollection pCollection = pRing as IPointCollection;
                    i = kv.Key;
                    for (; i <= kv.Value; i++)
                    {
                        BSM = bsmList[i];

                        if (BSM < 0)
                        {
                            BSM *= -1;
                            if (dicLine.ContainsKey(BSM))
                            {
                                #region 反方向存储

                                lstPt = dicLine[BSM].PointList;
                                int n = lstPt.Count;
                                //除第一段外，从倒数第二个点开始添加
                                int Beginidx = n - 2;
                                if (bFirst)
                                {
                                    Beginidx = n - 1;
                                    bFirst = false;
                                }

                                for (int j = Beginidx; j >= 0; j--)
                                {
                                    pEachPoint = lstPt[j].ToESRIPoint();

                                    //防止空点
                                    if (pEachPoint != null)
                                    {
                                        pCollection.AddPoint(pEachPoint, ref o, ref o);
                                    }
                                }
                                #endregion
                            }
                            else if (haveLayerLine && dicLineXtra.ContainsKey(BSM))
                            {
                                #region 反方向存储

                                // Same backward traversal as above, from the lines filed under the
                                // polygon's own code.
                                lstPt = dicLineXtra[BSM].PointList;
                                int n = lstPt.Count;
                                //除第一段外，从倒数第二个点开始添加
                                int Beginidx = n - 2;
                                if (bFirst)
                                {
                                    Beginidx = n - 1;
                                    bFirst = false;
                                }

                                for (int j = Beginidx; j >= 0; j--)
                                {
                                    pEachPoint = lstPt[j].ToESRIPoint();

                                    //防止空点
                                    if (pEachPoint != null)
                                    {
                                        pCollection.AddPoint(pEachPoint, ref o, ref o);
                                    }
                                }
                                #endregion
                            }
                        }
                        else//从线层取得线要素层
                        {
                            if (dicLine.ContainsKey(BSM))
                            {
                                #region 正方向存储
                                lstPt = dicLine[BSM].PointList;
                                int n = lstPt.Count;
                                //除第一段外，从第二个点开始添加
                                int Beginidx = 1;
                                if (bFirst)
                                {
                                    Beginidx = 0;
                                    bFirst = false;
                                }

                                for (int j = Beginidx; j < n; j++)
                                {
                                    pEachPoint = lstPt[j].ToESRIPoint();
                                    //防止空点
                                    if (pEachPoint != null)
                                    {
                                        pCollection.AddPoint(pEachPoint, ref o, ref o);
                                    }
                                }
                                #endregion
                            }
                            else if (haveLayerLine && dicLineXtra.ContainsKey(BSM))
                            {
                                #region 正方向存储
                                // Same forward traversal as above, from the lines filed under the
                                // polygon's own code.
                                lstPt = dicLineXtra[BSM].PointList;
                                int n = lstPt.Count;
                                //除第一段外，从第二个点开始添加
                                int Beginidx = 1;
                                if (bFirst)
                                {
                                    Beginidx = 0;
                                    bFirst = false;
                                }

                                for (int j = Beginidx; j < n; j++)
                                {
                                    pEachPoint = lstPt[j].ToESRIPoint();
                                    //防止空点
                                    if (pEachPoint != null)
                                    {
                                        pCollection.AddPoint(pEachPoint, ref o, ref o);
                                    }
                                }
                                #endregion
                            }
                        }
                    }

                    //这里使内外区不相连到一起
                    if (pCollection.PointCount > 0)
                    {
                        // Close joins the last point to the first. Orientation is then forced: the
                        // first ring added becomes exterior and each later one interior, whatever
                        // direction the lines gave.
                        pRing.Close();
                        //面域方向不正确时改变方向
                        if (pRing.IsExterior == false && m == 0 || pRing.IsExterior == true && m > 0)
                        {
                            pRing.ReverseOrientation();
                        }
                        pPolygons.AddGeometry(pRing, ref o, ref  o);
                        m++;
                    }
                    #endregion
                }
                //修复空间参考
                if (this.m_SpatialRef != null)
                {
                    // Polygons carry the derived reference from the start, so ExportPoly only has
                    // to project them.
                    pPolygon.SpatialReference = this.m_SpatialRef;
                }
                // SimplifyEx runs only when Simplify is set; a failure there is swallowed and the
                // polygon is returned as it was.
                if(Simplify)
                    SimplifyEx(ref pPolygon);
                return pPolygon;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Simplifies any geometry in place through ITopologicalOperator3 and ignores every error.
        /// </summary>
        private void SimplifyGeometry(ref ESRI.ArcGIS.Geometry.IGeometry pGeom)
        {
            try
            {
                ITopologicalOperator3 pTop = pGeom as ITopologicalOperator3;
                pTop.Simplify();
            }
            catch
            {
            }
        }

        private void SimplifyEx(ref IPolygon pPoly)
        {
            // Calls IPolygon4.SimplifyEx with the flags false, false, true; a polygon not
            // supporting IPolygon4, or a failing call, is left unchanged.
            try
            {
                IPolygon4 poly = pPoly as IPolygon4;
                //reverseOrientation边界方向反向 
                //AllowCoincidentBoundaries公共边界的几何一致性
                poly.SimplifyEx(false, false, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 创建要素类
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="pFWS"></param>
        /// <param name="pFDS"></param>
        /// <returns></returns>
        private IFeatureClass CreateFeatureClass(MyLayer layer,
                                                 IFeatureWorkspace pFWS, IFeatureDataset pFDS)
        {
            // Opens the target class by its mapped name, or creates it with fields from
            // ExportFields when opening fails. An existing class is used as it is, so rows are
            // appended, unless a LayerExist handler sets overwrite, in which case the class is
            // deleted and recreated. The result, possibly null, is also stored in
            // layer.m_FeatureClass.
            try
            {
                #region 创建FeatureClass
                if (layer == null)
                {
                    return null;
                }
                string LayerName = string.Empty;
                IFeatureClass pFCNew = null;
                string LayerAlias = layer.LayerName;
                IFields pFields = ExportFields(layer);
                string errMsg = string.Empty;

                try
                {
                    LayerName = GetTargetLayerName(layer.LayerName);

                    bool exist = false;
                    try
                    {
                        // Any exception from OpenFeatureClass counts as the class not existing.
                        pFCNew = Workspace.OpenFeatureClass(LayerName);
                        exist = true;
                    }
                    catch
                    {
                    }

                    //不存在则新创建
                    if (!exist)
                    {
                        pFCNew = CreateFeatureClass(pFWS, pFDS, pFields, LayerName, "Shape", m_ConfigKeywords, ref errMsg);
                        if (pFCNew == null)
                        {
                            LogMsg("删除图层:" + LayerAlias + " 失败:" + errMsg, enumReportType.rtError);
                        }
                    }
                    else
                    {
                        if (m_LayerExist != null)
                        {
                            LayerExistArgs e = new LayerExistArgs();
                            // overwrite starts false, so a handler that leaves it alone keeps the
                            // existing class.
                            e.overwrite = false;
                            m_LayerExist(LayerName, e);
                            if (e.overwrite)
                            {
                                if (!DeleteFeatureClass(ref pFCNew, ref errMsg))
                                {
                                    LogMsg("删除图层:" + LayerAlias + " 失败:" + errMsg, enumReportType.rtError);
                                    return null;
                                }
                                pFCNew = CreateFeatureClass(pFWS, pFDS, pFields, LayerName, "Shape", m_ConfigKeywords, ref errMsg);
                                if (pFCNew == null)
                                {
                                    LogMsg("创建图层:" + LayerAlias + " 失败:" + errMsg, enumReportType.rtError);
                                }

                                if (pFCNew != null)
                                {
                                    if (m_LayerCreated != null)
                                    {
                                        m_LayerCreated(LayerName, true, "");
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogMsg("创建图层:" + LayerAlias + " 失败:" + ex.Message, enumReportType.rtError);
                    pFCNew = null;
                }
                // A failed creation stores null on the layer, and the export methods then log and
                // skip the table.
                layer.m_FeatureClass = pFCNew;
                return pFCNew;
                #endregion
            }
            catch (Exception ex)
            {
                LogMsg("创建图层:" + layer.LayerType + " 失败:" + ex.Message, enumReportType.rtError);
                return null;
            }
        }

        /// <summary>
        /// 创建注记层，和普通层不一样
        /// </summary>
        /// <param name="pfws"></param>
        /// <param name="LayerName"></param>
        /// <param name="listFld"></param>
        /// <param name="anno"></param>
        /// <returns></returns>
        private IFeatureClass CreateAnnoFeatureClass(IFeatureWorkspace pfws, string LayerName, IList<MyField> listFld, MyAnno anno)
        {
            // Builds an annotation class description: the required annotation fields with the
            // shape reference set to the export or derived reference, plus the layer's fields, and
            // one label class whose symbol takes its font, size, angle and spacing from the
            // template anno. Reference scale and units come from the header scale and the current
            // unit. Existing classes follow the same overwrite rule as CreateFeatureClass, and
            // without a handler or without overwrite the existing class is returned.
            try
            {
                IObjectClassDescription pObjCD = new AnnotationFeatureClassDescriptionClass();
                IFeatureClassDescription pFeatCD = (IFeatureClassDescription)pObjCD;

                #region 创建新字段

                IFields pfields = pObjCD.RequiredFields;

                IFieldsEdit pFieldsEdit = pfields as IFieldsEdit;
                //注记项目本身的
                int index = pfields.FindField(pFeatCD.ShapeFieldName);
                // The shape field's reference is set on the required fields before any layer field
                // is appended.
                if (index != -1)
                {
                    IField shapeFld = pfields.get_Field(index);
                    IGeometryDefEdit geoDef = shapeFld.GeometryDef as IGeometryDefEdit;
                    if (m_ExportSpatialRef != null)
                    {
                        geoDef.SpatialReference_2 = m_ExportSpatialRef;
                    }
                    else
                    {
                        geoDef.SpatialReference_2 = m_SpatialRef;
                    }
                }

                //读取的注记属性字段
                foreach (MyField fld in listFld)
                {
                    pFieldsEdit.AddField(fld.ToESRIField());
                }
                #endregion

                #region 定义注记图层的显示属性
                //scale和单位要能被VCT头文件赋值
                IGraphicsLayerScale pGLayerScale = new GraphicsLayerScaleClass();
                // Reference scale and units come from the header and the line-based unit
                // detection, so ReadData must have run before this.
                pGLayerScale.ReferenceScale = m_Scale;
                pGLayerScale.Units = m_Unit;

                //注记符号
                IFormattedTextSymbol pTextSymbol = new TextSymbolClass();
                stdole.IFontDisp pFontDisp = new stdole.StdFontClass() as stdole.IFontDisp;
                pFontDisp.Name = anno.FontName;
                pFontDisp.Size = (decimal)anno.FontSize;

                pTextSymbol.Font = pFontDisp;

                // Text colour is set to black.
                IRgbColor pRGB = new RgbColorClass();
                pRGB.Red = 0;
                pRGB.Green = 0;
                pRGB.Blue = 0;

                pTextSymbol.Color = pRGB;
                pTextSymbol.Angle = anno.Location.Rotation;
                pTextSymbol.RightToLeft = false;

                pTextSymbol.VerticalAlignment = esriTextVerticalAlignment.esriTVABaseline;
                pTextSymbol.HorizontalAlignment = esriTextHorizontalAlignment.esriTHAFull;

                pTextSymbol.CharacterSpacing = anno.Interval;
                pTextSymbol.Case = esriTextCase.esriTCNormal;

                ISymbolCollection pSyCollection = new SymbolCollectionClass();
                // The symbol goes in at id 0, which SymbolID below refers to.
                pSyCollection.set_Symbol(0, (ISymbol)pTextSymbol);

                IAnnotateLayerProperties pLableEngineLayerProperties = new LabelEngineLayerPropertiesClass();
                pLableEngineLayerProperties.Class = LayerName;
                pLableEngineLayerProperties.FeatureLinked = false;
                pLableEngineLayerProperties.AddUnplacedToGraphicsContainer = false;
                pLableEngineLayerProperties.CreateUnplacedElements = true;
                pLableEngineLayerProperties.DisplayAnnotation = true;
                pLableEngineLayerProperties.UseOutput = true;

                ILabelEngineLayerProperties labelEngineLayerProperties = pLableEngineLayerProperties as ILabelEngineLayerProperties;

                IAnnotationExpressionEngine annoExpEngine = new AnnotationVBScriptEngineClass();
                labelEngineLayerProperties.ExpressionParser = annoExpEngine;
                labelEngineLayerProperties.Expression = "[DESCRIPTION]";
                labelEngineLayerProperties.IsExpressionSimple = true;
                labelEngineLayerProperties.Offset = 0;
                labelEngineLayerProperties.SymbolID = 0;
                labelEngineLayerProperties.Symbol = pTextSymbol;

                IAnnotateLayerTransformationProperties pAnnoLayerTransProp = pLableEngineLayerProperties as IAnnotateLayerTransformationProperties;
                pAnnoLayerTransProp.ReferenceScale = pGLayerScale.ReferenceScale;
                pAnnoLayerTransProp.Units = pGLayerScale.Units;
                pAnnoLayerTransProp.ScaleRatio = 1;

                IAnnotateLayerPropertiesCollection pLPC = new AnnotateLayerPropertiesCollectionClass();
                pLPC.Add(pLableEngineLayerProperties);
                #endregion

                IFeatureClass pFeatClass = null;

                // Existence is tested the same way as for ordinary classes: any exception from
                // OpenFeatureClass means the class is created.
                bool exist = false;
                try
                {
                    pFeatClass = pfws.OpenFeatureClass(LayerName);
                    exist = true;
                }
                catch
                {
                }
                if (!exist)
                {
                    IFeatureWorkspaceAnno pFeaWSAnno = pfws as IFeatureWorkspaceAnno;
                    pFeatClass = pFeaWSAnno.CreateAnnotationClass(LayerName, pfields, pObjCD.InstanceCLSID, pObjCD.ClassExtensionCLSID,
                        pFeatCD.ShapeFieldName, "", null, null, pLPC, pGLayerScale, pSyCollection, false);
                }
                else if (m_LayerExist != null)
                {
                    LayerExistArgs e = new LayerExistArgs();

                    e.overwrite = false;
                    m_LayerExist(LayerName, e);

                    if (e.overwrite)
                    {
                        string errMsg = string.Empty;
                        //如果能正确删除
                        if (DeleteFeatureClass(ref pFeatClass, ref errMsg))
                        {
                            IFeatureWorkspaceAnno pFeaWSAnno = pfws as IFeatureWorkspaceAnno;
                            pFeatClass = pFeaWSAnno.CreateAnnotationClass(LayerName, pfields, pObjCD.InstanceCLSID, pObjCD.ClassExtensionCLSID, pFeatCD.ShapeFieldName, "", null, null, pLPC, pGLayerScale, pSyCollection, false);

                            if (m_LayerCreated != null)
                            {
                                m_LayerCreated(LayerName, true, "");
                            }
                        }
                    }
                }

                return pFeatClass;
            }
            catch (Exception ex)
            {
                LogMsg("创建注记层失败,图层名:" + LayerName + " " + ex.Message, enumReportType.rtError);
                return null;
            }
        }

        /// <summary>
        /// 创建要素类
        /// </summary>
        /// <param name="pFWS">工作空间</param>
        /// <param name="pFDS">数据集名</param>
        /// <param name="pFields">字段</param>
        /// <param name="FCName">要素类名</param>
        /// <param name="GeomFieldName">图形字段名</param>
        /// <param name="ConfigKeyWords">配置关键字</param>
        /// <param name="errMsg">如果失败,错误信息</param>
        /// <returns></returns>
        private IFeatureClass CreateFeatureClass(IFeatureWorkspace pFWS, IFeatureDataset pFDS, IFields pFields, string FCName, string GeomFieldName, string ConfigKeyWords, ref string errMsg)
        {
            // Creates a simple feature class inside the dataset when one is given, otherwise
            // directly in the workspace; any error returns null with its message in errMsg.
            try
            {
                errMsg = string.Empty;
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
                errMsg = ex.Message;
                return null;
            }
        }

        private IFeatureDataset CreateFeatureDataset(IFeatureWorkspace pFWS, string sFeatureDatasetName, ISpatialReference pSR)
        {
            // Opens the dataset if it exists; when opening throws, it is created with the given
            // reference. A dataset that already exists keeps its own reference.
            try
            {
                //存在则打开否则创建
                IFeatureDataset pFD = null;
                try
                {
                    pFD = pFWS.OpenFeatureDataset(sFeatureDatasetName);
                }
                catch
                {
                    pFD = pFWS.CreateFeatureDataset(sFeatureDatasetName, pSR);
                }
                return pFD;
            }
            catch (Exception ex)
            {
                LogMsg("创建数据集:" + sFeatureDatasetName + " 失败:" + ex.Message, enumReportType.rtError);
                return null;
            }
        }


        /// <summary>
        /// 读取一个属性表并导出对应图层
        /// </summary>
        /// <param name="tableName">属性表名</param>
        private void ReadTableAttribute(string tableName)
        {
            // Handles one named table: finds the layer whose AttriName matches, checks the layer
            // map, opens or creates the class, and hands the reader to the matching export method,
            // which reads the rows up to TABLEEND. A table without a matching layer, or of a layer
            // outside the map, is skipped through ReadToTableEnd. Errors are logged, not returned,
            // so the import goes on with the next table.
            try
            {
                IFeatureClass featClass = null;
                MyLayer layer = null;

                //目前未考虑表名和地物名不同的情况
                foreach (MyLayer lyr in m_LayerStructs.Values)
                {
                    // There is no break, so when several layers share a table name the last one in
                    // dictionary order is used.
                    if (lyr.AttriName.ToUpper() == tableName.ToUpper())
                    {
                        layer = lyr;
                    }
                }

                if (layer == null)
                {
                    ReadToTableEnd();
                    return;
                }

                string ysdm = layer.YSDM;
                bool willRead = false;
                // Unlike IsNeedRead, only a direct source match counts here, so a boundary line
                // layer read only for its polygons is not exported itself.
                if (OnlyMapedLayer)
                {
                    if (LayerMap != null)
                    {
                        foreach (MyLayerMap map in LayerMap)
                        {
                            if (layer.LayerName == map.SourceLayer)
                            {
                                willRead = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    willRead = true;
                }

                if (!willRead)
                {
                    ReadToTableEnd();
                    return;
                }

                if (layer == null)//主要是给注记用的
                {
                    ReadToTableEnd();
                    return;
                }

                // Runs before the type switch, so the class is opened or created even when its
                // code has no cached geometry.
                featClass = CreateFeatureClass(layer, m_Workspace, m_FeatDataset);



                switch (layer.LayerType)
                {
                    case EnumLayerType.enumLayerTypePoint:
                        {
                            #region 创建点层
                            // A point, line or polygon layer without any cached geometry only has
                            // its rows skipped.
                            if (m_PointLayers.ContainsKey(ysdm))
                            {
                                Dictionary<int, MyPoint> m_DicPoints = m_PointLayers[ysdm];

                                ExportPoint(tableName, featClass, m_DicPoints);
                            }
                            else
                            {
                                ReadToTableEnd();
                            }
                            #endregion
                            break;
                        }

                    case EnumLayerType.enumLayerTypeLine:
                        {
                            #region 创建线层
                            if (m_LineLayers.ContainsKey(ysdm))
                            {
                                Dictionary<int, MyLine> m_DicLines = m_LineLayers[ysdm];

                                ExportLine(tableName, featClass, m_DicLines);
                            }
                            else
                            {
                                ReadToTableEnd();
                            }
                            #endregion
                            break;
                        }

                    case EnumLayerType.enumLayerTypePolygon:
                        {
                            #region 创建面层
                            if (m_PolygonLayers.ContainsKey(ysdm))
                            {
                                Dictionary<int, MyPolygon> m_DicPolygons = m_PolygonLayers[ysdm];

                                // The boundary layer is found through PolyAndLinePair by internal
                                // name, DLTB giving DLJX for example, and its code is then looked
                                // up among the kept layers.
                                string lineName = GetLineLayer(layer.LayerName);
                                string lineYsdm = "";
                                if (lineName != "")
                                {
                                    foreach (MyLayer lyrLine in m_LayerStructs.Values)
                                    {
                                        if (lyrLine.LayerName == lineName)
                                        {
                                            lineYsdm = lyrLine.YSDM;
                                            break;
                                        }
                                    }
                                }

                                Dictionary<int, MyLine> dicLine = new Dictionary<int, MyLine>();
                                if (m_LineLayers.ContainsKey(lineYsdm))
                                {
                                    dicLine = m_LineLayers[lineYsdm];
                                }
                                // Lines filed under the polygon's own code are passed as the
                                // second source.
                                Dictionary<int, MyLine> dicXtra = new Dictionary<int, MyLine>();
                                if (m_LineLayers.ContainsKey(ysdm))
                                {
                                    dicXtra = m_LineLayers[ysdm];
                                }

                                ExportPoly(tableName, featClass, m_DicPolygons, dicLine, dicXtra);
                            }
                            else
                            {
                                ReadToTableEnd();
                            }
                            #endregion
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                LogMsg("读取" + tableName + "属性错误" + ex.Message, enumReportType.rtError);
            }
        }

        /// <summary>
        /// Reads the ZJ rows up to TABLEEND and stores each whole row on the cached annotation with
        /// the same code, taken from the second field, and id, from the first. Codes not seen in
        /// the annotation section get an empty cache, so every row under them is logged as lacking
        /// text. The reader ends just past TABLEEND.
        /// </summary>
        private void ReadAnnoAttribute()
        {
            CurYSDM = "-1";

            int lineNum = -1;
            string line = string.Empty;
            string ysdmAnno = string.Empty;

            //如果是注记的话,还需要读取text
            while (m_PrimReader.ReadLine(out line))
            {
                if (line.ToUpper() == "TABLEEND")
                {
                    return;
                }
                //属性记录中最前面的数字
                lineNum = GetBsmFromAttriLine(line);
                ysdmAnno = GetYsdmFromAttriLine(line);

                if (ysdmAnno != CurYSDM)
                {
                    CurYSDM = ysdmAnno;
                    if (!m_AnnoLayers.ContainsKey(CurYSDM))
                    {
                        m_AnnoLayers.Add(CurYSDM, new Dictionary<int, MyAnno>());
                    }
                    CurAnnos = m_AnnoLayers[CurYSDM];
                }

                if (!CurAnnos.ContainsKey(lineNum))
                {
                    LogMsg("注记要素缺少注记空间信息，标识码为" + lineNum, enumReportType.rtError);
                    continue;
                }
                // The raw row is kept; ExportAnno splits it later.
                CurAnnos[lineNum].Attribute = line;
            }
        }

        /// <summary>
        /// 跳过剩余部分
        /// </summary>
        private void ReadToTableEnd()
        {
            // Consumes rows up to and including the TABLEEND line; at the end of the file it
            // simply stops. Errors are swallowed.
            try
            {
                string line = string.Empty;
                while (m_PrimReader.ReadLine(out line))
                {
                    if (line.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 导出空间参考
        /// </summary>
        /// <param name="Meridinan"></param>
        /// <returns></returns>
        private ISpatialReference ExportSpatialReference(int Meridinan,bool hasZoneNum)
        {
            //是否有可能没有
            bool notFind = false;
            // Picks a coordinate system from the unit, scale, meridian and zone flag. Decimal
            // degrees give the Xian 1980 geographic system; otherwise a scale of exactly 50000
            // uses the 6-degree Gauss-Kruger systems and any other scale the 3-degree ones, and
            // hasZoneNum chooses the zone-numbered variant over the central-meridian one. Worked
            // cases: scale 50000, meridian 117 with a zone prefix gives 6-degree zone 20,
            // (117+3)/6; scale 10000 with 117 gives 3-degree zone 39, 117/3. A meridian without a
            // case yields an unknown coordinate system.
            ISpatialReference sr = null;
            ISpatialReferenceFactory pSF = new SpatialReferenceEnvironmentClass();
            esriSRProjCS4Type prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_102E;

            if (m_Unit == esriUnits.esriDecimalDegrees)
            {
                sr = pSF.CreateGeographicCoordinateSystem((int)esriSRGeoCS3Type.esriSRGeoCS_Xian1980);
            }
            else
            {
                if (m_Scale == 50000)
                {
                    switch (Meridinan)
                    {
                        case 75:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_13;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_75E;
                            }
                            break;

                        case 81:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_14;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_81E;
                            }
                            break;

                        case 87:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_15;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_87E;
                            }
                            break;

                        case 93:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_16;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_93E;
                            }
                            break;

                        case 99:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_17;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_99E;
                            }
                            break;

                        case 105:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_18;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_105E;
                            }
                            break;

                        case 111:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_19;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_111E;
                            }
                            break;

                        case 117:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_20;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_117E;
                            }
                            break;

                        case 123:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_21;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_123E;
                            }
                            break;

                        case 129:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_22;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_129E;
                            }
                            break;

                        case 135:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_Zone_23;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_GK_CM_135E;
                            }
                            break;

                        default:
                            notFind = true;
                            break;
                    }
                }
                else
                {
                    switch (Meridinan)
                    {
                        case 75:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_25;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_75E;
                            }
                            break;
                        case 78:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_26;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_78E;
                            }
                            break;

                        case 81:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_27;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_81E;
                            }
                            break;

                        case 84:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_28;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_84E;
                            }
                            break;

                        case 87:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_29;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_87E;
                            }
                            break;

                        case 90:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_30;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_90E;
                            }
                            break;

                        case 93:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_31;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_93E;
                            }
                            break;

                        case 96:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_32;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_96E;
                            }
                            break;

                        case 99:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_33;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_99E;
                            }
                            break;

                        case 102:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_34;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_102E;
                            }
                            break;

                        case 105:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_35;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_105E;
                            }
                            break;

                        case 108:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_36;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_108E;
                            }
                            break;

                        case 111:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_37;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_111E;
                            }
                            break;

                        case 114:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_38;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_114E;
                            }
                            break;

                        case 117:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_39;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_117E;
                            }
                            break;

                        case 120:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_40;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_120E;
                            }
                            break;

                        case 123:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_41;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_123E;
                            }
                            break;

                        case 126:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_42;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_126E;
                            }
                            break;

                        case 129:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_43;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_129E;
                            }
                            break;

                        case 132:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_44;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_132E;
                            }
                            break;

                        case 135:
                            if (hasZoneNum)
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_Zone_45;
                            }
                            else
                            {
                                prjCSType = esriSRProjCS4Type.esriSRProjCS_Xian1980_3_Degree_GK_CM_135E;
                            }
                            break;

                        default:
                            notFind = true;
                            break;
                    }
                }
                if (notFind)
                {
                    sr = new UnknownCoordinateSystemClass();
                }
                else
                {
                    sr = pSF.CreateProjectedCoordinateSystem((int)prjCSType);
                }
            }

            // Whatever system was chosen is set to high precision with an XY resolution of
            // 0.000001 and an XY tolerance of 0.00001.
            IControlPrecision2 pCP = sr as IControlPrecision2;
            pCP.IsHighPrecision = true;
            ISpatialReferenceResolution pSRResolution = sr as ISpatialReferenceResolution;
            pSRResolution.set_XYResolution(true, 0.000001);
            ISpatialReferenceTolerance pSRTolerance = sr as ISpatialReferenceTolerance;
            pSRTolerance.XYTolerance = 0.00001;
            return sr;
        }


        /// <summary>
        /// 导出字段
        /// </summary>
        /// <param name="lyr"></param>
        /// <returns></returns>
        private IFields ExportFields(MyLayer lyr)
        {
            // Builds OBJECTID and Shape, then one field per layer field. A layer type string that
            // CreateShapeField does not know makes the whole result null, and any layer field
            // whose ToESRIField returns null is left out.
            try
            {
                if (lyr == null)
                {
                    return null;
                }
                string type = lyr.GetLayerTypeStr(lyr.LayerType);

                #region 设置字段
                IFields pFields = new FieldsClass();
                IFieldsEdit pFieldsEdit = pFields as IFieldsEdit;

                #region 必需字段-objectid shape

                IField pField = null;
                pField = CreateOIDField("OBJECTID");
                if (pField == null)
                {
                    return null;
                }
                pFieldsEdit.AddField(pField);

                // The shape field uses the export reference when set, matching what the export
                // loops project geometry into.
                pField = CreateShapeField("Shape", type, m_ExportSpatialRef != null ? m_ExportSpatialRef : m_SpatialRef);
                if (pField == null)
                {
                    return null;
                }
                pFieldsEdit.AddField(pField);

                #endregion

                foreach (MyField fld in lyr.Fields)
                {
                    pField = fld.ToESRIField();
                    if (pField != null)
                    {
                        pFieldsEdit.AddField(pField);
                    }
                }
                #endregion

                return pFields;
            }
            catch
            {
                return null;
            }
        }

        private IField CreateOIDField(string name)
        {
            try
            {
                IField pField = new FieldClass();
                IFieldEdit pFieldEdit = pField as IFieldEdit;
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeOID;
                pFieldEdit.Name_2 = name;
                return pField;
            }
            catch
            {
                return null;
            }
        }

        private IField CreateShapeField(string name, string type, ISpatialReference pSR)
        {
            // The geometry type follows the layer type string, and ANNOTATION maps to polygon. One
            // spatial index grid of size 0 is set.
            try
            {
                IField pField = new FieldClass();
                IFieldEdit pFieldEdit = pField as IFieldEdit;
                pFieldEdit.Type_2 = esriFieldType.esriFieldTypeGeometry;

                IGeometryDef pGeoDef = new GeometryDefClass();
                IGeometryDefEdit pGeoDefEdit = pGeoDef as IGeometryDefEdit;
                pGeoDefEdit.SpatialReference_2 = pSR;
                pGeoDefEdit.GridCount_2 = 1;
                pGeoDefEdit.set_GridSize_2(0, 0);
                pFieldEdit.GeometryDef_2 = pGeoDef;

                switch (type)
                {
                    case "POINT":
                        pGeoDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPoint;
                        break;
                    case "LINE":
                        pGeoDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPolyline;
                        break;
                    case "POLYGON":
                        pGeoDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPolygon;
                        break;
                    case "ANNOTATION":
                        pGeoDefEdit.GeometryType_2 = esriGeometryType.esriGeometryPolygon;
                        break;
                    default:
                        return null;
                }
                pFieldEdit.Name_2 = name;
                return pField;
            }
            catch
            {
                return null;
            }
        }

        #region 编辑会话
        /// <summary>
        /// Releases a COM object through ComReleaser and returns false instead of throwing; only
        /// the local parameter is set to null, so the caller's reference is untouched.
        /// </summary>
        private bool ReleaseComObject(object o)
        {
            try
            {
                ComReleaser.ReleaseCOMObject(o);
                o = null;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool StartEditing()
        {
            // Starts an edit session without undo on Workspace if none is running, and always
            // begins a fresh edit operation, stopping any open one first. A workspace that is not
            // an IWorkspaceEdit2 throws inside the try, which is logged and returns false.
            try
            {
                IWorkspaceEdit2 workspaceEdit = Workspace as IWorkspaceEdit2;
                if (!workspaceEdit.IsBeingEdited())
                {
                    workspaceEdit.StartEditing(false);
                }
                if (workspaceEdit.IsInEditOperation)
                {
                    workspaceEdit.StopEditOperation();
                }
                workspaceEdit.StartEditOperation();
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
            // Stops an open edit operation, then stops the session with edits saved.
            try
            {
                IWorkspaceEdit2 workspaceEdit = Workspace as IWorkspaceEdit2;
                if (workspaceEdit.IsInEditOperation)
                {
                    workspaceEdit.StopEditOperation();
                }
                if (workspaceEdit.IsBeingEdited())
                {
                    workspaceEdit.StopEditing(true);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogMsg("结束编辑会话失败：" + ex.Message, enumReportType.rtError);
                return false;
            }
        }
        #endregion

        private void DeleteAllFeatures(IFeatureClass pFC, bool inEditingSession)
        {
            // Deletes every feature of pFC one by one through a search cursor. With
            // inEditingSession the deletes run inside an edit operation started here and then
            // stopped with edits saved; if starting the edit fails, that is logged and the deletes
            // still run.
            try
            {
                #region 判断数据源是否可用
                if (pFC == null)
                {
                    return;
                }
                #endregion


                IWorkspaceEdit workspaceEdit = null;
                bool inEditing = false;
                //开始编辑
                try
                {
                    if (inEditingSession)
                    {
                        IDataset pDs = pFC as IDataset;
                        workspaceEdit = pDs.Workspace as IWorkspaceEdit;
                        if (!workspaceEdit.IsBeingEdited())
                        {
                            workspaceEdit.StartEditing(false);
                        }
                        workspaceEdit.StartEditOperation();
                        inEditing = true;
                    }
                }
                catch (Exception ex)
                {
                    LogMsg("开始编辑会话失败：" + ex.Message, enumReportType.rtError);
                }

                //删除所有要素
                IFeatureCursor pCur = pFC.Search(null, false);
                IFeature pFeature = null;

                while ((pFeature = pCur.NextFeature()) != null)
                {
                    pFeature.Delete();
                }

                ComReleaser.ReleaseCOMObject(pCur);
                pCur = null;

                //结束编辑
                try
                {
                    if (inEditingSession)
                    {
                        if (inEditing)
                        {
                            workspaceEdit.StopEditOperation();
                            workspaceEdit.StopEditing(true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogMsg("结束编辑会话失败：" + ex.Message, enumReportType.rtError);
                }
            }
            catch (COMException ex)
            {
                LogMsg("删除图层要素失败:" + ex.Message + " 错误代码:" + ex.ErrorCode, enumReportType.rtError);
            }
            catch (Exception ex)
            {
                LogMsg("删除图层要素失败:" + ex.Message, enumReportType.rtError);
            }
        }

        private bool DeleteFeatureClass(ref IFeatureClass pFeatureClass, ref string errMsg)
        {
            // Turns off archiving and versioning, then deletes the dataset. A failure in the first
            // step leaves its message in errMsg and deletion is still tried; a deletion error is
            // appended to that message.
            try
            {
                errMsg = string.Empty;
                #region 判断数据集是否存在,存在则删除
                DisableVersioningAndArchiving(ref pFeatureClass, ref errMsg);

                IDataset pDataset = pFeatureClass as IDataset;
                //直接调用删除方法 删除图层
                pDataset.Delete();
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                errMsg += ex.Message;
                return false;
            }
        }

        private bool DisableVersioningAndArchiving(ref IFeatureClass featureClass, ref string errMsg)
        {
            // Disables archiving when it is on, then unregisters the class when it is registered
            // as versioned. The casts throw for a class that does not support these interfaces,
            // which returns false with the message.
            try
            {
                bool IsRegisteredAsVersioned;
                bool HasMoved;
                IVersionedObject3 pVersionObj3 = (ESRI.ArcGIS.Geodatabase.IVersionedObject3)featureClass;
                IArchivableObject pArchivableObj = (ESRI.ArcGIS.Geodatabase.IArchivableObject)pVersionObj3;
                if (pArchivableObj.IsArchiving)
                {
                    pArchivableObj.DisableArchiving(true, false);
                }
                pVersionObj3.GetVersionRegistrationInfo(out IsRegisteredAsVersioned, out HasMoved);
                if (IsRegisteredAsVersioned)
                {
                    pVersionObj3.UnRegisterAsVersioned3(false);
                }
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        #endregion

        #region aboutEvent
        //事件触发相关
        private void LogMsg(string msg, enumReportType type)
        {
            // The report type is not passed on; every message goes to ShowProgress with total and
            // current of -1.
            ShowProgress(msg, -1, -1);
        }

        private void ShowProgress(string msg, int total, int current)
        {
            // Raises the progress event with the calling thread as sender; without a handler
            // nothing happens.
            if (m_ShowProgress != null)
            {
                m_ShowProgress(Thread.CurrentThread, new ShowProgressArgs(total, current, msg));
            }
        }

        private void FinishImport(string layerName, int totalCount, int successCount, TimeSpan ts)
        {
            if (m_LayerImpFinish != null)
            {
                m_LayerImpFinish(layerName, totalCount, successCount, ts);
            }
        }

        private void StartImport(string layerName, int totalCount)
        {
            if (m_LayerImpStart != null)
            {
                m_LayerImpStart(layerName, totalCount);
            }
        }
        #endregion

        #region clear
        private void ClearResource()
        {
            // Closes and drops both readers and empties the geometry caches; layer structures,
            // attribute tables and feature classes remain. GC.Collect is forced afterwards and any
            // error is ignored. The primary reader is null after this, so reading again needs a
            // fresh Init, which ReadLayers or a new instance provides.
            try
            {
                if (m_PrimReader != null)
                {
                    m_PrimReader.Close();
                    m_PrimReader = null;
                }
                if (m_SecondReader != null)
                {
                    m_SecondReader.Close();
                    m_SecondReader = null;
                }
                m_PointLayers.Clear();
                m_PolygonLayers.Clear();
                m_LineLayers.Clear();
                m_AnnoLayers.Clear();
                GC.Collect();
            }
            catch
            {
            }
        }
        #endregion

        //图层对照表
        private static List<CodeName> LayerNameTrans = new List<CodeName>();

        //界线对应表
        private static Dictionary<string, string> PolyAndLinePair = new Dictionary<string, string>();

        /// <summary>
        /// Fills the two static tables once per process. LayerNameTrans pairs internal codes with
        /// standard names, with several names allowed for one code so that any of the spellings
        /// maps to it. PolyAndLinePair links each polygon code to its boundary line code, for both
        /// current and update layers.
        /// </summary>
        static VCTReader2()
        {
            #region 对照
            #region 现状
            LayerNameTrans.Add(new CodeName("CLKZD", "测量控制点"));
            LayerNameTrans.Add(new CodeName("JZKZD", "数字正射影像图纠正控制点"));
            LayerNameTrans.Add(new CodeName("CLKZDZJ", "测量控制点注记"));
            LayerNameTrans.Add(new CodeName("XZQ", "行政区"));
            LayerNameTrans.Add(new CodeName("XZQJX", "行政区界线"));
            LayerNameTrans.Add(new CodeName("XZQZJ", "行政区注记"));
            LayerNameTrans.Add(new CodeName("DGX", "等高线"));
            LayerNameTrans.Add(new CodeName("GCZJD", "高程注记点"));
            LayerNameTrans.Add(new CodeName("PDT", "坡度图"));
            LayerNameTrans.Add(new CodeName("DLTB", "地类图斑"));
            LayerNameTrans.Add(new CodeName("DLTBZJ", "地类图斑注记"));
            LayerNameTrans.Add(new CodeName("XZDW", "线状地物"));
            LayerNameTrans.Add(new CodeName("XZDWZJ", "线状地物注记"));
            LayerNameTrans.Add(new CodeName("LXDW", "零星地物"));
            LayerNameTrans.Add(new CodeName("LXDWZJ", "零星地物注记"));
            LayerNameTrans.Add(new CodeName("DLJX", "地类界线"));
            LayerNameTrans.Add(new CodeName("ZD", "宗地"));
            LayerNameTrans.Add(new CodeName("ZDZJ", "宗地注记"));
            LayerNameTrans.Add(new CodeName("JZX", "界址线"));
            LayerNameTrans.Add(new CodeName("JZXZJ", "界址线注记"));
            LayerNameTrans.Add(new CodeName("JZD", "界址点"));
            LayerNameTrans.Add(new CodeName("JZDZJ", "界址点注记"));
            LayerNameTrans.Add(new CodeName("JBNTBHQ", "基本农田保护区"));
            LayerNameTrans.Add(new CodeName("JBNTBHP", "基本农田保护片"));
            LayerNameTrans.Add(new CodeName("JBNTBHK", "基本农田保护块"));
            LayerNameTrans.Add(new CodeName("JBNTBHPK", "基本农田保护片（块）"));
            LayerNameTrans.Add(new CodeName("JBNTBHPK", "基本农田保护片(块)"));
            LayerNameTrans.Add(new CodeName("JBNTBHPK", "基本农田保护片块"));
            LayerNameTrans.Add(new CodeName("JBNTBHTB", "基本农田图斑"));
            LayerNameTrans.Add(new CodeName("JBNTBHTB", "基本农田保护图斑"));
            LayerNameTrans.Add(new CodeName("KFYQ", "开发园区"));
            LayerNameTrans.Add(new CodeName("KFYQZJ", "开发园区注记"));

            // Only these polygon layers and their update forms below get a paired boundary layer;
            // any other polygon layer can only use lines filed under its own code.
            PolyAndLinePair.Add("DLTB", "DLJX");
            PolyAndLinePair.Add("XZQ", "XZQJX");
            PolyAndLinePair.Add("ZD", "JZX");

            #endregion

            #region 更新
            LayerNameTrans.Add(new CodeName("CLKZDGX", "测量控制点更新"));
            LayerNameTrans.Add(new CodeName("JZKZDGX", "数字正射影像图纠正控制点更新"));
            LayerNameTrans.Add(new CodeName("CLKZDZJGX", "测量控制点注记更新"));
            LayerNameTrans.Add(new CodeName("XZQGX", "行政区更新"));
            LayerNameTrans.Add(new CodeName("XZQJXGX", "行政区界线更新"));
            LayerNameTrans.Add(new CodeName("XZQZJGX", "行政区注记更新"));
            LayerNameTrans.Add(new CodeName("DGXGX", "等高线更新"));
            LayerNameTrans.Add(new CodeName("GCZJDGX", "高程注记点更新"));
            LayerNameTrans.Add(new CodeName("PDTGX", "坡度图更新"));
            LayerNameTrans.Add(new CodeName("DLTBGX", "地类图斑"));
            LayerNameTrans.Add(new CodeName("DLTBZJGX", "地类图斑注记更新"));
            LayerNameTrans.Add(new CodeName("XZDWGX", "线状地物更新"));
            LayerNameTrans.Add(new CodeName("XZDWZJGX", "线状地物注记更新"));
            LayerNameTrans.Add(new CodeName("LXDWGX", "零星地物更新"));
            LayerNameTrans.Add(new CodeName("LXDWZJGX", "零星地物注记更新"));
            LayerNameTrans.Add(new CodeName("DLJXGX", "地类界线更新"));
            LayerNameTrans.Add(new CodeName("ZDGX", "宗地更新"));
            LayerNameTrans.Add(new CodeName("ZDZJGX", "宗地注记更新"));
            LayerNameTrans.Add(new CodeName("JZXGX", "界址线更新"));
            LayerNameTrans.Add(new CodeName("JZXZJGX", "界址线注记更新"));
            LayerNameTrans.Add(new CodeName("JZDGX", "界址点更新"));
            LayerNameTrans.Add(new CodeName("JZDZJGX", "界址点注记更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHQGX", "基本农田保护区更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHPGX", "基本农田保护片更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHKGX", "基本农田保护块更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHPKGX", "基本农田保护片（块）更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHPKGX", "基本农田保护片(块)更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHPKGX", "基本农田保护片块更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHTBGX", "基本农田图斑更新"));
            LayerNameTrans.Add(new CodeName("JBNTBHTBGX", "基本农田保护图斑更新"));
            LayerNameTrans.Add(new CodeName("KFYQGX", "开发园区更新"));
            LayerNameTrans.Add(new CodeName("KFYQZJGX", "开发园区注记更新"));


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

            PolyAndLinePair.Add("DLTBGX", "DLJXGX");
            PolyAndLinePair.Add("XZQGX", "XZQJXGX");
            PolyAndLinePair.Add("ZDGX", "JZXGX");

            #endregion
            #endregion  
        }

        /// <summary>
        /// Returns the target of the first map entry with this source name, or the name unchanged,
        /// so DLTB with no map entry stays DLTB.
        /// </summary>
        public string GetTargetLayerName(string orgLayerName)
        {
            string targetLayerName = orgLayerName;
            if (m_LayerMap != null)
            {
                foreach (MyLayerMap map in m_LayerMap)
                {
                    if (map.SourceLayer == orgLayerName)
                    {
                        targetLayerName = map.TargetLayer;
                        break;
                    }
                }
            }
            return targetLayerName;
        }

        /// <summary>
        /// Returns the boundary line code for a polygon code, ZD giving JZX for example, or an
        /// empty string when there is none.
        /// </summary>
        private static string GetLineLayer(string polygonLayer)
        {
            if (PolyAndLinePair.ContainsKey(polygonLayer))
            {
                return PolyAndLinePair[polygonLayer];
            }
            return "";
        }

        /// <summary>
        /// Builds a MyLayer from one feature code line. Nulls become empty strings and all parts
        /// are trimmed. The name is matched against LayerNameTrans in list order: a code match
        /// keeps the name and takes the standard name as alias, a name match replaces the name with
        /// its code, and either one marks the layer as standard; DLTB, for example, keeps DLTB and
        /// gets its paired standard name as alias.
        /// </summary>
        private static MyLayer ConstructLayer(string vctFeatCode, string vctFeatName, string vctGeomType, string vctTableNames)
        {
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

            MyLayer mylayer = new MyLayer();

            //编码
            mylayer.YSDM = vctFeatCode;
            mylayer.IsStdLayer = false;

            string attriName = "";
            string inLayerName = vctFeatName;  //要在内部使用的图层名称
            string layerAliasName = vctFeatName;//图层别名
            //首先检查是标准要素名称还是选代码
            foreach (CodeName t in LayerNameTrans)
            {
                if (t.Code == inLayerName)//是标准要素
                {
                    layerAliasName = t.Name;
                    mylayer.IsStdLayer = true;
                    break;
                }
                else if (t.Name == inLayerName)
                {
                    inLayerName = t.Code;
                    mylayer.IsStdLayer = true;
                    break;
                }
            }

            //取属性表名
            List<string> tableNameList = GetStrList(vctTableNames, ',');
            // The first related table becomes the attribute table and the rest are kept as extra
            // names; with none, AttriName stays empty.
            if (tableNameList.Count > 0)
            {
                attriName = tableNameList[0];
                tableNameList.RemoveAt(0);
            }
            mylayer.AttriName = attriName;
            mylayer.ExtAttriNames = tableNameList;
            mylayer.LayerAliasName = layerAliasName;
            mylayer.LayerName = inLayerName;
            mylayer.LayerType = mylayer.GetLayerType(vctGeomType);
            // An unrecognised geometry type is kept with a message instead of being rejected.
            if (mylayer.LayerType == EnumLayerType.enumLayerTypeAny)
            {
                mylayer.Message = "无法识别的要素类型：" + vctGeomType;
            }

            return mylayer;
        }  

      
        private enum enumReportType
        {
            rtInform = 0,
            rtError = 1,
            rtWarning = 2,
        }

        /// <summary>
        /// Splits and drops empty pieces, so "A,B," gives A and B, and null gives an empty list.
        /// </summary>
        private static List<string> GetStrList(string str, char seperate)
        {
            List<string> arr = new List<string>();
            if (str != null)
            {
                string[] lt = str.Split(seperate);
                foreach (string s in lt)
                {
                    if (s != null && s != string.Empty)
                    {
                        arr.Add(s);
                    }
                }
            }
            return arr;
        }

        #region IRead2Mdb 成员


        /// <summary>
        /// Interface entry point; it runs Exe and discards its success flag, so failures show only
        /// through the events.
        /// </summary>
        void IRead2Mdb.Read2Mdb()
        {
            Exe();
        }

        #endregion
    }

   
}
