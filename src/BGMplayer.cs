using UnityEngine;

public class BGMplayer : MonoBehaviour
{
    private void Start()
    {
        GameManager.INST.BgmPlayer = this.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
