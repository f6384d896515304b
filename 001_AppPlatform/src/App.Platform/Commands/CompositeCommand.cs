/*
 * Combines several commands into one that is enabled only when all of them are, and relays their
 * CanExecuteChanged events as its own.
 */
using System;
using System.Linq;
using System.Windows.Input;

namespace App.Platform.Commands
{
	/// <summary>
	/// Runs several commands, in order, with the same parameter.
	/// </summary>
	public class CompositeCommand : ICommand
	{
		protected readonly ICommand[] commands;

		public CompositeCommand(params ICommand[] commands)
		{
			// Null entries are dropped. An empty list gives a command that can always execute and
			// does nothing.
			this.commands = commands.Where(command => command != null).ToArray();

			foreach (var command in this.commands)
			{
				command.CanExecuteChanged += OnCanExecuteChanged;
			}
		}

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// True when every command can execute.
		/// </summary>
		public bool CanExecute(object parameter)
		{
			return commands.All(command => command.CanExecute(parameter));
		}

		public void Execute(object parameter)
		{
			foreach (var command in commands)
			{
				// Each command is checked again just before it runs, so a command disabled by an
				// earlier one is skipped.
				if (command.CanExecute(parameter))
				{
					command.Execute(parameter);
				}
			}
		}

		private void OnCanExecuteChanged(object sender, EventArgs e)
		{
			CanExecuteChanged?.Invoke(this, e);
		}
	}
}
