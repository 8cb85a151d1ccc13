/*
 * Wraps view-model actions into Xamarin.Forms commands that ignore repeated taps. Each command
 * runs its delegate through ExecuteButton, which clears ButtonEnabled for the duration and
 * restores it in a finally block. Every change to ButtonEnabled raises a property change and
 * invokes the constructor's callback so the caller can refresh command states. Each command also
 * keeps its own captured flag that stays false until buttonDelay milliseconds after a run ends.
 * CanExecute combines the helper-wide ButtonEnabled with an optional extra condition, so while one
 * command runs, every command from the same helper reports false.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Utilities.UIHelpers
{
    public class ButtonHelper : NotifyPropertyChange
    {
        public ButtonHelper(Action changeCanExecuteCommands)
        {
            ChangeCanExecuteCommands = changeCanExecuteCommands;
        }

        /// <summary>
        /// Cooldown in milliseconds after each run before the same command accepts another tap.
        /// </summary>
        private int buttonDelay = 700;
        private bool buttonEnabled = true;

        public bool ButtonEnabled
        {
            get => buttonEnabled;
            set
            {
                // Skipping equal values avoids redundant notifications and callback calls.
                if(buttonEnabled == value) return;
                buttonEnabled = value;
                OnPropertyChanged();
                // Runs after OnPropertyChanged; a null callback passed to the constructor throws
                // here on the first change.
                ChangeCanExecuteCommands();
            }
        }

        public Action ChangeCanExecuteCommands { get; set; }

        private async Task ExecuteButton(Func<Task> task)
        {
            // Cleared before the work starts so CanExecute reports false while it runs.
            ButtonEnabled = false;
            try
            {
                await task();
            }
            finally
            {
                // Restored even if the task throws; the exception still propagates to the command.
                ButtonEnabled = true;
            }
        }

        private async Task ExecuteButton<T>(Func<T, Task> task, T parameter)
        {
            ButtonEnabled = false;
            try
            {
                await task(parameter);
            }
            finally
            {
                ButtonEnabled = true;
            }
        }

        private void ExecuteButton(Action action)
        {
            ButtonEnabled = false;
            try
            {
                action();
            }
            finally
            {
                ButtonEnabled = true;
            }
        }
        private void ExecuteButton<T>(Action<T> action, T parameter)
        {
            ButtonEnabled = false;
            try
            {
                action(parameter);
            }
            finally
            {
                ButtonEnabled = true;
            }
        }

        public Command CreateAsyncCommand(Func<Task> task, Func<bool> additionalCondition = null)
        {
            // Captured per command, so each command has its own cooldown, separate from the
            // helper-wide ButtonEnabled.
            bool canExecute = true;
            return new Command(async () =>
            {
                if (canExecute)
                {
                    canExecute = false;
                    try
                    {
                        await ExecuteButton(task);
                    }
                    finally
                    {
                        // Not awaited, so the command returns at once; a run finishing at time 0
                        // accepts the next tap at about 700 ms.
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(buttonDelay);
                            canExecute = true;
                        });
                    }
                }
            }, () => ButtonEnabled && (additionalCondition?.Invoke() ?? true));
        }

        /// <summary>
        /// The command parameter is passed both to the task and to the extra condition.
        /// </summary>
        public Command CreateAsyncCommand<T>(Func<T, Task> task, Func<T, bool> additionalCondition = null)
        {
            bool canExecute = true;
            return new Command<T>(async(T t) =>
            {
                if (canExecute)
                {
                    canExecute = false;
                    try
                    {
                        await ExecuteButton(task,t);
                    }
                    finally
                    {
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(buttonDelay);
                            canExecute = true;
                        });
                    }
                }
            }, (T t) => ButtonEnabled && (additionalCondition?.Invoke(t) ?? true));
        }

        /// <summary>
        /// The action runs synchronously, so ButtonEnabled goes false and back to true within this
        /// single call.
        /// </summary>
        public Command CreateCommand(Action action, Func<bool> additionalCondition = null)
        {
            bool canExecute = true;
            return new Command(() =>
            {
                if (canExecute)
                {
                    canExecute = false;
                    try
                    {
                        ExecuteButton(action);
                    }
                    finally
                    {
                        // The cooldown still applies after a synchronous action, blocking rapid
                        // repeat taps on this command.
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(buttonDelay);
                            canExecute = true;
                        });
                    }
                }
            }, () => ButtonEnabled && (additionalCondition?.Invoke() ?? true));
        }

        public Command CreateCommand<T>(Action<T> action, Func<T, bool> additionalCondition = null)
        {
            bool canExecute = true;
            // The parameter t from the command is forwarded to ExecuteButton and to the extra
            // condition.
            return new Command<T>((T t) =>
            {
                if (canExecute)
                {
                    canExecute = false;
                    try
                    {
                        ExecuteButton(action,t);
                    }
                    finally
                    {
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(buttonDelay);
                            canExecute = true;
                        });
                    }
                }
            }, (T t) => ButtonEnabled && (additionalCondition?.Invoke(t) ?? true));
        }
    }
}
