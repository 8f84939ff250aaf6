namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>
    /// What the container does with a view after InitializeKioskFormView: None, Normal (NORMAL,
    /// STAY_HERE, Proceed) and ShowComplete show it; Current keeps the view already shown.
    /// </summary>
    public enum ViewChange
    {
        None,
        Normal,
        NORMAL = Normal,
        STAY_HERE = Normal,
        ShowComplete,
        Current,
        Proceed = Normal
    }

    public interface IKioskStartOverHandler
    {
        bool HandleStartOver();
    }

    /// <summary>A view told when it is shown.</summary>
    public interface IKioskViewTransition
    {
        void KioskViewActivated();
    }

    /// <summary>A view told when another view covers it and when it is shown again.</summary>
    public interface IKioskViewTransition2
    {
        void KioskViewReActivated();
        void KioskViewSuspended();
    }

    /// <summary>A view told when it is taken out of its container.</summary>
    public interface IKioskViewTransition3
    {
        void KioskViewRemoved();
    }

    /// <summary>The Previous and Start-over buttons a view wants on the navigation panel.</summary>
    public interface IKioskNavigationPanelSettings
    {
        bool PreviousVisible { get; }
        string PreviousTextKey { get; }
        string PreviousBtnKey { get; }
        bool StartOverVisible { get; }
        string StartOverTextKey { get; }
        string StartOverBtnKey { get; }
    }

    /// <summary>The Action button a view wants on the navigation panel.</summary>
    public interface IKioskActionSettings
    {
        bool ActionVisible { get; }
        string ActionGraphicKey { get; }
        string ActionTextKey { get; }
    }

    public interface IKioskVersionLabelSettings
    {
        bool VersionLabelVisible { get; }
    }

    public interface IKioskQueueManagerButtonSettings
    {
        bool QueueManagerButtonVisible { get; }
        bool QueueManagerButtonVisibleWhenIdle { get; }
    }

    /// <summary>A view that handles Previous itself (a WPF container's own Previous button calls it).</summary>
    public interface IKioskPreviousHandler
    {
        void HandlePrevious();
    }

    /// <summary>A view that handles the navigation panel's Action button itself.</summary>
    public interface IKioskActionHandler
    {
        void HandleAction();
    }
}
