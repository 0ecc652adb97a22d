/*
 * Player control, active only while the game is running: axis input moves the ship, Z fires
 * bursts, holding Space locks targets and releasing it fires, X uses the bomb and C heals. Laser
 * adds one charge every 10 seconds. Trigger contacts apply enemy contact, item pickups, enemy
 * bullet damage, and boundary lines that block movement outward. After StageClear or GameOver,
 * only the AutoMove speed is changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public float speed;
    /// <summary>
    /// h and v hold raw input; moveh and movev hold the side of a touched boundary (+1, -1 or 0).
    /// </summary>
    float h;
    float v;
    float moveh;
    float movev;

    [HideInInspector] public Transform tr;


    Vector3 dir;

    /// <summary>
    /// Shield
    /// </summary>
    public GameObject shield;

    Renderer rd;
    Material mymat;
    /// <summary>
    /// Camera transform rolled by shakecm when hit.
    /// </summary>
    public Transform Cameraa;

    /// <summary>
    /// Registers this transform, caches the own material so Blink can restore it, and adds a charge
    /// every 10 seconds through Laser.
    /// </summary>
    private void Start()
    {
        tr = transform;
        GameManager.INST.PlayerTr = transform;

        rd = tr.GetChild(0).GetComponent<MeshRenderer>();

        mymat = rd.material;

        InvokeRepeating("Laser", 0, 10);
    }

    void Laser()
    {
        if (!GameManager.INST.GameOver && !GameManager.INST.TimeStop && !GameManager.INST.StageClear)
            GameManager.INST.ChargeCnt++;
    }
    private void Update()
    {
        if (!GameManager.INST.GameOver && !GameManager.INST.TimeStop && !GameManager.INST.StageClear)
        {
            // Charge is called on every held frame; it throttles itself to 0.2 s.
            if (Input.GetKey(KeyCode.Space))
            {
                GameManager.INST.Charge();
            }

            // On release the lock markers are hidden and the locked count is fired by
            // SpecialAttack.
            if (Input.GetKeyUp(KeyCode.Space))
            {
                for (int i = 0; i < GameManager.INST.EnemyMap.Count; i++)
                {
                    if (GameManager.INST.EnemyMap[i].tr.GetChild(2).gameObject.activeSelf)
                        GameManager.INST.EnemyMap[i].tr.GetChild(2).gameObject.SetActive(false);
                }
                StartCoroutine(SpecialAttack());
            }

            Move();

            // Attack starts on each frame Z is held; its own 0.3 s cooldown makes extra starts end
            // immediately.
            if (Input.GetKey(KeyCode.Z))
            {
                StartCoroutine(Attack());
            }
            // The bomb needs a use left and an elapsed cooldown, and then sets a 30 s cooldown.
            if (Input.GetKeyDown(KeyCode.X) && GameManager.INST.SkillCnt[0] > 0 && GameManager.INST.SkillCool[0] < Time.time) 
            {
                Instantiate(Resources.Load("cannon_01"), tr.position, Quaternion.identity);
                GameManager.INST.CreatBullet("PlayerBomb", tr.position, tr.rotation);
                GameManager.INST.SkillCnt[0]--;
                GameManager.INST.SkillCool[0] = Time.time + 30;
            }
            else if (Input.GetKeyDown(KeyCode.X))
            {
                if (GameManager.INST.SkillCnt[0] <= 0 || GameManager.INST.SkillCool[0] > Time.time)
                    StartCoroutine(GameManager.INST.SetMes("\"사용 불가\""));
            }
            // The heal restores Durability to 100.
            if (Input.GetKeyDown(KeyCode.C) && GameManager.INST.SkillCnt[1] > 0 && GameManager.INST.SkillCool[1] < Time.time)
            {
                StartCoroutine(GameManager.INST.SetMes("\"체력회복\""));
                Instantiate(Resources.Load("heal"), tr.position, Quaternion.identity);
                GameManager.INST.Durability = 100;
                GameManager.INST.SkillCnt[1]--;
                GameManager.INST.SkillCool[1] = Time.time + 30;
            }
            else if (Input.GetKeyDown(KeyCode.C) && (GameManager.INST.SkillCnt[1] <= 0 || GameManager.INST.SkillCool[1] > Time.time))
            {
                StartCoroutine(GameManager.INST.SetMes("\"사용 불가\""));
            }
        }
        else if (GameManager.INST.StageClear)
        {
            // Once play stops, AutoMove speed is set: 40 after a clear, 5 after game over.
            GetComponent<AutoMove>().speed = 40;
        }
        else if (GameManager.INST.GameOver)
        {
            GetComponent<AutoMove>().speed = 5;
        }
    }

    /// <summary>
    /// Fires one homing shot per locked target, 0.05 s apart, spending one charge each. The loop
    /// rereads ChargeShotTargetcnt on each pass, so enemies removed during the waits shorten the
    /// volley through SubCharShotTargetcnt. Shot i targets EnemyMap[i]; shots beyond the enemy
    /// count get no Target.
    /// </summary>
    IEnumerator SpecialAttack()
    {
        for (int i = 0; i < GameManager.INST.ChargeShotTargetcnt; i++)
        {
            GameManager.INST.ChargeCnt--;
            Instantiate(Resources.Load("laser"), Vector3.zero, Quaternion.identity);
            // Yaw 170 to 190 and roll 0 to 180 (the integer Range excludes its max) spread the
            // shots.
            Bulletpos.localEulerAngles = new Vector3(0, 180 + Random.Range(-10, 11), Random.Range(0, 181));
            GameObject temp = GameManager.INST.CreatBullet("Bullet3", tr.position, Bulletpos.rotation);

            if (i < GameManager.INST.EnemyMap.Count)
                temp.GetComponent<Bullet>().Target = GameManager.INST.EnemyMap[i];

            yield return new WaitForSeconds(0.05f);
        }

        GameManager.INST.ChargeShotTargetcnt = 0;
    }

    /// <summary>
    /// Input toward a touched boundary is cancelled. For example, a BlockLineX to the right sets
    /// moveh to 1, so pressing right (h = 1) becomes 0 while left still works. Normalizing keeps
    /// diagonal speed equal to straight speed.
    /// </summary>
    void Move()
    {
        h = Input.GetAxisRaw("Horizontal");
        v = Input.GetAxisRaw("Vertical");

        if (moveh == h)
            h = 0;

        if (movev == v)
            v = 0;

        dir = new Vector3(h, 0, v);

        dir.Normalize();
        tr.position = tr.position + dir * speed * Time.deltaTime;
    }
    public Transform Bulletpos;

    float AttackCool;
    float Invincibilitytime;
    /// <summary>
    /// Three shots 0.1 s apart of "BulletLv" + (AttackLevel + 1), so levels 0 to 3 use BulletLv1 to
    /// BulletLv4, spawned 2 units ahead on z.
    /// </summary>
    IEnumerator Attack()
    {
        if (AttackCool < Time.time)
        {
            AttackCool = Time.time + 0.3f;

            for (int i = 0; i < 3; i++)
            {
                GameManager.INST.CreatBullet("BulletLv" + (GameManager.INST.AttackLevel + 1).ToString(), tr.position + new Vector3(0,0,2),tr.rotation);
                yield return new WaitForSeconds(0.1f);
                Instantiate(Resources.Load("laser"), Vector3.zero, Quaternion.identity);
            }
        }
    }

    IEnumerator Shield(float time)
    {
        shield.SetActive(true);
        yield return new WaitForSeconds(time);
        shield.SetActive(false);
    }

    bool onblink;
    /// <summary>
    /// The onblink flag stops blinks from overlapping; two swaps to HitMat and back take 0.6 s.
    /// </summary>
    IEnumerator Blink()
    {
        if (!onblink)
        {
            onblink = true;

            for (int i = 0; i < 2; i++)
            {
                rd.material = GameManager.INST.HitMat;
                yield return new WaitForSeconds(0.15f);

                rd.material = mymat;
                yield return new WaitForSeconds(0.15f);
            }

            onblink = false;
        }
    }

    public GameObject hitoutline;
    IEnumerator bbika()
    {
        hitoutline.SetActive(true);

        yield return new WaitForSeconds(0.15f);
        hitoutline.SetActive(false);
    }

    /// <summary>
    /// Rolls +3, -5 and +2 degrees, for a net of zero.
    /// </summary>
    IEnumerator shakecm()
    {
        Cameraa.localEulerAngles += new Vector3(0, 0, 3);

        yield return new WaitForSeconds(0.05f);

        Cameraa.localEulerAngles += new Vector3(0, 0, -5);

        yield return new WaitForSeconds(0.05f);

        Cameraa.localEulerAngles += new Vector3(0, 0, 2);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Touching an enemy lowers AttackLevel unless invincible; the message shows only when a
        // level was actually lost.
        if (other.tag == "Enemy" && Invincibilitytime < Time.time)
        {
            GameManager.INST.AttackLevel--;
            if (GameManager.INST.AttackLevel < 0)
                GameManager.INST.AttackLevel = 0;
            else
                StartCoroutine(GameManager.INST.SetMes("\"공격 레벨 다운\""));
        }

        if (other.tag == "Item")
        {
            Instantiate(Resources.Load("GetItemSound"), tr.position, Quaternion.identity);
            // Stage must be 1 or 2 here, since GettingItem has two entries.
            GameManager.INST.GettingItem[GameManager.INST.Stage - 1]++;

            switch(other.GetComponent<Item>().type)
            {
                case Item.ItemType.ATKUP:
                    // At the maximum level 3 the item gives 300 score instead.
                    if (GameManager.INST.AttackLevel < 3)
                    {
                        GameManager.INST.AttackLevel++;
                        GameManager.INST.CreatMessage("공격 레벨업");
                    }
                    else
                    {
                        GameManager.INST.Score += 300;
                        GameManager.INST.CreatMessage("스코어");
                    }
                    break;
                    
                case Item.ItemType.Invincibility:
                    // Invincibilitytime is also what the enemy and bullet checks compare against.
                    Invincibilitytime = Time.time + 2;
                    GameManager.INST.CreatMessage("무적 2초");
                    StartCoroutine(Shield(2));
                    GameManager.INST.Score += 300;
                    break;

                case Item.ItemType.Durability:
                    GameManager.INST.Durability += 20;
                    GameManager.INST.CreatMessage("내구도 회복");

                    if (GameManager.INST.Durability > 100)
                        GameManager.INST.Durability = 100;
                    GameManager.INST.Score += 300;
                    break;

                case Item.ItemType.Fuel:
                    GameManager.INST.Fuel += 12f;
                    GameManager.INST.CreatMessage("연료 회복");

                    if (GameManager.INST.Fuel > 120)
                        GameManager.INST.Fuel = 120;
                    GameManager.INST.Score += 300;
                    break;

                case Item.ItemType.Score:
                    GameManager.INST.CreatMessage("스코어");
                    GameManager.INST.Score += 2000;
                    break;
            }


            Destroy(other.gameObject);
        }

        if (other.tag == "EnemyBullet" && Invincibilitytime <Time.time && !GameManager.INST.GameOver && !GameManager.INST.TimeStop && !GameManager.INST.StageClear)
        {
            Instantiate(Resources.Load("HitSound"), tr.position, Quaternion.identity);

            // Half a second of invincibility after each hit keeps overlapping bullets from all
            // dealing damage.
            Invincibilitytime = Time.time + 0.5f;
            StartCoroutine(shakecm());
            StartCoroutine(bbika());
            StartCoroutine(Blink());


            Bullet temp = other.GetComponent<Bullet>();
            GameManager.INST.Durability -= temp.Damage;

            // Spawner creates meteors through CreatEnemy, so they leave through DelEnemy instead
            // of DelBullet.
            if (temp.Type == Bullet.BulletType.Meteor)
                GameManager.INST.DelEnemy(other.gameObject, 0);
            else
                GameManager.INST.DelBullet(other.gameObject);
        }
        // Records which side the boundary lies on; Move blocks input in that direction until
        // OnTriggerExit clears it.
        if (other.tag == "BlockLineX")
        {
            if (other.transform.position.x - tr.position.x > 0)
                moveh = 1;
            else
                moveh = -1;
        }
        if (other.tag == "BlockLineZ")
        {
            if (other.transform.position.z - tr.position.z > 0)
                movev = 1;
            else
                movev = -1;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "BlockLineX")
        {
            moveh = 0;
        }
        if (other.tag == "BlockLineZ")
        {
            movev = 0;
        }
    }
}
