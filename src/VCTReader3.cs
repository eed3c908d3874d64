/*
 * Converts a VCT text file into geodatabase feature classes in two passes. ReadData walks the
 * file's sections in order and copies each point, line, polygon and annotation record into a
 * per-code .dat file in a temporary directory beside the source, with a matching .idx file of
 * BSM,line,position entries. DicTempFiles remembers each file's last line and position, so a code
 * that reappears later in a section resumes its file. Attribute rows are staged per table, or per
 * code for the ZJ table. Exe then chooses a spatial reference, optionally creates a feature
 * dataset, and ExecuteExport reloads the staged files layer by layer, joins geometry to attribute
 * rows by BSM and inserts features through insert cursors. ClearResource deletes the temporary
 * directory when Exe ends, whether it returns or throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.DataSourcesGDB;
namespace VCTBiz
{
    /// <summary>
    /// 读取VCT3.0
    /// </summary>
    public class VCTReader3 : VCTReader
    {
        /// <summary>
        /// Directory for the intermediate files: the VCT path with its extension replaced, so a
        /// source named roads.vct gets a sibling directory named roads.TMP. ReadData creates it and
        /// ClearResource deletes it together with everything inside.
        /// </summary>
        public string TMPFilePath = string.Empty;
        /// <summary>
        /// Maps each temporary file's full path to the pair (line count, position) its writer
        /// reported when it was last closed. The presence of a key is what makes later code reopen
        /// that file with the second FileWriter argument set to true. For .dat files the pair is
        /// also copied back onto the new writer, so offsets written to the index continue from
        /// where the file ended. All section readers share this map; the P, L, Y and A prefixes
        /// keep the names for one code apart, so P20.dat and L20.dat are separate entries.
        /// </summary>
        Dictionary<string, KeyValuePair<long,long>> DicTempFiles;
        /// <summary>
        /// Derives the temporary directory from the VCT path before anything is read. The directory
        /// itself is created later by ReadData, and the file map starts empty for each reader
        /// instance.
        /// </summary>
        public VCTReader3(string vctfile)
            : base(vctfile)
        {
            TMPFilePath = Path.ChangeExtension(vctfile, ".TMP");
            DicTempFiles = new Dictionary<string, KeyValuePair<long, long>>();
        }

        /// <summary>
        /// Runs the whole conversion: ReadData stages every section into temporary files, a spatial
        /// reference is chosen, the optional feature dataset is created, and ExecuteExport writes
        /// the layers. A failed read or a cancellation returns false. Once ExecuteExport has run
        /// the result is true whatever it reports. Exceptions are not caught here, but the finally
        /// block always calls ClearResource, so the staged files exist only for the duration of
        /// this call.
        /// </summary>
        public override bool Exe()
        {
            try
            {

                ShowProgress("正在读取VCT...", -1, -1);

                if (!ReadData())
                {
                    return false;
                }
                if (Canceled)
                {
                    return false;
                }
                // Set when the zone-derived reference comes back as an IUnknownCoordinateSystem;
                // that sends control into the header-based fallback below instead of keeping the
                // unusable reference.
                bool blnVal = false;
                int iVal;
                // Scans the keys of DicDH and stops at the first key that parses into either
                // range. Empty keys are skipped outright, and non-numeric keys leave TryParse's 0
                // in iVal, which falls in neither range. When several keys qualify, the
                // enumeration order of DicDH decides which one wins.
                foreach (string ysdm in DicDH.Keys)
                {
                    if (ysdm == "")
                    {
                        continue;
                    }
                    iVal = 0;
                    int.TryParse(ysdm, out iVal);
                    // Keys 12 through 23 call ExportSpatialReference with scale 50000 and, in the
                    // meridian position, the key times six minus three: key 20 gives 20 * 6 - 3 =
                    // 117. The last argument is fixed at true in both zone branches.
                    if (iVal > 11 && iVal < 24)
                    {
                        m_SpatialRef = ExportSpatialReference(ESRI.ArcGIS.esriSystem.esriUnits.esriMeters, 50000, iVal * 6 - 3, true);
                        blnVal = m_SpatialRef is IUnknownCoordinateSystem;
                        break;
                    }
                    else if (iVal > 24 && iVal < 46)
                    {
                        // Keys 25 through 45 use scale 10000 and the key times three in the
                        // meridian position, so key 39 also gives 117. The break means no later
                        // key is examined once one branch has been taken.
                        m_SpatialRef = ExportSpatialReference(ESRI.ArcGIS.esriSystem.esriUnits.esriMeters, 10000, iVal * 3, true);
                        blnVal = m_SpatialRef is IUnknownCoordinateSystem;
                        break;
                    }
                }
                // When no zone key was in range, the reference also comes from the header's unit,
                // scale and meridian.
                if (blnVal || m_SpatialRef == null)
                {
                    // Unlike the zone branches, which pass true as the last argument, this call
                    // passes the header's m_bHasZoneNum flag.
                    m_SpatialRef = ExportSpatialReference(m_Unit, this.m_Scale, m_Meridinan, m_bHasZoneNum);
                }
                // Decimal-degree data without a reference gets one with zero scale and meridian.
                if (m_SpatialRef == null)
                {
                    if (m_Unit == ESRI.ArcGIS.esriSystem.esriUnits.esriDecimalDegrees)
                    {
                        m_SpatialRef = ExportSpatialReference(m_Unit, 0, 0, false);
                    }

                }

                this.RecError();

                // A feature dataset is made only when a name was supplied. The export reference
                // takes priority over the one derived above, which matches the reference each
                // feature's geometry is projected to during export. With no name, m_FeatDataset is
                // left as it is and the export methods pass that value to CreateFeatureClass.
                if (FeatureDataset.Length > 0)
                {
                    if (this.m_ExportSpatialRef != null)
                    {
                        m_FeatDataset = this.CreateFeatureDataset(Workspace, FeatureDataset, m_ExportSpatialRef);
                    }
                    else
                    {
                        m_FeatDataset = this.CreateFeatureDataset(Workspace, FeatureDataset, m_SpatialRef);
                    }
                }
                // Checked again after dataset creation, so a cancel raised during reading or
                // creation skips the export entirely.
                if (Canceled)
                {
                    return false;
                }
               
                // The return value of ExecuteExport is ignored; problems with single layers
                // surface only through ShowProgress messages.
                ExecuteExport();
            }
            finally
            {
                // Runs on every exit path, including the early false returns and any exception, so
                // the temporary directory is removed even when reading stops part way.
                ClearResource();
            }
            return true;
        }

        /// <summary>
        /// Stages the VCT file section by section. Each reader consumes source lines until it
        /// reaches its own BEGIN marker, so the calls are kept in the order the sections appear in
        /// the file. The geometry and attribute readers return false when their marker is missing
        /// or a step throws, which stops the chain at once. Cancellation is polled between
        /// sections. An exception reaching this level is reported through ShowProgress and turned
        /// into false rather than rethrown.
        /// </summary>
        public override bool ReadData()
        {
            try
            {
                // The directory must exist before any section reader opens a FileWriter in it. An
                // existing directory is reused as it is.
                if (!Directory.Exists(TMPFilePath))
                {
                    Directory.CreateDirectory(TMPFilePath);
                }

                
                if (!ReadVCTHead())
                {
                    return false;
                }
                if (Canceled)
                {
                    return false;
                }
                if (!ReadVCTFeatureCode())
                {
                    return false;
                }
                if (Canceled)
                {
                    return false;
                }
                
                if (!ReadVCTTableStructNew())
                {
                    return false;
                }
                if (Canceled)
                {
                    return false;
                }
                if (!ReadVCTPoint())
                {
                    return false;
                }
                if (Canceled)
                {
                    return false;
                }
                if (!ReadVCTLine())
                {
                    return false;
                }
                if (Canceled)
                {
                    return false;
                }
                if (!ReadVCTPolygon())
                {
                    return false;
                }
                if (Canceled)
                {
                    return false;
                }
                if (!ReadVCTAnnotation())
                {
                    return false;
                }
                if (Canceled)
                {
                    return false;
                }

                // Attributes are read last, after every geometry section has been staged, because
                // the attribute section follows them in the file.
                if (!ReadVCTAttribute())
                {
                    return false;
                }
               
             
               
                return true;

            }
            catch (Exception err)
            {
                ShowProgress(err.Message, -1, -1);
                return false;
            }
        }

        /// <summary>
        /// Copies every point record between POINTBEGIN and POINTEND into P&lt;code&gt;.dat, five
        /// lines per record, and writes one index line per record to P&lt;code&gt;.idx. A record is
        /// the BSM line and the code line, then three more lines copied verbatim, the last holding
        /// the coordinates. Writers are swapped only when a record's code differs from the previous
        /// one, so consecutive records of one code share the open files. Returns false when the
        /// begin marker is missing or any step throws.
        /// </summary>
        protected override bool ReadVCTPoint()
        {
            try
            {
                // Reset at the start of each section reader so the last code of the previous
                // section does not carry over and the first record here opens fresh writers.
                CurYSDM = "-1";
                bool flg = false;
                string strLine = String.Empty;
                // Skips everything before the begin marker. Reaching the end of input first means
                // the section is missing. The comparison upper-cases the line, so PointBegin and
                // POINTBEGIN both match.
                while (ReadLine(out strLine))
                {
                    if (strLine.ToUpper() == "POINTBEGIN")
                    {
                        flg = true;
                        break;
                    }
                }
                if (!flg)
                {
                    ShowProgress("PointBegin部分丢失", -1, -1);
                    return false;
                }

                string strBSM = String.Empty;
                string strYSDM = String.Empty;

                FileWriter datFile = null;
                FileWriter idxFile = null;

                List<double> lstDouble = new List<double>();
                double x = 0;
                string Dat;
                long FilePosition, LineNo;
                string Idx;
                while (ReadLine(out strLine))
                {

                    if (strLine.ToUpper() == "POINTEND")
                    {
                        break;
                    }


                    // The record layout is fixed: the first line is the BSM and the next is the
                    // code. The code line also decides which pair of files the record goes to.
                    strBSM = strLine;
                    ReadLine(out strLine);

                    strYSDM = strLine;
                    // A code change closes the current writers and records their final counters in
                    // DicTempFiles before the files for the new code are opened. That stored pair
                    // is what lets a code that comes back later in the section continue its .dat
                    // counters instead of starting over.
                    if (strYSDM != CurYSDM)
                    {
                        CurYSDM = strYSDM;
                        if (datFile != null)
                        {
                            datFile.Close();
                            // Add on the first close and overwrite on later ones, so each key
                            // keeps only the counters from the most recent close.
                            if (!DicTempFiles.ContainsKey(datFile.File))
                            {
                                DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                            }
                        }
                        if (idxFile != null)
                        {
                            idxFile.Close();
                            if (!DicTempFiles.ContainsKey(idxFile.File))
                            {
                                DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[idxFile.File] = new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                            }
                        }

                        // The index writer is reopened with the resume flag when its file was seen
                        // before, but its counters are not restored here. Only the data writer's
                        // counters appear in index lines, so those are the ones that must
                        // continue.
                        Idx = GetTmpFileName(CurYSDM, "P", ".idx");
                        FilePosition = 0;
                        LineNo = 0;
                        if (DicTempFiles.ContainsKey(Idx))
                        {
                            idxFile = new FileWriter(Idx,true);
                        }
                        else
                        {
                            idxFile = new FileWriter(Idx,false);
                        }
                        Dat = GetTmpFileName(CurYSDM, "P", ".dat");
                        if (DicTempFiles.ContainsKey(Dat))
                        {
                            LineNo = DicTempFiles[Dat].Key;
                            FilePosition = DicTempFiles[Dat].Value;
                            datFile = new FileWriter(Dat, true);
                            datFile.CurrentLine = LineNo;
                            datFile.CurrentPosition = FilePosition;
                        }
                        else {
                            datFile = new FileWriter(Dat,false);
                    }
                    }

                    datFile.WriteLine(strBSM);
                    // Each index entry has the form BSM,line,position, using the data writer's
                    // counters as they stand just after the BSM line was written.
                    // FindBSMFromIdxFile later compares only the first field.
                    idxFile.WriteLine(string.Format("{0},{1},{2}", strBSM, datFile.CurrentLine, datFile.CurrentPosition));
                    
                    // The code line is written into the record as well, so each record keeps its
                    // five-line shape and ReadPointFile can step over it by position.
                    datFile.WriteLine(strYSDM);
                    ReadLine(out strLine);
                    //要素代码
                    datFile.WriteLine(strLine);
                    ReadLine(out strLine);
                    //子类代码
                    datFile.WriteLine(strLine);
                    ReadLine(out strLine);
                    //坐标
                    datFile.WriteLine(strLine);

                    // Only the first number parsed from the coordinate line is passed to RecDH, by
                    // reference; the stored copy of the line stays as text and is parsed again at
                    // export time.
                    GetSubDouble(strLine, m_Delimiter, lstDouble);
                    x = lstDouble[0];
                    RecDH(ref x);

                }
                // After the end marker the open writers are closed and their counters recorded,
                // the same as on a code change, so DicTempFiles describes each file's final state
                // for the export stage.
                if (datFile != null)
                {
                    datFile.Close();
                    if (!DicTempFiles.ContainsKey(datFile.File))
                    {
                        DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                    }
                }
                if (idxFile != null)
                {
                    idxFile.Close();
                    if (!DicTempFiles.ContainsKey(idxFile.File))
                    {
                        DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[idxFile.File]  = new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                    }
                }
            }
            catch (Exception er)
            {
                ShowProgress("Point部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stages line records between LINEBEGIN and LINEEND into L&lt;code&gt;.dat and
        /// L&lt;code&gt;.idx. A record is the BSM, the code, two more copied lines, a point-count
        /// line, and then that many coordinate lines, all copied verbatim. Writer switching and the
        /// DicTempFiles bookkeeping work as in the point reader. The L&lt;code&gt;.idx files
        /// written here are the ones the polygon export later searches to find the lines that form
        /// polygon edges.
        /// </summary>
        protected override bool ReadVCTLine()
        {
            try
            {
                CurYSDM = "-1";
                bool flg = false;
                string strLine = String.Empty;
                while (ReadLine(out strLine))
                {
                    if (strLine.ToUpper() == "LINEBEGIN")
                    {
                        flg = true;
                        break;
                    }
                }
                if (!flg)
                {
                    ShowProgress("LineBegin部分丢失", -1, -1);
                    return false;
                }

                string strBSM = String.Empty;
                string strYSDM = String.Empty;

                int iNum = 0;

                FileWriter datFile=null;
                FileWriter idxFile=null;
              
                List<double> lstDouble = new List<double>();
                double x = 0;
                string Dat, Idx;
                long FilePosition, LineNo;
                int i;
                while (ReadLine(out strLine))
                {

                    if (strLine.ToUpper() == "LINEEND")
                    {
                        break;
                    }
                    // Cancellation is checked once per record here, while the point reader only
                    // checks between sections.
                    if (Canceled)
                    {
                        return false;
                    }
                   
                    strBSM = strLine;
                    ReadLine(out strLine);

                    strYSDM = strLine;
                    if (strYSDM != CurYSDM)
                    {
                        CurYSDM = strYSDM;
                        if (datFile != null)
                        {
                            datFile.Close();
                            if (!DicTempFiles.ContainsKey(datFile.File))
                            {
                                DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                            }
                        }
                        if (idxFile != null)
                        {
                            idxFile.Close();
                            if (!DicTempFiles.ContainsKey(idxFile.File))
                            {
                                DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[idxFile.File] = new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                            }
                        }

                        Idx = GetTmpFileName(CurYSDM, "L", ".idx");
                        FilePosition = 0;
                        LineNo = 0;
                        if (DicTempFiles.ContainsKey(Idx))
                        {
                            idxFile = new FileWriter(Idx,true);
                        }
                        else {
                            idxFile = new FileWriter(Idx,false);
                        }
                        Dat = GetTmpFileName(CurYSDM, "L", ".dat");
                        if (DicTempFiles.ContainsKey(Dat))
                        {
                            LineNo = DicTempFiles[Dat].Key;
                            FilePosition = DicTempFiles[Dat].Value;
                            datFile = new FileWriter(Dat,true);
                            datFile.CurrentLine = LineNo;
                            datFile.CurrentPosition = FilePosition;
                        }
                        else
                        {
                            datFile = new FileWriter(Dat,false);
                        }
                       
                    }
                    // The index entry is written right after the BSM line, with the data writer's
                    // counters, exactly as for points.
                    datFile.WriteLine(strBSM);
                    idxFile.WriteLine(string.Format("{0},{1},{2}", strBSM, datFile.CurrentLine, datFile.CurrentPosition));

                   
                    datFile.WriteLine(strYSDM);
                    ReadLine(out strLine);

                    //要素代码   
                    datFile.WriteLine(strLine);
                    ReadLine(out strLine);

                    //子类代码
                    datFile.WriteLine(strLine);
                    ReadLine(out strLine);

                    //坐标
                    datFile.WriteLine(strLine);

                    // The count line decides how many further lines belong to this record; a count
                    // of zero or less copies no coordinate lines.
                    iNum = ToInteger32(strLine);

                    for (i = 0; i < iNum; i++)
                    {
                        ReadLine(out strLine);
                        datFile.WriteLine(strLine);

                        // Every vertex's first value reaches RecDH, not only the first vertex of
                        // the line.
                        GetSubDouble(strLine, m_Delimiter, lstDouble);
                        x = lstDouble[0];
                        RecDH(ref x);
                    }
                }
                if (datFile != null)
                {
                    datFile.Close();
                    if (!DicTempFiles.ContainsKey(datFile.File))
                    {
                        DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                    }
                }
                if (idxFile != null)
                {
                    idxFile.Close();
                    if (!DicTempFiles.ContainsKey(idxFile.File))
                    {
                        DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[idxFile.File] = new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                    }
                }
            }
            catch (Exception er)
            {
                ShowProgress("Line部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stages polygon records between POLYGONBEGIN and POLYGONEND into Y&lt;code&gt;.dat and
        /// Y&lt;code&gt;.idx. A record is the BSM, the code, one copied line, a label point line,
        /// an edge count n, and then (n + 7) / 8 lines of edge BSMs. The BSM is parsed to an
        /// integer and written back with ToString, whereas the point and line readers copy the BSM
        /// text as read.
        /// </summary>
        protected override bool ReadVCTPolygon()
        {
            try
            {
                CurYSDM = "-1";
                bool flg = false;
                string strLine = String.Empty;


                while (ReadLine(out strLine))
                {
                    if (strLine.ToUpper() == "POLYGONBEGIN")
                    {
                        flg = true;
                        break;
                    }
                }
                if (!flg)
                {
                    ShowProgress("PolygonBegin部分丢失", -1, -1);
                    return false;
                }

                int iBSM = -1;
                string strYSDM = String.Empty;
                int iNum = -1;
                double x = 0.0;

                List<double> lstDouble = new List<double>();

                FileWriter datFile = null;
                FileWriter idxFile = null;

                string Dat;
                string Idx;
                long FilePosition, LineNo;
                int i;
                while (ReadLine(out strLine))
                {

                    if (strLine.ToUpper() == "POLYGONEND")
                    {
                        break;
                    }
                    if (Canceled)
                    {
                        return false;
                    }


                    // The BSM is kept as the parsed integer, so both the .dat and the .idx file
                    // hold ToInteger32's result rather than the original text.
                    iBSM = ToInteger32(strLine);

                    ReadLine(out strLine);

                    strYSDM = strLine;
                    if (strYSDM != CurYSDM)
                    {
                        CurYSDM = strYSDM;
                        //当要素代码发生变化时关闭原来的文件，创建写入新的文件
                        if (datFile != null)
                        {
                            datFile.Close();
                            if (!DicTempFiles.ContainsKey(datFile.File))
                            {
                                DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                            }
                        }
                        if (idxFile != null)
                        {
                            idxFile.Close();
                            if (!DicTempFiles.ContainsKey(idxFile.File))
                            {
                                DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[idxFile.File] = new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                            }
                        }


                        Idx = GetTmpFileName(CurYSDM, "Y", ".idx");
                        FilePosition = 0;
                        LineNo = 0;
                        if (DicTempFiles.ContainsKey(Idx))
                        {
                            idxFile = new FileWriter(Idx,true);
                        }
                        else {
                            idxFile = new FileWriter(Idx,false);
                        }
                        Dat = GetTmpFileName(CurYSDM, "Y", ".dat");
                        if (DicTempFiles.ContainsKey(Dat))
                        {
                            LineNo = DicTempFiles[Dat].Key;
                            FilePosition = DicTempFiles[Dat].Value;
                            datFile = new FileWriter(Dat, true);
                            datFile.CurrentLine = LineNo;
                            datFile.CurrentPosition = FilePosition;
                        }
                        else {
                            datFile = new FileWriter(Dat, false);
                    }
                       
                    }

                    datFile.WriteLine(iBSM.ToString());

                    // The index line carries the same parsed BSM the .dat holds, so lookups by
                    // number match both files.
                    idxFile.WriteLine(string.Format("{0},{1},{2}", iBSM, datFile.CurrentLine, datFile.CurrentPosition));

                    datFile.WriteLine(strYSDM);

                    //要素代码
                    ReadLine(out strLine);
                    datFile.WriteLine(strLine);

                    //标志点坐标
                    ReadLine(out strLine);
                    datFile.WriteLine(strLine);
                    // For polygons the label point's first value is what reaches RecDH. The edge
                    // lines hold BSMs rather than coordinates, so they are copied without parsing.
                    GetSubDouble(strLine, m_Delimiter, lstDouble);
                    x = lstDouble[0];
                    RecDH(ref x);

                    //构面线个数
                    ReadLine(out strLine);
                    datFile.WriteLine(strLine);
                    iNum = ToInteger32(strLine);


                    // (n + 7) / 8 is n divided by eight rounded up in integer arithmetic: 17 edges
                    // give 24 / 8 = 3 lines, 16 give 23 / 8 = 2, and 0 gives 0. ReadPolygonFile
                    // reads back the same number of lines, so both sides must use this formula.
                    for (i = 0; i < (iNum + 7) / 8; i++)
                    {
                        ReadLine(out strLine);
                        datFile.WriteLine(strLine);
                    }


                }
                if (datFile != null)
                {
                    datFile.Close();
                    if (!DicTempFiles.ContainsKey(datFile.File))
                    {
                        DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                    }
                }
                if (idxFile != null)
                {
                    idxFile.Close();
                    if (!DicTempFiles.ContainsKey(idxFile.File))
                    {
                        DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[idxFile.File] =new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                    }
                }
            }
            catch (Exception er)
            {
                ShowProgress("Polygon部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stages annotation records between ANNOTATIONBEGIN and ANNOTATIONEND into
        /// A&lt;code&gt;.dat and A&lt;code&gt;.idx. Each record is eleven lines: the BSM, the code,
        /// and nine more copied in order, the last being the location, whose first value goes to
        /// RecDH. The BSM line and the markers are read with ReadLine, while the remaining lines of
        /// a record are read with ReadNextLine. ReadAnnoFile reads the records back by the same
        /// line positions.
        /// </summary>
        protected override bool ReadVCTAnnotation()
        {
            try
            {
                CurYSDM = "-1";
                bool flg = false;
                string strLine = String.Empty;

                while (ReadLine(out strLine))
                {
                    if (strLine.ToUpper() == "ANNOTATIONBEGIN")
                    {
                        flg = true;
                        break;
                    }
                }
                if (!flg)
                {
                    ShowProgress("AnnotationBegin部分丢失", -1, -1);
                    return false;
                }

                int iBSM = -1;
                string strYSDM = String.Empty;
                double x = 0;
                List<double> lstDouble = new List<double>();

                FileWriter datFile = null;
                FileWriter idxFile = null;
                string Dat, Idx;
                long FilePosition, LineNo;
                while (ReadLine(out strLine))
                {
                    if (strLine.ToUpper() == "ANNOTATIONEND")
                    {
                        break;
                    }
                    if (Canceled)
                    {
                        return false;
                    }

                    // As in the polygon reader, the BSM is written back from its parsed integer
                    // value.
                    iBSM = ToInteger32(strLine);


                    ReadNextLine(out strLine);


                    strYSDM = strLine;
                    if (strYSDM != CurYSDM)
                    {
                        CurYSDM = strYSDM;
                        //当要素代码发生变化时关闭原来的文件，创建写入新的文件
                        if (datFile != null)
                        {
                            datFile.Close();
                            if (!DicTempFiles.ContainsKey(datFile.File))
                            {
                                DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                            }
                        }
                        if (idxFile != null)
                        {
                            idxFile.Close();
                            if (!DicTempFiles.ContainsKey(idxFile.File))
                            {
                                DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[idxFile.File] =new KeyValuePair<long, long>( idxFile.CurrentLine, idxFile.CurrentPosition);
                            }
                        }

                        Idx = GetTmpFileName(CurYSDM, "A", ".idx");
                        FilePosition = 0;
                        LineNo = 0;
                        if (DicTempFiles.ContainsKey(Idx))
                        {
                            idxFile = new FileWriter(Idx,true);
                        }
                        else {
                            idxFile = new FileWriter(Idx,false);
                        }
                        Dat = GetTmpFileName(CurYSDM, "A", ".dat");
                        if (DicTempFiles.ContainsKey(Dat))
                        {
                            LineNo = DicTempFiles[Dat].Key;
                            FilePosition = DicTempFiles[Dat].Value;
                            datFile = new FileWriter(Dat, true);
                            datFile.CurrentLine = LineNo;
                            datFile.CurrentPosition = FilePosition;
                        }
                        else {
                            datFile = new FileWriter(Dat, false);
                    }
                    }


                    datFile.WriteLine(iBSM.ToString());

                    idxFile.WriteLine(string.Format("{0},{1},{2}", iBSM, datFile.CurrentLine, datFile.CurrentPosition));

                    datFile.WriteLine(strYSDM);

                    //要素类型
                    ReadNextLine(out strLine);
                    datFile.WriteLine(strLine);

                    //要素代码
                    ReadNextLine(out strLine);
                    datFile.WriteLine(strLine);

                    //注记内容
                    ReadNextLine(out strLine);
                    datFile.WriteLine(strLine);

                    //字体名称
                    ReadNextLine(out strLine);
                    datFile.WriteLine(strLine);

                    //字体大小
                    ReadNextLine(out strLine);
                    datFile.WriteLine(strLine);

                    //旋转角度
                    ReadNextLine(out strLine);
                    datFile.WriteLine(strLine);

                    //粗 斜 下划线
                    ReadNextLine(out strLine);
                    datFile.WriteLine(strLine);

                    //字数
                    ReadNextLine(out strLine);
                    datFile.WriteLine(strLine);

                    //标志点坐标
                    ReadNextLine(out strLine);
                    datFile.WriteLine(strLine);
                    GetSubDouble(strLine, m_Delimiter, lstDouble);
                    x = lstDouble[0];
                    RecDH(ref x);
                }
                if (datFile != null)
                {
                    datFile.Close();
                    if (!DicTempFiles.ContainsKey(datFile.File))
                    {
                        DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                    }
                }
                if (idxFile != null)
                {
                    idxFile.Close();
                    if (!DicTempFiles.ContainsKey(idxFile.File))
                    {
                        DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[idxFile.File] = new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                    }
                }
            }
            catch (Exception er)
            {
                ShowProgress("Annotation部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the attribute section as a sequence of tables. Each line after ATTRIBUTEBEGIN
        /// names a table whose rows run up to TABLEEND and are consumed by the reader that is
        /// called. A table named ZJ goes to ReadAnnoAttribute, which splits its rows by code; any
        /// other name is upper-cased and staged under that name. Errors inside a table reader are
        /// reported there and do not stop the section.
        /// </summary>
        protected override bool ReadVCTAttribute()
        {
            try
            {
                bool flg = false;
                string strLine = String.Empty;

                while (ReadLine(out strLine))
                {
                    if (strLine.ToUpper() == "ATTRIBUTEBEGIN")
                    {
                        flg = true;
                        break;
                    }
                }
                if (!flg)
                {
                    ShowProgress("AttributeBegin部分丢失", -1, -1);
                    return false;
                }
                while (ReadLine(out strLine))
                {
                    if (strLine.ToUpper() == "ATTRIBUTEEND")
                    {
                        break;
                    }
                    // The comparison is case-insensitive, so zj is routed to the annotation reader
                    // as well. The continue skips the cancellation check below for that table.
                    if (strLine.ToUpper() == "ZJ")
                    {
                        ReadAnnoAttribute();
                        continue;
                    }

                    // Upper-casing makes the staged file name independent of how the table name
                    // was cased in the file.
                    string val = strLine.ToUpper();
                    ReadTableAttribute(val);

                    if (Canceled)
                    {
                        return false;
                    }
                }
            }
            catch (Exception err)
            {
                ShowProgress("Attribute部分错误:" + err.Message, -1, -1);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Copies one attribute table's rows verbatim into &lt;table&gt;.dat and writes
        /// BSM,line,position lines to &lt;table&gt;.idx, the BSM being the first delimited field of
        /// each row. The writers are opened lazily on the first row, so a table with no rows
        /// creates no files; the export then treats that layer as empty. A table name that occurs
        /// again resumes both files from DicTempFiles. Exceptions are logged with the table name
        /// and swallowed.
        /// </summary>
        protected override void ReadTableAttribute( string tableName)
        {
            FileWriter datFile = null;
            FileWriter idxFile = null;
            try
            {
                string strBSM = string.Empty;
                string strLine = string.Empty;

                List<string> strList = new List<string>();

                while (ReadLine(out strLine))
                {
                    // TABLEEND ends only this table; control returns to ReadVCTAttribute, which
                    // reads the next table name.
                    if (strLine.ToUpper() == "TABLEEND")
                    {
                        break;
                    }
                    if (Canceled)
                    {
                        return;
                    }
                    long LineNo, FilePosition;
                    // Unlike the geometry readers, this reader restores the saved counters on the
                    // index writer as well. It registers a new file with (0, 0) at once; the
                    // closing code below replaces that pair with the final counters.
                    if (idxFile == null)
                    {
                        FilePosition = 0;
                        LineNo = 0;
                        string idx = GetTmpFileName(tableName, "", ".idx");
                        
                        if (DicTempFiles.ContainsKey(idx))
                        {
                            LineNo = DicTempFiles[idx].Key;
                            FilePosition = DicTempFiles[idx].Value;
                            idxFile = new FileWriter(idx, true);
                            idxFile.CurrentLine = LineNo;
                            idxFile.CurrentPosition = FilePosition;
                        }
                        else
                        {
                            idxFile = new FileWriter(idx, false);
                            DicTempFiles.Add(idx, new KeyValuePair<long,long>(0,0));
                        }
                    }

                    if (datFile == null)
                    {
                        FilePosition = 0;
                        LineNo = 0;
                        string dat = GetTmpFileName(tableName, "", ".dat");
                        if (DicTempFiles.ContainsKey(dat))
                        {
                            LineNo = DicTempFiles[dat].Key;
                            FilePosition=DicTempFiles[dat].Value;
                            datFile = new FileWriter(dat, true);
                            datFile.CurrentLine = LineNo;
                            datFile.CurrentPosition = FilePosition;
                        }
                        else {
                            datFile = new FileWriter(dat,false);
                            DicTempFiles.Add(dat, new KeyValuePair<long, long>(0, 0));
                    }
                    }

                    // Only the first field is needed here. The full row is stored unsplit and
                    // split again at export time.
                    GetSubString(strLine, m_Delimiter, strList);

                    strBSM = strList[0];

                    // One row per line, unchanged, so ReadAttributeFile and the exporters can
                    // reparse it with the same delimiter.
                    datFile.WriteLine(strLine);
                    idxFile.WriteLine(string.Format("{0},{1},{2}", strBSM, datFile.CurrentLine, datFile.CurrentPosition));
                }
                if (datFile != null)
                {
                    datFile.Close();
                    if (!DicTempFiles.ContainsKey(datFile.File))
                    {
                        DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                    }
                }
                if (idxFile != null)
                {
                    idxFile.Close();
                    if (!DicTempFiles.ContainsKey(idxFile.File))
                    {
                        DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[idxFile.File] = new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                    }
                }
            }
            catch (Exception er)
            {
                ShowProgress("读取" + tableName + "属性错误" + er.Message, -1, -1);
            }
        }

        /// <summary>
        /// Stages the ZJ table by code rather than by table name. Each row's BSM and code are
        /// extracted with GetBsmFromAttriLine and GetYsdmFromAttriLine; the row goes to
        /// &lt;code&gt;.dat and an index line to &lt;code&gt;.idx. ExecuteExportAnno looks for its
        /// attribute file under the layer's code, which matches the names used here. Files switch
        /// on code changes with the same resume bookkeeping as the geometry readers, and exceptions
        /// are logged and swallowed.
        /// </summary>
        protected override void ReadAnnoAttribute()
        {
            FileWriter datFile = null;
            FileWriter idxFile = null;
            try
            {
                CurYSDM = "-1";
                string strLine = string.Empty;

                int iBSM = -1;
                string YSDM = string.Empty;
                while (ReadLine(out strLine))
                {
                    if (strLine.ToUpper() == "TABLEEND")
                    {
                        break;
                    }

                    iBSM = GetBsmFromAttriLine(strLine);
                    YSDM = GetYsdmFromAttriLine(strLine);
                    // A change of code closes and records the current writers. A code seen earlier
                    // reopens its file with the data writer's counters restored, so its index
                    // entries continue correctly.
                    if (YSDM != CurYSDM)
                    {
                        CurYSDM = YSDM;
                        if (datFile != null)
                        {
                            datFile.Close();
                            if (!DicTempFiles.ContainsKey(datFile.File))
                            {
                                DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                            }
                        }
                        if (idxFile != null)
                        {
                            idxFile.Close();
                            if (!DicTempFiles.ContainsKey(idxFile.File))
                            {
                                DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                            }
                            else
                            {
                                DicTempFiles[idxFile.File] = new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                            }
                        }
                        string Idx = GetTmpFileName(CurYSDM, "", ".idx");
                        long FilePosition = 0;
                        long LineNo = 0;
                        if (DicTempFiles.ContainsKey(Idx))
                        {
                            idxFile = new FileWriter(Idx, true);
                        }
                        else {
                            idxFile = new FileWriter(Idx,false);
                        }
                        string Dat = GetTmpFileName(CurYSDM, "",".dat");
                        if (DicTempFiles.ContainsKey(Dat))
                        {
                            LineNo = DicTempFiles[Dat].Key;
                            FilePosition = DicTempFiles[Dat].Value;
                            datFile = new FileWriter(Dat,true);
                            datFile.CurrentLine = LineNo;
                            datFile.CurrentPosition = FilePosition;
                        }
                        else
                        {
                            datFile = new FileWriter(Dat,false);
                        }
                    }
                    // Rows are copied unchanged; the export later splits them with m_Delimiter.
                    datFile.WriteLine(strLine);
                    idxFile.WriteLine(string.Format("{0},{1},{2}", iBSM, datFile.CurrentLine, datFile.CurrentPosition));


                }
                if (datFile != null)
                {
                    datFile.Close();
                    if (!DicTempFiles.ContainsKey(datFile.File))
                    {
                        DicTempFiles.Add(datFile.File, new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[datFile.File] = new KeyValuePair<long, long>(datFile.CurrentLine, datFile.CurrentPosition);
                    }
                }
                if (idxFile != null)
                {
                    idxFile.Close();
                    if (!DicTempFiles.ContainsKey(idxFile.File))
                    {
                        DicTempFiles.Add(idxFile.File, new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition));
                    }
                    else
                    {
                        DicTempFiles[idxFile.File] = new KeyValuePair<long, long>(idxFile.CurrentLine, idxFile.CurrentPosition);
                    }
                }
            }
            catch (Exception er)
            {
                ShowProgress("读取注记属性错误" + er.Message, -1, -1);
            }
        }

        /// <summary>
        /// Releases the base class's resources first, then deletes each file in the temporary
        /// directory and the directory itself. Errors from either step are reported and not
        /// rethrown, so a cleanup failure does not replace Exe's result or exception.
        /// </summary>
        protected override void ClearResource()
        {
            try
            {
                base.ClearResource();
                if (Directory.Exists(TMPFilePath))
                {
                    string[] files = Directory.GetFiles(TMPFilePath);
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                    // The recursive delete also removes any subdirectories; the loop above only
                    // covers files at the top level.
                    Directory.Delete(TMPFilePath, true);
                }
            }
            catch (Exception er)
            {
                ShowProgress("清理内存出错：" + er.Message, -1, -1);
            }
        }

        /// <summary>
        /// Builds the path prefix + name + extension inside TMPFilePath; for example prefix L, code
        /// 20 and .idx give L20.idx in that directory. Names come from VCT content and layer
        /// definitions, so the combined path is resolved and must still lie under the directory. A
        /// name with .. segments or a rooted path that leads outside it raises ArgumentException,
        /// which the calling method's catch reports.
        /// </summary>
        private string GetTmpFileName(string ysdm,string prefix, string extension)
        {
            string v = prefix + ysdm + extension;
            string path = Path.Combine(TMPFilePath, v);
            // The base gets exactly one trailing separator, so a sibling directory whose name
            // merely starts with the same text, such as roads.TMPX, cannot pass the prefix test.
            // The comparison ignores case.
            string baseDir = Path.GetFullPath(TMPFilePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("临时文件名无效：" + v);
            }
            return path;
        }

        /// <summary>
        /// 从文件加载点
        /// </summary>
        private bool ReadPointFile(string file,string ysdm,ref IDictionary<int,MyPoint> dicPoints)
        {
            // Loads a P<code>.dat file into dicPoints keyed by BSM, reading the five-line records
            // ReadVCTPoint wrote and keeping the first two numbers of the coordinate line as x and
            // y. The dictionary is cleared first. A repeated BSM is logged and the first point
            // kept. The ysdm argument is not consulted. Any exception is logged and turns into
            // false.
            try
            {
                dicPoints.Clear();
                string strLine = string.Empty;
                int iBSM = -1;
                double x = 0.0;
                double y = 0.0;
                IList<double> LstDouble = new List<double>();
               
                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr,out strLine))
                    {
                        // Layout from ReadVCTPoint: BSM, code, two copied lines, coordinates. The
                        // three middle lines are read only to advance the reader.
                        iBSM = ToInteger32(strLine);
                        ReadLine(sr,out strLine);
                       
                        ReadLine(sr,out strLine);
                        
                        ReadLine(sr,out strLine);
                       
                        ReadLine(sr,out strLine);
                        

                        GetSubDouble(strLine, m_Delimiter, LstDouble);
                        x = LstDouble[0];
                        y = LstDouble[1];
                        MyPoint pnt = new MyPoint(x, y);
                        if (!dicPoints.ContainsKey(iBSM))
                        {
                            dicPoints.Add(iBSM, pnt);
                        }
                        else
                        {
                            ShowProgress("LOG同一类点要素标识码重复，重复的值为" + iBSM, -1, -1);
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception er)
            {
                ShowProgress("Point部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 从文件加载线
        /// </summary>
        private bool ReadLineFile(string file,string ysdm, ref IDictionary<int, MyLine> dicLines)
        {
            try
            {
                dicLines.Clear();
                string strLine = string.Empty;
                int iBSM = 0;
               
                int iNum = 0;
             
                IList<double> LstDouble = new List<double>();

                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr,out strLine))
                    {
                        // Layout from ReadVCTLine: BSM, code, two copied lines, vertex count, then
                        // that many vertex lines.
                        iBSM = ToInteger32(strLine);
                      
                        ReadLine(sr,out strLine);

                        ReadLine(sr,out strLine);
                        
                        ReadLine(sr,out strLine);
                        
                        ReadLine(sr,out strLine);
                        
                        iNum = ToInteger32(strLine);
                        MyLine ln = new MyLine();
                        for (int i = 0; i < iNum; i++)
                        {
                            ReadLine(sr,out strLine);
                            GetSubDouble(strLine, m_Delimiter, LstDouble);
                            // Exactly two numbers are required per vertex; a vertex line with one
                            // or three numbers is logged and left out while the rest of the line
                            // is kept, and a line with no valid vertices is still stored.
                            if (LstDouble.Count == 2)
                            {
                                ln.Add(new MyPoint(LstDouble[0], LstDouble[1]));
                            }
                            else
                            {
                                ShowProgress("LOG标识码为" + iBSM + "的线要素坐标维数有误 " + strLine, -1, -1);
                            }
                        }

                        // A repeated BSM in one file is logged and the first line kept.
                        if (!dicLines.ContainsKey(iBSM))
                        {
                            dicLines.Add(iBSM, ln);
                        }
                        else
                        {
                            ShowProgress("LOG同一类线要素标识码重复，重复的值为" + iBSM, -1, -1);
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception er)
            {
                ShowProgress("Line部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }
        /// <summary>
        ///  从文件加载面
        /// </summary>
        private bool ReadPolygonFile(string file,string ysdm, ref IDictionary<int, MyPolygon> dicPolygons)
        {
            // Loads Y<code>.dat into dicPolygons. Each polygon keeps its label point and the
            // ordered list of edge BSMs read from its edge lines, and every edge value is also
            // passed to RecTopo1 with the polygon's BSM and the layer code. A repeated polygon BSM
            // is logged and dropped, although its edges have already been passed to RecTopo1. Any
            // exception is logged and turns into false.
            try
            {

                string strLine = string.Empty;


                int iBSM = 0;

                int iNum = 0;


                List<double> LstDouble = new List<double>();
                List<string> lstString = new List<string>();

                dicPolygons.Clear();
                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr,out strLine))
                    {
                        // Layout from ReadVCTPolygon: BSM, code, one copied line, label point,
                        // edge count, then the edge lines.
                        iBSM = ToInteger32(strLine);
                      
                        ReadLine(sr,out strLine);

                        ReadLine(sr, out strLine);
                        
                        ReadLine(sr, out strLine);
                        GetSubDouble(strLine, m_Delimiter, LstDouble);
                        MyPoint point = new MyPoint(LstDouble[0], LstDouble[1]);


                        ReadLine(sr,out strLine);

                        
                        iNum = ToInteger32(strLine);
                        // The capacity is only a starting size. The list takes every value found
                        // on the edge lines, so its length follows the file content rather than n;
                        // the count only decides how many lines are read.
                        IList<int> lstS = new List<int>(iNum);
                        int iVal = -1;
                        for (int i = 0; i < (iNum + 7) / 8; i++)
                        {
                            ReadLine(sr, out strLine);

                            GetSubString(strLine, m_Delimiter, lstString);
                            for (int j = 0; j < lstString.Count; j++)
                            {
                                
                                iVal = ToInteger32(lstString[j]);
                                lstS.Add(iVal);
                                RecTopo1(iBSM, ysdm, iVal);

                            }

                        }
                        // Label point and edge list become one MyPolygon; ConstructPolygon2 later
                        // resolves the edge BSMs into line geometry.
                        MyPolygon myPolygon = new MyPolygon(lstS,point);
                        if (!dicPolygons.ContainsKey(iBSM))
                        {
                            dicPolygons.Add(iBSM, myPolygon);
                        }
                        else
                        {
                            ShowProgress("LOG同一类面要素标识码重复，重复的值为" + iBSM, -1, -1);
                        }
                    }
                    sr.Close();
                }


            }
            catch (Exception er)
            {
                ShowProgress("Polygon部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds MyAnno objects from an A&lt;code&gt;.dat file, reading eleven lines per record
        /// by position: the BSM, the code, a skipped line, six lines handed to the MyAnno
        /// constructor, another skipped line, and the location. The location must yield at least
        /// three numbers; a shorter one ends the whole file with false, as does cancellation.
        /// Repeated BSMs are logged and the first kept.
        /// </summary>
        private bool ReadAnnoFile(string file, string ysdm, ref IDictionary<int, MyAnno> dicAnnos)
        {
            try
            {
                string strLine = string.Empty;


                int iBSM = 0;


                string fontName = string.Empty;
                string color = string.Empty;
                string bxx = string.Empty;
                double fontSize = 0.0;
                string content = string.Empty;
                double interval = 0.0;
                IList<double> LstDouble = new List<double>();


                dicAnnos.Clear();
                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {

                    while (ReadLine(sr,out strLine))
                    {
                        if (Canceled)
                        {
                            return false;
                        }
                        iBSM = ToInteger32(strLine);

                       
                        // Each record's code line overwrites the ysdm parameter; the value is not
                        // used further in this method.
                        ReadNextLine(sr,out strLine);
                        ysdm = strLine;

                        ReadNextLine(sr,out strLine);

                        ReadNextLine(sr, out strLine);
                        fontName = strLine;

                        ReadNextLine(sr,out strLine);
                        color = strLine;

                        ReadNextLine(sr,out strLine);
                        bxx = strLine;

                        ReadNextLine(sr,out strLine);
                        // The field order follows ReadVCTAnnotation's writes.
                        fontSize = ToDouble(strLine);

                        ReadNextLine(sr,out strLine);
                        interval = ToDouble(strLine);

                        ReadNextLine(sr,out strLine);
                        content = strLine;

                        ReadNextLine(sr,out strLine);

                        ReadNextLine(sr,out strLine);

                        GetSubDouble(strLine, m_Delimiter, LstDouble);

                        if (LstDouble.Count < 3)
                        {
                            ShowProgress("VCT注记部分格式错误！该行应该为注记位置的描述，实际为：" + strLine, -1, -1);
                            return false;
                        }
                        if (Canceled)
                        {
                            return false;
                        }
    
                        // The first three location numbers become the AnnoPoint; any further
                        // numbers on the line are ignored.
                        AnnoPoint pnt = new AnnoPoint(LstDouble[0], LstDouble[1], LstDouble[2]);

                        MyAnno anno = new MyAnno(fontName, color, bxx, fontSize, interval, content, pnt);
                        if (!dicAnnos.ContainsKey(iBSM))
                        {
                            dicAnnos.Add(iBSM, anno);
                        }
                        else
                        {
                            ShowProgress("LOG同一类注记要素标识码重复，重复的值为" + iBSM, -1, -1);
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception er)
            {
                ShowProgress("Annotation部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads a staged attribute .dat file into a map from BSM to the whole row text. Rows whose
        /// BSM extraction gives -1 are skipped, and for a repeated BSM the first row wins without a
        /// log entry. Cancellation stops the read with false, and exceptions are logged and also
        /// give false.
        /// </summary>
        private bool ReadAttributeFile(string file, ref IDictionary<int, string> dicAttris)
        {
            try
            {
                dicAttris.Clear();
                string strLine = string.Empty;
                int iBSM = 0;
                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr,out strLine))
                    {
                        if (Canceled)
                        {
                            return false;
                        }
                        iBSM = GetBsmFromAttriLine(strLine);
                        if (iBSM == -1)
                        {
                            continue;
                        }

                        if (!dicAttris.ContainsKey(iBSM))
                        {
                            dicAttris.Add(iBSM, strLine);
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception er)
            {
                ShowProgress("Attribute部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 从文件加载线
        /// </summary>
        private bool ReadLineFile(string file, string ysdm, ref IDictionary<int, MyLine> dicLines,ref List<int> listBSM)
        {
            // Variant that keeps only lines whose BSM is in listBSM, or every line when listBSM is
            // null. Unwanted records are still read line by line, because their vertex lines must
            // be consumed to reach the next record. ExportPoly2 calls this once per batch with
            // that batch's edge BSMs; the dictionary is cleared on each call, so only one batch of
            // lines is held in memory.
            try
            {
                dicLines.Clear();
                string strLine = string.Empty;
                int iBSM = 0;

                int iNum = 0;

                IList<double> LstDouble = new List<double>();
                bool shouldRead = false;
                MyLine ln = null;
                using (StreamReader sr = new StreamReader(file, Encoding.GetEncoding("GB2312")))
                {
                    while (ReadLine(sr, out strLine))
                    {
                        iBSM = ToInteger32(strLine);

                        ReadLine(sr, out strLine);

                        ReadLine(sr, out strLine);

                        ReadLine(sr, out strLine);

                        ReadLine(sr, out strLine);

                        iNum = ToInteger32(strLine);
                        // List.Contains is a linear scan, so this test costs time proportional to
                        // the batch's edge count for every record in the file.
                        shouldRead = listBSM == null || listBSM.Contains(iBSM);
                        if (shouldRead)
                        {
                            ln = new MyLine();
                        }
                        for (int i = 0; i < iNum; i++)
                        {
                            ReadLine(sr, out strLine);
                            if (shouldRead)
                            {
                                GetSubDouble(strLine, m_Delimiter, LstDouble);
                                if (LstDouble.Count == 2)
                                {
                                    ln.Add(new MyPoint(LstDouble[0], LstDouble[1]));
                                }
                                else
                                {
                                    ShowProgress("LOG标识码为" + iBSM + "的线要素坐标维数有误 " + strLine, -1, -1);
                                }
                            }
                        }

                        if (shouldRead)
                        {
                            if (!dicLines.ContainsKey(iBSM))
                            {
                                dicLines.Add(iBSM, ln);
                            }
                            else
                            {
                                ShowProgress("LOG同一类线要素标识码重复，重复的值为" + iBSM, -1, -1);
                            }
                        }
                    }
                    sr.Close();
                }
            }
            catch (Exception er)
            {
                ShowProgress("Line部分错误:" + er.Message, -1, -1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Imports each layer of m_LayerStructs in turn. With OnlyMapedLayer set, a layer is taken
        /// only if some LayerMap entry names it as SourceLayer, and a null LayerMap then takes
        /// none. Each taken layer is announced with StartImport; BeforeLayerImport and
        /// CheckLayerField may then cancel it, and a cancelled layer is finished with zero counts.
        /// Lines go through ExecuteExportLine2 and polygons through ExecuteExportPolygon2.
        /// Exceptions are reported and the method still returns true; only cancellation gives
        /// false.
        /// </summary>
        private bool ExecuteExport()
        {
            try
            {
                if (Canceled)
                {
                    return false;
                }

                bool needImport;
                DateTime d1;
                BeforeLayerImpArgs arg1;
                LayerCheckArgs arg2;
                foreach (MyLayer layer in m_LayerStructs.Values)
                {
                    if (Canceled)
                    {
                        return false;
                    }
                    needImport = false;
                    if (OnlyMapedLayer)
                    {
                        if (LayerMap != null)
                        {
                            foreach (MyLayerMap layerMap in LayerMap)
                            {
                                if (layer.LayerName == layerMap.SourceLayer)
                                {
                                    needImport = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        needImport = true;
                    }

                    if (needImport)
                    {
                        d1 = DateTime.Now;
                        // The target name from GetTargetLayerName is used when announcing and
                        // finishing the import, while the field check receives the source layer
                        // name.
                        this.StartImport(this.GetTargetLayerName(layer.LayerName), 1);
                        arg1 = new BeforeLayerImpArgs();
                        BeforeLayerImport(this.GetTargetLayerName(layer.LayerName), arg1);
                        if (arg1.Cancel)
                        {
                            needImport = false;
                        }
                        // Both hooks are raised for every taken layer, so CheckLayerField still
                        // runs when BeforeLayerImport has already cancelled it.
                        arg2 = new LayerCheckArgs();
                        arg2.layer = layer;
                        CheckLayerField(layer.LayerName, arg2);
                        if (arg2.Cancel)
                        {
                            needImport = false;
                        }

                        if (!needImport)
                        {
                            this.FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, DateTime.Now - d1);
                        }
                        else
                        {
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

                            // GCCollect runs after each imported layer, whichever branch handled
                            // it.
                            this.GCCollect();
                        }
                    }
                }

            }
            catch (Exception er)
            {
                ShowProgress(er.Message, -1, -1);
            }
            return true;
        }

        /// <summary>
        /// Imports one point layer. Both P&lt;code&gt;.dat and the layer's attribute .dat must
        /// exist; otherwise the layer is marked not found and skipped. Points are loaded into
        /// memory, the feature class is created when there are points or ImportEmpty is set, and
        /// ExportPoint then walks the attribute rows and looks up geometry by BSM.
        /// </summary>
        private void ExecuteExportPoint(MyLayer layer)
        {
            IDictionary<int, MyPoint> dicPoints=null;
           
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriTable = layer.AttriName;
                DateTime d1 = DateTime.Now;
                string file = GetTmpFileName(ysdm, "P", ".dat");
                string attriFile = GetTmpFileName(attriTable, "", ".dat");

                if (!File.Exists(file) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                
                dicPoints = new Dictionary<int, MyPoint>();
                //加载点到内存
                if (!ReadPointFile(file,ysdm, ref dicPoints))
                {
                    return;
                }

                int iCount = dicPoints.Count;

                // ImportEmpty lets an empty layer still get its feature class.
                if (iCount > 0 || ImportEmpty)
                {
                    pFeatureClass = CreateFeatureClass(layer, m_Workspace, m_FeatDataset);
                }
                else
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }
                // A null class from CreateFeatureClass is finished with zero counts, so the
                // layer's import is still closed in the progress reports.
                if (pFeatureClass != null)
                {
                    layer.IsFinded = true;
                    //开始导入属性
                    ExportPoint(attriFile, attriTable, pFeatureClass, ref dicPoints);
                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, (DateTime.Now - d1));
                }
            }
            catch(Exception er)
            {
                ShowProgress(er.Message, -1, -1);

            }
            finally
            {
                // Clearing in finally releases the points even when creation or export throws.
                if (dicPoints != null)
                {
                    dicPoints.Clear();
                    dicPoints = null;
                }
            }
        }

        /// <summary>
        /// Line import that loads every line of L&lt;code&gt;.dat into memory before reading the
        /// attribute rows through ExportLine. ExecuteExport sends line layers to ExecuteExportLine2
        /// instead. Apart from the geometry type, the steps match the point version.
        /// </summary>
        private void ExecuteExportLine(MyLayer layer)
        {
            IDictionary<int, MyLine> dicLines=null;
           
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriTable = layer.AttriName;
                DateTime d1 = DateTime.Now;
                string file = GetTmpFileName(ysdm, "L", ".dat");
                string attriFile = GetTmpFileName(attriTable, "", ".dat");

                if (!File.Exists(file) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

               
                dicLines = new Dictionary<int, MyLine>();
                //加载线到内存
                if (!ReadLineFile(file,ysdm, ref dicLines))
                {
                    return;
                }

                int iCount = dicLines.Count;

                if (iCount > 0 || ImportEmpty)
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
                    //开始导入属性
                    ExportLine(attriFile, attriTable, pFeatureClass, ref dicLines);
                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, (DateTime.Now - d1));
                }
            }
            catch (Exception er)
            {
                ShowProgress(er.Message, -1, -1);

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

        /// <summary>
        /// Polygon import that loads a whole line file into memory and builds all polygons from it
        /// through ExportPoly. The line file is chosen by looking up the first non-zero edge BSM,
        /// first in the index for the line layer GetLineLayer names, or for the polygon's own code,
        /// and then in every L file with a ten-character code. If no polygon has a non-zero edge,
        /// or no index holds it, the method returns without calling ExportPoly.
        /// </summary>
        private void ExecuteExportPolygon(MyLayer layer)
        {
            IDictionary<int, MyPolygon> dicPolygons=null;
            IDictionary<int, MyLine> dicLines=null;
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriTable = layer.AttriName;
                DateTime d1 = DateTime.Now;
                string file = GetTmpFileName(ysdm, "Y", ".dat");
                string attriFile = GetTmpFileName(attriTable, "", ".dat");

                if (!File.Exists(file) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                dicPolygons = new Dictionary<int, MyPolygon>();
                //加载面到内存
                if (!ReadPolygonFile(file, ysdm,ref dicPolygons))
                {
                    return;
                }

                int iCount = dicPolygons.Count;

                if (iCount > 0 || ImportEmpty)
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
                    string lineLayer = GetLineLayer(layer.LayerName);
                    string lineYsdm = ysdm;
                    if (lineLayer != "")
                    {
                        foreach (MyLayer l in m_LayerStructs.Values)
                        {
                            if (l.LayerName == lineLayer)
                            {
                                lineYsdm = l.YSDM;
                                break;
                            }
                        }
                    }

                    //获取任意一个多边形bsm

                    if (iCount == 0)
                    {
                        return;
                    }

                    int bsm = 0;
                    // Stops at the first polygon whose first edge BSM is non-zero; polygons with
                    // an empty list or a 0 first entry are passed over.
                    foreach (int p in dicPolygons.Keys)
                    {
                        if (dicPolygons[p].BsmList.Count > 0)
                        {
                            bsm = dicPolygons[p].BsmList[0];
                            if (bsm != 0)
                            {
                                break;
                            }
                        }
                    }
                    // Edge BSMs may be stored with a sign; the absolute value is searched, so an
                    // edge of -57 is looked up as 57.
                    bsm = System.Math.Abs(bsm);
                    if (bsm == 0)
                        return;

                    bool bFind = false;
                    string idxFile = GetTmpFileName(lineYsdm, "L", ".idx");
                    if (File.Exists(idxFile))
                    {
                        bFind = FindBSMFromIdxFile(idxFile, bsm);
                    }
                    //如果在同要素代码标识码中没有找到构面的线，则在所有的线中寻找
                   
                    if (!bFind)
                    {
                        // In Directory.GetFiles each ? may match zero or one character, so the
                        // pattern also picks up shorter names; the length test keeps only names
                        // made of L plus exactly ten characters.
                        string[] files = Directory.GetFiles(TMPFilePath, "L??????????.idx", SearchOption.TopDirectoryOnly);
                        foreach (string f in files)
                        {
                            if (Path.GetFileNameWithoutExtension(f).Length != 11)
                                continue;
                            bFind = FindBSMFromIdxFile(f, bsm);
                            if (bFind)
                            {
                                idxFile = f;
                                break;
                            }

                        }
                    }
                    if (!bFind)
                        return;
                    
                    // The .dat file with the same base name as the matching index holds the line
                    // geometry.
                    string lineFile = Path.ChangeExtension(idxFile, ".dat");

                    dicLines = new Dictionary<int, MyLine>();
                    ReadLineFile(lineFile,"", ref dicLines);
                    //开始导入属性
                    ExportPoly(attriFile, attriTable, pFeatureClass, ref dicPolygons, ref dicLines);
                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, (DateTime.Now - d1));
                }
            }
            catch (Exception er)
            {
                ShowProgress(er.Message, -1, -1);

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

        /// <summary>
        /// Imports one annotation layer. Geometry comes from A&lt;code&gt;.dat and attributes from
        /// &lt;code&gt;.dat, the file ReadAnnoAttribute writes per code, rather than one named
        /// after the attribute table. The class is created only when at least one annotation was
        /// read, without consulting ImportEmpty, and the first annotation in the dictionary's
        /// enumeration serves as the template passed to CreateAnnoFeatureClass.
        /// </summary>
        private void ExecuteExportAnno(MyLayer layer)
        {
            IDictionary<int, MyAnno> dicAnnos=null;
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriTable = layer.AttriName;
                DateTime d1 = DateTime.Now;
                string file = GetTmpFileName(ysdm, "A", ".dat");
                string attriFile = GetTmpFileName(ysdm, "", ".dat");
                if (!File.Exists(file) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }
                dicAnnos = new Dictionary<int, MyAnno>();
                //加载注记到内存
                if (!ReadAnnoFile(file,ysdm, ref dicAnnos))
                {
                    return;
                }

                int iCount = dicAnnos.Count;
                if (iCount > 0)
                {
                    MyAnno anno = null;
                    foreach (int k in dicAnnos.Keys)
                    {
                        anno = dicAnnos[k];
                        break;
                    }

                    IList<MyField> fields = layer.Fields;

                    string targetClassName = GetTargetLayerName(layer.LayerName);
                    pFeatureClass = CreateAnnoFeatureClass(m_Workspace, targetClassName, fields, anno);
                }
                else
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                }
                if (pFeatureClass != null)
                {
                    layer.IsFinded = true;
                    //开始导入属性
                    ExportAnno(attriFile, attriTable, pFeatureClass, ref dicAnnos);
                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, (DateTime.Now - d1));
                }
            }
            catch (Exception er)
            {
                ShowProgress(er.Message, -1, -1);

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
        /// <summary>
        /// 线类型的新导入方式
        /// </summary>
        private void ExecuteExportLine2(MyLayer layer)
        {
            // Line import that keeps attributes in memory and streams geometry. The attribute rows
            // are loaded into a BSM map, the class is created when there are rows or ImportEmpty
            // is set, and ExportLine2 then reads L<code>.dat record by record, so memory holds one
            // line at a time instead of the whole layer's geometry.
            IDictionary<int, string> dicAtt = null;
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriTable = layer.AttriName;
                DateTime d1 = DateTime.Now;
                string file = GetTmpFileName(ysdm, "L", ".dat");
                string attriFile = GetTmpFileName(attriTable, "", ".dat");

                if (!File.Exists(file) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }


                dicAtt = new Dictionary<int, string>();
                //加载属性到内存
                if (!ReadAttributeFile(attriFile, ref dicAtt))
                {
                    return;
                }

                // Here the attribute row count, not the geometry count, decides whether the layer
                // counts as empty.
                int iCount = dicAtt.Count;

                if (iCount > 0 || ImportEmpty)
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
                    //开始导入属性
                    ExportLine2(file, attriTable, pFeatureClass, ref dicAtt);
                }
                else
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, (DateTime.Now - d1));
                }
            }
            catch (Exception er)
            {
                ShowProgress(er.Message, -1, -1);

            }
            finally
            {
                if (dicAtt != null)
                {
                    dicAtt.Clear();
                    dicAtt = null;
                }
            }
        }
        /// <summary>
        /// 面类型的新的导入方式
        /// </summary>
        private void ExecuteExportPolygon2(MyLayer layer)
        {
            // Imports one polygon layer by finding the staged line file that holds its edges and
            // passing it to ExportPoly2 with a batch count. Polygons are loaded first; the class
            // is created when any exist or ImportEmpty is set, and a layer with none is finished
            // with zero counts. The line file is located through the first non-zero edge BSM, and
            // all polygons of the layer are then built from that one file.
            IDictionary<int, MyPolygon> dicPolygons = null;
           
            try
            {
                IFeatureClass pFeatureClass = null;
                string ysdm = layer.YSDM;
                string attriTable = layer.AttriName;
                DateTime d1 = DateTime.Now;
                string file = GetTmpFileName(ysdm, "Y", ".dat");
                string attriFile = GetTmpFileName(attriTable, "", ".dat");

                if (!File.Exists(file) || !File.Exists(attriFile))
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }

                dicPolygons = new Dictionary<int, MyPolygon>();
                //加载面到内存
                if (!ReadPolygonFile(file, ysdm, ref dicPolygons))
                {
                    return;
                }

                int iCount = dicPolygons.Count;

                if (iCount > 0 || ImportEmpty)
                {
                    pFeatureClass = CreateFeatureClass(layer, m_Workspace, m_FeatDataset);
                }
                else
                {
                    layer.IsFinded = false;
                    ShowProgress(layer.LayerName + "为空图层，跳过", -1, -1);
                    return;
                }
                if (pFeatureClass == null)
                {
                    return;
                }
                layer.IsFinded = true;
                // The name returned by GetLineLayer is compared with layer names to find the
                // matching line layer's code. An empty result, or no matching layer, leaves the
                // polygon's own code as the first candidate.
                string lineLayer = VCTReader.GetLineLayer(layer.LayerName);
                string lineYsdm = ysdm;
                if (lineLayer != "")
                {
                    foreach (MyLayer l in m_LayerStructs.Values)
                    {
                        if (l.LayerName == lineLayer)
                        {
                            lineYsdm = l.YSDM;
                            break;
                        }
                    }
                }

                // With ImportEmpty set, an empty layer reaches this point after its class was
                // created and is finished with zero counts.
                if (iCount == 0)
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, (DateTime.Now - d1));
                   
                    return;
                }

              
                int bsm = 0;
                foreach (int p in dicPolygons.Keys)
                {
                    if (dicPolygons[p].BsmList.Count > 0)
                    {
                        bsm = dicPolygons[p].BsmList[0];
                        if (bsm != 0)
                        {
                            break;
                        }
                    }
                }
                bsm = System.Math.Abs(bsm);
                if (bsm == 0)
                {
                    FinishImport(GetTargetLayerName(layer.LayerName), 0, 0, (DateTime.Now - d1));
                    return;
                }
                
                // Search order: the matched line layer's index, then the polygon layer's own code
                // when it differs, then every L file with a ten-character code. The first index
                // whose first field equals the BSM decides which line file is used.
                bool bFind=false;
                string idxFile = GetTmpFileName(lineYsdm, "L", ".idx");
                if (File.Exists(idxFile))
                {
                    bFind = FindBSMFromIdxFile(idxFile, bsm);
                }
                //如果在同要素代码标识码中没有找到构面的线，则在所有的线中寻找
                if (bFind==false && lineYsdm != ysdm)
                {
                    // Second candidate: the polygon layer's own code, tried only when it differs
                    // from the first; a hit also moves lineYsdm to it.
                    idxFile = this.GetTmpFileName(ysdm, "L", ".idx");
                    if (File.Exists(idxFile))
                    {
                        bFind = FindBSMFromIdxFile(idxFile, bsm);
                    }
                    if (bFind)
                    {
                        lineYsdm = ysdm;
                    }
                }
                if (bFind == false)
                {

                    string[] files = Directory.GetFiles(TMPFilePath, "L??????????.idx", SearchOption.TopDirectoryOnly);
                    foreach (string f in files)
                    {
                        // Same length filter as in ExecuteExportPolygon: only L followed by
                        // exactly ten characters qualifies.
                        if (Path.GetFileNameWithoutExtension(f).Length != 11)
                            continue;
                        bFind = FindBSMFromIdxFile(f, bsm);
                        if (bFind)
                        {
                            idxFile = f;
                            break;
                        }

                    }
                }
                // Without a matching index the layer is reported and gets no features; the class
                // created above remains in place.
                if (!bFind)
                {
                    ShowProgress(layer.LayerName + "未找到构面的线层", -1, -1);
                    return;
                }
                string lineFile = Path.ChangeExtension(idxFile, ".dat");
                // The batch count comes from the file size: GetFileSize gives whole megabytes, and
                // one batch is planned for every started 80 MB. A 250 MB file gives ceil(250 /
                // 80.0) = 4 batches; any file under 1 MB gives 0, which is raised to 1.
                int filesize = GetFileSize(lineFile);
                int impCount = (int)Math.Ceiling(filesize / 80.0);
                if (impCount == 0)
                    impCount = 1;
                ExportPoly2(attriFile, lineFile, attriTable, pFeatureClass, ref dicPolygons, impCount);

            }
            catch (Exception er)
            {
                ShowProgress(er.Message, -1, -1);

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
        #region 导入部分
        /// <summary>
        /// 单个点图层导入
        /// </summary>
        private bool ExportPoint(string attriFile, string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, MyPoint> dicPoints)
        {
            
            // Inserts one point layer by reading the attribute .dat row by row: the first field is
            // the BSM, the point with that BSM supplies the shape, and the values are copied by
            // position into the attribute table's fields. Rows with a bad BSM, no point or a
            // failed geometry are logged and skipped, and insert failures are logged per row. The
            // cursor is flushed every m_FlushCount successful inserts and at the end, and released
            // in finally.
            IFeatureCursor pCursor = null;
           FileReader sr=null;
            try
            {
                string layername = (pFeatureClass as IDataset).Name;
                if (dicPoints.Count == 0)
                {
                    ShowProgress(attriTable + " 中要素个数为0", -1, -1);
                    return false;
                }
                DateTime time0 = DateTime.Now;

                int layerTCount = dicPoints.Count;
                int layerICount = 0;
                ShowProgress("", layerTCount, 0);
                IList<string> lstString = new List<string>();

                IList<int> fieldIdxes = new List<int>();
                // fieldIdxes[i] is the class's index for the table's i-th field. FindField returns
                // -1 for a field the class lacks; the set_Value failure that follows is swallowed,
                // so the remaining fields still get values.
                IList<MyField> fields=m_AttrTables[attriTable].Fields;
                int fieldCount=fields.Count;
                for (int i = 0; i < fieldCount; i++)
                {
                    fieldIdxes.Add(pFeatureClass.FindField(fields[i].FieldName));
                }

                int iCnt = -1;

                // Insert(true) requests a buffering cursor; buffered rows reach the class through
                // the Flush calls below.
                pCursor = pFeatureClass.Insert(true);
                IFeatureBuffer pFeatureBuffer=null;
                IPoint pPoint=null;
                int iImported = 0;
                string strVal = string.Empty;
                MyPoint mPoint = null;
                int iBSM = -1;
                string strLine = string.Empty;
                sr = new FileReader(attriFile);
                while (sr.ReadLine(out strLine))
                {
                    layerICount++;
                    // Progress is raised every m_TrigerEventCount rows, with the point count as
                    // the total.
                    if (layerICount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", layerTCount, layerICount);
                    }
                    // Rows are split on m_Delimiter; field 0 is the BSM.
                    GetSubString(strLine, m_Delimiter, lstString);
                    iBSM = ToInteger32(lstString[0]);
                    if (iBSM == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + lstString[0], -1, -1);
                        continue;
                    }
                    if (dicPoints.ContainsKey(iBSM))
                    {
                        mPoint = dicPoints[iBSM];
                    }
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素缺少图形描述部分", -1, -1);
                        continue;
                    }

                    pPoint = mPoint.ToESRIPoint();

                    if (pPoint == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素图形构建失败", -1, -1);
                        continue;
                    }

                    pFeatureBuffer = pFeatureClass.CreateFeatureBuffer();
                    try
                    {
                        // A shape without a reference gets the one chosen in Exe and is then
                        // projected when an export reference is set. Failures in these steps are
                        // swallowed and the row is still inserted.
                        if (pPoint.SpatialReference == null)
                        {
                            pPoint.SpatialReference = this.m_SpatialRef;
                        }

                        if (m_ExportSpatialRef != null)
                        {

                            pPoint.Project(m_ExportSpatialRef);
                        }

                        pFeatureBuffer.Shape = pPoint;
                    }
                    catch
                    {
                    }
                    // Only as many values as both the row and the table definition have are
                    // copied: a row of 12 values against 10 fields fills 10, and a row of 8 fills
                    // 8.
                    iCnt = Math.Min(fieldCount, lstString.Count);
                    for (int i = 0; i < iCnt; i++)
                    {
                        strVal = lstString[i];
                        try
                        {
                            pFeatureBuffer.set_Value(fieldIdxes[i], String2Object(strVal, fields[i]));
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        pCursor.InsertFeature(pFeatureBuffer);
                        iImported++;
                    }
                    catch (Exception er)
                    {
                        ShowProgress("LOG标识码为" + iBSM + "的要素导入失败：" + er.Message, -1, -1);
                    }
                    // Flushing in blocks keeps the buffered cursor from holding the whole layer at
                    // once.
                    if (iImported % m_FlushCount == 0)
                    {
                        pCursor.Flush();
                    }
                }
                pCursor.Flush();


                // When more rows were read than there are points, the reported total is raised to
                // the number of rows, so the finish message never shows fewer rows than were
                // processed.
                if (layerTCount < layerICount)
                {
                    layerTCount = layerICount;
                }
                FinishImport(layername, layerTCount, iImported, DateTime.Now - time0);
                return true;
            }
            catch (Exception er)
            {
                ShowProgress("导入" + attriTable + "出错:" + er.Message, -1, -1);
                return false;
            }
            finally
            {
                // The COM cursor is released and the file closed on every exit path.
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pCursor);
                if(sr!=null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Same row-driven insert as ExportPoint, except that the shape comes from the in-memory
        /// MyLine for the row's BSM, converted with ToESRIPolyline.
        /// </summary>
        private bool ExportLine(string attriFile ,string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, MyLine> dicLines)
        {
            
            IFeatureCursor pCursor = null;
            FileReader sr=null;
            try
            {
                string layername = (pFeatureClass as IDataset).Name;
                if (dicLines.Count == 0)
                {
                    ShowProgress(attriTable + " 中要素个数为0", -1, -1);
                    return false;
                }
                DateTime time0 = DateTime.Now;

                int layerTCount = dicLines.Count;
                int layerICount = 0;
                ShowProgress("", layerTCount, 0);
                IList<string> lstString = new List<string>();


                IList<int> fieldIdxes = new List<int>();
                IList<MyField> fields=m_AttrTables[attriTable].Fields;
                int fieldCounts=fields.Count;
                for (int i = 0; i < fieldCounts; i++)
                {
                    fieldIdxes.Add(pFeatureClass.FindField(fields[i].FieldName));
                }

                int iCnt = -1;
                
                pCursor = pFeatureClass.Insert(true);
                IFeatureBuffer pFeatureBuffer=null;
                IPolyline pLine=null;
                int iImported = 0;
                string strVal = string.Empty;
                MyLine mLine = null;
                int iBSM = -1;
                string strLine = string.Empty;
                sr = new FileReader(attriFile);
                while (sr.ReadLine(out strLine))
                {
                    layerICount++;
                    if (layerICount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", layerTCount, layerICount);
                    }
                    GetSubString(strLine, m_Delimiter, lstString);
                    iBSM = ToInteger32(lstString[0]);
                    if (iBSM == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + lstString[0], -1, -1);
                        continue;
                    }
                    if (dicLines.ContainsKey(iBSM))
                    {
                        mLine = dicLines[iBSM];
                    }
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素缺少图形描述部分", -1, -1);
                        continue;
                    }
                    pLine = mLine.ToESRIPolyline();
                    if (pLine == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素图形构建失败", -1, -1);
                        continue;
                    }

                    pFeatureBuffer = pFeatureClass.CreateFeatureBuffer();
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

                        pFeatureBuffer.Shape = pLine;
                    }
                    catch
                    { }
                    iCnt = Math.Min(fieldCounts, lstString.Count);
                    for (int i = 0; i < iCnt; i++)
                    {
                        strVal = lstString[i];
                        try
                        {
                            pFeatureBuffer.set_Value(fieldIdxes[i], String2Object(strVal, fields[i]));
                        }
                        catch
                        { }

                    }
                    try
                    {

                        pCursor.InsertFeature(pFeatureBuffer);
                        iImported++;
                    }
                    catch (Exception er)
                    {
                        ShowProgress("LOG标识码为" + iBSM + "的要素导入失败：" + er.Message, -1, -1);
                    }

                    if (iImported % m_FlushCount == 0)
                    {
                        pCursor.Flush();
                    }
                }
                
                pCursor.Flush();
                if (layerTCount < layerICount)
                {
                    layerTCount = layerICount;
                }
                FinishImport(layername, layerTCount, iImported, DateTime.Now - time0);
                return true;
            }
            catch (Exception er)
            {
                ShowProgress("导入" + attriTable + "出错:" + er.Message, -1, -1);
                return false;
            }
            finally
            {
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pCursor);
                if (sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Row-driven polygon insert: for each attribute row the polygon with that BSM is built by
        /// ConstructPolygon2 from the preloaded line map, checked against MaxPointCount when
        /// CheckPointCount is set, and then given its shape and attributes. A failed build logs the
        /// text that strLine holds after the call.
        /// </summary>
        private bool ExportPoly(string attriFile,string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, MyPolygon> dicPolygons, ref IDictionary<int, MyLine> dicLines)
        {
            
            IFeatureCursor pCursor = null;
            FileReader sr=null;
            try
            {
                string layername = (pFeatureClass as IDataset).Name;
                DateTime time0 = DateTime.Now;

                int layerTCount = dicPolygons.Count;
                int layerICount = 0;
                ShowProgress("", layerTCount, 0);
                IList<string> lstString = new List<string>();


                IList<int> fieldIdxes = new List<int>();

                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int fieldCounts = fields.Count;
                for (int i = 0; i < fieldCounts; i++)
                {
                    fieldIdxes.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                
                int iCnt = -1;
                IPolygon pPolygon = null;
                int iImported = 0;
                string strVal = string.Empty;
                int iBSM = -1;
                MyPolygon mPolygon=null;
                pCursor=pFeatureClass.Insert(true);
                IFeatureBuffer pFeatureBuffer = null;
                string strLine = string.Empty;
                
                IDictionary<int, MyLine> dicLineXtra;
                sr = new FileReader(attriFile);
                while (sr.ReadLine(out strLine))
                {
                    layerICount++;
                    if (layerICount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", layerTCount, layerICount);
                    }
                    GetSubString(strLine, m_Delimiter, lstString);
                    iBSM = ToInteger32(lstString[0]);
                    if (iBSM == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + lstString[0], -1, -1);
                        continue;
                    }
                    if (dicPolygons.ContainsKey(iBSM))
                    {
                        mPolygon = dicPolygons[iBSM];
                    }
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素缺少图形描述", -1, -1);
                        continue;
                    }
                    // A fresh null is passed for each polygon, so nothing ConstructPolygon2 stores
                    // through this reference carries over to the next one.
                    dicLineXtra = null;
                    pPolygon = ConstructPolygon2(ref mPolygon, ref dicLines,ref  dicLineXtra, ref strLine);
                    if (pPolygon == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素图形构建失败 "+strLine, -1, -1);
                        continue;
                    }
                    // Polygons with more than MaxPointCount vertices are logged and skipped, but
                    // only when CheckPointCount is set.
                    if (CheckPointCount)
                    {
                        IPointCollection pc = pPolygon as IPointCollection;
                        if (pc.PointCount > MaxPointCount)
                        {
                            ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素图形点数超限", -1, -1);
                            continue;
                        }
                    }
                  
                    pFeatureBuffer = pFeatureClass.CreateFeatureBuffer();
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

                        pFeatureBuffer.Shape = pPolygon;
                    }
                    catch
                    {
                    }
                    iCnt = Math.Min(fieldCounts, lstString.Count);
                    for (int i = 0; i < iCnt; i++)
                    {
                        strVal = lstString[i];
                        // Blank values are not written, leaving those fields as the new buffer had
                        // them; the point and line exporters write blanks too.
                        if (strVal.Trim().Length == 0)
                            continue;
                        try
                        {
                            pFeatureBuffer.set_Value(fieldIdxes[i], String2Object(strVal, fields[i]));
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        pCursor.InsertFeature(pFeatureBuffer);
                        iImported++;
                    }
                    catch (Exception er)
                    {
                        ShowProgress("LOG标识码为" + iBSM + "的要素导入失败：" + er.Message, -1, -1);
                    }
                    if (iImported % m_FlushCount == 0)
                    {
                        pCursor.Flush();
                    }
                }
                // The final flush pushes the last partial block.
                pCursor.Flush();

                if (layerTCount < layerICount)
                {
                    layerTCount = layerICount;
                }

                FinishImport(layername, layerTCount, iImported, DateTime.Now - time0);
                return true;
            }
            catch (Exception er)
            {
                ShowProgress("导入" + attriTable + "失败:" + er.Message, -1, -1);
                return false;
            }
            finally
            {
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pCursor);
                if (sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Row-driven annotation insert: each attribute row's BSM picks a MyAnno, ConstructAnno
        /// turns it into a text element, and the element becomes the feature's Annotation. Field
        /// values follow the ZJ table definition whatever attriTable is. Insert failures are
        /// skipped without a log entry, and the total passed to FinishImport is the annotation
        /// count.
        /// </summary>
        private bool ExportAnno(string attriFile, string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, MyAnno> dic)
        {
            
            IFeatureCursor pCursor = null;
            FileReader sr=null;
            try
            {
                int layerTCount = dic.Count;
                int layerICount = 0;
                if (pFeatureClass == null)
                {
                    return false;
                }

                IDataset pDataset = pFeatureClass as IDataset;

                string layername = pDataset.Name;
                DateTime time0 = DateTime.Now;
                ShowProgress("", layerTCount, 0);
                IList<string> lstString = new List<string>();


                IList<int> fieldIdxes = new List<int>();
                IList<MyField> fields = m_AttrTables["ZJ"].Fields;
                int fieldCount = fields.Count;
                for (int i = 0; i < fieldCount; i++)
                {
                    fieldIdxes.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                
                int iCnt = -1;
                pCursor = pFeatureClass.Insert(true);
                IFeatureBuffer pFeatureBuffer = null;
                IAnnotationFeature pAF = null;
                MyAnno anno=null;
                int iImported = 0;
                string strVal = string.Empty;
                int iBSM = -1;
                ITextElement pEle = new TextElementClass();
                IElement pElement = pEle as IElement;
                string strLine = string.Empty;

                sr = new FileReader(attriFile);
                while (sr.ReadLine(out strLine))
                {
                    layerICount++;
                    if (layerICount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", layerTCount, layerICount);
                    }

                    GetSubString(strLine, m_Delimiter, lstString);
                    iBSM = ToInteger32(lstString[0]);
                    if (iBSM == -1)
                    {
                        ShowProgress("LOG" + attriTable + "标识码描述错误，标识码为" + lstString[0], -1, -1);
                        continue;
                    }
                    if (dic.ContainsKey(iBSM))
                    {
                        anno = dic[iBSM];
                    }
                    else
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素缺少图形描述", -1, -1);
                        continue;
                    }
                    // strLine doubles as the error text: ConstructAnno overwrites it only when it
                    // fails, and the message is then logged with the BSM.
                    pElement = ConstructAnno(ref anno, ref strLine);
                    if (pElement == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素构建失败 " + strLine, -1, -1);
                        continue;
                    }

                    pFeatureBuffer = pFeatureClass.CreateFeatureBuffer();
                    // The buffer is cast to IAnnotationFeature so the text element can be assigned
                    // as the feature's annotation.
                    pAF = (IAnnotationFeature)pFeatureBuffer;
                    pAF.Annotation = pElement;

                    iCnt = Math.Min(fieldCount, lstString.Count);
                    for (int i = 0; i < iCnt; i++)
                    {
                        strVal = lstString[i];
                        try
                        {
                            pFeatureBuffer.set_Value(fieldIdxes[i], String2Object(strVal, fields[i]));
                        }
                        catch
                        {

                        }
                    }
                    try
                    {
                        pCursor.InsertFeature(pFeatureBuffer);
                        iImported++;
                    }
                    catch
                    {

                    }
                    if (iImported % m_FlushCount == 0)
                    {
                        pCursor.Flush();
                    }
                }
                pCursor.Flush();
                FinishImport(layername, layerTCount, iImported, DateTime.Now - time0);
                return true;
            }
            catch (Exception er)
            {
                ShowProgress("导入注记出错:" + er.Message, -1, -1);
                return false;
            }
            finally
            {
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pCursor);
                if (sr != null)
                    sr.Close();
            }
        }
        /// <summary>
        ///导入线类型要素的新方式
        /// </summary>
        private bool ExportLine2(string dataFile, string attriTable, IFeatureClass pFeatureClass, ref IDictionary<int, string> dicAttris)
        {
            
            // Geometry-driven line insert: it streams L<code>.dat, rebuilding one line at a time
            // in a single reused MyLine, and looks up each BSM's row in dicAttris. Records without
            // a row are logged and skipped, and rows without geometry are never inserted. Vertex
            // lines must yield exactly two numbers; any others are logged and left out.
            IFeatureCursor pCursor = null;
            FileReader sr=null;
            try
            {
                string layername = (pFeatureClass as IDataset).Name;
                if (dicAttris.Count == 0)
                {
                    ShowProgress(attriTable + " 中要素个数为0", -1, -1);
                    return false;
                }
                DateTime time0 = DateTime.Now;

                int layerTCount = dicAttris.Count;
                int layerICount = 0;
                ShowProgress("", layerTCount, 0);
                IList<string> sParts = new List<string>();
                IList<double> lstDouble = new List<double>();

                IList<int> fieldIdxes = new List<int>();
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int fieldCount = fields.Count;
                for (int i = 0; i < fieldCount; i++)
                {
                    fieldIdxes.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                
                int iCnt = -1;
                
                pCursor = pFeatureClass.Insert(true);
                IFeatureBuffer pFeatureBuffer = null;
                IPolyline pLine = null;
                int iImported = 0;
                int iBSM = -1;
                MyLine mLine = new MyLine();

                int pointCount = 0;
                string strLine = string.Empty;
                sr = new FileReader(dataFile);
                while (sr.ReadLine(out strLine))
                {
                    layerICount++;
                    if (layerICount % m_TrigerEventCount == 0)
                    {
                        ShowProgress("", layerTCount, layerICount);
                    }
                    // Record layout as written by ReadVCTLine: the BSM, then four lines of which
                    // the last is the vertex count, then that many vertex lines. All vertex lines
                    // are read before the attribute check, so a skipped record still leaves the
                    // reader on the next record.
                    iBSM = ToInteger32(strLine);
                    sr.ReadLine(out strLine);
                    sr.ReadLine(out strLine);
                    sr.ReadLine(out strLine);
                    sr.ReadLine(out strLine);
                    pointCount = ToInteger32(strLine);
                    // The same MyLine is cleared and refilled for each record; ToESRIPolyline is
                    // called before the next record is read, so vertices from different records
                    // never mix.
                    mLine.RemoveAll();
                    for (int i = 0; i < pointCount; i++)
                    {
                        sr.ReadLine(out strLine);
                        GetSubDouble(strLine, m_Delimiter, lstDouble);
                        if (lstDouble.Count == 2)
                        {
                            mLine.Add(new MyPoint(lstDouble[0], lstDouble[1]));
                        }
                        else
                        {
                            ShowProgress("LOG标识码为" + iBSM + "的线要素坐标维数有误 " + strLine, -1, -1);
                        }
                    }
                    if (!dicAttris.ContainsKey(iBSM))
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素缺少属性", -1, -1);
                        continue;
                    }
                    // The stored row is split into sParts, which supplies the field values by
                    // position.
                    GetSubString(dicAttris[iBSM], m_Delimiter, sParts);
                    
                    pLine = mLine.ToESRIPolyline();
                    if (pLine == null)
                    {
                        ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素图形构建失败", -1, -1);
                        continue;
                    }
                    pFeatureBuffer = pFeatureClass.CreateFeatureBuffer();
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

                        pFeatureBuffer.Shape = pLine;
                    }
                    catch
                    { }
                    iCnt = Math.Min(fieldCount, sParts.Count);
                    for (int i = 0; i < iCnt; i++)
                    {
                        try
                        {
                            pFeatureBuffer.set_Value(fieldIdxes[i], String2Object(sParts[i], fields[i]));
                        }
                        catch
                        { }
                    }
                    try
                    {
                        pCursor.InsertFeature(pFeatureBuffer);
                        iImported++;
                    }
                    catch (Exception er)
                    {
                        ShowProgress("LOG标识码为" + iBSM + "的要素导入失败：" + er.Message, -1, -1);
                    }
                    if (iImported % m_FlushCount == 0)
                    {
                        pCursor.Flush();
                    }
                }
                pCursor.Flush();
                if (layerTCount < layerICount)
                {
                    layerTCount = layerICount;
                }
                FinishImport(layername, layerTCount, iImported, DateTime.Now - time0);
                return true;
            }
            catch (Exception er)
            {
                ShowProgress("导入" + attriTable + "出错:" + er.Message, -1, -1);
                return false;
            }
            finally
            {
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pCursor);
                if (sr != null)
                    sr.Close();
            }
        }
        /// <summary>
        ///导入面类型的新方式
        /// </summary>
        private bool ExportPoly2(string attriFile, string lineFile, string attriTable, IFeatureClass pFeatureClass, ref  IDictionary<int, MyPolygon> dicPolygons,int ImpCount)
        {
            // Batched polygon insert that limits memory by loading only the lines a batch needs.
            // Attributes are loaded once and the polygons are split into batches; for each batch
            // the distinct absolute edge BSMs are collected, those lines are read from lineFile,
            // and every polygon of the batch is built, checked, given its attribute row and
            // inserted. One insert cursor serves all batches, and every collection is cleared in
            // finally.
            IDictionary<int, string> dicAttri = null;
            IDictionary<int, MyPolygon> objPolygons = null;
            IList<IDictionary<int, MyPolygon>> lstPolygons = null;
            IDictionary<int, MyLine> dicLineXtra = null;
            IDictionary<int, MyLine> dicLines = null;
            List<int> lBsm = null;
            IFeatureCursor pCursor = null;
            try
            {
                string layername = (pFeatureClass as IDataset).Name;
                
                DateTime time0 = DateTime.Now;

                int layerTCount = dicPolygons.Count;
                int layerICount = 0;
                ShowProgress("", layerTCount, 0);
                IList<string> lstString = new List<string>();


                IList<int> fieldIdxes = new List<int>();
                
                IList<MyField> fields = m_AttrTables[attriTable].Fields;
                int fieldCount = fields.Count;
                for (int i = 0; i < fieldCount; i++)
                {
                    fieldIdxes.Add(pFeatureClass.FindField(fields[i].FieldName));
                }
                
                IPolygon pPolygon = null;
                string strVal = string.Empty;
                int iImported = 0;
                int iCnt = 0;
                
                IFeatureBuffer pFeatureBuffer = null;

                string record = string.Empty;


                dicAttri = new Dictionary<int, string>();
                // If this read fails, dicAttri holds whatever was read so far, and polygons
                // without a row are later logged as lacking attributes.
                ReadAttributeFile(attriFile, ref dicAttri);

                lstPolygons = new List<IDictionary<int, MyPolygon>>();
                objPolygons = new Dictionary<int, MyPolygon>();
                lstPolygons.Add(objPolygons);

                // Each batch takes polyCountInEachFile + 1 polygons, because a new batch starts
                // only once the counter exceeds the quotient. With 10 polygons and ImpCount 4 the
                // quotient is 2, giving batches of 3, 3, 3 and 1. When the polygon count is a
                // multiple of that batch size, the list ends with an empty batch, which loads no
                // lines and inserts nothing.
                int polyCountInEachFile = dicPolygons.Count / ImpCount;
                int tempCount = 0;
                foreach (KeyValuePair<int, MyPolygon> kv in dicPolygons)
                {
                    objPolygons.Add(kv.Key, kv.Value);
                    tempCount++;
                    if (tempCount > polyCountInEachFile)
                    {
                        tempCount = 0;
                        objPolygons = new Dictionary<int, MyPolygon>();
                        lstPolygons.Add(objPolygons);
                    }
                }
               
                lBsm = new List<int>();
                dicLines = new Dictionary<int, MyLine>();
                // One cursor serves all batches, so flushing continues across batch boundaries.
                pCursor = pFeatureClass.Insert(true);
                pFeatureBuffer = null;
                foreach (IDictionary<int, MyPolygon> lstLayerPoly in lstPolygons)
                {
                    lBsm.Clear();
                    foreach (MyPolygon val in lstLayerPoly.Values)
                    {
                        // The absolute value identifies the line and 0 is ignored. Duplicates are
                        // removed so each line is requested once per batch.
                        foreach (int i in val.BsmList)
                        {
                            int iV = System.Math.Abs(i);
                            if (iV <= 0)
                                continue;
                            if (!lBsm.Contains(iV))
                            {
                                lBsm.Add(iV);
                                
                            }
                        }
                    }
                    // ReadLineFile clears dicLines first, so the previous batch's lines are gone;
                    // the list therefore has to cover every edge of every polygon in this batch.
                    ReadLineFile(lineFile,"", ref dicLines,ref lBsm);

                    foreach (int iBSM in lstLayerPoly.Keys)
                    {
                        layerICount++;
                        if (layerICount % m_TrigerEventCount == 0)
                        {
                            ShowProgress("", layerTCount, layerICount);
                        }
                        MyPolygon p = lstLayerPoly[iBSM];
                        // Unlike ExportPoly, polygons drive this loop and attributes are looked up
                        // afterwards, so rows without a polygon are never visited.
                        pPolygon = ConstructPolygon2(ref p, ref dicLines, ref dicLineXtra, ref record);
                        if (pPolygon == null)
                        {
                            ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素图形构建失败 " + record, -1, -1);
                            continue;
                        }
                        
                        if (CheckPointCount)
                        {
                            IPointCollection pc = pPolygon as IPointCollection;
                            if (pc.PointCount > MaxPointCount)
                            {
                                ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素图形点数超限", -1, -1);
                                continue;
                            }
                        }
                        if (!dicAttri.ContainsKey(iBSM))
                        {
                            ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素缺少属性", -1, -1);
                            continue;
                        }
                        string strAtri = dicAttri[iBSM];
                        GetSubString(strAtri, m_Delimiter, lstString);
                       
                        pFeatureBuffer = pFeatureClass.CreateFeatureBuffer();
                        try
                        {
                            if (pPolygon.SpatialReference == null)
                            {
                                pPolygon.SpatialReference =this.m_SpatialRef;
                            }

                            if (m_ExportSpatialRef != null)
                            {

                                pPolygon.Project(m_ExportSpatialRef);
                            }

                            pFeatureBuffer.Shape = pPolygon;
                        }
                        catch
                        {
                        }

                        iCnt = Math.Min(fieldCount, lstString.Count);
                        for (int i = 0; i < iCnt; i++)
                        {
                            strVal = lstString[i];
                            // Blank values are skipped, as in ExportPoly.
                            if (strVal.Trim().Length == 0)
                                continue;
                            try
                            {
                                pFeatureBuffer.set_Value(fieldIdxes[i], String2Object(strVal, fields[i]));
                            }
                            catch
                            {
                            }
                        }

                        try
                        {
                            pCursor.InsertFeature(pFeatureBuffer);
                            iImported++;
                        }
                        catch (Exception er)
                        {
                            ShowProgress("LOG" + attriTable + "标识码为" + iBSM + "的要素导入失败：" + er.Message, -1, -1);
                        }
                        if (iImported % m_FlushCount == 0)
                        {
                            pCursor.Flush();
                        }
                    }
                  
                }
                pCursor.Flush();
               
                if (layerTCount < layerICount)
                {
                    layerTCount = layerICount;
                }
                FinishImport(layername, layerTCount, iImported, DateTime.Now - time0);
                return true;
            }
            catch (Exception er)
            {
                ShowProgress("导入" + attriTable + "失败:" + er.Message, -1, -1);
                return false;
            }
            finally
            {
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pCursor);
                // Each batch dictionary and every other collection is cleared here, even when an
                // error ends the import early.
                if (dicAttri != null)
                {
                    dicAttri.Clear();
                    dicAttri = null;
                }
                if (lstPolygons != null)
                {
                    foreach (IDictionary<int, MyPolygon> d in lstPolygons)
                    {
                        d.Clear();
                    }
                    lstPolygons.Clear();
                    lstPolygons = null;
                }
                if (dicLines != null)
                {
                    dicLines.Clear();
                    dicLines = null;
                }
                if (lBsm != null)
                {
                    lBsm.Clear();
                    lBsm = null;
                }
                if (objPolygons != null)
                {
                    objPolygons.Clear();
                    objPolygons = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds a text element for one annotation: the location point, with its reference and
        /// projection handled like the feature shapes, the text, an angle from the location, and a
        /// font from the name, the size and the three-part style string. Each failed check returns
        /// null and puts a short message in err; err is left untouched on success.
        /// </summary>
        private IElement ConstructAnno(ref MyAnno pAnno,ref string err)
        {
            try
            {
                IList<string> lstString = new List<string>();
                ITextElement pTxElement = new TextElementClass();
                IFormattedTextSymbol pFormatTxtSym = new TextSymbolClass();
                stdole.IFontDisp pFontDisp = new stdole.StdFontClass() as stdole.IFontDisp;
                stdole.IFont pIFont = pFontDisp as stdole.IFont;


                IElement pElement = pTxElement as IElement;
                IPoint tmpGeo = pAnno.Location.ToESRIPoint();
                if (tmpGeo == null)
                {
                    err = "注记位置错误";
                    return null;
                }
                try
                {
                    // The location gets m_SpatialRef when it has none and is projected to the
                    // export reference when one is set; failures here are ignored and the point is
                    // used as it stands.
                    if (tmpGeo.SpatialReference == null)
                    {
                        tmpGeo.SpatialReference = this.m_SpatialRef;
                    }

                    if (m_ExportSpatialRef != null)
                    {

                        tmpGeo.Project(m_ExportSpatialRef);
                    }
                }
                catch
                {
                }
                pElement.Geometry = tmpGeo;
                pTxElement.Text = pAnno.AnnoContent;
                // The angle is taken from the location's Rotation value.
                pFormatTxtSym.Angle = pAnno.Location.Rotation;
                

                try
                {
                    // A font name that cannot be assigned returns null with a message instead of
                    // falling back to another font.
                    pIFont.Name = pAnno.FontName;
                }
                catch
                {
                    err = "字体名称错误";
                    return null;
                }

                // A zero size is rejected before it is assigned to the font.
                if (pAnno.FontSize == 0)
                {
                    err = "字体大小为0";
                    return null;
                }

                try
                {
                    pIFont.Size = (decimal)pAnno.FontSize;
                }
                catch
                {
                    err = "字体大小错误";
                    return null;
                }


                lstString.Clear();
                GetSubString(pAnno.BXX, m_Delimiter, lstString);
                // The style string must split into exactly three parts: a first part equal to 700
                // turns bold on, a second part other than 0 turns italic on, and a third part of Y
                // or T turns underline on. For example, parts 700, 1 and N give bold italic text
                // without underline; two or four parts reject the annotation.
                if (lstString.Count == 3)
                {
                    if (lstString[0] == "700")
                    {
                        pIFont.Bold = true;
                    }
                    else
                    {
                        pIFont.Bold = false;
                    }
                    if (lstString[1] == "0")
                    {
                        pIFont.Italic = false;
                    }
                    else
                    {
                        pIFont.Italic = true;
                    }
                    if (lstString[2] == "Y" || lstString[2] == "T")
                    {
                        pIFont.Underline = true;
                    }
                    else
                    {
                        pIFont.Underline = false;
                    }

                }
                else
                {
                    err = "磅数，形状，下划线描述错误";
                    return null;
                }

                // The font is attached to the symbol, and the symbol to the element, only after
                // every check has passed.
                pFormatTxtSym.Font = pFontDisp;
                pTxElement.Symbol = pFormatTxtSym;
                return pElement;
            }
            catch (Exception er)
            {
                err = er.Message;
                return null;
            }
        }

        /// <summary>
        /// 用文件读取方式从idx文件中查找bsm
        /// </summary>
        private bool FindBSMFromIdxFile(string idxfile, int bsm)
        {
            // Scans an index file line by line and reports whether any entry's first
            // comma-separated field equals the decimal text of bsm. The match is textual, so an
            // entry written as 057 does not match 57. Read errors are not caught here and reach
            // the caller's handler; the file is closed in either case.
            FileReader f = null;
            try
            {
                string bsmStr = bsm.ToString();
                f = new FileReader(idxfile);
                string ln = string.Empty;
                IList<string> lst = new List<string>();
                while (f.ReadLine(out ln))
                {
                    // Split on a comma, the separator the section readers use when writing index
                    // lines.
                    GetSubString(ln, ',', lst);
                    if (lst.Count>0 && lst[0] == bsmStr)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                if (f != null)
                {
                    f.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the file size in whole megabytes, truncated: 1,572,864 bytes is 1.5 MB and
        /// yields 1. A missing or unreadable file yields 0 instead of throwing.
        /// </summary>
        private int GetFileSize(string file)
        {
            int sizeM = 0;
            try
            {
                FileInfo fi = new FileInfo(file);

                sizeM = (int)(fi.Length / 1024.0 / 1024.0);
            }
            catch
            { 
            }
            return sizeM;
        }
    }
}
