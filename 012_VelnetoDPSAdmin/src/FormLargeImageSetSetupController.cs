/*
 * Implements the large-image form's controller contract by passing the sort mode to and from
 * EnterOrderConfigHelper's static setting as enum-name strings. Save and Cancel both just navigate
 * back.
 */
using System;


using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.DPS.AppObjects;

using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Logging;

namespace Velneto.DPS.Admin
{
	/// <summary>
	/// Controller for the large image set setup form.
	/// </summary>
	public class FormLargeImageSetSetupController : SetupKioskFormController, FormLargeImageSetSetup.IController
	{
		#region Properties

        private EnterOrderConfigHelper m_configHelper = new EnterOrderConfigHelper();
        private LoggingHelper m_log;

		#endregion


        public FormLargeImageSetSetupController(Navigator navigator)
            : base(navigator)
        {
            m_log = new LoggingHelper("FormLargeImageSetup");
        }

        public void CancelBtnClicked()
        {
            this.HandlePrevious();
        }
        public void SaveBtnClicked()
        {
            // Nothing is stored here; the form assigns LargeImageSetSortViewMode before calling
            // this.
            this.HandlePrevious();
        }


        public String LargeImageSetSortViewMode
        {
            get
            {
                return (EnterOrderConfigHelper.LargeImageSetSortViewMode.ToString());
            }

            set
            {
                // Enum.Parse throws ArgumentException for a name not in SortViewMode; the form
                // only sends ToString values.
                EnterOrderConfigHelper.LargeImageSetSortViewMode = (SortViewMode)Enum.Parse(typeof(SortViewMode), value);
            }
        }

        public int LargeImageSetThreshold()
        {
            return EnterOrderConfigHelper.LargeImageSetThreshold;
        }


    }



}
