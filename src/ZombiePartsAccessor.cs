using UnityEngine;

public class ZombiePartsAccessor : MonoBehaviour {

    /* === Класс, отвечающий за генерирацию трупиков зомби === */

    public Zombie zombie; //Ссылка на класс Zombie
    public GameObject root_obj; //Базовый объект - Zombie Root
    public ZombieTypeParts parts_type; //Тип трупика
    public Transform parts_spawn_pivot; //Точка спавна трупика
    public GameObject barrel_fire; //Взорвать непосредственно даного зомби, если это зомби с бочкой и он был уничтожен игроком.
    public Vector3 blood_delta_pos; //Изменение позиции кровищи бегуна
}
