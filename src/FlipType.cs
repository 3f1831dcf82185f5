/*
 * Flip in progress: none yet, or started forward or backward.
 */
public enum FlipType
{
	None,
	Front,
	Back
}
