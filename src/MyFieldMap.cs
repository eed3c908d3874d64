namespace VCTBiz
{
    /// <summary>
    /// 属性字段映射关系
    /// </summary>
   public class MyFieldMap
    {
        /// <summary>
        /// 源字段名称
        /// </summary>
        public string SourceField = "";

        /// <summary>
        /// 目标字段名称
        /// </summary>
        public string TargetField = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sourceField">源字段名称</param>
        /// <param name="targetField">目标字段名称</param>
        public MyFieldMap(string sourceField, string targetField)
        {
            // Both names are stored as given, without trimming or checks.
            this.SourceField = sourceField;
            this.TargetField = targetField;
        }
    }//#endof MyFieldMap
}
