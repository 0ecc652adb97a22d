/*
 * Moves a projectile along its own forward axis each frame, and removes it through
 * GameManager.DelBullet once its lifetime of PuDeltime seconds has passed. The Type field picks
 * the behaviour. Enemy bullets spin their first child. Meteors get a random speed and a random
 * tumble. PlayerBullet2 homes in: with no target it picks the nearest enemy from
 * GameManager.EnemyMap, and with a target it turns toward it with Slerp before moving forward.
 */
using JetBrains.Annotations;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public enum BulletType
    {
        PlayerBullet,
        EnemyBullet,
        Meteor,
        PlayerBullet2
    }
    public BulletType Type;
    Transform tr;
    public float speed;
    public float PuDeltime;
    float deltime;
    public int Damage;
    /// <summary>
    /// This is the meteor tumble rate, set at random in Start. RotSpeed below is the homing turn
    /// rate set in the inspector.
    /// </summary>
    float rotspeed;
    public float RotSpeed;
    public Enemy Target;
    Vector3 dir;
    // Start is called before the first frame update
    void Start()
    {
        tr = transform;
        switch(Type)
        {
            case BulletType.Meteor:
                // For meteors this overrides any inspector speed. Random.Range with float bounds
                // can return any value from 50 to 75.
                speed = Random.Range(50f, 75f);
                rotspeed = Random.Range(0.5f, 2f);
                break;
        }
        
        // The expiry is stored as an absolute time, so Update only needs to compare it with
        // Time.time.
        deltime = Time.time + PuDeltime;
    }

    // Update is called once per frame
    void Update()
    {
        // Removal is requested here, but the rest of Update still runs in this frame.
        if(deltime < Time.time)
        {
            GameManager.INST.DelBullet(gameObject);
        }
        switch(Type)
        {
            case BulletType.PlayerBullet:
                tr.position += tr.forward * speed * Time.deltaTime;
                break;
            case BulletType.EnemyBullet:
                tr.position += tr.forward * speed * Time.deltaTime;
                tr.GetChild(0).Rotate(Vector3.forward, Time.deltaTime * 200f);
                break;
            case BulletType.Meteor:
                tr.position += tr.forward * speed * Time.deltaTime;
                tr.GetChild(0).Rotate(Vector3.up, rotspeed * Time.deltaTime * 100f);
                tr.GetChild(0).Rotate(Vector3.forward, rotspeed * Time.deltaTime * 100f);
                tr.GetChild(0).Rotate(Vector3.right, rotspeed * Time.deltaTime * 100f);
                break;
            case BulletType.PlayerBullet2:
                if(Target != null)
                {
                    dir = Target.tr.position - tr.position;
                    // The Slerp factor is RotSpeed divided by distance, times deltaTime, so the
                    // bullet turns harder as it closes in. With RotSpeed 10 at distance 5 the
                    // factor is 2·deltaTime, and at distance 1 it is 10·deltaTime.
                    tr.rotation = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(dir), RotSpeed/Vector3.Distance(tr.position, Target.tr.position) * Time.deltaTime);
                }
                else
                {
                    // Only enemies nearer than 1000 units can be chosen. If none is found, Target
                    // stays null and the bullet keeps flying straight and searches again next
                    // frame.
                    dis = 1000;
                    foreach (var enemy in GameManager.INST.EnemyMap)
                    {
                        float tempdis = Vector3.Distance(tr.position, enemy.tr.position);
                        if (tempdis < dis)
                        {
                            dis = tempdis;
                            Target = enemy;
                        }
                    }
                }
                tr.position += tr.forward * speed * Time.deltaTime;
                
                break;
        }
    }
    /// <summary>
    /// This field is used only as a scratch minimum distance for the nearest-enemy search above.
    /// </summary>
    float dis = 1000;
}
