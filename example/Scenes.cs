/*
 * Builds the Menu and GameScene object trees in code and registers each builder with Host under
 * its scene name, so every load rebuilds the scene from scratch. Small helpers create named
 * objects at a position relative to an optional parent, add colliders, rigidbodies and components,
 * and hook buttons and value controls to the scripts' handlers. The scripts' public fields are
 * filled here with the objects they work on. GameScene places everything at fixed coordinates
 * around the player, who stands at (0, 1, 0) facing +z.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

// The two scenes, built in code as Unity would load them. Clips are blank placeholders.
public static class Scenes
{
    /// <summary>
    /// The wall is put on this layer, and the enemy's obstacleMask is 1 &lt;&lt; 8, so of all the
    /// boxes only the wall blocks its sight.
    /// </summary>
    const int ObstacleLayer = 8;

    public static void Register()
    {
        Host.Scene("Menu", Menu);
        Host.Scene("GameScene", Game);
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are relative to the parent. With no
    /// parent they are world coordinates.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();
    /// <summary>
    /// Adds a Button under the parent and calls click on each of its clicks.
    /// </summary>
    static void Button(string name, Transform parent, Action click) => Add<Button>(name, parent).onClick.AddListener(click);
    /// <summary>
    /// Sends each new value of the control to the setter, for example the Sensitivity slider's
    /// value to pause.SetSensitivity.
    /// </summary>
    static void Wire<T>(ValueControl<T> control, Action<T> set) => control.onValueChanged.AddListener(set);

    /// <summary>
    /// The box collider is centred on the position with the given full sizes. For example, the
    /// floor at y -0.5 with height 1 has its top at y 0.
    /// </summary>
    static GameObject Box(string name, float x, float y, float z, float width, float height, float depth)
    {
        var g = Obj(name, null, x, y, z);
        g.AddComponent<BoxCollider>().size = new Vector3(width, height, depth);
        return g;
    }

    /// <summary>
    /// A 0.3 cube with a Rigidbody. PlayerInventory offers to take any collider that has a
    /// Rigidbody.
    /// </summary>
    static GameObject Item(string name, float x, float y, float z)
    {
        var g = Box(name, x, y, z, 0.3f, 0.3f, 0.3f);
        g.AddComponent<Rigidbody>();
        var noise = g.AddComponent<ObjectNoise>();
        noise.audioSource = g.AddComponent<AudioSource>();
        noise.dropSound = new AudioClip("thud");
        return g;
    }

    static void Menu()
    {
        // Its Awake keeps this object across scene loads, and a copy made by a later Menu load
        // removes itself.
        Add<DifficultyManager>("DifficultyManager");
        var canvas = Obj("Canvas").transform;
        var menu = Add<MenuController>("MenuController");
        menu.clickSound = new AudioClip("click");

        menu.startPanel = Obj("StartPanel", canvas);
        Button("Start", menu.startPanel.transform, menu.OnStartClicked);
        Button("Quit", menu.startPanel.transform, menu.OnQuitClicked);

        menu.difficultyPanel = Obj("DifficultyPanel", canvas);
        var panel = menu.difficultyPanel.transform;
        menu.difficultyDropdown = Add<TMP_Dropdown>("Difficulty", panel);
        menu.descText = Add<TextMeshProUGUI>("Description", panel);
        menu.statsInfoText = Add<TextMeshProUGUI>("Stats", panel);
        Button("Play", panel, menu.OnPlayGameClicked);
        Button("Back", panel, menu.OnBackClicked);

        menu.loadingPanel = Obj("LoadingPanel", canvas);
        menu.loadingSlider = Add<Slider>("LoadingBar", menu.loadingPanel.transform);

        var background = Add<MenuBackgroundSystem>("MenuBackground");
        background.menuCameras = new[] { Add<Camera>("MenuCamera1"), Add<Camera>("MenuCamera2"), Add<Camera>("MenuCamera3") };
        background.fadeOverlay = Add<CanvasGroup>("FadeOverlay", canvas);
        // The fade overlay starts fully transparent.
        background.fadeOverlay.alpha = 0;
    }

    // The player faces the locker; the Master Key lies to the right (Mouse X 45 turns 90°), a
    // bottle to the left, the door behind with a plank at its foot; the enemy is past the wall.
    static void Game()
    {
        Box("Floor", 0, -0.5f, 0, 40, 1, 40);
        // The wall stands at x 6, between the player at x 0 and the enemy at x 12. It runs from z
        // -6 to 6, which covers the whole patrol line at z -4 to 4.
        Box("Wall", 6, 1.5f, 0, 0.5f, 3, 12).layer = ObstacleLayer;
        var hud = Obj("HUD").transform;

        var player = Obj("Player", null, 0, 1, 0);
        var controller = player.AddComponent<SC_FPSController>();
        // The CharacterController already exists because SC_FPSController requires one, and
        // AddComponent adds it first. A height of 2 centred at y 1 puts the player's feet on the
        // floor at y 0.
        player.GetComponent<CharacterController>().size = new Vector3(0.6f, 2, 0.6f);
        player.AddComponent<Rigidbody>().isKinematic = true;
        // The camera sits 0.6 above the player's centre, an eye height of 1.6.
        var cam = Obj("PlayerCamera", player.transform, 0, 0.6f, 0);
        controller.playerCamera = cam.AddComponent<Camera>();
        var inventory = player.AddComponent<PlayerInventory>();
        // The hold point is a child of the camera, so a held item follows the view.
        inventory.holdPoint = Obj("HoldPoint", cam.transform, 0.3f, -0.3f, 0.8f).transform;
        inventory.interactionText = Add<TextMeshProUGUI>("Prompt", hud);
        inventory.crosshairImage = Add<Image>("Crosshair", hud);
        var caught = player.AddComponent<PlayerCaughtHandler>();
        caught.playerMovementScript = controller;
        caught.playerCamera = controller.playerCamera;

        // The locker's front face is at z 2, which is 2 from the camera and within the default
        // reach of 3.
        var locker = Box("Locker", 0, 1, 2.5f, 1, 2, 1).AddComponent<LockerInteract>();
        locker.hidePoint = Obj("HidePoint", locker.transform).transform;
        locker.exitPoint = Obj("ExitPoint", null, 0, 1, 0).transform;
        locker.audioSource = locker.gameObject.AddComponent<AudioSource>();
        locker.hideSound = new AudioClip("locker door");

        Box("Table", 2.5f, 0.75f, 0, 1, 1.5f, 1);
        // The table top is at y 1.5, so the 0.3 key centred at 1.65 rests on it. Its near face at
        // x 2.05 spans y 1.5 to 1.8, so a level look from eye height 1.6 hits it, while the table
        // below is missed.
        Item("Master Key", 2.2f, 1.65f, 0);
        Box("Shelf", -2.5f, 0.75f, 0, 1, 1.5f, 1);
        Item("Bottle", -2.2f, 1.65f, 0);
        var door = Box("MainDoor", 0, 1.5f, -2.5f, 2, 3, 0.2f).AddComponent<MainDoorExit>();
        // The plank is created in world space first; the parent setter keeps its world position,
        // so it stays on the floor in front of the door while becoming the door's child.
        Item("Plank", 0, 0.15f, -2.2f).AddComponent<DoorObstacle>().transform.parent = door.transform;

        // The enemy starts 12 away from the player, on the far side of the wall.
        var enemy = Obj("Enemy", null, 12, 0, 0).AddComponent<EnemyAI>();
        enemy.obstacleMask = 1 << ObstacleLayer;
        enemy.patrolPoints = new[] { Obj("PatrolA", null, 12, 0, -4).transform, Obj("PatrolB", null, 12, 0, 4).transform };

        var pause = Add<PauseMenu>("PauseMenu");
        pause.playerScript = controller;
        pause.audioMixer = new AudioMixer();
        pause.hdCamera = cam.AddComponent<HDAdditionalCameraData>();
        pause.pauseMenuUI = Obj("PausePanel", hud);
        var p = pause.pauseMenuUI.transform;
        // Each line assigns the control field and wires it to its setter in one step.
        Wire(pause.vsyncToggle = Add<Toggle>("VSync", p), pause.SetVSync);
        Wire(pause.qualityDropdown = Add<TMP_Dropdown>("Quality", p), pause.SetQuality);
        Wire(pause.fpsDropdown = Add<TMP_Dropdown>("MaxFPS", p), pause.SetMaxFPS);
        Wire(pause.sensitivitySlider = Add<Slider>("Sensitivity", p), pause.SetSensitivity);
        Wire(pause.fovSlider = Add<Slider>("FOV", p), pause.SetFOV);
        Wire(pause.musicSlider = Add<Slider>("Music", p), pause.SetMusicVolume);
        Wire(pause.sfxSlider = Add<Slider>("Effects", p), pause.SetSFXVolume);
        Wire(pause.dlssDropdown = Add<TMP_Dropdown>("DLSS", p), pause.SetDLSS);
        Button("Resume", p, pause.Resume);
        Button("MainMenu", p, pause.LoadMenu);

        var day = Add<DayManager>("DayManager");
        day.dayText = Add<TextMeshProUGUI>("Day", hud);
        day.gameOverPanel = Obj("GameOverPanel", hud);
        // The game-over panel starts hidden. DayManager.HandlePlayerDeath shows it.
        day.gameOverPanel.SetActive(false);
        Button("BackToMenu", day.gameOverPanel.transform, pause.LoadMenu);
    }
}
