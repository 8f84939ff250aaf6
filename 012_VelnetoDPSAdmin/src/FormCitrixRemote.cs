/*
 * Shows a list of agents from the controller, seven rows at a time, and asks the controller to
 * connect to the agent the user picks. KioskViewActivated subscribes to the controller's status
 * updates, resets the scroll position and fills the rows. KioskViewRemoved unsubscribes and drops
 * the cached agent list, so the next activation fetches it again. The scroll buttons, the track
 * bar and status updates all change or reuse two shared fields, _topmostagent and _agentnames, and
 * then call RefreshView to redraw the rows.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.RemoteAssistance;

using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.DPS.Admin
{
	public class FormCitrixRemote : FormSetupBase, IKioskViewTransition, IKioskViewTransition3
	{
		#region IController interface
		public interface IController
		{
			event CitrixStatusUpdateHandler StatusUpdate;

			ArrayList AgentNames
			{
				get;
			}

			void Connect(Representative agentname);
			void Continue();
		}
		#endregion

		/// <summary>
		/// The as-cast yields null when Controller does not implement IController.
		/// </summary>
		private IController MyController
		{
			get	{ return (Controller as IController); }
		}

		/// <summary>
		/// Number of visible rows; the loops index _agentbuttons and _agentlabels up to this count,
		/// so it must not exceed their length of seven.
		/// </summary>
		private int _numagents = 7;
		/// <summary>
		/// Index in _agentnames of the agent shown in row 0, so row i shows _agentnames[i +
		/// _topmostagent].
		/// </summary>
		private int _topmostagent = 0;

		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblAgent7;
		private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnAgent7;
		private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnAgent2;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblAgent1;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblAgent6;
		private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnAgent6;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblAgent5;
		private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnAgent5;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblAgent4;
		private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnAgent4;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblAgent3;
		private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnAgent3;
		private Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton btnAgent1;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblAgent2;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel transparentLabel8;
		private Velneto.RetailPlatform.Gui.WinForm.ImageBox imageTZChartBackground;
		private Velneto.RetailPlatform.Gui.WinForm.ImageBox imageTZbackground;
		private Velneto.RetailPlatform.Gui.WinForm.ImageButton btnScrollDown;
		private Velneto.RetailPlatform.Gui.WinForm.ImageButton btnScrollUp;
		private Velneto.RetailPlatform.Gui.WinForm.KioskTrackBarEx scrbarPaging;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblStatusUpdate;
		private Velneto.RetailPlatform.Gui.WinForm.ImageBox imageBox1;

		private ImageToggleButton [] _agentbuttons;
		private TransparentLabel [] _agentlabels;
		private ArrayList _agentnames;
		private LoggingHelper _logger;
		

		public FormCitrixRemote(ViewSettings viewSettings) : base(viewSettings)
		{
			InitializeComponent();
			_logger = new LoggingHelper("Citrix Remote");

			// Array position equals row index, and each button's Tag ("0" to "6") holds that same
			// position for btnAgent_Click.
			_agentbuttons = new ImageToggleButton [] {btnAgent1,
													  btnAgent2,
													  btnAgent3,
													  btnAgent4,
													  btnAgent5,
													  btnAgent6,
													  btnAgent7};

			_agentlabels = new TransparentLabel [] {lblAgent1,
													lblAgent2,
													lblAgent3,
													lblAgent4,
													lblAgent5,
													lblAgent6,
													lblAgent7};
		}

		/// <summary>
		/// A previous agent click leaves every other button disabled, so all rows are re-enabled
		/// and unchecked here before the list is shown from the top.
		/// </summary>
		public void KioskViewActivated()
		{
			for (int i=0; i < _numagents; i++)
			{
				_agentbuttons[i].Enabled = true;
				_agentbuttons[i].Checked = false;
			}

			MyController.StatusUpdate += new CitrixStatusUpdateHandler(MyController_StatusUpdate);
		
			// Lets the scroll buttons follow image changes of the track bar.
			scrbarPaging.ImageChanged += btnScrollUp.UnderlyingImageChangedHandler;
			scrbarPaging.ImageChanged += btnScrollDown.UnderlyingImageChangedHandler;

			_topmostagent = 0;

			RefreshView();
		}

		public void KioskViewRemoved()
		{
			// A new delegate instance still removes the earlier subscription, because delegates
			// compare equal by target and method.
			MyController.StatusUpdate -= new CitrixStatusUpdateHandler(MyController_StatusUpdate);

			scrbarPaging.ImageChanged -= btnScrollUp.UnderlyingImageChangedHandler;
			scrbarPaging.ImageChanged -= btnScrollDown.UnderlyingImageChangedHandler;

			// Clearing the cache makes the next RefreshView ask the controller for a fresh list.
			_agentnames = null;
		}

		protected override void btnSave_Click(object sender, System.EventArgs e)
		{
			MyController.Continue();
		}	

		/// <summary>
		/// Leaves only the clicked button enabled and checked. The list index is its Tag plus
		/// _topmostagent: with the list scrolled to 3 and Tag "2", agent 5 is connected. Any
		/// exception is only logged, and the buttons stay disabled until the view is activated
		/// again.
		/// </summary>
		private void btnAgent_Click(object sender, System.EventArgs e)
		{
			for (int i=0; i < _numagents; i++)
			{
				_agentbuttons[i].Enabled = false;
			}

			try
			{
				ImageToggleButton btnAgent = (sender as ImageToggleButton);
				btnAgent.Enabled = true;
				btnAgent.Checked = true;
				int agent = int.Parse(btnAgent.Tag.ToString());
				Representative agentname = _agentnames[_topmostagent + agent] as Representative;

				MyController.Connect(agentname);
			}
			catch (Exception err)
			{
				_logger.LogErr("Error getting agent name: " + err.Message + err.StackTrace);
			}
		}	

		private void btnScrollUp_Click(object sender, System.EventArgs e)
		{
			if (_topmostagent > 0)
			{
				_topmostagent--;
			}
			RefreshView();
		}
		
		private void btnScrollDown_Click(object sender, System.EventArgs e)
		{
			// With 10 agents and the list scrolled to 3, 3 + 7 = 10 is not below 10, so the last
			// agent is already visible and the index stays.
			if (_topmostagent + _numagents < _agentnames.Count)
			{
				_topmostagent++;
			}
			RefreshView();
		}

		private void scrbarPaging_ValueModified(object sender, EventArgs e)
		{
			// The track bar value is used directly as the top list index.
			_topmostagent = scrbarPaging.Value;
			RefreshView();
		}

		private void MyController_StatusUpdate(string status, bool shouldrefresh)
		{
			// The controller may raise updates off the UI thread; BeginInvoke re-posts the call to
			// the form's thread and returns at once.
			if (InvokeRequired)
			{
				BeginInvoke(new CitrixStatusUpdateHandler(MyController_StatusUpdate), new object [] {status, shouldrefresh});
				return;
			}
	
			_logger.LogInfo("Status Update Received " + status);

			// The status string is used as a text database key, not as literal text.
			lblStatusUpdate.TextDatabaseKey = status;
			if (shouldrefresh)
			{
				RefreshView();
			}
		}

		/// <summary>
		/// Fetches the list only when none is cached. Rows past the end of the list, or every row
		/// when the list is null, are hidden.
		/// </summary>
		private void RefreshView() // call to agent server for list.
		{
			if (_agentnames == null)
			{
				_agentnames = MyController.AgentNames;
			}

			for (int i=0; i < _numagents; i++)
			{
				if ((_agentnames == null) || (_agentnames.Count <= (i + _topmostagent)))
				{
					_agentlabels[i].Visible = false;
					_agentbuttons[i].Visible = false;
				}
				else
				{
					Representative agentname = _agentnames[i + _topmostagent] as Representative;
					_agentlabels[i].Text = agentname.Name;
					_agentlabels[i].Visible = true;
					_agentbuttons[i].Visible = true;
				}
			}

			// All scroll controls start disabled and are enabled only by the checks below.
			btnScrollUp.Enabled = false;
			btnScrollDown.Enabled = false;
			scrbarPaging.Enabled = false;

			if (_agentnames != null)
			{
				scrbarPaging.Minimum = 0;
				scrbarPaging.Value = _topmostagent;
				// With 10 agents the maximum is 3, the same last top index that
				// btnScrollDown_Click allows. With fewer than seven agents it is negative, but the
				// bar then stays disabled.
				scrbarPaging.Maximum = _agentnames.Count - _numagents;
				
				if (_agentnames.Count > _numagents)
				{
					scrbarPaging.Enabled = true;
				}

				if (_topmostagent > 0)
				{
					btnScrollUp.Enabled = true;
				}

				if (_topmostagent + _numagents < _agentnames.Count)
				{
					btnScrollDown.Enabled = true;
				}
			}
		}
		#region Windows generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are disposed when called from Dispose().
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblAgent7 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent7 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.btnAgent2 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent1 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.lblAgent6 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent6 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent5 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent5 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent4 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent4 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent3 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.btnAgent3 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.btnAgent1 = new Velneto.RetailPlatform.Gui.WinForm.ImageToggleButton();
			this.lblAgent2 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.transparentLabel8 = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.imageTZChartBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.imageTZbackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.btnScrollDown = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.btnScrollUp = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
			this.scrbarPaging = new Velneto.RetailPlatform.Gui.WinForm.KioskTrackBarEx();
			this.lblStatusUpdate = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.imageBox1 = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.DatabaseKey = "FormCitrixRemote.Title";
			this.lblTitle.TextDatabaseKey = "FormCitrixRemote.Title";
			// 
			// lblSave
			// 
			this.lblSave.DatabaseKey = "CommonForm.Button.Done";
			this.lblSave.TextDatabaseKey = "CommonForm.Button.Done";
			// 
			// btnCancel
			// 
			this.btnCancel.Visible = false;
			// 
			// lblCancel
			// 
			this.lblCancel.Visible = false;
			// 
			// lblAgent7
			// 
			this.lblAgent7.DatabaseKey = "";
			this.lblAgent7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent7.FontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent7.IdentifierForControl = null;
			this.lblAgent7.Location = new System.Drawing.Point(119, 438);
			this.lblAgent7.Name = "lblAgent7";
			this.lblAgent7.Size = new System.Drawing.Size(416, 40);
			this.lblAgent7.StaticContentControl = true;
			this.lblAgent7.TabIndex = 403;
			this.lblAgent7.Text = "label";
			this.lblAgent7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent7.TextAlignLocked = false;
			this.lblAgent7.TextColorKey = null;
			this.lblAgent7.TextDatabaseKey = "";
			this.lblAgent7.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent7.TextMargin = 0;
			this.lblAgent7.TextOpacity = 255;
			this.lblAgent7.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent7.TextUseParentText = true;
			this.lblAgent7.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent7
			// 
			this.btnAgent7.Checked = false;
			this.btnAgent7.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent7.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent7.Hilighted = false;
			this.btnAgent7.IdentifierForControl = null;
			this.btnAgent7.Location = new System.Drawing.Point(60, 438);
			this.btnAgent7.Name = "btnAgent7";
			this.btnAgent7.Size = new System.Drawing.Size(40, 40);
			this.btnAgent7.StaticContentControl = true;
			this.btnAgent7.TabIndex = 402;
			this.btnAgent7.Tag = "6";
			this.btnAgent7.Text = null;
			this.btnAgent7.TextAlignLocked = false;
			this.btnAgent7.TextColorKey = null;
			this.btnAgent7.TextDatabaseKey = null;
			this.btnAgent7.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent7.TextMargin = 0;
			this.btnAgent7.TextOpacity = 255;
			this.btnAgent7.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent7.TextUseParentText = false;
			this.btnAgent7.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent7.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// btnAgent2
			// 
			this.btnAgent2.Checked = false;
			this.btnAgent2.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent2.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent2.Hilighted = false;
			this.btnAgent2.IdentifierForControl = null;
			this.btnAgent2.Location = new System.Drawing.Point(60, 188);
			this.btnAgent2.Name = "btnAgent2";
			this.btnAgent2.Size = new System.Drawing.Size(40, 40);
			this.btnAgent2.StaticContentControl = true;
			this.btnAgent2.TabIndex = 401;
			this.btnAgent2.Tag = "1";
			this.btnAgent2.Text = null;
			this.btnAgent2.TextAlignLocked = false;
			this.btnAgent2.TextColorKey = null;
			this.btnAgent2.TextDatabaseKey = null;
			this.btnAgent2.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent2.TextMargin = 0;
			this.btnAgent2.TextOpacity = 255;
			this.btnAgent2.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent2.TextUseParentText = false;
			this.btnAgent2.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent2.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent1
			// 
			this.lblAgent1.DatabaseKey = "";
			this.lblAgent1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent1.FontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent1.IdentifierForControl = null;
			this.lblAgent1.Location = new System.Drawing.Point(119, 138);
			this.lblAgent1.Name = "lblAgent1";
			this.lblAgent1.Size = new System.Drawing.Size(416, 40);
			this.lblAgent1.StaticContentControl = true;
			this.lblAgent1.TabIndex = 400;
			this.lblAgent1.Text = "label";
			this.lblAgent1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent1.TextAlignLocked = false;
			this.lblAgent1.TextColorKey = null;
			this.lblAgent1.TextDatabaseKey = "";
			this.lblAgent1.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent1.TextMargin = 0;
			this.lblAgent1.TextOpacity = 255;
			this.lblAgent1.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent1.TextUseParentText = true;
			this.lblAgent1.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// lblAgent6
			// 
			this.lblAgent6.DatabaseKey = "";
			this.lblAgent6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent6.FontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent6.IdentifierForControl = null;
			this.lblAgent6.Location = new System.Drawing.Point(119, 388);
			this.lblAgent6.Name = "lblAgent6";
			this.lblAgent6.Size = new System.Drawing.Size(416, 40);
			this.lblAgent6.StaticContentControl = true;
			this.lblAgent6.TabIndex = 399;
			this.lblAgent6.Text = "label";
			this.lblAgent6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent6.TextAlignLocked = false;
			this.lblAgent6.TextColorKey = null;
			this.lblAgent6.TextDatabaseKey = "";
			this.lblAgent6.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent6.TextMargin = 0;
			this.lblAgent6.TextOpacity = 255;
			this.lblAgent6.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent6.TextUseParentText = true;
			this.lblAgent6.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent6
			// 
			this.btnAgent6.Checked = false;
			this.btnAgent6.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent6.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent6.Hilighted = false;
			this.btnAgent6.IdentifierForControl = null;
			this.btnAgent6.Location = new System.Drawing.Point(60, 388);
			this.btnAgent6.Name = "btnAgent6";
			this.btnAgent6.Size = new System.Drawing.Size(40, 40);
			this.btnAgent6.StaticContentControl = true;
			this.btnAgent6.TabIndex = 398;
			this.btnAgent6.Tag = "5";
			this.btnAgent6.Text = null;
			this.btnAgent6.TextAlignLocked = false;
			this.btnAgent6.TextColorKey = null;
			this.btnAgent6.TextDatabaseKey = null;
			this.btnAgent6.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent6.TextMargin = 0;
			this.btnAgent6.TextOpacity = 255;
			this.btnAgent6.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent6.TextUseParentText = false;
			this.btnAgent6.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent6.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent5
			// 
			this.lblAgent5.DatabaseKey = "";
			this.lblAgent5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent5.FontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent5.IdentifierForControl = null;
			this.lblAgent5.Location = new System.Drawing.Point(119, 338);
			this.lblAgent5.Name = "lblAgent5";
			this.lblAgent5.Size = new System.Drawing.Size(416, 40);
			this.lblAgent5.StaticContentControl = true;
			this.lblAgent5.TabIndex = 397;
			this.lblAgent5.Text = "label";
			this.lblAgent5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent5.TextAlignLocked = false;
			this.lblAgent5.TextColorKey = null;
			this.lblAgent5.TextDatabaseKey = "";
			this.lblAgent5.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent5.TextMargin = 0;
			this.lblAgent5.TextOpacity = 255;
			this.lblAgent5.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent5.TextUseParentText = true;
			this.lblAgent5.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent5
			// 
			this.btnAgent5.Checked = false;
			this.btnAgent5.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent5.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent5.Hilighted = false;
			this.btnAgent5.IdentifierForControl = null;
			this.btnAgent5.Location = new System.Drawing.Point(60, 338);
			this.btnAgent5.Name = "btnAgent5";
			this.btnAgent5.Size = new System.Drawing.Size(40, 40);
			this.btnAgent5.StaticContentControl = true;
			this.btnAgent5.TabIndex = 396;
			this.btnAgent5.Tag = "4";
			this.btnAgent5.Text = null;
			this.btnAgent5.TextAlignLocked = false;
			this.btnAgent5.TextColorKey = null;
			this.btnAgent5.TextDatabaseKey = null;
			this.btnAgent5.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent5.TextMargin = 0;
			this.btnAgent5.TextOpacity = 255;
			this.btnAgent5.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent5.TextUseParentText = false;
			this.btnAgent5.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent5.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent4
			// 
			this.lblAgent4.DatabaseKey = "";
			this.lblAgent4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent4.FontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent4.IdentifierForControl = null;
			this.lblAgent4.Location = new System.Drawing.Point(119, 288);
			this.lblAgent4.Name = "lblAgent4";
			this.lblAgent4.Size = new System.Drawing.Size(416, 40);
			this.lblAgent4.StaticContentControl = true;
			this.lblAgent4.TabIndex = 395;
			this.lblAgent4.Text = "label";
			this.lblAgent4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent4.TextAlignLocked = false;
			this.lblAgent4.TextColorKey = null;
			this.lblAgent4.TextDatabaseKey = "";
			this.lblAgent4.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent4.TextMargin = 0;
			this.lblAgent4.TextOpacity = 255;
			this.lblAgent4.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent4.TextUseParentText = true;
			this.lblAgent4.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent4
			// 
			this.btnAgent4.Checked = false;
			this.btnAgent4.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent4.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent4.Hilighted = false;
			this.btnAgent4.IdentifierForControl = null;
			this.btnAgent4.Location = new System.Drawing.Point(60, 288);
			this.btnAgent4.Name = "btnAgent4";
			this.btnAgent4.Size = new System.Drawing.Size(40, 40);
			this.btnAgent4.StaticContentControl = true;
			this.btnAgent4.TabIndex = 394;
			this.btnAgent4.Tag = "3";
			this.btnAgent4.Text = null;
			this.btnAgent4.TextAlignLocked = false;
			this.btnAgent4.TextColorKey = null;
			this.btnAgent4.TextDatabaseKey = null;
			this.btnAgent4.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent4.TextMargin = 0;
			this.btnAgent4.TextOpacity = 255;
			this.btnAgent4.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent4.TextUseParentText = false;
			this.btnAgent4.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent4.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent3
			// 
			this.lblAgent3.DatabaseKey = "";
			this.lblAgent3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent3.FontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent3.IdentifierForControl = null;
			this.lblAgent3.Location = new System.Drawing.Point(119, 238);
			this.lblAgent3.Name = "lblAgent3";
			this.lblAgent3.Size = new System.Drawing.Size(416, 40);
			this.lblAgent3.StaticContentControl = true;
			this.lblAgent3.TabIndex = 393;
			this.lblAgent3.Text = "label";
			this.lblAgent3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent3.TextAlignLocked = false;
			this.lblAgent3.TextColorKey = null;
			this.lblAgent3.TextDatabaseKey = "";
			this.lblAgent3.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent3.TextMargin = 0;
			this.lblAgent3.TextOpacity = 255;
			this.lblAgent3.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent3.TextUseParentText = true;
			this.lblAgent3.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// btnAgent3
			// 
			this.btnAgent3.Checked = false;
			this.btnAgent3.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent3.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent3.Hilighted = false;
			this.btnAgent3.IdentifierForControl = null;
			this.btnAgent3.Location = new System.Drawing.Point(60, 238);
			this.btnAgent3.Name = "btnAgent3";
			this.btnAgent3.Size = new System.Drawing.Size(40, 40);
			this.btnAgent3.StaticContentControl = true;
			this.btnAgent3.TabIndex = 392;
			this.btnAgent3.Tag = "2";
			this.btnAgent3.Text = null;
			this.btnAgent3.TextAlignLocked = false;
			this.btnAgent3.TextColorKey = null;
			this.btnAgent3.TextDatabaseKey = null;
			this.btnAgent3.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent3.TextMargin = 0;
			this.btnAgent3.TextOpacity = 255;
			this.btnAgent3.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent3.TextUseParentText = false;
			this.btnAgent3.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent3.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// btnAgent1
			// 
			this.btnAgent1.Checked = false;
			this.btnAgent1.DatabaseKey = "CommonAdminForm.RadioButton";
			this.btnAgent1.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent1.Hilighted = false;
			this.btnAgent1.IdentifierForControl = null;
			this.btnAgent1.Location = new System.Drawing.Point(60, 138);
			this.btnAgent1.Name = "btnAgent1";
			this.btnAgent1.Size = new System.Drawing.Size(40, 40);
			this.btnAgent1.StaticContentControl = true;
			this.btnAgent1.TabIndex = 390;
			this.btnAgent1.Tag = "0";
			this.btnAgent1.Text = null;
			this.btnAgent1.TextAlignLocked = false;
			this.btnAgent1.TextColorKey = null;
			this.btnAgent1.TextDatabaseKey = null;
			this.btnAgent1.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnAgent1.TextMargin = 0;
			this.btnAgent1.TextOpacity = 255;
			this.btnAgent1.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnAgent1.TextUseParentText = false;
			this.btnAgent1.Trimming = System.Drawing.StringTrimming.Word;
			this.btnAgent1.Click += new System.EventHandler(this.btnAgent_Click);
			// 
			// lblAgent2
			// 
			this.lblAgent2.DatabaseKey = "";
			this.lblAgent2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAgent2.FontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.lblAgent2.IdentifierForControl = null;
			this.lblAgent2.Location = new System.Drawing.Point(119, 188);
			this.lblAgent2.Name = "lblAgent2";
			this.lblAgent2.Size = new System.Drawing.Size(416, 40);
			this.lblAgent2.StaticContentControl = true;
			this.lblAgent2.TabIndex = 391;
			this.lblAgent2.Text = "label";
			this.lblAgent2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAgent2.TextAlignLocked = false;
			this.lblAgent2.TextColorKey = null;
			this.lblAgent2.TextDatabaseKey = "";
			this.lblAgent2.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.lblAgent2.TextMargin = 0;
			this.lblAgent2.TextOpacity = 255;
			this.lblAgent2.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblAgent2.TextUseParentText = true;
			this.lblAgent2.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// transparentLabel8
			// 
			this.transparentLabel8.DatabaseKey = "FormCitrixRemote.SelectAgent";
			this.transparentLabel8.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.transparentLabel8.FontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.transparentLabel8.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(72)), ((System.Byte)(72)), ((System.Byte)(72)));
			this.transparentLabel8.IdentifierForControl = null;
			this.transparentLabel8.Location = new System.Drawing.Point(44, 97);
			this.transparentLabel8.Name = "transparentLabel8";
			this.transparentLabel8.Size = new System.Drawing.Size(500, 24);
			this.transparentLabel8.StaticContentControl = true;
			this.transparentLabel8.TabIndex = 388;
			this.transparentLabel8.Text = "label";
			this.transparentLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.transparentLabel8.TextAlignLocked = false;
			this.transparentLabel8.TextColorKey = null;
			this.transparentLabel8.TextDatabaseKey = "FormCitrixRemote.SelectAgent";
			this.transparentLabel8.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.General;
			this.transparentLabel8.TextMargin = 0;
			this.transparentLabel8.TextOpacity = 255;
			this.transparentLabel8.TextTrimming = System.Drawing.StringTrimming.Word;
			this.transparentLabel8.TextUseParentText = true;
			this.transparentLabel8.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// imageTZChartBackground
			// 
			this.imageTZChartBackground.DatabaseKey = "FormSetupDateTime.TZChartBackground";
			this.imageTZChartBackground.Location = new System.Drawing.Point(44, 131);
			this.imageTZChartBackground.Name = "imageTZChartBackground";
			this.imageTZChartBackground.Size = new System.Drawing.Size(500, 353);
			this.imageTZChartBackground.TabIndex = 404;
			// 
			// imageTZbackground
			// 
			this.imageTZbackground.DatabaseKey = "FormSetupDateTime.TimeZoneBackground";
			this.imageTZbackground.Location = new System.Drawing.Point(24, 76);
			this.imageTZbackground.Name = "imageTZbackground";
			this.imageTZbackground.Size = new System.Drawing.Size(579, 450);
			this.imageTZbackground.TabIndex = 389;
			// 
			// btnScrollDown
			// 
			this.btnScrollDown.BackColor = System.Drawing.Color.Transparent;
			this.btnScrollDown.DatabaseKey = "CommonForm.btnScrollDown";
			this.btnScrollDown.Enabled = false;
			this.btnScrollDown.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnScrollDown.Hilighted = false;
			this.btnScrollDown.IdentifierForControl = null;
			this.btnScrollDown.Location = new System.Drawing.Point(553, 463);
			this.btnScrollDown.Name = "btnScrollDown";
			this.btnScrollDown.Size = new System.Drawing.Size(41, 51);
			this.btnScrollDown.StaticContentControl = true;
			this.btnScrollDown.TabIndex = 405;
			this.btnScrollDown.Text = null;
			this.btnScrollDown.TextAlignLocked = false;
			this.btnScrollDown.TextColorKey = null;
			this.btnScrollDown.TextDatabaseKey = null;
			this.btnScrollDown.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnScrollDown.TextMargin = 0;
			this.btnScrollDown.TextOpacity = 255;
			this.btnScrollDown.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnScrollDown.TextUseParentText = false;
			this.btnScrollDown.Trimming = System.Drawing.StringTrimming.Word;
			this.btnScrollDown.UseVisualStyleBackColor = false;
			this.btnScrollDown.Click += new System.EventHandler(this.btnScrollDown_Click);
			// 
			// btnScrollUp
			// 
			this.btnScrollUp.BackColor = System.Drawing.Color.Transparent;
			this.btnScrollUp.DatabaseKey = "CommonForm.btnScrollUp";
			this.btnScrollUp.Enabled = false;
			this.btnScrollUp.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnScrollUp.Hilighted = false;
			this.btnScrollUp.IdentifierForControl = null;
			this.btnScrollUp.Location = new System.Drawing.Point(553, 99);
			this.btnScrollUp.Name = "btnScrollUp";
			this.btnScrollUp.Size = new System.Drawing.Size(41, 51);
			this.btnScrollUp.StaticContentControl = true;
			this.btnScrollUp.TabIndex = 406;
			this.btnScrollUp.Text = null;
			this.btnScrollUp.TextAlignLocked = false;
			this.btnScrollUp.TextColorKey = null;
			this.btnScrollUp.TextDatabaseKey = null;
			this.btnScrollUp.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonText;
			this.btnScrollUp.TextMargin = 0;
			this.btnScrollUp.TextOpacity = 255;
			this.btnScrollUp.TextTrimming = System.Drawing.StringTrimming.Word;
			this.btnScrollUp.TextUseParentText = false;
			this.btnScrollUp.Trimming = System.Drawing.StringTrimming.Word;
			this.btnScrollUp.UseVisualStyleBackColor = false;
			this.btnScrollUp.Click += new System.EventHandler(this.btnScrollUp_Click);
			// 
			// scrbarPaging
			// 
			this.scrbarPaging.BackColor = System.Drawing.Color.White;
			this.scrbarPaging.BarKey = "FormLargeImageSet.Scrollbar";
			this.scrbarPaging.DrawBarToLength = true;
			this.scrbarPaging.KnobKey = "CommonForm.btnScrollTracker";
			this.scrbarPaging.LocalizedCoordsLanguage = "";
			this.scrbarPaging.Location = new System.Drawing.Point(558, 150);
			this.scrbarPaging.Maximum = 100;
			this.scrbarPaging.Minimum = 0;
			this.scrbarPaging.Name = "scrbarPaging";
			this.scrbarPaging.PositionTextBackgroundVisible = true;
			this.scrbarPaging.PositionTextBorderVisible = true;
			this.scrbarPaging.Size = new System.Drawing.Size(31, 313);
			this.scrbarPaging.TabIndex = 407;
			this.scrbarPaging.Value = 0;
			this.scrbarPaging.ValueModified += new System.EventHandler(this.scrbarPaging_ValueModified);
			// 
			// lblStatusUpdate
			// 
			this.lblStatusUpdate.DatabaseKey = "Connecting...";
			this.lblStatusUpdate.Font = new System.Drawing.Font("Arial", 10F);
			this.lblStatusUpdate.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Callout;
			this.lblStatusUpdate.ForeColor = System.Drawing.Color.Black;
			this.lblStatusUpdate.IdentifierForControl = null;
			this.lblStatusUpdate.Location = new System.Drawing.Point(659, 79);
			this.lblStatusUpdate.Name = "lblStatusUpdate";
			this.lblStatusUpdate.Size = new System.Drawing.Size(327, 220);
			this.lblStatusUpdate.StaticContentControl = true;
			this.lblStatusUpdate.TabIndex = 408;
			this.lblStatusUpdate.Text = "label";
			this.lblStatusUpdate.TextAlignLocked = false;
			this.lblStatusUpdate.TextColorKey = null;
			this.lblStatusUpdate.TextDatabaseKey = "Connecting...";
			this.lblStatusUpdate.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Callout;
			this.lblStatusUpdate.TextMargin = 0;
			this.lblStatusUpdate.TextOpacity = 255;
			this.lblStatusUpdate.TextTrimming = System.Drawing.StringTrimming.Word;
			this.lblStatusUpdate.TextUseParentText = true;
			this.lblStatusUpdate.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// imageBox1
			// 
			this.imageBox1.DatabaseKey = "FormScanFilm.InstructionBox";
			this.imageBox1.Location = new System.Drawing.Point(655, 76);
			this.imageBox1.Name = "imageBox1";
			this.imageBox1.Size = new System.Drawing.Size(333, 225);
			this.imageBox1.TabIndex = 409;
			// 
			// FormCitrixRemote
			// 
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.lblStatusUpdate);
			this.Controls.Add(this.imageBox1);
			this.Controls.Add(this.btnScrollDown);
			this.Controls.Add(this.btnScrollUp);
			this.Controls.Add(this.scrbarPaging);
			this.Controls.Add(this.lblAgent7);
			this.Controls.Add(this.btnAgent7);
			this.Controls.Add(this.btnAgent2);
			this.Controls.Add(this.lblAgent1);
			this.Controls.Add(this.lblAgent6);
			this.Controls.Add(this.btnAgent6);
			this.Controls.Add(this.lblAgent5);
			this.Controls.Add(this.btnAgent5);
			this.Controls.Add(this.lblAgent4);
			this.Controls.Add(this.btnAgent4);
			this.Controls.Add(this.lblAgent3);
			this.Controls.Add(this.btnAgent3);
			this.Controls.Add(this.btnAgent1);
			this.Controls.Add(this.lblAgent2);
			this.Controls.Add(this.transparentLabel8);
			this.Controls.Add(this.imageTZChartBackground);
			this.Controls.Add(this.imageTZbackground);
			this.Name = "FormCitrixRemote";
			this.Controls.SetChildIndex(this.imageTZbackground, 0);
			this.Controls.SetChildIndex(this.imageTZChartBackground, 0);
			this.Controls.SetChildIndex(this.transparentLabel8, 0);
			this.Controls.SetChildIndex(this.lblAgent2, 0);
			this.Controls.SetChildIndex(this.btnAgent1, 0);
			this.Controls.SetChildIndex(this.btnAgent3, 0);
			this.Controls.SetChildIndex(this.lblAgent3, 0);
			this.Controls.SetChildIndex(this.btnAgent4, 0);
			this.Controls.SetChildIndex(this.lblAgent4, 0);
			this.Controls.SetChildIndex(this.btnAgent5, 0);
			this.Controls.SetChildIndex(this.lblAgent5, 0);
			this.Controls.SetChildIndex(this.btnAgent6, 0);
			this.Controls.SetChildIndex(this.lblAgent6, 0);
			this.Controls.SetChildIndex(this.lblAgent1, 0);
			this.Controls.SetChildIndex(this.btnAgent2, 0);
			this.Controls.SetChildIndex(this.btnAgent7, 0);
			this.Controls.SetChildIndex(this.lblAgent7, 0);
			this.Controls.SetChildIndex(this.scrbarPaging, 0);
			this.Controls.SetChildIndex(this.btnScrollUp, 0);
			this.Controls.SetChildIndex(this.btnScrollDown, 0);
			this.Controls.SetChildIndex(this.imageBox1, 0);
			this.Controls.SetChildIndex(this.lblStatusUpdate, 0);
			this.Controls.SetChildIndex(this.btnSave, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.lblSave, 0);
			this.Controls.SetChildIndex(this.lblCancel, 0);
			this.Controls.SetChildIndex(this.rule, 0);
			this.Controls.SetChildIndex(this.lblTitle, 0);
			this.ResumeLayout(false);
		}
		#endregion

		
	}
}
