/*
 * What destroyed a zombie or an object.
 */
public enum DamageType
{
	Car,
	DynamicObject,
	Fire,
	Hit,
	Melee
}
