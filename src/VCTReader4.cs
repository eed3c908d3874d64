/*
 * Imports a VCT file into an ArcGIS workspace in two passes. ReadData walks the file once, section
 * by section. It copies the records of each feature code or attribute table into their own
 * temporary .dat file, with a matching .idx file of "bsm,line,position" entries. DicTempFiles
 * remembers where each writer stopped, so a later run of the same code can be appended. Exe then
 * picks a spatial reference, creates the feature dataset, and ExecuteExport rebuilds each selected
 * layer from those files and inserts features through insert cursors. ClearResource deletes the
 * temporary folder when Exe or GetSpatialReference finishes, on success or failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;

namespace VCTBiz
{
    /// <summary>
    /// State kept across calls: the base class's forward-only line reader, CurYSDM, DicTempFiles,
    /// the domain bounds and the temporary folder. Exe and GetSpatialReference both run ReadData
    /// from the start of the file and remove the temporary folder in their finally blocks, so the
    /// temporary files exist only while one of those calls is running.
    /// </summary>
    public class VCTReader4 : VCTReader
    {
        /// <summary>
        /// The base constructor receives the VCT path. The temporary folder is that same path with
        /// its extension replaced, so data\a.vct gives data\a.TMP next to the source file. The
        /// folder is not created here; ReadData creates it if it is missing.
        /// </summary>
        public VCTReader4(string vctfile)
            : base(vctfile)
        {
            TMPFilePath = Path.ChangeExtension(vctfile, ".TMP"); //存放临时文件的文件夹
            // Keys are the paths of temporary files written during this run. Values hold a
            // writer's CurrentLine and CurrentPosition as they stood at its last close, so a later
            // writer on the same file can continue counting from there. An entry also marks the
            // file as already started in this run.
            DicTempFiles = new Dictionary<string, KeyValuePair<long, long>>();
        }
        /// <summary>
        /// 设置对范围
        /// </summary>
        /// <param name="XMin">X最小值</param>
        /// <param name="XMax">X最大值</param>
        /// <param name="YMin">Y最小值</param>
        /// <param name="YMax">Y最大值</param>
        public void SetDoMain(double XMin, double XMax, double YMin, double YMax)
        {

            // The bounds are only stored here. Exe passes them to SetDomain on the chosen spatial
            // reference after reading, so they must be set before Exe runs to take effect.
            // GetSpatialReference does not apply them.
            xMin = XMin;
            yMin = YMin;
            xMax = XMax;
            yMax = YMax;
        }
        /// <summary>
        /// Defaults when SetDoMain is never called: both minimums start at 0 and both maximums at
        /// 1e16. Exe applies all four to the spatial reference it selects.
        /// </summary>
        double xMin;
        double yMin;
        double xMax = 10000000000000000;
        double yMax = 10000000000000000;

        /// <summary>
        /// 临时文件及其写入位置（行号，位置）
        /// </summary>
        private Dictionary<string, KeyValuePair<long, long>> DicTempFiles;

        #region 属性
        /// <summary>
        /// 要导入的图层列表
        /// </summary>
        public List<string> InputLyers
        {
            // ExecuteExport tests each layer's upper-cased LayerName against this list with
            // Contains, so entries must be upper case to match. The backing field starts null and
            // has to be assigned before Exe. With null, the first layer check throws, the catch in
            // ExecuteExport only logs it, and no layer is imported.
            get
            {
                return _inputLayers;
            }
            set
            {
                _inputLayers = value;
            }
        }

        private List<string> _inputLayers;

        /// <summary>
        /// 临时文件目录
        /// </summary>
        public string TMPFilePath = string.Empty;
        #endregion

        #region 读取数据
        /// <summary>
        /// 执行导入
        /// </summary>
        public override bool Exe()
        {

            // Order of work: read everything into temporary files, choose the spatial reference,
            // create the dataset, then export the layers. There is no catch, so an exception from
            // any step reaches the caller after the finally clause has run. False comes back when
            // ReadData fails or when Canceled is seen at one of the checks.
            try
            {
                ShowProgress("正在读取VCT...", -1, -1);
                if (ReadData() == false)
                    return false;
                if (Canceled) return false;

                // setDH becomes true when a zone number was found but the derived reference came
                // back unknown. In that case, and when no zone number gave a reference, the
                // header's own unit, scale and meridian are used instead.
                bool setDH = false;
                // Only the first key that falls into one of the two ranges is used; the break
                // stops the loop there. Empty keys are skipped. A key that does not parse leaves
                // tmpdh at 0, which matches neither range. The number 24 is also outside both
                // ranges.
                int tmpdh = 0;
                foreach (string sdh in DicDH.Keys)
                {
                    if (sdh != "")
                    {
                        tmpdh = 0;
                        int.TryParse(sdh, out tmpdh);
                        // For numbers 12 to 23 the meridian argument is tmpdh*6-3, and 50000 is
                        // passed as the scale. For example, 20 gives 20*6-3 = 117.
                        if (tmpdh > 11 && tmpdh < 24)
                        {
                            m_SpatialRef = ExportSpatialReference(ESRI.ArcGIS.esriSystem.esriUnits.esriMeters, 50000, tmpdh * 6 - 3, true);
                            setDH = m_SpatialRef is IUnknownCoordinateSystem;
                            break;
                        }
                        else if (tmpdh > 24 && tmpdh < 46)
                        {
                            // For numbers 25 to 45 the meridian argument is tmpdh*3, and 10000 is
                            // passed as the scale. For example, 39 gives 39*3 = 117, the same
                            // meridian as 20 in the other range.
                            m_SpatialRef = ExportSpatialReference(ESRI.ArcGIS.esriSystem.esriUnits.esriMeters, 10000, tmpdh * 3, true);
                            setDH = m_SpatialRef is IUnknownCoordinateSystem;
                            break;
                        }
                    }
                }
                // This branch is taken when no DicDH key matched a range, or when the match
                // produced an unknown coordinate system. It uses the unit, scale, meridian and
                // zone flag held in the m_ fields instead of a zone number.
                if (setDH || m_SpatialRef == null)
                {
                    m_SpatialRef = ExportSpatialReference(m_Unit, m_Scale, m_Meridinan, m_bHasZoneNum);
                }
                // Last attempt, only for decimal degrees. When the call above returned null, the
                // reference is requested again with scale 0, meridian 0 and the zone flag off.
                if (m_SpatialRef == null && m_Unit == ESRI.ArcGIS.esriSystem.esriUnits.esriDecimalDegrees)
                {
                    m_SpatialRef = ExportSpatialReference(m_Unit, 0, 0, false);
                }
                // SetDomain takes XMin, XMax, YMin, YMax, the same order that SetDoMain accepts.
                // The domain is applied after the choice, so whichever of the three paths produced
                // m_SpatialRef receives the bounds. If m_SpatialRef is still null here, the call
                // throws and Exe leaves through its finally block.
                m_SpatialRef.SetDomain(xMin, xMax, yMin, yMax);

                RecError();
                //创建数据集
                if (FeatureDataset.Length > 0)
                {
                    // When an export reference is set, the dataset is created with it. The Export
                    // methods tag each geometry with m_SpatialRef and then project it to
                    // m_ExportSpatialRef, so the shapes end up in the same reference as the
                    // dataset that holds them.
                    if (m_ExportSpatialRef != null)
                    {
                        m_FeatDataset = CreateFeatureDataset(Workspace, FeatureDataset, m_ExportSpatialRef);
                    }
                    else
                    {
                        m_FeatDataset = CreateFeatureDataset(Workspace, FeatureDataset, m_SpatialRef);
                    }
                }

                if (Canceled) return false;

                //导入数据
                if (!ExecuteExport()) return false;

            }
            finally
            {
                // Runs on every exit path, including the early returns and exceptions, so the
                // temporary folder is removed whatever happened. A failure to delete is only
                // reported through ShowProgress.
                ClearResource();
            }
            return true;
        }

        /// <summary>
        /// Performs the same full read as Exe, including writing every temporary file, and then
        /// runs the zone selection and deletes the files again. It does not apply the SetDoMain
        /// bounds and does not create or export anything. Returns null when reading fails or
        /// Canceled is set.
        /// </summary>
        public ISpatialReference GetSpatialReference()
        {


            try
            {
                if (ReadData() == false)
                    return null;

                if (Canceled) return null;


                // Same zone-number selection and fallbacks as in Exe. The two copies have to be
                // changed together, or the reference returned here will differ from the one Exe
                // uses to import.
                bool setDH = false;
                int tmpdh = 0;
                foreach (string sdh in DicDH.Keys)
                {
                    if (sdh != "")
                    {
                        tmpdh = 0;
                        int.TryParse(sdh, out tmpdh);
                        if (tmpdh > 11 && tmpdh < 24)
                        {
                            m_SpatialRef = ExportSpatialReference(ESRI.ArcGIS.esriSystem.esriUnits.esriMeters, 50000, tmpdh * 6 - 3, true);
                            setDH = m_SpatialRef is IUnknownCoordinateSystem;
                            break;
                        }
                        else if (tmpdh > 24 && tmpdh < 46)
                        {
                            m_SpatialRef = ExportSpatialReference(ESRI.ArcGIS.esriSystem.esriUnits.esriMeters, 10000, tmpdh * 3, true);
                            setDH = m_SpatialRef is IUnknownCoordinateSystem;
                            break;
                        }
                    }
                }
                if (setDH || m_SpatialRef == null)
                {
                    m_SpatialRef = ExportSpatialReference(m_Unit, m_Scale, m_Meridinan, m_bHasZoneNum);
                }
                if (m_SpatialRef == null && m_Unit == ESRI.ArcGIS.esriSystem.esriUnits.esriDecimalDegrees)
                {
                    m_SpatialRef = ExportSpatialReference(m_Unit, 0, 0, false);
                }
                return m_SpatialRef;
            }
            finally
            {
                ClearResource();
            }

        }
        /// <summary>
        /// 读取VCT数据，分图层存放在临时文件夹中
        /// </summary>
        /// <returns></returns>
        public override bool ReadData()
        {
            // The section readers share one forward-only line reader, so they must run in the
            // order the sections appear in the file. Each reader skips ahead to its own BEGIN
            // marker from where the previous one stopped. If a section is missing, its scan uses
            // up the rest of the input and returns false, and the read stops there.
            try
            {
                // GetTmpFileName builds every temporary path inside this folder, so it has to
                // exist before the first section reader opens a FileWriter.
                if (Directory.Exists(TMPFilePath) == false)
                {
                    Directory.CreateDirectory(TMPFilePath);
                }


                //读取VCT头文件
                if (ReadVCTHead() == false) return false;
                // A Canceled check sits between every pair of sections, so a cancel takes effect
                // at the next section boundary. Most section readers also check it per record.
                if (Canceled) return false;
                //读取要素类型代码
                if (ReadVCTFeatureCode() == false) return false;
                if (Canceled) return false;
                //读取属性结构
                if (ReadVCTTableStructNew() == false) return false;
                if (Canceled) return false;

                //分图层读取各个要素数据描述
                if (ReadVCTPoint() == false) return false;
                if (Canceled) return false;
                if (ReadVCTLine() == false) return false;
                if (Canceled) return false;
                if (ReadVCTPolygon() == false) return false;
                if (Canceled) return false;
                if (ReadVCTAnnotation() == false) return false;
                if (Canceled) return false;
                if (ReadVCTAttribute() == false) return false;

                return true;

            }
            catch (Exception e)
            {
                // The section readers catch and report their own errors. Only exceptions raised
                // outside them reach this catch, for example from Directory.CreateDirectory, and
                // they are turned into a message and false.
                ShowProgress(e.Message, -1, -1);
                return false;
            }
        }

        /// <summary>
        /// Copies each point record into P&lt;ysdm&gt;.dat and writes one index entry per record
        /// into P&lt;ysdm&gt;.idx. A pair of writers stays open for a run of records with the same
        /// code. When the code changes, the pair is closed, its counters are stored in
        /// DicTempFiles, and the pair for the new code is opened. Files that code already started
        /// earlier in this run are reused.
        /// </summary>
        protected override bool ReadVCTPoint()
        {
            try
            {
                // "-1" is a starting value that makes the first record's code differ from CurYSDM,
                // so the first pair of writers gets opened.
                CurYSDM = "-1";
                bool startread = false;
                string sline = string.Empty;
                // Lines before POINTBEGIN are skipped. The comparison is on the upper-cased line,
                // so "PointBegin" or "pointbegin" also match.
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "POINTBEGIN")
                    {
                        startread = true;
                        break;
                    }
                }
                if (!startread)
                {
                    ShowProgress("PointBegin部分丢失", -1, -1);
                    return false;
                }
                string bsm = string.Empty;
                string ysdm = string.Empty;
                FileWriter dataFile = null;
                FileWriter indexFile = null;
                IList<double> Xys = new List<double>();
                double dh = 0;
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "POINTEND")
                    {
                        break;
                    }
                    // A point record is five lines: identifier, feature code, two further lines,
                    // and a coordinate line. The first value on the coordinate line is passed to
                    // RecDH.
                    bsm = sline;
                    ReadLine(out sline);
                    ysdm = sline;
                    // Files are switched only when the code changes. A run of same-code records
                    // therefore keeps one pair of open writers instead of reopening them for each
                    // record.
                    if (ysdm != CurYSDM)
                    {
                        CurYSDM = ysdm;
                        if (dataFile != null)
                        {
                            dataFile.Close();
                            // Storing the counters at close is what lets a later run of the same
                            // code, further down the section, continue line and position numbering
                            // from where this run stopped.
                            if (!DicTempFiles.ContainsKey(dataFile.File))
                            {
                                DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                            }
                        }
                        if (indexFile != null)
                        {
                            indexFile.Close();
                            if (!DicTempFiles.ContainsKey(indexFile.File))
                            {
                                DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                            }
                        }

                        string tmpfile = GetTmpFileName(CurYSDM, "P", ".idx");//获取对应的临时文件
                        long tmpposition = 0;
                        long tmpline = 0;
                        // The index writer is reopened with true when its file already has an
                        // entry, but its own counters are not restored. Index lines only record
                        // the data writer's counters, so the index writer's own numbering never
                        // appears in the output.
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            indexFile = new FileWriter(tmpfile, true);
                        }
                        else
                        {
                            indexFile = new FileWriter(tmpfile, false);
                        }

                        tmpfile = GetTmpFileName(CurYSDM, "P", ".dat");//获取对应的临时文件
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            // Restoring CurrentLine and CurrentPosition on the reopened data
                            // writer makes the index entries for appended records continue from
                            // the end of the earlier run rather than restarting at zero.
                            tmpline = DicTempFiles[tmpfile].Key;
                            tmpposition = DicTempFiles[tmpfile].Value;
                            dataFile = new FileWriter(tmpfile, true);
                            dataFile.CurrentLine = tmpline;
                            dataFile.CurrentPosition = tmpposition;
                        }
                        else
                        {
                            dataFile = new FileWriter(tmpfile, false);
                        }
                    }
                    dataFile.WriteLine(bsm);
                    // The entry is written after bsm has been written to the data file. It
                    // therefore records the data writer's counters as they stand just after that
                    // line. FindBSMFromIdxFile later matches entries on the first comma field
                    // only.
                    indexFile.WriteLine(string.Format("{0},{1},{2}", bsm, dataFile.CurrentLine, dataFile.CurrentPosition));
                    dataFile.WriteLine(ysdm);
                    ReadLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadLine(out sline);
                    dataFile.WriteLine(sline);
                    // If GetSubDouble leaves Xys without values for this line, Xys[0] throws. The
                    // catch below then reports it and the whole point section returns false, which
                    // ends ReadData.
                    GetSubDouble(sline, m_Delimiter, Xys);
                    dh = Xys[0];
                    RecDH(ref dh);
                }
                // After POINTEND, or at the end of the input, the writers still open for the last
                // code are closed and recorded. Without this step, the last code's counters would
                // be missing from DicTempFiles and its last buffered lines might not be written
                // out.
                if (dataFile != null)
                {
                    dataFile.Close();
                    if (!DicTempFiles.ContainsKey(dataFile.File))
                    {
                        DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                    }
                }
                if (indexFile != null)
                {
                    indexFile.Close();
                    if (!DicTempFiles.ContainsKey(indexFile.File))
                    {
                        DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                    }
                }
            }
            catch (Exception e)
            {
                ShowProgress("Point部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same grouping into L&lt;ysdm&gt;.dat and L&lt;ysdm&gt;.idx as ReadVCTPoint, but the
        /// record length varies. The fifth line is a vertex count, and that many coordinate lines
        /// follow. Each of them is copied and has its first value passed to RecDH.
        /// </summary>
        protected override bool ReadVCTLine()
        {
            try
            {
                CurYSDM = "-1";
                bool startread = false;
                string sline = string.Empty;
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "LINEBEGIN")
                    {
                        startread = true;
                        break;
                    }
                }
                if (!startread)
                {
                    ShowProgress("LineBegin部分丢失", -1, -1);
                    return false;
                }
                string bsm = string.Empty;
                string ysdm = string.Empty;
                int pointCount = 0;
                FileWriter indexFile = null;
                FileWriter dataFile = null;
                IList<double> Xys = new List<double>();
                double dh = 0;
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "LINEEND")
                    {
                        break;
                    }
                    // Unlike the point reader, the line reader checks Canceled once per record, so
                    // a cancel can stop it partway through the section. It returns false without
                    // closing the current writers.
                    if (Canceled) return false;
                    bsm = sline;
                    ReadLine(out sline);
                    ysdm = sline;
                    if (ysdm != CurYSDM)
                    {
                        CurYSDM = ysdm;
                        if (dataFile != null)
                        {
                            dataFile.Close();
                            if (!DicTempFiles.ContainsKey(dataFile.File))
                            {
                                DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                            }
                        }
                        if (indexFile != null)
                        {
                            indexFile.Close();
                            if (!DicTempFiles.ContainsKey(indexFile.File))
                            {
                                DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                            }
                        }

                        string tmpfile = GetTmpFileName(CurYSDM, "L", ".idx");//获取对应的临时文件
                        long tmpposition = 0;
                        long tmpline = 0;
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            indexFile = new FileWriter(tmpfile, true);
                        }
                        else
                        {
                            indexFile = new FileWriter(tmpfile, false);
                        }
                        tmpfile = GetTmpFileName(CurYSDM, "L", ".dat");//获取对应的临时文件
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            tmpline = DicTempFiles[tmpfile].Key;
                            tmpposition = DicTempFiles[tmpfile].Value;
                            dataFile = new FileWriter(tmpfile, true);
                            dataFile.CurrentLine = tmpline;
                            dataFile.CurrentPosition = tmpposition;
                        }
                        else
                        {
                            dataFile = new FileWriter(tmpfile, false);
                        }
                    }
                    dataFile.WriteLine(bsm);
                    indexFile.WriteLine(string.Format("{0},{1},{2}", bsm, dataFile.CurrentLine, dataFile.CurrentPosition));
                    dataFile.WriteLine(ysdm);
                    ReadLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadLine(out sline);
                    dataFile.WriteLine(sline);
                    // The fifth line sets how many coordinate lines follow. For example, a count
                    // of 3 makes the record occupy 5 + 3 = 8 lines in the data file. A count of 0
                    // or below makes the loop run zero times, so no coordinate lines are copied.
                    pointCount = ToInteger32(sline);
                    for (int i = 0; i < pointCount; i++)
                    {
                        ReadLine(out sline);
                        dataFile.WriteLine(sline);
                        GetSubDouble(sline, m_Delimiter, Xys);
                        dh = Xys[0];
                        RecDH(ref dh);
                    }
                }
                if (dataFile != null)
                {
                    dataFile.Close();
                    if (!DicTempFiles.ContainsKey(dataFile.File))
                    {
                        DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                    }
                }
                if (indexFile != null)
                {
                    indexFile.Close();
                    if (!DicTempFiles.ContainsKey(indexFile.File))
                    {
                        DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                    }
                }
            }
            catch (Exception e)
            {
                ShowProgress("Line部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prefix Y. Each record is: bsm, code, one line, a coordinate line whose first value feeds
        /// RecDH and which later becomes the label point, a count of boundary ids, and then the
        /// lines holding those ids. bsm is parsed to an int and written back with ToString, so the
        /// data and index files hold the parsed value rather than the raw text.
        /// </summary>
        protected override bool ReadVCTPolygon()
        {
            try
            {
                CurYSDM = "-1";
                bool startread = false;
                string sline = string.Empty;
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "POLYGONBEGIN")
                    {
                        startread = true;
                        break;
                    }
                }
                if (!startread)
                {
                    ShowProgress("PolygonBegin部分丢失", -1, -1);
                    return false;
                }
                int bsm = -1;
                string ysdm = string.Empty;
                int lineCount = -1;
                double dh = 0;
                IList<double> Xys = new List<double>();
                FileWriter dataFile = null;
                FileWriter indexFile = null;
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "POLYGONEND")
                    {
                        break;
                    }
                    if (Canceled) return false;
                    // Annotation records also parse bsm; point and line records keep the raw text.
                    // This matters for FindBSMFromIdxFile, which compares index entries as text.
                    bsm = ToInteger32(sline);
                    ReadLine(out sline);
                    ysdm = sline;
                    if (ysdm != CurYSDM)
                    {
                        CurYSDM = ysdm;
                        if (dataFile != null)
                        {
                            dataFile.Close();
                            if (!DicTempFiles.ContainsKey(dataFile.File))
                            {
                                DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                            }
                        }
                        if (indexFile != null)
                        {
                            indexFile.Close();
                            if (!DicTempFiles.ContainsKey(indexFile.File))
                            {
                                DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                            }
                        }
                        string tmpfile = GetTmpFileName(CurYSDM, "Y", ".idx");//获取对应的临时文件
                        long tmpposition = 0;
                        long tmpline = 0;
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            indexFile = new FileWriter(tmpfile, true);
                        }
                        else
                        {
                            indexFile = new FileWriter(tmpfile, false);
                        }

                        tmpfile = GetTmpFileName(CurYSDM, "Y", ".dat");//获取对应的临时文件
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            tmpline = DicTempFiles[tmpfile].Key;
                            tmpposition = DicTempFiles[tmpfile].Value;
                            dataFile = new FileWriter(tmpfile, true);
                            dataFile.CurrentLine = tmpline;
                            dataFile.CurrentPosition = tmpposition;
                        }
                        else
                        {
                            dataFile = new FileWriter(tmpfile, false);
                        }
                    }
                    dataFile.WriteLine(bsm.ToString());
                    indexFile.WriteLine(string.Format("{0},{1},{2}", bsm, dataFile.CurrentLine, dataFile.CurrentPosition));
                    dataFile.WriteLine(ysdm);
                    ReadLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadLine(out sline);
                    dataFile.WriteLine(sline);
                    GetSubDouble(sline, m_Delimiter, Xys);
                    dh = Xys[0];
                    RecDH(ref dh);
                    ReadLine(out sline);
                    dataFile.WriteLine(sline);
                    lineCount = ToInteger32(sline);
                    // Boundary ids are read eight per line, so the number of id lines is the count
                    // rounded up to the next multiple of eight, divided by eight. For example, 17
                    // ids give (17+7)/8 = 3 lines, 8 give 1, and 0 give 0. ReadPolygonFile uses
                    // the same formula, so the two must change together.
                    for (int i = 0; i < (lineCount + 7) / 8; i++)
                    {
                        ReadLine(out sline);
                        dataFile.WriteLine(sline);
                    }
                }

                if (dataFile != null)
                {
                    dataFile.Close();
                    if (!DicTempFiles.ContainsKey(dataFile.File))
                    {
                        DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                    }
                }
                if (indexFile != null)
                {
                    indexFile.Close();
                    if (!DicTempFiles.ContainsKey(indexFile.File))
                    {
                        DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                    }
                }
            }
            catch (Exception e)
            {
                ShowProgress("Polygon部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prefix A. Every line after bsm is read with ReadNextLine instead of ReadLine. A record
        /// is eleven lines long, and the last one is the position line whose first value goes to
        /// RecDH.
        /// </summary>
        protected override bool ReadVCTAnnotation()
        {
            try
            {
                CurYSDM = "-1";
                bool startread = false;
                string sline = string.Empty;
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "ANNOTATIONBEGIN")
                    {
                        startread = true;
                        break;
                    }
                }
                if (!startread)
                {
                    ShowProgress("AnnotationBegin部分丢失", -1, -1);
                    return false;
                }
                int bsm = -1;
                string ysdm = string.Empty;

                double dh = 0;
                IList<double> Xys = new List<double>();
                FileWriter dataFile = null;
                FileWriter indexFile = null;
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "ANNOTATIONEND")
                    {
                        break;
                    }
                    if (Canceled) return false;
                    bsm = ToInteger32(sline);
                    // ReadAnnoFile reads the temporary file back with ReadNextLine and the same
                    // eleven-line layout. A change to the number of lines here has to be matched
                    // there.
                    ReadNextLine(out sline);
                    ysdm = sline;
                    if (ysdm != CurYSDM)
                    {
                        CurYSDM = ysdm;
                        if (dataFile != null)
                        {
                            dataFile.Close();
                            if (!DicTempFiles.ContainsKey(dataFile.File))
                            {
                                DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                            }
                        }
                        if (indexFile != null)
                        {
                            indexFile.Close();
                            if (!DicTempFiles.ContainsKey(indexFile.File))
                            {
                                DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                            }
                        }



                        string tmpfile = GetTmpFileName(CurYSDM, "A", ".idx");//获取对应的临时文件
                        long tmpposition = 0;
                        long tmpline = 0;
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            indexFile = new FileWriter(tmpfile, true);
                        }
                        else
                        {
                            indexFile = new FileWriter(tmpfile, false);
                        }

                        tmpfile = GetTmpFileName(CurYSDM, "A", ".dat");//获取对应的临时文件
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            tmpline = DicTempFiles[tmpfile].Key;
                            tmpposition = DicTempFiles[tmpfile].Value;
                            dataFile = new FileWriter(tmpfile, true);
                            dataFile.CurrentLine = tmpline;
                            dataFile.CurrentPosition = tmpposition;
                        }
                        else
                        {
                            dataFile = new FileWriter(tmpfile, false);
                        }
                    }
                    dataFile.WriteLine(bsm.ToString());
                    indexFile.WriteLine(string.Format("{0},{1},{2}", bsm, dataFile.CurrentLine, dataFile.CurrentPosition));
                    dataFile.WriteLine(ysdm);
                    ReadNextLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadNextLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadNextLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadNextLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadNextLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadNextLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadNextLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadNextLine(out sline);
                    dataFile.WriteLine(sline);
                    ReadNextLine(out sline);
                    dataFile.WriteLine(sline);
                    GetSubDouble(sline, m_Delimiter, Xys);
                    dh = Xys[0];
                    RecDH(ref dh);
                }

                if (dataFile != null)
                {
                    dataFile.Close();
                    if (!DicTempFiles.ContainsKey(dataFile.File))
                    {
                        DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                    }
                }
                if (indexFile != null)
                {
                    indexFile.Close();
                    if (!DicTempFiles.ContainsKey(indexFile.File))
                    {
                        DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                    }
                }
            }
            catch (Exception e)
            {
                ShowProgress("Annotation部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inside the attribute section, each table starts with its name line. The reader for that
        /// table consumes lines up to its TABLEEND, and then this loop reads the next name.
        /// </summary>
        protected override bool ReadVCTAttribute()
        {

            try
            {
                bool startread = false;
                string sline = string.Empty;
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "ATTRIBUTEBEGIN")
                    {
                        startread = true;
                        break;
                    }
                }
                if (!startread)
                {
                    ShowProgress("AttributeBegin部分丢失", -1, -1);
                    return false;
                }
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "ATTRIBUTEEND")
                    {
                        break;
                    }
                    // The table named ZJ, compared upper-cased, goes to ReadAnnoAttribute, which
                    // splits its rows by code. Every other name is upper-cased and becomes part of
                    // that table's temporary file name.
                    if (sline.ToUpper() == "ZJ")
                    {
                        ReadAnnoAttribute();
                    }
                    else
                    {
                        string tablename = sline.ToUpper();
                        ReadTableAttribute(tablename);
                        // Canceled is checked after each non-ZJ table only. ReadTableAttribute
                        // returns without an error flag, so a failed table does not stop this
                        // loop.
                        if (Canceled) return false;
                    }

                }
            }
            catch (Exception e)
            {
                ShowProgress("Attribute部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取属性（非注记）
        /// </summary>
        /// <param name="tableName">属性的类型名称</param>
        protected override void ReadTableAttribute(string tableName)
        {

            // Copies each row of one attribute table into <name>.dat and indexes it by its first
            // field in <name>.idx. The writers open on the first row, so an empty table creates no
            // files, and the ExecuteExport* methods later treat the layer as empty because the
            // attribute file is missing. A table name seen again in this run resumes both files
            // from the counters in DicTempFiles.
            FileWriter dataFile = null;
            FileWriter indexFile = null;

            try
            {

                string bsm = string.Empty;
                string sline = string.Empty;
                IList<string> Fields = new List<string>();

                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                    if (Canceled) return;
                    if (indexFile == null)
                    {
                        long tmpline = 0;
                        long tmpposition = 0;
                        string tmpfile = GetTmpFileName(tableName, "", ".idx");//获取对应的临时文件
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            tmpline = DicTempFiles[tmpfile].Key;
                            tmpposition = DicTempFiles[tmpfile].Value;
                            indexFile = new FileWriter(tmpfile, true);
                            indexFile.CurrentLine = tmpline;
                            indexFile.CurrentPosition = tmpposition;
                        }
                        else
                        {
                            indexFile = new FileWriter(tmpfile, false);
                            // The (0,0) entry is a placeholder that is overwritten at close. It
                            // also sends a second table with the same name in this run down the
                            // resume branch.
                            DicTempFiles.Add(tmpfile, new KeyValuePair<long, long>(0, 0));
                        }
                    }
                    if (dataFile == null)
                    {
                        long tmpline = 0;
                        long tmpposition = 0;
                        string tmpfile = GetTmpFileName(tableName, "", ".dat");//获取对应的临时文件
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            tmpline = DicTempFiles[tmpfile].Key;
                            tmpposition = DicTempFiles[tmpfile].Value;
                            dataFile = new FileWriter(tmpfile, true);
                            dataFile.CurrentLine = tmpline;
                            dataFile.CurrentPosition = tmpposition;
                        }
                        else
                        {
                            dataFile = new FileWriter(tmpfile, false);
                            DicTempFiles.Add(tmpfile, new KeyValuePair<long, long>(0, 0));
                        }
                    }


                    // The first delimited field is the index key. The whole raw line is written to
                    // the data file, not the split fields, so each exporter splits the row again
                    // with m_Delimiter.
                    GetSubString(sline, m_Delimiter, Fields);
                    bsm = Fields[0];
                    dataFile.WriteLine(sline);
                    indexFile.WriteLine(string.Format("{0},{1},{2}", bsm, dataFile.CurrentLine, dataFile.CurrentPosition));
                }
                if (dataFile != null)
                {
                    dataFile.Close();
                    if (!DicTempFiles.ContainsKey(dataFile.File))
                    {
                        DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                    }
                }
                if (indexFile != null)
                {
                    indexFile.Close();
                    if (!DicTempFiles.ContainsKey(indexFile.File))
                    {
                        DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                    }
                }
            }
            catch (Exception e)
            {
                // The error is only reported. The method returns nothing, so ReadVCTAttribute
                // cannot tell that this table failed.
                ShowProgress("读取" + tableName + "属性错误" + e.Message, -1, -1);
            }
        }

        /// <summary>
        /// 读取注记属性
        /// </summary>
        protected override void ReadAnnoAttribute()
        {
            // Splits the ZJ table by the code found in each row. Rows go to <ysdm>.dat with no
            // prefix and are indexed by their bsm in <ysdm>.idx, using the same change-of-code
            // switching as the geometry readers. ExecuteExportAnno later finds these files by
            // layer.YSDM. Canceled is not checked inside this loop.
            FileWriter dataFile = null;
            FileWriter indexFile = null;

            try
            {
                CurYSDM = "-1";
                string sline = string.Empty;
                int bsm = -1;
                string ysdm = string.Empty;
                while (ReadLine(out sline))
                {
                    if (sline.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                    // bsm and ysdm are both taken from the row by helper methods. The row itself
                    // is copied unchanged, so ReadAttributeFile and ExportAnno can parse it again
                    // later.
                    bsm = GetBsmFromAttriLine(sline);
                    ysdm = GetYsdmFromAttriLine(sline);
                    if (ysdm != CurYSDM)
                    {
                        CurYSDM = ysdm;
                        if (dataFile != null)
                        {
                            dataFile.Close();
                            if (!DicTempFiles.ContainsKey(dataFile.File))
                            {
                                DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                            }
                        }
                        if (indexFile != null)
                        {
                            indexFile.Close();
                            if (!DicTempFiles.ContainsKey(indexFile.File))
                            {
                                DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                            }
                        }


                        string tmpfile = GetTmpFileName(CurYSDM, "", ".idx");//获取对应的临时文件
                        long tmpposition = 0;
                        long tmpline = 0;
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            indexFile = new FileWriter(tmpfile, true);
                        }
                        else
                        {
                            indexFile = new FileWriter(tmpfile, false);
                        }

                        tmpfile = GetTmpFileName(CurYSDM, "", ".dat");//获取对应的临时文件
                        if (DicTempFiles.ContainsKey(tmpfile))
                        {
                            tmpline = DicTempFiles[tmpfile].Key;
                            tmpposition = DicTempFiles[tmpfile].Value;
                            dataFile = new FileWriter(tmpfile, true);
                            dataFile.CurrentLine = tmpline;
                            dataFile.CurrentPosition = tmpposition;
                        }
                        else
                        {
                            dataFile = new FileWriter(tmpfile, false);
                        }

                    }
                    dataFile.WriteLine(sline);
                    indexFile.WriteLine(string.Format("{0},{1},{2}", bsm, dataFile.CurrentLine, dataFile.CurrentPosition));
                }
                if (dataFile != null)
                {
                    dataFile.Close();
                    if (!DicTempFiles.ContainsKey(dataFile.File))
                    {
                        DicTempFiles.Add(dataFile.File, new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[dataFile.File] = new KeyValuePair<long, long>(dataFile.CurrentLine, dataFile.CurrentPosition);
                    }
                }
                if (indexFile != null)
                {
                    indexFile.Close();
                    if (!DicTempFiles.ContainsKey(indexFile.File))
                    {
                        DicTempFiles.Add(indexFile.File, new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[indexFile.File] = new KeyValuePair<long, long>(indexFile.CurrentLine, indexFile.CurrentPosition);
                    }
                }
            }
            catch (Exception e)
            {
                ShowProgress("读取注记属性错误" + e.Message, -1, -1);
            }
        }
        #endregion

        #region 资源管理
        /// <summary>
        /// The base cleanup runs first. Then each file in the folder is deleted, and finally the
        /// folder itself. Any exception, such as a file still held open, is only reported, and
        /// whatever was not deleted by then stays on disk.
        /// </summary>
        protected override void ClearResource()
        {
            try
            {
                base.ClearResource();

                //删除临时文件
                if (Directory.Exists(TMPFilePath))
                {
                    string[] files = Directory.GetFiles(TMPFilePath);
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                    // The recursive flag also removes any subfolders. GetTmpFileName never creates
                    // subfolders, but this still lets the delete succeed if one exists.
                    Directory.Delete(TMPFilePath, true);
                }
            }
            catch (Exception e)
            {
                ShowProgress("清理内存出错：" + e.Message, -1, -1);
            }
        }

        #endregion

        #region 内部处理
        /// <summary>
        /// 获取临时文件名
        /// </summary>
        string GetTmpFileName(string ysdm, string prefix, string extension)
        {
            // The name is prefix, code and extension joined with nothing between them. For
            // example, "L", "ABC" and ".idx" give LABC.idx inside TMPFilePath. Attribute tables
            // and ZJ codes both use an empty prefix, so they share one set of names in the folder.
            string tmpfilename = prefix + ysdm + extension;
            string tmpfile = Path.Combine(TMPFilePath, tmpfilename);
            string baseDir = Path.GetFullPath(TMPFilePath);
            // The trailing separator keeps a sibling folder such as a.TMP2 from passing the prefix
            // test for a.TMP.
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(tmpfile);
            // A name whose resolved path leaves the folder, for example a code containing ".."
            // segments, is rejected with InvalidDataException. So is a name that resolves to the
            // folder itself, for example when all three parts are empty. The comparison ignores
            // case.
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || fullPath.Length <= baseDir.Length)
            {
                throw new InvalidDataException("临时文件名无效：" + tmpfilename);
            }
            return tmpfile;
        }


        /// <summary>
        /// 读取要素类文件
        /// </summary>
        bool ReadPointFile(string file, string ysdm, ref IDictionary<int, MyPoint> dicPoints)
        {

            // Reads P<ysdm>.dat back into dicPoints, keyed by the parsed bsm, and decodes the file
            // as GB2312. For a repeated bsm, the first point is kept and the later ones are only
            // logged.
            try
            {

                dicPoints.Clear();

                string sline = string.Empty;
                int bsm = -1;
                double x = 0d;
                double y = 0d;
                IList<double> Xys = new List<double>();

                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr, out sline))
                    {
                        // The first line of a record gives the key. The next four reads pass over
                        // the code and two further lines and stop on the coordinate line, matching
                        // the five-line layout written by ReadVCTPoint.
                        bsm = ToInteger32(sline);

                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        GetSubDouble(sline, m_Delimiter, Xys);
                        // X and Y are the first two values of the coordinate line. If Xys holds
                        // fewer than two, the index throws and the catch ends the whole read with
                        // false.
                        x = Xys[0];
                        y = Xys[1];
                        MyPoint pPoint = new MyPoint(x, y);
                        if (!dicPoints.ContainsKey(bsm))
                        {
                            dicPoints.Add(bsm, pPoint);
                        }
                        else
                        {
                            ShowProgress("LOG同一类点要素标识码重复，重复的值为" + bsm, -1, -1);
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception e)
            {
                ShowProgress("Point部分错误:" + e.Message, -1, -1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 读取线要素类文件
        /// </summary>
        bool ReadLineFile(string file, string ysdm, ref IDictionary<int, MyLine> dicLines)
        {
            // Builds one MyLine per record from its coordinate lines, keyed by bsm. Duplicate keys
            // keep the first line. The caller's dictionary is cleared first, so only this file's
            // lines are left in it.
            try
            {
                dicLines.Clear();

                string sline = string.Empty;
                int bsm = 0;
                int pointCount = 0;
                IList<double> Xys = new List<double>();


                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr, out sline))
                    {
                        bsm = ToInteger32(sline);

                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        pointCount = ToInteger32(sline);
                        MyLine pLine = new MyLine();
                        for (int i = 0; i < pointCount; i++)
                        {
                            ReadLine(sr, out sline);
                            GetSubDouble(sline, m_Delimiter, Xys);
                            // A coordinate line is used only when it holds exactly two values. A
                            // line with three values, for example, is logged and left out whole
                            // rather than cut down to X and Y.
                            if (Xys.Count == 2)
                            {
                                pLine.Add(new MyPoint(Xys[0], Xys[1]));
                            }
                            else
                            {
                                ShowProgress("LOG标识码为" + bsm + "的线要素坐标维数有误 " + sline, -1, -1);
                            }

                        }
                        if (!dicLines.ContainsKey(bsm))
                        {
                            dicLines.Add(bsm, pLine);
                        }
                        else
                        {
                            ShowProgress("LOG同一类线要素标识码重复，重复的值为" + bsm, -1, -1);
                        }

                    }
                    sr.Close();
                }
            }
            catch (Exception e)
            {
                ShowProgress("Line部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取构面的索引文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="ysdm"></param>
        /// <param name="dicPolygons"></param>
        /// <returns></returns>
        bool ReadPolygonFile(string file, string ysdm, ref IDictionary<int, MyPolygon> dicPolygons)
        {
            // Rebuilds each polygon as its list of boundary ids plus the point from its coordinate
            // line. RecTopo1 is called for every polygon-and-boundary pair, using the ysdm passed
            // in. The ids keep their sign here; the export code applies Math.Abs when it looks
            // lines up.
            try
            {
                string sline = string.Empty;
                int bsm = 0;
                int lineCount = 0;
                IList<double> Xys = new List<double>();
                IList<string> Bsms = new List<string>();
                dicPolygons.Clear();
                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr, out sline))
                    {
                        bsm = ToInteger32(sline);

                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        GetSubDouble(sline, m_Delimiter, Xys);
                        MyPoint pPoint = new MyPoint(Xys[0], Xys[1]);
                        ReadLine(sr, out sline);
                        lineCount = ToInteger32(sline);
                        IList<int> lineBsms = new List<int>(lineCount);
                        // Every field on the id lines is added, so the count only decides how many
                        // lines are read, not how many ids are kept. For example, 10 ids mean 2
                        // lines are read.
                        for (int i = 0; i < (lineCount + 7) / 8; i++)
                        {
                            ReadLine(sr, out sline);
                            GetSubString(sline, m_Delimiter, Bsms);
                            foreach (string bsmstr in Bsms)
                            {
                                int tmpbsm = ToInteger32(bsmstr);
                                lineBsms.Add(tmpbsm);
                                // RecTopo1 is called once for each id as it is parsed, before the
                                // polygon is added. A polygon whose bsm is a duplicate and gets
                                // dropped below has still been passed to RecTopo1.
                                RecTopo1(bsm, ysdm, tmpbsm);
                            }
                        }
                        MyPolygon polygon = new MyPolygon(lineBsms, pPoint);
                        if (!dicPolygons.ContainsKey(bsm))
                        {
                            dicPolygons.Add(bsm, polygon);
                        }
                        else
                        {
                            ShowProgress("LOG同一类面要素标识码重复，重复的值为" + bsm, -1, -1);
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception e)
            {
                ShowProgress("Polygon部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取注记要素类文件
        /// </summary>
        bool ReadAnnoFile(string file, string ysdm, ref IDictionary<int, MyAnno> dicAnnos)
        {
            // Parses the eleven-line records written by ReadVCTAnnotation into MyAnno objects
            // keyed by bsm, checking Canceled before and after each record.
            try
            {
                dicAnnos.Clear();

                string sline = string.Empty;
                int bsm = 0;
                string fontName = string.Empty;
                string color = string.Empty;
                string bxx = string.Empty;
                double fontSize = 0;
                double interval = 0;
                string content = string.Empty;
                IList<double> Xys = new List<double>();

                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr, out sline))
                    {
                        if (Canceled) return false;
                        bsm = ToInteger32(sline);
                        ReadNextLine(sr, out sline);
                        ysdm = sline;
                        ReadNextLine(sr, out sline);
                        ReadNextLine(sr, out sline);
                        fontName = sline;
                        ReadNextLine(sr, out sline);
                        color = sline;
                        ReadNextLine(sr, out sline);
                        bxx = sline;
                        ReadNextLine(sr, out sline);
                        fontSize = ToDouble(sline);
                        ReadNextLine(sr, out sline);
                        interval = ToDouble(sline);
                        ReadNextLine(sr, out sline);
                        content = sline;
                        ReadNextLine(sr, out sline);
                        ToInteger32(sline);
                        ReadNextLine(sr, out sline);
                        GetSubDouble(sline, m_Delimiter, Xys);
                        // At least three values are required, and the first three build the
                        // AnnoPoint. A shorter position line aborts the whole file with false, so
                        // none of the layer's annotations are exported.
                        if (Xys.Count < 3)
                        {
                            ShowProgress("VCT注记部分格式错误！该行应该为注记位置的描述，实际为：" + sline, -1, -1);
                            return false;
                        }
                        if (Canceled) return false;

                        AnnoPoint pPoint = new AnnoPoint(Xys[0], Xys[1], Xys[2]);
                        MyAnno pAnno = new MyAnno(fontName, color, bxx, fontSize, interval, content, pPoint);
                        if (!dicAnnos.ContainsKey(bsm))
                        {
                            dicAnnos.Add(bsm, pAnno);
                        }
                        else
                        {
                            ShowProgress("LOG同一类注记要素标识码重复，重复的值为" + bsm, -1, -1);
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception e)
            {
                ShowProgress("Annotation部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读取属性文件
        /// </summary>
        bool ReadAttributeFile(string file, ref IDictionary<int, string> dicAttris)
        {
            // Maps each attribute row to its bsm. For a repeated bsm the first row is kept, and
            // rows for which GetBsmFromAttriLine gives -1 are dropped. ExportLine2 and ExportPoly2
            // look rows up in this dictionary instead of reading the attribute file in step with
            // the geometry.
            try
            {
                dicAttris.Clear();

                string sline = string.Empty;
                int bsm = 0;
                
                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr, out sline))
                    {
                        if (Canceled) return false;

                        bsm = GetBsmFromAttriLine(sline);
                        // The -1 test and the ContainsKey test are applied together, so a
                        // duplicate or an unreadable id is dropped without any log message.
                        if (bsm != -1 && !dicAttris.ContainsKey(bsm))
                        {
                            dicAttris.Add(bsm, sline);
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception e)
            {
                ShowProgress("Attribute部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A filtered version of ReadLineFile. A null listBSM reads every line. Otherwise, only
        /// records whose bsm is in the list become a MyLine. ExportPoly2 calls it once per batch
        /// with that batch's boundary ids.
        /// </summary>
        bool ReadLineFile(string file, string ysdm, ref IDictionary<int, MyLine> dicLines, ref List<int> listBSM)
        {
            try
            {
                dicLines.Clear();

                string sline = string.Empty;
                int bsm = 0;
                int pointCount = 0;
                IList<double> Xys = new List<double>();
                bool needRead = false;
                MyLine pLine = null;

                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr, out sline))
                    {
                        bsm = ToInteger32(sline);
                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        ReadLine(sr, out sline);
                        pointCount = ToInteger32(sline);
                        // A skipped record still has its coordinate lines read. Only the parsing
                        // and the MyLine are left out.
                        needRead = listBSM == null || listBSM.Contains(bsm);
                        if (needRead)
                            pLine = new MyLine();
                        // This loop runs even when needRead is false. Without it the reader would
                        // stay inside the skipped record and read its coordinate lines as the next
                        // record's bsm.
                        for (int i = 0; i < pointCount; i++)
                        {
                            ReadLine(sr, out sline);
                            if (needRead)
                            {
                                GetSubDouble(sline, m_Delimiter, Xys);
                                if (Xys.Count == 2)
                                {
                                    pLine.Add(new MyPoint(Xys[0], Xys[1]));
                                }
                                else
                                {
                                    ShowProgress("LOG标识码为" + bsm + "的线要素坐标维数有误 " + sline, -1, -1);
                                }
                            }


                        }
                        if (needRead)
                        {
                            if (!dicLines.ContainsKey(bsm))
                            {
                                dicLines.Add(bsm, pLine);
                            }
                            else
                            {
                                ShowProgress("LOG同一类线要素标识码重复，重复的值为" + bsm, -1, -1);
                            }
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception e)
            {
                ShowProgress("Line部分错误:" + e.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 执行导入
        /// </summary>
        bool ExecuteExport()
        {
            // Returns false only when Canceled is seen. An exception is reported by the catch,
            // stops the remaining layers, and still leads to true.
            try
            {
                if (Canceled) return false;

                //按图层导入数据
                foreach (MyLayer layer in m_LayerStructs.Values)
                {
                    if (Canceled) return false;
                    // Layers missing from InputLyers are skipped before StartImport, so no import
                    // events are raised for them.
                    if (!_inputLayers.Contains(layer.LayerName.ToUpper()))
                        continue;
                    DateTime start = DateTime.Now;
                    bool import = false;
                    // With OnlyMapedLayer set, a layer is imported only when a LayerMap entry
                    // names it as SourceLayer. The names are compared case-sensitively. A null
                    // LayerMap imports nothing in that mode.
                    if (OnlyMapedLayer)
                    {
                        if (LayerMap != null)
                        {
                            foreach (MyLayerMap lm in LayerMap)
                            {
                                if (layer.LayerName == lm.SourceLayer)
                                {
                                    import = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        //otherwise current layer, please just import it.
                        import = true;
                    }

                    if (import)
                    {
                        // Both hooks run after StartImport, and either one can set Cancel. A veto
                        // from either reports FinishImport with zero counts and moves on to the
                        // next layer.
                        StartImport(GetTargetLayerName(layer.LayerName), 1);

                        //此处增加调用导入前事件，允许其他程序根据字段名称再一次操作一下
                        BeforeLayerImpArgs cancelled = new BeforeLayerImpArgs();
                        BeforeLayerImport(GetTargetLayerName(layer.LayerName), cancelled);
                        if (cancelled.Cancel == true)
                        {
                            //如果应用程序返回跳过，本图层不导入
                            import = false;
                        }

                        // CheckLayerField receives the MyLayer itself, so it can inspect the
                        // layer's field definitions. It runs even when BeforeLayerImport has
                        // already vetoed the layer.
                        LayerCheckArgs layerCheck = new LayerCheckArgs();
                        layerCheck.layer = layer;
                        CheckLayerField(layer.LayerName, layerCheck);
                        if (layerCheck.Cancel == true)
                        {
                            //如果应用程序返回跳过，本图层不导入
                            import = false;
                        }
                        //导入
                        if (import == false)
                        {
                            FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                            continue;
                        }



                        // Lines and polygons use the "2" variants. Lines read their geometry from
                        // the data file record by record against an attribute dictionary in
                        // memory. Polygons load their boundary lines batch by batch instead of all
                        // at once.
                        if (layer.LayerType == EnumLayerType.enumLayerTypePoint)
                        {
                            ExecuteExportPoint(layer);
                        }
                        else if (layer.LayerType == EnumLayerType.enumLayerTypeLine)
                        {
                            ExecuteExportLine2(layer);
                        }
                        else if (layer.LayerType == EnumLayerType.enumLayerTypePolygon)
                        {
                            ExecuteExportPolygon2(layer);
                        }
                        else if (layer.LayerType == EnumLayerType.enumLayerTypeAnnotation)
                        {
                            ExecuteExportAnno(layer);
                        }
                        //释放导入时占用的内存
                        GCCollect();
                    }

                }

            }
            catch (Exception e)
            {
                ShowProgress(e.Message, -1, -1);
            }
            // Reached after the loop or after the catch, so a logged exception still leads to
            // true.
            return true;
        }

        /// <summary>
        /// 导入要素
        /// </summary>
        /// <param name="layer">要导入的图层</param>
        void ExecuteExportPoint(MyLayer layer)
        {
            // Both the P data file and the layer's attribute file must exist. If either is
            // missing, the layer is marked not found and skipped without a FinishImport call.
            IDictionary<int, MyPoint> dicPoints = null;
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriName = layer.AttriName;
                DateTime start = DateTime.Now;
                string dataFile = GetTmpFileName(ysdm, "P", ".dat");//存放点的文件名
                string attriFile = GetTmpFileName(attriName, "", ".dat");//存放属性的文件名
                // The attribute file is found through AttriName, which has to equal the
                // upper-cased table name that ReadVCTAttribute used when it wrote the file.
                if (!File.Exists(dataFile) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                dicPoints = new Dictionary<int, MyPoint>();
                if (ReadPointFile(dataFile, ysdm, ref dicPoints) == false)
                {
                    return;
                }
                int count = dicPoints.Count;
                // ImportEmpty lets a layer with no points still get a feature class. ExportPoint
                // then returns false at its zero-count check without inserting anything or calling
                // FinishImport.
                if (count > 0 || ImportEmpty)
                {
                    pFeatureClass = CreateFeatureClass(layer, m_Workspace, m_FeatDataset);
                }
                else
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                if (pFeatureClass != null)
                {
                    layer.IsFinded = true;
                    ExportPoint(attriFile, attriName, pFeatureClass, ref dicPoints);

                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                }
            }
            catch (Exception e)
            {
                ShowProgress(e.Message, -1, -1);
            }
            finally
            {
                // Clearing the dictionary in finally releases the point objects before
                // ExecuteExport calls GCCollect.
                if (dicPoints != null)
                {
                    dicPoints.Clear();
                    dicPoints = null;
                }
            }
        }

        void ExecuteExportLine(MyLayer layer)
        {
            // Loads every line of the layer into memory and then drives the insert from the
            // attribute file through ExportLine. ExecuteExportLine2 does the opposite, holding the
            // attributes in memory and reading the line data file as it goes.
            IDictionary<int, MyLine> dicLines = null;
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriName = layer.AttriName;
                DateTime start = DateTime.Now;
                string dataFile = GetTmpFileName(ysdm, "L", ".dat");//存放线的文件名
                string attriFile = GetTmpFileName(attriName, "", ".dat");//存放属性的文件名
                if (!File.Exists(dataFile) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                dicLines = new Dictionary<int, MyLine>();
                if (ReadLineFile(dataFile, ysdm, ref dicLines) == false)
                {
                    return;
                }
                int count = dicLines.Count;
                // Unlike the point variant, the empty case does not return here. pFeatureClass
                // stays null, so the else branch below also reports FinishImport with zero counts.
                if (count > 0 || ImportEmpty)
                {
                    pFeatureClass = CreateFeatureClass(layer, m_Workspace, m_FeatDataset);
                }
                else
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                }
                if (pFeatureClass != null)
                {
                    layer.IsFinded = true;
                    ExportLine(attriFile, attriName, pFeatureClass, ref dicLines);
                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                }
            }
            catch (Exception e)
            {
                ShowProgress(e.Message, -1, -1);
            }
            finally
            {
                if (dicLines != null)
                {
                    dicLines.Clear();
                    dicLines = null;
                }
            }
        }

        void ExecuteExportPolygon(MyLayer layer)
        {
            // Polygons are built by ExportPoly from their boundary ids and a single line data
            // file. That file is located through one sample boundary id, and the whole file is
            // loaded into memory. ExecuteExportPolygon2 is the form that loads lines in batches.
            IDictionary<int, MyPolygon> dicPolygons = null;
            IDictionary<int, MyLine> dicLines = null;
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriName = layer.AttriName;
                DateTime start = DateTime.Now;
                string dataFile = GetTmpFileName(ysdm, "Y", ".dat");//存放构面的信息文件名
                string attriFile = GetTmpFileName(attriName, "", ".dat");//存放属性的文件名

                if (!File.Exists(dataFile) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                dicPolygons = new Dictionary<int, MyPolygon>();
                if (ReadPolygonFile(dataFile, ysdm, ref dicPolygons) == false)
                {
                    return;
                }
                int count = dicPolygons.Count;
                if (count > 0 || ImportEmpty)
                {
                    pFeatureClass = CreateFeatureClass(layer, m_Workspace, m_FeatDataset);
                }
                else
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                }

                if (pFeatureClass != null)
                {
                    layer.IsFinded = true;

                    //查找构面线层
                    string lineLayer = GetLineLayer(layer.LayerName);
                    // Boundary lines are looked for first in the layer that GetLineLayer names for
                    // this polygon layer, matched by exact LayerName. If there is no such layer or
                    // no match, the polygon layer's own code is kept.
                    string lineysdm = ysdm;
                    if (lineLayer != "")
                    {
                        foreach (MyLayer ml in m_LayerStructs.Values)
                        {
                            if (ml.LayerName == lineLayer)
                            {
                                lineysdm = ml.YSDM;
                                break;
                            }
                        }
                    }

                    // Reached with count 0 only when ImportEmpty created a class for an empty
                    // layer. That class stays empty, and no FinishImport is reported on this
                    // route.
                    if (count == 0)
                    {
                        //本文件为空，跳过该文件，以免出现错误
                        return;
                    }

                    //取第一个不为0的要素来做例子
                    int bsm = 0;
                    // The sample is the first non-zero first-boundary id in dictionary order. Only
                    // the first id of each polygon is examined, and a polygon whose first id is 0
                    // lets the search move on to the next polygon.
                    foreach (int lyr in dicPolygons.Keys)
                    {
                        if (dicPolygons[lyr].BsmList.Count > 0)
                        {
                            bsm = dicPolygons[lyr].BsmList[0];
                            if (bsm != 0) break;
                        }
                    }
                    // Ids can be negative in the polygon records, so the absolute value is used
                    // for the lookup; for example, -15 searches the index for 15. If every
                    // examined id is 0, the method returns without exporting.
                    bsm = Math.Abs(bsm);

                    if (bsm == 0)
                    {
                        return;
                    }

                    bool find = false;
                    //先找线层
                    string idxfile = GetTmpFileName(lineysdm, "L", ".idx");
                    if (File.Exists(idxfile))
                    {
                        find = FindBSMFromIdxFile(idxfile, bsm);
                    }
                    //如果没有找到，则逐个查找L数据
                    if (!find)
                    {
                        // In Directory.GetFiles a "?" can match zero or one character. The length
                        // test therefore keeps only names of exactly eleven characters: "L"
                        // followed by a ten-character code.
                        string[] allfiles = Directory.GetFiles(TMPFilePath, "L??????????.idx", SearchOption.TopDirectoryOnly);
                        foreach (string f in allfiles)
                        {
                            if (Path.GetFileNameWithoutExtension(f).Length == 11)
                            {

                                find = FindBSMFromIdxFile(f, bsm);
                                if (find)
                                {
                                    idxfile = f;
                                    break;
                                }
                            }
                        }
                    }
                    if (!find)
                    {
                        return;
                    }

                    // Only the line file that holds the sample id is loaded. Boundaries of this
                    // layer stored in any other line file are not available to ExportPoly.
                    string linedatafile = Path.ChangeExtension(idxfile, ".dat");
                    dicLines = new Dictionary<int, MyLine>();
                    ReadLineFile(linedatafile, "", ref dicLines);

                    ExportPoly(attriFile, attriName, pFeatureClass, ref dicPolygons, ref dicLines);
                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                }
            }
            catch (Exception e)
            {
                ShowProgress(e.Message, -1, -1);
            }
            finally
            {
                if (dicPolygons != null)
                {
                    dicPolygons.Clear();
                    dicPolygons = null;
                }
                if (dicLines != null)
                {
                    dicLines.Clear();
                    dicLines = null;
                }
            }
        }

        void ExecuteExportAnno(MyLayer layer)
        {
            // An annotation class needs a sample MyAnno to be created, so there is no ImportEmpty
            // branch here. A layer with no annotations is always skipped.
            IDictionary<int, MyAnno> dicAnnos = null;
            try
            {
                // The attribute file is named by YSDM, not AttriName, because ReadAnnoAttribute
                // splits the ZJ table into files by the code found in each row.
                string dataFile = GetTmpFileName(layer.YSDM, "A", ".dat");//存放注记的文件名
                string attriFile = GetTmpFileName(layer.YSDM, "", ".dat");//存放属性的文件名
                if (!File.Exists(dataFile) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                string ysdm = layer.YSDM;
                string attriName = layer.AttriName;
                DateTime start = DateTime.Now;

                dicAnnos = new Dictionary<int, MyAnno>();
                if (ReadAnnoFile(dataFile, ysdm, ref dicAnnos) == false)
                {
                    return;
                }
                int count = dicAnnos.Count;
                IFeatureClass pFeatureClass = null;

                // The first entry enumerated from the dictionary is passed to
                // CreateAnnoFeatureClass as the sample, along with the layer's fields and its
                // target name.
                if (count > 0)
                {
                    MyAnno pAnno = null;
                    foreach (int key in dicAnnos.Keys)
                    {
                        pAnno = dicAnnos[key];
                        break;
                    }

                    IList<MyField> fields = layer.Fields;
                    string layerName = GetTargetLayerName(layer.LayerName);
                    pFeatureClass = CreateAnnoFeatureClass(m_Workspace, layerName, fields, pAnno);
                }
                else
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                }

                if (pFeatureClass != null)
                {
                    layer.IsFinded = true;
                    ExportAnno(attriFile, attriName, pFeatureClass, ref dicAnnos);
                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                }
            }
            catch (Exception e)
            {
                ShowProgress(e.Message, -1, -1);
            }
            finally
            {
                if (dicAnnos != null)
                {
                    dicAnnos.Clear();
                    dicAnnos = null;
                }
            }

        }

        void ExecuteExportLine2(MyLayer layer)
        {
            // Attributes are loaded into a dictionary, and ExportLine2 reads the line data file
            // one record at a time. Only one MyLine's vertices are held at a time, while every
            // attribute row stays in memory until the finally block.
            IDictionary<int, string> dicAttris = null;
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriName = layer.AttriName;
                DateTime start = DateTime.Now;

                string dataFile = GetTmpFileName(ysdm, "L", ".dat");//存放线的文件名
                string attriFile = GetTmpFileName(attriName, "", ".dat");//存放属性的文件名
                if (!File.Exists(dataFile) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                dicAttris = new Dictionary<int, string>();
                if (ReadAttributeFile(attriFile, ref dicAttris) == false)
                {
                    return;
                }
                // The layer counts as empty when the attribute file yields no usable rows, no
                // matter how many line records the data file holds.
                int count = dicAttris.Count;
                if (count > 0 || ImportEmpty)
                {
                    pFeatureClass = CreateFeatureClass(layer, m_Workspace, m_FeatDataset);
                }
                else
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                }

                if (pFeatureClass != null)
                {
                    layer.IsFinded = true;
                    ExportLine2(dataFile, attriName, pFeatureClass, ref dicAttris);
                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                }
            }
            catch (Exception e)
            {
                ShowProgress(e.Message, -1, -1);
            }
            finally
            {
                if (dicAttris != null)
                {
                    dicAttris.Clear();
                    dicAttris = null;
                }
            }
        }
        void ExecuteExportPolygon2(MyLayer layer)
        {
            // Reads the layer's polygons and finds a line data file that holds their boundaries.
            // It then hands both files to ExportPoly2 along with a batch count based on the size
            // of the line file. The search for the line file tries the mapped line layer, then the
            // polygon layer's own code, then every eleven-character L index file.
            IDictionary<int, MyPolygon> dicPolygons = null;
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriName = layer.AttriName;
                DateTime start = DateTime.Now;

                string dataFile = GetTmpFileName(ysdm, "Y", ".dat");//存放构面的信息文件名
                string attriFile = GetTmpFileName(attriName, "", ".dat");//存放属性的文件名

                if (!File.Exists(dataFile) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                dicPolygons = new Dictionary<int, MyPolygon>();
                if (ReadPolygonFile(dataFile, ysdm, ref dicPolygons) == false)
                {
                    return;
                }
                int count = dicPolygons.Count;
                // As in the point variant, the empty case returns at once unless ImportEmpty is
                // set.
                if (count > 0 || ImportEmpty)
                {
                    pFeatureClass = CreateFeatureClass(layer, m_Workspace, m_FeatDataset);
                }
                else
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                if (pFeatureClass != null)
                {
                    layer.IsFinded = true;

                    //查找构面线层
                    string lineLayer = GetLineLayer(layer.LayerName);
                    string lineysdm = ysdm;
                    // The mapped line layer is found by exact LayerName. Its YSDM selects the
                    // first index file to search.
                    if (lineLayer != "")
                    {
                        foreach (MyLayer ml in m_LayerStructs.Values)
                        {
                            if (ml.LayerName == lineLayer)
                            {
                                lineysdm = ml.YSDM;
                                break;
                            }
                        }
                    }

                    // count is 0 here only when ImportEmpty created a class for an empty layer.
                    // FinishImport then reports zero counts, and the class stays empty.
                    if (count == 0)
                    {
                        //本文件为空，跳过该文件，以免出现错误
                        FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                        return;
                    }

                    //取第一个不为0的要素来做例子
                    int bsm = 0;
                    foreach (int lyr in dicPolygons.Keys)
                    {
                        // Same sampling rule as ExecuteExportPolygon: the first polygon whose
                        // first boundary id is non-zero supplies the id that is searched for in
                        // the index files.
                        if (dicPolygons[lyr].BsmList.Count > 0)
                        {
                            bsm = dicPolygons[lyr].BsmList[0];
                            if (bsm != 0) break;
                        }
                    }
                    bsm = Math.Abs(bsm);

                    if (bsm == 0)
                    {
                        FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - start);
                        return;
                    }

                    bool find = false;
                    //先找线层
                    string idxfile = GetTmpFileName(lineysdm, "L", ".idx");
                    // FindBSMFromIdxFile does not catch reader errors. An exception while scanning
                    // reaches the catch of this method, which ends the layer with only a message.
                    if (File.Exists(idxfile))
                    {
                        find = FindBSMFromIdxFile(idxfile, bsm);
                    }

                    //先找本地类地物线层
                    if (!find && lineysdm != ysdm)
                    {
                        // Second attempt: the polygon layer's own L index file, tried when the
                        // mapped line layer has a different code. A match here also switches
                        // lineysdm to the polygon code.
                        idxfile = GetTmpFileName(ysdm, "L", ".idx");
                        if (File.Exists(idxfile))
                        {
                            find = FindBSMFromIdxFile(idxfile, bsm);
                            if (find)
                            {
                                lineysdm = ysdm;
                            }
                        }
                    }
                    //如果没有找到，则逐个查找L数据
                    if (!find)
                    {
                        // Last attempt: every top-level L index file with an eleven-character
                        // name, scanned in the order GetFiles returns them. The first file
                        // containing the id is used.
                        string[] allfiles = Directory.GetFiles(TMPFilePath, "L??????????.idx", SearchOption.TopDirectoryOnly);
                        foreach (string f in allfiles)
                        {
                            if (Path.GetFileNameWithoutExtension(f).Length == 11)
                            {
                                find = FindBSMFromIdxFile(f, bsm);
                                if (find)
                                {
                                    idxfile = f;
                                    break;
                                }
                            }
                        }
                    }
                    if (!find)
                    {
                        ShowProgress(layer.LayerName + "未找到构面的线层", -1, -1);
                        return;
                    }

                    string linedatafile = Path.ChangeExtension(idxfile, ".dat");

                    // The batch count is the line file size in whole megabytes divided by 80,
                    // rounded up. For example, 250 MB gives ceil(3.125) = 4 batches, and 80 MB
                    // gives 1. A file under 1 MB, or a size that cannot be read, gives 0, which
                    // becomes 1.
                    int size = GetFileSize(linedatafile);
                    int ImpCount = (int)Math.Ceiling(size / 80.0);
                    if (ImpCount == 0)
                        ImpCount = 1;
                    ExportPoly2(attriFile, linedatafile, attriName, pFeatureClass, ref dicPolygons, ImpCount);

                }
            }
            catch (Exception e)
            {
                ShowProgress(e.Message, -1, -1);
            }
            finally
            {
                if (dicPolygons != null)
                {
                    dicPolygons.Clear();
                    dicPolygons = null;
                }
            }
        }

        /// <summary>
        /// 导入点要素
        /// </summary>
        bool ExportPoint(string attriFile, string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, MyPoint> dicPoints)
        {
            // The insert is driven by the attribute file: each row's first field is its bsm, which
            // is looked up in dicPoints. Points without a row are never inserted, and rows without
            // a point are logged and skipped. totalCount starts as the number of points and is
            // raised to the number of rows read if that is larger.
            IFeatureCursor featureCursor = null;
            FileReader fr = null;
            try
            {
                string featureclassname = ((IDataset)pFeatureClass).Name;

                if (dicPoints.Count == 0)
                {
                    ShowProgress(attriTable + " 中要素个数为0", -1, -1);
                    return false;
                }

                DateTime startTime = DateTime.Now;
                int totalCount = dicPoints.Count; //总要素个数
                int curCount = 0; //当前要素导入个数
                ShowProgress("", totalCount, 0);

                IList<string> records = new List<string>();
                IList<int> fidx = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int fieldsCount = fields.Count;
                // fidx maps the i-th field of the table definition to the class's field index.
                // Values are written by position, so field i of a row must correspond to
                // definition field i. FindField gives -1 for a name the class does not have.
                for (int i = 0; i < fieldsCount; i++)
                {
                    fidx.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                int fieldsCount2 = -1;
                string strValue = string.Empty;
                // Insert(true) asks for a buffered cursor, so features collect until Flush is
                // called. The finally block releases the cursor through ComReleaser and closes the
                // reader even if the loop throws.
                featureCursor = pFeatureClass.Insert(true);
                IFeatureBuffer featureBuffer = null;
                IPoint pPoint = null;
                int importCount = 0;
                string sline = string.Empty;
                string sRec = string.Empty;
                MyPoint mp = null;
                int bsm = -1;
                string recordLine = string.Empty;
                fr = new FileReader(attriFile);
                while (fr.ReadLine(out recordLine))
                {
                    #region 读取属性
                    curCount++;
                    // Progress is reported every m_TrigerEventCount rows; with 500, that is at
                    // rows 500, 1000, and so on. Every row read counts, including rows that are
                    // skipped later.
                    if (curCount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", totalCount, curCount);
                    }

                    GetSubString(recordLine, m_Delimiter, records);
                    bsm = ToInteger32(records[0]);
                    if (bsm == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + records[0], -1, -1);
                        continue;
                    }
                    #endregion
                    // For a repeated bsm in the attribute file, the same point is looked up again,
                    // so it can be inserted once for each matching row.
                    if (dicPoints.ContainsKey(bsm))
                        mp = dicPoints[bsm];
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素缺少图形描述部分", -1, -1);
                        continue;
                    }
                    pPoint = mp.ToESRIPoint();
                    if (pPoint == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素图形构建失败", -1, -1);
                        continue;
                    }
                    featureBuffer = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        // A point built without a spatial reference gets m_SpatialRef before any
                        // projection. Any failure inside this block leaves the buffer without a
                        // shape, but the insert below is still attempted.
                        if (pPoint.SpatialReference == null)
                        {
                            pPoint.SpatialReference = m_SpatialRef;
                        }
                        if(m_ExportSpatialRef != null)
                        {
                            pPoint.Project(m_ExportSpatialRef);
                        }
                        featureBuffer.Shape = pPoint;
                    }
                    catch { }

                    // Only as many values are written as both the definition and the row have. For
                    // example, a row with 5 fields against 7 defined fields sets the first 5, and
                    // the other 2 keep the buffer's initial values.
                    fieldsCount2 = Math.Min(fieldsCount, records.Count);
                    for (int i = 0; i < fieldsCount2; i++)
                    {
                        strValue = records[i];
                        try
                        {
                            featureBuffer.set_Value(fidx[i], String2Object(strValue, fields[i]));
                        }
                        catch { }
                    }
                    try
                    {
                        featureCursor.InsertFeature(featureBuffer);
                        importCount++;
                    }
                    catch (Exception e)
                    {
                        ShowProgress("LOG标识码为" + bsm + "的要素导入失败：" + e.Message, -1, -1);
                    }
                    // The cursor is flushed every m_FlushCount successful inserts, for example
                    // after 1000, 2000 and so on when it is 1000. The Flush after the loop writes
                    // whatever is left.
                    if (importCount % m_FlushCount == 0)
                        featureCursor.Flush();


                }
                featureCursor.Flush();


                // Raising the total to the number of rows read keeps the reported total at least
                // as large as the number of attempts when the attribute file has more rows than
                // there are points.
                if (totalCount < curCount)
                    totalCount = curCount;
                FinishImport(featureclassname, totalCount, importCount, DateTime.Now - startTime);

                return true;
            }
            catch (Exception e)
            {
                ShowProgress("导入" + attriTable + "出错:" + e.Message, -1, -1);
                return false;
            }
            finally
            {
                if (featureCursor != null)
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                    featureCursor = null;
                }
                if (fr != null)
                {
                    fr.Close();
                }
            }
        }

        /// <summary>
        /// 导入线要素
        /// </summary>
        bool ExportLine(string attriFile, string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, MyLine> dicLines)
        {
            // Same attribute-driven loop as ExportPoint, with each MyLine turned into a polyline
            // through ToESRIPolyline. On failure it reports with progress values 2 and 2 rather
            // than -1.
            IFeatureCursor featureCursor = null;
            FileReader fr = null;
            try
            {
                string featureclassname = ((IDataset)pFeatureClass).Name;

                if (dicLines.Count == 0)
                {
                    ShowProgress(attriTable + " 中要素个数为0", -1, -1);
                    return false;
                }

                DateTime startTime = DateTime.Now;
                int totalCount = dicLines.Count; //总要素个数
                int curCount = 0; //当前要素导入个数
                ShowProgress("", totalCount, 0);
                IList<string> records = new List<string>();
                IList<int> fidx = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int fieldsCount = fields.Count;
                for (int i = 0; i < fieldsCount; i++)
                {
                    fidx.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                int fieldsCount2 = -1;
                featureCursor = pFeatureClass.Insert(true);
                IFeatureBuffer featureBuffer = null;
                IPolyline pLine = null;
                int importCount = 0;
                string sline = string.Empty;
                string sRec = string.Empty;
                int bsm = -1;
                MyLine ml = null;
                string sRecord = string.Empty;

                fr = new FileReader(attriFile);
                while (fr.ReadLine(out sRecord))
                {
                    #region 读取属性
                    curCount++;
                    if (curCount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", totalCount, curCount);
                    }

                    GetSubString(sRecord, m_Delimiter, records);
                    bsm = ToInteger32(records[0]);
                    if (bsm == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + records[0], -1, -1);
                        continue;
                    }
                    #endregion
                    if (dicLines.ContainsKey(bsm))
                        ml = dicLines[bsm];
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素缺少图形描述部分", -1, -1);
                        continue;
                    }
                    // A null polyline from ToESRIPolyline is logged as a failed construction, and
                    // no buffer is created for that row.
                    pLine = ml.ToESRIPolyline();
                    if (pLine == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素图形构建失败", -1, -1);
                        continue;
                    }
                    featureBuffer = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        if (pLine.SpatialReference == null)
                        {
                            pLine.SpatialReference = m_SpatialRef;
                        }
                        if (m_ExportSpatialRef != null)
                        {
                            pLine.Project(m_ExportSpatialRef);
                        }
                        featureBuffer.Shape = pLine;
                    }
                    catch { }
                    fieldsCount2 = Math.Min(fieldsCount, records.Count);
                    string recordStr;
                    for (int i = 0; i < fieldsCount2; i++)
                    {
                        recordStr = records[i];
                        try
                        {
                            featureBuffer.set_Value(fidx[i], String2Object(recordStr, fields[i]));
                        }
                        catch { }
                    }
                    try
                    {
                        featureCursor.InsertFeature(featureBuffer);
                        importCount++;
                    }
                    catch (Exception e)
                    {
                        ShowProgress("LOG标识码为" + bsm + "的要素导入失败：" + e.Message, -1, -1);
                    }

                    if (importCount % m_FlushCount == 0)
                        featureCursor.Flush();
                }
                featureCursor.Flush();
                if (totalCount < curCount)
                    totalCount = curCount;
                FinishImport(featureclassname, totalCount, importCount, DateTime.Now - startTime);
                return true;
            }
            catch (Exception e)
            {
                string info = "导入" + attriTable + "出错:" + e.Message;
                ShowProgress(info, 2, 2);
                return false;
            }
            finally
            {
                if (featureCursor != null)
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                    featureCursor = null;
                }
                if (fr != null)
                {
                    fr.Close();
                }

            }

        }

        /// <summary>
        /// 打开要素类，并执行构面处理
        /// </summary>
        bool ExportPoly(string attriFile, string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, MyPolygon> dicPolygons, ref IDictionary<int, MyLine> dicLines)
        {
            // Like ExportPoint, but each shape is built by ConstructPolygon2 from the polygon's
            // boundary ids and the preloaded dicLines. The extra dictionary is passed as null, and
            // sRecord is passed by reference and included in the failure log.
            IFeatureCursor featureCursor = null;
            FileReader fr = null;
            try
            {
                IPolygon pPolygon = null;
                int importCount = 0;
                string sline = string.Empty;
                string featureclassname = ((IDataset)pFeatureClass).Name;

                DateTime startTime = DateTime.Now;
                int totalCount = dicPolygons.Count;  //总要素个数
                int curCount = 0; //当前要素导入个数
                ShowProgress("", totalCount, 0);

                IList<string> records = new List<string>();
                IList<int> fidx = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int fieldsCount = fields.Count;
                for (int i = 0; i < fieldsCount; i++)
                {
                    fidx.Add(pFeatureClass.FindField(fields[i].FieldName));
                }

                int fieldsCount2 = -1;
                string strValue = string.Empty;
                int bsm = -1;
                MyPolygon mPolygon = null;
                string sRecord = string.Empty;

                featureCursor = pFeatureClass.Insert(true);
                IFeatureBuffer featureBuffer = null;

                fr = new FileReader(attriFile);
                while (fr.ReadLine(out sRecord))
                {
                    #region 读取属性
                    curCount++;
                    if (curCount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", totalCount, curCount);
                    }

                    GetSubString(sRecord, m_Delimiter, records);
                    bsm = ToInteger32(records[0]);
                    if (bsm == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + records[0], -1, -1);
                        continue;
                    }
                    #endregion

                    if (dicPolygons.ContainsKey(bsm))
                        mPolygon = dicPolygons[bsm];
                    else//理论上不会到这一步
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素缺少图形描述", -1, -1);
                        continue;
                    }

                    IDictionary<int, MyLine> tmpLines = null;
                    // sRecord holds the attribute row when it goes in. After a failed
                    // construction, its current contents are written to the log line.
                    pPolygon = ConstructPolygon2(ref mPolygon, ref dicLines, ref tmpLines, ref sRecord);
                    if (pPolygon == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素图形构建失败 " + sRecord, -1, -1);
                        continue;
                    }

                    // With CheckPointCount on, a polygon whose vertex count is above MaxPointCount
                    // is logged and skipped before a buffer is created. A count equal to
                    // MaxPointCount still passes.
                    if (CheckPointCount)
                    {
                        IPointCollection pPointCollection = pPolygon as IPointCollection;
                        if (pPointCollection.PointCount > MaxPointCount)
                        {
                            ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素图形点数超限", -1, -1);
                            continue;
                        }
                    }
                    featureBuffer = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        if (pPolygon.SpatialReference == null)
                        {
                            pPolygon.SpatialReference = m_SpatialRef;
                        }
                        if (m_ExportSpatialRef != null)
                        {
                            pPolygon.Project(m_ExportSpatialRef);
                        }
                        featureBuffer.Shape = pPolygon;
                    }
                    catch { }
                    fieldsCount2 = Math.Min(fieldsCount, records.Count);
                    for (int i = 0; i < fieldsCount2; i++)
                    {
                        strValue = records[i];
                        // Blank or whitespace-only values are not written, so those fields keep
                        // the buffer's initial value instead of receiving whatever String2Object
                        // makes of an empty string.
                        if (strValue.Trim().Length == 0)
                            continue;
                        try
                        {
                            featureBuffer.set_Value(fidx[i], String2Object(strValue, fields[i]));
                        }
                        catch { }
                    }
                    try
                    {
                        featureCursor.InsertFeature(featureBuffer);
                        importCount++;
                    }
                    catch (Exception e)
                    {
                        ShowProgress("LOG" + "标识码为" + bsm + "的要素导入失败：" + e.Message, -1, -1);
                    }
                    if (importCount % m_FlushCount == 0)
                    {
                        featureCursor.Flush();
                    }
                }
                featureCursor.Flush();
                if (totalCount < curCount)
                    totalCount = curCount;
                FinishImport(featureclassname, totalCount, importCount, DateTime.Now - startTime);
                return true;
            }
            catch (Exception e)
            {
                string info = "导入" + attriTable + "失败:" + e.Message;
                ShowProgress(info, 2, 2);
                return false;
            }
            finally
            {
                if (featureCursor != null)
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                    featureCursor = null;
                }
                if (fr != null)
                {
                    fr.Close();
                }
            }
        }

        /// <summary>
        /// 导入注记要素
        /// </summary>
        bool ExportAnno(string attriFile, string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, MyAnno> dicAnnos)
        {
            // Driven by the annotation attribute file like ExportPoint. Each feature's shape comes
            // from a text element set as the buffer's Annotation. Failed inserts are not logged,
            // so the difference between totalCount and importCount is the only trace of them.
            IFeatureCursor featureCursor = null;
            FileReader fr = null;
            try
            {
                int totalCount = dicAnnos.Count;
                int curCount = 0;
                int importCount = 0;
                if (pFeatureClass == null)
                {
                    return false;
                }
                IDataset tmpDataset = pFeatureClass as IDataset;
                string featureclassname = tmpDataset.Name;
                DateTime startTime = DateTime.Now;
                ShowProgress("", totalCount, 0);


                IList<string> records = new List<string>();
                IList<int> fidx = new List<int>();
                // Field definitions always come from the ZJ table, whatever attriTable holds.
                // attriTable is used only in the log messages.
                IList<MyField> fields = m_AttrTables["ZJ"].Fields;
                int fieldsCount = fields.Count;
                for (int i = 0; i < fieldsCount; i++)
                {
                    fidx.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                int fieldsCount2 = -1;
                featureCursor = pFeatureClass.Insert(true);
                IFeatureBuffer featureBuffer = null;
                MyAnno anno = null;
                string sRecord = string.Empty;
                string strValue = string.Empty;
                int bsm = 0;

                ITextElement pTextElement = new TextElementClass();
                ITextSymbol pTextSymbol = new TextSymbolClass();
                IElement pElement = pTextElement as IElement;
                stdole.IFontDisp font = new stdole.StdFontClass() as stdole.IFontDisp;

                fr = new FileReader(attriFile);
                while (fr.ReadLine(out sRecord))
                {
                    #region 读取属性
                    curCount++;
                    if (curCount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", totalCount, curCount);
                    }

                    GetSubString(sRecord, m_Delimiter, records);
                    bsm = ToInteger32(records[0]);
                    if (bsm == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + records[0], -1, -1);
                        continue;
                    }
                    #endregion
                    if (dicAnnos.ContainsKey(bsm))
                        anno = dicAnnos[bsm];
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素缺少图形描述", -1, -1);
                        continue;
                    }
                    // ConstructAnno returns the element to attach, or null with the reason written
                    // into sRecord. That reason then appears in the log line.
                    pElement = ConstructAnno(ref anno, ref sRecord);
                    if (pElement == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素构建失败 " + sRecord, -1, -1);
                        continue;
                    }
                    featureBuffer = pFeatureClass.CreateFeatureBuffer();
                    // The cast needs an annotation feature class. With any other class it throws,
                    // and the outer catch ends the whole layer.
                    IAnnotationFeature annoFeatureBuff = (IAnnotationFeature)featureBuffer;
                    annoFeatureBuff.Annotation = pElement;
                    fieldsCount2 = Math.Min(fieldsCount, records.Count);
                    for (int i = 0; i < fieldsCount2; i++)
                    {
                        strValue = records[i];
                        try
                        {
                            featureBuffer.set_Value(fidx[i], String2Object(strValue, fields[i]));
                        }
                        catch { }
                    }



                    try
                    {
                        featureCursor.InsertFeature(featureBuffer);
                        importCount++;
                    }
                    catch { }
                    // The flush counter counts successful inserts only, the same as in the other
                    // Export methods.
                    if (importCount % m_FlushCount == 0)
                        featureCursor.Flush();
                }
                featureCursor.Flush();
                // Unlike the other Export methods, totalCount is not raised to the number of rows
                // read before it is reported.
                FinishImport(featureclassname, totalCount, importCount, DateTime.Now - startTime);

                return true;
            }
            catch (Exception e)
            {
                string info = "导入注记出错:" + e.Message;
                ShowProgress(info, 2, 2);
                return false;
            }
            finally
            {
                if (featureCursor != null)
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                    featureCursor = null;
                }
                if (fr != null)
                {
                    fr.Close();
                    fr = null;
                }
            }
        }

        /// <summary>
        /// Reads L&lt;ysdm&gt;.dat record by record, rebuilds each line in one reused MyLine, and
        /// attaches the attribute row looked up by bsm. curCount counts line records, while
        /// totalCount is the number of attribute rows, so progress can go past the total.
        /// </summary>
        bool ExportLine2(string dataFile, string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, string> dicAttris)
        {
            IFeatureCursor featureCursor = null;
            FileReader fr = null;
            try
            {
                string featureclassname = ((IDataset)pFeatureClass).Name;

                if (dicAttris.Count == 0)
                {
                    ShowProgress(attriTable + " 中要素个数为0", -1, -1);
                    return false;
                }

                DateTime startTime = DateTime.Now;
                int totalCount = dicAttris.Count; //总要素个数
                int curCount = 0; //当前要素导入个数
                ShowProgress("", totalCount, 0);
                IList<string> records = new List<string>();
                IList<double> xys = new List<double>();
                IList<int> fidx = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int fieldsCount = fields.Count;
                for (int i = 0; i < fieldsCount; i++)
                {
                    fidx.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                int fieldsCount2 = -1;
                featureCursor = pFeatureClass.Insert(true);
                IFeatureBuffer featureBuffer = null;
                IPolyline pLine = null;
                int importCount = 0;
                int bsm = -1;
                MyLine ml = new MyLine();
                string sRecord = string.Empty;
                int count = 0;

                fr = new FileReader(dataFile);
                while (fr.ReadLine(out sRecord))
                {
                    curCount++;
                    if (curCount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", totalCount, curCount);
                    }
                    // Record layout as written by ReadVCTLine: bsm, then three lines that are read
                    // and discarded, then the vertex count on the fifth line, then that many
                    // coordinate lines.
                    bsm = ToInteger32(sRecord);
                    fr.ReadLine(out sRecord);
                    fr.ReadLine(out sRecord);
                    fr.ReadLine(out sRecord);
                    fr.ReadLine(out sRecord);
                    count = ToInteger32(sRecord);
                    // RemoveAll empties the shared MyLine, so vertices from the previous record do
                    // not carry over into this one.
                    ml.RemoveAll();
                    for (int i = 0; i < count; i++)
                    {
                        fr.ReadLine(out sRecord);
                        GetSubDouble(sRecord, m_Delimiter, xys);
                        if (xys.Count == 2)
                        {
                            ml.Add(new MyPoint(xys[0], xys[1]));
                        }
                        else
                        {
                            ShowProgress("LOG标识码为" + bsm + "的线要素坐标维数有误 " + sRecord, -1, -1);
                        }


                    }
                    // The coordinate lines are read before this check, so skipping a record here
                    // leaves the reader on the next record's first line.
                    if (!dicAttris.ContainsKey(bsm))
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素缺少属性", -1, -1);
                        continue;
                    }
                    GetSubString(dicAttris[bsm], m_Delimiter, records);
                    
                    pLine = ml.ToESRIPolyline();
                    if (pLine == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + bsm + "的要素图形构建失败", -1, -1);
                        continue;
                    }
                    featureBuffer = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        if (pLine.SpatialReference == null)
                        {
                            pLine.SpatialReference = m_SpatialRef;
                        }
                        if (m_ExportSpatialRef != null)
                        {
                            pLine.Project(m_ExportSpatialRef);
                        }
                        featureBuffer.Shape = pLine;
                    }
                    catch { }
                    fieldsCount2 = Math.Min(fieldsCount, records.Count);
                    for (int i = 0; i < fieldsCount2; i++)
                    {
                        try
                        {
                            featureBuffer.set_Value(fidx[i], String2Object(records[i], fields[i]));
                        }
                        catch { }
                    }
                    try
                    {
                        featureCursor.InsertFeature(featureBuffer);
                        importCount++;
                    }
                    catch (Exception e)
                    {
                        ShowProgress("LOG标识码为" + bsm + "的要素导入失败：" + e.Message, -1, -1);
                    }

                    if (importCount % m_FlushCount == 0)
                        featureCursor.Flush();
                }
                featureCursor.Flush();
                if (totalCount < curCount)
                    totalCount = curCount;
                FinishImport(featureclassname, totalCount, importCount, DateTime.Now - startTime);
                return true;
            }
            catch (Exception e)
            {
                string info = "导入" + attriTable + "出错:" + e.Message;
                ShowProgress(info, 2, 2);
                return false;
            }
            finally
            {
                if (featureCursor != null)
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                    featureCursor = null;
                }
                if (fr != null)
                {
                    fr.Close();
                }

            }

        }

        /// <summary>
        /// Imports polygons in batches. The polygons are split into about ImpCount groups. For each
        /// group, only the boundary lines it refers to are loaded from lineFile, and then the
        /// group's polygons are built and inserted through one shared cursor. Attribute rows are
        /// loaded once, up front, and matched by polygon bsm.
        /// </summary>
        bool ExportPoly2(string attriFile, string lineFile, string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, MyPolygon> dicPolygons, int ImpCount)
        {
            IDictionary<int, string> dicAttris = null;
            IDictionary<int, MyPolygon> tmpPolygons = null;
            List<IDictionary<int, MyPolygon>> lstPolygons = null;
            IDictionary<int, MyLine> dicLineXtra = null;
            IDictionary<int, MyLine> dicLines = null;
            List<int> lstBSM = null;

            IFeatureCursor featureCursor = null;
            try
            {
                IPolygon pPolygon = null;
                int importCount = 0;
                string sline = string.Empty;
                string sRec = string.Empty;
                string featureclassname = ((IDataset)pFeatureClass).Name;

                DateTime startTime = DateTime.Now;
                int totalCount = dicPolygons.Count;  //总要素个数
                int curCount = 0; //当前要素导入个数
                ShowProgress("", totalCount, 0);

                IList<string> records = new List<string>();
                IList<int> fidx = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int fieldsCount = fields.Count;
                for (int i = 0; i < fieldsCount; i++)
                {
                    fidx.Add(pFeatureClass.FindField(fields[i].FieldName));
                }

                int fieldsCount2 = -1;
                string strValue = string.Empty;
                int bsm = -1;
                MyPolygon mPolygon = null;
                dicAttris = new Dictionary<int, string>();
                // A polygon whose bsm has no attribute row is skipped later, after its geometry
                // has been built and checked.
                ReadAttributeFile(attriFile, ref dicAttris);

                lstPolygons = new List<IDictionary<int, MyPolygon>>();
                dicLines = new Dictionary<int, MyLine>();

                #region 按属性数量批量处理数据
                tmpPolygons = new Dictionary<int, MyPolygon>();
                lstPolygons.Add(tmpPolygons);
                // Each batch receives cnt+1 polygons before a new one starts. For example, 10
                // polygons with ImpCount 4 give cnt 2 and batches of 3, 3, 3 and 1. With 9
                // polygons and ImpCount 4, the third batch fills exactly and an empty fourth batch
                // is added; it reads the line file but builds nothing.
                int cnt = dicPolygons.Count / ImpCount;
                int idx = 0;
                foreach( KeyValuePair<int,MyPolygon> kvp in dicPolygons) 
                {
                    tmpPolygons.Add(kvp);
                    idx++;
                    if (idx > cnt)
                    {
                        idx = 0;
                        tmpPolygons = new Dictionary<int, MyPolygon>();
                        lstPolygons.Add(tmpPolygons);
                    }
                }
                #endregion

                lstBSM = new List<int>();
                featureCursor = pFeatureClass.Insert(true);
                IFeatureBuffer featureBuffer = null;
                foreach(IDictionary<int, MyPolygon> dicPoly in lstPolygons)
                {
                    lstBSM.Clear();

                    #region 准备本次处理所需的全部边线文件
                    // Collects the distinct absolute boundary ids of this batch, leaving out id 0.
                    // This list is the filter handed to ReadLineFile.
                    foreach (MyPolygon py in dicPoly.Values)
                    {
                        foreach (int ib in py.BsmList)
                        {
                            bsm = Math.Abs(ib);
                            if (bsm > 0 && !lstBSM.Contains(bsm))
                                lstBSM.Add(bsm);
                        }
                    }
                    // dicLines is cleared and refilled with just this batch's lines, so polygons
                    // only see boundaries of their own batch.
                    ReadLineFile(lineFile, "", ref dicLines, ref lstBSM);
                    #endregion

                    foreach(int ib in dicPoly.Keys)
                    {
                        curCount++;
                        if (curCount % m_TrigerEventCount == 0)
                        {
                            ShowProgress("", totalCount, curCount);
                        }

                        mPolygon = dicPoly[ib];
                        // dicLineXtra stays null and is passed by reference. sRec is passed by
                        // reference as well, and its contents are added to the failure log line.
                        pPolygon = ConstructPolygon2(ref mPolygon, ref dicLines, ref dicLineXtra, ref sRec);
                        if (pPolygon == null)
                        {
                            ShowProgress("LOG" + attriTable + "标识码为" + ib + "的要素图形构建失败 " + sRec, -1, -1);
                            continue;
                        }

                        if (CheckPointCount)
                        {
                            IPointCollection pPointCollection = pPolygon as IPointCollection;
                            if (pPointCollection.PointCount > MaxPointCount)
                            {
                                ShowProgress("LOG" + attriTable + "标识码为" + ib + "的要素图形点数超限", -1, -1);
                                continue;
                            }
                        }
                        // The attribute lookup comes after construction, so ConstructPolygon2 and
                        // the point-count check also run for polygons that are then skipped for
                        // lacking a row.
                        if (!dicAttris.ContainsKey(ib))
                        {
                            ShowProgress("LOG" + attriTable + "标识码为" + ib + "的要素缺少属性", -1, -1);
                            continue;
                        }
                        sRec = dicAttris[ib];
                        GetSubString(sRec, m_Delimiter, records);
                        featureBuffer = pFeatureClass.CreateFeatureBuffer();
                        try
                        {
                            if (pPolygon.SpatialReference == null)
                            {
                                pPolygon.SpatialReference = m_SpatialRef;
                            }
                            if (m_ExportSpatialRef != null)
                            {
                                pPolygon.Project(m_ExportSpatialRef);
                            }
                            featureBuffer.Shape = pPolygon;
                        }
                        catch { }
                        fieldsCount2 = Math.Min(fieldsCount, records.Count);
                        for (int i = 0; i < fieldsCount2; i++)
                        {
                            strValue = records[i];
                            if (strValue.Trim().Length == 0)
                                continue;
                            try
                            {
                                featureBuffer.set_Value(fidx[i], String2Object(strValue, fields[i]));
                            }
                            catch { }
                        }
                        try
                        {
                            featureCursor.InsertFeature(featureBuffer);
                            importCount++;
                        }
                        catch (Exception e)
                        {
                            ShowProgress("LOG" + "标识码为" + ib + "的要素导入失败：" + e.Message, -1, -1);
                        }
                        if (importCount % m_FlushCount == 0)
                        {
                            featureCursor.Flush();
                        }
                    }

                }
                featureCursor.Flush();
                
                if (totalCount < curCount)
                    totalCount = curCount;
                FinishImport(featureclassname, totalCount, importCount, DateTime.Now - startTime);
                return true;
            }
            catch (Exception e)
            {
                string info = "导入" + attriTable + "失败:" + e.Message;
                ShowProgress(info, 2, 2);
                return false;
            }
            finally
            {
                // Clears every dictionary and list in finally, so the memory held for polygons,
                // lines and attributes is released even when an exception ended the import.
                if (featureCursor != null)
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                    featureCursor = null;
                }
                if (dicAttris != null)
                {
                    dicAttris.Clear();
                    dicAttris = null;
                }
                if (lstPolygons != null)
                {
                    foreach (IDictionary<int, MyPolygon> d1 in lstPolygons)
                    {
                        d1.Clear();
                    }
                    lstPolygons.Clear();
                    lstPolygons = null;
                }
                if (dicLines != null)
                {
                    dicLines.Clear();
                    dicLines = null;
                }
                if (lstBSM != null)
                {
                    lstBSM.Clear();
                    lstBSM = null;
                }
                if (tmpPolygons != null)
                {
                    tmpPolygons.Clear();
                    tmpPolygons = null;
                }
            }

        }

        /// <summary>
        /// Builds a text element at the annotation's location, with text, angle, font name, size,
        /// bold, italic and underline taken from the MyAnno. Any failure returns null and places
        /// the reason in err.
        /// </summary>
        IElement ConstructAnno(ref MyAnno pAnno, ref string err)
        {
            try
            {
                IList<string> records = new List<string>();
                ITextElement pTextElement = new TextElementClass();
                IFormattedTextSymbol pTextSymbol = new TextSymbolClass();
                stdole.IFontDisp font = new stdole.StdFontClass() as stdole.IFontDisp;
                stdole.IFont afont = font as stdole.IFont;


                IElement pElement = pTextElement as IElement;
                IPoint pPoint = pAnno.Location.ToESRIPoint();
                if (pPoint == null)
                {
                    err = "注记位置错误";
                    return null;
                }
                // The spatial reference is handled as in the Export methods, but a failure here is
                // ignored and the point is placed as it is.
                try
                {
                    if (pPoint.SpatialReference == null)
                    {
                        pPoint.SpatialReference = m_SpatialRef;
                    }
                    if (m_ExportSpatialRef != null)
                    {
                        pPoint.Project(m_ExportSpatialRef);
                    }
                }
                catch
                {
                }
                pElement.Geometry = pPoint;

                pTextElement.Text = pAnno.AnnoContent;
                // The angle comes from Location.Rotation on the AnnoPoint that ReadAnnoFile built
                // from the position line.
                pTextSymbol.Angle = pAnno.Location.Rotation;

                try
                {
                    afont.Name = pAnno.FontName;
                }
                catch
                {
                    err = "字体名称错误";
                    return null;
                }
                // A size of 0 is rejected before it is assigned, so ExportAnno logs the annotation
                // as failed rather than inserting zero-size text.
                if (pAnno.FontSize == 0)
                {
                    err = "字体大小为0";
                    return null;
                }
                try
                {

                    afont.Size = (decimal)pAnno.FontSize;
                }
                catch
                {
                    err = "字体大小错误";
                    return null;

                }


                // BXX must split into exactly three fields. For example, the fields "700", "0" and
                // "Y" give bold, upright and underlined text. Any first field other than "700" is
                // not bold, any second field other than "0" is italic, and only "T" or "Y" in the
                // third field underline.
                GetSubString(pAnno.BXX, m_Delimiter, records);
                if (records.Count == 3)
                {
                    if (records[0] == "700")
                    {
                        afont.Bold = true;
                    }
                    else
                    {
                        afont.Bold = false;
                    }
                    if (records[1] == "0")
                    {
                        afont.Italic = false;
                    }
                    else
                    {
                        afont.Italic = true;
                    }
                    if (records[2] == "T" || records[2] == "Y")
                    {
                        afont.Underline = true;
                    }
                    else
                    {
                        afont.Underline = false;
                    }
                }
                else
                {
                    err = "磅数，形状，下划线描述错误";
                    return null;
                }
                // The font is attached after all its properties are set. Each call creates its own
                // TextSymbolClass, so annotations do not share a symbol object.
                pTextSymbol.Font = font;
                pTextElement.Symbol = pTextSymbol;

                return pElement;
            }
            catch (Exception e)
            {
                err = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Scans an index file line by line and returns true at the first entry whose first comma
        /// field equals bsm as decimal text. For example, 15 matches "15,3,120" but not
        /// "015,3,120". Reader exceptions are not caught here; the finally only closes the file.
        /// </summary>
        bool FindBSMFromIdxFile(string idxfile, int bsm)
        {
            FileReader fr = null;
            try
            {
                string key = bsm.ToString();
                fr = new FileReader(idxfile);
                string sline = string.Empty;
                List<string> items = new List<string>();
                while (fr.ReadLine(out sline))
                {
                    // A literal comma is used instead of m_Delimiter because the index lines are
                    // written with string.Format using commas, whatever delimiter the VCT file
                    // uses.
                    GetSubString(sline, ',', items);
                    if (items.Count > 0 && items[0] == key)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                if (fr != null) fr.Close();
            }
            return false;
        }

        /// <summary>
        /// Returns the size in whole megabytes, truncated: a file of 1.9 MB gives 1, and anything
        /// under 1 MB gives 0.
        /// </summary>
        int GetFileSize(string file)
        {
            int size = 0;
            try
            {
                FileInfo fi = new FileInfo(file);
                // Dividing by 1024 twice turns bytes into megabytes. A missing file makes Length
                // throw, and the empty catch then leaves 0, which ExecuteExportPolygon2 turns into
                // a single batch.
                size = (int)(fi.Length / 1024 / 1024);
            }
            catch
            {
            }
            return size;
        }

        #endregion

    }
}
