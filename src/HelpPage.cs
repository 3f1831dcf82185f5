/*
 * Tutorial page. The value indexes Menu.help_items, is saved as "h{n}", and the auto-tutorial
 * shows the pages in this order.
 */
public enum HelpPage
{
	accelerate = 0,
	double_fire = 1,
	turn_left = 2,
	pause = 3,
	fire = 4,
	nitro = 5,
	tilt = 6,
	fuel = 7,
	tramplin = 8,
	zombie_boss = 9,
	plasma_crystal = 10
}
