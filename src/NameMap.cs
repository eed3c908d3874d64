/*
 * Keeps a one-way lookup from source names to target names for layers, fields or values. Entries
 * are only ever added, never replaced or removed: the first mapping for a name wins, and a later
 * AddNameMap with the same name returns false. Callers should test Contains before reading the
 * indexer, since an unknown name throws.
 */
using System;
using System.Collections.Generic;

namespace VCTBiz
{
    /// <summary>
    /// 用于存放图层、属性字段、属性值等的名称映射关系 工具类
    /// </summary>
    public class NameMap
    {
        /// <summary>
        /// Keys are compared exactly, so lookups are case-sensitive and " A" and "A" are separate
        /// entries.
        /// </summary>
        private IDictionary<string, string> m_dicNameMap = null;
        /// <summary>
        /// 构造名称映射关系
        /// </summary>
        public NameMap()
        {
            m_dicNameMap = new Dictionary<string, string>();
        }
        /// <summary>
        /// 添加名称映射关系
        /// </summary>
        /// <param name="OriName">原始源名称</param>
        /// <param name="tarName">目标名称</param>
        /// <returns></returns>
        public bool AddNameMap(string OriName, string tarName)
        {
            // Blank or whitespace-only names are refused, although the name is stored untrimmed; a
            // null name throws here.
            if (OriName.Trim().Length == 0) return false;
            // A duplicate name returns false and keeps the existing target, so adding A→B and then
            // A→C leaves A mapped to B.
            if (!m_dicNameMap.ContainsKey(OriName))
            {
                m_dicNameMap.Add(OriName , tarName );
                return true;
            }
            return false;
        }
        /// <summary>
        /// 添加名称映射关系
        /// </summary>
        /// <param name="OriName">原始名称</param>
        /// <returns></returns>
        public bool AddNameMap(string OriName)
        {
            // Maps the name to itself, for names that need no renaming.
            if (OriName.Trim().Length == 0) return false;
            if (!m_dicNameMap.ContainsKey(OriName))
            {
                m_dicNameMap.Add(OriName, OriName);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 是否包含当前名称？
        /// </summary>
        /// <param name="OriName"></param>
        /// <returns></returns>
        public bool Contains(string OriName)
        {
            return (m_dicNameMap.ContainsKey(OriName));
        }
        /// <summary>
        /// 图层索引（根据源名称搜索目标名称）
        /// </summary>
        /// <param name="originName"></param>
        /// <returns></returns>
        public string this[string originName]
        {
            // Throws KeyNotFoundException for a name that was never added.
            get { return m_dicNameMap[originName]; }
        }
    }//#endof NameMap
}
