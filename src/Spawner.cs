/*
 * Spawn point that creates an enemy, boss or meteor each time a BlockLineZ trigger enters it, then
 * jumps ahead so the next spawn waits for the next contact. cnt selects the prefab number, line
 * selects the x band for the next position, and the spawner destroys itself once the boss phase
 * begins.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public enum EnemyType
    {
        Enemy,
        Boss,
        Meteor,
    }
    public EnemyType type;
    public int cnt;
    public int line;
    public int distance;
    float dis;
    private void Update()
    {
        if (GameManager.INST.isBoss)
        {
            Destroy(gameObject);
        }

        switch (line)
        {
            case 0:
                dis = transform.position.x;
                break;

            case 1:
                dis = Random.Range(-33, -3);
                break;

            case 2:
                dis = Random.Range(2, 34);
                break;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "BlockLineZ")
        {
            switch(type)
            {
                case EnemyType.Enemy:
                    GameManager.INST.CreatEnemy("Enemy" + cnt.ToString(), transform.position + new Vector3(0,0,5), transform.rotation);
                    // Moves forward by distance along z and to the new x.
                    transform.position = new Vector3(dis, 0, transform.position.z + distance);
                    break;

                case EnemyType.Boss:
                    GameManager.INST.CreatEnemy("Boss" + cnt.ToString(), transform.position, transform.rotation);
                    // Moved far ahead to z 2000 after spawning the boss.
                    transform.position = new Vector3(0, 0, 2000);
                    break;

                case EnemyType.Meteor:
                    GameManager.INST.CreatEnemy("Meteor" + Random.Range(1, 4).ToString(), transform.position, transform.rotation);
                    transform.position = new Vector3(dis, 0, transform.position.z + distance);
                    // Meteor heading tilts with its x: dis -20 gives yaw 170.
                    transform.localEulerAngles = new Vector3(0, 180 + dis / 2, 0);
                    break;
            }
        }
    }
}
