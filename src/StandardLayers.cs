/*
 * Holds the standard layer names grouped by geometry (point, line, polygon, annotation) and a
 * code-to-name table that the static constructor fills once. IsStandardLayer recognises a layer
 * whose name contains a standard code or name. Code2Name and Name2Code translate exact values in
 * either direction. All three lookups scan the table linearly rather than using keyed access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VCTBiz
{
    /// <summary>
    /// 标准图层定义，包括点层，线层，面层和注记层，以及专门图层名称和代码之间的互相转换方法
    /// </summary>
    public class StandardLayers
    {
        /// <summary>点状标准图层名称集合</summary>
        public static string[] PointLayers = new string[] { 
            "测量控制点", 
            "数字正射影像图纠正控制点", 
            "零星地物", 
            "高程注记点", 
            "界址点" };
        /// <summary>线状标准图层名称集合</summary>
        public static string[] LineLayers = new string[] { 
            "线状地物", 
            "行政区界线", 
            "地类界线", 
            "等高线", 
            "界址线" };
        /// <summary>面状标准图层名称集合</summary>
        public static string[] PolygonLayers = new string[]{
            "行政区",
            "地类图斑", 
            "宗地", 
            "基本农田保护区", 
            "基本农田保护图斑",
            "坡度图",
             "基本农田保护片(块)",
             "开发园区"};
        /// <summary>图上注记的标准图层名称集合</summary>
        public static string[] AnnoLayers = new string[] { 
            "测量控制点注记",
            "零星地物注记",
            "界址点注记", 
            "线状地物注记",
            "行政要素注记",
            "界址线注记",
            "地类图斑注记",
            "宗地注记",
            "基本农田注记",
            "开发园区注记"
            };
        /// <summary>
        /// Maps each upper-case code to its Chinese name. The field is public and static, so any
        /// change to it affects all three lookup methods.
        /// </summary>
        public static Dictionary<string, string> m_dicLayers = null;
        static StandardLayers()
        {
            // Codes are added longest first. Several shorter codes, such as DLTB or ZD, are
            // substrings of longer ones, and IsStandardLayer returns the first pair it meets in
            // enumeration order.
            m_dicLayers = new Dictionary<string, string>(); //图层名称代码对照表
            m_dicLayers.Add("JBNTBHTB", "基本农田保护图斑");
            m_dicLayers.Add("JBNTBHPK", "基本农田保护片(块)");
            m_dicLayers.Add("TDLYYSZJ", "土地利用要素注记");
            m_dicLayers.Add("CLKZDZJ", "测量控制点注记");
            m_dicLayers.Add("JBNTBHQ", "基本农田保护区");
            m_dicLayers.Add("XZDWZJ", "线状地物注记");
            m_dicLayers.Add("XZYSZJ", "行政要素注记");
            m_dicLayers.Add("LXDWZJ", "零星地物注记");
            m_dicLayers.Add("DLTBZJ", "地类图斑注记");
            m_dicLayers.Add("JBNTZJ", "基本农田注记");
            m_dicLayers.Add("KFYQZJ", "开发园区注记");
            m_dicLayers.Add("JZKZD", "数字正射影像图纠正控制点");
            m_dicLayers.Add("CLKZD", "测量控制点");
            m_dicLayers.Add("JZDZJ", "界址点注记");
            m_dicLayers.Add("JZXZJ", "界址线注记");
            m_dicLayers.Add("GCZJD", "高程注记点");
            m_dicLayers.Add("XZQJX", "行政区界线");
            m_dicLayers.Add("ZDZJ", "宗地注记");
            m_dicLayers.Add("LXDW", "零星地物");
            m_dicLayers.Add("KFYQ", "开发园区");
            m_dicLayers.Add("XZDW", "线状地物");
            m_dicLayers.Add("DLJX", "地类界线");
            m_dicLayers.Add("DLTB", "地类图斑");
            m_dicLayers.Add("DGX", "等高线");
            m_dicLayers.Add("JZX", "界址线");
            m_dicLayers.Add("XZQ", "行政区");
            m_dicLayers.Add("JZD", "界址点");
            m_dicLayers.Add("PDT", "坡度图");
            m_dicLayers.Add("ZD", "宗地");
        }
        /// <summary>
        /// 判断图层名称是否为标准图层名称
        /// </summary>
        /// <param name="layerName">图层名称，该参数除了完整的名称或者代码外，还可以是包含关系的名称或者代码，如
        /// “基本农田保护图斑面层”包含名称“基本农田保护图斑”，包含代码“JBNTBHTB” </param>
        /// <param name="code">如果是标准图层，返回标准图层的代码</param>
        /// <param name="name">如果是标准图层，返回标准图层的名称</param>
        /// <returns></returns>
        public static bool IsStandardLayer(string layerName, ref string code, ref string name)
        {
            // Upper-casing makes code matching case-insensitive and leaves the Chinese names
            // unchanged. When nothing matches, code keeps the upper-cased input and name stays
            // empty. A null layerName throws here.
            layerName = layerName.ToUpper();
            code = layerName;
            name = "";
            foreach (KeyValuePair<string, string> pair in m_dicLayers)
            {
                // The substring test runs against both code and name. For example, "基本农田保护图斑面层"
                // contains the value 基本农田保护图斑, which yields code JBNTBHTB. Likewise, "行政区界线" also
                // contains 行政区, so the outcome depends on which pair comes first.
                if (layerName.Contains(pair.Key) || layerName.Contains(pair.Value))
                {
                    code = pair.Key;
                    name = pair.Value;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 根据图层标准代码获取图层名称
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string Code2Name(string code)
        {
            // Input is trimmed and upper-cased, so " dltb" returns 地类图斑. An unknown code comes
            // back in its normalized form rather than as an error.
            code = code.ToUpper().Trim();
            foreach (KeyValuePair<string, string> pair in m_dicLayers)
            {
                if (code == pair.Key)
                {
                    return pair.Value;
                }
            }
            return code;
        }
        /// <summary>
        /// 根据图层标准名称获取图层代码
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string Name2Code(string name)
        {
            // The name must equal a table value exactly after trimming. Otherwise the input is
            // returned trimmed and upper-cased, so " 宗地 " returns ZD while an unknown name returns
            // itself.
            name = name.ToUpper().Trim();
            foreach (KeyValuePair<string, string> pair in m_dicLayers)
            {
                if (name == pair.Value)
                {
                    return pair.Key;
                }
            }
            return name;
        }
    }
}
