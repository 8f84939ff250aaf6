namespace Velneto.PM.Views.FileSelect
{
    // this group of functions is ment to be implemented in the VM layer. In the WPF or as an alternative
    // these methods can also be implemented directly in any View layer
    // Init Function is called when the View/model pair is first loaded/created
    // This is the analogous to the constructor (i.e. the constructor is not suppose to doing any work)
    // Activate function is called when the View is visible and should be used to refresh data
    // Deactivate function is called when the ViewModel is leaving, should be used to suspend updating UI/disable events
    // that is when the UI is suppose to update in real-time.
    // if the Activate/Deactivate methods are called directly from the View event handler like OnNavigatTo/OnNavigatFrom,
    // or Load/Unload the user is guaranteed to get a balanced number of Activate/Deactives.
    // Delete is called before deleting the View/Model pair. This may or may not be a good place to call GC.Collect()
    public interface IModelLifecycle
    {
        /// <summary>
        /// Called once, before Activate, because constructors are meant to do no work.
        /// </summary>
        void Init();
        /// <summary>
        /// Activate and Deactivate come in balanced pairs only when called from paired View events
        /// such as Load and Unload.
        /// </summary>
        void Activate();
        void Deactivate();
        /// <summary>
        /// Called last; nothing else in the lifecycle should run after it.
        /// </summary>
        void Delete();
    }
}
