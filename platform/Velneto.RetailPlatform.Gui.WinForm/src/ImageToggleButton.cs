using System;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// An image button that stays down: each click flips Checked before Click is raised, so
    /// Click handlers see the new state. A checked button shows its Pressed graphic.
    /// </summary>
    public class ImageToggleButton : ImageButton
    {
        private bool m_checked;

        public bool Checked
        {
            get { return m_checked; }
            set
            {
                m_checked = value;
                Invalidate();
            }
        }

        /// <summary>True when a click flips Checked.</summary>
        protected virtual bool ClickToggles
        {
            get { return true; }
        }

        protected override bool ShowsPressed
        {
            get { return m_checked || base.ShowsPressed; }
        }

        protected override void OnClick(EventArgs e)
        {
            if (ClickToggles)
                Checked = !m_checked;
            base.OnClick(e);
        }
    }
}
