// Stand-in for the game's leaderboard server: an HTTP server on 127.0.0.1, at the port given as
// its argument, that keeps each id's name and score in memory. A POST of the fields id, name and
// score to ?upload stores them; any other POST answers the scores as name=score lines, best first,
// leaving out the entry stored under the asker's id, which the game adds itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public static class LeaderboardServer
{
    public static void Main(string[] args)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("leaderboard: listening on 127.0.0.1:" + args[0]);
        var scores = new Dictionary<string, (string name, int score)>();
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string reply = string.Empty;
            try
            {
                Dictionary<string, string> fields = new StreamReader(context.Request.InputStream).ReadToEnd()
                    .Split('&', StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split('=', 2))
                    .ToDictionary(f => WebUtility.UrlDecode(f[0]), f => WebUtility.UrlDecode(f.Length > 1 ? f[1] : string.Empty));
                if (context.Request.Url.Query == "?upload")
                    scores[fields["id"]] = (fields["name"], int.Parse(fields["score"]));
                else
                    reply = string.Join("\n", scores.Where(s => s.Key != fields.GetValueOrDefault("id")).Select(s => s.Value)
                        .OrderByDescending(s => s.score).Select(s => s.name + "=" + s.score));
            }
            catch (Exception e) when (e is KeyNotFoundException || e is FormatException)
            {
                context.Response.StatusCode = 400;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
