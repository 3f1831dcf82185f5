/*
 * Background layer that MoveBackground moves. The value indexes MoveBackground.count_parts.
 */
public enum MoveType
{
	skybox = 0,
	mountain = 1,
	backMountain = 2
}
