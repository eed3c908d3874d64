using System;
using System.IO;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using VCTBiz;

namespace VCTExample
{
    /// <summary>
    /// 导入VCT文件到个人数据库，并列出各要素类的要素个数
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: VCTExample.exe <file.vct>");
                return 2;
            }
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
            foreach (MyLayer layer in reader.LayerStructs.Values)
            {
                IFeatureClass featureClass = workspace.OpenFeatureClass(reader.GetTargetLayerName(layer.LayerName));
                Console.WriteLine("{0}\t{1}", layer.LayerName, featureClass.FeatureCount(null));
            }
            return 0;
        }
    }
}
