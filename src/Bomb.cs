/*
 * Slows the sibling Bullet by 25 units per second every frame. After 1.1 seconds it spawns
 * explosion and sound prefabs, calls GameManager.BombSkill and then removes itself through
 * DelBullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    Bullet bullet;
    private void Start()
    {
        bullet = GetComponent<Bullet>();   
        StartCoroutine( Boom() );
    }
    IEnumerator Boom()
    {
        yield return new WaitForSeconds(1.1f);
        
        Instantiate(Resources.Load("Explosion1"), transform.position, transform.rotation);
        Instantiate(Resources.Load("ExplosionSound"), transform.position, transform.rotation);
        GameManager.INST.BombSkill();
        GameManager.INST.DelBullet(gameObject);
    }
    // Update is called once per frame
    void Update()
    {
        // Over the 1.1-second fuse this takes about 27.5 off speed.
        bullet.speed -= Time.deltaTime*25;
    }
}
