/*
 * Describes one layer of the exchange data: name, alias, geometry type, field definitions and
 * status flags, plus an optional link to an ArcGIS feature class. Three helpers translate layer
 * types without using instance state: GetLayerType parses a type word, GetLayerTypeStr gives the
 * upper-case English word, and GetLayerTypeStrCHS gives the Chinese label. The four known types
 * round-trip between the first two; anything else becomes enumLayerTypeAny on parsing and UNKNOWN
 * or 未知 on output.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace VCTBiz
{
    /// <summary>
    /// 图层类
    /// </summary>
    public class MyLayer
    {
        /// <summary>
        /// 图层名称
        /// </summary>
        public string LayerName = "";
        /// <summary>
        /// 图层别名
        /// </summary>
        public string LayerAliasName = "";
        public string YSDM = string.Empty;
        /// <summary>
        /// 图层类型
        /// </summary>
        public EnumLayerType LayerType = EnumLayerType.enumLayerTypeAny;
        public string AttriName = string.Empty;
        /// <summary>
        /// Created as an empty list whichever constructor runs, so callers can add names without a
        /// null check.
        /// </summary>
        public List<string> ExtAttriNames = new List<string>();
        /// <summary>
        /// 字段列表
        /// </summary>
        public IList<MyField> Fields;
        /// <summary>
        /// 是否已经定位？
        /// </summary>
        public bool IsFinded;
        /// <summary>
        /// 是否为空图层?无数据描述
        /// </summary>
        public bool IsNull;
        public string Message = "";
        /// <summary>
        /// 是否是标准图层？
        /// </summary>
        public bool IsStdLayer = true;
        /// <summary>
        /// 构造函数
        /// </summary>
        public MyLayer()
        { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">图层名称</param>
        public MyLayer(string name, string aliasname, EnumLayerType type)
        {
            // Only this constructor creates Fields; an instance made with the parameterless
            // constructor has Fields null until a list is assigned.
            Fields = new List<MyField>();
            LayerName = name;
            LayerAliasName = aliasname;
            LayerType = type;
        }

        /// <summary>
        /// Stays null unless a caller assigns it; nothing in this class reads it.
        /// </summary>
        public ESRI.ArcGIS.Geodatabase.IFeatureClass m_FeatureClass = null;

        /// <summary>
        /// 转换要素类类型
        /// </summary>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public EnumLayerType GetLayerType(string layerType)
        {
            // Kept when no case matches, so "Polygon" gives enumLayerTypePolygon but "AREA" or ""
            // gives enumLayerTypeAny.
            EnumLayerType type = EnumLayerType.enumLayerTypeAny;
            // ToUpper makes the match case-insensitive; a null layerType throws
            // NullReferenceException here because nothing guards it.
            switch (layerType.ToUpper())
            {
                case "POINT":
                    type = EnumLayerType.enumLayerTypePoint;
                    break;
                case "LINE":
                    type = EnumLayerType.enumLayerTypeLine;
                    break;
                case "POLYGON":
                    type = EnumLayerType.enumLayerTypePolygon;
                    break;
                case "ANNOTATION":
                    type = EnumLayerType.enumLayerTypeAnnotation;
                    break;
            }
            return type;
        }
        /// <summary>
        /// （返回磁盘文件名称格式）转换要素类类型为字符串
        /// </summary>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public string GetLayerTypeStr(EnumLayerType layerType)
        {
            // Returned for enumLayerTypeAny and any value not listed, and passing it back to
            // GetLayerType yields enumLayerTypeAny.
            string type = "UNKNOWN";
            switch (layerType)
            {
                case EnumLayerType.enumLayerTypePoint:
                    type = "POINT";
                    break;
                case EnumLayerType.enumLayerTypeLine:
                    type = "LINE";
                    break;
                case EnumLayerType.enumLayerTypePolygon:
                    type = "POLYGON";
                    break;
                case EnumLayerType.enumLayerTypeAnnotation:
                    type = "ANNOTATION";
                    break;
                default:
                    break;
            }
            return type;
        }
        /// <summary>
        /// （返回中文名称格式）转换要素类类型为字符串
        /// </summary>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public string GetLayerTypeStrCHS(EnumLayerType layerType)
        {
            // Same four cases as GetLayerTypeStr but with Chinese labels; any other type gives 未知.
            string type = "未知";
            switch (layerType)
            {
                case EnumLayerType.enumLayerTypePoint:
                    type = "点";
                    break;
                case EnumLayerType.enumLayerTypeLine:
                    type = "线";
                    break;
                case EnumLayerType.enumLayerTypePolygon:
                    type = "面";
                    break;
                case EnumLayerType.enumLayerTypeAnnotation:
                    type = "注记";
                    break;
                default:
                    break;
            }
            return type;
        }
    }//#end of MyLayer
}
