using MySql.Data.MySqlClient;

namespace Hk4eGm.Services;

/// <summary>
/// Holds one connection that all queries share. It is opened on first use and reopened whenever it
/// is missing or not open.
/// </summary>
public sealed class MySqlService
{
    private readonly AppConfig _cfg;
    private MySqlConnection? _conn;

    public MySqlService(AppConfig cfg) => _cfg = cfg;

    public bool Enabled => _cfg.MySqlEnabled;
    public string UserDb => _cfg.Get("MySQL", "User数据库名", "db_hk4e_user_gio");
    public string ConfigDb => _cfg.Get("MySQL", "Config数据库名", "db_hk4e_config_gio");

    private MySqlConnectionStringBuilder Builder(string database) => new()
    {
        Server = _cfg.Get("MySQL", "IP地址", "127.0.0.1"),
        Port = (uint)_cfg.GetInt("MySQL", "端口", 3306),
        UserID = _cfg.Get("MySQL", "用户名", "root"),
        Password = _cfg.Get("MySQL", "密码", ""),
        Database = database,
        CharacterSet = "utf8mb4",
        ConnectionTimeout = 6,
        SslMode = MySqlSslMode.Preferred,
        AllowUserVariables = true
    };

    public string Connect(string? database = null)
    {
        // Closing first means a reconnect never keeps the previous connection. If Open throws,
        // _conn stays null.
        Close();
        var conn = new MySqlConnection(Builder(database ?? UserDb).ConnectionString);
        conn.Open();
        _conn = conn;
        return "MySQL 连接成功";
    }

    public void Close()
    {
        // Errors from Close are swallowed so that Dispose and the reset still run.
        try { _conn?.Close(); } catch { }
        _conn?.Dispose();
        _conn = null;
    }

    private void Ensure()
    {
        if (!Enabled) throw new InvalidOperationException("MySQL 未启用：在设置或 config.ini 里把 启用MySQL 改为 true");
        // A reconnect always targets the user database. A connection opened on another database is
        // kept for as long as it stays open.
        if (_conn == null || _conn.State != System.Data.ConnectionState.Open) Connect();
    }

    public List<string> PlayerUids()
    {
        Ensure();
        // A NULL uid becomes an empty string, because DBNull converts to an empty string.
        var list = new List<string>();
        using var cmd = new MySqlCommand("select uid from t_player_uid", _conn);
        using var r = cmd.ExecuteReader();
        while (r.Read()) list.Add(r.GetValue(0).ToString() ?? "");
        return list;
    }

    public List<Dictionary<string, string>> Activities()
    {
        Ensure();
        var list = new List<Dictionary<string, string>>();
        using var cmd = new MySqlCommand("select * from t_activity_schedule_config", _conn);
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            // Column names become the keys and NULL becomes an empty string, so every row holds
            // every column.
            var row = new Dictionary<string, string>();
            for (int c = 0; c < r.FieldCount; c++)
                row[r.GetName(c)] = r.IsDBNull(c) ? "" : r.GetValue(c).ToString() ?? "";
            list.Add(row);
        }
        return list;
    }

    public int SaveActivity(string scheduleId, string begin, string end, string desc)
    {
        Ensure();
        // Upsert: a new schedule_id inserts a row, and an existing one overwrites the other three
        // columns. The return value is the affected-row count.
        using var cmd = new MySqlCommand(
            "INSERT INTO t_activity_schedule_config (schedule_id, begin_time, end_time, activity_desc) " +
            "VALUES (@sid, @b, @e, @d) ON DUPLICATE KEY UPDATE begin_time = VALUES(begin_time), " +
            "end_time = VALUES(end_time), activity_desc = VALUES(activity_desc)", _conn);
        cmd.Parameters.AddWithValue("@sid", scheduleId);
        cmd.Parameters.AddWithValue("@b", begin);
        cmd.Parameters.AddWithValue("@e", end);
        cmd.Parameters.AddWithValue("@d", desc);
        return cmd.ExecuteNonQuery();
    }

    public int DeleteActivity(string scheduleId)
    {
        Ensure();
        using var cmd = new MySqlCommand("DELETE FROM t_activity_schedule_config WHERE schedule_id = @sid", _conn);
        cmd.Parameters.AddWithValue("@sid", scheduleId);
        return cmd.ExecuteNonQuery();
    }

    public int UpdateAllBeginTime()
    {
        Ensure();
        // Sets begin_time on every row in the table to today's local midnight.
        var begin = DateTime.Today.ToString("yyyy-MM-dd 00:00:00");
        using var cmd = new MySqlCommand("UPDATE t_activity_schedule_config SET begin_time = @t", _conn);
        cmd.Parameters.AddWithValue("@t", begin);
        return cmd.ExecuteNonQuery();
    }
}
