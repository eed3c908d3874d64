using System;

namespace VCTBiz
{
    /// <summary>
    /// 错误信息类型
    /// </summary>
    public class ErrorObj
    {
        /// <summary>
        /// 类型，1警告 2错误 3异常
        /// </summary>
        public string Type = "";
        /// <summary>
        /// 描述信息
        /// </summary>
        public string ErrDesc = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="desc"></param>
        public ErrorObj(string type, string desc)
        {
            // Type is stored as text, so callers compare strings such as "1", "2" or "3", not
            // numbers.
            this.Type = type;
            this.ErrDesc = desc;
        }
    }//#endof ErrorObj
}
