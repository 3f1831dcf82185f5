/*
 * Gathers the string identifiers used with Google Play Games Services to unlock achievements and
 * post leaderboard scores into one place, so each identifier has a single spelling referenced by
 * name.
 */
namespace Scripts
{
	/// <summary>
	/// Static and holding only const members, so it has no state and needs no setup or call order;
	/// const values are copied into each referencing assembly at compile time, so changing one
	/// means rebuilding those assemblies.
	/// </summary>
	public static class GPGS
	{
		/// <summary>
		/// Achievement and leaderboard entries are interleaved rather than grouped; the name
		/// prefix, not the position, tells which kind each constant is.
		/// </summary>
		public const string achievement_birder = "ACHIEVEMENT_BIRDER_ID";
		public const string achievement_stuntman = "ACHIEVEMENT_STUNTMAN_ID";
		public const string achievement_trucker = "ACHIEVEMENT_TRUCKER_ID";
		public const string achievement_visual_tuning = "ACHIEVEMENT_VISUAL_TUNING_ID";
		public const string achievement_well_done = "ACHIEVEMENT_WELL_DONE_ID";
		public const string leaderboard_grand_total = "LEADERBOARD_GRAND_TOTAL_ID";
		public const string achievement_vandal = "ACHIEVEMENT_VANDAL_ID";
		public const string achievement_one_hundred = "ACHIEVEMENT_ONE_HUNDRED_ID";
		public const string leaderboard_zombies_killed = "LEADERBOARD_ZOMBIES_KILLED_ID";
		public const string achievement_3_stars = "ACHIEVEMENT_3_STARS_ID";
		public const string achievement_big_haul = "ACHIEVEMENT_BIG_HAUL_ID";
		public const string leaderboard_birds_killed = "LEADERBOARD_BIRDS_KILLED_ID";
		public const string achievement_first_steps = "ACHIEVEMENT_FIRST_STEPS_ID";
		public const string leaderboard_survival = "LEADERBOARD_SURVIVAL_ID";
		public const string achievement_master = "ACHIEVEMENT_MASTER_ID";
		public const string achievement_happenstance = "ACHIEVEMENT_HAPPENSTANCE_ID";
		public const string achievement_destination_point = "ACHIEVEMENT_DESTINATION_POINT_ID";
		public const string leaderboard_flips = "LEADERBOARD_FLIPS_ID";
		public const string achievement_full_set = "ACHIEVEMENT_FULL_SET_ID";
	}
}
