using UnityEngine;

public class ZombieCorpses : MonoBehaviour {

    public Collider[] colliders; //Все коллайдеры, входящие в состав трупика зомби

    //Включаем все коллайдеры, когда этот трупик становится видимым
    void OnBecameVisible()
    {
        foreach (Collider coll in colliders)
            coll.enabled = true;
    }
}
