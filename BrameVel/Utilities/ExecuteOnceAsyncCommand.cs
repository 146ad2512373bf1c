/*
 * Wraps an async delegate as an ICommand. A private flag drops any Execute call made while an
 * earlier run has not finished. The flag is set before awaiting and cleared in finally. Exceptions
 * go to the optional handler; without one they leave the async void method.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Runs an async action; an execution asked for while one is still running is ignored.
    /// </summary>
    public class ExecuteOnceAsyncCommand : ICommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<object, bool> _canExecute;
        private readonly Action<Exception> _onException;
        private readonly bool _continueOnCapturedContext;
        private bool _isExecuting;

        public ExecuteOnceAsyncCommand(Func<Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null, bool continueOnCapturedContext = false)
        {
            _execute = execute;
            _canExecute = canExecute;
            _onException = onException;
            _continueOnCapturedContext = continueOnCapturedContext;
        }

        /// <summary>
        /// Subscriptions are ignored, so CanExecuteChanged is never raised, and the predicate is
        /// only re-read when a control asks.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public async void Execute(object parameter)
        {
            // A second tap during a run returns here and does nothing. It is not queued.
            if (_isExecuting)
            {
                return;
            }
            _isExecuting = true;
            try
            {
                // With the default of false, the code after this await, including the finally
                // block, may run off the UI thread.
                await _execute().ConfigureAwait(_continueOnCapturedContext);
            }
            catch (Exception ex) when (_onException != null)
            {
                _onException(ex);
            }
            finally
            {
                // The flag is reset even when the action throws, so the command stays usable.
                _isExecuting = false;
            }
        }
    }
}
