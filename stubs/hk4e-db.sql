-- Stands for the game server's two databases, in their plainest form: only the tables and columns
-- that MySqlService's queries use. tests/run.sh loads it into MariaDB.
CREATE DATABASE IF NOT EXISTS db_hk4e_user_gio CHARACTER SET utf8mb4;
CREATE TABLE IF NOT EXISTS db_hk4e_user_gio.t_player_uid (
    uid INT UNSIGNED NOT NULL PRIMARY KEY
);

CREATE DATABASE IF NOT EXISTS db_hk4e_config_gio CHARACTER SET utf8mb4;
CREATE TABLE IF NOT EXISTS db_hk4e_config_gio.t_activity_schedule_config (
    schedule_id INT UNSIGNED NOT NULL PRIMARY KEY,
    begin_time DATETIME NOT NULL,
    end_time DATETIME NOT NULL,
    activity_desc VARCHAR(255) NOT NULL DEFAULT ''
);
