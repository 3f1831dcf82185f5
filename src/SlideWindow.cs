/*
 * Direction of a window or map panel slide.
 */
public enum SlideWindow
{
	Show,
	Hide
}
