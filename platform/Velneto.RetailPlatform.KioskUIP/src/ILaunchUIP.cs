namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>A menu button's controller: whether its button is offered, and what a click does.</summary>
    public interface ILaunchUIP
    {
        bool CanLaunchUIP();
        void LaunchUIP();
    }

    /// <summary>A button controller told its launch name (a navigate value or a program) by the menu.</summary>
    public interface ILaunchNameAssignable
    {
        string LaunchName { set; }
    }
}
