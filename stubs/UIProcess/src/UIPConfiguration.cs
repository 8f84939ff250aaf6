// Replacement for the Microsoft UIP application block (Microsoft.ApplicationBlocks.UIProcess),
// which no registry serves: a small working navigation engine with the members the code calls.
// It reads the navigation graphs from an XML file:
//   <uipConfiguration>
//     <objectTypes><viewManager name="m" type="..."/><navigator name="n" type="..."/></objectTypes>
//     <views><view name="V" type="Ns.Form, Asm" controller="C"/></views>
//     <controllers><controller name="C" type="Ns.Controller, Asm"/></controllers>
//     <navigationGraph name="Task" startView="V" viewManager="m" navigator="n">
//       <node view="V" anyAttribute="value"><navigateTo navigateValue="next" view="W"/></node>
//     </navigationGraph>
//   </uipConfiguration>
// and creates the navigator (ctor(string)), the view manager (ctor(NodeSettings[])), the
// controllers (ctor(Navigator)) and the views (ctor(ViewSettings)) by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>The settings of one node of a navigation graph: its view, exits and attributes.</summary>
    public class NodeSettings
    {
        private readonly Dictionary<string, string> m_attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_navigateTo = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal NodeSettings(XmlElement node)
        {
            foreach (XmlAttribute a in node.Attributes)
                m_attributes[a.Name] = a.Value;
            ViewName = node.GetAttribute("view");
            foreach (XmlElement to in node.SelectNodes("navigateTo"))
                m_navigateTo[to.GetAttribute("navigateValue")] = to.GetAttribute("view");
        }

        public string ViewName { get; private set; }

        /// <summary>The view that a navigate value leads to from this node, or null.</summary>
        public string GetNextView(string navigateValue)
        {
            string view;
            return m_navigateTo.TryGetValue(navigateValue, out view) ? view : null;
        }

        public string GetAttribute(string name, string defaultValue)
        {
            string value;
            return m_attributes.TryGetValue(name, out value) ? value : defaultValue;
        }
    }

    /// <summary>A view's settings: its name, type, controller and the node it stands in.</summary>
    public class ViewSettings
    {
        internal ViewSettings(string name, string type, string controllerType, NodeSettings node)
        {
            Name = name;
            Type = type;
            ControllerType = controllerType;
            Navigator = node;
        }

        public string Name { get; private set; }
        public string Type { get; private set; }
        public string ControllerType { get; private set; }

        /// <summary>The node of the navigation graph that shows this view, with its attributes.</summary>
        public NodeSettings Navigator { get; private set; }

        public ControllerBase CreateController(Navigator navigator)
        {
            return (ControllerBase)Activator.CreateInstance(System.Type.GetType(ControllerType, true), navigator);
        }

        public object CreateView()
        {
            return Activator.CreateInstance(System.Type.GetType(Type, true), this);
        }
    }

    /// <summary>One navigation graph (a task) of the configuration file.</summary>
    public class NavigationGraphSettings
    {
        internal NavigationGraphSettings(XmlElement graph, UIPConfiguration config)
        {
            Name = graph.GetAttribute("name");
            StartView = graph.GetAttribute("startView");
            ViewManagerType = config.ObjectType("viewManager", graph.GetAttribute("viewManager"));
            NavigatorType = config.ObjectType("navigator", graph.GetAttribute("navigator"));
            List<NodeSettings> nodes = new List<NodeSettings>();
            foreach (XmlElement node in graph.SelectNodes("node"))
                nodes.Add(new NodeSettings(node));
            Nodes = nodes.ToArray();
            List<ViewSettings> views = new List<ViewSettings>();
            foreach (NodeSettings node in Nodes)
                views.Add(config.CreateViewSettings(node));
            Views = views.ToArray();
        }

        public string Name { get; private set; }
        public string StartView { get; private set; }
        public string ViewManagerType { get; private set; }
        public string NavigatorType { get; private set; }
        public NodeSettings[] Nodes { get; private set; }
        public ViewSettings[] Views { get; private set; }

        public ViewSettings GetView(string name)
        {
            return Array.Find(Views, v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>The navigation configuration file, read once.</summary>
    public class UIPConfiguration
    {
        private static UIPConfiguration s_current;
        private readonly XmlDocument m_doc = new XmlDocument();

        /// <summary>The file read; by default uipConfiguration.xml in the Config folder beside the program.</summary>
        public static string ConfigurationFile = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config"), "uipConfiguration.xml");

        public static UIPConfiguration Current
        {
            get
            {
                if (s_current == null)
                    s_current = new UIPConfiguration(ConfigurationFile);
                return s_current;
            }
            set { s_current = value; }
        }

        public UIPConfiguration(string file)
        {
            m_doc.Load(file);
        }

        public NavigationGraphSettings GetNavigationGraph(string name)
        {
            foreach (XmlElement graph in m_doc.DocumentElement.SelectNodes("navigationGraph"))
            {
                if (string.Equals(graph.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                    return new NavigationGraphSettings(graph, this);
            }
            throw new ArgumentException("No navigation graph named " + name);
        }

        internal string ObjectType(string kind, string name)
        {
            XmlElement e = (XmlElement)m_doc.DocumentElement.SelectSingleNode("objectTypes/" + kind + "[@name='" + name + "']");
            return e == null ? name : e.GetAttribute("type");
        }

        internal ViewSettings CreateViewSettings(NodeSettings node)
        {
            XmlElement view = null;
            foreach (XmlElement v in m_doc.DocumentElement.SelectNodes("views/view"))
            {
                if (string.Equals(v.GetAttribute("name"), node.ViewName, StringComparison.OrdinalIgnoreCase))
                    view = v;
            }
            if (view == null)
                throw new ArgumentException("No view named " + node.ViewName);
            string controllerType = null;
            foreach (XmlElement c in m_doc.DocumentElement.SelectNodes("controllers/controller"))
            {
                if (c.GetAttribute("name") == view.GetAttribute("controller"))
                    controllerType = c.GetAttribute("type");
            }
            return new ViewSettings(view.GetAttribute("name"), view.GetAttribute("type"), controllerType ?? view.GetAttribute("controller"), node);
        }
    }
}
