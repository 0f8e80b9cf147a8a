using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// NewGame ends with a 0.1 s wait, after which the game scene and its HUD are up. TurnRight
    /// puts Mouse X back to 0 so the turn is not repeated.
    /// </summary>
    const string NewGame = "click Start;click Play;wait 0.1;", TurnRight = "axis Mouse X 45;axis Mouse X 0;";

    public GameTests()
    {
        // Each test instance gets a new empty directory, set before Launch, so nothing the program
        // keeps under this variable carries over from an earlier test.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
        Launch("Menu");
    }

    // A run of the program as Main starts it, with the settings saved before; tests type commands.
    static void Launch(string scene)
    {
        Host.Reset();
        // GameIsPaused is static, so without this line a test that ended paused would pass the
        // flag on to the next.
        PauseMenu.GameIsPaused = false;
        Program.Launch(scene);
    }

    static string Play(string commands)
    {
        // A new writer per call keeps the returned text to this script's output alone. Each
        // semicolon becomes a line break, so Program.Run gets one command per line.
        var output = new StringWriter();
        Console.SetOut(output);
        Program.Run(new StringReader(commands.Replace(';', '\n')));
        return output.ToString();
    }

    static T Find<T>() => Object.FindObjectOfType<T>();
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static bool Shown(string name) => GameObject.Find(name);
    static string Text(string name) => Find<TextMeshProUGUI>(name).text;
    static EnemyAI Enemy => Find<EnemyAI>();
    static SC_FPSController Player => Find<SC_FPSController>();
    static EnemyStats Stats(int index) => DifficultyManager.Instance.allDifficultyStats[index];
    /// <summary>
    /// Both vectors are unit length, so a distance under 0.05 between them means an angle under
    /// about 0.05 radians, roughly 2.9 degrees.
    /// </summary>
    static bool Facing(Transform t, Vector3 point) => Vector3.Distance((point - t.position).normalized, t.forward) < 0.05f;

    static bool ChasesFrom(Vector3 enemyAt, string commands)
    {
        Enemy.transform.position = enemyAt;
        Play(commands);
        return Enemy.IsCurrentlyChasing();
    }

    [Fact]
    public void MenuPanelsShowTheDifficultiesAndQuit()
    {
        Assert.True(Shown("StartPanel") && !Shown("DifficultyPanel") && !Shown("LoadingPanel"));
        string output = Play("click Start");
        Assert.True(Shown("DifficultyPanel") && !Shown("StartPanel") && Text("Description") == Stats(0).description);
        Assert.Equal(new[] { "Easy", "Normal", "Hard" }, Find<TMP_Dropdown>("Difficulty").options);
        Play("choose Difficulty Hard");
        string stats = Text("Stats");
        Assert.Equal(Stats(2).description, Text("Description"));
        Assert.Contains($"{Stats(2).patrolSpeed} (Patrol) / {Stats(2).chaseSpeed} (Chase)\n• Vision: {Stats(2).visionDistance} meters", stats);
        Find<MenuController>().UpdateDifficultyInfoPanel(3);
        Assert.Equal(stats, Text("Stats"));
        output += Play("click Back;click Quit;click Start");
        Assert.True(Shown("StartPanel") && output.Contains("Quit Game!"));
        // Splitting on the click line gives one piece more than there are matches, hence the minus
        // one.
        Assert.Equal(3, output.Split("[sound] click").Length - 1);
    }

    [Fact]
    public void PlayLoadsTheGameWhereTheEnemyPatrolsAtTheChosenSpeed()
    {
        Play("click Start;choose Difficulty Hard;click Play");
        float bar = Find<Slider>("LoadingBar").value;
        Play("wait 0.02");
        Assert.True(Find<Slider>("LoadingBar").value > bar && !Shown("DifficultyPanel"));
        string shown = Play("wait 0.1;show");
        Assert.True(DifficultyManager.Instance.selectedStats == Stats(2) && shown.Contains("HUD/Day: Day 1"));
        Vector3 start = Enemy.transform.position;
        Play("wait 1");
        // The precision argument rounds both values to one decimal place, so one second of patrol
        // must cover about patrolSpeed.
        Assert.Equal(Stats(2).patrolSpeed, Vector3.Distance(start, Enemy.transform.position), 1);
        Play("wait 3");
        Assert.True(Enemy.transform.position.z > start.z);
    }

    [Fact]
    public void MenuCamerasTakeTurnsBehindTheFade()
    {
        Assert.True(Shown("MenuCamera1") && !Shown("MenuCamera2") && !Shown("MenuCamera3"));
        Play("wait 5.5");
        // At 5.5 s into the menu the fade overlay is about half opaque. One second later the
        // second camera has replaced the first.
        Assert.InRange(Find<CanvasGroup>("FadeOverlay").alpha, 0.4f, 0.6f);
        Play("wait 1");
        Assert.True(Shown("MenuCamera2") && !Shown("MenuCamera1"));
        Play("wait 14");
        Assert.True(Shown("MenuCamera1") && !Shown("MenuCamera3"));
    }

    [Fact]
    public void AxesWalkAndTurnByTheSensitivity()
    {
        Play(NewGame + "axis Vertical 1;wait 0.5;axis Vertical 0;" + TurnRight);
        // Half a second is 30 sixtieths, so the expected 31/60 of walkingSpeed is one sixtieth
        // more than half a second of walking.
        Assert.Equal(Player.walkingSpeed * 31 / 60, Player.transform.position.z, 3);
        Play("press Escape;slider Sensitivity 1;press Escape;" + TurnRight);
        // With sensitivity 1, TurnRight must turn the view 45 degrees: forward.x is then sin 45° ≈
        // 0.7071.
        Assert.Equal(0.7071f, Player.transform.forward.x, 3);
    }

    [Fact]
    public void LockerHidesThePlayerUntilAPressAfterTheCooldown()
    {
        Assert.Contains("[sound] locker door", Play(NewGame + "press E"));
        var locker = Find<LockerInteract>();
        Assert.True(Player.isHiding && !Player.GetComponent<CharacterController>().enabled && Text("Prompt") == "E - Exit Locker");
        Assert.Equal(locker.hidePoint.position, Player.transform.position);
        // A press 0.3 s after hiding is ignored and one 0.3 s later is taken, so the exit cooldown
        // ends between 0.3 and 0.6 s.
        Play("wait 0.3;press E");
        Assert.True(Player.isHiding);
        Play("wait 0.3;press E");
        Assert.True(!Player.isHiding && Player.GetComponent<CharacterController>().enabled);
        Assert.Equal(locker.exitPoint.position, Player.transform.position);
    }

    [Fact]
    public void ItemsClearTheMainDoorAndItsKeyLeadsIntoTheNextDay()
    {
        Assert.DoesNotContain("thud", Play(NewGame + "axis Mouse X -45;axis Mouse X 0;press E;press G;wait 0.6"));
        Play("axis Mouse X -45;axis Mouse X 0;press E");
        Assert.Equal("Main Door - Blocked", Text("Prompt"));
        // Mouse Y -17 looks down to press E on the plank, and +17 looks back at the door. After
        // that the door asks for the key and the plank is parented to the player.
        Play("axis Mouse Y -17;axis Mouse Y 0;press E;axis Mouse Y 17;axis Mouse Y 0;press E");
        var plank = GameObject.Find("Plank").transform;
        Assert.True(Text("Prompt") == "Main Door - Needs Master Key" && plank.IsChildOf(Player.transform));
        // The pattern accepts a printed pitch from 0.80 up to 1.19.
        Assert.Matches(@"\[sound\] thud at pitch (0\.[89]|1\.[01])", Play("press G;wait 1"));
        Assert.True(Find<PlayerInventory>().heldItem == null && Math.Abs(plank.position.y - 0.15f) < 0.01f);
        Play("axis Mouse X -45;axis Mouse X 0;press E;" + TurnRight + "press E;wait 0.1");
        Assert.Equal("Day 2", Text("Day"));
        Play("press Escape;click MainMenu;wait 0.1;" + NewGame);
        Assert.Equal("Day 1", Text("Day"));
    }

    [Fact]
    public void EnemyChasesWhatItSeesThenRemembersAndSearches()
    {
        Play(NewGame);
        Assert.False(ChasesFrom(new Vector3(6.5f, 0, 0), "wait 0.1"));
        Assert.False(ChasesFrom(new Vector3(0, 0, -Enemy.visionDistance - 0.5f), "wait 0.1;press E"));
        Assert.False(ChasesFrom(new Vector3(0, 0, Enemy.visionDistance - 1), "wait 0.5"));
        Assert.True(ChasesFrom(Enemy.transform.position, "press E"));
        // With the player 30 units away, the chase must outlast memoryDuration − 0.3 s and end by
        // memoryDuration + 0.1 s.
        Player.transform.position = new Vector3(0, 1, -30);
        Assert.True(ChasesFrom(Enemy.transform.position, $"wait {Enemy.memoryDuration - 0.3f}"));
        Assert.False(ChasesFrom(Enemy.transform.position, "wait 0.4"));
        Vector3 searched = Enemy.transform.position;
        // The enemy then stands still where it lost the player, below z 1, until searchDuration −
        // 0.2 s. Within 0.5 s more it moves toward +x.
        Play($"wait {Enemy.searchDuration - 0.2f}");
        Assert.True(searched.z < 1 && Enemy.transform.position.Equals(searched));
        Play("wait 0.5");
        Assert.True(Enemy.transform.position.x > searched.x);
    }

    [Fact]
    public void EnemyGoesToNoisesWithinHearing()
    {
        Play(NewGame + TurnRight + "press E;wait 1");
        // Placed at hearingDistance + 1 past x = 0.8, the enemy must not come back toward the
        // drop. At x = 6.5 it must move toward lower x.
        ChasesFrom(new Vector3(0.8f + Enemy.hearingDistance + 1, 0, -0.3f), "press G;wait 1.5");
        Assert.True(Enemy.transform.position.x > 0.8f + Enemy.hearingDistance + 1);
        Play("axis Mouse X -90;axis Mouse X 0;press E");
        ChasesFrom(new Vector3(6.5f, 0, 0.3f), "press G;wait 1.5");
        Assert.True(Enemy.transform.position.x < 6.5f);
    }

    [Theory, InlineData(9f), InlineData(-11.5f)]
    public void EnemyCatchesAPlayerHidingCloseBy(float z)
    {
        Play("click Start;choose Difficulty Normal;click Play;wait 0.1");
        Enemy.transform.position = new Vector3(0, 0, z);
        // With z = 9 the first message must print and the game must end with the enemy below z 4.
        // With z = −11.5 the second message prints and no game-over panel shows.
        Assert.Contains(z > 0 ? "ENEMY LIHAT KAMU MASUK LOKER!" : "Enemy kehilangan jejak, mulai mencari...", Play("wait 0.1;press E;wait 4"));
        Assert.Equal(z > 0, Shown("GameOverPanel") && Enemy.transform.position.z < 4);
    }

    [Fact]
    public void CaughtInTheOpenDropsTheItemAndEndsInGameOverAsPlayerCaughtLooksOn()
    {
        Play(NewGame + TurnRight + "press E");
        ChasesFrom(new Vector3(4, 0, 0), "wait 1.5");
        // Caught in the open within 1.5 s, the player has dropped the held item and is frozen and
        // disabled, but the game-over panel is not yet shown.
        Assert.False(Find<PlayerInventory>().heldItem || Player.canMove || Player.enabled || Shown("GameOverPanel"));
        var other = new GameObject("Other").transform;
        other.position = new Vector3(0, 0, -9);
        var handler = Find<PlayerCaughtHandler>();
        handler.TriggerGameOver(other);
        Play("wait 1.5");
        Assert.True(Shown("GameOverPanel") && Cursor.visible && Facing(Player.playerCamera.transform, Enemy.transform.position + Vector3.up * 1.6f));
        Find<Image>("Crosshair").color = Color.yellow;
        handler.ResetState();
        Assert.Equal(Color.white, Find<Image>("Crosshair").color);
        handler.TriggerGameOver(other);
        Play("wait 1");
        Assert.True(Facing(Player.playerCamera.transform, other.position + Vector3.up * 1.6f));
        // PlayerCaught, which no scene uses, keeps turning a camera of its own.
        var caught = new GameObject("Watcher").AddComponent<PlayerCaught>();
        caught.playerCamera = new GameObject("Camera").transform;
        other.position = new Vector3(5, 0, 0);
        caught.CaughtByEnemy(other);
        Play("wait 0.02");
        // 0.02 s after the call the camera has turned only part of the way toward x = 5, so
        // forward.x lies between 0.01 and 0.5. Two seconds bring it round to the moved target.
        Assert.InRange(caught.playerCamera.forward.x, 0.01f, 0.5f);
        other.position = new Vector3(0, 0, -5);
        Play("wait 2");
        Assert.True(Facing(caught.playerCamera, other.position));
        Play("click BackToMenu;wait 0.1");
        Assert.True(Shown("StartPanel"));
    }


    [Fact]
    public void PauseStopsTheGameUntilResumedOrLeft()
    {
        Play(NewGame + "press Escape");
        Assert.True(Shown("PausePanel") && AudioListener.pause && Cursor.visible && Time.timeScale == 0 && !Player.enabled && !Player.canMove);
        Play("click Resume");
        Assert.True(!Shown("PausePanel") && !AudioListener.pause && !Cursor.visible && Time.timeScale == 1 && Player.enabled && Player.canMove);
        Play("press Escape;press Escape");
        Assert.False(Shown("PausePanel"));
        Play("press Escape;click MainMenu;wait 0.1");
        Assert.True(Shown("StartPanel") && Time.timeScale == 1 && !AudioListener.pause && DifficultyManager.Instance.selectedStats == Stats(0));
        Play(NewGame + "press Escape");
        Assert.True(Shown("PausePanel"));
    }

    [Fact]
    public void SettingsApplyAtOnceAndOnTheNextStart()
    {
        Play(NewGame + "press Escape;toggle VSync on;choose Quality Low;choose MaxFPS 20 FPS;slider Sensitivity 3;"
            + "slider FOV 80;slider Music 0.5;slider Effects 1;choose DLSS OFF");
        // The increment relaunches GameScene, so the first pass checks settings applied at once
        // and the second checks them after a fresh start. One more launch follows the last pass.
        for (int start = 0; start < 2; start++, Launch("GameScene"))
        {
            var pause = Find<PauseMenu>();
            pause.audioMixer.GetFloat("MusicVolume", out float music);
            pause.audioMixer.GetFloat("SFXVolume", out float effects);
            // -6.02 is 20·log10(0.5) for Music at 0.5, and 0 is 20·log10(1) for Effects. Low and
            // 20 FPS are both index 0 of their dropdowns.
            Assert.Equal("1 0 20 3 80 -6.02 0 False True 0 0",
                $"{QualitySettings.vSyncCount} {QualitySettings.GetQualityLevel()} {Application.targetFrameRate} {Player.lookSpeed} {Player.playerCamera.fieldOfView} "
                + $"{music:0.00} {effects} {pause.hdCamera.allowDeepLearningSuperSampling} {pause.vsyncToggle.isOn} {pause.qualityDropdown.value} {pause.fpsDropdown.value}");
        }
        // With no camera, choosing DLSS QUALITY prints a warning and the saved DLSS stays 0.
        Find<PauseMenu>().hdCamera = null;
        Assert.Contains("Warning: DLSS Camera NULL", Play("press Escape;choose DLSS QUALITY"));
        Assert.Equal(0, PlayerPrefs.GetInt("DLSS"));
    }

    [Theory, InlineData(1, 2u), InlineData(2, 1u), InlineData(3, 0u), InlineData(4, 3u)]
    public void DlssModesMapToTheirQualityValues(int index, uint quality)
    {
        // Choosing OFF first leaves the dropdown at 0, so assigning index 1 to 4 is a change. It
        // therefore fires onValueChanged, which ValueControl.Set skips for an equal value.
        Play(NewGame + "press Escape;choose DLSS OFF");
        Find<PauseMenu>().dlssDropdown.value = index;
        var camera = Find<PauseMenu>().hdCamera;
        Assert.True(camera.allowDeepLearningSuperSampling && camera.allowDynamicResolution && camera.deepLearningSuperSamplingQuality == quality);
    }

    [Fact]
    public void SavedIndicesBeyondTheListsAreClamped()
    {
        // Saved values 7 and 9 must come back as 2 and 5. TMP_Dropdown.value clamps to
        // options.Count − 1, so 5 is the last FPS option.
        PlayerPrefs.SetInt("Quality", 7);
        PlayerPrefs.SetInt("MaxFPSIndex", 9);
        Play(NewGame);
        Assert.True(QualitySettings.GetQualityLevel() == 2 && Find<PauseMenu>().fpsDropdown.value == 5);
    }
}
