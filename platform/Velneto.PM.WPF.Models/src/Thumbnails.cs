using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using ImageSource = System.Windows.Media.ImageSource;
using System.Windows.Media.Imaging;
using Velneto.PM.AppObjects;
using Velneto.PM.MIKEObjects;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Input;
using Velneto.RetailPlatform.Input.Grouping;

namespace Velneto.PM.WPF.Models
{
    public enum TnType
    {
        Product,
        Video,
        Folder
    }

    /// <summary>A thumbnail tile of a picture strip; Image is its picture once rendered.</summary>
    public class TnItem : INotifyPropertyChanged
    {
        private ImageSource _image;
        private bool _largeVersion;

        public event PropertyChangedEventHandler PropertyChanged;

        protected TnItem(TnType type)
        {
            ThumbNailType = type;
            Selectable = true;
        }

        public TnType ThumbNailType { get; private set; }
        public bool Selectable { get; set; }
        public int Index { get; set; }

        /// <summary>True for the larger tile size (the thumbnail is rendered at 320 instead of 160 pixels).</summary>
        public bool LargeVersion
        {
            get { return _largeVersion; }
            set { _largeVersion = value; NotifyPropertyChanged("LargeVersion"); }
        }

        public ImageSource Image
        {
            get { return _image; }
            protected set { _image = value; NotifyPropertyChanged("Image"); }
        }

        protected uint ThumbnailSize
        {
            // Only the tile thumbnail follows LargeVersion; product and crop images are always
            // rendered at 1024.
            get { return LargeVersion ? 320u : 160u; }
        }

        protected void NotifyPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>Renders on the queue's thread and shows the result.</summary>
        protected void Render(ConcurrentRenderQueue queue, IRenderable renderable, uint size, Action<ImageSource> done)
        {
            if (renderable == null)
                return;
            // With a queue, done runs on the render thread, so the image it gets must be frozen.
            // Without a queue, it runs synchronously on the caller's thread.
            Action work = () => done(ToImageSource(renderable.GetImage(size)));
            if (queue != null)
                queue.Enqueue(work);
            else
                work();
        }

