/*
 * Exposes the form's file selector control as an untyped object for the shared view logic to cast.
 */
namespace Velneto.PM.Views.FileSelect.Forms
{
    public interface ISelectFilesForm
    {
        object GetFileSelectorControl();
    }
}
