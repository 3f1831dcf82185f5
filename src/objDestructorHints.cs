using UnityEngine;

public class objDestructorHints : MonoBehaviour {

    /* === Слова над зомби и на уровне: - DEADLY HIT - COMBO x2 === */
    private bool is_init;
    //Тип указания
    public HintType type;
    //Отсчитываем время, которое прошло после генерации указания
    private float curTime;
    public float timeToDestruct = 0.1f; //Время жизни объекта, до уничтожения
    //Конфигурированный цвет указания в начале в инспекторе
    private Color startColor;
    private Color startColor_text;
    //Ссылки на ренедер и трансформ самого указания
    private Transform trans;
    private Renderer ren;
    //Оригинальный размер указания (в инспекторе)
    private float start_scale;
    private float start_pos;

    //Оригинальный цвет указания каждый кадр, меняет свою прозрачность самостоятельно
    private Color FadeColor = Color.white;

    //Присоединить задний фон к указанию
    public Transform ren_transform;
    public Renderer ren_back;
    public TextMesh tm;
    public Transform tm_transform;

    public float scale_damage = 1f; //во сколько раз увеличивать scale_damage
    public float speed_damage = 1f; //во сколько раз увеличивать speed_damage
    public Vector3 vector_damage = Vector3.zero; //в каком направлении движение
    
    [ContextMenu("Animate")]
    public void Animate()
    {
        if (is_init == false)
        {
            trans = transform;
            start_scale = trans.localScale.x;
            start_pos = trans.localPosition.y;

            ren = GetComponent<Renderer>();
            startColor = ren.material.color;

            if (tm != null)
                startColor_text = tm.color;

            is_init = true;
        }

        gameObject.SetActive(true);
        curTime = 0f;

        if (type == HintType.combo)
        {
            timeToDestruct = CarController.zombie_kill_last_time - Time.time;
            if (timeToDestruct < 0.3f) timeToDestruct = 0.3f;
        }
        else if (type == HintType.damage)
	    {
            trans.localPosition = new Vector3(trans.localPosition.x, start_pos, trans.localPosition.z);
            tm.color = startColor_text;
        }

        //Устанавливаем указание оригинальный цвет
        ren.material.color = FadeColor = startColor;
        if (ren_back != null) ren_back.material.color = FadeColor;

        if (ren_transform != null && tm != null)
        {
            Vector3 back_scale = ren_transform.localScale;
            back_scale.x = tm.text.Length * 2.8f;
            ren_transform.localScale = back_scale;
        }
    }
    
    //Анимация самого указания
	void Update () {
        if (type == HintType.blood)
        {
            //Если указание BLOOD, кровь у игрока при смерти
            //Эффекты прозрачности указания

            //Уменьшение прозрачности до появления указания на экране
            if (curTime < 0.1f)
            {
                FadeColor.a = (curTime * 9);
                ren.material.color = FadeColor;
            }

            //Если указание показалось - устанавливаем уменьшения прозрачности только после половины таймера видимости указания
            if ((curTime / timeToDestruct) > 0.8f)
            {
                FadeColor.a -= Time.deltaTime * 3f;
                ren.material.color = FadeColor;
            }
        }
        else if (type == HintType.kill || type == HintType.combo)
        {
            //Если указный объект KILL или COMBO
            //Увеличение указания
            float new_scale = Mathf.Lerp(trans.localScale.x, (curTime < 0.2f ? start_scale * 1.3f : start_scale), Time.deltaTime * 10);
            trans.localScale = new Vector3(new_scale, new_scale, 1);

            if ((curTime / timeToDestruct) > 0.8f)
            {
                FadeColor.a -= Time.deltaTime * 2f;
                ren.material.color = FadeColor;
            }
        }
        else if (type == HintType.damage)
        {
            //Если указный объект DAMAGE
            //Уменьшение урон из пункта назначения в сторону игрового объекта
            float scale_value = 1;
            if (CarController.I != null && CarController.I.damage_label_pivot != null)
            {
                trans.position = CarController.I.damage_label_pivot.position - vector_damage * curTime * speed_damage * Mathf.Lerp(0f, 1f, curTime / timeToDestruct);
                scale_value = Mathf.Lerp(0.6f, 1, CarController.I.distance / CarController.max_dist);
            }

            //Увеличение урон
            float new_scale = Mathf.Lerp(trans.localScale.x, (curTime < 0.1f ? start_scale * 1.3f * scale_value * scale_damage : start_scale * scale_value * scale_damage), Time.deltaTime * 10);
            trans.localScale = new Vector3(new_scale, new_scale, 1);

            if ((curTime / timeToDestruct) > 0.7f)
            {
                FadeColor.a -= Time.deltaTime * 2f;
                ren.material.color = FadeColor;
            }
	    }
        else
        {
            //Если указный объект (ВСЕ ОСТАЛЬНОЕ)
            //Увеличение указания
            float new_scale = Mathf.Lerp(trans.localScale.x, (curTime < 0.3f ? start_scale * 2f : start_scale * 1.5f), Time.deltaTime * 5);
            trans.localScale = new Vector3(new_scale, new_scale, 1);

            if ((curTime / timeToDestruct) > 0.6f)
            {
                FadeColor.a -= Time.deltaTime;
                ren.material.color = FadeColor;
                if (ren_back != null) ren_back.material.color = FadeColor;
            }
        }

        //Собираем таймер указания
        curTime += Time.deltaTime;

        if (curTime > timeToDestruct)
        {
            gameObject.SetActive(false);
        }
	}

    public void SetDamageToBack()
    {
        tm.color = Color.grey;
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, trans.localPosition.z - 0.01f);
    }
}
