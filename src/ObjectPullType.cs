/*
 * Pooled explosion that CarController.ShowExplosion plays.
 */
public enum ObjectPullType
{
	None,
	Expl_Fast_Small,
	Expl_Fast_Big,
	Expl_Plus_Small,
	Expl_Plus_Big
}
