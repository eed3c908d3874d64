using System.Collections.Generic;

namespace VCTBiz
{
    /// <summary>
    /// 矢量化附加属性表,用于存放代码表中各个类型要素的属性表类型 
    /// </summary>
    public class MyAttrTable
    {
        /// <summary>
        /// 附加属性表的类型名称
        /// </summary>
        public string AttriName = string.Empty;
        /// <summary>
        /// 附加属性表的定义（字段）
        /// </summary>
        public IList<MyField> Fields = new List<MyField>();
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="lstFields"></param>
        public MyAttrTable(string name, IList<MyField> lstFields)
        {
            // The list is kept by reference and replaces the default empty list, so a null
            // argument leaves Fields null.
            this.AttriName = name;
            this.Fields = lstFields;
        }
    }//#endof MyAttrTable
}
