/*
 * Orders ListView items ascending by the integer in sub-item 4, the fifth column; nulls come
 * before non-null items, and any item that cannot be cast or parsed compares equal.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Velneto.DPS.Admin
{
    class ListViewDeviceComparer : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            int compareOutput = 0;

            if (x == null && y == null)
            {
                compareOutput = 0;
            }
            else if (y == null)
            {
                compareOutput = 1;
            }
            else if (x == null)
            {
                compareOutput = -1;
            }
            else
            {
                // A non-ListViewItem, fewer than five sub-items or non-numeric text throws here,
                // and the catch reports 0.
                try
                {
                    ListViewItem item1 = (ListViewItem)x;
                    ListViewItem item2 = (ListViewItem)y;
                    int siteId1 = Int32.Parse(item1.SubItems[4].Text);
                    int siteId2 = Int32.Parse(item2.SubItems[4].Text);

                    // Numeric, not text, order: "7" versus "12" gives -1; equal ids keep the
                    // initial 0.
                    if (siteId1 < siteId2)
                    {
                        compareOutput = -1;
                    }
                    else if (siteId1 > siteId2)
                    {
                        compareOutput = 1;
                    }
                }
                catch (Exception)
                {
                    compareOutput = 0;
                }
            }
            return compareOutput;
        }
        #endregion
    }
}
