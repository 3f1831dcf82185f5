/*
 * Layers that code names. UI is the engine's UI layer.
 */
public enum Layer
{
	UI = 5
}
