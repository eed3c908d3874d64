/*
 * Imports the VCT file named by the first argument into a new personal geodatabase and prints each
 * layer's name and feature count. Given a second path, it then exports the opened classes to that
 * path through ClsVCTWriter, keyed by each layer's YSDM. It returns 2 when no argument is given, 1
 * when the import or export fails, and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using VCTBiz;

namespace VCTExample
{
    /// <summary>
    /// 导入VCT文件到个人数据库，并列出各要素类的要素个数；给出第二个路径时再把各要素类导出为VCT
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: VCTExample.exe <file.vct> [<out.vct>]");
                return 2;
            }
            // Each run gets a fresh GUID-named folder, so the new workspace never clashes with one
            // left by an earlier run.
            string folder = Path.Combine(Path.GetTempPath(), "VCTExample-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            IWorkspaceName name = new AccessWorkspaceFactoryClass().Create(folder, "import.mdb", null, 0);
            IFeatureWorkspace workspace = (IFeatureWorkspace)((IName)name).Open();

            VCTReader reader = new VCTReader(args[0]);
            reader.Workspace = workspace;
            reader.OnShowProgress += (sender, e) => { if (e.Message.Length > 0) Console.WriteLine(e.Message); };
            if (!reader.Exe())
            {
                Console.WriteLine("导入失败");
                return 1;
            }
            Dictionary<string, IFeatureClass> classes = new Dictionary<string, IFeatureClass>();
            foreach (MyLayer layer in reader.LayerStructs.Values)
            {
                // The class is opened under the name that GetTargetLayerName gives, not under the
                // layer name itself.
                IFeatureClass featureClass = workspace.OpenFeatureClass(reader.GetTargetLayerName(layer.LayerName));
                Console.WriteLine("{0}\t{1}", layer.LayerName, featureClass.FeatureCount(null));
                // Add throws if two layers share a YSDM.
                classes.Add(layer.YSDM, featureClass);
            }
            if (args.Length > 1 && !new ClsVCTWriter(classes, args[1]).ExecuteWrite())
            {
                Console.WriteLine("导出失败");
                return 1;
            }
            return 0;
        }
    }
}
