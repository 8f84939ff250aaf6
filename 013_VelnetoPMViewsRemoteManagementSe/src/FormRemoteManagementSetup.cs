using System.Drawing;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.Views.RemoteManagementSetup
{
    /// <summary>
    /// The setup kiosk's remote-management settings screen (the view of
    /// FormRemoteManagementSetupController): server, port, banner name and store ID, with the
    /// kiosk's K-number and country code; Done saves them.
    /// </summary>
    public class FormRemoteManagementSetup : SetupKioskFormBase, IKioskViewTransition, IKioskActionSettings
    {
        /// <summary>
        /// The calls the view makes on its controller; the three max-length getters bound what can
        /// be typed into the boxes.
        /// </summary>
        public interface IController
        {
            string getServerName();
            void setServerName(string sName);
            string getPortNumber();
            void setPortNumber(string pNum);
            int getHostNameMaxLgth();
            int getHostPortMaxLgth();
            int getLocationInfoMaxLgth();
            string getBannerName();
            string getStoreID();
            void setBannerName(string bannerName);
            void setStoreID(string storeID);
            string getCountryCode();
            string getKNumber();
            bool SaveAllSettings();
            void EnteringForm();
        }

        private TextBox ServerNameData, PortNumData, BannerNameData, StoreIDData;
        private TransparentLabel KNumberData, CountryCodeData;

        public FormRemoteManagementSetup(ViewSettings viewSettings)
            : base(viewSettings)
        {
            // The tops step by 80 because each field has a caption at its top and a box 34 below,
            // so the server name caption sits at 120 and its box at 154.
            ServerNameData = AddField("ServerNameData", "FormRemoteManagementSetup.ServerName", 120);
            PortNumData = AddField("PortNumData", "FormRemoteManagementSetup.PortNum", 200);
            BannerNameData = AddField("BannerNameData", "FormRemoteManagementSetup.BannerName", 280);
            StoreIDData = AddField("StoreIDData", "FormRemoteManagementSetup.StoreID", 360);
            // Display-only: these labels show controller values and are never sent back on Done.
            KNumberData = AddLabel("KNumberData", "", 44, 440);
            CountryCodeData = AddLabel("CountryCodeData", "", 44, 480);
        }

        private IController MyController
        {
            get { return (IController)Controller; }
        }

        public void KioskViewActivated()
        {
            // Called before the getters below, which read the controller's state for this visit.
            MyController.EnteringForm();
            // The limits are set before the text. MaxLength only limits typing, so a longer stored
            // value still shows in full.
            ServerNameData.MaxLength = MyController.getHostNameMaxLgth();
            PortNumData.MaxLength = MyController.getHostPortMaxLgth();
            // Banner name and store ID share one limit.
            BannerNameData.MaxLength = StoreIDData.MaxLength = MyController.getLocationInfoMaxLgth();
            ServerNameData.Text = MyController.getServerName();
            PortNumData.Text = MyController.getPortNumber();
            BannerNameData.Text = MyController.getBannerName();
            StoreIDData.Text = MyController.getStoreID();
            KNumberData.Text = MyController.getKNumber();
            CountryCodeData.Text = MyController.getCountryCode();
        }

        public bool ActionVisible { get { return true; } }
        public string ActionGraphicKey { get { return "Navigate.Action.Done"; } }
        public string ActionTextKey { get { return "Common.Done"; } }

        /// <summary>
        /// The four edited values are handed over before SaveAllSettings, and base.HandleAction
        /// runs whatever it returns.
        /// </summary>
        public override void HandleAction()
        {
            MyController.setServerName(ServerNameData.Text);
            MyController.setPortNumber(PortNumData.Text);
            MyController.setBannerName(BannerNameData.Text);
            MyController.setStoreID(StoreIDData.Text);
            MyController.SaveAllSettings();
            base.HandleAction();
        }

        /// <summary>
        /// Adds a caption at top and a 390×32 box 34 pixels below it, both at left 44, and returns
        /// the box.
        /// </summary>
        private TextBox AddField(string name, string labelKey, int top)
        {
            AddLabel(name + "Label", labelKey, 44, top);
            TextBox box = new TextBox { Name = name, Location = new Point(44, top + 34), Size = new Size(390, 32) };
            Controls.Add(box);
            // Puts the new control above those added before it.
            box.BringToFront();
            return box;
        }

        private TransparentLabel AddLabel(string name, string key, int left, int top)
        {
            TransparentLabel label = new TransparentLabel { Name = name, DatabaseKey = key, Location = new Point(left, top), Size = new Size(390, 30) };
            Controls.Add(label);
            label.BringToFront();
            return label;
        }
    }
}
