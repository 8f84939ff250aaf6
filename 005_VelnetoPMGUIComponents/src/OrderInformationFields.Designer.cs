namespace Velneto.PM.GUIComponents
{
	public partial class OrderInformationFields 
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private Velneto.RetailPlatform.Gui.WinForm.TransparentPanel background;
		private Velneto.RetailPlatform.Gui.WinForm.TextField fieldOrderTotal;
		private Velneto.RetailPlatform.Gui.WinForm.TextField fieldPrintsOrdered;
		private Velneto.RetailPlatform.Gui.WinForm.TextField fieldTotalPictures;
		private Velneto.RetailPlatform.Gui.WinForm.TextField fieldPrintsRemaining;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel labelPrintsOrdered;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel labelOrderTotal;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel labelTotalPictures;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel labelPrintsRemaining;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel labelMaxSelectable;
		private Velneto.RetailPlatform.Gui.WinForm.TextField fieldMaxSelectable;

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.fieldOrderTotal = new Velneto.RetailPlatform.Gui.WinForm.TextField();
			this.fieldPrintsOrdered = new Velneto.RetailPlatform.Gui.WinForm.TextField();
			this.fieldTotalPictures = new Velneto.RetailPlatform.Gui.WinForm.TextField();
			this.labelPrintsOrdered = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.labelOrderTotal = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.labelTotalPictures = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.background = new Velneto.RetailPlatform.Gui.WinForm.TransparentPanel();
			this.fieldPrintsRemaining = new Velneto.RetailPlatform.Gui.WinForm.TextField();
			this.labelPrintsRemaining = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.labelMaxSelectable = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
			this.fieldMaxSelectable = new Velneto.RetailPlatform.Gui.WinForm.TextField();
			this.SuspendLayout();
			// 
			// fieldOrderTotal
			// 
			this.fieldOrderTotal.DatabaseKey = "OrderInformation.Fieldbackground";
			this.fieldOrderTotal.ForeColor = System.Drawing.Color.White;
			this.fieldOrderTotal.Location = new System.Drawing.Point(158, 36);
			this.fieldOrderTotal.Name = "fieldOrderTotal";
			this.fieldOrderTotal.Size = new System.Drawing.Size(98, 22);
			this.fieldOrderTotal.TabIndex = 1;
			this.fieldOrderTotal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.fieldOrderTotal.TextAlignLocked = false;
			this.fieldOrderTotal.TextColorKey = "TextFieldData.TextColor";
			this.fieldOrderTotal.TextDatabaseKey = null;
			this.fieldOrderTotal.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.FieldData;
			this.fieldOrderTotal.TextMargin = 5;
			this.fieldOrderTotal.TextOpacity = 255;
			this.fieldOrderTotal.TextTrimming = System.Drawing.StringTrimming.Word;
			this.fieldOrderTotal.TextUseParentText = true;
			// 
			// fieldPrintsOrdered
			// 
			this.fieldPrintsOrdered.DatabaseKey = "OrderInformation.Fieldbackground";
			this.fieldPrintsOrdered.ForeColor = System.Drawing.Color.White;
			this.fieldPrintsOrdered.Location = new System.Drawing.Point(20, 36);
			this.fieldPrintsOrdered.Name = "fieldPrintsOrdered";
			this.fieldPrintsOrdered.Size = new System.Drawing.Size(98, 22);
			this.fieldPrintsOrdered.TabIndex = 2;
			this.fieldPrintsOrdered.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.fieldPrintsOrdered.TextAlignLocked = false;
			this.fieldPrintsOrdered.TextColorKey = "TextFieldData.TextColor";
			this.fieldPrintsOrdered.TextDatabaseKey = null;
			this.fieldPrintsOrdered.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.fieldPrintsOrdered.TextMargin = 5;
			this.fieldPrintsOrdered.TextOpacity = 255;
			this.fieldPrintsOrdered.TextTrimming = System.Drawing.StringTrimming.Word;
			this.fieldPrintsOrdered.TextUseParentText = true;
			// 
			// fieldTotalPictures
			// 
			this.fieldTotalPictures.DatabaseKey = "OrderInformation.Fieldbackground";
			this.fieldTotalPictures.ForeColor = System.Drawing.Color.White;
			this.fieldTotalPictures.Location = new System.Drawing.Point(20, 94);
			this.fieldTotalPictures.Name = "fieldTotalPictures";
			this.fieldTotalPictures.Size = new System.Drawing.Size(98, 22);
			this.fieldTotalPictures.TabIndex = 3;
			this.fieldTotalPictures.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.fieldTotalPictures.TextAlignLocked = false;
			this.fieldTotalPictures.TextColorKey = "TextFieldData.TextColor";
			this.fieldTotalPictures.TextDatabaseKey = null;
			this.fieldTotalPictures.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.fieldTotalPictures.TextMargin = 5;
			this.fieldTotalPictures.TextOpacity = 255;
			this.fieldTotalPictures.TextTrimming = System.Drawing.StringTrimming.Word;
			this.fieldTotalPictures.TextUseParentText = true;
			// 
			// labelPrintsOrdered
			// 
			this.labelPrintsOrdered.DatabaseKey = "OrderInformation.PrintsOrdered";
			this.labelPrintsOrdered.Font = new System.Drawing.Font("Arial", 10F);
			this.labelPrintsOrdered.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelPrintsOrdered.ForeColor = System.Drawing.Color.White;
			this.labelPrintsOrdered.IdentifierForControl = null;
			this.labelPrintsOrdered.Location = new System.Drawing.Point(0, 0);
			this.labelPrintsOrdered.Name = "labelPrintsOrdered";
			this.labelPrintsOrdered.Size = new System.Drawing.Size(138, 35);
			this.labelPrintsOrdered.StaticContentControl = true;
			this.labelPrintsOrdered.TabIndex = 4;
			this.labelPrintsOrdered.Text = "transparentLabel1";
			this.labelPrintsOrdered.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelPrintsOrdered.TextAlignLocked = false;
			this.labelPrintsOrdered.TextColorKey = null;
			this.labelPrintsOrdered.TextDatabaseKey = "OrderInformation.PrintsOrdered";
			this.labelPrintsOrdered.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelPrintsOrdered.TextMargin = 0;
			this.labelPrintsOrdered.TextOpacity = 255;
			this.labelPrintsOrdered.TextTrimming = System.Drawing.StringTrimming.Word;
			this.labelPrintsOrdered.TextUseParentText = true;
			this.labelPrintsOrdered.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// labelOrderTotal
			// 
			this.labelOrderTotal.DatabaseKey = "OrderInformation.OrderTotal";
			this.labelOrderTotal.Font = new System.Drawing.Font("Arial", 10F);
			this.labelOrderTotal.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelOrderTotal.ForeColor = System.Drawing.Color.White;
			this.labelOrderTotal.IdentifierForControl = null;
			this.labelOrderTotal.Location = new System.Drawing.Point(138, 0);
			this.labelOrderTotal.Name = "labelOrderTotal";
			this.labelOrderTotal.Size = new System.Drawing.Size(138, 35);
			this.labelOrderTotal.StaticContentControl = true;
			this.labelOrderTotal.TabIndex = 5;
			this.labelOrderTotal.Text = "transparentLabel1";
			this.labelOrderTotal.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelOrderTotal.TextAlignLocked = false;
			this.labelOrderTotal.TextColorKey = null;
			this.labelOrderTotal.TextDatabaseKey = "OrderInformation.OrderTotal";
			this.labelOrderTotal.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelOrderTotal.TextMargin = 0;
			this.labelOrderTotal.TextOpacity = 255;
			this.labelOrderTotal.TextTrimming = System.Drawing.StringTrimming.Word;
			this.labelOrderTotal.TextUseParentText = true;
			this.labelOrderTotal.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// labelTotalPictures
			// 
			this.labelTotalPictures.DatabaseKey = "OrderInformation.TotalPictures";
			this.labelTotalPictures.Font = new System.Drawing.Font("Arial", 10F);
			this.labelTotalPictures.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelTotalPictures.ForeColor = System.Drawing.Color.White;
			this.labelTotalPictures.IdentifierForControl = null;
			this.labelTotalPictures.Location = new System.Drawing.Point(0, 58);
			this.labelTotalPictures.Name = "labelTotalPictures";
			this.labelTotalPictures.Size = new System.Drawing.Size(138, 35);
			this.labelTotalPictures.StaticContentControl = true;
			this.labelTotalPictures.TabIndex = 6;
			this.labelTotalPictures.Text = "transparentLabel1";
			this.labelTotalPictures.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelTotalPictures.TextAlignLocked = false;
			this.labelTotalPictures.TextColorKey = null;
			this.labelTotalPictures.TextDatabaseKey = "OrderInformation.TotalPictures";
			this.labelTotalPictures.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelTotalPictures.TextMargin = 0;
			this.labelTotalPictures.TextOpacity = 255;
			this.labelTotalPictures.TextTrimming = System.Drawing.StringTrimming.Word;
			this.labelTotalPictures.TextUseParentText = true;
			this.labelTotalPictures.Trimming = System.Drawing.StringTrimming.Word;
			// 
			// labelPrintsRemaining
			// 
			this.labelPrintsRemaining.DatabaseKey = "OrderInformation.PrintsRemaining";
			this.labelPrintsRemaining.Font = new System.Drawing.Font("Arial", 10F);
			this.labelPrintsRemaining.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelPrintsRemaining.ForeColor = System.Drawing.Color.White;
			this.labelPrintsRemaining.IdentifierForControl = null;
			this.labelPrintsRemaining.Location = new System.Drawing.Point(0, 58);
			this.labelPrintsRemaining.Name = "labelPrintsRemaining";
			this.labelPrintsRemaining.Size = new System.Drawing.Size(138, 35);
			this.labelPrintsRemaining.StaticContentControl = true;
			this.labelPrintsRemaining.TabIndex = 6;
			this.labelPrintsRemaining.Text = "transparentLabel1";
			this.labelPrintsRemaining.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelPrintsRemaining.TextAlignLocked = false;
			this.labelPrintsRemaining.TextColorKey = null;
			this.labelPrintsRemaining.TextDatabaseKey = "OrderInformation.PrintsRemaining";
			this.labelPrintsRemaining.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelPrintsRemaining.TextMargin = 0;
			this.labelPrintsRemaining.TextOpacity = 255;
			this.labelPrintsRemaining.TextTrimming = System.Drawing.StringTrimming.Word;
			this.labelPrintsRemaining.TextUseParentText = true;
			this.labelPrintsRemaining.Trimming = System.Drawing.StringTrimming.Word;
			this.labelPrintsRemaining.Visible = false;
			// 
			// background
			// 
			this.background.BorderColor = System.Drawing.Color.Yellow;
			this.background.BorderRoundedPercent = 0D;
			this.background.BorderVisible = false;
			this.background.BorderWidth = 3F;
			this.background.Dock = System.Windows.Forms.DockStyle.Fill;
			this.background.LocalizedCoordsLanguage = "";
			this.background.Location = new System.Drawing.Point(0, 0);
			this.background.Name = "background";
			this.background.Size = new System.Drawing.Size(276, 128);
			this.background.TabIndex = 7;
			// 
			// fieldPrintsRemaining
			// 
			this.fieldPrintsRemaining.DatabaseKey = "OrderInformation.Fieldbackground";
			this.fieldPrintsRemaining.ForeColor = System.Drawing.Color.White;
			this.fieldPrintsRemaining.Location = new System.Drawing.Point(20, 94);
			this.fieldPrintsRemaining.Name = "fieldPrintsRemaining";
			this.fieldPrintsRemaining.Size = new System.Drawing.Size(98, 22);
			this.fieldPrintsRemaining.TabIndex = 3;
			this.fieldPrintsRemaining.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.fieldPrintsRemaining.TextAlignLocked = false;
			this.fieldPrintsRemaining.TextColorKey = null;
			this.fieldPrintsRemaining.TextDatabaseKey = null;
			this.fieldPrintsRemaining.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.fieldPrintsRemaining.TextMargin = 5;
			this.fieldPrintsRemaining.TextOpacity = 255;
			this.fieldPrintsRemaining.TextTrimming = System.Drawing.StringTrimming.Word;
			this.fieldPrintsRemaining.TextUseParentText = true;
			this.fieldPrintsRemaining.Visible = false;
			// 
			// labelMaxSelectable
			// 
			this.labelMaxSelectable.DatabaseKey = "OrderInformation.MaxSelectable";
			this.labelMaxSelectable.Font = new System.Drawing.Font("Arial", 10F);
			this.labelMaxSelectable.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelMaxSelectable.ForeColor = System.Drawing.Color.White;
			this.labelMaxSelectable.IdentifierForControl = null;
			this.labelMaxSelectable.Location = new System.Drawing.Point(0, 0);
			this.labelMaxSelectable.Name = "labelMaxSelectable";
			this.labelMaxSelectable.Size = new System.Drawing.Size(138, 35);
			this.labelMaxSelectable.StaticContentControl = true;
			this.labelMaxSelectable.TabIndex = 9;
			this.labelMaxSelectable.Text = "transparentLabel1";
			this.labelMaxSelectable.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelMaxSelectable.TextAlignLocked = false;
			this.labelMaxSelectable.TextColorKey = null;
			this.labelMaxSelectable.TextDatabaseKey = "OrderInformation.MaxSelectable";
			this.labelMaxSelectable.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.labelMaxSelectable.TextMargin = 0;
			this.labelMaxSelectable.TextOpacity = 255;
			this.labelMaxSelectable.TextTrimming = System.Drawing.StringTrimming.Word;
			this.labelMaxSelectable.TextUseParentText = true;
			this.labelMaxSelectable.Trimming = System.Drawing.StringTrimming.Word;
			this.labelMaxSelectable.Visible = false;
			// 
			// fieldMaxSelectable
			// 
			this.fieldMaxSelectable.DatabaseKey = "OrderInformation.Fieldbackground";
			this.fieldMaxSelectable.ForeColor = System.Drawing.Color.White;
			this.fieldMaxSelectable.Location = new System.Drawing.Point(20, 36);
			this.fieldMaxSelectable.Name = "fieldMaxSelectable";
			this.fieldMaxSelectable.Size = new System.Drawing.Size(98, 22);
			this.fieldMaxSelectable.TabIndex = 8;
			this.fieldMaxSelectable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.fieldMaxSelectable.TextAlignLocked = false;
			this.fieldMaxSelectable.TextColorKey = null;
			this.fieldMaxSelectable.TextDatabaseKey = null;
			this.fieldMaxSelectable.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Label;
			this.fieldMaxSelectable.TextMargin = 5;
			this.fieldMaxSelectable.TextOpacity = 255;
			this.fieldMaxSelectable.TextTrimming = System.Drawing.StringTrimming.Word;
			this.fieldMaxSelectable.TextUseParentText = true;
			this.fieldMaxSelectable.Visible = false;
			// 
			// OrderInformationFields
			// 
			this.Controls.Add(this.labelTotalPictures);
			this.Controls.Add(this.labelOrderTotal);
			this.Controls.Add(this.labelPrintsOrdered);
			this.Controls.Add(this.labelPrintsRemaining);
			this.Controls.Add(this.labelMaxSelectable);
			this.Controls.Add(this.fieldTotalPictures);
			this.Controls.Add(this.fieldPrintsOrdered);
			this.Controls.Add(this.fieldOrderTotal);
			this.Controls.Add(this.fieldPrintsRemaining);
			this.Controls.Add(this.fieldMaxSelectable);
			this.Controls.Add(this.background);
			this.Name = "OrderInformationFields";
			this.Size = new System.Drawing.Size(276, 128);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
