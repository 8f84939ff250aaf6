/*
 * Backs the DVD dispenser setup form by holding one media type string. The constructor reads that
 * string from a dispenser helper, and the form reads or changes it through LoadedMediaType. Saving
 * writes it back to the helper under a please-wait dialog, and both save and cancel then return to
 * the previous view. If the helper can't be created, the error is logged, the "CD" default stays,
 * and saving writes nothing.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.GUIComponents;
using Velneto.PM.AppObjects;
using System;
using Velneto.RetailPlatform.Network;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Logging;
using Velneto.DPS.CommonForms;

namespace Velneto.DPS.Admin
{
	public class FormDVDDispenserSetupController : SetupKioskFormController, FormDVDDispenserSetup.IController
	{
		private LoggingHelper _logger;
		protected Velneto.PM.AppObjects.DVDDispenserHelper		m_DVDDispenserHelper = null;
		protected PleaseWaitDialog	_pleaseWaitBox = null;
		/// <summary>
		/// Kept as "CD" when creating the helper or reading its MediaType throws in the
		/// constructor.
		/// </summary>
		protected string			_MediaType = "CD"; // default to CD burner as we did before to be safe...

		public FormDVDDispenserSetupController( Navigator navigator ) : base( navigator)
		{
			_logger = new LoggingHelper( "FormDVDDispenserSetupController" );
			try
			{
				// Create instance of helper
				m_DVDDispenserHelper = new Velneto.PM.AppObjects.DVDDispenserHelper();
				_MediaType = m_DVDDispenserHelper.MediaType;
			}
			catch (Exception ex)
			{
				_logger.LogErr( "Error creating DVDDispenserHelper: " + ex.ToString() );
			}
		}

		#region IController Members
		
		/// <summary>
		/// Initiated when user enters the form.
		/// </summary>
		public virtual void EnteringForm()
		{
		}

		/// <summary>
		/// Writes first, then navigates, so the helper holds the new media type before the previous
		/// view is shown.
		/// </summary>
		public void SaveBtnClicked()
		{
			SaveData( false );
			HandlePrevious();
		}

		public void CancelBtnClicked()
		{
			HandlePrevious();
		}

		/// <summary>
		/// Only writes when the helper exists; any exception from the write is logged and not
		/// rethrown, so navigation in SaveBtnClicked still happens.
		/// </summary>
		private void SaveData( bool saveMHG )
		{
			try
			{
				// If we've got a helper, then let it save our changes
				if (m_DVDDispenserHelper != null)
				{
					// The dialog is shown and painted before the helper's MediaType setter runs,
					// and is hidden after it returns.
					MyPleaseWait = "Common.PleaseWait";
					m_DVDDispenserHelper.MediaType = _MediaType;
					MyPleaseWait = null;
				}
			}
			catch (Exception ex)
			{
				_logger.LogErr( "Error in SaveData: " + ex.ToString() );
			}
		}

		public virtual ViewChange ShouldShowForm()
		{
			return ViewChange.None;
		}

		/// <summary>
		/// The form edits the media type through this property; nothing reaches the helper until
		/// SaveData runs.
		/// </summary>
		public string LoadedMediaType
		{
			get { return _MediaType; }
			set { _MediaType = value; }
		}

		public string MediaType_CD
		{
			get { return "CD"; }
		}

        public string MediaType_DVD
        {
            get { return "DVD"; }
        }

        public string MediaType_RetailerCD
        {
            get { return "RetailerCD"; }
        }

        public string MediaType_ArchiveDVD
        {
            get { return "ArchiveDVD"; }
        }

		#endregion

        /// <summary>
        /// A non-null value creates a dialog with that label text, shows it and calls Update so it
        /// paints before the caller blocks; null hides and disposes the current dialog, if any.
        /// </summary>
        private string MyPleaseWait
		{
			set
			{
				if ( value == null )
				{
					if ( _pleaseWaitBox != null )
					{
						_pleaseWaitBox.Visible = false;
						_pleaseWaitBox.Dispose();
						_pleaseWaitBox = null;
					}
				}
				else
				{
					_pleaseWaitBox = new PleaseWaitDialog();
					_pleaseWaitBox.SetLabelText( value );
					_pleaseWaitBox.Visible = true;
					_pleaseWaitBox.Update();
				}
			}
		}
	}
}
