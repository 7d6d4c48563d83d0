/*
 * Turns key,type,value lines into rows found by key.
 */
namespace Client.Game.Model.Master
{
	using System.Collections.Generic;

	public class ScriptVarMaster
	{
		private Dictionary<string, Data> rows = new Dictionary<string, Data>();

		/// <summary>
		/// One row a line: key,type,value
		/// </summary>
		public ScriptVarMaster(string text)
		{
			foreach(var line in text.Split('\n'))
			{
				// Trim drops the \r of CRLF lines; splitting into at most 3 columns keeps commas
				// in the value ("m,String,a,b" gives "a,b"), and shorter lines are skipped.
				var columns = line.Trim().Split(new char[]{','}, 3);
				if(columns.Length == 3)
				{
					// A repeated key keeps its last line.
					this.rows[columns[0]] = new Data { key = columns[0], type = columns[1], value = columns[2] };
				}
			}
		}

		public IEnumerable<string> Keys()
		{
			return this.rows.Keys;
		}

		public Data Get(string key)
		{
			return this.rows[key];
		}

		public class Data
		{
			public string key;
			public string type;
			public string value;
		}
	}
}
