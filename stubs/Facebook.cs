// Stand-in for the Facebook SDK, a sign-in service and graph that cannot be had here. The graph (the
// user, friends, invitable friends, scores, and optionally a "feed" or "apprequest" answer of "error" or
// "cancelled") is read from the JSON file that FB_GRAPH names, else from the sample graph.json beside
// this stand-in. Requests are answered at once, in the graph API's JSON shape, and printed.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Facebook;

namespace Facebook
{
    public enum HttpMethod { GET, POST }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) => Value(JsonDocument.Parse(json).RootElement);

        static object Value(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Value).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out long l) ? l : e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };
    }
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text, Error;
}

public static class FB
{
    static JsonObject graph;
    public static bool IsLoggedIn;
    public static string UserId = "";

    static JsonObject Graph => graph ?? Load(Environment.GetEnvironmentVariable("FB_GRAPH") ?? Path.Combine(AppContext.BaseDirectory, "graph.json"));

    // Reads a graph and logs out.
    public static JsonObject Load(string path)
    {
        IsLoggedIn = false;
        UserId = "";
        return graph = JsonNode.Parse(File.ReadAllText(path)).AsObject();
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
    {
        // Calls onInitComplete at once and never calls onHideUnity, whereas the SDK finishes
        // initializing later and calls back then.
        onInitComplete();
    }

    // Logs in as the graph's user; with none, the login is cancelled.
    public static void Login(string scope, FacebookDelegate callback)
    {
        // The scope is ignored and no dialog shows: the graph's user is logged in at once, whereas
        // the SDK asks the player to sign in and grant the scope.
        UserId = (string)Graph["user"]?["id"] ?? "";
        IsLoggedIn = UserId != "";
        Console.WriteLine(IsLoggedIn ? "graph: logged in as " + UserId : "graph: login cancelled");
        callback(Answer(IsLoggedIn ? "{}" : null));
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        Console.WriteLine("graph: " + method + " " + query);
        string[] parts = query.Split('?', '/');
        string who = parts[0] == "me" ? UserId : parts[0];
        string text = null;
        // Only score and friend-list queries are answered; any other query, and any query made
        // before login, gets an Error, whereas the graph API serves many more.
        if (!IsLoggedIn || parts.Length < 2)
            text = null;
        else if (parts[1] == "scores" && method == HttpMethod.POST && who == UserId && parts.Length == 3 && parts[2].StartsWith("score="))
        {
            Graph["scores"][who] = (long)double.Parse(parts[2].Substring(6));
            text = "true";
        }
        else if (parts[1] == "scores" && method == HttpMethod.GET && (who == UserId || who == "app"))
            text = Data(Graph["scores"].AsObject().Where(s => who == "app" || s.Key == UserId).OrderByDescending(s => (long)s.Value)
                .Select(s => new JsonObject { ["score"] = (long)s.Value, ["user"] = new JsonObject { ["id"] = s.Key, ["name"] = Name(s.Key) } }));
        else if ((parts[1] == "friends" || parts[1] == "invitable_friends") && method == HttpMethod.GET && who == UserId)
            text = Data(Graph[parts[1]].AsArray().Select(f => f.DeepClone()));
        callback?.Invoke(Answer(text));
    }

    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
        string mediaSource, string actionName, string actionLink, string reference, object properties, FacebookDelegate callback)
    {
        Console.WriteLine("graph: feed \"" + linkName + "\" " + linkDescription);
        string answer = (string)Graph["feed"];
        callback(Answer(!IsLoggedIn || answer == "error" ? null : answer == "cancelled" ? "{\"cancelled\":true}" : "{\"id\":\"" + UserId + "_1\"}"));
    }

    // Answers with an Error for a recipient that the graph does not know.
    public static void AppRequest(string message, string[] to, object filters, string[] excludeIds, int? maxRecipients,
        string data, string title, FacebookDelegate callback)
    {
        Console.WriteLine("graph: request \"" + title + "\" to " + string.Join(",", to));
        bool known = IsLoggedIn && to.Length > 0 && to.All(id => Name(id) != null) && (string)Graph["apprequest"] != "error";
        callback(Answer(known ? "{\"request\":\"1\",\"to\":" + JsonSerializer.Serialize(to) + "}" : null));
    }

    static string Data(System.Collections.Generic.IEnumerable<JsonNode> data) => new JsonObject { ["data"] = new JsonArray(data.ToArray()) }.ToJsonString();

    static string Name(string id) => (string)new[] { Graph["user"] }.Concat(Graph["friends"].AsArray()).Concat(Graph["invitable_friends"].AsArray())
        .FirstOrDefault(u => u != null && (string)u["id"] == id)?["name"];

    static FBResult Answer(string text)
    {
        if (text == null)
            Console.WriteLine("graph: error");
        return text == null ? new FBResult { Error = "The graph does not know this request." } : new FBResult { Text = text };
    }
}
