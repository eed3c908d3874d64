/*
 * Describes one attribute field and builds the matching ArcGIS field from it. String fields get a
 * length, double fields get a precision and scale, and every field built here allows nulls; other
 * types carry only a name and a type.
 */
using ESRI.ArcGIS.Geodatabase;

namespace VCTBiz
{
    /// <summary>
    /// 图层属性字段（要素类属性字段）
    /// </summary>
    public class MyField
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName = string.Empty;
        /// <summary>
        /// 字段类型
        /// </summary>
        public esriFieldType FieldType = esriFieldType.esriFieldTypeString;
        /// <summary>
        /// 字段长度
        /// </summary>
        public int FieldLength = -1;
        /// <summary>
        /// 浮点精度
        /// </summary>
        public int FieldPrecision = -1;
        /// <summary>
        /// 浮点小数位数
        /// </summary>
        public int FieldScale = -1;

        /// <summary>
        /// FieldScale has no parameter and stays -1; ToESRIField does not read it.
        /// </summary>
        public MyField(string name, int len, int precision, esriFieldType type)
        {
            FieldName = name;
            FieldType = type;
            FieldLength = len;
            FieldPrecision = precision;
        }

        /// <summary>
        /// 转为esri属性字段对象
        /// </summary>
        /// <returns></returns>
        public IField ToESRIField()
        {
            try
            {
                IField ofield = new FieldClass();
                IFieldEdit ofldEdit = (IFieldEdit)ofield;
                ofldEdit.Name_2 = FieldName;
                ofldEdit.Type_2 = FieldType;
                //文本类型字段
                if (FieldType == esriFieldType.esriFieldTypeString)
                {
                    // A negative length, including the -1 default, becomes 100 characters; for
                    // example len 20 gives 20 and len -1 gives 100.
                    ofldEdit.Length_2 = FieldLength < 0 ? 100 : FieldLength;
                }
                //ArcGIS中的Double对应VCT中的U
                else if (FieldType == esriFieldType.esriFieldTypeDouble)
                {
                    // Total digits come from FieldLength and decimal places from FieldPrecision,
                    // so MyField("AREA", 15, 2, esriFieldTypeDouble) yields precision 15 and scale
                    // 2.
                    ofldEdit.Precision_2 = FieldLength;
                    ofldEdit.Scale_2 = FieldPrecision;
                }
                ofldEdit.IsNullable_2 = true;
                return ofield;
            }
            catch
            {
                // Any exception while setting up the field gives null instead, so callers must
                // check the result.
                return null;
            }
        }
    }//#endof MyField
}
