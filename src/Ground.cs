/*
 * Registers this object as GameManager's floor when it starts.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    private void Start()
    {
        GameManager.INST.Floar = gameObject;
    }

    private void Update()
    {
        
    }
}
