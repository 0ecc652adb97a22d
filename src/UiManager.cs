/*
 * Drives the whole interface from the game state held by GameManager.INST. Update polls that
 * singleton every frame and copies its values into whichever widgets are assigned, so every field
 * is optional and null-checked. When the state reports a boss, a game over or a stage clear,
 * Update writes a summary into the shared str1 field and starts ClearAndOver. After a second,
 * ClearAndOver opens the page, plays a sound and hands str1 to TextEffect for typed output. The
 * button methods switch menu pages, and ButtonMenu and Update pass the ranking flag between them
 * so the ranking page opens after a name is entered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class UiManager : MonoBehaviour
{

    /// <summary>
    /// The two skill slots; index i matches SkillCool[i] and SkillCnt[i] in GameManager.
    /// </summary>
    public Image[] SkillIcon = new Image[2];
    public Text[] SkillCnt = new Text[2];
    public Text[] SkillCool = new Text[2];

    public Text Stage;
    public Text Score;

    public Text Timer;
    public Text Laser;
    public Image Durability;
    public Image Fuel;

    public GameObject StageClearPage;
    public Text StageClearPageContents;
    public GameObject StageClearButton;

    public GameObject GameOverPage;
    public Text GameOverPageContents;
    public GameObject GameOverButton;

    public GameObject BossHp;
    public Image i_BossHp;

    public Text LastContents;
    public InputField nameInput;

    public GameObject PlayPage;

    public GameObject GuidePage;
    /// <summary>
    /// Guide texts shown one at a time through GuidePageCnt, which the arrow buttons keep within 0
    /// to Length - 1.
    /// </summary>
    string[] GuidePageContents =
    { "화살표키를 이용하여\n상하좌우로 움직일 수 있다.",
     "Z키를 이용하여\n공격할 수 있다.",
     "X와 C키를 이용하여\n스킬을 사용할 수 있다.",
     "마지막 스테이지 보스를 처치하거나\n내구도 또는 연료가 0이 되면 게임이 종료된다."};
    int GuidePageCnt;
    public Text GuideText;
    public Text GuideCntText;

    public GameObject RankPage;
    public Text[] RankName = new Text[3];
    public Text[] RankScore = new Text[3];
    public Text[] ClearTime = new Text[3];

    void Start()
    {
        GameManager.INST.canvasTr = transform;
    }
    void Update()
    {
        if (Laser != null)
        {
            Laser.text = GameManager.INST.ChargeCnt.ToString();
        }
        
        // ButtonMenu sets ranking before the menu scene loads, and it is cleared only where a
        // RankPage exists, so the ranking page opens once.
        if (GameManager.INST.ranking)
        {
            if (RankPage != null)
            {
                GameManager.INST.ranking = false;
                RankPage.gameObject.SetActive(true);
            }
        }
        if (Timer != null)
        {
            // Whole minutes and seconds of the current stage time, e.g. 125.7 seconds gives 02:05.
            Timer.text = ((int)GameManager.INST.time[GameManager.INST.Stage] / 60).ToString("00") + ":" + ((int)GameManager.INST.time[GameManager.INST.Stage] % 60).ToString("00");
        }
        for (int i = 0; i < 3; i++)
        {
            if (RankName[i] != null)
            {
                RankName[i].text = GameManager.INST.data.Name[i];
            }

            if (RankScore[i] != null)
            {
                RankScore[i].text = GameManager.INST.data.Score[i].ToString();
            }
            if (ClearTime[i] != null)
            {
                // Minutes are not zero-padded here, so 75 seconds shows as 1:15.
                ClearTime[i].text = ((int)GameManager.INST.data.ClearTime[i] / 60).ToString() + ":"
                    + ((int)GameManager.INST.data.ClearTime[i] % 60).ToString("00");
            }
        }

        if (LastContents != null)
        {
            // Switching the text object on is what stops this block from starting another typing
            // coroutine on the next frame.
            if(!LastContents.gameObject.activeSelf)
            { 
                LastContents.gameObject.SetActive(true);
                str1 = string.Format("점수 : {0}\n걸린 시간 : Stage1 : {1}:{2}, Stage2 : {3}:{4}\n획득한 아이템 수 : {5}\n처치한 적 수 : {6} ",
                GameManager.INST.Score,
                ((int)GameManager.INST.time[1] / 60).ToString("0"),
                ((int)GameManager.INST.time[1] % 60).ToString("00"),
                ((int)GameManager.INST.time[2] / 60).ToString("0"),
                ((int)GameManager.INST.time[2] % 60).ToString("00"),
                GameManager.INST.GettingItem[0] + GameManager.INST.GettingItem[1],
                GameManager.INST.EnemyDeathCnt);
                StartCoroutine(TextEffect(LastContents, StageClearButton, str1)); 
            }
        }

        if (GameManager.INST.isBoss && BossHp != null)
        {
            if (!BossHp.activeSelf)
            {
                BossHp.SetActive(true);
            }
            else
            {
                if (i_BossHp != null)
                {
                    // Full health is taken as 5000 times the stage number, so 7500 hp on stage 2
                    // fills 0.75.
                    i_BossHp.fillAmount = (float)GameManager.INST.Bosshp / (5000 * GameManager.INST.Stage);
                }
            }
        }
        else if (!GameManager.INST.isBoss && BossHp != null && BossHp.activeSelf)
        {
            BossHp.SetActive(false);
        }
        if (GameManager.INST.GameOver && GameOverPage != null)
        {
            // Until the page appears, this branch runs every frame for a second and starts a
            // coroutine each time. ClearAndOver rechecks activeSelf, so only the first one opens
            // the page. str1 must be set before the call because the coroutine reads the field
            // later.
            if (!GameOverPage.activeSelf)
            {
                str1 = string.Format("Stage {0}\n걸린 시간 : {1}:{2}\n점수 : {3} ",
                GameManager.INST.Stage,
                ((int)GameManager.INST.time[GameManager.INST.Stage] / 60).ToString("0"),
                ((int)GameManager.INST.time[GameManager.INST.Stage] % 60).ToString("00"),
                GameManager.INST.Score);

                StartCoroutine(ClearAndOver(GameOverPage,GameOverButton, GameOverPageContents,"LoseSound"));
            }

            else
            {
                // size starts at zero, so the page grows from nothing to full scale over about a
                // second of frames; the stage clear page uses the same field.
                if (size < 1)
                {
                    size += Time.deltaTime;
                }
                GameOverPage.transform.localScale = new Vector3(size, size, size);
            }
        }
        if (GameManager.INST.StageClear && StageClearPage != null)
        {
            if (!StageClearPage.activeSelf)
            {
                str1 = string.Format("Stage {0}\n현재 내구도 : {4}\n남은 연료 : {5}\n걸린 시간 : {1}:{2}\n점수 : {3} ",
                GameManager.INST.Stage,
                ((int)GameManager.INST.time[GameManager.INST.Stage] / 60).ToString("0"),
                ((int)GameManager.INST.time[GameManager.INST.Stage] % 60).ToString("00"),
                GameManager.INST.Score,
                GameManager.INST.Durability,
                 (int)GameManager.INST.Fuel);
                StartCoroutine(ClearAndOver(StageClearPage, StageClearButton, StageClearPageContents,"VictorySound"));
            }
            else
            {
                if(size<1)
                {
                    size += Time.deltaTime;
                }
                StageClearPage.transform.localScale = new Vector3(size, size, size);
            }
        }

        if(GuideText != null)
        {
            GuideText.text = GuidePageContents[GuidePageCnt];
        }

        if(GuideCntText != null)
        {
            GuideCntText.text = (GuidePageCnt + 1).ToString() + " / " + GuidePageContents.Length.ToString();
        }

        for (int i = 0; i < 2; i++)
        {
            if (SkillIcon[i] != null)
            {
                // SkillCool holds the time the skill becomes ready, so with 12 seconds left the
                // icon fills 1 - 12/30 = 0.6; past that time the value exceeds 1 and fillAmount
                // clamps it.
                SkillIcon[i].fillAmount = 1 - (GameManager.INST.SkillCool[i] - Time.time) / 30.0f;
            }

            if (SkillCnt[i] != null)
            {
                SkillCnt[i].text = GameManager.INST.SkillCnt[i].ToString();
            }

            if (SkillCool[i] != null)
            {
                if (GameManager.INST.SkillCool[i] > Time.time)
                {
                    // Remaining seconds with one decimal, e.g. 12.34 shows as 12.3.
                    SkillCool[i].text = (GameManager.INST.SkillCool[i] - Time.time).ToString("00.0");
                }
                else
                {
                    SkillCool[i].text = "";
                }
            }
        }

        if (Durability != null)
        {
            // Durability is measured against 100 as full and fuel against 120.
            Durability.fillAmount = GameManager.INST.Durability / 100.0f;
        }

        if (Fuel != null)
        {
            Fuel.fillAmount = GameManager.INST.Fuel / 120.0f;
        }
        
        if (Stage != null)
        {
            Stage.text = "Stage " + GameManager.INST.Stage.ToString();
        }
        if (Score != null)
        {
            // N0 groups digits in the current culture, so 12345 shows as 12,345 under English
            // settings.
            Score.text = "Score " + GameManager.INST.VisalScore.ToString("N0");
        }
    }

    /// <summary>
    /// Summary text passed from Update to the coroutines, which read it only after their delays.
    /// </summary>
    string str1;
    private float size;


    public IEnumerator ClearAndOver(GameObject obj, GameObject button, Text text,string sound)
    {
        yield return new WaitForSeconds(1.0f);
        if (!obj.activeSelf)
        {
            obj.SetActive(true);
            // Loads the named resource, LoseSound or VictorySound, and spawns it at the origin.
            Instantiate(Resources.Load(sound), Vector3.zero, Quaternion.identity);
            StartCoroutine(TextEffect(text, button, str1)); 
        }
    }
    public IEnumerator TextEffect(Text text, GameObject button, string str1)
    {
        yield return new WaitForSeconds(1.0f);
        // Each step shows a longer prefix of str1, one character every 0.1 seconds, and spawns a
        // typing sound object.
        for (int i = 0; i < str1.Length; i++)
        {
            Instantiate(Resources.Load("typing"), transform.position, Quaternion.identity);
            text.text = str1.Substring(0, i);
            yield return new WaitForSeconds(0.1f);
        }
        if(nameInput != null)
        { 
            if (!nameInput.gameObject.activeSelf)
            {
                // The name field opens if the score beats any of the three stored scores; a second
                // match only repeats the same SetActive.
                for(int i = 0; i < 3; i++)
                {
                    if (GameManager.INST.Score > GameManager.INST.data.Score[i])
                    {
                        nameInput.gameObject.SetActive(true);
                    }
                }
            }
        }
        button.SetActive(true);
    }
    public void ButtonMenu()
    {
        if (nameInput != null)
        {
            if(nameInput.text != null)
            {
                // ranking tells Update in the menu scene to open the ranking page once it loads.
                GameManager.INST.AddData(nameInput.text);
                GameManager.INST.ranking = true;
            }
        }
        GameManager.INST.ResetGame();
        SceneManager.LoadScene("Menu");
    }
    public void ButtonStart()
    {
        GameManager.INST.Resetstage();
        // Resetstage runs before the stage number rises and the scene name follows the new number,
        // so after stage 1 this loads Stage2.
        GameManager.INST.Stage++;
        SceneManager.LoadScene("Stage" + GameManager.INST.Stage.ToString());
    }
    public void ButtonClose()
    {
        // Hides every menu page; the Play, Guide and Rank handlers call this first so only one
        // page is open at a time.
        if (PlayPage.activeSelf)
        {
            PlayPage.SetActive(false);
        }
        if (GuidePage.activeSelf)
        {
            GuidePage.SetActive(false);
        }
        if (RankPage.activeSelf)
        {
            RankPage.SetActive(false);
        }
    }
    public void ButtonPlay()
    {
        ButtonClose();
        if (!PlayPage.activeSelf)
        {
            PlayPage.SetActive(true);
        }
    }
    public void ButtonGuide()
    {
        ButtonClose();
        if (!GuidePage.activeSelf)
        {
            GuidePage.SetActive(true);
        }
    }
    public void ButtonRank()
    {
        ButtonClose();
        if (!RankPage.activeSelf)
        {
            RankPage.SetActive(true);
        }
    }
    public void ButtonRightArrow()
    {
        // Stepping past the last page wraps back to the first.
        GuidePageCnt += 1;
        if (GuidePageCnt > GuidePageContents.Length - 1)
        {
            GuidePageCnt = 0;
        }
    }
    public void ButtonLeftArrow()
    {
        // Stepping back from the first page wraps to the last, e.g. 0 to 3 with four entries.
        GuidePageCnt -= 1;
        if (GuidePageCnt < 0)
        {
            GuidePageCnt = GuidePageContents.Length - 1;
        }
        
    }
    public void ButtonExit()
    {
        // Data is saved before the application quits.
        GameManager.INST.SaveData();
        Application.Quit();
    }
}
