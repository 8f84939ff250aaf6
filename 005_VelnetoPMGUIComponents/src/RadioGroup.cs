/*
 * Keeps at most one ImageToggleButton in a set checked, or exactly one when AlwaysOneChecked is
 * true. Initialize must be called before clicks are tracked: it subscribes to each button once and
 * normalises the starting checks, so AlwaysOneChecked should be set before it. Each click then
 * updates the tracked index and raises SelectionChanged.
 */
using System;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
    public class RadioGroup
    {
        const int NoButton = -1;

        ImageToggleButton[] mButtons;
        EventHandler mClicker;
        bool mAlwaysOne;
        int mCheckedButtonIndex = NoButton;
        /// <summary>
        /// Guards against subscribing twice when Initialize is called again.
        /// </summary>
        bool mListening;

        public event EventHandler SelectionChanged;

        /// <summary>
        /// Stores the array itself and subscribes to nothing until Initialize runs.
        /// </summary>
        public RadioGroup(ImageToggleButton[] buttons)
        {
            this.mButtons = buttons;
            this.mClicker = new EventHandler(RadioGroup_Click);
        }

        /// <summary>
        /// The first checked button wins and later ones are unchecked, so states false, true, true
        /// give index 1 and uncheck button 2. With AlwaysOneChecked and none checked, button 0 is
        /// checked, so the array must not be empty then.
        /// </summary>
        public void Initialize()
        {
            if (!this.mListening)
            {
                this.Listen();
                this.mListening = true;
            }
            this.mCheckedButtonIndex = NoButton;
            for (int i = 0; i < this.mButtons.Length; ++i)
            {
                if (this.mButtons[i].Checked)
                {
                    if (NoButton == this.mCheckedButtonIndex)
                    {
                        this.mCheckedButtonIndex = i;
                    }
                    else
                    {
                        this.mButtons[i].Checked = false;
                    }
                }
            }
            if (this.AlwaysOneChecked)
            {
                if (NoButton == this.mCheckedButtonIndex)
                {
                    this.mButtons[0].Checked = true;
                    this.mCheckedButtonIndex = 0;
                }
            }
        }

        public int CheckedButtonIndex
        {
            get { return this.mCheckedButtonIndex; }
        }

        public bool AlwaysOneChecked
        {
            get { return this.mAlwaysOne; }
            set { this.mAlwaysOne = value; }
        }

        public ImageToggleButton CheckedButton
        {
            get
            {
                if (NoButton == this.mCheckedButtonIndex)
                    return null;
                return this.mButtons[this.mCheckedButtonIndex];
            }
        }

        void Listen()
        {
            for (int i = 0; i < this.mButtons.Length; ++i)
            {
                this.mButtons[i].Click += this.mClicker;
            }
        }

        /// <summary>
        /// Example with previous index 1: clicking button 2 unchecks button 1 and stores 2.
        /// Clicking button 1 again forces it checked under AlwaysOneChecked, or otherwise sets
        /// NoButton. SelectionChanged fires on every click, even when nothing changed.
        /// </summary>
        void RadioGroup_Click(object sender, EventArgs e)
        {
            ImageToggleButton b = (sender as ImageToggleButton);
            int newButton = 0;
            for (; newButton < this.mButtons.Length; ++newButton)
            {
                if (object.ReferenceEquals(b, this.mButtons[newButton]))
                    break;
            }
            if (newButton != this.mCheckedButtonIndex)
            {
                if (NoButton != this.mCheckedButtonIndex)
                    this.mButtons[this.mCheckedButtonIndex].Checked = false;
                this.mCheckedButtonIndex = newButton;
            }
            else if (this.AlwaysOneChecked)
            {
                b.Checked = true;
            }
            else
            {
                this.mCheckedButtonIndex = NoButton;
            }

            if (this.SelectionChanged != null)
                this.SelectionChanged(this, null);
        }
    }

}
