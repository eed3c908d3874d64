using System.Collections.Generic;

namespace VCTBiz
{
    /// <summary>
    /// 读取VCT矢量数据接口
    /// </summary>
    public interface IVCTReader
    {
        /// <summary>
        /// VCT文件路径
        /// </summary>
        string VctFile{get;set;}
        /// <summary>
        /// 图层结构信息
        /// </summary>
        Dictionary<string, MyLayer> LayerStructs { get; set; }
        /// <summary>
        /// 要素（点线面）数据
        /// </summary>
        Dictionary<string, MyFeatureClass> Features { get; set; }
        /// <summary>
        /// 属性表数据
        /// </summary>
        Dictionary<string, MyAttrTable> AttrTables { get; set; }

        //图层对象
        Dictionary<string, Dictionary<int, MyPoint>> PointLayers { get; set; }//点图层
        /// <summary>
        /// Keyed by layer name, then by feature identifier within that layer.
        /// </summary>
        Dictionary<string, Dictionary<int, MyLine>> LineLayers { get; set; }//线图层
        Dictionary<string, Dictionary<int, MyPolygon>> PolygonLayers { get; set; }//面图层
        Dictionary<string, Dictionary<int, MyAnno>> AnnoLayers { get; set; }//注记图层

        /// <summary>
        /// 根据类型（点OR线OR面OR注记...）读入图层信息
        /// </summary>
        List<MyLayer> ReadLayers();
        /// <summary>
        /// 读取矢量数据
        /// </summary>
        bool ReadData();
    }
}
