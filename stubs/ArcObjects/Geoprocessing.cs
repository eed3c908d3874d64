// Stand-in for the ESRI ArcObjects geoprocessor (ESRI.ArcGIS.Geoprocessor) and the two tools that
// VCTBiz runs, PolygonToLine (ESRI.ArcGIS.DataManagementTools) and Identity
// (ESRI.ArcGIS.AnalysisTools).
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.DataManagementTools
{
    public class PolygonToLine
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
    }
}

namespace ESRI.ArcGIS.AnalysisTools
{
    public class Identity
    {
        public object in_features { get; set; }
        public object identity_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object relationship { get; set; }
    }
}

namespace ESRI.ArcGIS.Geoprocessor
{
    public class Geoprocessor
    {
        private readonly List<string> m_Messages = new List<string>();
        public int MessageCount { get { return m_Messages.Count; } }
        public string GetMessage(int index) { return m_Messages[index]; }
        public object Execute(object process, object trackCancel)
        {
            throw new NotSupportedException("geoprocessing tool not available: " + process);
        }
    }
}
