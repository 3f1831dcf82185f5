using UnityEngine;

public class Zombie : MonoBehaviour {

    /* Класс отвечающий за работу зомби, 
       добавляется в инспекторе на объекты, приносящие зомби */

    private bool is_init; //Инициализирован ли этот зомби (когда он стал виден на экране, а не просто создался)
    public bool always_impulse; //Всегда делать этого зомби управляемым в любой момент игры, даже когда он не виден. Минус - сильная загрузка процессора в динамических уровнях.

    private LayerMask raycastLayers = 1 << (int)PhysicsLayer.Ground; //Коллайдер, по которому мы позиционируем зомби

    public int health = 1; //Количество жизней, которое необходимо уничтожить, чтобы убить зомби
    public ZombieType type; //Тип зомби
    public float speed = 0.3f; //Скорость передвижения зомби по уровню
    public float height = 0.05f; //Корректировка высоты относительно точки с коллайдером raycastLayers
    public float impulse = 2500f; //Сила, с которой необходимо этого зомби столкнуть (контроллируемая перемещением rigidbody)

    private RaycastHit rayInf1;
    private Vector3 intNormal;
    private Vector3 intNormal_ray;

    public Animation anim; //Анимация зомби
    public Transform ztr; //Главный трансфором зомби
    private float timer; //Таймер работы зомби, когда он становится видимым

    //Только для зомби с бочкой
    public GameObject barrel; //Бочка
    public Transform barrel_trans; //Трансформ бочки
    private float start_time;
    private bool starting_throw;
    private bool already_throw;

    public GameObject go_OnVisible; //Объект, который включается, когда зомби становится видимым
    public bool is_can_revive; //Передается при уничтожении колес машины взрывом бочки
    
    public void SetPosition(bool is_start_from_endless)
    {
        //Позиционируем зомби на препятствия, рейкастингом по точкам с коллайдером raycastLayers
        if (Physics.Raycast(ztr.position, -ztr.up, out rayInf1, 7f, raycastLayers))
        {
            ztr.position = rayInf1.point + ztr.up * height;

            //Если это зомби, в позиционировании которого требуется поворот на препятствии
            if (type == ZombieType.crawl || type == ZombieType.run)
            {
                intNormal = Vector3.Lerp(intNormal, -rayInf1.normal, Time.deltaTime * (type == ZombieType.crawl ? 3 : 50));
                ztr.up = -intNormal;
                ztr.forward = Vector3.Cross(ztr.right, intNormal);
            }
        }
        else if (!is_start_from_endless)
        {
            ztr.name = "_!error_" + ztr.name;
            this.enabled = false;
        }
    }

    private void OnDrawGizmos()
    {
        if (type == ZombieType.crawl)
            Gizmos.DrawCube(transform.position + Vector3.up * 0.5f, new Vector3(1, 0.5f, 1));
        else if (type == ZombieType.run)
            Gizmos.DrawSphere(transform.position + Vector3.up * 0.5f, 0.4f);
    }
    
    //Когда зомби становится видимым
    void OnBecameVisible()
    {
        if (is_init) return;
        is_init = true;

        //Запуск анимации зомби в случайной фазе от 0 до конца
        anim.enabled = true; //В процессе отрисовки уровня анимация не запускается, а запускается только здесь
        anim[anim.clip.name].time = UnityEngine.Random.Range(0f, anim.clip.length); //Устанавливаем зомби случайную позицию анимации, чтобы они не были синхронизированы
        anim.Play(); //Воспроизводим анимацию

        //Включаем управление зомби.
        this.enabled = true;

        //Включаем коллайдер
        Collider coll = ztr.GetComponent<Collider>();
        if (coll != null)
            coll.enabled = true;

        if (Main.current_level != null && Main.current_level.is_playable_with_ghost) SetPosition(false);

        if (go_OnVisible) go_OnVisible.SetActive(true);
    }

    //Проиграть анимацию взрыва бочки после броска зомби, из события анимации (animation event)
    public void ZombieTankDeath()
    {
        already_throw = true;
        CarController.I.ShowExplosion(ObjectPullType.Expl_Fast_Big, barrel_trans.position, Quaternion.identity);
        SoundScript.PlaySound(SoundScript.Explosion);

        float dist = ztr.position.z - CarController.I.mytrans.position.z;
        if (dist < 5f && dist > -5f)
        {
            CarController.I.DestroyWheels(is_can_revive);
        }
    }
    
    //Каждый кадр проверяем перемещение зомби и состояние его анимации
    void Update()
    {
        if (Time.timeScale == 1f)
        {
            SetPosition(false);

            ztr.Translate(ztr.forward * speed * Time.deltaTime, Space.World);

            //Если машина игрока существует
            if (CarController.I != null && CarController.is_gameover == false)
            {
                if (type == ZombieType.with_barrel)
                {
                    float dist_to_throw = (((CarController.I.CurrentSpeed / 70f) * 15));
                    if (dist_to_throw < 7) dist_to_throw = 7;
                    
                    if (starting_throw == false)
                    {
                        if (ztr.position.z - CarController.I.mytrans.position.z < dist_to_throw)
                        {
                            starting_throw = true;
                            speed = 0;
                            anim.CrossFade("barrel_throw");
                            start_time = Time.time;
                        }
                    }
                    if (starting_throw == true && already_throw == false && Time.time - start_time > 0.4f)
                    {
                        already_throw = true;
                        barrel.GetComponent<Collider>().enabled = true;
                        barrel.GetComponent<Collider>().isTrigger = true;
                        barrel.transform.parent = null;
                        barrel.AddComponent<Rigidbody>();
                        barrel.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate; 
                        barrel.GetComponent<Rigidbody>().mass = 20;
                        barrel.GetComponent<Rigidbody>().AddForce(-Vector3.forward * 300, ForceMode.Impulse);
                        speed = 0.8f;
                        anim.CrossFade("walk", 0.7f);
                    }
                }
                else if (type == ZombieType.tank)
                {
                    int dist_min = 30;
                    if (CarController.I.CurrentSpeed > 50) dist_min = 20;
                    else if (CarController.I.CurrentSpeed > 30) dist_min = 24;
                    else dist_min = 30;

                    float dist_to_throw = (((CarController.I.CurrentSpeed / 70f) * dist_min));
                    if (dist_to_throw < 5) dist_to_throw = 5;

                    if (starting_throw == false)
                    {
                        if (ztr.position.z - CarController.I.mytrans.position.z < dist_to_throw)
                        {
                            anim.CrossFade("big_throw");
                            starting_throw = true;
                            start_time = Time.time;
                        }
                    }
                    if (starting_throw == true && already_throw == false && Time.time - start_time > 0.9f)
                    {
                        CarController.I.KillZombie(DamageType.Melee, ztr.gameObject);
                    }
                }
            }
        }
        //Собираем персональный таймер зомби
        timer += Time.deltaTime;
    }
}
