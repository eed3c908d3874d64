/*
 * Checks the lookups the readers rely on: StandardLayers for layer names and codes, and VCTHelper
 * for feature codes, layer names, geometry types and field lists. It also checks NameMap for layer
 * renaming and MyLayer for layer type names. Each test builds its own objects and covers both
 * known entries and what the lookups return for unknown or blank input.
 */
using System.Collections.Generic;
using Xunit;

namespace VCTBiz.Tests
{
    public class LookupTests
    {
        [Fact]
        public void LooksUpStandardLayersCodesTypesAndFields()
        {
            string code = "", name = "";
            // IsStandardLayer fills code and name through its ref arguments.
            Assert.True(StandardLayers.IsStandardLayer("地类图斑", ref code, ref name));
            Assert.Equal("DLTB", code);
            // The code lookup ignores case and surrounding spaces.
            Assert.Equal("地类图斑", StandardLayers.Code2Name(" dltb "));
            Assert.Equal("DLTB", StandardLayers.Name2Code("地类图斑"));

            VCTHelper helper = new VCTHelper();
            Assert.Equal("2001040000", helper.Lyr2YSDM("dljx"));
            Assert.Equal("DLTB", helper.YSDM2Lyr("2001010100"));
            Assert.Equal("地类图斑", helper.YSDM2LyrCHS("2001010100"));
            Assert.Equal("Polygon", helper.YSDM2LyrType("2001010100"));
            Assert.Equal(new[] { "BSM", "YSDM", "DLJXLX" }, helper.Lyr2Fields("DLJX"));
            // For a field it lists, FindSpecialFields returns the whole comma-separated field
            // line; for DLMC in DLTB it returns an empty string.
            Assert.Equal("TBMJ,Float,15,2", helper.FindSpecialFields("DLTB", "TBMJ"));

            NameMap map = new NameMap();
            Assert.True(map.AddNameMap("DLTB", "地类图斑"));
            Assert.Equal("地类图斑", map["DLTB"]);

            MyLayer layer = new MyLayer();
            Assert.Equal(EnumLayerType.enumLayerTypeAnnotation, layer.GetLayerType("annotation"));
            Assert.Equal("LINE", layer.GetLayerTypeStr(EnumLayerType.enumLayerTypeLine));
            Assert.Equal("面", layer.GetLayerTypeStrCHS(EnumLayerType.enumLayerTypePolygon));
        }

        [Fact]
        public void StandardLayersMatchContainedNamesAndPassUnknownOnes()
        {
            string code = "", name = "";
            // A name that only contains a standard name still matches, and it yields the shorter
            // standard name.
            Assert.True(StandardLayers.IsStandardLayer("基本农田保护图斑面层", ref code, ref name));
            Assert.Equal("JBNTBHTB", code);
            Assert.Equal("基本农田保护图斑", name);

            // An unknown name returns false but still hands back its upper-cased form as the code,
            // with an empty name. Code2Name also upper-cases an unknown code, while Name2Code
            // returns an unknown name unchanged.
            Assert.False(StandardLayers.IsStandardLayer("road", ref code, ref name));
            Assert.Equal("ROAD", code);
            Assert.Equal("", name);
            Assert.Equal("ROAD", StandardLayers.Code2Name("road"));
            Assert.Equal("道路", StandardLayers.Name2Code("道路"));
        }

        [Fact]
        public void VCTHelperGivesEmptyAnswersForUnknownCodes()
        {
            VCTHelper helper = new VCTHelper();
            Assert.Equal("", helper.Lyr2YSDM("ROAD"));
            Assert.Equal("", helper.YSDM2Lyr("9999999999"));
            Assert.Equal("", helper.YSDM2LyrCHS("9999999999"));
            // Unknown codes give empty strings, except for the type lookup, which answers
            // "unknown", and the field list, which is null.
            Assert.Equal("unknown", helper.YSDM2LyrType("9999999999"));
            Assert.Null(helper.Lyr2Fields("ROAD"));
            Assert.Equal("", helper.FindSpecialFields("DLTB", "DLMC"));
            // Every annotation code shares the ZJ field list, and each kind of code is listed by its type.
            Assert.Contains("ZJNR", helper.Lyr2Fields("ZJ"));
            Assert.Contains("2099020000", helper.YSDMOfAnno);
            Assert.Contains("1000110000", helper.YSDMOfPoint);
            Assert.Equal("Annotation", helper.YSDM2LyrType("2099020000"));
        }

        [Fact]
        public void NameMapKeepsTheFirstMappingAndRejectsBlankNames()
        {
            NameMap map = new NameMap();
            Assert.True(map.AddNameMap("DLTB", "图斑"));
            // A second mapping for the same key is refused, and the first one stays.
            Assert.False(map.AddNameMap("DLTB", "other"));
            Assert.Equal("图斑", map["DLTB"]);
            // Keys that are empty or only spaces are refused, and a call with one argument maps a
            // name to itself.
            Assert.False(map.AddNameMap("  ", "blank"));
            Assert.False(map.AddNameMap(""));
            Assert.True(map.AddNameMap("DLJX"));
            Assert.Equal("DLJX", map["DLJX"]);
            // Contains is case-sensitive, and the indexer throws on an unknown key rather than
            // returning null.
            Assert.False(map.Contains("dltb"));
            Assert.Throws<KeyNotFoundException>(() => map["XZQ"]);
        }
    }
}
