/*
 * Breaks a set of scene pieces apart and puts them back. Start records every piece's pose and pins
 * it kinematic; Disassemble lets physics scatter them while a spatula animation plays, then hides
 * them when it ends; Reassemble shows them again and Update eases each one back to its recorded
 * pose. The pause and end buttons join the pieces only when paused is set, which ReassemblePause
 * turns on and a hide after DisassemblePause turns off.
 */
using UnityEngine;

public class Disasembler : MonoBehaviour {
    public GameObject[] elements;
    public float reassemblyFactor = 0.9f, spatulaSpeed = 0.2f;
    public GameObject pauseBtn, endBtn;
    public Vector3 pauseOffPosition, endOffPosiition;

    Vector3[] positions;
    Vector3 pausePosition, endPosition;
    Quaternion[] rotations;
    Quaternion pauseRotation, endRotation;
    bool reassebling;
    bool paused, unpause;

    public GameObject spatula;

    // Use this for initialization
    void Start()
    {
        positions = new Vector3[elements.Length];
        rotations = new Quaternion[elements.Length];

        for (int i = 0; i < elements.Length; i++)
        {
            positions[i] = elements[i].transform.position;
            rotations[i] = elements[i].transform.rotation;
            // Kinematic until Disassemble, so physics leaves the pieces in place.
            elements[i].rigidbody.isKinematic = true;
        }

        pausePosition = pauseBtn.transform.position;
        pauseRotation = pauseBtn.transform.rotation;

        endPosition = endBtn.transform.position;
        endRotation = endBtn.transform.rotation;

        reassebling = false;

        paused = false;
        unpause = false;

        // The buttons start at their off positions; only a paused reassembly brings them home.
        pauseBtn.transform.position = pauseOffPosition;
        endBtn.transform.position = endOffPosiition;

        spatula.animation[spatula.animation.clip.name].speed = spatulaSpeed;
    }

    public void Disassemble()
    {
        reassebling = false;
        
        for (int i = 0; i < elements.Length; i++)
            elements[i].rigidbody.isKinematic = false;

        if(paused)
        {
            pauseBtn.rigidbody.isKinematic = false;
            endBtn.rigidbody.isKinematic = false;
        }

        spatula.animation[spatula.animation.clip.name].normalizedTime = 0.0f;
        spatula.animation.Play();

        // Hide once the slowed clip ends: a 2 s clip at spatulaSpeed 0.2 runs 10 s.
        Invoke("HideElements", spatula.animation[spatula.animation.clip.name].length/spatulaSpeed);
    }

    public float AnimationLength
    {
        get { return spatula.animation[spatula.animation.clip.name].length / spatulaSpeed; }
    }

    public void DisassemblePause()
    {
        Disassemble();
        // Set after Disassemble so the coming HideElements also hides the buttons and clears
        // paused.
        unpause = true;
    }

    public void ReassemblePause()
    {
        // Set first so Reassemble reactivates the buttons and Update moves them in.
        paused = true;
        Reassemble();
    }

    public void Reassemble()
    {
        // Stops a pending hide from switching pieces off while they return.
        CancelInvoke("HideElements");

        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].gameObject.SetActive(true);
            elements[i].rigidbody.isKinematic = true;
        }

        if(paused)
        {
            pauseBtn.gameObject.SetActive(true);
            pauseBtn.rigidbody.isKinematic = true;

            endBtn.gameObject.SetActive(true);
            endBtn.rigidbody.isKinematic = true;
        }

        reassebling = true;
    }

    void HideElements()
    {
        for (int i = 0; i < elements.Length; i++)
            elements[i].gameObject.SetActive(false);

        // Only a hide started by DisassemblePause removes the buttons and leaves pause mode.
        if(unpause)
        {
            unpause = false;
            pauseBtn.SetActive(false);
            endBtn.SetActive(false);

            paused = false;
        }
    }

    // Update is called once per frame
    void Update () {
	    if(reassebling)
        {
            float totalDistance = 0.0f;

            for (int i = 0; i < elements.Length; i++)
            {
                if (elements[i].activeInHierarchy)
                {
                    totalDistance += Vector3.Distance(elements[i].transform.position, positions[i]);
                    // Moves a fraction of the remaining gap each frame; at 0.9 and 30 fps t is
                    // about 0.9, at 60 fps about 0.45, and Lerp clamps it at 1 on slow frames.
                    elements[i].transform.position = Vector3.Lerp(elements[i].transform.position, positions[i], reassemblyFactor * Time.deltaTime * 30.0f);
                    elements[i].transform.rotation = Quaternion.Lerp(elements[i].transform.rotation, rotations[i], reassemblyFactor * Time.deltaTime * 30.0f);
                }
            }

            if(paused)
            {
                totalDistance += Vector3.Distance(pauseBtn.transform.position, pausePosition);
                pauseBtn.transform.position = Vector3.Lerp(pauseBtn.transform.position, pausePosition, reassemblyFactor * Time.deltaTime * 30.0f);
                pauseBtn.transform.rotation = Quaternion.Lerp(pauseBtn.transform.rotation, pauseRotation, reassemblyFactor * Time.deltaTime * 30.0f);

                totalDistance += Vector3.Distance(endBtn.transform.position, endPosition);
                endBtn.transform.position = Vector3.Lerp(endBtn.transform.position, endPosition, reassemblyFactor * Time.deltaTime * 30.0f);
                endBtn.transform.rotation = Quaternion.Lerp(endBtn.transform.rotation, endRotation, reassemblyFactor * Time.deltaTime * 30.0f);
            }

            // The distance is summed over every moving piece before this frame's step; below 0.1
            // in total, all are snapped exactly home and easing stops.
            if(totalDistance < 0.1f)
            {
                reassebling = false;

                for (int i = 0; i < elements.Length; i++)
                {
                    if (elements[i].activeInHierarchy)
                    {
                        elements[i].transform.position = positions[i];
                        elements[i].transform.rotation = rotations[i];
                    }
                }

                if (paused)
                {
                    pauseBtn.transform.position = pausePosition;
                    pauseBtn.transform.rotation = pauseRotation;

                    endBtn.transform.position = endPosition;
                    endBtn.transform.rotation = endRotation;
                }
            }
        }
	}

    /// <summary>
    /// Marks the off positions in the editor when the object is selected.
    /// </summary>
    protected void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(pauseOffPosition, 0.1f);
        Gizmos.DrawWireSphere(endOffPosiition, 0.1f);
    }
}
