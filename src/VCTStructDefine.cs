namespace VCTBiz
{
    /// <summary>
    /// Decides how features are grouped into layers while reading.
    /// </summary>
    public enum EnumVctReadMode
    {
        /// <summary>
        /// 按代码区分图层，一个代码一个图层
        /// </summary>
        OneCodeOneLayer = 1,
        /// <summary>
        /// 按属性表区分图层，用属性表的OSGB_CODE来标识一个图层
        /// </summary>
        OneTableOneLayer = 2
    }
}

namespace VCTBiz
{
    /// <summary>
    /// 处理状态属性
    /// </summary>
    public enum ProcessState
    {
        Pending,
        Processing,
        Canceled
    }
}
