/*
 * Kind of on-screen hint. The value indexes Menu.hints_instance.
 */
public enum HintType
{
	standart = 0,
	big = 1,
	big_top = 2,
	blood = 3,
	combo = 4,
	damage = 5,
	kill = 6
}
