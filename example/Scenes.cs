// The host's scenes, in build order: what the engine's scene files would hold, built in code with
// plain positions and just the objects and components that the scripts look up or hold.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects when Engine.Frame loads it. Every GameObject made here joins the
/// loaded scene through its constructor, so nothing is handed back to the engine.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Build order sets the indices: MainMenu is 0 and LevelN is N + 1. All ten levels share
        // the same builder.
        Engine.Register("MainMenu", MainMenu);
        for (int i = 0; i <= 9; i++)
            Engine.Register("Level" + i, Level);
    }

    /// <summary>
    /// The position is set before parenting and is a world value, since the stub Transform does not
    /// carry children with their parent.
    /// </summary>
    private static GameObject Make(string name, Vector3 position = default, Transform parent = null)
    {
        var made = new GameObject(name);
        made.transform.position = position;
        made.transform.SetParent(parent);
        return made;
    }

    private static T Add<T>(string name, Vector3 position = default, Transform parent = null) where T : Component, new() =>
        Make(name, position, parent).AddComponent<T>();

    /// <summary>
    /// A zero scale hides a screen or HUD star while its object stays active, so it can still be
    /// found by name and tag.
    /// </summary>
    private static RectTransform Hidden(string name, Transform parent = null)
    {
        var rect = Add<RectTransform>(name, default, parent);
        rect.localScale = Vector3.zero;
        return rect;
    }

    private static GameState Camera(Vector3 position, float yaw)
    {
        var camera = Make("Camera", position);
        // The tag lets Camera.main find this object. GameState and the music's AudioSource live on
        // it too, and the tests read GameState from "Camera".
        camera.tag = "MainCamera";
        camera.transform.rotation.eulerAngles = new Vector3(30f, yaw, 0f);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        return camera.AddComponent<GameState>();
    }

    private static void MainMenu()
    {
        Camera(new Vector3(0f, 1f, -10f), 0f);
        foreach (var name in new[] { "LevelsMenu", "InfoMenu", "SupportMenu" })
            Hidden(name).gameObject.tag = "UIScreen";
        var levelsMenu = Engine.Find("LevelsMenu").transform;
        Make("Title", default, levelsMenu);
        var list = Make("Levels", default, levelsMenu).transform;
        // These three are added first, so the level entries follow them. Inside each entry the
        // three LevelStar images are children 0 to 2, which is how the tests index them.
        foreach (var name in new[] { "Close", "Text", "Scroll" })
            Make(name, default, list);
        for (int i = 0; i <= 9; i++)
        {
            var level = Make("Level" + i, default, list).transform;
            for (int j = 0; j < 3; j++)
                Add<Image>("LevelStar" + j, default, level);
        }
    }

    private static void Level()
    {
        var boll = Make("Boll", new Vector3(0f, 0.5f, 0f));
        boll.AddComponent<Rigidbody>();
        boll.AddComponent<Collider>();
        boll.AddComponent<Bowl>();
        Make("Tracker", boll.transform.position, boll.transform);
        var floor = Make("Floor");
        floor.AddComponent<Collider>();
        // A trigger, so Engine.Contact gives OnTriggerEnter and keeps no lasting contact.
        Add<Collider>("Gutter", new Vector3(0f, -5f, 0f)).isTrigger = true;
        // Not a trigger: a contact with it is kept and sent OnCollisionStay every physics step
        // until Separate.
        Add<Collider>("AllAxisPlatform", new Vector3(0f, 0f, 10f));

        // Hater's copy axes point along -Z and -X, mirroring the ball; TriggerHater copies along
        // +Z and +X.
        var hater = Enemy("Hater", new Vector3(3f, 0.5f, 3f), new Vector3(0f, 0f, -1f), new Vector3(-1f, 0f, 0f));
        var triggerHater = Enemy("TriggerHater", new Vector3(-3f, 0.5f, 6f), Vector3.forward, Vector3.right);
        triggerHater.OnTrigger = true;
        triggerHater.GetComponent<Collider>().isTrigger = true;
        // The ball and Hater start resting on the floor. The tests show that braking works only
        // while the ball has this contact.
        Engine.Contact(boll, floor);
        Engine.Contact(hater.gameObject, floor);

        var star = Make("Star", new Vector3(0f, 1f, 5f));
        star.AddComponent<Star>();
        star.AddComponent<Collider>().isTrigger = true;
        star.AddComponent<MeshRenderer>();
        // Sparkle is the star's child 0, which the star tests read.
        Add<ParticleSystem>("Sparkle", star.transform.position, star.transform);
        for (int i = 1; i <= 3; i++)
            Hidden("Star" + i);

        var win = Make("WinPlatform", new Vector3(0f, 0f, 20f));
        win.AddComponent<WinPlatform>();
        win.AddComponent<Collider>().isTrigger = true;
        Add<TextMesh>("Hint", default, Make("TV", new Vector3(5f, 2f, 5f)).transform);
        var cloud = Make("Cloud", new Vector3(5f, 10f, 0f));
        cloud.AddComponent<CloudFly>();
        cloud.AddComponent<ParticleSystem>().Play();
        Add<Rotator>("Windmill", new Vector3(-5f, 0f, 10f)).EAngles = new Vector3(0f, 1f, 0f);

        var state = Camera(new Vector3(-7f, 6.5f, -7f), 45f);
        state.gameObject.AddComponent<CameraController>().Player = boll;
        state.FlashImage = Add<Image>("FlashImage");
        state.FlashImage.color = new Color(1f, 1f, 1f, 0f);
        state.MovementButtons = Make("MovementButtons");
        foreach (var name in new[] { "Top", "Bottom", "Left", "Right" })
            Add<Image>(name, default, state.MovementButtons.transform);
        // The buttons and the pause menu start inactive. The tests show the buttons made active on
        // a mobile platform.
        state.MovementButtons.SetActive(false);
        state.PauseMenu = Make("PauseMenu");
        state.PauseMenu.SetActive(false);
    }

    private static Hater Enemy(string name, Vector3 position, Vector3 verticalCopy, Vector3 horizontalCopy)
    {
        var enemy = Make(name, position);
        enemy.tag = "HaterBoll";
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<Collider>();
        // Eight part children are made, and only parts 4 to 7 get particle systems. The tests
        // check that those are playing once the AllAxisPlatform is touched.
        for (int i = 0; i < 8; i++)
        {
            var part = Make(name + "Part" + i, position, enemy.transform);
            if (i >= 4)
                part.AddComponent<ParticleSystem>();
        }
        var hater = enemy.AddComponent<Hater>();
        hater.VerticalCopy = verticalCopy;
        hater.HorizontalCopy = horizontalCopy;
        return hater;
    }
}
