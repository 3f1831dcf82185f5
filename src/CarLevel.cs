/*
 * Wheel upgrade levels that change the wheels. Level 0 keeps the low wheels; the values are
 * compared with the item's upgrade level.
 */
public enum CarLevel
{
	middle = 1,
	top = 2
}
