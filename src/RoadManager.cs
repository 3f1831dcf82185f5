/*
 * Every two seconds, toggles road parts by their z distance from the car. Parts 0 to 120 units
 * ahead are turned on and parts further ahead are turned off. Parts more than 220 units behind are
 * turned off, except the last one, while parts between 220 behind and the car are left as they
 * are.
 */
using UnityEngine;

public class RoadManager : MonoBehaviour {

	public Transform[] road_parts;
	
	void Start() {
		CheckRoads();
	}

    void CheckRoads()
	{
		if (CarController.I != null)
		{
			for (int i = 0; i < road_parts.Length; i++)
			{
				if (road_parts[i] != null)
				{
					// Positive means the part is ahead of the car along z.
					float diff = road_parts[i].position.z - CarController.I.mytrans.position.z;
					if (diff > 0)
					{
						if (diff < 120)
						{
							if (!road_parts[i].gameObject.activeSelf)
								road_parts[i].gameObject.SetActive(true);
						}
						else
						{
							if (road_parts[i].gameObject.activeSelf)
								road_parts[i].gameObject.SetActive(false);
						}
					}
					else
					if (diff < -220f)
					{
						//если последний элемент - не трогаем
						if (i < road_parts.Length - 1)
							if (road_parts[i].gameObject.activeSelf)
								road_parts[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	private float lastUpdateTime;
	private float curDelay = 2f;
	
	void Update() {
		if (Time.time - lastUpdateTime > curDelay)
		{
			CheckRoads();
			lastUpdateTime = Time.time;
		}
	}
}