        private static ImageSource ToImageSource(System.Drawing.Image image)
        {
            if (image == null)
                return null;
            // This method takes ownership of the GDI image and disposes it.
            using (image)
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                // Rewinds so the bitmap decodes from the start of the PNG just written.
                stream.Position = 0;
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the stream can be disposed on
                // return.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                // Frozen so that threads other than the render thread can use it.
                bitmap.Freeze();
                return bitmap;
            }
        }
    }

    /// <summary>A picture of the order; rotating turns its shown picture a quarter turn clockwise.</summary>
    public class TnProduct : TnItem
    {
        private readonly ConcurrentRenderQueue _queue;

        public TnProduct(IProductItem item, int index, ConcurrentRenderQueue queue) : base(TnType.Product)
        {
            GetProductItem = item;
            Index = index;
            _queue = queue;
            RefreshImage();
        }

        public IProductItem GetProductItem { get; private set; }
        public int Rotation { get; private set; }
        public ImageSource ProductImage { get; private set; }
        public ImageSource CropImage { get; private set; }

        private IRenderable Renderable
        {
            get { return GetProductItem.InputSource.Source as IRenderable; }
        }

        public void RefreshImage()
        {
            Render(_queue, Renderable, ThumbnailSize, image => Image = Rotate(image));
        }

        public void RefreshProductImage()
        {
            Render(_queue, Renderable, 1024, image => { ProductImage = Rotate(image); NotifyPropertyChanged("ProductImage"); });
        }

        public void RefreshCropImage()
        {
            Render(_queue, Renderable, 1024, image => { CropImage = Rotate(image); NotifyPropertyChanged("CropImage"); });
        }

        public void RotateImage()
        {
            // Cycles through 0, 90, 180 and 270; 270 + 90 wraps to 0.
            Rotation = (Rotation + 90) % 360;
            NotifyPropertyChanged("Rotation");
            // Only the tile is re-rendered. ProductImage and CropImage keep their previous
            // rotation until they are refreshed.
            RefreshImage();
        }

        private ImageSource Rotate(ImageSource image)
        {
            // A rotation of 0 returns the same object. The cast holds for the frozen BitmapImage
            // that ToImageSource returns.
            if (image == null || Rotation == 0)
                return image;
            var rotated = new TransformedBitmap((BitmapSource)image, new RotateTransform(Rotation));
            rotated.Freeze();
            return rotated;
        }
    }

    /// <summary>A video of the order, shown by its first frame.</summary>
    public class TnVideo : TnItem
    {
        private readonly ConcurrentRenderQueue _queue;

        public TnVideo(IProductItem item, int index, ConcurrentRenderQueue queue) : base(TnType.Video)
        {
            GetProductItem = item;
            Index = index;
            _queue = queue;
            RefreshVideoImages();
        }

        public IProductItem GetProductItem { get; private set; }

        public void RefreshVideoImages()
        {
            Render(_queue, GetProductItem.InputSource.Source as IRenderable, ThumbnailSize, image => Image = image);
        }
    }

    /// <summary>A folder (group) of pictures, shown by its first picture.</summary>
    public class TnFolder : TnItem
    {
        private bool _isSelected;

        public TnFolder(IGroupInfo group) : base(TnType.Folder)
        {
            FolderName = group.Name;
            // The sources are copied once, at construction.
            Sources = group.SourceList.Cast<ISource>().ToArray();
        }

        public string FolderName { get; private set; }
        public ISource[] Sources { get; private set; }
        public bool ThumbnailLoaded { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; NotifyPropertyChanged("IsSelected"); }
        }

        /// <summary>Setting the queue renders the folder's first picture on it.</summary>
        public ConcurrentRenderQueue RenderQ
        {
            set
            {
                // Each assignment queues another render. A folder with no renderable source never
                // sets ThumbnailLoaded.
                Render(value, Sources.OfType<IRenderable>().FirstOrDefault(), ThumbnailSize, image =>
                {
                    Image = image;
                    ThumbnailLoaded = true;
                    NotifyPropertyChanged("ThumbnailLoaded");
                });
            }
        }
    }

    /// <summary>
    /// Renders thumbnails one after another on its own thread. Init takes a first picture and
    /// starts the thread; Dispose ends it.
    /// </summary>
    public class ConcurrentRenderQueue : IDisposable
    {
        private readonly Queue<Action> _work = new Queue<Action>();
        private Thread _thread;
        private bool _disposed;

        public bool IsInitialized
        {
            get { return _thread != null; }
        }

        public void Init(IRenderable first)
        {
            // The first picture is rendered once at size 1 on the caller's thread and discarded,
            // before the render thread starts.
            if (first != null)
                first.GetImage(1).Dispose();
            // As a background thread, it does not keep the process alive.
            _thread = new Thread(Run) { IsBackground = true, Name = "ConcurrentRenderQueue" };
            _thread.Start();
        }

        public void Enqueue(Action work)
        {
            lock (_work)
            {
                _work.Enqueue(work);
                // There is one consumer thread, so a single Pulse is enough to wake it.
                Monitor.Pulse(_work);
            }
        }

        private void Run()
        {
            while (true)
            {
                Action work;
                lock (_work)
                {
                    // The condition is re-checked after each wake. Work enqueued while the thread
                    // was busy is taken without waiting.
                    while (_work.Count == 0 && !_disposed)
                        Monitor.Wait(_work);
                    // Disposal is checked before dequeuing, so pending work is dropped and not
                    // run.
                    if (_disposed)
                        return;
                    work = _work.Dequeue();
                }
                // Work runs outside the lock, so Enqueue is not blocked while a picture renders.
                try
                {
                    work();
                }
                catch (Exception)
                {
                    // a picture that can't be rendered keeps its blank tile
                }
            }
        }

        public void Dispose()
        {
            // An item already running finishes; the thread exits at its next pass through the
            // lock.
            lock (_work)
            {
                _disposed = true;
                _work.Clear();
                Monitor.PulseAll(_work);
            }
        }
    }

    /// <summary>The tiles of a batch: a TnVideo for a video source, a TnProduct otherwise.</summary>
    public class TnProductItemDataProvider
    {
        private readonly ItemBatchInformation _batch;
        private readonly ConcurrentRenderQueue _queue;

        public TnProductItemDataProvider(ItemBatchInformation batch, ConcurrentRenderQueue queue)
        {
            _batch = batch;
            _queue = queue;
        }

        public object FetchAll()
        {
            return FetchRange(0, _batch.Count);
        }

        public IList<object> FetchRange(int start, int count)
        {
            var tiles = new List<object>();
            // The end is clamped to the batch: a start past Count gives an empty list. Each tile's
            // Index is its batch index.
            for (int i = start; i < Math.Min(_batch.Count, start + count); i++)
            {
                IProductItem item = _batch[i];
                if (item.InputSource.Source is VideoSource)
                    tiles.Add(new TnVideo(item, i, _queue));
                else
                    tiles.Add(new TnProduct(item, i, _queue));
            }
            return tiles;
        }
    }
}
