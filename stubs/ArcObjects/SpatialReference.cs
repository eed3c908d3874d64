// Stand-in for ESRI ArcObjects spatial references (ESRI.ArcGIS.Geometry): the factory keeps the
// code it was asked for and the name of its enum member; no projection engine stands behind it.
// Enum values are this stand-in's own.
using System;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriSRGeoCS3Type { esriSRGeoCS_Xian1980 = 1 }

    public enum esriSRProjCS4Type
    {
        esriSRProjCS_Xian1980_GK_Zone_13 = 101, esriSRProjCS_Xian1980_GK_Zone_14, esriSRProjCS_Xian1980_GK_Zone_15,
        esriSRProjCS_Xian1980_GK_Zone_16, esriSRProjCS_Xian1980_GK_Zone_17, esriSRProjCS_Xian1980_GK_Zone_18,
        esriSRProjCS_Xian1980_GK_Zone_19, esriSRProjCS_Xian1980_GK_Zone_20, esriSRProjCS_Xian1980_GK_Zone_21,
        esriSRProjCS_Xian1980_GK_Zone_22, esriSRProjCS_Xian1980_GK_Zone_23,
        esriSRProjCS_Xian1980_GK_CM_75E = 201, esriSRProjCS_Xian1980_GK_CM_81E, esriSRProjCS_Xian1980_GK_CM_87E,
        esriSRProjCS_Xian1980_GK_CM_93E, esriSRProjCS_Xian1980_GK_CM_99E, esriSRProjCS_Xian1980_GK_CM_105E,
        esriSRProjCS_Xian1980_GK_CM_111E, esriSRProjCS_Xian1980_GK_CM_117E, esriSRProjCS_Xian1980_GK_CM_123E,
        esriSRProjCS_Xian1980_GK_CM_129E, esriSRProjCS_Xian1980_GK_CM_135E,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_25 = 301, esriSRProjCS_Xian1980_3_Degree_GK_Zone_26,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_27, esriSRProjCS_Xian1980_3_Degree_GK_Zone_28,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_29, esriSRProjCS_Xian1980_3_Degree_GK_Zone_30,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_31, esriSRProjCS_Xian1980_3_Degree_GK_Zone_32,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_33, esriSRProjCS_Xian1980_3_Degree_GK_Zone_34,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_35, esriSRProjCS_Xian1980_3_Degree_GK_Zone_36,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_37, esriSRProjCS_Xian1980_3_Degree_GK_Zone_38,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_39, esriSRProjCS_Xian1980_3_Degree_GK_Zone_40,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_41, esriSRProjCS_Xian1980_3_Degree_GK_Zone_42,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_43, esriSRProjCS_Xian1980_3_Degree_GK_Zone_44,
        esriSRProjCS_Xian1980_3_Degree_GK_Zone_45,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_75E = 401, esriSRProjCS_Xian1980_3_Degree_GK_CM_78E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_81E, esriSRProjCS_Xian1980_3_Degree_GK_CM_84E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_87E, esriSRProjCS_Xian1980_3_Degree_GK_CM_90E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_93E, esriSRProjCS_Xian1980_3_Degree_GK_CM_96E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_99E, esriSRProjCS_Xian1980_3_Degree_GK_CM_102E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_105E, esriSRProjCS_Xian1980_3_Degree_GK_CM_108E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_111E, esriSRProjCS_Xian1980_3_Degree_GK_CM_114E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_117E, esriSRProjCS_Xian1980_3_Degree_GK_CM_120E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_123E, esriSRProjCS_Xian1980_3_Degree_GK_CM_126E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_129E, esriSRProjCS_Xian1980_3_Degree_GK_CM_132E,
        esriSRProjCS_Xian1980_3_Degree_GK_CM_135E
    }

    public interface ISpatialReference
    {
        string Name { get; }
        void SetDomain(double xMin, double xMax, double yMin, double yMax);
        void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax);
    }

    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        double get_CentralMeridian(bool inDegrees);
    }

    public interface IGeographicCoordinateSystem : ISpatialReference { }

    public interface IUnknownCoordinateSystem : ISpatialReference { }

    public interface IControlPrecision2
    {
        bool IsHighPrecision { get; set; }
    }

    public interface ISpatialReferenceResolution
    {
        void SetDefaultXYResolution();
        void set_XYResolution(bool standardUnits, double xyResolution);
    }

    public interface ISpatialReferenceTolerance
    {
        double XYTolerance { get; set; }
        void SetDefaultXYTolerance();
    }

    public interface ISpatialReferenceFactory
    {
        ISpatialReference CreateProjectedCoordinateSystem(int pcsType);
        ISpatialReference CreateGeographicCoordinateSystem(int gcsType);
    }

    /// <summary>What every reference keeps: name, domain, resolution and tolerance.</summary>
    public class SpatialReferenceBase : ISpatialReference, IControlPrecision2, ISpatialReferenceResolution, ISpatialReferenceTolerance
    {
        private double m_XMin, m_XMax, m_YMin, m_YMax;
        /// <summary>
        /// The resolution is stored but no geometry here is snapped to it, whereas ArcObjects
        /// rounds stored coordinates to the resolution grid.
        /// </summary>
        private double m_Resolution = 0.0001;
        public string Name { get; protected set; }
        public bool IsHighPrecision { get; set; }
        public double XYTolerance { get; set; } = 0.001;
        public void SetDomain(double xMin, double xMax, double yMin, double yMax) { m_XMin = xMin; m_XMax = xMax; m_YMin = yMin; m_YMax = yMax; }
        public void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax) { xMin = m_XMin; xMax = m_XMax; yMin = m_YMin; yMax = m_YMax; }
        public void SetDefaultXYResolution() { m_Resolution = 0.0001; }
        public void set_XYResolution(bool standardUnits, double xyResolution) { m_Resolution = xyResolution; }
        public void SetDefaultXYTolerance() { XYTolerance = 0.001; }
    }

    public class ProjectedCoordinateSystemClass : SpatialReferenceBase, IProjectedCoordinateSystem
    {
        private readonly double m_CentralMeridian;
        public ProjectedCoordinateSystemClass(esriSRProjCS4Type type)
        {
            Name = type.ToString();
            // The meridian follows from the name: CM_117E, 3-degree zone n (n * 3) or 6-degree zone n (n * 6 - 3).
            string name = Name;
            int number = int.Parse(name.Substring(name.LastIndexOf('_') + 1).TrimEnd('E'));
            if (name.Contains("_CM_")) m_CentralMeridian = number;
            else if (name.Contains("_3_Degree_")) m_CentralMeridian = number * 3;
            else m_CentralMeridian = number * 6 - 3;
        }
        public double get_CentralMeridian(bool inDegrees) { return m_CentralMeridian; }
    }

    public class GeographicCoordinateSystemClass : SpatialReferenceBase, IGeographicCoordinateSystem
    {
        public GeographicCoordinateSystemClass(esriSRGeoCS3Type type) { Name = type.ToString(); }
    }

    public class UnknownCoordinateSystemClass : SpatialReferenceBase, IUnknownCoordinateSystem
    {
        public UnknownCoordinateSystemClass() { Name = "Unknown"; }
    }

    public class SpatialReferenceEnvironmentClass : ISpatialReferenceFactory
    {
        public ISpatialReference CreateProjectedCoordinateSystem(int pcsType)
        {
            if (!Enum.IsDefined(typeof(esriSRProjCS4Type), pcsType)) throw new ArgumentException("unknown projected coordinate system " + pcsType);
            return new ProjectedCoordinateSystemClass((esriSRProjCS4Type)pcsType);
        }
        public ISpatialReference CreateGeographicCoordinateSystem(int gcsType)
        {
            if (!Enum.IsDefined(typeof(esriSRGeoCS3Type), gcsType)) throw new ArgumentException("unknown geographic coordinate system " + gcsType);
            return new GeographicCoordinateSystemClass((esriSRGeoCS3Type)gcsType);
        }
    }
}
