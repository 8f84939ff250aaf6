using System;
using System.IO;
using System.Text;
using Velneto.RetailPlatform.Config;

namespace Velneto.Tests
{
    /// <summary>
    /// A temporary folder with a config-set container file that Cfg is pointed at. Tests that use
    /// Cfg share the "Cfg" collection, so they never run at once.
    /// </summary>
    public sealed class TestConfig : IDisposable
    {
        public readonly string Dir;
        private readonly StringBuilder m_sets = new StringBuilder();

        public TestConfig()
        {
            Dir = Path.Combine(Path.GetTempPath(), "velneto-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
        }

        public string PathOf(string name)
        {
            return Path.Combine(Dir, name);
        }

        public TestConfig Set(string name, string type, string location, string access = "Full", string options = "")
        {
            m_sets.AppendFormat("<Key Name=\"{0}\"><Value Name=\"Type\">{1}</Value><Value Name=\"Access\">{2}</Value>" +
                "<Value Name=\"Location\">{3}</Value><Value Name=\"Options\">{4}</Value></Key>", name, type, access, location, options);
            return this;
        }

        public TestConfig File(string name, string xml)
        {
            string path = PathOf(name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, xml);
            return this;
        }

        public TestConfig Load()
        {
            string container = "<Configuration><Key Name=\"Folders\"><Value Name=\"config\">" + Dir + "</Value>" +
                "<Value Name=\"nested\">{config}\\nested</Value></Key><Key Name=\"ConfigSets\">" + m_sets + "</Key></Configuration>";
            System.IO.File.WriteAllText(PathOf("ConfigSets.xml"), container);
            Cfg.Load(PathOf("ConfigSets.xml"));
            ForgetDevices();
            return this;
        }

        /// <summary>The device manager loads its devices once: let it load them from the settings now in force.</summary>
        public static void ForgetDevices()
        {
            typeof(Velneto.RetailPlatform.DeviceManager.DeviceManager).GetField("s_instance",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
