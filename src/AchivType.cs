/*
 * Achievement id. It is saved under "a{id}" (earned) and "a{id}c" (counter), and Menu.GETSaves
 * takes Menu.achievements[i].id to be i, so every number stays. 14 counts races played with a
 * ghost; no entry names it.
 */
public enum AchivType
{
	FIRST_LVL = 0,
	ZOMBIES_KILL = 1,
	FLIPS = 2,
	BIRDS_KILL = 3,
	ANY_LVL_3_STARS = 4,
	ALL_LVLS = 5,
	ALL_STARS = 6,
	WIN_GHOST = 7,
	GRAND_TOTAL_POINTS = 8,
	UPGRADE_ALL_CARS = 9,
	CRASH_CAR = 10,
	DECAL_TUNING = 11,
	SURVIVE_DISTANCE = 12,
	RANDOM_RACES = 13
}
