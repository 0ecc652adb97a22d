/*
 * Central run-state holder kept alive across scene loads: score, fuel, durability, stage, skills,
 * the live bullet and enemy lists, and the saved ranking table. Other components register
 * themselves here on Start, and they create and remove bullets and enemies through the Creat and
 * Del methods so the lists stay current. Update drains fuel and stage time, raises GameOver, and
 * handles function-key shortcuts. Rankings are three parallel lists in RankData, written as JSON
 * under persistentDataPath and re-sorted by score when loaded. Changing Score animates VisalScore
 * toward the new value.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set by the first GameManager to start; other components reach all shared state
    /// through it.
    /// </summary>
    public static GameManager INST;

    public Transform PlayerTr;
    public Transform canvasTr;
    public Material HitMat;
    public GameObject BgmPlayer;
    /// <summary>
    /// Assigned by Ground on its Start; Update turns its AutoMove on only while isBoss is true.
    /// </summary>
    public GameObject Floar;
    public Text Mes;

    /// <summary>
    /// Ranking table as three parallel lists (Name, Score, ClearTime) whose entries at the same
    /// index belong to one run.
    /// </summary>
    public RankData data = new RankData();

    /// <summary>
    /// Bullets registered by CreatBullet; the clear routines walk this list, so bullets left out of
    /// it survive them.
    /// </summary>
    public List<Bullet> BulletMap = new List<Bullet>();
    /// <summary>
    /// Live enemies in spawn order; Charge and Player.SpecialAttack lock onto them by index.
    /// </summary>
    public List<Enemy> EnemyMap = new List<Enemy>();
    /// <summary>
    /// On-screen notices in creation order; each Message places itself by its index here.
    /// </summary>
    public List<GameObject> MessageMap = new List<GameObject>();

    /// <summary>
    /// Charge-shot ammunition; one is spent per lock-on shot, and the count caps how many targets
    /// Charge can lock.
    /// </summary>
    public int ChargeCnt;
    /// <summary>
    /// Number of targets currently locked while Space is held.
    /// </summary>
    public int ChargeShotTargetcnt;
    public int Bosshp;
    /// <summary>
    /// ResetGame sets 0 before the Menu scene loads; F6 cycles 1 and 2, loading the matching StageN
    /// scene, and only those two stages run the timers.
    /// </summary>
    public int Stage;
    public int EnemyDeathCnt;
    /// <summary>
    /// VisalScore at the moment the latest score change began, used as the animation's start point.
    /// </summary>
    public int OldDataScore;
    /// <summary>
    /// Real score behind the Score property; reads return it at once, so repeated += calls stack
    /// even mid-animation.
    /// </summary>
    public int DataScore;
    /// <summary>
    /// Displayed score that UpdateScore moves from OldDataScore toward DataScore.
    /// </summary>
    public int VisalScore;
    public int Durability;
    public int AttackLevel;
    /// <summary>
    /// Not a fill level but the Time.time after which Charge may act again.
    /// </summary>
    public float ChargeGauge;
    /// <summary>
    /// Seconds of flight left; Update subtracts elapsed time during stages 1 and 2 and sets
    /// GameOver at zero.
    /// </summary>
    public float Fuel;
    /// <summary>
    /// Time.time before which CreatSound ignores further requests.
    /// </summary>
    public float soundtime;
    /// <summary>
    /// Setting Score stops any running count-up and starts a new one toward the new value.
    /// </summary>
    public int Score
    {
        get
        {
            return DataScore;
        }
        set
        {
            if (EventScore != null)
            {
                StopCoroutine(EventScore);
                EventScore = null;
            }

            EventScore = StartCoroutine(UpdateScore(value));
        }
    }

    public string Path;
    public string FileName = "Data.txt";

    public bool ranking;
    public bool GameOver;
    public bool TimeStop;
    public bool StageClear;
    public bool isBoss;

    /// <summary>
    /// Items picked up per stage, indexed by Stage - 1.
    /// </summary>
    public int[] GettingItem = new int[2];

    /// <summary>
    /// Remaining uses of the two skills; Player uses index 0 for the X bomb and 1 for the C heal.
    /// </summary>
    public int[] SkillCnt = new int[2];
    /// <summary>
    /// Seconds spent in each stage, indexed by Stage; AddData records stages 1 and 2 only.
    /// </summary>
    public float[] time = new float[4];
    /// <summary>
    /// Time.time values before which each skill cannot be used again.
    /// </summary>
    public float[] SkillCool = new float[2];

    Coroutine EventScore;
    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys any later copy, then prepares
    /// the save path and loads rankings.
    /// </summary>
    private void Start()
    {
        if (INST == null)
        {
            INST = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (INST != this)
            Destroy(gameObject);

        HitMat = (Material)Resources.Load("Mat/HitMat");

        Path = Application.persistentDataPath + "/";

        LoadData();
    }

    /// <summary>
    /// Count-up animation: time rises by twice the frame time, so it lasts about half a second. For
    /// example, going from 1000 to 1300, at time 0.5 VisalScore shows 1150. Starting from
    /// VisalScore instead of the old DataScore lets an interrupted animation continue from what was
    /// on screen.
    /// </summary>
    IEnumerator UpdateScore(int score)
    {
        OldDataScore = VisalScore;
        DataScore = score;
        
        float time = 0;

        while (time < 1)
        {
            time += Time.deltaTime * 2;

            // Clamped so the last step lands exactly on DataScore.
            if (time >= 1)
                time = 1;

            VisalScore = OldDataScore + (int)((DataScore - OldDataScore) * time);
            yield return null;
        }

        VisalScore = DataScore;
        // Clearing the handle tells the Score setter there is nothing left to stop.
        EventScore = null;
    }

    private void Update()
    {
        if (Floar != null)
        {
            if (isBoss)
                Floar.GetComponent<AutoMove>().enabled = true;
            else
                Floar.GetComponent<AutoMove>().enabled = false;
        }


        // Stage timers and fuel run only in stages 1 and 2, and stop once the stage is over.
        if (!GameOver && !StageClear && Stage != 0 && Stage != 3)
        {
            time[Stage] += Time.deltaTime;
            Fuel -= Time.deltaTime;
        }

        if (GameOver || StageClear)
        {
            if (BgmPlayer != null)
                BgmPlayer.GetComponent<AudioSource>().Stop();
        }

        // Empty fuel or durability ends the run; GameOver then also stops the music on the
        // following frames.
        if (Fuel <= 0 || Durability <= 0)
        {
            GameOver = true;
        }

        #region 디버그
        // Function keys are testing shortcuts: clear the field, raise attack, refill skills,
        // durability and fuel, switch stages, return to the menu, pause, and add charges.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            Bombch();
        }

        if (Input.GetKeyDown(KeyCode.F2))
        {
            CreatMessage("공격 레벨업");

            AttackLevel = 3;
        }

        if (Input.GetKeyDown(KeyCode.F3))
        {
            CreatMessage("스킬 초기화");

            SkillCnt = new int[2] { 3, 3 };
            SkillCool = new float[2];
        }

        if (Input.GetKeyDown(KeyCode.F4))
        {
            CreatMessage("내구도 초기화");

            Durability = 100;
        }

        if (Input.GetKeyDown(KeyCode.F5))
        {
            CreatMessage("연료 초기화");

            Fuel = 120;
        }

        if (Input.GetKeyDown(KeyCode.F6))
        {
            Resetstage();

            // Stage steps 1, 2, then back to 1; from 0 it goes to 1.
            Stage++;

            if (Stage > 2)
                Stage = 1;

            SceneManager.LoadScene("Stage" + Stage.ToString());
        }

        if (Input.GetKeyDown(KeyCode.F7))
        {
            ResetGame();
            SceneManager.LoadScene("Menu");
        }

        if (Input.GetKeyDown(KeyCode.F8))
        {
            // Pausing sets timeScale to 0, which also freezes the deltaTime-based fuel, stage
            // timers and score animation.
            if (TimeStop)
            {
                SetMessage("");
                TimeStop = false;
                Time.timeScale = 1;
                if (BgmPlayer != null)
                    BgmPlayer.GetComponent<AudioSource>().Play();
            }
            else
            {
                SetMessage("\"일시 정지\"");
                TimeStop = true;
                Time.timeScale = 0;
                if (BgmPlayer != null)
                    BgmPlayer.GetComponent<AudioSource>().Stop();
            }
        }

        if (Input.GetKeyDown(KeyCode.F9))
        {
            ChargeCnt += 100;
        }
        #endregion
    }

    /// <summary>
    /// Called every frame while Space is held, but acts at most every 0.2 s, and each tick may lock
    /// one more target. A target is added only while ChargeCnt is strictly greater than the count,
    /// and outside a boss fight only while unlocked enemies remain. For example, with ChargeCnt 3
    /// and five enemies the count goes 1, 2, 3 and then stops.
    /// </summary>
    public void Charge()
    {
        if (ChargeGauge < Time.time)
        {
            ChargeGauge = Time.time + 0.2f;

            if (isBoss)
            {
                if (ChargeCnt > ChargeShotTargetcnt)
                    ChargeShotTargetcnt++;
            }
            else
            {
                if (ChargeCnt > ChargeShotTargetcnt && EnemyMap.Count > ChargeShotTargetcnt)
                    ChargeShotTargetcnt++;
            }
            StartCoroutine(SetMes(string.Format("{0}", ChargeShotTargetcnt)));

            // Shows the lock marker (child 2) on the first ChargeShotTargetcnt enemies; the Count
            // check keeps the boss case, where the count may exceed the enemies, in range.
            for (int i = 0; i < ChargeShotTargetcnt; i++)
            {
                if (i < EnemyMap.Count && !EnemyMap[i].tr.GetChild(2).gameObject.activeSelf)
                    EnemyMap[i].tr.GetChild(2).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Called from DelEnemy so a removed enemy gives up its lock slot; never goes below zero.
    /// </summary>
    public void SubCharShotTargetcnt()
    {
        if (ChargeShotTargetcnt > 0)
        {
            ChargeShotTargetcnt--;
        }
    }

    /// <summary>
    /// Spawns the named Resources prefab as a sound object; requests within 0.1 s of the last one
    /// are dropped.
    /// </summary>
    public void CreatSound(string Name)
    {
        if (soundtime < Time.time)
        {
            Instantiate(Resources.Load(Name), Vector3.zero, Quaternion.identity);
            soundtime = Time.time + 0.1f;
        }
    }

    /// <summary>
    /// Does nothing while no Mes text is registered.
    /// </summary>
    public void SetMessage(string str1)
    {
        if (Mes != null)
        {
            Mes.text = str1;
        }
    }

    /// <summary>
    /// Writes Mes directly, so Mes must already be registered; the text clears after two seconds.
    /// </summary>
    public IEnumerator SetMes(string str1)
    {
        Mes.text = str1;

        yield return new WaitForSeconds(2);

        Mes.text = "";
    }

    /// <summary>
    /// Spawns a Message prefab, records it for stacking, and puts the text on its child 1.
    /// </summary>
    public void CreatMessage(string str1)
    {
        var message = Instantiate((GameObject)Resources.Load("Message"), Vector3.zero, Quaternion.identity);

        MessageMap.Add(message);

        message.transform.GetChild(1).GetComponent<Text>().text = str1;
    }

    /// <summary>
    /// Appends one run to all three lists together so their indexes stay aligned; ClearTime is the
    /// sum of stages 1 and 2. The entry reaches disk only through SaveData.
    /// </summary>
    public void AddData(string name) // 랭킹 정보 추가
    {
        data.Name.Add(name);
        data.Score.Add(Score);
        data.ClearTime.Add(time[1] + time[2]);
    }

    /// <summary>
    /// Overwrites the whole file with the JSON form of data.
    /// </summary>
    public void SaveData() // 랭킹 정보 저장
    {
        string jsonData = JsonUtility.ToJson(data);
        File.WriteAllText(Path + FileName, jsonData);
    }

    /// <summary>
    /// A missing file is created from the current data so later loads find it; a loaded table is
    /// sorted by descending score.
    /// </summary>
    public void LoadData() // 랭킹 정보 불러오기
    {
        if (!File.Exists(Path + FileName))
        {
            SaveData();
        }
        else
        {
            string jsonData = File.ReadAllText(Path + FileName);
            data = JsonUtility.FromJson<RankData>(jsonData);

            // With an empty list R is -1, so QuickSort returns at once.
            QuickSort(data.Score, 0, data.Score.Count - 1);
        }
    }

    /// <summary>
    /// Recursive quicksort over indexes L..R inclusive; Partition moves each score's name and clear
    /// time along with it.
    /// </summary>
    public void QuickSort(List<int> Score, int L, int R) // 퀵 정렬
    {
        if (L < R)
        {
            int M = Partition(Score, L, R);
            QuickSort(Score, L, M - 1);
            QuickSort(Score, M + 1, R);
        }
    }

    /// <summary>
    /// Lomuto partition with Score[R] as pivot. Scores greater than or equal to the pivot go left,
    /// giving descending order. For example, [100, 300, 200] with pivot 200 swaps 300 to index 0,
    /// then moves the pivot to index 1, giving [300, 200, 100] and returning 1.
    /// </summary>
    public int Partition(List<int> Score, int L, int R)
    {
        int temp;
        string temp2;
        float temp3;

        int pivot = Score[R];
        int j = L - 1;


        for (int i = L; i <= R - 1; i++)
        {
            if (Score[i] >= pivot)
            {
                j++;

                // Each swap is repeated on Name and ClearTime so every row keeps its own name and
                // time.
                temp = data.Score[j];
                data.Score[j] = data.Score[i];
                data.Score[i] = temp;

                temp2 = data.Name[j];
                data.Name[j] = data.Name[i];
                data.Name[i] = temp2;

                temp3 = data.ClearTime[j];
                data.ClearTime[j] = data.ClearTime[i];
                data.ClearTime[i] = temp3;
            }
        }
        // Places the pivot just after the last score that is larger or equal.
        temp = data.Score[j + 1];
        data.Score [j + 1] = data.Score[R];
        data.Score[R] = temp;


        temp2 = data.Name[j + 1];
        data.Name[j + 1] = data.Name[R];
        data.Name[R] = temp2;


        temp3 = data.ClearTime[j + 1];
        data.ClearTime[j + 1] = data.ClearTime[R];
        data.ClearTime[R] = temp3;

        return j + 1;
    }

    /// <summary>
    /// Clears units and per-stage state before moving to another stage; score, fuel, durability,
    /// attack level, charges and stage timers carry over.
    /// </summary>
    public void Resetstage()
    {
        DelAllUnit();
        ChargeGauge = 0;
        ChargeShotTargetcnt = 0;
        Time.timeScale = 1;
        TimeStop = false;
        StageClear = false;
        isBoss = false;
        SkillCnt = new int[2] { 3, 3 };
        SkillCool = new float[2];
        GameOver = false;
    }

    /// <summary>
    /// Full reset for a new run; saving and then loading writes any newly added ranking and reloads
    /// the table sorted.
    /// </summary>
    public void ResetGame()
    {
        SaveData();
        LoadData();
        DelAllUnit();
        Time.timeScale = 1;

        // 변수 초기화.
        isBoss = false;
        ChargeCnt = 0;
        Stage = 0;
        ChargeGauge = 0;
        ChargeShotTargetcnt = 0;
        GameOver = false;
        StageClear = false;
        TimeStop = false;
        EnemyDeathCnt = 0;
        GettingItem = new int[2];
        // Goes through the property, so the displayed score counts down to 0.
        Score = 0;
        Durability = 100;
        AttackLevel = 0;
        Fuel = 120;
        SkillCnt = new int[2] { 3, 3 };
        SkillCool = new float[2] { 3, 3 };
        time = new float[4];
    }

    /// <summary>
    /// Loads and spawns a Resources prefab; a Bullet is registered unless its Type is
    /// PlayerBullet2. The instance is returned so callers can set a Target.
    /// </summary>
    public GameObject CreatBullet(string Name, Vector3 pos, Quaternion rot)
    {
        GameObject temp = Instantiate((GameObject)Resources.Load(Name), pos, rot);

        if (temp.GetComponent <Bullet>() != null && temp.GetComponent<Bullet>().Type != Bullet.BulletType.PlayerBullet2)
            BulletMap.Add(temp.GetComponent<Bullet>());

        return temp;
    }

    /// <summary>
    /// Removes the entry from the list before destroying it, so the clear loops do not reach it
    /// again.
    /// </summary>
    public void DelBullet(GameObject obj)
    {
        BulletMap.Remove(obj.GetComponent<Bullet>());
        Destroy(obj);
    }

    /// <summary>
    /// Registration order here is the order lock-on uses.
    /// </summary>
    public void CreatEnemy(string Name, Vector3 pos, Quaternion rot)
    {
        GameObject temp = Instantiate((GameObject)Resources.Load(Name), pos, rot);

        if (temp.GetComponent<Enemy>() != null)
            EnemyMap.Add(temp.GetComponent<Enemy>());
    }


    /// <summary>
    /// The enemy leaves EnemyMap at once even when destruction is delayed by timer seconds, and one
    /// locked target slot is released.
    /// </summary>
    public void DelEnemy(GameObject obj, float timer)
    {
        EnemyMap.Remove(obj.GetComponent<Enemy>());
        SubCharShotTargetcnt();
        Destroy(obj, timer);
    }

    /// <summary>
    /// Bomb skill: deletes all registered bullets and calls Die on every enemy except Boss1 and
    /// Boss2.
    /// </summary>
    public void BombSkill()
    {
        int temp = 0;

        #region 총알 삭제

        // Count is captured first because DelBullet shrinks the list; the head is removed on each
        // pass.
        temp = BulletMap.Count;
        for (int i = 0; i < temp; i++)
        {
            DelBullet(BulletMap[0].gameObject);
        }
        #endregion

        #region 적 삭제
        temp = EnemyMap.Count;
        int index = 0;

        for (int i = 0; i < temp; i++)
        {
            // A boss entry is stepped over by advancing index instead of calling Die on it; Count
            // is rechecked before every access.
            if (EnemyMap.Count > index && (EnemyMap[index].Etype == Enemy.EnemyType.Boss1 || EnemyMap[index].Etype == Enemy.EnemyType.Boss2))
            {
                index++;
            }

            if (EnemyMap.Count > index)
                EnemyMap[index].Die();
        }
        #endregion
    }

    /// <summary>
    /// Same clear as BombSkill, but Die is called on every enemy, bosses included, always taking
    /// the head of the list.
    /// </summary>
    public void Bombch()
    {
        #region 총알 삭제
        int temp = BulletMap.Count;
        for (int i = 0; i < temp; i++)
        {
            DelBullet(BulletMap[0].gameObject);
        }
        #endregion

        #region 적 삭제
        temp = EnemyMap.Count;

        for (int i = 0; i < temp; i++)
        {
            EnemyMap[0].Die();
        }
        #endregion
    }
    /// <summary>
    /// Removes units without Die: enemies go through DelEnemy with no delay, which also releases
    /// lock slots.
    /// </summary>
    public void DelAllUnit()
    {
        #region 총알 삭제
        int temp = BulletMap.Count;
        for (int i = 0; i < temp; i++)
        {
            DelBullet(BulletMap[0].gameObject);
        }
        #endregion

        #region 적 삭제
        temp = EnemyMap.Count;
        for (int i = 0; i < temp; i++)
        {
            DelEnemy(EnemyMap[0].gameObject, 0);
        }
        #endregion
    }
}
