using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through example/'s scene, as the program does, in a fresh data folder, and keeps
/// what it prints.
/// </summary>
public class Play : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "mosquito-test-" + Guid.NewGuid().ToString("N"));
    public readonly StringWriter Output = new StringWriter();
    readonly TextWriter m_Console = Console.Out;
    public Host Host;

    public Play(string language = "en_US.UTF-8")
    {
        Environment.SetEnvironmentVariable("LC_ALL", null);
        Environment.SetEnvironmentVariable("LANG", language);
        UnityEngine.Advertisements.Advertisement.TestResult = UnityEngine.Advertisements.ShowResult.Finished;
        UnityEngine.Advertisements.Advertisement.TestReady = true;
        HEGspKit.AnswerPaidForTest(false);
        UnityEngine.Random.InitState(1);
        Console.SetOut(Output);
        Host = new Host(DataPath);
    }

    /// <summary>Quits (which saves) and launches again on the same data.</summary>
    public void Relaunch()
    {
        Engine.Quit();
        Host = new Host(DataPath);
    }

    public void Run(params string[] commands)
    {
        foreach (var c in commands) Assert.True(Host.Run(c), c);
    }

    public string Show() { return Host.Show(); }

    public GameObject Find(string name) { return Host.Find(name); }

    public string Text(string name) { return Find(name).GetComponent<Text>().text; }

    public bool Active(string name) { return Find(name) != null; }

    public static int Kills { get { return LocalDataManager.Instance.GetTotalKillNum(); } }
    public static float Energy { get { return UIManager.Instance.InGameUI.CurrentEnergy(); } }
    public static float Score { get { return GameDataManager.Instance.Score; } }

    public static GameObject[] Mosquitoes() { return GameObject.FindGameObjectsWithTag("Mosquito"); }

    public static string Pixels(Vector3 world)
    {
        var s = Camera.main.WorldToScreenPoint(world);
        return Math.Round(s.x) + " " + Math.Round(s.y);
    }

    /// <summary>A player who has seen the three tutorials.</summary>
    public void SkipTutorials()
    {
        LocalDataManager.Instance.SetPlayGameTimes(1);
        LocalDataManager.Instance.SetEnterFeverTimes(1);
        LocalDataManager.Instance.SetGeneratedProp(true);
        Relaunch();
    }

    /// <summary>Starts a round from the main menu and closes the first-game tutorial.</summary>
    public void StartRound(string button = "BtnChallengeMode")
    {
        Run("click " + button, "wait 1");
        if (Active("TutorialUI")) Run("tap 5 5", "wait 0.5");
        Assert.True(GameContext.inGame);
    }

    /// <summary>A scene object that holds others, e.g. "Props" or "Mosquitoes".</summary>
    public static Transform Container(string name) { return Engine.Objects().First(go => go.name == name).transform; }

    static readonly Vector3 Aside = new Vector3(0, 1000f, 0);

    /// <summary>Out of the scene and far from the hands: an inactive object's hit check still runs on its invokes.</summary>
    static void PutAside(GameObject go)
    {
        go.SetActive(false);
        go.transform.position += Aside;
    }

    /// <summary>A clap on nothing: what flies is put aside for it.</summary>
    public void Miss()
    {
        var props = Container("Props");
        var aside = Mosquitoes().Concat(Enumerable.Range(0, props.childCount).Select(i => props.GetChild(i).gameObject)).Where(go => go.activeSelf).ToList();
        aside.ForEach(PutAside);
        Run("tap 700 20");
        aside.Where(go => go != null).ToList().ForEach(go => { go.transform.position -= Aside; go.SetActive(true); });
    }

    /// <summary>Misses until the energy is out.</summary>
    public void RunOut()
    {
        while (Energy > 0) Miss();
    }

    /// <summary>Claps the first mosquito on screen until one dies (the kill counts when it is hit).</summary>
    public void Kill()
    {
        for (int i = 0; i < 8; i++)
        {
            var target = Mosquitoes().Select(m => Camera.main.WorldToScreenPoint(m.transform.position))
                .FirstOrDefault(s => s.x > 60 && s.x < 660 && s.y > 100 && s.y < 1200);
            if (target == default(Vector3))
            {
                Run("wait 0.3");
                continue;
            }
            int kills = Kills;
            Run("tap " + Math.Round(target.x) + " " + Math.Round(target.y));
            if (Kills > kills) return;
        }
        Assert.Fail("no kill");
    }

    /// <summary>Puts a copy of a prefab there, held still; the mosquitoes already flying are put aside.</summary>
    public static GameObject Place(string prefab, Vector3 at)
    {
        foreach (var m in Play.Mosquitoes().Where(m => m.GetComponent<MoveController>() != null)) PutAside(m);
        var go = (GameObject)UnityEngine.Object.Instantiate(Engine.Objects().First(o => o.name == prefab), at, Quaternion.identity);
        foreach (var mover in go.GetComponentsInChildren<MoveController>()) UnityEngine.Object.Destroy(mover);
        return go;
    }

    public void Dispose()
    {
        Console.SetOut(m_Console);
        Assert.Equal(0, Engine.ExceptionCount);
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
