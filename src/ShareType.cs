/*
 * Where Screenshoter.Share sends a screenshot.
 */
public enum ShareType
{
	to_disk,
	to_vk,
	to_facebook,
	to_twitter
}
