using UnityEngine;

public static class GameManagerHelpers
{
    // Index 0 is no rank; each rank needs its score in ServerScore.
    static readonly string[] ranklar = { "", "Bronz", "Gumus", "Altin", "Elmas" };
    static readonly int[] rankSkorlari = { 0, 10, 100, 1000, 10000 };

    /// <summary>
    /// A game scene started on its own, with no menu before it, still finds the global GameManager.
    /// </summary>
    public static void EditordenBaslatmaFixi()
    {
        if (!GameState.gameManagerSingle)
        {
            GameState.gameManagerSingle = Object.FindObjectOfType<GameManager>();
        }
    }

    public static string RankBelirle()
    {
        int idx = 0;
        while (idx + 1 < ranklar.Length && GameState.ServerScore >= rankSkorlari[idx + 1])
        {
            idx++;
        }
        return ranklar[idx];
    }

    public static int RankIndexBul(string rank)
    {
        return System.Array.IndexOf(ranklar, rank);
    }
}
