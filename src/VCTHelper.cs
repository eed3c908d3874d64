/*
 * Builds fixed lookup tables in its constructor and answers queries against them. These cover
 * layer code to ten-digit feature code (YSDM), and feature code back to layer code, Chinese name,
 * and geometry type. They also cover layer code to attribute field list, and layer/field pairs to
 * special field formats. The point, line, polygon and annotation YSDM lists are filled alongside
 * the layer table, so they are null until the constructor has run. Nothing in the class changes
 * the tables afterwards, and each instance builds its own copies.
 */
using System;
using System.Collections.Generic;

namespace VCTBiz
{
    public class VCTHelper
    {
        #region field
        //所有的一级分类（要素类 → 要素代码）
        private IDictionary<string, string> DicYSDM = null;
        /// <summary>
        /// Keyed by layer code with exact case. Each value is the ordered field list, and every
        /// entry starts with BSM then YSDM.
        /// </summary>
        private IDictionary<string, string[]> DicLyrFields = null;//所有要素类 → 字段集合
        /// <summary>
        /// Maps feature code to Chinese layer name. It also holds codes absent from DicYSDM, namely
        /// 2005010200 and 2005010000, so YSDM2LyrCHS answers for more codes than YSDM2Lyr.
        /// </summary>
        private IDictionary<string, string> DicYSDMCHS = null;
        /// <summary>
        /// Each entry is a comma-separated record: table code, field name, and type. Float, Int,
        /// Date and Char entries add one or two numbers after the type, while Varbin entries have
        /// exactly three parts.
        /// </summary>
        private string[] SpecialFields = null;
        /// <summary>点图层的要素代码的集合</summary>
        public IList<string> YSDMOfPoint;
        /// <summary>线图层的要素代码的集合</summary>
        public IList<string> YSDMOfLine;
        /// <summary>面图层的要素代码的集合</summary>
        public IList<string> YSDMOfPoly;
        /// <summary>注记图层的要素代码的集合</summary>
        public IList<string> YSDMOfAnno;
        #endregion

