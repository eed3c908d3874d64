namespace VCTBiz
{
    /// <summary>
    /// VCT BZ文件读取，文件流方式
    /// </summary>
    public class VCTTextReader
    {
        /// <summary>
        /// Null until Open is called; every read method uses it without a null check, so reading
        /// before Open or after Close throws.
        /// </summary>
        System.IO.StreamReader m_StreamReader; //要读取的文件
        /// <summary>
        /// Counts every physical line consumed, including blank ones, so it can be compared with
        /// file line numbers.
        /// </summary>
        public int CurrentPosition; //当前读取到第几行
        public string VctFile = "";

       public VCTTextReader(string file){
            VctFile = file;
        }

        /// <summary>
        /// 打开VCT文件
        /// </summary>
        public void Open()
        {
            // Reopening restarts reading from the first line, and the line count with it.
            if (m_StreamReader != null)
            {
                m_StreamReader.Close();
                m_StreamReader.Dispose();
            }
            m_StreamReader = new System.IO.StreamReader(VctFile, System.Text.Encoding.GetEncoding("GB2312"));
            CurrentPosition = 0;
        }

        /// <summary>
        /// 读取文本文件中的一行
        /// </summary>
        /// <param name="line">读取出的文本</param>
        /// <returns>读取成功，返回真；否则返回假</returns>
        public bool ReadLine(out string line)
        {
            // Blank or whitespace-only lines are counted and skipped; returns false only at end of
            // file.
            while ((line = m_StreamReader.ReadLine()) != null)
            {
                CurrentPosition++;
                line = line.Trim();
                if (line.Length != 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 跳过文本文件中的若干行并读取其后的一行
        /// </summary>
        /// <param name="line">读取出的文本</param>
        /// <param name="lineCount">文件偏移行数</param>
        /// <returns>读取成功，返回真；否则返回假</returns>
        public bool ReadLine(out string line, int lineCount)
        {
            line = "";
            // Consumes lineCount lines and returns the last one read, not the line after them.
            // E.g. lineCount 3 reads three lines and returns the third.
            while ((lineCount--) > 0 && (line = m_StreamReader.ReadLine()) != null)
            {
                CurrentPosition++;
            }
            // The loop leaves lineCount at -1 only when every requested line was read; end of file
            // stops it at 0 or higher.
            if (lineCount == -1)//表示一直能读取到偏移后的行
            {
                line = line.Trim();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读取文本文件中的若干行直接某一位置
        /// </summary>
        /// <param name="line">读取出的文本</param>
        /// <param name="linePosition">要读取到行数</param>
        /// <returns>读取成功，返回真；否则返回假</returns>
        public bool ReadToLine(out string line, int linePosition)
        {
            line = "";
            // The lines before linePosition are consumed, so the next read returns line
            // linePosition. The last line consumed is returned; end of file first gives false.
            while (CurrentPosition < linePosition - 1)
            {
                if ((line = m_StreamReader.ReadLine()) == null)
                    return false;
                CurrentPosition++;
                line = line.Trim();
            }
            return true;
        }

        /// <summary>
        /// 读取文本文件中的下一行
        /// </summary>
        /// <param name="line">读取出的文本</param>
        /// <returns>读取成功，返回真；否则返回假</returns>
        public bool ReadNextLine(out string line)
        {
            // Unlike ReadLine, a blank line is returned as an empty string rather than skipped.
            if ((line = m_StreamReader.ReadLine()) != null)
            {
                CurrentPosition++;
                line = line.Trim();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 关闭文件流，必须调用
        /// </summary>
        public void Close()
        {
            if (m_StreamReader != null)
            {
                m_StreamReader.Close();
                m_StreamReader = null;
            }
        }
    }
}
