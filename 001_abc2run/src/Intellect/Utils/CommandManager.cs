/*
 * Thread-safe set of command strings. Add returns false for a string already held, and Remove
 * returns false for one not held, so callers can use the result to detect duplicates.
 */
using System;
using System.Collections.Generic;

namespace abc_2_run.Intellect.Utils
{
	internal class CommandManager
	{
		private HashSet<String> _commands;
		private Object _lock;

		public CommandManager()
		{
			_commands = new HashSet<String>();
			_lock = new Object();
		}

		public Boolean Add(String command)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			lock (_lock) {
				return _commands.Add(command);
			}
		}

		public Boolean Remove(String command)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			lock (_lock) {
				return _commands.Remove(command);
			}
		}
	}
}
