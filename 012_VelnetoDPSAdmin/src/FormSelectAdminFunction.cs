using System;
using System.Collections.Generic;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// The admin menu. Its entries are the sub-keys of SetupPrivate\AdminMenu, in name order; each
    /// has a Label and Button key and either Navigate (a navigate value of the menu's node) or
    /// Controller (an ILaunchUIP button controller's type, created with the menu's Navigator) with
    /// its LaunchName. A controller's entry is shown only when CanLaunchUIP() allows it. Four
    /// entries fit on a page; where more follow, the fourth button goes on to FormAdditionalFunctions.
    /// </summary>
    public class FormSelectAdminFunction : FormSetupButtonBase
    {
        public enum ActionCodes
        {
            Navigate,
            Launch,
            More
        }

        private class Entry
        {
            public ActionCodes Code;
            public string Label;
            public string Button;
            public string NavigateValue;
            public ILaunchUIP Launcher;
        }

        internal const string MenuKey = @"SetupPrivate\AdminMenu";
        internal const string PageState = "AdminMenuFirstEntry";

        private readonly List<Entry> _page = new List<Entry>();
        private LoggingHelper _log = new LoggingHelper("FormSelectAdminFunction");

        public FormSelectAdminFunction(ViewSettings viewSettings) : base(viewSettings)
        {
            ImageButton[] buttons = { btn1, btn2, btn3, btn4 };
            for (int i = 0; i < buttons.Length; i++)
            {
                // A for loop shares one variable among all its closures. Without the copy, every
                // button would select index 4.
                int index = i;
                buttons[i].Click += delegate { Select(index); };
            }
        }

        /// <summary>The index of the first entry that this page shows.</summary>
        protected virtual int FirstEntry
        {
            get { return 0; }
        }

        protected State TaskState
        {
            get { return ((ControllerBase)Controller).State; }
        }

        public override ViewChange InitializeKioskFormView()
        {
            List<Entry> entries = LoadEntries();
            // Keeps a stored start beyond the entry count, as when entries have become hidden,
            // from making GetRange throw.
            int first = Math.Min(FirstEntry, entries.Count);
            // With more than four left, three entries are shown plus More. For example, with 6
            // entries a page from 0 shows 0-2 and More, and the next page, from 3, shows 3-5.
            // Exactly four left fill all four buttons.
            int shown = entries.Count - first > 4 ? 3 : entries.Count - first;
            _page.AddRange(entries.GetRange(first, shown));
            if (first + shown < entries.Count)
                _page.Add(new Entry { Code = ActionCodes.More, Label = "FormAdminMain.More", Button = "FormAdminMain.btn" });
            ImageButton[] buttons = { btn1, btn2, btn3, btn4 };
            TransparentLabel[] labels = { lbl1, lbl2, lbl3, lbl4 };
            for (int i = 0; i < buttons.Length; i++)
            {
                // Buttons past the page's entries are hidden.
                bool used = i < _page.Count;
                buttons[i].Visible = labels[i].Visible = used;
                if (used)
                {
                    buttons[i].DatabaseKey = _page[i].Button;
                    labels[i].TextDatabaseKey = _page[i].Label;
                }
            }
            return base.InitializeKioskFormView();
        }

        private List<Entry> LoadEntries()
        {
            List<Entry> entries = new List<Entry>();
            string[] names = Cfg.GetSubKeyNames(MenuKey);
            // Ordinal order by sub-key name, independent of file order: "01Users" comes before
            // "02Printers", and "B" before "a".
            Array.Sort(names, StringComparer.Ordinal);
            foreach (string name in names)
            {
                string key = MenuKey + "\\" + name;
                Entry entry = new Entry
                {
                    Code = ActionCodes.Navigate,
                    Label = Cfg.GetString(key, "Label", name),
                    Button = Cfg.GetString(key, "Button", "FormAdminMain.btn"),
                    NavigateValue = Cfg.GetString(key, "Navigate", "")
                };
                string controller = Cfg.GetString(key, "Controller", "");
                if (controller.Length > 0)
                {
                    try
                    {
                        // The type name must be assembly-qualified unless the type is in this
                        // assembly or mscorlib. Its constructor must take the Navigator.
                        object launcher = Activator.CreateInstance(Type.GetType(controller, true), Navigator);
                        ILaunchNameAssignable named = launcher as ILaunchNameAssignable;
                        if (named != null)
                            named.LaunchName = Cfg.GetString(key, "LaunchName", "");
                        entry.Launcher = (ILaunchUIP)launcher;
                        entry.Code = ActionCodes.Launch;
                        // Skipped entries take no slot, so paging counts only shown entries.
                        if (!entry.Launcher.CanLaunchUIP())
                            continue;
                    }
                    catch (Exception ex)
                    {
                        // A broken entry is logged and left out, and the rest of the menu still
                        // shows.
                        _log.LogErr("Admin menu entry {0}: controller {1} can't be created. {2}", name, controller, ex.ToString());
                        continue;
                    }
                }
                entries.Add(entry);
            }
            return entries;
        }

        private void Select(int index)
        {
            Entry entry = _page[index];
            switch (entry.Code)
            {
                case ActionCodes.Launch:
                    entry.Launcher.LaunchUIP();
                    break;
                case ActionCodes.More:
                    // The next page starts 3 entries on, matching the three shown beside More.
                    // FormAdditionalFunctions reads this value back.
                    TaskState[PageState] = FirstEntry + 3;
                    Navigator.Navigate("more");
                    break;
                default:
                    Navigator.Navigate(entry.NavigateValue);
                    break;
            }
        }
    }

    /// <summary>The admin menu's next page: the entries after those of the page before it.</summary>
    public class FormAdditionalFunctions : FormSelectAdminFunction
    {
        public FormAdditionalFunctions(ViewSettings viewSettings) : base(viewSettings)
        {
        }

        protected override int FirstEntry
        {
            // No stored state means the first page.
            get { return TaskState.Contains(PageState) ? (int)TaskState[PageState] : 0; }
        }

        /// <summary>Going back shows the page before this one again.</summary>
        protected override void btnDone_Click(object sender, EventArgs e)
        {
            // FirstEntry is read before the base handler runs.
            TaskState[PageState] = FirstEntry - 3;
            base.btnDone_Click(sender, e);
        }
    }
}
