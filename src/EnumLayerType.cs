namespace VCTBiz
{
    /// <summary>
    /// 图层分类
    /// </summary>
    public enum EnumLayerType
    {
        /// <summary>
        /// 所有类型
        /// </summary>
        enumLayerTypeAny = -1,
        /// <summary>
        /// 点类型
        /// </summary>
        enumLayerTypePoint = 0,
        /// <summary>
        /// 线类型
        /// </summary>
        enumLayerTypeLine = 1,
        /// <summary>
        /// 面类型
        /// </summary>
        enumLayerTypePolygon = 2,
        /// <summary>
        ///注记类型
        /// </summary>
        enumLayerTypeAnnotation = 3
    }
}
