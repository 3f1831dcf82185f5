/*
 * Serializable level goal: a task type and the count it needs.
 */
using UnityEngine;

[System.Serializable]
public class LevelTasks
{
	public TaskType type;
	public int count;
}
