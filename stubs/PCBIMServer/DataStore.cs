// Stand-in for the maker's backend (part of the local replacement server): the rows of every
// table, kept in one JSON data file.
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// Rows per table, every value a string (or null). Loaded from the data file, which is made
/// from the seed file when missing, and written back after each change.
/// </summary>
class DataStore
{
    private static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private readonly string _file;
    private readonly Dictionary<string, List<Dictionary<string, string?>>> _tables;

    public DataStore(string file, string seedFile)
    {
        _file = file;
        if (!File.Exists(file))
        {
            File.Copy(seedFile, file);
        }
        var tables = JsonSerializer.Deserialize<Dictionary<string, List<Dictionary<string, string?>>>>(File.ReadAllText(file))!;
        _tables = new Dictionary<string, List<Dictionary<string, string?>>>(tables, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Lock this object around every read and change.
    /// </summary>
    public object Sync { get; } = new object();

    public List<Dictionary<string, string?>> Table(string name)
    {
        return _tables.TryGetValue(name, out var rows) ? rows : throw new KeyNotFoundException("没有数据表: " + name);
    }

    /// <summary>
    /// Adds a row with a new id (one past the largest numeric id of the table) and its creation time.
    /// </summary>
    public Dictionary<string, string?> Add(string table, Dictionary<string, string?> row)
    {
        var rows = Table(table);
        int id = rows.Select(r => int.TryParse(r.GetValueOrDefault("id"), out int n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
        row["id"] = id.ToString();
        row["createdDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        rows.Add(row);
        return row;
    }

    public void Save()
    {
        string temp = _file + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(_tables, WriteOptions));
        File.Move(temp, _file, true);
    }
}
