/*
 * Position of a wheel on the car.
 */
public enum JWheelType
{
	Front,
	Back,
	Middle
}
