// Stand-in for the game's server (https://backend.example/api/), which can't be had here: a small HTTP server on
// 127.0.0.1 doing the same work. Usage: dotnet run --project stubs/Server -- PORT STATE.json
// The state is one JSON file, read for each request and written after each change; an operator sets
// latestVersion, storeUrl and compensation (user id: gems) there.
namespace Client.Server
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Text.Json;
	using System.Threading;
	using System.Web;

	public class StandInServer
	{
		public class State
		{
			public string latestVersion { get; set; } = "1.0.0";
			public string storeUrl { get; set; } = "https://store.example/app";
			public Dictionary<string, int> compensation { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, int> gems { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> passwords { get; set; } = new Dictionary<string, string>();
			/// <summary>Key: stage, Value: [failures, successes]</summary>
			public Dictionary<string, int[]> stages { get; set; } = new Dictionary<string, int[]>();
		}

		public static void Main(string[] args)
		{
			Start(int.Parse(args[0]), args[1]).Join();
		}

		public static Thread Start(int port, string statePath)
		{
			var thread = Listen(port, delegate(string path, System.Collections.Specialized.NameValueCollection post){
				var state = File.Exists(statePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath)) : new State();
				var answer = Answer(path, post, state);
				File.WriteAllText(statePath, JsonSerializer.Serialize(state));
				return answer;
			});
			Console.WriteLine("Stand-in server on http://127.0.0.1:" + port + "/api/ with " + statePath);
			return thread;
		}

		/// <summary>
		/// Answers each request on 127.0.0.1:port with answer(path, post); a KeyNotFoundException is a 404, any
		/// other exception a 500.
		/// </summary>
		public static Thread Listen(int port, Func<string, System.Collections.Specialized.NameValueCollection, string> answer)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			var thread = new Thread(delegate(){
				while(true)
				{
					var context = listener.GetContext();
					var post = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
					string text;
					try
					{
						text = answer(context.Request.Url.AbsolutePath, post);
					}
					catch(Exception e)
					{
						context.Response.StatusCode = e is KeyNotFoundException ? 404 : 500;
						text = e.Message;
					}
					var body = Encoding.UTF8.GetBytes(text);
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return thread;
		}

		private static string Answer(string path, System.Collections.Specialized.NameValueCollection post, State state)
		{
			var userId = post["userid"] ?? string.Empty;
			var password = post["password"] ?? string.Empty;
			switch(path)
			{
				case "/api/common/forceupdate.php":
					return Version.Parse(post["current_version"]) < Version.Parse(state.latestVersion) ? "url=" + state.storeUrl : string.Empty;
				case "/api/common/operationgemcheck.php":
					return "value=" + state.compensation.GetValueOrDefault(userId);
				case "/api/common/operationgemdelete.php":
					state.compensation.Remove(userId);
					return string.Empty;
				case "/api/common/devicechangegenerate.php":
					password = Random.Shared.Next(100000000).ToString("D8");
					state.passwords[password] = userId;
					return "value=" + password;
				case "/api/common/gemset.php":
					state.gems[userId] = int.Parse(post["value"]);
					return string.Empty;
				case "/api/common/devicechangeexecute.php":
					return state.passwords.ContainsKey(password) ? "value=" + state.passwords[password] : "invalid_password";
				case "/api/common/getgembalance.php":
					return "value=" + state.gems.GetValueOrDefault(userId);
				case "/api/common/devciechangedelete.php":
					state.passwords.Remove(password);
					return string.Empty;
				case "/api/infection/stageprogress.php":
				case "/api/infection/stageprogress_version.php":
					var stage = post["stage"];
					if(!state.stages.ContainsKey(stage))
					{
						state.stages[stage] = new int[2];
					}
					state.stages[stage][int.Parse(post["result"])]++;
					return string.Empty;
			}
			throw new KeyNotFoundException("not found: " + path);
		}
	}
}
