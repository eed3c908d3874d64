using System.Collections.Generic;

namespace VCTBiz
{
    /// <summary>
    /// 要素映射转换类
    /// </summary>
   public class MyLayerMap
    {
        /// <summary>
        /// 源图层名称
        /// </summary>
        public string SourceLayer = "";
        /// <summary>
        /// 目标图层名称
        /// </summary>
        public string TargetLayer = "";
        /// <summary>
        /// 目标图层别名
        /// </summary>
        public string TargetLayerAlias = "";
        /// <summary>
        /// 目标图层包含字段
        /// </summary>
        public IList<MyField> TargetFields = new List<MyField>();
        /// <summary>
        /// 图层字段映射关系
        /// </summary>
        public IList<MyFieldMap> FieldMap = new List<MyFieldMap>();
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="srcLayer"></param>
        /// <param name="targetLayer"></param>
        public MyLayerMap(string srcLayer, string targetLayer)
        {
            this.SourceLayer = srcLayer;
            this.TargetLayer = targetLayer;
            this.TargetLayerAlias = targetLayer;
        }
    }
}
