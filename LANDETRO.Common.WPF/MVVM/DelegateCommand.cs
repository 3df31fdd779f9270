namespace LANDETRO.Common.WPF.MVVM
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command that calls a method with the command parameter.
    /// </summary>
    /// <typeparam name="T">Type of the command parameter.</typeparam>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public DelegateCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// Always executable; the command never changes its state.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }
}
