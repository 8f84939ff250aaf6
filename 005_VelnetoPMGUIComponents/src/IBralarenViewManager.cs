using System;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Interface for the BRALAREN view manager. 
    /// This will take the place of the Baltic View Manager in a BRALAREN only workflow.
    /// </summary>
    public interface IBralarenViewManager
    {
        /// <summary>
        /// Method to retrieve the form container for a given task. 
        /// This task will handle instatiation if the container is not already instantiated.
        /// </summary>
        /// <param name="taskId">Id of the task to get the form container for</param>
        /// <returns>Form container requested</returns>
        IBralarenFormContainer GetFormContainer(Guid taskId);
    }
}
