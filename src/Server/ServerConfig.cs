/*
 * Device type names, as an enum with one lowercase member.
 */
namespace Client.Framework.Server
{
	public static class ServerConfig
	{
		public enum DeviceType
		{
			android,
		}
	}
}
