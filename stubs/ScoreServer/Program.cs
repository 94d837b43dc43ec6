// Stand-in for the game's score server (addscores.php and getscores.php): keeps the scores posted to it while it runs, and lists them one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

List<string> scores = new List<string>();
WebApplication app = WebApplication.Create(args);
app.Run(async context => {
	HttpRequest request = context.Request;
	Dictionary<string, string> fields = request.Query.ToDictionary(f => f.Key, f => f.Value.ToString());
	if (request.HasFormContentType) foreach (var f in await request.ReadFormAsync()) fields[f.Key] = f.Value;
	if (request.Path.Value.EndsWith("/addscores.php")) {
		Console.WriteLine("score: " + string.Join("&", fields.Select(f => f.Key + "=" + f.Value)));
		lock (scores) scores.Add(fields.GetValueOrDefault("playername") + " - " + fields.GetValueOrDefault("gamemode") + "; " + fields.GetValueOrDefault("moves") + "; " + fields.GetValueOrDefault("solvingtime"));
		await context.Response.WriteAsync("done");
	} else if (request.Path.Value.EndsWith("/getscores.php")) {
		string list;
		lock (scores) list = string.Join("\n", scores);
		await context.Response.WriteAsync(list);
	} else {
		context.Response.StatusCode = 404;
	}
});
app.Run();
