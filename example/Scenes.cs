// The host's part that the engine's scene files did: builds scenes 0, 1 and 2 from the game's classes,
// with blank placeholders (plain objects and boxes) for the art.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Build index 0 is the menu, 1 the game and 2 the end screen; each builder creates its
        // scene's objects from nothing.
        SceneManager.Register(0, BuildMenu);
        SceneManager.Register(1, BuildGame);
        SceneManager.Register(2, BuildEndScreen);
    }

    static void BuildMenu()
    {
        var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        // Each menu field gets the Button itself, a root object at the origin whose click calls
        // the matching MainMenu method.
        menu.PlayTxt = MakeButton("Play", null, menu.PlayPress);
        menu.DifficultyTxt = MakeButton("Difficulty", null, menu.DifficultyPress);
        menu.QuitTxt = MakeButton("Quit", null, menu.QuitPress);
        menu.EasyTxt = MakeButton("Easy", null, menu.DifficultyEasy);
        menu.MediumTxt = MakeButton("Medium", null, menu.DifficultyMedium);
        menu.HardTxt = MakeButton("Hard", null, menu.DifficultyHard);
        // Back sits under a difficulty button, so it shows only with them.
        MakeButton("Back", menu.HardTxt.transform, menu.BackPress);
    }

    static Button MakeButton(string name, Transform parent, System.Action onClick)
    {
        var button = MakeObject(name, parent, Vector3.zero).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static void BuildGame()
    {
        var house = new GameObject("House").AddComponent<HouseGenerator>();
        house.OneDoorTile = MakeTile("OneDoorTile");
        house.TwoDoorsTile = MakeTile("TwoDoorsTile");
        house.ThreeDoorsTile = MakeTile("ThreeDoorsTile");
        house.ForDoorsTile = MakeTile("ForDoorsTile");
        var entrance = MakePrefab("EntranceObjects");
        // One entrance prefab fills both the three-door and four-door entrance slots; Instantiate
        // names its copies EntranceObjects(Clone), the name Program.Show looks for.
        house.ThreeDoorsEntranceObjects = new[] { entrance };
        house.ForDoorsEntranceObjects = new[] { entrance };
        house.OneDoorsBedroomObjects = new[] { MakeBedroomObjects() };
        // Only inner cells, which are never turned, get furniture, so a knocked vase flies on to its chest.
        house.ForDoorsFillerObjects = new[] { MakeFurniture() };

        // The carpet starts over the house's middle column, one unit up and ten units before z 0,
        // which is outside the grid.
        var carpet = MakeObject("Carpet", null, new Vector3(HouseMiddle(house), 1, -10)).AddComponent<Carpet>();
        carpet.tag = "Carpet";
        carpet.gameObject.AddComponent<Rigidbody>().useGravity = false;
        carpet.gameObject.AddComponent<Collider>().size = new Vector3(1.5f, 0.5f, 1.5f);
        // The renderer sits on its own root object, not under the carpet, with an empty MeshFilter
        // to hold its mesh.
        carpet.Renderer = new GameObject("CarpetMesh").AddComponent<CarpetRenderer>();
        carpet.Renderer.gameObject.AddComponent<MeshFilter>();
        carpet.PlayerCamera = MakeObject("Camera", null, new Vector3(HouseMiddle(house), 7, -16)).AddComponent<Camera>();
        // Parented to the house but placed in world space, because MakeObject sets the position
        // after the parent: the middle column, one unit up, at the centre of row 0.
        carpet.PositionToTweenAtStart = MakeObject("CarpetStart", house.transform, new Vector3(HouseMiddle(house), 1, house.TileSize / 2)).transform;
        carpet.CameraOffset = new Vector3(0, 6, 6);
        // Velocity is MovementSpeed times deltaTime: 200 flies 4 units a second at speed 1.
        carpet.MovementSpeed = 200;

        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.gameObject.AddComponent<AudioSource>();
        manager.SoundMeterVaue = new GameObject("SoundMeter").AddComponent<Image>();
        manager.TimeDisplay = new GameObject("TimeDisplay").AddComponent<Text>();
        manager.Carpet = carpet;
    }

    /// <summary>
    /// The x of the middle column's centre: with an integer GridSize of 5 and TileSize 5 it is (2 +
    /// 0.5) * 5 = 12.5, which Cell maps back to column 2 for a house at the origin.
    /// </summary>
    static float HouseMiddle(HouseGenerator house) => (house.GridSize / 2 + 0.5f) * house.TileSize;

    static GameObject MakeTile(string name)
    {
        var tile = MakePrefab(name);
        tile.AddComponent<Collider>().size = new Vector3(5, 0.1f, 5);
        return tile;
    }

    static GameObject MakeBedroomObjects()
    {
        var objects = MakePrefab("BedroomObjects");
        var sleeper = MakeObject("Sleeper", objects.transform, new Vector3(0, 0.5f, 0));
        sleeper.AddComponent<AudioSource>();
        var hip = MakeObject("Hip", sleeper.transform, new Vector3(0, 1, 0)).transform;
        MakeObject("Spine", hip, new Vector3(0, 1.5f, 0));
        // The bed's 4 by 2 by 4 trigger points at the sleeper and its hip inside the same prefab;
        // Instantiate redirects such fields to the copy's own sleeper and hip.
        var bed = MakeObject("Bed", objects.transform, new Vector3(0, 1, 0)).AddComponent<TriggerBox>();
        var trigger = bed.gameObject.AddComponent<Collider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(4, 2, 4);
        bed.Hip = hip;
        bed.CharacterToGrab = sleeper.transform;
        return objects;
    }

    static GameObject MakeFurniture()
    {
        var furniture = MakePrefab("Furniture");
        var vase = MakeObject("Vase", furniture.transform, new Vector3(1.5f, 0.75f, 0));
        vase.AddComponent<MeshRenderer>();
        // No gravity: the stand-in's bodies do not rest on floors.
        vase.AddComponent<Rigidbody>().useGravity = false;
        vase.AddComponent<AudioSource>();
        vase.AddComponent<Collider>().size = new Vector3(0.5f, 1, 0.5f);
        // The broken mesh starts inactive, so FindObjectsOfType skips it and anything on it until
        // it is activated.
        var broken = MakeObject("BrokenMesh", vase.transform, new Vector3(1.5f, 0.25f, 0));
        broken.SetActive(false);
        vase.AddComponent<BreakableObject_Vase>().BrokenMesh = broken;
        var chest = MakeObject("Chest", furniture.transform, new Vector3(1.5f, 0.75f, 1.5f));
        chest.AddComponent<Collider>();
        chest.AddComponent<AudioSource>();
        chest.AddComponent<HitableObject>();
        return furniture;
    }

    static GameObject MakePrefab(string name)
    {
        // A prefab and its children are left out of frames and physics; Instantiate builds its
        // copies as new objects without the flag, so the copies run.
        return new GameObject(name) { isPrefab = true };
    }

    static GameObject MakeObject(string name, Transform parent, Vector3 position)
    {
        var gameObject = new GameObject(name);
        // The parent is set before the position, and the parent setter keeps world space, so the
        // given position is a world position even under a parent.
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        return gameObject;
    }

    static void BuildEndScreen()
    {
        new GameObject("GoToMenu").AddComponent<GoToMenu>().EndText = new GameObject("EndText").AddComponent<Text>();
    }

    /// <summary>The house cell under a world position.</summary>
    public static (int x, int z) Cell(HouseGenerator house, Vector3 position)
    {
        // The offset from the house's corner in tiles, floored: at TileSize 5 with the house at
        // the origin, (12.5, 1, -10) gives (2.5, -2) and so cell (2, -2); flooring sends -0.4 to
        // -1 where an int cast gives 0. The house's rotation is not applied.
        var local = (position - house.transform.position) / house.TileSize;
        return ((int)System.MathF.Floor(local.x), (int)System.MathF.Floor(local.z));
    }
}
