// The host's part: packs the bundled database into the app as the engine packs StreamingAssets,
// LocalDB006.db made from the SQL text that ships with the game.
using System;
using System.IO;
using SQLite;

public static class BundledDatabase
{
	public static string SqlPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "LocalDB006.sql"); } }

	public static void Pack(string dbPath)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(dbPath));
		if (File.Exists(dbPath))
			File.Delete(dbPath);
		using (SQLiteConnection connection = new SQLiteConnection(dbPath))
		{
			string error;
			if (SQLitePCL.raw.sqlite3_exec(connection.Handle, File.ReadAllText(SqlPath), out error) != SQLitePCL.raw.SQLITE_OK)
				throw new InvalidOperationException("bundled database: " + error);
		}
	}
}
