/*
 * Sets an animator's "duration" float from a desired lifetime, and destroys its object when End is
 * called.
 */
using UnityEngine;

public class LastTimeControl : MonoBehaviour
{
    public Animator Anim;
    public float LastTime;

    private void Start()
    {
        if (Anim == null)
        {
            Anim = transform.GetComponent<Animator>();
        }
    }

    public void SetLastTime()
    {
        //刚好完成时间等比

        float aniSpeed = 1f / LastTime;
        // A LastTime of 2 gives 0.5, and a LastTime of 0 gives infinity.
        Anim.SetFloat("duration", aniSpeed);
    }

    public void End()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
