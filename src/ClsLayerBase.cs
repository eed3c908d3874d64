/*
 * Holds one layer's names, code, geometry type, field list and ArcGIS feature class in public
 * fields that callers set and read directly. The full constructor stores its four strings
 * upper-cased.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.Geometry;

namespace VCTBiz
{
  /// <summary>
  /// 图层类
  /// </summary>
  public class ClsLayerBase
  {
    public string m_LayerName = string.Empty;
    public string m_AttriName = string.Empty;
    public string m_YSDM = string.Empty;
    public string m_GeomType = string.Empty;
    /// <summary>
    /// Null until a caller assigns it, because neither constructor creates the list.
    /// </summary>
    public IList<string> m_ListFields;
    /// <summary>
    /// Also null until assigned.
    /// </summary>
    public IFeatureClass m_FeatureClass;

    /// <summary>
    /// Leaves the four strings empty rather than null.
    /// </summary>
    public ClsLayerBase()
    {
      
    }

    /// <summary>
    /// 图层构造函数
    /// </summary>
    /// <param name="lyrname">图层名称</param>
    /// <param name="attriname">属性表名称</param>
    /// <param name="ysdm">图层要素代码</param>
    /// <param name="geomtype">图层类型</param>
    public ClsLayerBase(string lyrname, string attriname, string ysdm, string geomtype)
    {
      // Each argument is upper-cased, so "dltb" is stored as "DLTB". A null argument throws
      // NullReferenceException, leaving the object unbuilt.
      this.m_LayerName = lyrname.ToUpper();
      this.m_AttriName = attriname.ToUpper();
      this.m_YSDM = ysdm.ToUpper();
      this.m_GeomType = geomtype.ToUpper();
    }
  }
}
