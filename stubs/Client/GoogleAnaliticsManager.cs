// Stand-in for Google Analytics (an outside service): prints each event.
namespace Client.Framework.Analitics
{
	using System;

	public class GoogleAnaliticsManager
	{
		public void LogEvent(string category, string action, string label, long value)
		{
			Console.WriteLine("Analytics: " + category + " / " + action + " / " + label + " / " + value);
		}
	}
}
