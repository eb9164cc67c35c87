/*
 * Raises or lowers a barrier by playing its single animation clip forward or in reverse, starting
 * from the matching end.
 */
using UnityEngine;

public class BarrierController : MonoBehaviour {
    bool raised;
    public bool Raised
    {
        get { return raised; }
        set
        {
            // Does nothing when the value is unchanged, so repeated sets do not restart the clip.
            if (raised != value)
            {
                raised = value;
                if (raised)
                {
                    animation[animation.clip.name].normalizedTime = 0.0f;
                    animation[animation.clip.name].speed = 1.0f;
                    animation.Play();
                }
                else
                {
                    animation[animation.clip.name].normalizedTime = 1.0f;
                    animation[animation.clip.name].speed = -1.0f;
                    animation.Play();
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Starts at normalized time 1 so the barrier appears already raised.
        raised = true;
        animation[animation.clip.name].normalizedTime = 1.0f;
        animation[animation.clip.name].speed = 1.0f;
        animation.Play();
    }
}
