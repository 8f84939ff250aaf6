using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using EKCGENERICINFOLib;
using EKCGENERICUPLOADSERVICELib;
using EPXEXPORTRENDITIONSLib;
using EPXNETWORKOUTPUTRENDITIONLib;
using Mono.Data.Sqlite;
using PhotobookServices;
using Velneto.DPS.ReceiptBlockBuilders;
using Velneto.RetailPlatform.BusinessObjects;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.DeviceManager;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.MultiPanel;
using Velneto.RetailPlatform.ReceiptPrinting;
using Velneto.RetailPlatform.RenditionEditors;
using Velneto.RetailPlatform.RpUserCommentHelper;
using Velneto.RetailPlatform.ShoppingCart.Conversion;

namespace HostedClassesExample
{
    /// <summary>
    /// Plays the hosts of the COM-visible and plug-in classes: creates each class as its host does,
    /// gives it the sample orders (SampleOrders.sql, in a fresh database under Data) and an image
    /// (the argument, else a drawn one; the sample order's images), and prints what it gives back.
    /// The devices 032 and 038 are loaded by the DeviceManager from settings.
    /// Usage: HostedClassesExample.exe [image]
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// One object acts as both the upload-service event sink and the conversion cancel check.
        /// ConversionCancelled is always false, so conversions are never cancelled.
        /// </summary>
        private class Host : _IEKCOutputServiceEvents, ICheckConversionCancellation
        {
            public void OutputServiceBegin(string cookie) { Console.WriteLine("  host: begin " + cookie); }
            public void OutputServiceDone(string cookie) { Console.WriteLine("  host: done " + cookie); }
            public void OutputServiceError(string cookie, string type, string uploadId, string systemId, string orderId, int job, object info, EKCOutputServiceSeverity severity)
            {
                // The error info is cast to ErrorInfo; info of any other type throws
                // InvalidCastException here.
                Console.WriteLine("  host: error " + severity + " " + ((CreateErrorInfoWrapperLib.ErrorInfo)info).Description);
            }
            public bool ConversionCancelled { get { return false; } }
        }

