/*
 * Runs one enemy or boss. Each frame it may steer along a looping offset pattern, then starts an
 * Attack coroutine. That coroutine fires only once the AttackCool time has passed, and moves the
 * deadline forward before its first yield. Shots go through GameManager.CreatBullet, either aimed
 * at the player by TargetingAttack or fanned by fourRoomAttack; both turn a muzzle and then reset
 * it to 180 degrees. Player bullets lower Hp and flash a hit material, and Die runs at zero or
 * below. Die scores once, may drop an item and calls GameManager.DelEnemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public enum EnemyType
    {
        Enemy1,
        Enemy2,
        Enemy3,
        Enemy4,
        Boss1,
        Boss2,
        Meteor
    }
    public EnemyType Etype;
    public int Hp;
    public int Score;
    /// <summary>
    /// This is an absolute Time.time deadline. Start sets it to now plus AttackCoolAdd, which
    /// delays both the first attack and the switch-on of AutoMove in moving.
    /// </summary>
    float AttackCool;
    public float AttackCoolAdd;
    public Transform tr;
    public Transform Bulletpos;
    /// <summary>
    /// This guard keeps Die from scoring or dropping items twice when several hits land.
    /// </summary>
    bool isdie;
    public Renderer rd;
    Material mymat;
    /// <summary>
    /// While this is true, further hits do not restart the flash.
    /// </summary>
    bool onblink;
    /**************************************/
    Renderer[] Bossrd = new Renderer[4];
    /// <summary>
    /// This is the index into the current pattern array. Cnt advances it once per second and wraps
    /// it to 0.
    /// </summary>
    int moveCnt;
    /// <summary>
    /// These are the two boss muzzles. Attack and the helper methods rotate them through their
    /// local Euler angles.
    /// </summary>
    public Transform[] Bulletposs = new Transform[2];
    /// <summary>
    /// These are the Enemy2 steps. Each entry is used for one second, so it moves diagonally around
    /// a square and then around it in reverse.
    /// </summary>
    Vector3[] vecarr1 = { new Vector3(5, 0, 5), new Vector3(5, 0, -5), new Vector3(-5, 0, -5), new Vector3(-5, 0, 5),
                          new Vector3(-5, 0, 5), new Vector3(-5, 0, -5), new Vector3(5, 0, -5), new Vector3(5, 0, 5)};
    /// <summary>
    /// These are the ten Boss1 steps: a wide left-right sweep followed by small jitters.
    /// </summary>
    Vector3[] vecarr2 = { new Vector3(5, 0, 0), new Vector3(-5, 0, 0), new Vector3(-5, 0, 0), new Vector3(5, 0, 0),
                          new Vector3(1,0,0), new Vector3(-1,0,1), new Vector3(-1,0,-1), new Vector3(1,0,-1),
                          new Vector3(1,0,1), new Vector3(-1,0,0) };
    /// <summary>
    /// These are the six Boss2 steps. The zero entries add no sideways drift for that second.
    /// </summary>
    Vector3[] vecarr3 = { new Vector3(5, 0, 0), Vector3.zero, new Vector3(-5, 0, 0), new Vector3(-5, 0, 0),
                          Vector3.zero, new Vector3(5, 0, 0) };
    /// <summary>
    /// This flag ensures only one Cnt timer runs at a time, even though moving starts one every
    /// frame.
    /// </summary>
    bool b_moving;
    // Start is called before the first frame update
    void Start()
    {
        tr = transform;
        if(Etype == EnemyType.Boss1 || Etype == EnemyType.Boss2)
        {
            GameManager.INST.isBoss = true;
            for (int i = 0; i < 4; i++)
            {
                // Bosses need their first four grandchildren under child 0. Those renderers are
                // swapped together in Blink.
                Bossrd[i] = tr.GetChild(0).GetChild(i).GetComponent<MeshRenderer>();
            }
            // The first renderer's material is kept as the one restored to all four boss parts
            // after a flash.
            mymat = Bossrd[0].material;
        }
        else
        {
            // Regular enemies take their renderer from child 0's first child. This overwrites any
            // renderer set in the inspector.
            rd = tr.GetChild(0).GetChild(0).GetComponent<MeshRenderer>();
            mymat = rd.material;
        }

        AttackCool = Time.time + AttackCoolAdd;
    }

    // Update is called once per frame
    void Update()
    {
        if(Etype == EnemyType.Boss1 || Etype == EnemyType.Boss2)
        {
            // Hp is copied to GameManager every frame so the boss value there follows each hit.
            GameManager.INST.Bosshp = Hp;
        }

        // Each call acts only when its type matches Etype, so at most one of these three moves
        // this enemy.
        moving(EnemyType.Enemy2, vecarr1, 2f, 2f);
        moving(EnemyType.Boss1, vecarr2, 2f, 2f);
        moving(EnemyType.Boss2, vecarr3, 2f, 2f);

        // A new coroutine starts every frame. Only one per cooldown gets past the check in Attack,
        // because it sets AttackCool before yielding. The rest exit at once.
        StartCoroutine(Attack());
    }
    IEnumerator Blink()
    {
        if (!onblink)
        {
            onblink = true;
            if (Etype == EnemyType.Boss1 || Etype == EnemyType.Boss2)
            {
                for (int i = 0; i < 4; i++)
                {
                    Bossrd[i].material = GameManager.INST.HitMat;
                }
            }
            else
            {
                rd.material = GameManager.INST.HitMat;
            }

            // The hit material shows for 0.15 seconds, then the original comes back.
            yield return new WaitForSeconds(0.15f);
            if (Etype == EnemyType.Boss1 || Etype == EnemyType.Boss2)
            {
                for (int i = 0; i < 4; i++)
                {
                    Bossrd[i].material = mymat;
                }
            }
            else
            {
                rd.material = mymat;
            }
            // A second 0.15 seconds of lockout means a new flash can start at most once every 0.3
            // seconds.
            yield return new WaitForSeconds(0.15f);
            onblink = false;
        }
    }
    public void Die()
    {
        if (!isdie)
        {
            GameManager.INST.CreatSound("ExplosionSound");
            Instantiate(Resources.Load("Explosion"), tr.position, Quaternion.identity);
            
            if (Etype == EnemyType.Boss1 || Etype == EnemyType.Boss2)
            {
                // A boss pays a bonus of 100 points per unit of Durability, on top of its own
                // Score added below.
                GameManager.INST.Score += 100 * GameManager.INST.Durability;
                GameManager.INST.isBoss = false;
                GameManager.INST.StageClear = true;
            }
            isdie = true;
            GameManager.INST.Score += Score;
            GameManager.INST.EnemyDeathCnt++;
            DropItem();
            GameManager.INST.DelEnemy(gameObject, 0);
        }
    }
    void DropItem()
    {
        // Random.Range with int bounds excludes the maximum, so percent is 0 to 3 and a drop
        // happens 1 time in 4.
        int percent = Random.Range(0, 4);
        // type is 0 to 8. ATKUP has odds of 2/9, Invincibility, Durability and Score 1/9 each, and
        // Fuel 4/9. For example, the overall chance of Fuel per kill is 1/4 × 4/9 = 1/9.
        int type = Random.Range(0, 9);
        if (percent == 1)
        {
            switch (type)
            {
                case 0:
                case 4:
                    Instantiate(Resources.Load("ATKUP"), tr.position, Quaternion.identity);
                    break;
                case 1:
                    Instantiate(Resources.Load("Invincibility"), tr.position, Quaternion.identity);
                    break;
                case 2:
                    Instantiate(Resources.Load("Durability"), tr.position, Quaternion.identity);
                    break;
                case 3:
                    Instantiate(Resources.Load("Score"), tr.position, Quaternion.identity);
                    break;
                case 5:
                case 6:
                case 7:
                case 8:
                    Instantiate(Resources.Load("Fuel"), tr.position, Quaternion.identity);
                    break;
            }
        }
    }
    void moving(EnemyType etype, Vector3[] arr, float dis, float time1)
    {
        if (Etype == etype)
        {
            // AutoMove is switched on the first time the initial cooldown has passed. After that
            // the enemy moves for good.
            if (!GetComponent<AutoMove>().enabled)
            {
                if (AttackCool < Time.time)
                {
                    GetComponent<AutoMove>().enabled = true;
                }
            }
        }
        if(Etype == etype && GetComponent<AutoMove>().enabled)
        {
            // The Lerp target is relative to the current position, so each frame adds
            // arr[moveCnt]·dis·time1·deltaTime, a steady velocity. With (5,0,5), dis 2 and time1 2
            // that is 20 units per second on each of X and Z. This adds to AutoMove's forward or
            // back motion.
            tr.position = Vector3.Lerp(tr.position, tr.position + arr[moveCnt] * dis, time1 * Time.deltaTime);
            // Cnt returns at once unless no timer is running, so the step index changes only once
            // per second.
            StartCoroutine(Cnt(arr));
        }
    }
    IEnumerator Cnt(Vector3[] arr)
    {
        if (!b_moving)
        {
            b_moving = true;
            yield return new WaitForSeconds(1f);
            moveCnt++;
            // When the index passes the end of the array it wraps to 0, so the pattern loops.
            if (moveCnt > arr.Length - 1)
            {
                moveCnt = 0;
            }
            b_moving = false;
        }
    }
    IEnumerator Attack()
    {
        if (AttackCool < Time.time)
        {
            switch (Etype)
            {
                case EnemyType.Enemy1:
                    // Enemy1 fires two straight shots 1.5 units left and right of its muzzle,
                    // every 10 seconds.
                    AttackCool = Time.time + 10;
                    GameManager.INST.CreatBullet("EnemyBullet1", Bulletpos.position + new Vector3(-1.5f, 0, 0), Bulletpos.rotation);
                    GameManager.INST.CreatBullet("EnemyBullet1", Bulletpos.position + new Vector3(1.5f, 0, 0), Bulletpos.rotation);
                    break;
                case EnemyType.Enemy2:
                    AttackCool = Time.time + 4;
                    StartCoroutine(TargetingAttack(Bulletpos, "EnemyBullet1", 3, GameManager.INST.PlayerTr));
                    break;
                case EnemyType.Enemy3:
                    AttackCool = Time.time + 21;
                    StartCoroutine(TargetingAttack(Bulletpos, "EnemyBullet1", 1, GameManager.INST.PlayerTr));
                    break;
                case EnemyType.Enemy4:
                    AttackCool = Time.time + 5;
                    for (int i = 0; i < 2; i++)
                    {
                        // Enemy4 fires two 5-shot fans 0.2 seconds apart, then a 3-shot fan right
                        // after the second pause.
                        fourRoomAttack(Bulletpos, "EnemyBullet1", 5);
                        yield return new WaitForSeconds(0.2f);
                    }
                    fourRoomAttack(Bulletpos, "EnemyBullet1", 3);

                    break;

                case EnemyType.Boss1:
                    AttackCool = Time.time + 6;
                    switch (Random.Range(0, 4))
                    {
                        case 0:
                            for (int i = 0; i < 10; i++)
                            {
                                // The muzzles are set back to 180 degrees before each of the 10
                                // volleys, so all 20 shots go straight ahead along the boss's
                                // facing.
                                Bulletposs[0].localEulerAngles = new Vector3(0, 180, 0);
                                Bulletposs[1].localEulerAngles = new Vector3(0, 180, 0);
                                GameManager.INST.CreatBullet("EnemyBullet1", Bulletposs[0].position, Bulletposs[0].rotation);
                                GameManager.INST.CreatBullet("EnemyBullet1", Bulletposs[1].position, Bulletposs[1].rotation);
                                yield return new WaitForSeconds(0.2f);
                            }
                            break;
                        case 1:
                            for (int i = 0; i < 2; i++)
                            {

                                fourRoomAttack(Bulletposs[0], "EnemyBullet1", 3);
                                fourRoomAttack(Bulletposs[1], "EnemyBullet1", 3);
                                yield return new WaitForSeconds(0.2f);
                            }
                            break;
                        case 2:
                            StartCoroutine(TargetingAttack(Bulletposs[0], "EnemyBullet1", 3, GameManager.INST.PlayerTr));
                            StartCoroutine(TargetingAttack(Bulletposs[1], "EnemyBullet1", 3, GameManager.INST.PlayerTr));
                            break;
                        case 3:
                            for (int i = 0; i < 2; i++)
                            {
                                fourRoomAttack(Bulletposs[0], "EnemyBullet1", 3);
                                fourRoomAttack(Bulletposs[1], "EnemyBullet1", 3);
                                yield return new WaitForSeconds(0.2f);
                            }
                            // The extra pause sits between the pair of 3-shot fans and the pair of
                            // 5-shot fans.
                            yield return new WaitForSeconds(0.2f);
                            for (int i = 0; i < 2; i++)
                            {
                                fourRoomAttack(Bulletposs[0], "EnemyBullet1", 5);
                                fourRoomAttack(Bulletposs[1], "EnemyBullet1", 5);
                                yield return new WaitForSeconds(0.2f);
                            }
                            break;
                    }
                    break;
                case EnemyType.Boss2:
                    AttackCool = Time.time + 6;
                    switch (Random.Range(0, 4))
                    {
                        case 0:
                            for (int i = 0; i < 3; i++)
                            {
                                // Each aimed burst of 3 shots lasts about 0.6 seconds. A new burst
                                // starts every 0.8 seconds, three times.
                                StartCoroutine(TargetingAttack(Bulletposs[0], "EnemyBullet1", 3, GameManager.INST.PlayerTr));
                                StartCoroutine(TargetingAttack(Bulletposs[1], "EnemyBullet1", 3, GameManager.INST.PlayerTr));
                                yield return new WaitForSeconds(0.8f);
                            }
                            break;
                        case 1:
                            for (int i = 0; i < 4; i++)
                            {
                                fourRoomAttack(Bulletposs[0], "EnemyBullet1", 5);
                                yield return new WaitForSeconds(0.2f);
                                fourRoomAttack(Bulletposs[1], "EnemyBullet1", 5);
                                yield return new WaitForSeconds(0.2f);
                            }
                            break;
                        case 2:
                            for (int i = 0; i < 10; i++)
                            {
                                // num is 1 for the first muzzle and 0 for the second, so their
                                // base angles are 180 degrees apart.
                                for (int j = 0, num = 1; j < 2; j++)
                                {
                                    for (int k = 0, step = 0, road = 1; k < 3; k++)
                                    {

                                        if (k % 2 == 1)
                                        {
                                            step++;
                                        }
                                        // The yaw is 180·num + 18·i, plus −18, 0 or +18 as k goes
                                        // 1, 0, 2. For example, i = 2 on the first muzzle gives
                                        // 216, 198 and 234. Each volley turns the pattern 18
                                        // degrees, so 10 volleys sweep 180 degrees.
                                        Bulletposs[j].localEulerAngles = new Vector3(0, 180 * num + 18 * i + step * road * 18, 0);
                                        GameManager.INST.CreatBullet("EnemyBullet1", Bulletposs[j].position, Bulletposs[j].rotation);
                                        road *= -1;
                                    }
                                    num--;
                                }
                                yield return new WaitForSeconds(0.2f);
                            }

                            break;
                        case 3:
                            // The EnemyBullet2 spawned here is moved for 0.5 seconds, stopped, and
                            // then used as the emitter for the rings below.
                            GameObject go = GameManager.INST.CreatBullet("EnemyBullet2", tr.position, Quaternion.Euler(0, 180, 0));
                            yield return new WaitForSeconds(0.5f);
                            go.GetComponent<Bullet>().speed = 0;
                            for (int i = 0; i < 4; i++)
                            {
                                for (int j = 0; j < 10; j++)
                                {
                                    // Each ring has 10 shots 36 degrees apart. Ring i is turned by
                                    // 18·i degrees, so each ring sits halfway between the shots of
                                    // the one before.
                                    go.transform.localEulerAngles = new Vector3(0, 18 * i + 36 * j, 0);
                                    GameManager.INST.CreatBullet("EnemyBullet1", go.transform.position, go.transform.rotation);
                                }
                                yield return new WaitForSeconds(0.2f);
                            }
                            // After the last ring the emitter bullet is removed.
                            GameManager.INST.DelBullet(go);
                            break;
                    }
                    break;
            }
        }
    }



    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "PlayerBullet")
        {
            StartCoroutine(Blink());
            Bullet bullet = other.GetComponent<Bullet>();
            // Damage comes from the Bullet on the colliding object. The bullet is removed, and the
            // enemy dies once Hp reaches zero or below.
            Hp -= bullet.Damage;
            GameManager.INST.DelBullet(other.gameObject);
            if(Hp <= 0)
            {
                Die();
            }
        }
        if(other.tag == "BlockLineZ")
        {
            // An enemy that reaches the BlockLineZ trigger is removed without calling Die, so it
            // gives no score and no drop.
            GameManager.INST.DelEnemy(gameObject, 2);
        }
    }
    /// <summary>
    /// The tr parameter hides the tr field, so the muzzle that is passed in turns, not the enemy.
    /// The muzzle aims at Target again before each shot, so shots 0.2 seconds apart follow a moving
    /// player. Afterwards it is set back to face 180 degrees.
    /// </summary>
    public IEnumerator TargetingAttack(Transform tr,string Name, int Cnt, Transform Target)
    {
        for (int i = 0; i < Cnt; i++)
        {
            tr.LookAt(Target);
            GameManager.INST.CreatBullet(Name, tr.position, tr.rotation);
            yield return new WaitForSeconds(0.2f);
        }
        tr.localEulerAngles = new Vector3(0, 180f, 0);
    }
    public void fourRoomAttack(Transform tr, string Name, int Cnt)
    {
        for (int j = 0, num = 0, road = 1; j < Cnt; j++)
        {
            if (j % 2 == 1)
            {
                num ++;
            }
            // Shots alternate around 180 degrees, widening by 18 degrees each pair. With Cnt 5 the
            // yaws are 180, 162, 198, 144 and 216, and with Cnt 3 they are 180, 162 and 198.
            tr.localEulerAngles = new Vector3(0, 180 + num * road * 18, 0);
            GameManager.INST.CreatBullet(Name, tr.position, tr.rotation);
            road *= -1 ;
        }
        tr.localEulerAngles = new Vector3(0, 180, 0);
    }

}
