/*
 * Base model with a settable data context and empty lifecycle hooks that subclasses override only
 * for the steps they need.
 */
namespace Velneto.PM.Views.FileSelect
{
	public class ModelBase : PropertyChangeNotifier, IModelLifecycle
	{
		#region Public Virtual Properties

		public virtual object DataContext { get; set; }

		#endregion

		#region Public Virtual Methods

		public virtual void Init()
		{

		}

		public virtual void Activate()
		{

		}

		public virtual void Deactivate()
		{

		}

		public virtual void Delete()
		{

		}
		#endregion
	}
}
