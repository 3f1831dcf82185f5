/*
 * Finish scene at the end of a level.
 */
public enum FinishType
{
	none,
	tutorial,
	tunnel,
	bunker_standart,
	tank,
	air_balloon,
	barge,
	mi6,
	space_rocket,
	forest_camp,
	forest_water,
	plane_an_72
}
