/*
 * Calls two LocalDB routines directly on the launched game's database: the store version check
 * reads the app_store_version row of app_config, and the sync compares the bundled database's
 * levels version with the local one and copies the Level rows that changed.
 */
using System.IO;
using SQLite;
using UnityEngine;
using Xunit;

// The local database's own rules: the store's version against the app's, and the sync from the database bundled with the app.
public class LocalDBTests
{
	[Fact]
	public void An_update_is_available_only_when_the_store_has_a_newer_version()
	{
		Game.Launch();
		// A store version of 2.0 counts as newer and 1.0 does not, so the app's own version is at
		// least 1.0 and below 2.0.
		Game.DB.ExecuteNonQuery("INSERT OR REPLACE INTO app_config VALUES ('app_store_version', '2.0')");
		Assert.True(Game.DB.IsUpdateAvailableOnIOS());

		Game.DB.ExecuteNonQuery("UPDATE app_config SET val='1.0' WHERE prop='app_store_version'");
		Assert.False(Game.DB.IsUpdateAvailableOnIOS());
	}

	[Fact]
	public void The_sync_with_the_bundled_database_copies_the_levels_changed_after_its_date()
	{
		Game.Launch();
		// The bundled copy is edited before the sync, making its levels version and row 1001 newer
		// than the local ones. The sync must then carry over sort_order 9 and the new version.
		using (SQLiteConnection bundled = new SQLiteConnection(Path.Combine(Application.dataPath, "assets", GameGlobals.local_db)))
		{
			bundled.Execute("UPDATE Version SET last_change='2026-01-01 00:00:00' WHERE name='levels'");
			bundled.Execute("UPDATE Level SET last_change='2026-01-01 00:00:00', sort_order=9 WHERE id=1001");
		}

		Game.DB.SyncLevelsWithStreamingDB();

		Assert.Equal(9f, Game.DB.GetLevelForID(1001).sort_order);
		Assert.Equal("2026-01-01 00:00:00", Game.DB.GetVersion("levels"));
	}
}
