// Stand-in for the maker's backend: a local replacement of its sign-in service and of the /api
// endpoints that the add-in calls through frmBase.commonMethodJson. Every answer is
// {statusCode, message, data}, data being an array of flat rows whose values are strings.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
string root = builder.Environment.ContentRootPath;
var store = new DataStore(Path.Combine(root, builder.Configuration["DataFile"] ?? "data.json"), Path.Combine(root, "seed.json"));
var app = builder.Build();

string[] searchTables = { "projectInfo", "buildingInfo", "floorInfo", "prefabricateInfo", "componentType", "standardFloor", "componentInfoData", "componentBomData", "componentSteelData", "materialInfo", "embedLabel", "embedpart", "trussRebarType" };
string[] batchTables = { "standardFloor", "componentInfoData", "componentBomData", "componentSteelData" };
var jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

// Every path but the sign-in needs the token that the sign-in gave, in the "token" header.
app.Use(async (context, next) =>
{
    try
    {
        string? token = context.Request.Headers["token"];
        bool signedIn;
        lock (store.Sync)
        {
            signedIn = store.Table("session").Any(r => r.GetValueOrDefault("token") == token);
        }
        if (!signedIn && !context.Request.Path.Equals("/api/user/login", StringComparison.OrdinalIgnoreCase))
        {
            await Answer(401, "未登录或登录已失效，请重新登录").ExecuteAsync(context);
            return;
        }
        await next(context);
    }
    catch (Exception ex)
    {
        await Answer(500, ex.Message).ExecuteAsync(context);
    }
});

app.MapPost("/api/user/login", (JsonObject body) =>
{
    string? userName = Text(body["username"]);
    lock (store.Sync)
    {
        bool known = store.Table("user").Any(u => u.GetValueOrDefault("username") == userName && u.GetValueOrDefault("password") == Text(body["password"]));
        if (!known)
        {
            return Answer(401, "用户名或密码错误");
        }
        var session = store.Add("session", new Dictionary<string, string?> { ["username"] = userName, ["token"] = Guid.NewGuid().ToString("N") });
        store.Save();
        return Answer(200, "登录成功", new[] { session });
    }
});

app.MapPost("/api/user/logout", (JsonObject body) =>
{
    lock (store.Sync)
    {
        store.Table("session").RemoveAll(r => r.GetValueOrDefault("token") == Text(body["token"]));
        store.Save();
    }
    return Answer(200, "已退出登录");
});

// criteria: {field: {equals: v} | {contains: v}}, all must hold; a null v or {} sets no filter.
app.MapPost("/api/{table}/search", (string table, JsonObject body) =>
{
    if (!searchTables.Contains(table, StringComparer.OrdinalIgnoreCase))
    {
        return Answer(404, "没有此接口: " + table);
    }
    lock (store.Sync)
    {
        var rows = store.Table(table).Where(r => Matches(r, body["criteria"] as JsonObject));
        if (body["size"] is JsonValue size && size.TryGetValue(out int count))
        {
            rows = rows.Take(count);
        }
        return Answer(200, "查询成功", rows.ToList());
    }
});

app.MapPost("/api/{table}/batch", (string table, JsonObject body) =>
{
    if (!batchTables.Contains(table, StringComparer.OrdinalIgnoreCase))
    {
        return Answer(404, "没有此接口: " + table);
    }
    lock (store.Sync)
    {
        var added = AddRows(table, body["list"]);
        store.Save();
        return Answer(200, "新增成功", added);
    }
});

app.MapPost("/api/componentparam/slabparams_add_b", (JsonObject body) =>
{
    lock (store.Sync)
    {
        var added = AddRows("componentParam", body["component"]).Concat(AddRows("holeParam", body["holes"]))
            .Concat(AddRows("craftParamsRebar", body["craftParamsRebar"])).Concat(AddRows("craftParamsRebarTruss", body["craftParamsRebarTruss"])).ToList();
        store.Save();
        return Answer(200, "新增成功", added);
    }
});

app.MapPost("/api/standardfloor/del_batch", (JsonObject body) => Delete(body, ("delparam", "standardFloor")));
app.MapPost("/api/componentbom/del_componentinfodata_batch", (JsonObject body) => Delete(body, ("componentdata", "componentInfoData")));
app.MapPost("/api/componentbom/del_bomdata_batch", (JsonObject body) => Delete(body, ("bomdata", "componentBomData"), ("steeldata", "componentSteelData")));

app.MapFallback((HttpContext context) => Answer(404, "没有此接口: " + context.Request.Path));

app.Run();

// Removes the rows of each table that equal, field by field, one of the entries listed under its key.
IResult Delete(JsonObject body, params (string Key, string Table)[] parts)
{
    lock (store.Sync)
    {
        var removed = new List<Dictionary<string, string?>>();
        foreach (var (key, table) in parts)
        {
            var entries = (body[key] as JsonArray ?? new JsonArray()).Select(Flat).ToList();
            var rows = store.Table(table);
            var hits = rows.Where(r => entries.Any(e => e.Count > 0 && e.All(kv => r.GetValueOrDefault(kv.Key) == kv.Value))).ToList();
            rows.RemoveAll(hits.Contains);
            removed.AddRange(hits);
        }
        store.Save();
        return Answer(200, "删除成功", removed);
    }
}

List<Dictionary<string, string?>> AddRows(string table, JsonNode? list)
{
    return (list as JsonArray ?? new JsonArray()).Select(item => store.Add(table, Flat(item))).ToList();
}

static bool Matches(Dictionary<string, string?> row, JsonObject? criteria)
{
    foreach (var (field, condition) in criteria ?? new JsonObject())
    {
        foreach (var (op, node) in condition as JsonObject ?? new JsonObject())
        {
            string? value = Text(node);
            if (value == null) continue;
            string? actual = row.GetValueOrDefault(field);
            bool hit = op switch
            {
                "equals" => actual == value,
                "contains" => actual != null && actual.Contains(value, StringComparison.Ordinal),
                _ => throw new ArgumentException("不支持的查询条件: " + op),
            };
            if (!hit) return false;
        }
    }
    return true;
}

static Dictionary<string, string?> Flat(JsonNode? item)
{
    if (item is not JsonObject obj) throw new ArgumentException("每一项须为对象");
    return obj.ToDictionary(kv => kv.Key, kv => Text(kv.Value));
}

// Values are kept as text: booleans as "true"/"false", numbers in invariant form, anything
// nested as its JSON.
static string? Text(JsonNode? node) => node switch
{
    null => null,
    JsonValue v when v.TryGetValue(out string? s) => s,
    JsonValue v when v.TryGetValue(out bool b) => b ? "true" : "false",
    JsonValue v when v.TryGetValue(out double d) => d.ToString(CultureInfo.InvariantCulture),
    _ => node.ToJsonString(),
};

IResult Answer(int statusCode, string message, IEnumerable<Dictionary<string, string?>>? data = null)
{
    var answer = new JsonObject { ["statusCode"] = statusCode, ["message"] = message, ["data"] = JsonSerializer.SerializeToNode(data ?? []) };
    return Results.Json(answer, jsonOptions, statusCode: statusCode);
}
