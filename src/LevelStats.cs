/*
 * SQLite row holding per-level progress and counters, one row per level_id; every field is an int,
 * so flags are stored as numbers. ToString prints only the id, unlocked and solved.
 */
using SQLite;

public class LevelStats
{
	[PrimaryKey]
	public int level_id { get; set; }

	public int unlocked { get; set; }

	public int solved { get; set; }

	public int solution_unlocked { get; set; }

	public int p1 { get; set; }

	public int p2 { get; set; }

	public int p3 { get; set; }

	public int time_spent { get; set; }

	public int restarts { get; set; }

	public int solved_times { get; set; }

	public int stars { get; set; }

	public int uploaded { get; set; }

	public override string ToString ()
	{
		return string.Format ("[Level: Id={0}, unlocked={1} solved={2}]", level_id, unlocked, solved);
	}
}
