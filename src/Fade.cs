/*
 * Direction of Main.FadeAudio: In raises the volume, Out lowers it to silence.
 */
public enum Fade
{
	In,
	Out
}
