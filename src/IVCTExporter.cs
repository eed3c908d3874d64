namespace VCTBiz
{
    /// <summary>
    /// VCT导出 接口
    /// </summary>
    public interface IVCTExporter
    {
        string VctFile { get; set; }
        ESRI.ArcGIS.Geodatabase.IFeatureWorkspace Workspace { get; set; }//目标工作空间
        ESRI.ArcGIS.Geometry.ISpatialReference ExportSpatialRef { get; set; }//指定导出空间参照
        string ConfigKeywords { get; set; }//系统配置Key
        string FeatureDataset { get; set; }
        /// <summary>
        /// 简化图层
        /// </summary>
        bool Simplify { get; set; }
        /// <summary>
        /// 执行转换
        /// </summary>
        /// <returns></returns>
        bool Exe();
        /// <summary>
        /// Maps a source layer name to the name used in the target workspace.
        /// </summary>
        string GetTargetLayerName(string orgLayerName);
        /// <summary>
        /// Custom source-to-target layer mappings; used together with OnlyMapedLayer to limit which
        /// layers are converted.
        /// </summary>
        System.Collections.Generic.List<MyLayerMap> LayerMap { get; set; }//用于自定义图层映射
        /// <summary>
        /// 全转还是只配置的转
        /// </summary>
        bool OnlyMapedLayer { get; set; }

    }
}
