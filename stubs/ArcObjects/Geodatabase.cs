// Stand-in for ESRI ArcObjects geodatabases (ESRI.ArcGIS.Geodatabase, ESRI.ArcGIS.DataSourcesGDB):
// a plain in-memory geodatabase with only the types and members that VCTBiz calls. Workspaces are
// kept by path, so a later Open or a geoprocessing path string finds the same one; their classes
// live in memory and keep every feature the library inserts, for a caller to read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldType
    {
        esriFieldTypeSmallInteger = 0, esriFieldTypeInteger = 1, esriFieldTypeSingle = 2, esriFieldTypeDouble = 3,
        esriFieldTypeString = 4, esriFieldTypeDate = 5, esriFieldTypeOID = 6, esriFieldTypeGeometry = 7
    }

    public enum esriFeatureType { esriFTSimple = 1 }

    public enum esriWorkspaceType { esriFileSystemWorkspace = 0, esriLocalDatabaseWorkspace = 1, esriRemoteDatabaseWorkspace = 2 }

    #region interfaces
    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        IGeometryDef GeometryDef { get; }
    }

    public interface IFieldEdit : IField
    {
        new string Name { get; set; }
        string Name_2 { set; }
        new esriFieldType Type { get; set; }
        esriFieldType Type_2 { set; }
        int Length_2 { set; }
        int Precision_2 { set; }
        int Scale_2 { set; }
        bool IsNullable_2 { set; }
        new IGeometryDef GeometryDef { get; set; }
        IGeometryDef GeometryDef_2 { set; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        int FindField(string name);
    }

    public interface IFieldsEdit : IFields
    {
        void AddField(IField field);
    }

    public interface IGeometryDef
    {
        esriGeometryType GeometryType { get; }
        ISpatialReference SpatialReference { get; }
    }

    public interface IGeometryDefEdit : IGeometryDef
    {
        new esriGeometryType GeometryType { get; set; }
        esriGeometryType GeometryType_2 { set; }
        new ISpatialReference SpatialReference { get; set; }
        ISpatialReference SpatialReference_2 { set; }
        int GridCount { get; set; }
        int GridCount_2 { set; }
        void set_GridSize(int index, double size);
        void set_GridSize_2(int index, double size);
    }

    public interface IWorkspace
    {
        string PathName { get; }
        esriWorkspaceType Type { get; }
        IPropertySet ConnectionProperties { get; }
        void ExecuteSQL(string sqlStatement);
    }

    public interface IDataset
    {
        string Name { get; }
        IWorkspace Workspace { get; }
        void Delete();
    }

    public interface IGeoDataset
    {
        IEnvelope Extent { get; }
        ISpatialReference SpatialReference { get; }
    }

    public interface IFeatureDataset
    {
        string Name { get; }
        IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extClsid, esriFeatureType featureType, string shapeFieldName, string configKeyword);
    }

    public interface IFeatureWorkspace
    {
        IFeatureClass OpenFeatureClass(string name);
        IFeatureDataset OpenFeatureDataset(string name);
        IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extClsid, esriFeatureType featureType, string shapeFieldName, string configKeyword);
        IFeatureDataset CreateFeatureDataset(string name, ISpatialReference spatialReference);
    }

    public interface IWorkspaceEdit
    {
        bool IsBeingEdited();
        void StartEditing(bool withUndoRedo);
        void StopEditing(bool saveEdits);
        void StartEditOperation();
        void StopEditOperation();
    }

    public interface IWorkspaceEdit2 : IWorkspaceEdit
    {
        bool IsInEditOperation { get; }
    }

    public interface IFeatureClass
    {
        IFields Fields { get; }
        IFeatureDataset FeatureDataset { get; }
        int FindField(string name);
        int FeatureCount(object queryFilter);
        IFeatureCursor Search(object queryFilter, bool recycling);
        IFeatureCursor Insert(bool useBuffering);
        IFeatureBuffer CreateFeatureBuffer();
    }

    public interface IFeatureBuffer
    {
        IGeometry Shape { get; set; }
        void set_Value(int index, object value);
    }

    public interface IFeature
    {
        int OID { get; }
        IGeometry Shape { get; }
        IGeometry ShapeCopy { get; }
        IFields Fields { get; }
        object get_Value(int index);
        void Delete();
    }

    public interface IFeatureCursor
    {
        IFeature NextFeature();
        object InsertFeature(IFeatureBuffer buffer);
        void Flush();
    }

    public interface IVersionedObject3
    {
        void GetVersionRegistrationInfo(out bool isRegisteredAsVersioned, out bool isMovingEditsToBase);
        void UnRegisterAsVersioned3(bool compressDefault);
    }

    public interface IArchivableObject
    {
        bool IsArchiving { get; }
        void DisableArchiving(bool preserveHistory, bool deleteHistoricalRecords);
    }

    public interface IObjectClassDescription
    {
        UID InstanceCLSID { get; }
        UID ClassExtensionCLSID { get; }
        IFields RequiredFields { get; }
    }

    public interface IFeatureClassDescription
    {
        string ShapeFieldName { get; }
    }

    public interface IWorkspaceName { }

    public interface IWorkspaceFactory
    {
        IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd);
    }
    #endregion

    #region fields
    public class GeometryDefClass : IGeometryDefEdit
    {
        public esriGeometryType GeometryType { get; set; }
        public esriGeometryType GeometryType_2 { set { GeometryType = value; } }
        public ISpatialReference SpatialReference { get; set; }
        public ISpatialReference SpatialReference_2 { set { SpatialReference = value; } }
        public int GridCount { get; set; }
        public int GridCount_2 { set { GridCount = value; } }
        /// <summary>
        /// This stub drops grid sizes, whereas ArcObjects keeps them on the definition for the
        /// spatial index.
        /// </summary>
        public void set_GridSize(int index, double size) { }
        public void set_GridSize_2(int index, double size) { }
    }

    public class FieldClass : IFieldEdit
    {
        public string Name { get; set; }
        public string Name_2 { set { Name = value; } }
        public esriFieldType Type { get; set; }
        public esriFieldType Type_2 { set { Type = value; } }
        public int Length { get; set; }
        public int Length_2 { set { Length = value; } }
        public int Precision { get; set; }
        public int Precision_2 { set { Precision = value; } }
        public int Scale { get; set; }
        public int Scale_2 { set { Scale = value; } }
        public bool IsNullable { get; set; }
        public bool IsNullable_2 { set { IsNullable = value; } }
        // Kept by reference: callers attach the definition first and set its type afterwards.
        public IGeometryDef GeometryDef { get; set; }
        public IGeometryDef GeometryDef_2 { set { GeometryDef = value; } }
    }

    public class FieldsClass : IFieldsEdit
    {
        private readonly List<IField> m_Fields = new List<IField>();
        public int FieldCount { get { return m_Fields.Count; } }
        public IField get_Field(int index) { return m_Fields[index]; }
        public int FindField(string name)
        {
            return m_Fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }
        public void AddField(IField field)
        {
            if (field == null) throw new ArgumentNullException("field");
            m_Fields.Add(field);
        }
    }
    #endregion

    #region workspace
    /// <summary>Factory for personal (.mdb) and file (.gdb) geodatabases; both are kept in memory.</summary>
    public abstract class WorkspaceFactoryBase : IWorkspaceFactory
    {
        public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd)
        {
            string path = Path.Combine(parentDirectory, name);
            if (Directory.Exists(path) || File.Exists(path)) throw new COMException("Workspace already exists: " + path);
            // The path is made on disk too, so that a caller can see and remove it as with the real engine.
            if (IsDirectory) Directory.CreateDirectory(path);
            else File.WriteAllBytes(path, new byte[0]);
            Workspace.Register(new Workspace(path));
            return new WorkspaceName(path);
        }
        protected abstract bool IsDirectory { get; }
    }

    public class WorkspaceName : IWorkspaceName, IName
    {
        private readonly string m_Path;
        public WorkspaceName(string path) { m_Path = path; }
        public object Open() { return Workspace.Find(m_Path); }
    }

    public class Workspace : IWorkspace, IFeatureWorkspace, IFeatureWorkspaceAnno, IWorkspaceEdit2
    {
        private static readonly Dictionary<string, Workspace> s_Workspaces = new Dictionary<string, Workspace>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<string, FeatureClass> Classes = new Dictionary<string, FeatureClass>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, FeatureDataset> m_Datasets = new Dictionary<string, FeatureDataset>(StringComparer.OrdinalIgnoreCase);
        private bool m_Editing, m_InOperation;

        public Workspace(string path) { PathName = path; }

        /// <summary>Backslashes count as separators, as on Windows.</summary>
        internal static string Key(string path) { return path.Replace('\\', '/').TrimEnd('/'); }
        internal static void Register(Workspace ws) { lock (s_Workspaces) s_Workspaces[Key(ws.PathName)] = ws; }
        public static Workspace Find(string path)
        {
            Workspace ws;
            lock (s_Workspaces)
            {
                if (!s_Workspaces.TryGetValue(Key(path), out ws)) throw new COMException("No workspace at " + path);
            }
            return ws;
        }

        public string PathName { get; private set; }
        /// <summary>
        /// Every workspace in this stub reports a local database, including one made through
        /// SdeWorkspaceFactoryClass, which in ArcObjects gives a remote database workspace.
        /// </summary>
        public esriWorkspaceType Type { get { return esriWorkspaceType.esriLocalDatabaseWorkspace; } }
        /// <summary>
        /// This stub returns null, whereas ArcObjects returns the workspace's connection property
        /// set.
        /// </summary>
        public IPropertySet ConnectionProperties { get { return null; } }
        // SQL is not run against the in-memory store.
        public void ExecuteSQL(string sqlStatement) { }

        public IFeatureClass OpenFeatureClass(string name)
        {
            FeatureClass fc;
            if (!Classes.TryGetValue(name, out fc)) throw new COMException("Feature class not found: " + name);
            return fc;
        }
        public IFeatureDataset OpenFeatureDataset(string name)
        {
            FeatureDataset ds;
            if (!m_Datasets.TryGetValue(name, out ds)) throw new COMException("Feature dataset not found: " + name);
            return ds;
        }
        /// <summary>
        /// This stub ignores the class ID, feature type and configuration keyword, whereas
        /// ArcObjects uses them to choose the row class and the storage settings.
        /// </summary>
        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extClsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            return AddClass(new FeatureClass(this, null, name, fields, shapeFieldName, false));
        }
        public IFeatureDataset CreateFeatureDataset(string name, ISpatialReference spatialReference)
        {
            if (m_Datasets.ContainsKey(name)) throw new COMException("Feature dataset exists: " + name);
            FeatureDataset ds = new FeatureDataset(this, name, spatialReference);
            m_Datasets.Add(name, ds);
            return ds;
        }
        /// <summary>
        /// This stub keeps neither the annotation properties, the reference scale nor the symbol
        /// collection, so none of them can be read back, whereas ArcObjects stores them with the
        /// new annotation class.
        /// </summary>
        public IFeatureClass CreateAnnotationClass(string name, IFields fields, UID clsid, UID extClsid, string shapeFieldName, string configKeyword,
            IFeatureDataset dstFeatureDataset, IFeatureClass srcFeatureClass, object annoProperties, object referenceScale, object symbolCollection, bool autoCommit)
        {
            return AddClass(new FeatureClass(this, dstFeatureDataset, name, fields, shapeFieldName, true));
        }
        internal FeatureClass AddClass(FeatureClass fc)
        {
            if (Classes.ContainsKey(fc.Name)) throw new COMException("Feature class exists: " + fc.Name);
            if (fc.Fields.FindField(fc.ShapeFieldName) < 0) throw new COMException("Shape field missing: " + fc.ShapeFieldName);
            Classes.Add(fc.Name, fc);
            return fc;
        }

        public bool IsBeingEdited() { return m_Editing; }
        public void StartEditing(bool withUndoRedo) { m_Editing = true; }
        /// <summary>
        /// StopEditing(false) keeps every row inserted during the session in this stub, whereas
        /// ArcObjects discards the unsaved edits.
        /// </summary>
        public void StopEditing(bool saveEdits) { m_Editing = false; m_InOperation = false; }
        public void StartEditOperation() { m_InOperation = true; }
        public void StopEditOperation() { m_InOperation = false; }
        public bool IsInEditOperation { get { return m_InOperation; } }
    }

    public class FeatureDataset : IFeatureDataset
    {
        private readonly Workspace m_Workspace;
        public FeatureDataset(Workspace ws, string name, ISpatialReference sr) { m_Workspace = ws; Name = name; SpatialReference = sr; }
        public string Name { get; private set; }
        public ISpatialReference SpatialReference { get; private set; }
        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extClsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            return m_Workspace.AddClass(new FeatureClass(m_Workspace, this, name, fields, shapeFieldName, false));
        }
    }

    public class Envelope : IEnvelope
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }
    }
    #endregion

    #region feature class
    public class FeatureClass : IFeatureClass, IDataset, IGeoDataset, IVersionedObject3, IArchivableObject
    {
        private readonly Workspace m_Workspace;
        internal readonly List<Feature> Rows = new List<Feature>();
        private int m_NextOID = 1;

        public FeatureClass(Workspace ws, IFeatureDataset dataset, string name, IFields fields, string shapeFieldName, bool isAnnotation)
        {
            m_Workspace = ws;
            FeatureDataset = dataset;
            Name = name;
            Fields = fields;
            ShapeFieldName = shapeFieldName;
            IsAnnotation = isAnnotation;
        }

        public string Name { get; private set; }
        public IFields Fields { get; private set; }
        public IFeatureDataset FeatureDataset { get; private set; }
        public string ShapeFieldName { get; private set; }
        public bool IsAnnotation { get; private set; }
        public IWorkspace Workspace { get { return m_Workspace; } }
        internal int ShapeIndex { get { return Fields.FindField(ShapeFieldName); } }

        public int FindField(string name) { return Fields.FindField(name); }
        /// <summary>
        /// This stub counts every row whatever the filter, whereas ArcObjects counts only the rows
        /// that the query filter matches.
        /// </summary>
        public int FeatureCount(object queryFilter) { return Rows.Count; }
        /// <summary>
        /// This stub ignores the filter, so every row comes back, and it ignores recycling too: the
        /// cursor hands out the stored row objects themselves rather than one reused object.
        /// </summary>
        public IFeatureCursor Search(object queryFilter, bool recycling) { return new FeatureCursor(this, new List<Feature>(Rows)); }
        public IFeatureCursor Insert(bool useBuffering) { return new FeatureCursor(this, null); }
        public IFeatureBuffer CreateFeatureBuffer() { return new Feature(this); }

        internal Feature Store(Feature buffer)
        {
            Feature row = buffer.CopyAsRow(m_NextOID++);
            Rows.Add(row);
            return row;
        }

        public void Delete() { m_Workspace.Classes.Remove(Name); }

        public ISpatialReference SpatialReference
        {
            get
            {
                IGeometryDef def = Fields.get_Field(ShapeIndex).GeometryDef;
                return def == null ? null : def.SpatialReference;
            }
        }

        public IEnvelope Extent
        {
            get
            {
                Envelope env = new Envelope() { XMin = double.NaN, YMin = double.NaN, XMax = double.NaN, YMax = double.NaN };
                foreach (Feature f in Rows)
                {
                    GeometryBase g = f.Shape as GeometryBase;
                    if (g == null) continue;
                    foreach (PointClass p in g.Vertices)
                    {
                        if (!(env.XMin <= p.X)) env.XMin = p.X;
                        if (!(env.YMin <= p.Y)) env.YMin = p.Y;
                        if (!(env.XMax >= p.X)) env.XMax = p.X;
                        if (!(env.YMax >= p.Y)) env.YMax = p.Y;
                    }
                }
                return env;
            }
        }

        // Neither versioning nor archiving exists in memory.
        public void GetVersionRegistrationInfo(out bool isRegisteredAsVersioned, out bool isMovingEditsToBase)
        {
            isRegisteredAsVersioned = false;
            isMovingEditsToBase = false;
        }
        public void UnRegisterAsVersioned3(bool compressDefault) { }
        public bool IsArchiving { get { return false; } }
        public void DisableArchiving(bool preserveHistory, bool deleteHistoricalRecords) { }
    }

    public class Feature : IFeature, IFeatureBuffer, IAnnotationFeature
    {
        private readonly FeatureClass m_Class;
        private readonly object[] m_Values;
        private IElement m_Annotation;

        public Feature(FeatureClass fc)
        {
            m_Class = fc;
            m_Values = new object[fc.Fields.FieldCount];
            for (int i = 0; i < m_Values.Length; i++) m_Values[i] = DBNull.Value;
        }

        public int OID { get; private set; }
        public IFields Fields { get { return m_Class.Fields; } }

        public IGeometry Shape
        {
            get { return m_Values[m_Class.ShapeIndex] as IGeometry; }
            set { m_Values[m_Class.ShapeIndex] = value; }
        }
        public IGeometry ShapeCopy { get { GeometryBase g = Shape as GeometryBase; return g == null ? null : g.Copy(); } }

        public object get_Value(int index)
        {
            if (Fields.get_Field(index).Type == esriFieldType.esriFieldTypeOID) return OID;
            return m_Values[index];
        }

        public void set_Value(int index, object value)
        {
            if (index < 0 || index >= m_Values.Length) throw new COMException("Field index out of range: " + index);
            esriFieldType type = Fields.get_Field(index).Type;
            if (type == esriFieldType.esriFieldTypeOID) throw new COMException("The OID field cannot be set");
            if (value != null && value != DBNull.Value)
            {
                // Values are converted to the field's type, as the geodatabase stores them.
                switch (type)
                {
                    case esriFieldType.esriFieldTypeSmallInteger:
                    case esriFieldType.esriFieldTypeInteger: value = Convert.ToInt32(value); break;
                    case esriFieldType.esriFieldTypeSingle:
                    case esriFieldType.esriFieldTypeDouble: value = Convert.ToDouble(value); break;
                    case esriFieldType.esriFieldTypeString: value = Convert.ToString(value); break;
                    case esriFieldType.esriFieldTypeDate: value = Convert.ToDateTime(value); break;
                }
            }
            m_Values[index] = value;
        }

        public void Delete() { m_Class.Rows.Remove(this); }

        /// <summary>On an annotation class: setting it keeps a copy of the element and fills FontSize and CharacterSpacing.</summary>
        public IElement Annotation
        {
            get { return m_Annotation; }
            // When an annotation is set, ArcObjects also writes fields such as TextString and
            // Element, whereas this stub fills only FontSize and CharacterSpacing.
            set
            {
                if (!m_Class.IsAnnotation) throw new COMException("Not an annotation feature class");
                TextElementClass copy = TextElementClass.CopyOf(value);
                m_Annotation = copy;
                Shape = copy.Geometry == null ? null : ((GeometryBase)copy.Geometry).Copy();
                Display.TextSymbolClass symbol = copy.Symbol as Display.TextSymbolClass;
                if (symbol != null)
                {
                    SetIfPresent("FontSize", symbol.Font == null ? (object)DBNull.Value : (double)symbol.Font.Size);
                    SetIfPresent("CharacterSpacing", symbol.CharacterSpacing);
                }
            }
        }

        private void SetIfPresent(string field, object value)
        {
            int index = Fields.FindField(field);
            if (index >= 0) set_Value(index, value);
        }

        internal Feature CopyAsRow(int oid)
        {
            Feature row = new Feature(m_Class) { OID = oid };
            for (int i = 0; i < m_Values.Length; i++)
            {
                GeometryBase g = m_Values[i] as GeometryBase;
                row.m_Values[i] = g == null ? m_Values[i] : g.Copy();
            }
            row.m_Annotation = m_Annotation == null ? null : TextElementClass.CopyOf(m_Annotation);
            return row;
        }
    }

    public class FeatureCursor : IFeatureCursor
    {
        private readonly FeatureClass m_Class;
        private readonly List<Feature> m_Rows;
        private int m_Next;
        internal FeatureCursor(FeatureClass fc, List<Feature> rows) { m_Class = fc; m_Rows = rows; }
        public IFeature NextFeature() { return m_Rows != null && m_Next < m_Rows.Count ? m_Rows[m_Next++] : null; }
        public object InsertFeature(IFeatureBuffer buffer) { return m_Class.Store((Feature)buffer).OID; }
        /// <summary>
        /// InsertFeature stores each row at once in this stub, so Flush has nothing to write,
        /// whereas a buffered ArcObjects insert cursor may hold rows until Flush.
        /// </summary>
        public void Flush() { }
    }
    #endregion
}

namespace ESRI.ArcGIS.DataSourcesGDB
{
    using ESRI.ArcGIS.Geodatabase;

    public class AccessWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        protected override bool IsDirectory { get { return false; } }
    }

    public class FileGDBWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        protected override bool IsDirectory { get { return true; } }
    }

    /// <summary>
    /// This stub ignores the connection properties and creates an empty local file, whereas
    /// ArcObjects writes a connection file that points to a remote geodatabase.
    /// </summary>
    public class SdeWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        protected override bool IsDirectory { get { return false; } }
    }
}
