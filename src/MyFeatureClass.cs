namespace VCTBiz
{
    /// <summary>
    /// 储存要素类中的要素码
    /// </summary>
    public class MyFeatureClass
    {
        /// <summary>
        /// 储存要素类中的要素码 
        /// </summary>
        public string FeatureCode = string.Empty;

        /// <summary>
        /// 要素名称
        /// </summary>
        public string FeatureName = string.Empty;
        /// <summary>
        /// 要素类型
        /// </summary>
        public string FeatureType = string.Empty;
        /// <summary>
        /// 要素颜色（红）
        /// </summary>
        public string Red = "0";
        /// <summary>
        /// 要素颜色（绿）
        /// </summary>
        public string Green = "0";
        /// <summary>
        /// 要素颜色（蓝）
        /// </summary>
        public string Blue = "0";
        /// <summary>
        /// 属性表
        /// </summary>
        public string AttrTables = string.Empty;
        /// <summary>
        /// All fields default to empty strings and colour components to "0", so unset colours read
        /// as black.
        /// </summary>
        public MyFeatureClass()
        {
        }
    }//#endof MyFeatureClass
}
