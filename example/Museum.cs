/*
 * Runs the game from text commands on standard input. Main registers two scene builders with
 * EngineHost, loads scene "0" and runs one frame, then passes each input line to Do until input
 * ends or the game asks to quit. Do turns a line into a host action, such as sending a message,
 * clicking, typing, picking a dropdown entry, pressing an OnGUI button or key, or setting tilt,
 * gyro or camera input, and then advances frames. The builders create every object through Add,
 * which gives UI types a RectTransform, and then set the scripts' public fields to point at one
 * another. EngineHost calls a builder each time its scene loads, so the objects are built afresh
 * each time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes as Unity loads them, wiring the fields and handlers the scene files hold,
/// and runs the host actions of the phone, its user and the Android activity.
/// </summary>
public static class Museum
{
    /// <summary>
    /// Reading stops when standard input closes (ReadLine gives null) or when a script calls
    /// Application.Quit, which sets QuitRequested.
    /// </summary>
    public static void Main()
    {
        // Start must run before any command, because the commands find their targets by object
        // name in the loaded scene.
        Start();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            Do(line);
    }

    public static void Start()
    {
        // Scene names are the strings scripts pass to SceneManager.LoadScene, and each must be
        // registered before EngineHost.Start loads the first one.
        EngineHost.RegisterScene("0", BuildSettings);
        EngineHost.RegisterScene("1", BuildMuseum);
        EngineHost.Start("0");
        // This one frame sends Start and a first Update to every active behaviour before the first
        // command arrives.
        EngineHost.Frame();
    }

    /// <summary>One host action; each runs one frame, wait runs 30 a second.</summary>
    public static void Do(string line)
    {
        // The line splits into at most three parts: the command, the target name, and the rest
        // with its spaces kept, e.g. "type InputSlamMode a b" gives ["type", "InputSlamMode", "a
        // b"].
        string[] words = line.Trim().Split(new[] { ' ' }, 3);
        int frames = 1;
        switch (words[0])
        {
            // The first word of the rest is the method name and the remainder is its argument, or
            // null if there is none; e.g. "send Setting Foo x y" calls SendMessage("Foo", "x y").
            case "send": GameObject.Find(words[1]).SendMessage(words[2].Split(' ')[0], words[2].Contains(' ') ? words[2].Substring(words[2].IndexOf(' ') + 1) : null); break;
            case "click": GameObject.Find(words[1]).GetComponent<Button>().onClick.Invoke(); break;
            case "type": GameObject.Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : ""; break;
            // The value is the option index; int.Parse throws on anything that is not a whole
            // number.
            case "pick": GameObject.Find(words[1]).GetComponent<Dropdown>().value = int.Parse(words[2]); break;
            // Everything after "gui " is the button text, spaces kept. Frame compares it with each
            // GUI.Button label during OnGUI and clears it at the end, so the press lasts exactly
            // one frame.
            case "gui": EngineHost.GuiPress = line.Trim().Substring(4); break;
            // The name must match a KeyCode member exactly, or Enum.Parse throws; Frame resets
            // KeyDown to None after one frame.
            case "key": EngineHost.KeyDown = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]); break;
            case "tilt": EngineHost.Acceleration = new Vector3(Number(line, 1), Number(line, 2), Number(line, 3)); break;
            // The order is x y z w. The value is held until changed, and EngineHost.Start resets
            // it to identity.
            case "gyro": EngineHost.Attitude = new Quaternion(Number(line, 1), Number(line, 2), Number(line, 3), Number(line, 4)); break;
            case "camera": SetCamera(words[1]); break;
            // Seconds become frames at 30 per second, e.g. "wait 2" runs 60 frames and "wait 0"
            // runs none.
            case "wait": frames = (int)Math.Round(Number(line, 1) * 30); break;
            // show and unknown commands set frames to 0, so they leave the scene exactly as it
            // was.
            case "show": Show(); frames = 0; break;
            default: Console.WriteLine("unknown action: " + line); frames = 0; break;
        }
        // A quit requested during a wait skips the remaining frames.
        for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
            EngineHost.Frame();
    }

    /// <summary>
    /// The whole line is split on single spaces, so index 1 is the first number after the command;
    /// doubled spaces shift the indices. The invariant culture makes "0.5" parse the same on any
    /// system locale.
    /// </summary>
    private static float Number(string line, int index)
    {
        return float.Parse(line.Trim().Split(' ')[index], System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>A binary PPM (P6, maxval 255), turned bottom-up into RGBA as the phone's camera gives it.</summary>
    private static void SetCamera(string file)
    {
        // With no pixels, the stub's WebCamTexture reports no updated frame.
        if (file == "none")
        {
            EngineHost.CameraPixels = null;
            return;
        }
        // A rooted path, or one that exists relative to the working directory, is used as given;
        // otherwise the path is taken relative to the program's folder.
        byte[] data = File.ReadAllBytes(Path.IsPathRooted(file) || File.Exists(file) ? file : Path.Combine(AppContext.BaseDirectory, file));
        int position = 0;
        string[] header = new string[4];
        // Reads the four header tokens in order: magic, width, height and maxval. Whitespace is
        // skipped, and a '#' skips to just past the end of its line.
        for (int i = 0; i < 4; i++)
        {
            while (char.IsWhiteSpace((char)data[position]) || data[position] == '#')
                position = data[position] == '#' ? Array.IndexOf(data, (byte)'\n', position) + 1 : position + 1;
            int start = position;
            while (!char.IsWhiteSpace((char)data[position]))
                position++;
            header[i] = System.Text.Encoding.ASCII.GetString(data, start, position - start);
        }
        if (header[0] != "P6" || header[3] != "255")
            throw new InvalidDataException(file + " is not a binary PPM with maxval 255");
        int width = int.Parse(header[1]), height = int.Parse(header[2]);
        // Skips the single whitespace byte after maxval; the raw RGB triples start right after it.
        position++;
        // PPM rows run top to bottom, so file row y goes to row height-1-y; e.g. with height 480,
        // file row 0 fills indices from 479*width. Alpha is always 255.
        Color32[] pixels = new Color32[width * height];
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++, position += 3)
                pixels[(height - 1 - y) * width + x] = new Color32(data[position], data[position + 1], data[position + 2], 255);
        // Width and height are stored with the pixels so that WebCamTexture reports the matching
        // size.
        EngineHost.CameraWidth = width;
        EngineHost.CameraHeight = height;
        EngineHost.CameraPixels = pixels;
    }

    /// <summary>
    /// Prints one line per scene object: its name, active state and world position, followed by
    /// whatever text, input, sprite, texture and OnGUI labels it has.
    /// </summary>
    private static void Show()
    {
        foreach (GameObject o in EngineHost.SceneObjects)
        {
            string line = o.name + (o.activeInHierarchy ? " active " : " inactive ") + o.transform.position;
            Text text = o.GetComponent<Text>();
            InputField input = o.GetComponent<InputField>();
            Image image = o.GetComponent<Image>();
            RawImage picture = o.GetComponent<RawImage>();
            if (text != null)
                line += " text \"" + text.text + "\"";
            if (input != null)
                line += " input \"" + input.text + "\"";
            if (image != null)
                line += " sprite " + image.sprite;
            if (picture != null && picture.texture != null)
                line += " texture " + picture.texture.name;
            // GuiLabels is cleared and refilled during each frame's OnGUI phase, so this shows
            // only the labels drawn in the last frame.
            if (EngineHost.GuiLabels.ContainsKey(o))
                line += " gui \"" + string.Join("\" \"", EngineHost.GuiLabels[o]) + "\"";
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// UnityEngine.UI types and RectTransform get a RectTransform; every other type gets a plain
    /// Transform. When T is a transform type, the existing component is returned instead of adding
    /// a second one. A null parent leaves the object at the root.
    /// </summary>
    private static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
    {
        GameObject o = new GameObject(name, typeof(T) == typeof(RectTransform) || typeof(T).Namespace == "UnityEngine.UI" ? typeof(RectTransform) : typeof(Transform));
        o.transform.SetParent(parent);
        o.SetActive(active);
        return typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? o.GetComponent<T>() : o.AddComponent<T>();
    }

    private static Button AddButton(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        Button button = Add<Button>(name, parent, active);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Builds scene "0". The dropdown listeners discard the new index because the handlers take no
    /// arguments.
    /// </summary>
    private static void BuildSettings()
    {
        Setting setting = Add<Setting>("Setting");
        setting.inputSlamMode = Add<InputField>("InputSlamMode");
        setting.inputInitType = Add<InputField>("InputInitType");
        setting.initType_drop = Add<Dropdown>("InitTypeDropdown");
        setting.initType_drop.onValueChanged.AddListener(i => setting.OnDropDownValueInitTypeChange());
        setting.slamMode_drop = Add<Dropdown>("SlamModeDropdown");
        setting.slamMode_drop.onValueChanged.AddListener(i => setting.OnDropDownValueSlamMode());
        setting.nextScene = AddButton("Next", null, setting.OnClickButton);
        setting.waring = Add<Text>("Waring");
    }

    /// <summary>
    /// Builds scene "1". Objects created with active set to false stay hidden until scripts
    /// activate them.
    /// </summary>
    private static void BuildMuseum()
    {
        HiAREngineMonoBehaviour hiar = Add<HiAREngineMonoBehaviour>("HiARCamera");
        Camera arCamera = Add<Camera>("ARCamera", hiar.transform);
        // The eye is set on the new component right away, before EngineHost enables any behaviour
        // after the build.
        arCamera.gameObject.AddComponent<HiARCameraMonoBehaviour>().eye = Eye.LeftEye;
        CameraDepth cameraDepth = arCamera.gameObject.AddComponent<CameraDepth>();
        cameraDepth.find = new UnityEvent();
        // Each invocation of find only writes "find" to the log.
        cameraDepth.find.AddListener(() => Debug.Log("find"));

        Camera mainCamera = Add<Camera>("MainCamera");
        // Camera.main returns the first enabled camera with this tag, so this camera is the main
        // one, not ARCamera.
        mainCamera.gameObject.tag = "MainCamera";
        GyroController gyro = mainCamera.gameObject.AddComponent<GyroController>();
        CameraController cameraController = mainCamera.gameObject.AddComponent<CameraController>();

        ShaiDaFoManager tangka = Add<ShaiDaFoManager>("Tangka", null, false);
        Transform tangkaPos = Add<Transform>("TangkaPos", tangka.transform);
        tangkaPos.localPosition = new Vector3(0, -0.5f, 0);
        tangkaPos.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        CompController tiaoqiamu = Add<CompController>("Tiaoqiamu", null, false);
        // Tiaoqiamu sits 3 units along +z from the origin.
        tiaoqiamu.transform.position = new Vector3(0, 0, 3);
        Transform tiaoqiamuPos = Add<Transform>("TiaoqiamuPos", tiaoqiamu.transform);
        tiaoqiamuPos.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        // The four points form the corners of a 1 by 1 square around Tiaoqiamu in its local x-y
        // plane: (-0.5, 0.5), (0.5, 0.5), (-0.5, -0.5), (0.5, -0.5).
        tiaoqiamu.point1 = Add<Transform>("Point1", tiaoqiamu.transform);
        tiaoqiamu.point1.localPosition = new Vector3(-0.5f, 0.5f, 0);
        tiaoqiamu.point2 = Add<Transform>("Point2", tiaoqiamu.transform);
        tiaoqiamu.point2.localPosition = new Vector3(0.5f, 0.5f, 0);
        tiaoqiamu.point3 = Add<Transform>("Point3", tiaoqiamu.transform);
        tiaoqiamu.point3.localPosition = new Vector3(-0.5f, -0.5f, 0);
        tiaoqiamu.point4 = Add<Transform>("Point4", tiaoqiamu.transform);
        tiaoqiamu.point4.localPosition = new Vector3(0.5f, -0.5f, 0);
        tiaoqiamu._target = arCamera.transform;

        SlamAndRecoManager manager = Add<SlamAndRecoManager>("SlamAndRecoManager");
        RectTransform canvas = Add<RectTransform>("Canvas");
        TKPageController page = canvas.gameObject.AddComponent<TKPageController>();
        UIController ui = canvas.gameObject.AddComponent<UIController>();
        RectTransform tipTangka = Add<RectTransform>("TheScanningTipOfTangka", canvas, false);
        RectTransform tipTiaoqiamu = Add<RectTransform>("TheScanningTipOfTiaoqiamu", canvas, false);

        // These assignments link the manager, cameras, models and UI both ways, as the scene
        // file's references would.
        manager.Tangka = tangka.gameObject;
        manager.Tiaoqiamu = tiaoqiamu.gameObject;
        manager.TheScanningTipOfTangka = tipTangka.gameObject;
        manager.TheScanningTipOfTiaoqiamu = tipTiaoqiamu.gameObject;
        manager.TheErrorMessageOfTangka = AddButton("TheErrorMessageOfTangka", canvas, manager.ErrorOfTangka, false).gameObject;
        manager.TheErrorMessageOfTiaoqiamu = AddButton("TheErrorMessageOfTiaoqiamu", canvas, manager.ErrorOfTiaoqiamu, false).gameObject;
        manager._Gyro = gyro;
        manager._hiar = hiar;
        manager._tangkaCamera = mainCamera;
        manager._control = page;
        hiar._slamAndRecoManager = manager;
        cameraController.Comp = tiaoqiamu.gameObject;
        cameraController.ShaiDaFo = tangka.gameObject;
        cameraController._hiar = hiar;
        tangka._mianC = mainCamera.transform;
        tangka._cam = mainCamera;
        tangka._hiar = hiar;
        tangka._SlamAndRecoManager = manager;
        tiaoqiamu._slamAndRecoManager = manager;

        page.s_ON = new Sprite("sound_on");
        page.s_OFF = new Sprite("sound_off");
        page.l_ON = new Sprite("like_on");
        page.l_OFF = new Sprite("like_off");
        // Sound starts with the on sprite and Like with the off sprite; clicking each button calls
        // its Set handler on the page.
        page.Sound = AddButton("Sound", canvas, page.SetSound).gameObject.AddComponent<Image>();
        page.Sound.sprite = page.s_ON;
        page.Like = AddButton("Like", canvas, page.SetLike).gameObject.AddComponent<Image>();
        page.Like.sprite = page.l_OFF;
        // These casts are valid because Add gives a Button, which is a UnityEngine.UI type, a
        // RectTransform.
        page.Navigation = (RectTransform)AddButton("Navigation", canvas, page.SetNavigation).transform;
        page.Retweet = (RectTransform)AddButton("Retweet", canvas, page.SetRetweet).transform;
        page.Back = (RectTransform)AddButton("Back", canvas, page.SetBack).transform;
        page.scaleSize = new Vector3(1.2f, 1.2f, 1.2f);
        page.scaleTime = 0.1f;
        page.TipsForTiaoqiamu = tipTiaoqiamu.gameObject;
        page._SlamAndRecoManager = manager;
        page._uicontroller = ui;
        page._urlPic = Add<RawImage>("Picture", canvas);
        page._title = Add<Text>("Title", canvas);
        page._subtitle = Add<Text>("Subtitle", canvas);
        page.shaidafoTip = tipTangka.gameObject;
        page.tiaoqiamuTip = tipTiaoqiamu.gameObject;
        ui.TangKa = Add<RectTransform>("TangKa", canvas).gameObject;
        // Detail is a 600 by 400 text inside the TangKa panel, and its InitText component is
        // handed to the UI controller.
        page._detail = Add<Text>("Detail", ui.TangKa.transform);
        ((RectTransform)page._detail.transform).sizeDelta = new Vector2(600, 400);
        ui._initText = page._detail.gameObject.AddComponent<InitText>();
        ui.tips_Tangka = tipTangka.gameObject;
        ui.tips_Tiaoqiamu = tipTiaoqiamu.gameObject;

        DownLoadModelFile download = Add<DownLoadModelFile>("DownLoadModelFile");
        download._ShaiDaFo = tangka.transform;
        download._TiaoQiaMu = tiaoqiamu.transform;
        download._ScanningLine1 = tipTiaoqiamu;
        download._ScanningLine2 = tipTangka;
        download.TangkaPos = tangkaPos;
        download.TiaoqiamuPos = tiaoqiamuPos;
        // Each scanning line is a 500 by 20 strip inside its tip, 100 units above the tip's centre
        // for the tangka and 100 below for the tiaoqiamu.
        download.ScanningTangka = Add<RectTransform>("ScanningTangkaPos", tipTangka);
        download.ScanningTangka.anchoredPosition3D = new Vector3(0, 100, 0);
        download.ScanningTangka.sizeDelta = new Vector2(500, 20);
        download.ScanningTiaoqiamu = Add<RectTransform>("ScanningTiaoqiamuPos", tipTiaoqiamu);
        download.ScanningTiaoqiamu.anchoredPosition3D = new Vector3(0, -100, 0);
        download.ScanningTiaoqiamu.sizeDelta = new Vector2(500, 20);

        // These four objects get no fields set here.
        Add<Initialize>("Initialize");
        Add<fileText>("fileText");
        Add<ErrorDisplay>("ErrorDisplay");
        Add<Record>("Record");
        TestMulPlane plane = Add<TestMulPlane>("TestMulPlane");
        plane.plane = Add<Transform>("Plane").gameObject;
        plane.tipWarning = Add<Text>("PlaneTip", canvas);
        TuoLuoYi tuoLuoYi = Add<TuoLuoYi>("TuoLuoYi");
        // The TuoLuoYi model starts inactive, and its position object is placed 2 units along +z.
        tuoLuoYi._ShaiDaFo = Add<Transform>("TuoLuoYiModel", null, false).gameObject;
        tuoLuoYi._Pos = Add<Transform>("TuoLuoYiPos");
        tuoLuoYi._Pos.position = new Vector3(0, 0, 2);
        Add<Gero>("GeroCamera").transform.position = new Vector3(0, 1, 0);
        Add<IphoneGyro>("IphoneGyro").target = tiaoqiamu.transform;
        MeshFilter mesh = Add<MeshFilter>("Mesh");
        // The vertices are set during the build, so they are already in place when the test
        // component gets Start in the first frame.
        mesh.mesh.vertices = new[] { new Vector3(1, 0.5f, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };
        mesh.gameObject.AddComponent<test>();
    }
}
