/*
 * Registers this object's Text as GameManager's message line on start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mes : MonoBehaviour
{
    private void Start()
    {
        GameManager.INST.Mes = GetComponent<Text>();
    }

    private void Update()
    {
        
    }
}
