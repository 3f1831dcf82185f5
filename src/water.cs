using UnityEngine;

public class water : MonoBehaviour {

    /* === Анимация воды в игровом уровне === */

    public float speed_x = 13;
    public float speed_y = 13;
    private Renderer _renderer;

    void Start()
    {
        _renderer = GetComponent<Renderer>();
    }

    //Смещение текстуры по диагонали в право
    void Update()
    {
        _renderer.material.mainTextureOffset = new Vector2(Mathf.Repeat(Time.time * speed_x, 1), Mathf.Repeat(Time.time * speed_y, 1));
    }
}
