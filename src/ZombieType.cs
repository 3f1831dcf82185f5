/*
 * Kind of zombie.
 */
public enum ZombieType
{
	walk,
	crawl,
	run,
	fat,
	tank,
	with_barrel
}
