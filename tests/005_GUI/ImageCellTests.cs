/*
 * Checks how image cells show and enable their private quantity and rotate buttons after
 * VideoMode, Selectable and Quantity change. Each fact puts a cell on a shown Form, changes its
 * properties, then reads the child controls through reflection with Child.
 */
using System.Reflection;
using System.Windows.Forms;
using Velneto.PM.GUIComponents;
using Xunit;

namespace Velneto.Tests.Gui
{
    public class ImageCellTests
    {
        /// <summary>
        /// Reads a non-public instance field by name and casts it to Control. If the field is
        /// renamed, GetField returns null and the test fails with a NullReferenceException instead
        /// of an assertion message.
        /// </summary>
        static Control Child(Control cell, string field)
        {
            return (Control)cell.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cell);
        }

        [Fact]
        public void VideoModeHidesBothQuantityButtonsOfTheLargeCell()
        {
            using (Form form = new Form())
            {
                TN1ImageCell cell = new TN1ImageCell();
                form.Controls.Add(cell);
                // The form is shown because Control.Visible reads false for the children of a form
                // that is not shown, which would make the Visible asserts pass for the wrong
                // reason.
                form.Show();

                cell.VideoMode = true;

                Assert.False(Child(cell, "imageButtonQuantityUp").Visible);
                Assert.False(Child(cell, "imageButtonQuantityDown").Visible);
            }
        }

        [Fact]
        public void LeavingVideoModeOutsideToggleModeKeepsTheRotateButtonHidden()
        {
            using (Form form = new Form())
            {
                TN1ImageCell cell = new TN1ImageCell();
                form.Controls.Add(cell);
                form.Show();

                // Turning VideoMode on and then off is the path under test. The asserts check that
                // switching it off leaves both the rotate button and its label hidden.
                cell.VideoMode = true;
                cell.VideoMode = false;

                Assert.False(Child(cell, "imageButtonRotate").Visible);
                Assert.False(Child(cell, "transparentLabelRotate").Visible);
            }
        }

        [Fact]
        public void QuantityCannotBeRaisedOnACellThatIsNotSelectable()
        {
            using (Form form = new Form())
            {
                TN6ImageCell cell = new TN6ImageCell();
                form.Controls.Add(cell);
                form.Show();
                // The maximum of 5 is set first, so a Quantity of 1 is below the limit. The
                // disabled up button therefore points to Selectable being false, not to the
                // maximum being reached.
                cell.MaximumQuantity = 5;
                cell.Selectable = false;
                cell.Quantity = 1;

                Assert.False(Child(cell, "imageButtonQuantityUp").Enabled);
                Assert.False(Child(cell, "imageButtonQuantityDown").Enabled);
            }
        }
    }
}
