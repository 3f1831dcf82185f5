/*
 * Physics layers that code names. Ground is the layer that the road lies in.
 */
public enum PhysicsLayer
{
	Ground = 15
}
