/*
 * Writes lines to a GB2312 text file, counting the lines written and flushing every FlushCount
 * (1000) lines. Close flushes whatever remains and releases the file.
 */
using System.IO;
namespace VCTBiz
{
    /// <summary>
    /// 表示为文件写入的对象
    /// </summary>
    public class FileWriter
    {
        private System.IO.StreamWriter m_Writer = null;
        string m_file = string.Empty;
        long currentLine = 0;//读取文件的当前行（高效方式）
        long currentPosition = 0;//读取文件的当前位置（高效方式）
        int FlushCount = 1000;
        long count = 0;
        /// <summary>
        /// An append value of true adds to an existing file, while false overwrites it.
        /// </summary>
        public FileWriter(string fileName, bool append)
        {
            m_file = fileName;
            m_Writer = new StreamWriter(m_file, append, System.Text.Encoding.GetEncoding("GB2312"));
        }
        public string File
        {
            get { return m_file; }
        }
        public long CurrentLine
        {
            get { return currentLine; }
            set { currentLine = value; }
        }
        public long CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }
        /// <summary>
        /// 写入一行字符串
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public long WriteLine(string line)
        {
            // A null line or a closed writer writes nothing, and the count is returned unchanged.
            if (m_Writer != null && line != null)
            {
                m_Writer.WriteLine(line);
                currentLine++;
                // This is the base stream's position, so text still held in the writer's buffer is
                // not included until a flush.
                currentPosition = m_Writer.BaseStream.Position;
                count++;
                // This flushes on the 1000th, 2000th, and each later multiple of 1000 writes.
                if (count % FlushCount == 0)
                {
                    m_Writer.Flush();
                }
            }
            return currentLine;
        }
        public void Close()
        {
            if (m_Writer != null)
            {
                m_Writer.Flush();
                m_Writer.Close();
                m_Writer = null;
            }
        }
    }
}
