// Stands in for every web server the game calls over http:// (its web service, update, tracking,
// error-log and news hosts) at one loopback address. The engine stand-in forwards the game's
// request for http://HOST/PATH?QUERY to http://127.0.0.1:PORT/HOST/PATH?QUERY, so this server
// dispatches on HOST/PATH; an address it does not know answers 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

// One request as the game sent it: the original host and path, and its fields (query and form,
// url-encoded or multipart; the binary parts of a multipart form are kept apart in Files).
public class WebCall
{
	public string Host;
	public string Path;
	public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
	public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

	// The field's value, or null when it was not sent (names match regardless of case, as in ASMX).
	public string Field(string name)
	{
		foreach (KeyValuePair<string, string> f in Fields)
			if (string.Equals(f.Key, name, StringComparison.OrdinalIgnoreCase))
				return f.Value;
		return null;
	}

	// The fields on one line: name=value name="value with spaces" file=[N bytes].
	public string Describe()
	{
		StringBuilder s = new StringBuilder();
		foreach (KeyValuePair<string, string> f in Fields)
			s.Append(' ').Append(f.Key).Append('=').Append(Quote(f.Value));
		foreach (KeyValuePair<string, byte[]> f in Files)
			s.Append(' ').Append(f.Key).Append("=[").Append(f.Value.Length).Append(" bytes]");
		return s.ToString().Trim();
	}

	public static string Quote(string value)
	{
		if (value == null)
			return "";
		value = value.Replace("\r", "\\r").Replace("\n", "\\n");
		if (value.Length == 0 || value.Any(char.IsWhiteSpace) || value.Contains('"'))
			return "\"" + value.Replace("\"", "\\\"") + "\"";
		return value;
	}
}

public class WebReply
{
	public int Status = 200;
	public string ContentType = "text/plain; charset=utf-8";
	public string Body = "";

	public WebReply(string contentType, string body)
	{
		ContentType = contentType;
		Body = body;
	}

	public static WebReply Text(string body)
	{
		return new WebReply("text/plain; charset=utf-8", body);
	}

	public static WebReply NotFound()
	{
		WebReply r = Text("not found");
		r.Status = 404;
		return r;
	}
}

public static class WebServer
{
	// "host/path" (no leading or trailing '/', any case) -> the page that answers it.
	private static Dictionary<string, Func<WebCall, WebReply>> routes;

	// Starts listening on 127.0.0.1:port (0 picks a free port) and prints the address. The task
	// ends when the server stops.
	public static Task Start(int port, int version, string contentFile)
	{
		routes = new Dictionary<string, Func<WebCall, WebReply>>(StringComparer.OrdinalIgnoreCase);
		new WebService(version).AddRoutes(routes);
		new TrackingPage().AddRoutes(routes);
		new ErrorLogPage().AddRoutes(routes);
		new NewsPages(contentFile).AddRoutes(routes);

		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
		WebApplication app = builder.Build();
		app.Run(Handle);
		app.StartAsync().GetAwaiter().GetResult();

		string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
		Console.WriteLine("web: listening on " + address + "/ (requests as " + address + "/<host>/<path>)");
		return app.WaitForShutdownAsync();
	}

	private static async Task Handle(HttpContext context)
	{
		WebCall call = new WebCall();
		string path = (context.Request.Path.Value ?? "").Trim('/');
		int slash = path.IndexOf('/');
		call.Host = slash < 0 ? path : path.Substring(0, slash);
		call.Path = slash < 0 ? "" : path.Substring(slash + 1);

		foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> q in context.Request.Query)
			call.Fields.Add(new KeyValuePair<string, string>(q.Key, q.Value.ToString()));
		if (context.Request.HasFormContentType)
		{
			IFormCollection form = await context.Request.ReadFormAsync();
			foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> f in form)
				call.Fields.Add(new KeyValuePair<string, string>(f.Key, f.Value.ToString()));
			foreach (IFormFile file in form.Files)
			{
				MemoryStream bytes = new MemoryStream();
				await file.CopyToAsync(bytes);
				call.Files[file.Name] = bytes.ToArray();
			}
		}

		Func<WebCall, WebReply> page;
		WebReply reply;
		if (routes.TryGetValue(call.Host + "/" + call.Path, out page))
			reply = page(call);
		else
		{
			Console.WriteLine("404: " + context.Request.Method + " " + call.Host + "/" + call.Path);
			reply = WebReply.NotFound();
		}

		context.Response.StatusCode = reply.Status;
		context.Response.ContentType = reply.ContentType;
		await context.Response.WriteAsync(reply.Body, new UTF8Encoding(false));
	}
}
