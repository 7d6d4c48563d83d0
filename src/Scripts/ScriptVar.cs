/*
 * Keeps named script variables in three typed tables (int, float, string), seeds them from master
 * data or saved preferences, writes each change straight back to preferences, and expands $name$
 * placeholders in script arguments. Load must run before lookups return anything but defaults.
 * FloatParse and IntParse call ReplaceString first, so a script argument can be a literal number
 * or a placeholder that resolves to one.
 */
namespace Client.Framework.Scripts
{
	using Client.Game.Model.Master;
	using Client.Framework.Core;
	using System.Collections.Generic;
	using System.Linq;
    using System.Text;
    using UnityEngine;
	using Debug = global::Debug;

	public class ScriptVar : SceneSingleton<ScriptVar> 
	{
		/// <summary>
		/// Key : varName, 
		/// Value : value
		/// </summary>
		private Dictionary<string, int> varInts = new Dictionary<string, int>();

		/// <summary>
		/// Key : varName, 
		/// Value : value
		/// </summary>
		private Dictionary<string, float> varFloats = new Dictionary<string, float>();

		/// <summary>
		/// Key : varName, 
		/// Value : value
		/// </summary>
		private Dictionary<string, string> varStrings = new Dictionary<string, string>();

		public void Load(ScriptVarMaster master)
		{
			foreach(var key in master.Keys())
			{
				var data = master.Get(key);

				// The master's type text is compared with the ValueType member names, so only the
				// exact strings Int, String and Float load, and any other type is skipped. A saved
				// preference with the same key wins over the master default.
				if (data.type == ValueType.Int.ToString())
				{
					if(PlayerPrefsEx.HasKey(data.key))
					{
						varInts[data.key] = PlayerPrefsEx.GetInt(data.key);
					}
					else
					{
						// int.Parse throws if the default text is not an integer; the float branch
						// behaves the same way.
						varInts[data.key] = int.Parse(data.value);
					}
					
				}
				else if (data.type == ValueType.String.ToString())
				{
					if(PlayerPrefsEx.HasKey(data.key))
					{
						varStrings[data.key] = PlayerPrefsEx.GetString(data.key);
					}
					else
					{
						varStrings[data.key] = data.value;
					}
					
				}
				else if (data.type == ValueType.Float.ToString())
				{
					if(PlayerPrefsEx.HasKey(data.key))
					{
						varFloats[data.key] = PlayerPrefsEx.GetFloat(data.key);
					}
					else
					{
						varFloats[data.key] = float.Parse(data.value);
					}

				}
			}
		}

		public void AllSave()
		{
			foreach(var key in this.varInts.Keys)
			{
				this.SaveInt(key);
			}
			foreach(var key in this.varStrings.Keys)
			{
				this.SaveString(key);
			}
			foreach(var key in this.varFloats.Keys)
			{
				this.SaveFloat(key);
			}
		}

		public void SaveInt(string key)
		{
			PlayerPrefsEx.SetInt(key, this.varInts[key], true);
		}
		public void SaveString(string key)
		{
			PlayerPrefsEx.SetString(key, this.varStrings[key], true);
		}
		public void SaveFloat(string key)
		{
			PlayerPrefsEx.SetFloat(key, this.varFloats[key], true);
		}

		public bool IsInt(string key)
		{
			return varInts.ContainsKey(key);
		}

		/// <summary>
		/// A missing key gives 0 here, 0.0 from GetFloat and an empty string from GetString, so an
		/// undefined variable never throws.
		/// </summary>
		public int GetInt(string key)
		{
			if(varInts.ContainsKey(key))
			{
				return varInts[key];
			}
			return 0;
		}

		/// <summary>
		/// Each Set method writes through to preferences at once, so a single change is saved
		/// without calling AllSave.
		/// </summary>
		public void SetInt(string key, int value)
		{
			varInts[key] = value;
			this.SaveInt(key);
		}

		public bool IsFloat(string key)
		{
			return varFloats.ContainsKey(key);
		}

		public float GetFloat(string key)
		{
			if(varFloats.ContainsKey(key))
			{
				return varFloats[key];
			}
			return 0.0f;
		}

		public void SetFloat(string key, float value)
		{
			varFloats[key] = value;
			this.SaveFloat(key);
		}

		public string GetString(string key)
		{
			if(varStrings.ContainsKey(key))
			{
				return varStrings[key];
			}
			return string.Empty;
		}

		public void SetString(string key, string value)
		{
			varStrings[key] = value;
			this.SaveString(key);
		}

		public float FloatParse(string arg)
		{
			if(string.IsNullOrEmpty(arg))
			{
				return 0.0f;
			}
			arg = this.ReplaceString(arg);
			int i;
			float f;
			double d;
			// Placeholders are expanded before parsing; float is tried first, then double, then
			// int, and text that no parse accepts gives 0.
			if(float.TryParse(arg, out f))
			{
				return f;
			}
			else if(double.TryParse(arg, out d))
			{
				return (float)d;
			}
			if(int.TryParse(arg, out i))
			{
				return i;
			}
			return 0;
		}

		public int IntParse(string arg)
		{
			if(string.IsNullOrEmpty(arg))
			{
				return 0;
			}
			arg = this.ReplaceString(arg);
			int i;
			float f;
			double d;
			// The int parse comes first; otherwise the float result is truncated toward zero, so
			// "3.7" gives 3 and "-3.7" gives -3.
			if(int.TryParse(arg, out i))
			{
				return i;
			}
			else if(float.TryParse(arg, out f))
			{
				return (int)f;
			}
			else if(double.TryParse(arg, out d))
			{
				return (int)d;
			}
			return 0;
		}

		/// <summary>
		/// Copies the text between dollar pairs unchanged and replaces each $key$ with the
		/// variable's value, looking in ints, then floats, then strings, so a name defined in two
		/// tables uses the earlier one. With hp set to int 5, "$hp$/10" becomes "5/10".
		/// </summary>
		public string ReplaceString(string text)
		{
			if(!text.Contains("$")) return text;

			string rep = string.Empty;

			var keyIndex = 0;
			while(true)
			{
				var indexStart = text.IndexOf("$", keyIndex);
				if(indexStart == -1) 
				{
					if(keyIndex < text.Length)
					{
						rep += text.Substring(keyIndex, text.Length-keyIndex);
					}
					break;
				}
				else if(0 <= indexStart)
				{
					rep += text.Substring(keyIndex, (indexStart-keyIndex));
				}

				var indexEnd = text.IndexOf("$", indexStart+1);
				Debug.Assert(indexEnd != -1, "Assert Failed!!");
				// A lone dollar with no closing partner copies the rest of the text from that
				// dollar on, so "a$b" stays "a$b".
				if(indexEnd == -1)
				{
					rep += text.Substring(indexStart);
					break;
				}
				string key = text.Substring(indexStart+1, indexEnd-indexStart-1);

				
				if(IsInt(key))
				{
					rep += GetInt(key); 
				}
				else if(IsFloat(key))
				{
					rep += GetFloat(key); 
				}
				else
				{
					rep += GetString(key); 
				}

				// Scanning resumes after the closing dollar, so that dollar never opens the next
				// placeholder.
				keyIndex =  indexEnd + 1;
			}

			return rep;
		}

		private enum ValueType
		{
			Int,
			Float,
			String,
		}
	}
}
