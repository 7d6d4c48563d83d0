// Stand-in for Unity's UnityEngine.WWW and WWWForm: a real HTTP POST of the form's fields.
// Setting BACKEND_URL (e.g. http://127.0.0.1:8080/) takes the place of the code's https://backend.example/.
namespace UnityEngine
{
	using System;
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Threading.Tasks;

	public class WWWForm
	{
		public readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		/// <summary>
		/// Unity's WWWForm also takes int fields and binary data; this stub keeps only string
		/// fields.
		/// </summary>
		public void AddField(string fieldName, string value)
		{
			this.fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly Task request;

		public string error { get; private set; }
		public string text { get; private set; }
		public bool isDone { get { return this.request.IsCompleted; } }

		public WWW(string url, WWWForm form)
		{
			var backend = Environment.GetEnvironmentVariable("BACKEND_URL");
			if(!string.IsNullOrEmpty(backend))
			{
				url = url.Replace("https://backend.example/", backend);
			}
			this.request = this.Post(url, new FormUrlEncodedContent(form.fields));
		}

		private async Task Post(string url, HttpContent content)
		{
			try
			{
				var response = await client.PostAsync(url, content);
				this.text = await response.Content.ReadAsStringAsync();
				if(!response.IsSuccessStatusCode)
				{
					this.error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch(Exception e)
			{
				this.error = e.Message;
				this.text = string.Empty;
			}
		}
	}
}