        #region init
        /// <summary>
        /// Each initializer builds only its own table, so their order does not change the results.
        /// All four must run before any lookup method is used.
        /// </summary>
        public VCTHelper()
        {
            InitDicYSDM();
            InitDicYSDMCHS();
            InitDicLyrFields();
            InitSpecialFields();
        }
        /// <summary>
        /// 各类图层要素所对应的要素代码
        /// </summary>
        private void InitDicYSDM()
        {
            // Each feature code goes into DicYSDM and into exactly one geometry list. A duplicate
            // key would make Dictionary.Add throw, and construction would fail.
            DicYSDM = new Dictionary<string, string>();
            YSDMOfAnno = new List<string>();
            YSDMOfLine = new List<string>();
            YSDMOfPoly = new List<string>();
            YSDMOfPoint = new List<string>();
            //测量控制点
            DicYSDM.Add("CLKZD", "1000110000");
            YSDMOfPoint.Add("1000110000");
            //测量控制点注记
            DicYSDM.Add("CLKZDZJ", "1000119000");
            YSDMOfAnno.Add("1000119000");
            //数字正射影像图纠正控制点
            DicYSDM.Add("JZKZD", "1000110408");
            YSDMOfPoint.Add("1000110408");
            //地类图斑
            DicYSDM.Add("DLTB", "2001010100");
            YSDMOfPoly.Add("2001010100");
            //地类图斑注记
            DicYSDM.Add("DLTBZJ", "2001010200");
            YSDMOfAnno.Add("2001010200");
            //地类界线
            DicYSDM.Add("DLJX", "2001040000");
            YSDMOfLine.Add("2001040000");
            //宗地
            DicYSDM.Add("ZD", "2006010100");
            YSDMOfPoly.Add("2006010100");
            //宗地注记
            DicYSDM.Add("ZDZJ", "2006010200");
            YSDMOfAnno.Add("2006010200");
            //界址线
            DicYSDM.Add("JZX", "2006020100");
            YSDMOfLine.Add("2006020100");
            //界址线注记
            DicYSDM.Add("JZXZJ", "2006020200");
            YSDMOfAnno.Add("2006020200");
            //界址点
            DicYSDM.Add("JZD", "2006030100");
            YSDMOfPoint.Add("2006030100");
            //界址点注记
            DicYSDM.Add("JZDZJ", "2006030200");
            YSDMOfAnno.Add("2006030200");

            //行政区
            DicYSDM.Add("XZQ", "1000600100");
            YSDMOfPoly.Add("1000600100");
            //行政区界线
            DicYSDM.Add("XZQJX", "1000600200");
            YSDMOfLine.Add("1000600200");
            //行政要素注记
            DicYSDM.Add("XZQZJ", "1000609000");
            YSDMOfAnno.Add("1000609000");

            //高程注记点
            DicYSDM.Add("GCZJD", "1000720000");
            YSDMOfPoint.Add("1000720000");
            //等高线
            DicYSDM.Add("DGX", "1000710000");
            YSDMOfLine.Add("1000710000");
            //坡度图
            DicYSDM.Add("PDT", "1000780000");
            YSDMOfPoly.Add("1000780000");

            //线状地物
            DicYSDM.Add("XZDW", "2001020100");
            YSDMOfLine.Add("2001020100");
            //线状地物注记
            DicYSDM.Add("XZDWZJ", "2001020200");
            YSDMOfAnno.Add("2001020200");

            //零星地物
            DicYSDM.Add("LXDW", "2001030100");
            YSDMOfPoint.Add("2001030100");
            //零星地物注记
            DicYSDM.Add("LXDWZJ", "2001030200");
            YSDMOfAnno.Add("2001030200");

            //基本农田保护区
            DicYSDM.Add("JBNTBHQ", "2005010100");
            YSDMOfPoly.Add("2005010100");
            //基本农田保护片(块)
            DicYSDM.Add("JBNTBHPK", "2005010300");
            YSDMOfPoly.Add("2005010300");
            //基本农田保护图斑
            DicYSDM.Add("JBNTBHTB", "2005010400");
            YSDMOfPoly.Add("2005010400");

            //开发园区
            DicYSDM.Add("KFYQ", "2099010000");
            YSDMOfPoly.Add("2099010000");
            //开发园区注记
            DicYSDM.Add("KFYQZJ", "2099020000");
            YSDMOfAnno.Add("2099020000");
        }
        /// <summary>
        /// 各要素类对应的字段集合
        /// </summary>
        private void InitDicLyrFields()
        {
            // Only the "ZJ" key covers annotation-style fields; keys such as DLTBZJ have no entry
            // here, so Lyr2Fields returns null for them.
            DicLyrFields = new Dictionary<string, string[]>();

            // Field order is kept exactly as written, and Lyr2Fields hands it back in that order;
            // DLTB has the longest list at 25 fields.
            DicLyrFields.Add("DLTB", new string[] { 
                    "BSM", "YSDM", "TBYBH",  "TBBH",  "DLBM",  "DLMC",  "QSXZ",  "QSDWDM",  "QSDWMC",  "ZLDWDM",
                    "ZLDWMC",  "GDLX",  "KCLX",  "DLBZ",  "GDPDJ",  "KCDLBM",  "TKXS",  "TBMJ",  "XZDWMJ",  "LXDWMJ",
                    "TKMJ",  "TBDLMJ",  "PZWH",  "BGJLH",  "BGRQ" });
            DicLyrFields.Add("DLJX", new string[] { "BSM", "YSDM", "DLJXLX" });
            DicLyrFields.Add("XZQ", new string[] { "BSM", "YSDM", "XZQDM", "XZQMC", "KZMJ", "JSMJ", "MSSM" });
            DicLyrFields.Add("XZQJX", new string[] { "BSM", "YSDM", "JXLX", "JXXZ", "JXSM" });
            DicLyrFields.Add("ZD", new string[] { "BSM", "YSDM", "DJH", "ZDSZ", "QSDWDM", "ZLDWDM", "QSXZ", "TDSYQLX", "TDYT", "SCMJ", "FZMJ" });
            DicLyrFields.Add("JZX", new string[] { "BSM", "YSDM", "JZXCD", "JXXZ", "JZXLB", "JZXWZ", "QSJXXYSBH", "QSJXXYS", "QSZYYYSBH", "QSZYYYS" });
            DicLyrFields.Add("JZD", new string[] { "BSM", "YSDM", "JZDH", "JBLX", "JZDLX" });
            DicLyrFields.Add("LXDW", new string[] { "BSM", "YSDM", "DLBM", "DLMC", "QSDWDM", "QSDWMC", "QSXZ", "ZLTBBH", "MJ", "ZLDWDM", "ZLDWMC", "GDLX", "GDPDJ" });
            DicLyrFields.Add("CLKZD", new string[] { "BSM", "YSDM", "KZDMC", "KZDDH", "KZDLX", "KZDDJ", "BSLX", "BZLX", "KZDZT", "DZJ", "X80", "Y80", "Z80", "X54", "Y54", "Z54" });
            DicLyrFields.Add("JZKZD", new string[] { "BSM", "YSDM", "KZDMC", "KZDDH", "KZDLX", "KZDDJ", "DZJ", "DWYX", "DWZP", "X80", "Y80", "Z80", "X54", "Y54", "Z54", "X84", "Y84", "Z84" });
            DicLyrFields.Add("GCZJD", new string[] { "BSM", "YSDM", "BSGC" });
            DicLyrFields.Add("ZJ", new string[] { "BSM", "YSDM", "ZJNR", "ZT", "YC", "BS", "XZ", "XHX", "KD", "GD", "JG", "ZJDZXJXZB", "ZJDZXJYZB", "ZJFX" });
            DicLyrFields.Add("DGX", new string[] { "BSM", "YSDM", "DGXLX", "BSGC" });
            DicLyrFields.Add("PDT", new string[] { "BSM", "YSDM", "PDJB" });
            DicLyrFields.Add("XZDW", new string[] { "BSM", "YSDM", "DLBM", "DLMC", "XZDWYBH", "XZDWBH", "CD", "KD", "XZDWMJ", "XZDWMC", "QSDWDM1", "QSDWMC1", "QSDWDM2", "QSDWMC2", "KCTBBH1", "KCTBDWDM1", "KCTBBH2", "KCTBDWDM2", "QSXZ", "KCBL", "BGJLH", "BGRQ" });
            DicLyrFields.Add("JBNTBHQ", new string[] { "BSM", "YSDM", "BHQBH", "JBNTMJ" });
            DicLyrFields.Add("JBNTBHTB", new string[] { "BSM", "YSDM", "JBNTTBBH", "TBBH", "DLBM", "DLMC", "QSXZ", "QSDWDM", "QSDWMC", "ZLDWDM", "ZLDWMC", "GDLX", "KCLX", "KCDLBM", "TKXS", "XZDWMJ", "LXDWMJ", "TKMJ", "TBMJ", "TBDLMJ" });
            DicLyrFields.Add("JBNTBHPK", new string[] { "BSM", "YSDM", "BHPKBH", "PKJBNTMJ" });
            DicLyrFields.Add("KFYQ", new string[] { "BSM", "YSDM", "KFYQMC", "KFYQLX", "KFYQMJ" });
        }
        /// <summary>
        /// 特殊
        /// </summary>
        private void InitSpecialFields()
        {
            // Some table codes here, such as ZD_QSDC or ZD_ZCDJ, have no entry in DicYSDM or
            // DicLyrFields. They can still be found through FindSpecialFields.
            SpecialFields = new string[]{
            // 特殊的字段，在映射中需要特殊对待
                   "CLKZD,DZJ,Varbin",     
                   "CLKZD,X80,Float,10,3",
                   "CLKZD,Y80,Float,10,3",
                   "CLKZD,Z80,Float,10,3",
                   "CLKZD,X54,Float,10,3",
                   "CLKZD,Y54,Float,10,3",
                   "CLKZD,Z54,Float,10,3",
                   "JZKZD,DZJ,Varbin",
                   "JZKZD,DWYX,Varbin",
                   "JZKZD,DWZP,Varbin",
                   "JZKZD,X80,Float,10,2",
                   "JZKZD,Y80,Float,10,2",
                   "JZKZD,Z80,Float,10,2",
                   "JZKZD,X54,Float,10,2",
                   "JZKZD,Y54,Float,10,2",
                   "JZKZD,Z54,Float,10,2",
                   "JZKZD,X84,Float,10,2",
                   "JZKZD,Y84,Float,10,2",
                   "JZKZD,Z84,Float,10,2",
                   "XZQ,KZMJ,Float,15,2",
                   "XZQ,JSMJ,Float,15,2",
                   "DGX,BSGC,Int,4",
                   "GCZJD,BSGC,Float,7,2",
                   "PDT,TKKCXS,Float,5,2",
                   "DLTB,TKXS,Float,5,2",
                   "DLTB,TBMJ,Float,15,2",
                   "DLTB,XZDWMJ,Float,15,2",
                   "DLTB,LXDWMJ,Float,15,2",
                   "DLTB,TKMJ,Float,15,2",
                   "DLTB,TBDLMJ,Float,15,2",
                   "DLTB,BGRQ,Date,8",
                   "XZDW,CD,Float,15,1",
                   "XZDW,KD,Float,15,1",
                   "XZDW,XZDWMJ,Float,15,2",
                   "XZDW,KCBL,Float,5,1",
                   "XZDW,BGRQ,Date,8",
                   "LXDW,MJ,Float,15,2",
                   "ZD,SCMJ,Float,15,2",
                   "ZD,FZMJ,Float,15,2",
                   "ZD_QSLYZM,QSLYZM,Varbin",
                   "ZD_QSDC,DCRQ,Date,10",
                   "ZD_QSDC,QSDCJS,Char,600",
                   "ZD_QSDC,DJKZJS,Char,300",
                   "ZD_QSDC,JZBS,Varbin",
                   "ZD_QSDC,KZRQ,Date,10",
                   "ZD_ZCDJ,DJRQ,Date,10",
                   "ZD_TXQLDJ,SDRQ,Date,10",
                   "JZX,JZXCD,Float,15,2",
                   "JZX,QSJXXYS,Varbin",
                   "JZX,QSZYYYS,Varbin",
                   "JBNTBHQ,JBNTMJ,Float,15,2",
                   "JBNTBHPK,PKJBNTMJ,Float,15,2",
                   "JBNTBHTB,TKXS,Float,5,2",
                   "JBNTBHTB,XZDWMJ,Float,15,2",
                   "JBNTBHTB,LXDWMJ,Float,15,2",
                   "JBNTBHTB,TKMJ,Float,15,2",
                   "JBNTBHTB,TBMJ,Float,15,2",
                   "JBNTBHTB,TBDLMJ,Float,15,2",
                   "KFYQ,KFYQMJ,Float,15,2",
                   "ZJ,BS,Int,4",
                   "ZJ,KD,Float,15,1",
                   "ZJ,GD,Float,15,1",
                   "ZJ,JG,Float,6,2",
                   "ZJ,ZJDZXJXZB,Float,15,3",
                   "ZJ,ZJDZXJYZB,Float,15,3",
                   "ZJ,ZJFX,Float,10,6"
            };
        }

