// Part of the stand-in for Unity's engine library (UnityEngine.dll): WWW and WWWForm.
// file:// addresses read the file. http:// requests go to the services stand-in that the setting
// UNITY_WEB names (default http://127.0.0.1:8089, the stand-in's own default), as
// <UNITY_WEB>/<original host>/<original path>, so that the stand-in can tell the game's
// addresses apart; no request leaves this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task<(string data, string error)> request;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				request = Task.FromResult(ReadFile(url.Substring("file://".Length)));
			else
				request = Send(url, form);
		}

		public bool isDone { get { return request.IsCompleted; } }
		/// <summary>
		/// Progress jumps from 0 to 1 when the request completes; Unity's WWW reports fractional
		/// progress during a download.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }

		/// <summary>The answer's text; empty until done.</summary>
		public string data { get { return isDone ? request.Result.data : ""; } }

		/// <summary>Null on success.</summary>
		public string error { get { return isDone ? request.Result.error : null; } }

		/// <summary>
		/// This stub does nothing on Dispose; Unity's WWW aborts an unfinished download and frees
		/// its resources.
		/// </summary>
		public void Dispose()
		{
		}

		private static (string, string) ReadFile(string path)
		{
			try
			{
				return (File.ReadAllText(path), null);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return ("", "Couldn't open file " + path);
			}
		}

		private static async Task<(string, string)> Send(string url, WWWForm form)
		{
			string web = Environment.GetEnvironmentVariable("UNITY_WEB");
			if (string.IsNullOrEmpty(web)) web = "http://127.0.0.1:8089";
			Uri original;
			if (!Uri.TryCreate(url, UriKind.Absolute, out original)) return ("", "Malformed URL");
			string forwarded = web.TrimEnd('/') + "/" + original.Host + original.PathAndQuery;
			try
			{
				HttpResponseMessage response = form == null
					? await client.GetAsync(forwarded).ConfigureAwait(false)
					: await client.PostAsync(forwarded, form.Content()).ConfigureAwait(false);
				string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) return (body, (int)response.StatusCode + " " + response.ReasonPhrase);
				return (body, null);
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
			{
				return ("", "Couldn't connect to host");
			}
		}
	}

	/// <summary>Fields are sent URL-encoded; a form with binary data is sent as multipart.</summary>
	public sealed class WWWForm
	{
		private readonly List<(string name, byte[] value, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
		private bool hasBinary;

		public void AddField(string fieldName, string value)
		{
			AddField(fieldName, value, Encoding.UTF8);
		}

		public void AddField(string fieldName, string value, Encoding e)
		{
			fields.Add((fieldName, e.GetBytes(value ?? ""), null, null));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			AddBinaryData(fieldName, contents, null, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			AddBinaryData(fieldName, contents, fileName, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			hasBinary = true;
			fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		internal HttpContent Content()
		{
			if (!hasBinary)
			{
				StringBuilder body = new StringBuilder();
				foreach (var field in fields)
				{
					if (body.Length > 0) body.Append('&');
					body.Append(Uri.EscapeDataString(field.name)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(field.value)));
				}
				return new StringContent(body.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded");
			}
			MultipartFormDataContent multipart = new MultipartFormDataContent();
			foreach (var field in fields)
			{
				ByteArrayContent part = new ByteArrayContent(field.value);
				if (field.fileName == null) multipart.Add(part, field.name);
				else
				{
					part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(field.mime);
					multipart.Add(part, field.name, field.fileName);
				}
			}
			return multipart;
		}
	}
}
