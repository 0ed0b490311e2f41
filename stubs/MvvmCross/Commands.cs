// Stand-in for MvvmCross 6 (MvvmCross.Commands): commands that the views bind and execute.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
        bool CanExecute();
        void RaiseCanExecuteChanged();
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
    }

    public class MvxCommand : IMvxCommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute() => canExecute == null || canExecute();
        public bool CanExecute(object parameter) => CanExecute();

        public void Execute()
        {
            if (CanExecute())
                execute();
        }

        public void Execute(object parameter) => Execute();
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class MvxCommand<T> : IMvxCommand
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute() => CanExecute(null);
        public bool CanExecute(object parameter) => canExecute == null || canExecute(Cast(parameter));
        public void Execute() => Execute(null);

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                execute(Cast(parameter));
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        static T Cast(object parameter) => parameter == null ? default(T) : (T)parameter;
    }

    public class MvxAsyncCommand : IMvxAsyncCommand
    {
        readonly Func<Task> execute;
        readonly Func<bool> canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute() => canExecute == null || canExecute();
        public bool CanExecute(object parameter) => CanExecute();
        /// <summary>
        /// Each call starts a new run even while an earlier one is still going, whereas the
        /// MvvmCross async command by default reports that it cannot execute until the running task
        /// ends.
        /// </summary>
        public async void Execute()
        {
            if (CanExecute())
                await execute();
        }

        public void Execute(object parameter) => Execute();
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
