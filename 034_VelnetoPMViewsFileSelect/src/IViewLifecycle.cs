namespace Velneto.PM.Views.FileSelect
{
    // this group of functions is to be implemented in the VM layer. In the WPF or as an alternative
    // these methods can also be implemented directly in any View layer
    // Init Function is called when the View/model pair is first loaded/created
    // This is the analogous to the constructor (i.e. the constructor is not suppose to doing any work)
    // Activate function is called when the View is visible and should be used to refresh data
    // Deactivate function is called when the ViewModel is leaving, should be used to suspend updating UI/disable events
    // that is when the UI is suppose to update in real-time.
    // if the Activate/Deactivate methods are called directly from the View event handler like OnNavigatTo/OnNavigatFrom,
    // or Load/Unload the user is guaranteed to get a balanced number of Activate/Deactives.
    public interface IViewLifecycle
    {
        /// <summary>
        /// Same order as IModelLifecycle: Init once, then balanced Activate and Deactivate pairs,
        /// then Delete.
        /// </summary>
        void Init();
        void Activate();
        void Deactivate();
        void Delete();
    }
}
