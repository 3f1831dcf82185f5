using UnityEngine;

// Чек-пойнт используется для сигнализации о том, что игрок проехал какой-то участок дороги.
public class Checkpoint : MonoBehaviour {

	public int coins = 0;// Сколько монет начисляется при проезде через чек-пойнт.
	public GameObject turnpike;	// Ссылка на шлагбаум.
	public GameObject lamp;		// Ссылка на маяк.
	public Renderer marker;
	public int id = -1; // Идентификатор чек-пойнта.
}
