namespace VCTBiz
{
    /// <summary>
    /// 每一次导入进度变化发生
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ShowProgressHandler(object sender,ShowProgressArgs e);
    /// <summary>
    /// 导入图层时相关GDB图层存在
    /// </summary>
    /// <param name="layerName">GDB图层名</param>
    /// <param name="e"></param>
    public delegate void LayerExistHandler(string layerName, LayerExistArgs e);
    /// <summary>
    /// 图层被覆盖事件
    /// </summary>
    /// <param name="layerName"></param>
    public delegate void LayerOverwritedHander(string layerName);
    /// <summary>
    /// 图层被跳过事件
    /// </summary>
    /// <param name="layerName"></param>
    public delegate void LayerSkipedHander(string layerName);
    /// <summary>
    /// 图层导入开始
    /// </summary>
    /// <param name="layerName">目标名称</param>
    /// <param name="totalCount">要素总数</param>
    public delegate void LayerImpStartHandler(string layerName, int totalCount);
    /// <summary>
    /// 图层导入完成
    /// </summary>
    /// <param name="layerName">目标图层名称</param>
    /// <param name="totalCount">要素总数</param>
    /// <param name="successCount">已导出数</param>
    public delegate void LayerImpFinishedHandler(string layerName, int totalCount,int successCount, System.TimeSpan ts);
    /// <summary>
    /// 图层创建事件
    /// </summary>
    /// <param name="layerName"></param>
    /// <param name="succeeded"></param>
    /// <param name="msg"></param>
    public delegate void LayerCreatedHandler(string layerName, bool succeeded, string msg);
    /// <summary>
    /// 导入图层之前事件
    /// </summary>
    /// <param name="layerName">图层名称</param>
    /// <param name="e"></param>
    public delegate void BeforeLayerImpHandler(string layerName, BeforeLayerImpArgs e);
    /// <summary>
    /// 图层字段检查（把导出的图层字段和编辑文件的字段对比），只触发不匹配的情况
    /// </summary>
    public delegate void LayerFieldCheckHandler(string layerName, LayerCheckArgs e);
}