        /// <summary>
        /// 各要素层所对应的中文
        /// </summary>
        private void InitDicYSDMCHS()
        {
            // Keys are exact ten-digit strings, and lookups apply no trimming. Both 2005010200 and
            // 2005010300 map to 基本农田保护片(块).
            DicYSDMCHS = new Dictionary<string, string>();
            DicYSDMCHS.Add("1000110000", "测量控制点");
            DicYSDMCHS.Add("1000110408", "数字正射影像图纠正控制点");
            DicYSDMCHS.Add("1000119000", "测量控制点注记");
            DicYSDMCHS.Add("1000600100", "行政区");
            DicYSDMCHS.Add("1000600200", "行政区界线");
            DicYSDMCHS.Add("1000609000", "行政要素注记");
            DicYSDMCHS.Add("1000710000", "等高线");
            DicYSDMCHS.Add("1000720000", "高程注记点");
            DicYSDMCHS.Add("1000780000", "坡度图");
            DicYSDMCHS.Add("2001010100", "地类图斑");
            DicYSDMCHS.Add("2001010200", "地类图斑注记");
            DicYSDMCHS.Add("2001020100", "线状地物");
            DicYSDMCHS.Add("2001020200", "线状地物注记");
            DicYSDMCHS.Add("2001030100", "零星地物");
            DicYSDMCHS.Add("2001030200", "零星地物注记");
            DicYSDMCHS.Add("2001040000", "地类界线");
            DicYSDMCHS.Add("2005010100", "基本农田保护区");
            DicYSDMCHS.Add("2005010200", "基本农田保护片(块)");
            DicYSDMCHS.Add("2005010300", "基本农田保护片(块)");
            DicYSDMCHS.Add("2005010400", "基本农田保护图斑");
            DicYSDMCHS.Add("2005010000", "基本农田注记");
            DicYSDMCHS.Add("2006010100", "宗地");
            DicYSDMCHS.Add("2006010200", "宗地注记");
            DicYSDMCHS.Add("2006020100", "界址线");
            DicYSDMCHS.Add("2006020200", "界址线注记");
            DicYSDMCHS.Add("2006030100", "界址点");
            DicYSDMCHS.Add("2006030200", "界址点注记");
            DicYSDMCHS.Add("2099010000", "开发园区");
            DicYSDMCHS.Add("2099020000", "开发园区注记");
        }
        #endregion

