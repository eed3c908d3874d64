/*
 * Two plain records, each tying a string key to a start and an end line number, filled field by
 * field or through the three-argument constructor.
 */
namespace VCTBiz
{
    public class FeatureRange
    {
        /// <summary>
        /// Starts empty rather than null, so a default-built record never holds a null key.
        /// </summary>
        public string YSDM=string.Empty;
        public int StartLine;
        public int EndLine;

        public FeatureRange() { }
        public FeatureRange(string ysdm,int sline,int eline) { YSDM = ysdm; StartLine = sline; EndLine = eline; }
    }

    public class TableRange
    {
        public string TableName = string.Empty;
        public int StartLine;
        public int EndLine;

        public TableRange() { }
        public TableRange(string tableName,int sline, int eline) { TableName = tableName; StartLine = sline; EndLine = eline; }
    }
}
