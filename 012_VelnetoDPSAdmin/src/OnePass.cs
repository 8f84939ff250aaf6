/*
 * Declares callbacks for the start, percentage progress and end of a clean operation.
 */
namespace Velneto.DPS.Admin
{
    public delegate void OnCleanStart();
    public delegate void OnCleanProgress(string actionName, int percentComplete);
    public delegate void OnCleanEnd();
}
