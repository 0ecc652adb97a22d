/*
 * Moves the object each frame along world +Z for n or world −Z for s, at speed units per second.
 * Enemy.moving can switch this component on.
 */
using UnityEngine;

public class AutoMove : MonoBehaviour
{
    Transform tr;
    public enum dir
    {
        n,
        s
    }
    public dir type;
    public float speed;

    private void Start()
    {
        tr = transform;
    }

    // Update is called once per frame
    void Update()
    {
        switch (type)
        {
            case dir.n:
                // Multiplying by Time.deltaTime makes speed a rate per second, so the distance
                // covered does not depend on frame rate.
                tr.position += Vector3.forward * speed * Time.deltaTime;
                break;
            case dir.s:
                tr.position += Vector3.back * speed * Time.deltaTime;
                break;
        }
        
    }
}