        #region method
        /// <summary>
        /// The key is upper-cased before the lookup, so "dltb" gives 2001010100. An unknown code
        /// gives an empty string, and null throws at ToUpper.
        /// </summary>
        public string Lyr2YSDM(string strLryEng)
        {
            strLryEng = strLryEng.ToUpper();
            if (DicYSDM.ContainsKey(strLryEng))
            {
                return DicYSDM[strLryEng];
            }
            return "";
        }
        /// <summary>
        /// Performs a reverse lookup by linear scan over the values, with an exact, case-sensitive
        /// comparison and no trimming. Every feature code in DicYSDM is distinct, so at most one
        /// key can match. A miss returns an empty string, as does 2005010200, which is only in
        /// DicYSDMCHS.
        /// </summary>
        public string YSDM2Lyr(string strYsdm)
        {
            foreach (KeyValuePair<string, string> tempkeyvaluepair in DicYSDM)
            {
                if (tempkeyvaluepair.Value == strYsdm)
                {
                    return tempkeyvaluepair.Key;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Direct key lookup without normalization. A code with surrounding spaces or an unknown
        /// code returns an empty string.
        /// </summary>
        public string YSDM2LyrCHS(string strYsdm)
        {
            if (DicYSDMCHS.ContainsKey(strYsdm))
            {
                return DicYSDMCHS[strYsdm];
            }
            return "";
        }
        /// <summary>
        /// Classifies by the exact feature code string alone and does not consult DicYSDM, so
        /// 2005010200 still yields Polygon. For example, 2006020100 gives Line. Any code not
        /// listed, including 2005010000, falls to the default and returns "unknown".
        /// </summary>
        public string YSDM2LyrType(string strYsdm)
        {
            string type = "unknown";
            switch (strYsdm)
            {
                case "1000110000":
                case "2001030100":	//零星地物
                case "1000110408":	//数字正射影像图纠正控制点
                case "2006030100":	//界址点
                case "1000720000":
                    type = "Point";
                    break;
                case "2001040000":
                case "2006020100":	//界址线
                case "1000600200":	//行政区界线
                case "1000710000":	//等高线
                case "2001020100":	//线状地物
                    type = "Line";
                    break;
                case "2001010100":	//地类图斑
                case "1000600100":	//行政区
                case "2006010100":	//宗地
                case "1000780000":	//坡度图
                case "2005010100":	//基本农田保护区
                case "2005010200":	//基本农田保护片(块)
                case "2005010300":	//基本农田保护片(块)
                case "2005010400":	//基本农田保护图斑
                case "2099010000":
                    type = "Polygon";
                    break;
                case "1000119000":
                case "2001010200":
                case "2006010200":
                case "2006020200":
                case "2006030200":
                case "1000609000":
                case "2001020200":
                case "2001030200":
                case "2099020000":
                    type = "Annotation";
                    break;
                default:
                    break;
            }
            return type;
        }
        /// <summary>
        /// 得到每个一级要素下的二级要类别的字段名
        /// </summary>
        /// <param name="strLyr"></param>
        /// <returns></returns>
        public string[] Lyr2Fields(string strLyr)
        {
            // Exact, case-sensitive key. The stored array itself is returned, so writing into it
            // changes what later calls return for that layer. An unknown layer gives null, which
            // callers must check before iterating.
            if (DicLyrFields.ContainsKey(strLyr))
            {
                return DicLyrFields[strLyr];
            }
            else
                return null;
        }
        /// <summary>
        /// 查找特殊字段
        /// </summary>
        /// <param name="strAttriName"></param>
        /// <param name="strFieldName"></param>
        /// <returns></returns>
        public string FindSpecialFields(string strAttriName, string strFieldName)
        {
            // For this one-dimensional array, GetLength(0) equals the element count.
            int length = SpecialFields.GetLength(0);
            string sinSpecialField = string.Empty;
            for (int i = 0; i < length; i++)
            {
                sinSpecialField = SpecialFields[i];
                // Each entry is split on commas and its first two parts are compared exactly with
                // the arguments, so case and spacing must match. The first matching entry wins.
                string[] singleSpecialField = sinSpecialField.Split(new char[] { ',' });
                if (singleSpecialField[0] == strAttriName && singleSpecialField[1] == strFieldName)
                {
                    // Returns everything after the first comma, so the field name stays in front.
                    // For example, ("DLTB", "TBMJ") gives "TBMJ,Float,15,2" and ("JZKZD", "DWYX")
                    // gives "DWYX,Varbin".
                    return sinSpecialField.Substring(sinSpecialField.IndexOf(',') + 1);
                }
            }
            // No match, including an unknown table code or a field without a special format, gives
            // an empty string rather than null.
            return "";
        }
        #endregion

    }
}
