/*
 * Rating filter, RatingController's segment index: the world table or the player's country.
 */
public enum RatingSegment
{
	world = 0,
	country = 1
}
