using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Velneto.RetailPlatform.Imaging.Common;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Imaging.Transforms;

namespace Velneto.RetailPlatform.Input
{
    /// <summary>One input file of a capture device.</summary>
    public interface ISource
    {
        string FileName { get; }
    }

    /// <summary>A source kept by its file name.</summary>
    public abstract class SourceBase : ISource
    {
        protected SourceBase(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    /// <summary>A picture file, drawn scaled from the file.</summary>
    public class ImageSource : SourceBase, IRenderable
    {
        public ImageSource(string fileName) : base(fileName)
        {
        }

        public bool SuppliesChain { get { return false; } }

        public Image GetImage(uint maxSize)
        {
            using (Image full = Image.FromFile(FileName))
            {
                double scale = Math.Min(1.0, (double)maxSize / Math.Max(full.Width, full.Height));
                return new Bitmap(full, Math.Max(1, (int)(full.Width * scale)), Math.Max(1, (int)(full.Height * scale)));
            }
        }

        public ITransform GetChain(string colorSpace, ImageSize res, string editExclusions)
        {
            return null;
        }
    }

    public interface IVideoSource
    {
        bool FrameExtractionSupported { get; }
        string Format { get; }
        string Codec { get; }
    }

    /// <summary>
    /// A video file: its format is its extension; no codec is read here, so frames can't be
    /// extracted and its picture is a blank frame.
    /// </summary>
    public class VideoSource : SourceBase, IVideoSource, IRenderable
    {
        public bool SuppliesChain { get { return false; } }

        public Image GetImage(uint maxSize)
        {
            return new Bitmap((int)Math.Max(1, maxSize), (int)Math.Max(1, maxSize * 9 / 16));
        }

        public ITransform GetChain(string colorSpace, ImageSize res, string editExclusions)
        {
            return null;
        }

        public VideoSource(string fileName) : base(fileName)
        {
        }

        public bool FrameExtractionSupported { get { return false; } }
        public string Format { get { return Path.GetExtension(FileName).TrimStart('.').ToUpperInvariant(); } }
        public string Codec { get { return string.Empty; } }
    }

    public class AudioSource : SourceBase
    {
        public AudioSource(string fileName) : base(fileName)
        {
        }
    }

    /// <summary>Where a product item's picture comes from.</summary>
    public class InputSource
    {
        public InputSource(ISource source)
        {
            Source = source;
        }

        public ISource Source { get; private set; }
    }
}

namespace Velneto.RetailPlatform.Input.Grouping
{
    /// <summary>A grouping algorithm over a device's sources; Group() raises GroupEvent with progress and completion.</summary>
    public interface IGroup
    {
        string Name { get; }
        IGroupInfo RootGroup { get; }
        event GroupEventHandler GroupEvent;
        void Group();
    }

    /// <summary>A group of sources (a folder, a date, an album) and its sub-groups (IGroupInfo).</summary>
    public interface IGroupInfo
    {
        string Name { get; }
        int NumberOfSources { get; }
        ArrayList SourceList { get; }
        ArrayList SubGroups { get; }
    }

    public class GroupSortAlgBase
    {
        /// <summary>The name of the grouper that puts every source in one group.</summary>
        public const string ALL_GROUPER_ALG_NAME = "All";
    }

    public delegate void GroupEventHandler(object sender, EventArgs e);

    public class GroupEventArgs : EventArgs
    {
        public enum GroupEventType
        {
            Progress,
            Complete
        }

        public GroupEventType _groupEventType;
        public int _progress;

        public GroupEventArgs(GroupEventType type, int progress)
        {
            _groupEventType = type;
            _progress = progress;
        }
    }
}
