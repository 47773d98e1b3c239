/*
 * Checks that MySqlService throws InvalidOperationException while the MySQL switch is off. Against
 * a live server, it checks that the service lists player uids and can insert, update, re-date and
 * delete an activity schedule row. Activities returns rows as string dictionaries keyed by column
 * name.
 */
using Hk4eGm.Services;
using MySql.Data.MySqlClient;

namespace Hk4eGm.Tests;

/// <summary>MySqlService against the MariaDB that tests/run.sh starts, with the schema of stubs/hk4e-db.sql.</summary>
public sealed class MySqlServiceTests
{
    private static AppConfig Config(string enabled) => TestConfig.With(("应用", "启用MySQL", enabled),
        ("MySQL", "IP地址", "127.0.0.1"), ("MySQL", "端口", "3306"), ("MySQL", "用户名", "hk4e"), ("MySQL", "密码", "hk4e-test"));

    [Fact]
    public void RefusesEverythingWhileDisabled()
    {
        var db = new MySqlService(Config("false"));
        Assert.Throws<InvalidOperationException>(() => db.PlayerUids());
        Assert.Throws<InvalidOperationException>(() => db.DeleteActivity("1"));
    }

    [Fact]
    public void ListsPlayersAndEditsTheActivitySchedule()
    {
        // Seeds two uids directly. INSERT IGNORE skips duplicate-key rows, so the test can run
        // again.
        using (var conn = new MySqlConnection("Server=127.0.0.1;Port=3306;User ID=hk4e;Password=hk4e-test;Database=db_hk4e_user_gio"))
        {
            conn.Open();
            using var insert = new MySqlCommand("INSERT IGNORE INTO t_player_uid (uid) VALUES (@a), (@b)", conn);
            insert.Parameters.AddWithValue("@a", 10001);
            insert.Parameters.AddWithValue("@b", 10002);
            insert.ExecuteNonQuery();
        }
        var db = new MySqlService(Config("true"));
        var uids = db.PlayerUids();
        Assert.Contains("10001", uids);
        Assert.Contains("10002", uids);

        // Unlike PlayerUids, the schedule calls here run between Connect on ConfigDb and Close.
        db.Connect(db.ConfigDb);
        // Deleting the id first makes the test start with no row, even after an earlier run
        // stopped midway.
        db.DeleteActivity("900001");
        db.SaveActivity("900001", "2026-01-01 00:00:00", "2026-02-01 00:00:00", "测试活动");
        // A second save of the same id must update the row in place, leaving one row with the new
        // description and end time.
        db.SaveActivity("900001", "2026-01-01 00:00:00", "2026-03-01 00:00:00", "改过的活动");
        var row = Assert.Single(db.Activities(), r => r["schedule_id"] == "900001");
        Assert.Equal("改过的活动", row["activity_desc"]);
        Assert.Equal(new DateTime(2026, 3, 1), DateTime.Parse(row["end_time"]));

        db.UpdateAllBeginTime();
        row = Assert.Single(db.Activities(), r => r["schedule_id"] == "900001");
        // UpdateAllBeginTime must set the begin time to today at midnight.
        Assert.Equal(DateTime.Today, DateTime.Parse(row["begin_time"]));

        Assert.Equal(1, db.DeleteActivity("900001"));
        Assert.DoesNotContain(db.Activities(), r => r["schedule_id"] == "900001");
        db.Close();
    }
}
