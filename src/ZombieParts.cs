using UnityEngine;

public class ZombieParts : MonoBehaviour {

    /* === Класс, отвечающий за генерирацию трупиков зомби === */

    private float curTime; //Отсчитываем время, которое прошло после генерации трупика
    public int force_min = 30; //Минимальная сила, с которой разлетаются части трупика
    public int force_max = 250; //Максимальная сила, с которой разлетаются части трупика
    public Vector3 expl_pos = new Vector3(0, 0.9f, -0.7f); //Изменение вектора взрыва самой половинки

    public float timeToDestruct = 4; //Время до самоуничтожения (удаления спрайта, ровно как и уменьшением количетва одновременных зомби на уровне)
    public Rigidbody[] rigs; //Rigidbody обычных трупиков
    public Rigidbody[] rigs_for_camera; //Добавочный rigidbody трупиков, которые улетают в камеру
    public bool isSleepOnStart; //Будить физические компоненты или активизировать их сразу и ждать столкновения с препятствием
    public bool isExplosionOnStart = true; //Делать ли из этих трупиков взрыв в начале при появлении в сцене
    public bool isExplosionToCamera; //Делать ли взрыв при этом в камеру
    public bool isExplosionBoss; //Уменьшенная сила взрыва в камеру для босса
    public bool isTimerDestroy = true; //Самоуничтожаться ли сразу

    //Генерация взрыва трупиков при появлении
    void OnEnable()
    {
        if (rigs.Length > 0)
        {
            expl_pos = transform.position + Vector3.up * expl_pos.y + Vector3.forward * expl_pos.z;

            foreach (Rigidbody rig in rigs) //Для каждой части трупика
            {
                //Погружаем трупики, чтобы они ждали столкновения с препятствием и не двигались сразу же
                if (isSleepOnStart) rig.Sleep();
                if (isExplosionOnStart) rig.AddExplosionForce(UnityEngine.Random.Range(force_min, force_max), expl_pos, 100f);
            }

            if (isExplosionToCamera && !CarController.is_gameover)
            {
                foreach (Rigidbody rig in rigs_for_camera) //Для каждой части трупика
                {
                    float expl_force = 0.9f;
                    int expl_force_add = 0;
                    if (CarController.I.CurrentSpeed > 60) {
                        expl_force_add = 15;
                        expl_force = 1.1f;
                    }
                    else if (CarController.I.CurrentSpeed > 45) {
                        expl_force_add = 10;
                        expl_force = 1f;
                    }
                    else if (CarController.I.CurrentSpeed > 15) { 
                        expl_force_add = 5;
                    }
                    if (isExplosionBoss) expl_force = 0.5f;

                    rig.AddForce((CarController.I.camtrans.position + Vector3.forward * expl_force_add + Vector3.up * 2 - expl_pos) * UnityEngine.Random.Range(expl_force / 2, expl_force), ForceMode.Impulse);
                }
            }
        }
    }
    
    public void Explosion()
    {
        foreach (Rigidbody rig in rigs) //Для каждой части трупика
        {
            rig.AddExplosionForce(UnityEngine.Random.Range(force_min, force_max), expl_pos, 100f);
        }
    }
    //Самоуничтожение трупика
    void LateUpdate()
    {
        if (!isTimerDestroy) return;

        curTime += Time.deltaTime;
        if (curTime > timeToDestruct)
        {
            Destroy(gameObject);
        }
    }

    //Самоуничтожение, когда трупик становится невидимым
    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
