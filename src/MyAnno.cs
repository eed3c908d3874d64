/*
 * Holds one annotation's text, font, colour, size, spacing and placement, with the placement point
 * also carrying the rotation.
 */
using System;
using ESRI.ArcGIS.Geometry;

namespace VCTBiz
{
    public class MyAnno
    {
        /// <summary>
        /// 字体名称
        /// </summary>
        public string FontName = "宋体";
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string ColorRGB = "0,0,0";
        /// <summary>
        /// 编辑符
        /// </summary>
        public string BXX = "";
        /// <summary>
        /// 字体大小
        /// </summary>
        public double FontSize = 9;
        /// <summary>
        /// 字符间隔（关联的标注分类特征的注记符号显示间隔）当前该值为0
        /// </summary>
        public double Interval;

        /// <summary>
        /// 注记内容
        /// </summary>
        public string AnnoContent = "";
        /// <summary>
        /// 注记位置
        /// </summary>
        public AnnoPoint Location;
        /// <summary>
        /// The constructor does not set this, so it stays empty unless assigned afterwards.
        /// </summary>
        public string Attribute = string.Empty;
        /// <summary>
        /// The only constructor, so every default above except Attribute is replaced by the
        /// arguments; note that color comes before bxx and fontsize in the parameter list.
        /// </summary>
        public MyAnno(string fontname, string color, string bxx,
            double fontsize, double interval, string content, AnnoPoint location)
        {
            this.FontName = fontname;
            this.FontSize = fontsize;
            this.ColorRGB = color;
            this.BXX = bxx;
            this.AnnoContent = content;
            this.Interval = interval;
            this.Location = location;
        }

    }//#endof MyAnno
}
