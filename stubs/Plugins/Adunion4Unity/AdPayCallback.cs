// Stand-in for the Adunion ad SDK's pay callback receiver (AdPayCallback): billing answers unpaid,
// on the next frame, with the pay id -1.
using System;
using UnityEngine;

public class AdPayCallback : MonoBehaviour
{
    private const int unpaid_id = -1;

    private static AdPayCallback instance;
    private Action<int> callback;
    private bool is_answer_due;

    public static AdPayCallback Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AdPayCallback");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AdPayCallback>();
            }
            return instance;
        }
    }

    public void SetCallback(Action<int> callback)
    {
        this.callback = callback;
    }

    internal void AnswerUnpaid()
    {
        is_answer_due = true;
    }

    void Update()
    {
        if (!is_answer_due)
            return;
        is_answer_due = false;
        Action<int> answer = callback;
        callback = null;
        if (answer != null)
            answer(unpaid_id);
    }
}
