/*
 * Graphics quality, Main.GraphicsQuality. Saved as an int under "GFX", stepped with ++ by the
 * settings toggle and used as an index into Menu.graphics_quality_mats, so the numbers stay.
 */
public enum GFX
{
	LOW = 0,
	HIGH = 1,
	ULTRA = 2
}
