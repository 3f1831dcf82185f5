/*
 * The car's gun.
 */
public enum Weapon
{
	Cannon,
	Fire,
	Electro
}
