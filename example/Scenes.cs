// The build's four scenes, made as their scene files would make them: the objects, the project's
// components and their serialized fields. Materials, sprites and clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// Each builder only creates objects and sets fields; Host.LoadScene calls it after clearing the
/// last scene and runs Awake once it returns.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// InputManager, TapePlacer and Commands.Cell all use this size; with the origin at zero, cell
    /// (0,0) centres at world (1.5, 0, 1.5), which the camera twenty units above turns into screen
    /// point (1.5, 1.5, 20) and back.
    /// </summary>
    public const float CellSize = 3f;
    public static readonly Vector3 FieldOrigin = Vector3.zero;
    public static readonly Vector3 CameraPosition = new Vector3(0, 20, 0);

    /// <summary>
    /// One entry per skin type, each with a material named skin plus the type, such as skinRed; the
    /// Game and Result scenes get this same container.
    /// </summary>
    public static readonly SkinContainer Skins = new SkinContainer
    {
        SkinContents = Enum.GetValues<Define.SkinType>()
            .Select(s => new SkinContainer.SkinContent { SkinType = s, Material = Mat("skin" + s) }).ToArray()
    };

    /// <summary>
    /// In SceneChanger's build order.
    /// </summary>
    public static void Register()
    {
        Host.AddScene(0, "TitleScene", Title);
        // The skin scene makes no objects.
        Host.AddScene(1, "SkinScene", () => { });
        Host.AddScene(2, "Game", Game);
        Host.AddScene(3, "Result", Result);
    }

    static void Title()
    {
        // The credit text starts inactive, so GameObject.Find skips it and Commands.Show prints no
        // credit until it is activated; as the changer's child it shares the changer's fate, since
        // a scene load only looks at root objects.
        var changer = new GameObject("SceneChanger");
        var credit = new GameObject("CreditText", typeof(RectTransform), typeof(Text));
        credit.GetComponent<Text>().text = "Credits";
        credit.transform.parent = changer.transform;
        credit.SetActive(false);
        Add<SceneChanger>(changer, ("text", credit));

        var audio = new GameObject("AudioManager", typeof(AudioSource));
        // One clip per audio type, named after it, so each sound line names the type played.
        var clips = new AudioClipContainer
        {
            AudioClipContents = Enum.GetValues<AudioClipContainer.AudioType>()
                .Select(t => new AudioClipContainer.AudioClipContent { AudioType = t, AudioClip = new AudioClip { name = t.ToString() } })
                .ToArray()
        };
        Add<AudioManager>(audio, ("audioSource", audio.GetComponent<AudioSource>()), ("audioClipContainer", clips));
        new GameObject("StaffRollManager", typeof(StaffRollManager));
    }

    static void Game()
    {
        new GameObject("Main Camera", typeof(Camera)).transform.position = CameraPosition;
        // The same origin and cell size that Commands.Cell uses, so a typed cell maps back to that
        // cell.
        var input = Add<InputManager>(new GameObject("InputManager"), ("fieldOrigin", FieldOrigin), ("cellSize", CellSize));
        var battle = Add<BattleManager>(new GameObject("BattleManager"), ("input", input));
        // Prefabs are ordinary objects left in the scene; a copy's root gets (Clone) added to its
        // name, which is how Commands.Show finds the popup rather than the PointNum template.
        var segment = new GameObject("TapeSegment", typeof(MeshRenderer));
        Add<TapeSegmentView>(segment, ("meshRenderer", segment.GetComponent<MeshRenderer>()));
        Add<TapePlacer>(new GameObject("TapePlacer"),
            ("cellSize", CellSize), ("fieldOrigin", FieldOrigin), ("input", input), ("battleManager", battle),
            ("tapePrefab", segment.GetComponent<TapeSegmentView>()),
            ("tapeRoot", new GameObject("TapeRoot").transform),
            ("territoryRoot", new GameObject("TerritoryRoot").transform),
            ("territoryPrefab", new GameObject("TerritoryCell", typeof(MeshRenderer))),
            ("pointNumPrefab", new GameObject("PointNum", typeof(TextMeshPro))),
            ("get1PlayerParticle", new GameObject("Get1P", typeof(ParticleSystem)).GetComponent<ParticleSystem>()),
            ("get2PlayerParticle", new GameObject("Get2P", typeof(ParticleSystem)).GetComponent<ParticleSystem>()),
            ("skinContainer", Skins), ("previewMat", Mat("preview")), ("confirmedMat2", Mat("confirmed")),
            ("territoryMat1", Mat("territory1P")), ("territoryMat2", Mat("territory2P")),
            ("meter1PRenderer", Renderer("Meter1P", "meter")), ("meter2PRenderer", Renderer("Meter2P", "meter")),
            ("peelUIObjects1", new List<GameObject> { new GameObject("Peel1P-1"), new GameObject("Peel1P-2") }),
            ("peelUIObjects2", new List<GameObject> { new GameObject("Peel2P-1") }),
            ("cardBoardAnim", new GameObject("CardBoard", typeof(Animator), typeof(CardBoardAnim)).GetComponent<CardBoardAnim>()));
        Renderer("noteBookL", "notebook");
        Renderer("noteBookR", "notebook");
        Add<SetUpStaffRoll>(new GameObject("StaffRoll"), ("materialL_staff", Mat("staffL")), ("materialR_staff", Mat("staffR")));
    }

    static void Result()
    {
        var panels = new List<SetResultText.UIList>();
        // For each side a panel with Judge, Pt and Skin children, the names Commands.Show looks
        // up.
        foreach (var p in new[] { "1P", "2P" })
        {
            var main = new GameObject("Panel" + p, typeof(RectTransform));
            panels.Add(new SetResultText.UIList
            {
                name = p,
                mainPanel = main,
                judgeImage = UI<Image>("Judge" + p, main),
                ptText = UI<Text>("Pt" + p, main),
                skinPanel = UI<Image>("Skin" + p, main).gameObject
            });
        }

        // The sprite names winner and lose are what Commands.Show prints as a side's mark.
        Add<SetResultText>(new GameObject("SetResultText"), ("uiList", panels), ("skinContainer", Skins),
            ("winnerImage", new Sprite { name = "winner" }), ("loseImage", new Sprite { name = "lose" }),
            ("hatenaImage", new GameObject("Hatena", typeof(RectTransform), typeof(Image))));
    }

    /// <summary>
    /// Sets fields by name, private ones too, as the engine does from a scene file.
    /// </summary>
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        // During a scene build Host holds Awake back until the builder returns, so the fields set
        // below are in place before Awake runs; outside a build Awake would already have run here.
        var c = go.AddComponent<T>();
        // A name that T lacks makes GetField return null and SetValue throw, and a value of the
        // wrong type makes SetValue throw as well.
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
        return c;
    }

    static T UI<T>(string name, GameObject parent) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(T));
        go.transform.parent = parent.transform;
        return go.GetComponent<T>();
    }

    static MeshRenderer Renderer(string name, string material)
    {
        var r = new GameObject(name, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        r.material = Mat(material);
        return r;
    }

    /// <summary>
    /// Each call makes a new material, so the two meter renderers hold different materials with the
    /// same name.
    /// </summary>
    static Material Mat(string name) => new Material { name = name };
}
