/*
 * The kind of server request that BridgePHP.StartUser queues.
 */
public enum WWW_MODE
{
	LOGIN,
	REFRESH_PROFILE,
	SAVE_RESULTS,
	LOAD_RATING,
	LOAD_HALLOWEEN_RATING,
	LOAD_REPLAYS,
	LOAD_REPLAY_PATH
}
