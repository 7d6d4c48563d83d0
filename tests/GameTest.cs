using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
	using Client.Framework.Scripts;
	using Client.Server;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using System.Net.Sockets;
	using System.Reflection;
	using System.Text.Json;

	/// <summary>
	/// Each test: its own saved values, fresh managers, the console's output kept, and the backend pointed at a
	/// loopback port where nothing listens until Server starts the stand-in server there.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string folder = Directory.CreateTempSubdirectory().FullName;
		protected readonly StringWriter output = new StringWriter();
		private readonly TextWriter console = Console.Out;
		private readonly int port;

		protected GameTest()
		{
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			this.port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Environment.SetEnvironmentVariable("BACKEND_URL", "http://127.0.0.1:" + this.port + "/");
			Console.SetOut(this.output);
			this.Device("A");
		}

		/// <summary>
		/// Another device: other saved values, and the managers made anew.
		/// </summary>
		protected void Device(string name)
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(this.folder, name + ".json"));
			foreach(var type in typeof(ScriptVar).Assembly.GetTypes())
			{
				for(var singleton = type.BaseType; singleton != null && !singleton.ContainsGenericParameters; singleton = singleton.BaseType)
				{
					singleton.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
				}
			}
		}

		protected string StatePath { get { return Path.Combine(this.folder, "server.json"); } }

		protected void Server(StandInServer.State state)
		{
			File.WriteAllText(this.StatePath, JsonSerializer.Serialize(state));
			StandInServer.Start(this.port, this.StatePath);
		}

		/// <summary>
		/// A server that answers each path with the given text, and the rest with 404.
		/// </summary>
		protected void Server(Dictionary<string, string> answers)
		{
			StandInServer.Listen(this.port, delegate(string path, System.Collections.Specialized.NameValueCollection post){ return answers[path]; });
		}

		protected StandInServer.State State()
		{
			return JsonSerializer.Deserialize<StandInServer.State>(File.ReadAllText(this.StatePath));
		}

		public void Dispose()
		{
			Console.SetOut(this.console);
			Directory.Delete(this.folder, true);
		}
	}
}
