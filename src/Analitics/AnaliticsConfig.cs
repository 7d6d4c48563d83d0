/*
 * Names of analytics event categories and actions, kept as enums.
 */
namespace Client.Framework.Analitics
{
	public static class AnaliticsConfig
	{
		public enum EventCategory
		{
			Progress,
		}

		public enum EventAction
		{
			Success,
			Failed,
			FirstSuccess,
		}
	}
}
