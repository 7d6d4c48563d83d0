/*
 * Holds a parsed script as an ordered list of steps, each step a command name with six string
 * arguments and a text field, all kept as raw strings.
 */
namespace Client.Framework.Scripts
{
	using System.Collections.Generic;

	public class ScriptData
	{
		public List<Param> param = new List<Param>();

		public class Param
		{
			public string command;
			public string arg1;
			public string arg2;
			public string arg3;
			public string arg4;
			public string arg5;
			public string arg6;
			public string text;

			public Param(string command, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string text)
			{
				this.command = command;
				this.arg1 = arg1;
				this.arg2 = arg2;
				this.arg3 = arg3;
				this.arg4 = arg4;
				this.arg5 = arg5;
				this.arg6 = arg6;
				this.text = text;
			}
		}
	}
}
