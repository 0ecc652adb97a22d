/*
 * Drives the menu pages, the ranking file, the scene sequence, the results page and the sample
 * input validators through Game. Game starts a host on a temporary data folder and feeds it text
 * commands such as click, wait, hold and type, each returning the screen as text. Assertions read
 * that text, Data.txt and fields of the static GameManager. Game's assembly attribute makes the
 * tests run one at a time, because they share that static state.
 */
using UnityEngine;
using Xunit;
using static Game;

public class MenuTests
{
    [Fact]
    public void BootKeepsOneGameManagerAndWritesDefaultData()
    {
        using Game game = new Game();
        // first is captured so the check after F7, which returns to the menu, can show the same
        // manager survived.
        GameManager first = GM;
        // With no data file given, boot writes a ranking of three placeholder names.
        Assert.Contains("\"Name\":[\"_ _ _\",\"_ _ _\",\"_ _ _\"]", game.Data);

        game.Run("hold F7 1");
        Assert.Same(first, GM);
        // Counts GameManager components on active objects, so a second manager would show here
        // even if INST still pointed at the first.
        Assert.Single(Object.FindObjectsOfType<GameManager>());
    }

    [Fact]
    public void RankingIsLoadedSortedWithNamesAndTimesAndSaved()
    {
        using Game game = new Game("{\"Score\":[10,30,20,40],\"Name\":[\"C\",\"A\",\"B\",\"D\"],\"ClearTime\":[1,3,2,4]}");
        // The file lists scores out of order; each name and clear time must move with its score,
        // so 40 brings D and 4, and 30 brings A and 3.
        Assert.Equal(new[] { 40, 30, 20, 10 }, GM.data.Score);
        Assert.Equal(new[] { "D", "A", "B", "C" }, GM.data.Name);
        Assert.Equal(new[] { 4f, 3f, 2f, 1f }, GM.data.ClearTime);

        // Finding the sorted order in Data.txt shows that saving writes the sorted arrays back.
        GM.SaveData();
        Assert.Contains("\"Score\":[40,30,20,10]", game.Data);
    }

    [Fact]
    public void MenuPagesOpenOneAtATimeAndClose()
    {
        using Game game = new Game();
        // Before Play opens its page, ButtonStart is not on screen, so the host answers with this
        // text instead of clicking.
        Assert.Equal("no button ButtonStart is shown", game.Run("click ButtonStart"));

        game.Run("click ButtonPlay");
        Assert.True(Shown("PlayPage"));
        game.Run("click ButtonGuide");
        Assert.True(Shown("GuidePage"));
        Assert.False(Shown("PlayPage"));
        game.Run("click ButtonRank");
        Assert.True(Shown("RankPage"));
        Assert.False(Shown("GuidePage"));
        game.Run("click ButtonClose");
        Assert.False(Shown("RankPage"));
    }

    [Fact]
    public void GuideArrowsStepAndWrapBothWays()
    {
        using Game game = new Game();
        Assert.Contains("GuideCntText: 1 / 4", game.Run("click ButtonGuide"));
        // Left from page 1 wraps to page 4; right from page 4 wraps back to page 1.
        string last = game.Run("click ButtonLeftArrow");
        Assert.Contains("GuideCntText: 4 / 4", last);
        Assert.Contains("GuideText: 마지막 스테이지 보스를 처치하거나", last);
        Assert.Contains("GuideCntText: 1 / 4", game.Run("click ButtonRightArrow"));
        string second = game.Run("click ButtonRightArrow");
        Assert.Contains("GuideCntText: 2 / 4", second);
        Assert.Contains("GuideText: Z키를 이용하여 / 공격할 수 있다.", second);
    }

    [Fact]
    public void StartLoadsStage1ThenStage2ThenResults()
    {
        using Game game = new Game();
        Assert.Contains("Stage: Stage 1", game.Run("click ButtonPlay", "click ButtonStart", "wait 1"));
        Assert.True(Shown("Player"));

        // The bomb count is emptied so the stage 2 load can be seen refilling it to 3.
        GM.SkillCnt[0] = 0;
        GM.StageClear = true;
        game.Run("wait 500", "click ButtonStart");
        Assert.Contains("Stage: Stage 2", game.Run("wait 1"));
        Assert.False(GM.StageClear);
        Assert.Equal(3, GM.SkillCnt[0]);

        GM.StageClear = true;
        game.Run("wait 500", "click ButtonStart", "wait 1");
        // Clearing stage 2 leads to stage 3, the results scene, which has no Player.
        Assert.Equal(3, GM.Stage);
        Assert.True(Shown("LastContents"));
        Assert.False(Shown("Player"));
    }

    [Fact]
    public void ExitSavesAndQuits()
    {
        using Game game = new Game();
        // The name changes only in memory, so finding LAST in Data.txt proves that Exit saved
        // before quitting.
        GM.data.Name[0] = "LAST";
        game.Run("click ButtonExit");
        Assert.True(Application.hasQuit);
        Assert.Contains("LAST", game.Data);
    }

    [Fact]
    public void ResultsTypeTheRunAndMenuRecordsTheNameInTheRanking()
    {
        using Game game = new Game();
        // ToResults sets time[1] = 75 and time[2] = 50, shown as 1:15 and 0:50.
        Assert.Contains("LastContents: 점수 : 5000 / 걸린 시간 : Stage1 : 1:15, Stage2 : 0:50 / 획득한 아이템 수 : 0 / 처치한 적 수 : 0", game.ToResults(5000));
        Assert.True(Shown("NameInput"));

        game.Run("type ACE");
        string menu = game.Run("click ButtonMenu", "wait 1");
        Assert.Contains("RankName1: ACE", menu);
        Assert.Contains("RankScore1: 5000", menu);
        // The ranking stores the summed time: 75 + 50 = 125 s, shown as 2:05.
        Assert.Contains("ClearTime1: 2:05", menu);
        Assert.Contains("\"ACE\"", game.Data);
        Assert.Equal(0, GM.Stage);
    }

    [Fact]
    public void NameFieldStaysHiddenWithoutATopThreeScore()
    {
        using Game game = new Game("{\"Score\":[9000,8000,7000],\"Name\":[\"A\",\"B\",\"C\"],\"ClearTime\":[1,2,3]}");
        // 7000 only ties the third score in 9000, 8000, 7000, and that is not enough for a name
        // entry.
        game.ToResults(7000);
        Assert.True(Shown("ButtonMenu"));
        Assert.False(Shown("NameInput"));
    }

    [Fact]
    public void DigitValidatorTakesOnlyDigits()
    {
        using Game game = new Game();
        // Letters and the minus sign are dropped, which leaves 123.
        Assert.Equal("123", game.Run("digits a1b2-3"));
    }

    [Fact]
    public void PhoneValidatorFormatsTypedDigits()
    {
        using Game game = new Game();
        Assert.Equal("(123) 456-7890", game.Run("phone 1234567890"));
        // Non-digits are skipped and digits after the tenth are ignored: 12x3456789012 keeps
        // 1234567890.
        Assert.Equal("(123) 456-7890", game.Run("phone 12x3456789012"));
    }

    [Fact]
    public void DropdownSampleWritesValuesOrTheError()
    {
        using Game game = new Game();
        // A -1 selection gives the error text; two real choices are listed as 2 - 3.
        Assert.Contains("SampleLabel: Error: Please make a selection", game.Run("dropdown 2 -1"));
        Assert.Contains("SampleLabel: Selected values: / 2 - 3", game.Run("dropdown 2 3"));
    }
}
