/*
 * Cars that the packs fully upgrade. Each value is the car's index in Main.cars; car n is the car
 * of level n + 1, and failed attempts at that level with it offer the pack.
 */
public enum CarName
{
	Veteran = 0,
	Peacemaker = 1,
	Slogger = 2
}
