/*
 * Kind of level task. The value is part of the saved key "l{id}t{n}" and indexes
 * Menu.map_tasks_textures.
 */
public enum TaskType
{
	ZombiesKill = 0,
	BirdsKill = 1,
	Flips = 2,
	PumpkinsKill = 3
}
