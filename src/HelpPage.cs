/*
 * Tutorial page. The value indexes Menu.help_items (one item a value), is saved as "h{n}", and the
 * auto-tutorial shows the pages in this order. Menu.ShowHelp draws pages 0-4 (accelerate, fire,
 * nitro, tilt, fuel); CarController.Tutorial completes a page by the name of its task:
 * double_fire (accel above 1, the nitro's), turn_left (steering) and pause (any tap while paused)
 * are the nitro, tilt and fuel pages.
 */
public enum HelpPage
{
	accelerate = 0,
	fire = 1,
	nitro = 2,
	double_fire = 2,
	tilt = 3,
	turn_left = 3,
	fuel = 4,
	pause = 4,
	tramplin = 5,
	zombie_boss = 6,
	plasma_crystal = 7
}
