/*
 * Counts an object's lifetime in LateUpdate and destroys it once timeToDestruct passes. Bird
 * objects are cached and hidden in Start, and while active they follow the car's z at x 0.
 */
using UnityEngine;

public class objDestructor : MonoBehaviour
{

    /* === Объекты, которые уничтожаются == */
    private float curTime;
    public float timeToDestruct = 0.1f;

    //Для птичек
    public bool is_bird;
    private Transform trans;
    private float start_height;

    //Если имеется ссылка на партиклы, то уничтожаем партиклы.
    public ParticleEmitter part_emmiter;

    private void OnDrawGizmos()
    {
        if (is_bird)
            Gizmos.DrawCube(transform.position, new Vector3(1, 1, 1));
    }

    private void Start()
    {
        if (is_bird)
        {
            trans = transform;
            start_height = trans.position.y;
            this.gameObject.SetActive(false);
        }

        if (part_emmiter != null) part_emmiter.Emit(10);
    }

    //Анимация поднятия птиц вверх при включении и удаление объекта через заданное время
    void LateUpdate()
    {
        if (is_bird && CarController.I != null)
        {
            float rise = 0;
            // Rise stays 0 for seven seconds, then climbs over two more: at curTime 8 it is
            // Lerp(0, 15, 0.5) = 7.5, and Lerp holds it at 15 from 9 seconds on.
            if (curTime > 7)
                rise = Mathf.Lerp(0, 15, (curTime - 7) / 2);
            trans.position = new Vector3(0, start_height + rise, CarController.I.mytrans.position.z);
        }

        curTime += Time.deltaTime;
        if (curTime > timeToDestruct)
        {
            // With an emitter set, this branch only stops emission and does not destroy the
            // object.
            if (part_emmiter != null) part_emmiter.emit = false;
            else Destroy(gameObject);
        }
    }
}
