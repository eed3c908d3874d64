// Stand-in for the ESRI ArcObjects annotation and display objects (ESRI.ArcGIS.Carto,
// ESRI.ArcGIS.Display), stdole fonts, ESRI.ArcGIS.esriSystem and ESRI.ArcGIS.ADF: plain property
// holders, one object cast to each interface that VCTBiz casts it to. Nothing is drawn.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace stdole
{
    public interface IFontDisp
    {
        string Name { get; set; }
        decimal Size { get; set; }
    }

    public interface IFont
    {
        string Name { get; set; }
        decimal Size { get; set; }
        bool Bold { get; set; }
        bool Italic { get; set; }
        bool Underline { get; set; }
    }

    public class StdFontClass : IFontDisp, IFont
    {
        public string Name { get; set; } = "Arial";
        public decimal Size { get; set; } = 8;
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public StdFontClass Copy() { return (StdFontClass)MemberwiseClone(); }
    }
}

namespace ESRI.ArcGIS.esriSystem
{
    public enum esriUnits { esriUnknownUnits = 0, esriMeters = 1, esriDecimalDegrees = 2 }

    public interface IName
    {
        object Open();
    }

    public interface IPropertySet { }

    public class UID { }
}

namespace ESRI.ArcGIS.ADF
{
    public static class ComReleaser
    {
        // Nothing is reference-counted in the stand-in.
        public static void ReleaseCOMObject(object o) { }
    }
}

// The library names these two namespaces without using anything in them.
namespace ESRI.ArcGIS.ADF.BaseClasses { internal static class NamespaceMarker { } }

namespace ESRI.ArcGIS.ADF.CATIDs { internal static class NamespaceMarker { } }

namespace ESRI.ArcGIS.Display
{
    public enum esriTextCase { esriTCNormal = 0 }
    public enum esriTextHorizontalAlignment { esriTHAFull = 3 }
    public enum esriTextVerticalAlignment { esriTVABaseline = 2 }

    public interface IColor { }

    public interface IRgbColor : IColor
    {
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }

    public class RgbColorClass : IRgbColor
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
    }

    public interface ISymbol { }

    public interface ITextSymbol : ISymbol
    {
        stdole.IFontDisp Font { get; set; }
        IColor Color { get; set; }
        double Angle { get; set; }
    }

    public interface IFormattedTextSymbol : ITextSymbol
    {
        double CharacterSpacing { get; set; }
        bool RightToLeft { get; set; }
        esriTextCase Case { get; set; }
        esriTextHorizontalAlignment HorizontalAlignment { get; set; }
        esriTextVerticalAlignment VerticalAlignment { get; set; }
    }

    public class TextSymbolClass : IFormattedTextSymbol
    {
        public stdole.IFontDisp Font { get; set; } = new stdole.StdFontClass();
        public IColor Color { get; set; } = new RgbColorClass();
        public double Angle { get; set; }
        public double CharacterSpacing { get; set; }
        public bool RightToLeft { get; set; }
        public esriTextCase Case { get; set; }
        public esriTextHorizontalAlignment HorizontalAlignment { get; set; }
        public esriTextVerticalAlignment VerticalAlignment { get; set; }

        /// <summary>A copy that shares neither font nor colour with this symbol.</summary>
        public TextSymbolClass Copy()
        {
            TextSymbolClass copy = (TextSymbolClass)MemberwiseClone();
            stdole.StdFontClass font = Font as stdole.StdFontClass;
            copy.Font = font == null ? Font : font.Copy();
            IRgbColor rgb = Color as IRgbColor;
            copy.Color = rgb == null ? Color : new RgbColorClass() { Red = rgb.Red, Green = rgb.Green, Blue = rgb.Blue };
            return copy;
        }
    }

    public interface ISymbolCollection
    {
        void set_Symbol(int id, ISymbol symbol);
    }

    public class SymbolCollectionClass : ISymbolCollection
    {
        private readonly System.Collections.Generic.Dictionary<int, ISymbol> m_Symbols = new System.Collections.Generic.Dictionary<int, ISymbol>();
        public void set_Symbol(int id, ISymbol symbol) { m_Symbols[id] = symbol; }
    }
}

namespace ESRI.ArcGIS.Carto
{
    public interface IElement
    {
        IGeometry Geometry { get; set; }
    }

    public interface ITextElement
    {
        string Text { get; set; }
        ITextSymbol Symbol { get; set; }
        bool ScaleText { get; set; }
    }

    public interface IGroupSymbolElement
    {
        int SymbolID { get; set; }
    }

    public class TextElementClass : IElement, ITextElement, IGroupSymbolElement, ITransform2D
    {
        public IGeometry Geometry { get; set; }
        public string Text { get; set; }
        public ITextSymbol Symbol { get; set; } = new TextSymbolClass();
        public bool ScaleText { get; set; }
        public int SymbolID { get; set; }

        /// <summary>
        /// Only a point geometry is moved in this stub, and any other geometry stays where it is,
        /// whereas ArcObjects rotates the element's geometry whatever its type.
        /// </summary>
        public void Rotate(IPoint origin, double rotationAngle)
        {
            IPoint p = Geometry as IPoint;
            if (p != null)
            {
                double dx = p.X - origin.X, dy = p.Y - origin.Y, c = System.Math.Cos(rotationAngle), s = System.Math.Sin(rotationAngle);
                p.PutCoords(origin.X + dx * c - dy * s, origin.Y + dx * s + dy * c);
            }
            Symbol.Angle += rotationAngle * 180 / System.Math.PI;
        }

