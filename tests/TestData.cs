using System;
using System.IO;
using System.Text;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace VCTBiz.Tests
{
    /// <summary>Sample files and their variants for the tests.</summary>
    internal static class TestData
    {
        public static readonly Encoding GB2312 = Encoding.GetEncoding("GB2312");

        public static string Sample(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        /// <summary>A new empty folder of the test's own.</summary>
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vctbiz-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A copy of a sample in a folder of its own, for readers that put temp files beside it.</summary>
        public static string Copy(string name)
        {
            string path = Path.Combine(NewFolder(), name);
            File.Copy(Sample(name), path);
            return path;
        }

        /// <summary>A new personal geodatabase in a folder of the test's own, as a caller hands it to the readers.</summary>
        public static IFeatureWorkspace NewWorkspace()
        {
            IWorkspaceName name = new AccessWorkspaceFactoryClass().Create(NewFolder(), "target.mdb", null, 0);
            return (IFeatureWorkspace)((IName)name).Open();
        }

        /// <summary>A copy of a sample with its text changed, written in GB2312 as the readers expect.</summary>
        public static string Variant(string name, Func<string, string> change)
        {
            string text = File.ReadAllText(Sample(name), GB2312);
            string changed = change(text);
            if (changed == text) throw new InvalidOperationException("the variant changes nothing");
            string path = Path.Combine(NewFolder(), name);
            File.WriteAllText(path, changed, GB2312);
            return path;
        }
    }
}
