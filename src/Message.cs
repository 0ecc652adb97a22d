/*
 * On-screen notice made by CreatMessage; it moves under the canvas, removes itself after two
 * seconds, and stacks by its MessageMap index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour
{
    RectTransform tr;

    int index;
    private void Start()
    {
        tr = GetComponent<RectTransform>();

        
        tr.SetParent(GameManager.INST.canvasTr);

        StartCoroutine(destory());
    }

    IEnumerator destory()
    {
        yield return new WaitForSeconds(2);

        GameManager.INST.MessageMap.Remove(gameObject);

        Destroy(gameObject);
    }

    private void Update()
    {
        index = GameManager.INST.MessageMap.IndexOf(gameObject);

        // Each index step raises it 100 pixels above the first slot at y 240.
        tr.position =  new Vector3(1760, 240 + (100 * index), 0);
    }
}