        /// <summary>A copy of a text element: text, geometry, angle, font and colour.</summary>
        public static TextElementClass CopyOf(IElement element)
        {
            TextElementClass source = (TextElementClass)element;
            TextSymbolClass symbol = source.Symbol as TextSymbolClass;
            return new TextElementClass()
            {
                Text = source.Text,
                Geometry = source.Geometry == null ? null : ((GeometryBase)source.Geometry).Copy(),
                Symbol = symbol == null ? source.Symbol : symbol.Copy(),
                ScaleText = source.ScaleText,
                SymbolID = source.SymbolID
            };
        }
    }

    public interface IAnnotationFeature
    {
        IElement Annotation { get; set; }
    }

    public interface IFeatureWorkspaceAnno
    {
        IFeatureClass CreateAnnotationClass(string name, IFields fields, UID clsid, UID extClsid, string shapeFieldName, string configKeyword,
            IFeatureDataset dstFeatureDataset, IFeatureClass srcFeatureClass, object annoProperties, object referenceScale, object symbolCollection, bool autoCommit);
    }

    /// <summary>The required fields of an annotation class: OBJECTID, Shape, and the FontSize and CharacterSpacing that the annotation feature fills in.</summary>
    public class AnnotationFeatureClassDescriptionClass : IObjectClassDescription, IFeatureClassDescription
    {
        /// <summary>
        /// This stub returns an empty UID on every read, whereas the ArcObjects description gives
        /// the class ID of the annotation feature.
        /// </summary>
        public UID InstanceCLSID { get { return new UID(); } }
        public UID ClassExtensionCLSID { get { return new UID(); } }
        public string ShapeFieldName { get { return "SHAPE"; } }
        /// <summary>
        /// This stub builds only four fields, whereas the ArcObjects description also requires
        /// fields such as AnnotationClassID, Element and TextString, along with more font fields.
        /// </summary>
        public IFields RequiredFields
        {
            get
            {
                FieldsClass fields = new FieldsClass();
                fields.AddField(new FieldClass() { Name = "OBJECTID", Type = esriFieldType.esriFieldTypeOID });
                fields.AddField(new FieldClass() { Name = ShapeFieldName, Type = esriFieldType.esriFieldTypeGeometry, GeometryDef = new GeometryDefClass() { GeometryType = esriGeometryType.esriGeometryPolygon } });
                fields.AddField(new FieldClass() { Name = "FontSize", Type = esriFieldType.esriFieldTypeDouble, IsNullable = true });
                fields.AddField(new FieldClass() { Name = "CharacterSpacing", Type = esriFieldType.esriFieldTypeDouble, IsNullable = true });
                return fields;
            }
        }
    }

    public interface IAnnotationExpressionEngine { }

    /// <summary>
    /// This stub evaluates nothing, unlike the ArcObjects engine, which parses label expressions as
    /// VBScript.
    /// </summary>
    public class AnnotationVBScriptEngineClass : IAnnotationExpressionEngine { }

    public interface IGraphicsLayerScale
    {
        double ReferenceScale { get; set; }
        esriUnits Units { get; set; }
    }

    public class GraphicsLayerScaleClass : IGraphicsLayerScale
    {
        public double ReferenceScale { get; set; }
        public esriUnits Units { get; set; }
    }

    public interface IAnnotateLayerProperties
    {
        string Class { get; set; }
        bool FeatureLinked { get; set; }
        bool AddUnplacedToGraphicsContainer { get; set; }
        bool CreateUnplacedElements { get; set; }
        bool DisplayAnnotation { get; set; }
        bool UseOutput { get; set; }
    }

    public interface ILabelEngineLayerProperties
    {
        IAnnotationExpressionEngine ExpressionParser { get; set; }
        string Expression { get; set; }
        bool IsExpressionSimple { get; set; }
        double Offset { get; set; }
        int SymbolID { get; set; }
        ITextSymbol Symbol { get; set; }
    }

    public interface IAnnotateLayerTransformationProperties
    {
        double ReferenceScale { get; set; }
        esriUnits Units { get; set; }
        double ScaleRatio { get; set; }
    }

    public class LabelEngineLayerPropertiesClass : IAnnotateLayerProperties, ILabelEngineLayerProperties, IAnnotateLayerTransformationProperties
    {
        public string Class { get; set; }
        public bool FeatureLinked { get; set; }
        public bool AddUnplacedToGraphicsContainer { get; set; }
        public bool CreateUnplacedElements { get; set; }
        public bool DisplayAnnotation { get; set; }
        public bool UseOutput { get; set; }
        public IAnnotationExpressionEngine ExpressionParser { get; set; }
        public string Expression { get; set; }
        public bool IsExpressionSimple { get; set; }
        public double Offset { get; set; }
        public int SymbolID { get; set; }
        public ITextSymbol Symbol { get; set; }
        public double ReferenceScale { get; set; }
        public esriUnits Units { get; set; }
        public double ScaleRatio { get; set; }
    }

    public interface IAnnotateLayerPropertiesCollection
    {
        void Add(IAnnotateLayerProperties item);
    }

    public class AnnotateLayerPropertiesCollectionClass : IAnnotateLayerPropertiesCollection
    {
        private readonly System.Collections.Generic.List<IAnnotateLayerProperties> m_Items = new System.Collections.Generic.List<IAnnotateLayerProperties>();
        public void Add(IAnnotateLayerProperties item) { m_Items.Add(item); }
    }
}
