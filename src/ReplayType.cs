/*
 * Kind of ghost replay, ReplayController.replay_type. No kind is named in code.
 */
public enum ReplayType
{
}
