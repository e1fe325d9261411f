// Stand-in for the ALLEDEX backend: fair/app_login.php and fair/app_send_json.php on loopback, over data.json
// (the API key and the accounts). A sent database becomes a mail written to outbox/<filename>.json.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

Backend.Create(args).Run();

public static class Backend
{
    public static WebApplication Create(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        string root = app.Environment.ContentRootPath;
        JsonNode Data() => JsonNode.Parse(File.ReadAllText(Path.Combine(root, "data.json")));

        app.MapPost("/fair/app_login.php", (HttpRequest request) =>
        {
            var form = request.Form;
            var data = Data();
            var account = data["accounts"].AsArray().FirstOrDefault(a => (string)a["email"] == form["email"]
                && Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes((string)a["password"]))) == form["password"]);
            if ((string)data["key"] != form["key"] || account == null)
                return Results.Json(new { error = "invalid_login", message = "Incorrect email or password" });
            var result = account.DeepClone().AsObject();
            result.Remove("email");
            result.Remove("password");
            return Results.Text(result.ToJsonString(), "application/json");
        });

        app.MapPost("/fair/app_send_json.php", async (HttpRequest request) =>
        {
            var body = await JsonNode.ParseAsync(request.Body);
            var data = Data();
            if ((string)body["key"] != (string)data["key"]) return "Invalid API key";
            var item = JsonNode.Parse((string)body["data"]);
            var account = data["accounts"].AsArray().FirstOrDefault(a => (int)a["login_id"] == (int)item["login_id"] && (string)a["email"] == (string)item["login_email"]);
            if (account == null) return "Unknown account";
            if (item["scan_data"] is not JsonArray { Count: > 0 } leads) return "No scanned data";
            var mail = new JsonObject
            {
                ["to"] = (string)item["login_email"],
                ["subject"] = (string)item["subject"],
                ["message"] = (string)item["message"],
                ["leads"] = leads.DeepClone()
            };
            Directory.CreateDirectory(Path.Combine(root, "outbox"));
            File.WriteAllText(Path.Combine(root, "outbox", (string)item["filename"] + ".json"), mail.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            return "1";
        });
        return app;
    }
}
