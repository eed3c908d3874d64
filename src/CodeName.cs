namespace VCTBiz
{
    /// <summary>
    /// 范围代码类 
    /// </summary>
    public class CodeName
    {
        /// <summary>
        /// 几何类型
        /// </summary>
        public string YSDM = "";
        /// <summary>
        /// 范围代码
        /// </summary>
        public string Code = "";
        /// <summary>
        /// 范围代码名称
        /// </summary>
        public string Name = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        public CodeName(string code, string name)
        {
            // YSDM stays empty when this constructor is used.
            this.Code = code;
            this.Name = name;
        }
        /// <summary>
        /// 构造函数（增加几何类型）
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <param name="ysdm"></param>
        public CodeName(string code, string name, string ysdm)
        {
            // Same as the two-argument form, but also records the YSDM value.
            this.Code = code;
            this.Name = name;
            this.YSDM = ysdm;
        }
    }//#endof CodeName
}
