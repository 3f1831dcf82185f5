/*
 * Size of a road gap. The value indexes EndlessLevel.razloms_yama.
 */
public enum RazlomDifficulty
{
	zero = 0,
	normal = 1,
	big = 2
}
