namespace VCTBiz
{
    /// <summary>
    /// 读入到mdb中
    /// </summary>
    public interface IRead2Mdb
    {
        /// <summary>
        /// 读入到MDB
        /// </summary>
        void Read2Mdb();

    }
}
