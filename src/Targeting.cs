/*
 * Spins around z at speed degrees per second and pulses its uniform scale between about 0.75 and 1
 * at a third of a unit per second, so each swing takes about 0.75 s.
 */
using UnityEngine;

public class Targeting : MonoBehaviour
{
    Transform tr;

    public float speed;
    public float size;
    float z;
    public float x;

    bool toggle;
    // Start is called before the first frame update
    void Start()
    {
        tr = transform;
    }

    // Update is called once per frame
    void Update()
    {
        z += Time.deltaTime * speed;

        // Direction flips only past either bound, so size overshoots slightly before turning.
        if (size > 1)
            toggle = false;
        else if (size < 0.75f)
            toggle = true;

        sizeUpdate();
        tr.localEulerAngles = new Vector3(x, 0, z);
        tr.localScale = new Vector3(size, size, size);
    }

    void sizeUpdate()
    {
        if (toggle)
            size += Time.deltaTime / 3;
        else
            size -= Time.deltaTime / 3;
    }
}
