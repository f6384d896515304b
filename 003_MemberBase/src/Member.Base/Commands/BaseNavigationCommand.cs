/*
 * Defines the shared ICommand shape for navigation commands. CanExecute always returns true, and
 * the two entry points, Execute and ExecuteWithType, are meant to be overridden, since the base
 * versions end by throwing NotImplementedException.
 */
using System;
using System.Windows.Input;

namespace Member.Base.Commands
{
    public class BaseNavigationCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        #pragma warning disable 67
        public virtual void Execute(object parameter)
        {
            CanExecuteChanged.Invoke(null, null);
            throw new NotImplementedException();
        }

        #pragma warning restore 67

        public virtual void ExecuteWithType(object parameter)
        {
            CanExecuteChanged.Invoke(null, null);
            throw new NotImplementedException();
        }
    }
}
