/*
 * Kind of zombie corpse parts. The value indexes Main.zombie_parts_array.
 */
public enum ZombieTypeParts
{
	zombie_crawl_parts = 0,
	zombie_run_parts = 1,
	zombie_tank_parts = 2
}
