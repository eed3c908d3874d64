/*
 * Reads a GB2312 text file line by line, with variants that skip blank lines, advance a set number
 * of lines, or read through a reader the caller supplies. The constructor opens the file and Close
 * releases it, so every read on the own reader must happen between the two.
 */
using System;
using System.IO;
namespace VCTBiz
{
    /// <summary>
    /// 表示为文件读取对象
    /// </summary>
    public class FileReader
    {
        private System.IO.StreamReader m_Reader = null;
        string m_file = string.Empty;
        long currentLine = 0;//读取文件的当前行（高效方式）
        long currentPosition = 0;//读取文件的当前位置（高效方式）
        int FlushCount = 1000;
        long count = 0;
        public FileReader(string fileName)
        {
            m_file = fileName;
            m_Reader = new StreamReader(m_file, System.Text.Encoding.GetEncoding("GB2312"));
        }
        public string File
        {
            get { return m_file; }
        }
        /// <summary>
        /// CurrentLine and CurrentPosition only hold what callers set; none of the read methods in
        /// this class update them.
        /// </summary>
        public long CurrentLine
        {
            get { return currentLine; }
            set { currentLine = value; }
        }
        /// <summary>
        /// 绑定到当前读取文件的节点
        /// </summary>
        public long CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }
        /// <summary>
        /// 读取剩余文本的的下一行文本
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool ReadLine(out string line)
        {
            // Lines that are empty or only whitespace are skipped, and the returned text is
            // trimmed. At end of stream the method returns false and line is left null.
            while ((line = this.m_Reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length != 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 读取指定文本的的下一行文本
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool ReadLine(StreamReader read, out string line)
        {
            // Uses the same skipping rule as the parameterless overload, but on the caller's
            // reader. Any exception while reading is swallowed and reported as false, just like
            // end of stream.
            line = string.Empty;
            try
            {
                while ((line = read.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length != 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        public bool ReadLine(out string line, int lineCount)
        {
            line = "";
            string tLine;
            // lineCount is tested and then decremented, so it reaches -1 only if every read
            // returned a line. With lineCount 2, two lines are read and the second is returned
            // trimmed. If the first read hits end of stream, lineCount stays at 1 and the result
            // is false. With lineCount 0, nothing is read and true comes back with an empty
            // string.
            while (lineCount-- > 0)
            {
                line = tLine = m_Reader.ReadLine();
                if (tLine == null)
                    break;
            }

            if (lineCount == -1)
            {
                line = line.Trim();
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 读取下一行文本（不跳过空行）
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool ReadNextLine(out string line)
        {
            // Unlike ReadLine, a blank line comes back as an empty string with true; the method
            // returns false only at end of stream.
            if ((line = this.m_Reader.ReadLine()) != null)
            {
                line = line.Trim();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 关闭文件.
        /// </summary>
        public void Close()
        {
            if (m_Reader != null)
            {
                m_Reader.Close();
                m_Reader = null;
            }
        }
    }
}
