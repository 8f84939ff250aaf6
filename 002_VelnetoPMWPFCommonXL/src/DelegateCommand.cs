namespace Velneto.PM.WPF.CommonXL
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Delegate Command
    /// </summary>
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// Can execute call
        /// </summary>
        private Func<object, bool> canExecute;

        /// <summary>
        /// Execute an action
        /// </summary>
        private Action<object> executeAction;

        /// <summary>
        /// The can execute cache value
        /// </summary>
        private bool canExecuteCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand" /> class.
        /// </summary>
        /// <param name="executeAction">The execute action</param>
        /// <param name="canExecute">An function to check whether command can execute or not</param>
        public DelegateCommand(Action<object> executeAction, Func<object, bool> canExecute)
        {
            // Neither delegate is checked for null; a null canExecute makes every CanExecute call
            // throw.
            this.executeAction = executeAction;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Occurs when this command changes whether it can be executed.
        /// </summary>
        public event System.EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises the CanExecuteChanged event of the command.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                // Lets callers force bound controls to re-query CanExecute after state they depend
                // on has changed.
                CanExecuteChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Determines whether this command can be executed.
        /// </summary>
        /// <param name="parameter">The command parameter that is ignored.</param>
        /// <returns><c>TRUE</c> if the command can be executed; <c>FALSE</c> otherwise.</returns>
        public bool CanExecute(object parameter)
        {
            // The cache starts false, so the first true result also raises CanExecuteChanged.
            bool tempCanExecute = this.canExecute(parameter);

            // is status change?
            if (this.canExecuteCache != tempCanExecute)
            {
                // cache it
                this.canExecuteCache = tempCanExecute;

                // fire off
                if (CanExecuteChanged != null)
                {
                    // Raised from inside CanExecute; a handler that calls CanExecute again sees
                    // the cached value already updated, so the change fires only once and does not
                    // recurse.
                    CanExecuteChanged(this, new EventArgs());
                }
            }

            // always return what is in the cache 
            return this.canExecuteCache;
        }

        /// <summary>
        /// Executes the delegate for the command passing the supplied parameter.
        /// </summary>
        /// <param name="parameter">The command invocation parameter.</param>
        public void Execute(object parameter)
        {
            this.executeAction(parameter);
        }
    }
}
