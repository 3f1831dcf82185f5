/*
 * Garage camera view that a shop item turns to.
 */
public enum ViewCamera
{
	forward,
	back,
	wheels,
	doors
}
