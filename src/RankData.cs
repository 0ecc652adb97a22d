/*
 * Holds three leaderboard lists: scores, names and clear times.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankData
{
    public List<int> Score;
    public List<string> Name;
    public List<float> ClearTime;
    /// <summary>
    /// Each list starts with three placeholder entries: a score of 0, the name "_ _ _" and a time
    /// of 0. Indexes 0 to 2 are valid before any result is recorded.
    /// </summary>
    public RankData()
    {
        List<int> s = new List<int>();
        s.Add(0);
        s.Add(0);
        s.Add(0);
        Score = s;
        List<string> n = new List<string>();
        n.Add("_ _ _");
        n.Add("_ _ _");
        n.Add("_ _ _");
        Name = n;
        List<float> time = new List<float>();
        time.Add(0);
        time.Add(0);
        time.Add(0);
        ClearTime = time;
    }
}