        private static int Main(string[] args)
        {
            string data = PathAccessor.Qualify(Cfg.GetString("BusinessObjects", "DataFolder"));
            // Created first because File.Delete throws when the directory is missing, though not
            // when only the file is.
            Directory.CreateDirectory(data);
            // Deleted before new BOFactory(), so each run works on a fresh database that
            // SampleOrders.sql then fills.
            File.Delete(Path.Combine(data, BOFactory.DefaultDatabase + ".sqlite"));
            new BOFactory();
            // With no argument, the image path is fixed and the file is drawn below, after the
            // database already points at it.
            string image = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(data, "sample.png");
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(data, BOFactory.DefaultDatabase + ".sqlite") + ";Version=3"))
            using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleOrders.sql")), conn))
            using (SqliteCommand images = new SqliteCommand("UPDATE ImageNode SET filename = @image", conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
                // Every image node in the sample orders gets this one image path.
                images.Parameters.AddWithValue("@image", image);
                images.ExecuteNonQuery();
            }
            if (args.Length == 0)
            {
                // Three vertical bands 1000 pixels wide across 3000×2000, so crops of different
                // thirds show different colours.
                using (Bitmap bands = new Bitmap(3000, 2000))
                using (Graphics g = Graphics.FromImage(bands))
                {
                    g.FillRectangle(Brushes.Red, 0, 0, 1000, 2000);
                    g.FillRectangle(Brushes.Lime, 1000, 0, 1000, 2000);
                    g.FillRectangle(Brushes.Blue, 2000, 0, 1000, 2000);
                    bands.Save(image, ImageFormat.Png);
                }
            }

            Console.WriteLine("022 RpUserCommentHelper (COM client): the comment for an image");
            RpUserCommentHelper comment = new RpUserCommentHelper();
            comment.Version = "1.3";
            comment.Venue = "Pier 7";
            // NUL bytes are printed as \0 so they are visible in the console.
            Console.WriteLine("  " + System.Text.Encoding.ASCII.GetString((byte[])comment.ConstructUserComment()).Replace("\0", "\\0"));
            Console.WriteLine("022 RpUserCommentHelper (COM client): the comment the image carries");
            RpUserCommentHelper read = new RpUserCommentHelper();
            // The comment's values are printed only when ReadInUserComment returns true.
            Console.WriteLine(read.ReadInUserComment(image) ? "  " + read.UserCommentReadibleString.Replace("\0", "\\0") + " (version " + read.Version + ", venue " + read.Venue + ")" : "  none that can be read");

            Console.WriteLine("036/020 EpxVideoPhotobookRenditionEditor (output host): order 7");
            EpxVideoPhotobookRenditionEditor editor = new EpxVideoPhotobookRenditionEditor();
            EpxNetworkOutputOrderRenditionClass rendition = new EpxNetworkOutputOrderRenditionClass();
            rendition.OrderId = 7;
            rendition.Destination = "VideoPhotobook";
            rendition.ExportOrderRendition = new EpxExportOrderRenditionClass(data);
            rendition.AddProduct(3);
            // Init comes before EditRendition. Both results are only printed, and the run
            // continues whatever they are.
            Console.WriteLine("  Init " + editor.Init(null, "VideoPhotobookEditor", "Dsn=Kiosk;ser=1") + ", EditRendition " + editor.EditRendition(rendition));
            IEKCGenericInfo info = (IEKCGenericInfo)rendition.OutputInfo;
            foreach (string name in new[] { "OrderId", "VideoPhotobookTemplateID", "VideoPhotobookFormats", "TotalOrderPrice", "OrderContents" })
                Console.WriteLine("  " + name + " = " + info.GetValue(name));
            Console.WriteLine("  files: " + string.Join(", ", (string[])rendition.Filenames));

            Console.WriteLine("041/007 SymeRia with PKUpload (upload service host): the rendition's order");
            using (PhotobookServer server = new PhotobookServer(Path.Combine(data, "server"), Cfg.GetString("SymeRia", "Email"), Cfg.GetString("SymeRia", "Password")))
            {
                // Before the upload, the SymeRia URL setting and PKUpload.config in the program
                // folder are both pointed at server.BaseUrl. The config file is overwritten on
                // each run.
                Cfg.SetString("SymeRia", "URL", server.BaseUrl);
                File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PKUpload.config"), "<configuration><Upload><ServerEndpoint>" + server.BaseUrl +
                    "/upload</ServerEndpoint><UserName>" + Cfg.GetString("SymeRia", "Email") + "</UserName><Password>" + Cfg.GetString("SymeRia", "Password") +
                    "</Password><Version>1.3</Version></Upload></configuration>");
                bool succeeded;
                // The files go as one ';'-joined string. The returned flag and succeeded are
                // printed, not acted on.
                bool bad = new SymeRia.SymeRia().UploadRequestEx("order7", info, string.Join(";", (string[])rendition.Filenames), new Host(), "", out succeeded);
                Console.WriteLine("  bad request: " + bad + ", succeeded: " + succeeded + ", DesktopUrl = " + info.GetValue("DesktopUrl") + ", MobileUrl = " + info.GetValue("MobileUrl"));
                Console.WriteLine("  stand-in received: " + string.Join(", ", server.Requests.ToArray()));
            }

            Console.WriteLine("014 Net2RetailReceiptBlockBuilder (receipt framework): order 7");
            ArrayList lines = new Net2RetailReceiptBlockBuilder().ComposeBlock(new Hashtable { { "database-orderid", 7 } },
                new[] { "OrderId", "GuestName", "BillableItemsN2R" }, 0, 1);
            foreach (LineNodeBase line in lines)
                Console.WriteLine("  |" + line.Text);

            Console.WriteLine("039 MultiPanel (cart and order conversion): a triptych into order 8");
            MultiPanel triptych = new MultiPanel("TRIPTYCH", "Kiosk");
            // The first layout must be selected before Input is set and its panels are read.
            triptych.SelectedLayoutName = triptych.Layouts[0].LayoutName;
            triptych.Input = new ProductEdits(new ImageEdits(new FileImageSource(image)));
            foreach (IPanel panel in triptych.Layouts[0].Panels)
                Console.WriteLine(string.Format("  panel crop x={0:0} y={1:0} w={2:0} h={3:0}, resolution ok: {4}", panel.ROI.XLoc, panel.ROI.YLoc, panel.ROI.Width, panel.ROI.Height, panel.ResolutionOK));
            // The group number is set before AddObjectToOrder.
            triptych.MultiPageGroupNumber = 1;
            ConversionErrorType err;
            triptych.AddObjectToOrder((IBusinessObj)new BOFactory().GetBO("Order", 8), null, new Host(), out err);
            // The product count is read after the add, through a new BOFactory.
            Console.WriteLine("  AddObjectToOrder: " + err + ", order 8 now has " + ((IRowCollection)((IRow)new BOFactory().GetBO("Order", 8)).GetChild("ProductCollection")).RowCount + " products");
            string render = Path.Combine(data, "panel2.png");
            // The image is disposed once it has been saved.
            using (Image panelImage = ((IRenderable)triptych.Layouts[0].Panels[1]).GetImage(400))
                panelImage.Save(render, ImageFormat.Png);
            Console.WriteLine("  panel 2 rendered to " + render);

            Console.WriteLine("032 HubAndSpokeDevice and 038 CDAutoLoaderDevice (DeviceManager): the devices' status");
            using (HubServer.HubServer hub = new HubServer.HubServer(new Dictionary<string, string[]> { { "42/17", new[] { "1 Main St", "Springfield" } } }))
            {
                // The hub URL is written to the settings before InitDevices runs, while the hub
                // server is still up inside the using.
                Cfg.SetString("HubSettingsValues", "HubServerUrl", hub.BaseUrl);
                DeviceManager devices = DeviceManager.Instance;
                // Attached before InitDevices, so events raised during it are seen. Only init-data
                // and hardware-status events are printed.
                devices.DeviceManagerEvent += (sender, e) =>
                {
                    if (e.EventType == DeviceManagerEventArgs.DeviceManagerEventType.DeviceInitData)
                        Console.WriteLine("  " + e.DeviceName + ": " + e.Data);
                    else if (e.EventType == DeviceManagerEventArgs.DeviceManagerEventType.DeviceHwStatusChanged)
                        Console.WriteLine("  " + e.DeviceName + " status: " + e.StatusCode);
                };
                devices.InitDevices();
            }
            // Returns 0 whatever the steps printed; a thrown exception ends the run instead.
            return 0;
        }
    }
}
