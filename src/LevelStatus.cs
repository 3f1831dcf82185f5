/*
 * Progression event that Main.AnalyticsLevel reports.
 */
public enum LevelStatus
{
	Start,
	Complete,
	Fail
}
