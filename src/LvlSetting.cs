/*
 * Scenery of a level. The value indexes EndlessLevel.lvl_settings_parts and is the number that
 * Level saves under "l{id}_setting"; its name is a translation key.
 */
public enum LvlSetting
{
	LVL_DESERT = 0,
	LVL_CITY = 1,
	LVL_FOREST = 2,
	LVL_WINTER = 3
}
