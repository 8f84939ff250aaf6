namespace Velneto.PM.WPF.CommonXL
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// No Reference Delegate Command - keeps no references to CanExecuteChanged handlers
    /// </summary>
    public class NoReferenceDelegateCommand : ICommand
    {
        /// <summary>
        /// The execute method
        /// </summary>
        protected readonly Action<object> _execute;

        /// <summary>
        /// Initializes a new instance of the <see cref="NoReferenceDelegateCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute action</param>
        public NoReferenceDelegateCommand(Action<object> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// Determines whether this command can be executed.
        /// </summary>
        /// <param name="parameter">The command parameter that is ignored.</param>
        /// <returns>
        ///   <c>TRUE</c> (always).
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // Always executable, so bound controls are never disabled by this command.
            return true;
        }

        /// <summary>
        /// Occurs when this command changes whether it can be executed.
        /// Does nothing in this case.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers are discarded rather than stored, so subscribers are never held alive by
            // this command and never notified.
            add
            {
            }

            remove
            {
            }
        }

        /// <summary>
        /// Executes the delegate for the command passing the supplied parameter.
        /// </summary>
        /// <param name="parameter">The command invocation parameter.</param>
        public void Execute(object parameter)
        {
            // The action is invoked directly; a null action passed to the constructor throws here,
            // not at construction.
            _execute(parameter);
        }
    }
}
