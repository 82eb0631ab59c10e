// Stand-in for the game-services sign-in kit (leaderboard and achievements): it prints, and keeps
// the last reported score and the achievement percentages.
using System;
using System.Collections.Generic;

public static class HEGameKit
{
    public static long LastScore { get; private set; }
    public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

    public static void InitGameKitModel(string appId) { }

    public static void ShowAchievements() { Console.WriteLine("game services: achievements shown"); }

    public static void ShowLeaderboard() { Console.WriteLine("game services: leaderboard shown"); }

    public static void ReportScore(long score, string leaderboardId)
    {
        LastScore = score;
        Console.WriteLine("game services: score " + score + " reported to " + leaderboardId);
    }

    public static void ReportAchievement(string achievementId, double percent, bool showsCompletionBanner)
    {
        Achievements[achievementId] = percent;
        Console.WriteLine("game services: achievement " + achievementId + " at " + percent.ToString("0.#") + "%");
    }
}
