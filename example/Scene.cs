/*
 * Builds the game's scene in code: a canvas holding the backdrop and windows, a main interface,
 * the offer catalogue, a camera, three road paths, a tractor, a friendly button and a snow
 * counter. Each serialized field is filled by name through Host.Set, as the scene file would fill
 * it. The constructor first calls Host.Reset and resets the static player, offer and bank state,
 * so a new Scene starts from nothing. Start() must follow construction; it enters play mode and
 * runs one 0.02 s frame.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene as its scene file would hold it: the objects, their components and their
/// serialized fields. Building it destroys the one before; Start() enters play mode and runs the
/// first frame.
/// </summary>
public class Scene {
    public GUIManager gui;
    public WindowBackground backdrop;
    public Image backImage, offerIcon, offerSliderFill, friendlyDone, friendlyBackground;
    public UISuperOfferInterface offerWindow;
    public UITraningAnimation trainingWindow;
    public WindowWithMob mobWindow;
    public UIRoadEditInterface roadEditor;
    public UIMainInterface mainInterface;
    public Button offerClose, offerBuy, friendlyClick;
    public Text offerAmount, offerOldPrice, offerNewPrice, offerSale, offerTime, mainOfferTime, mainOfferSale, trainingTitle;
    public Text friendlyText, friendlyReward, snowCount;
    public Animator trainingAnimator, okAnimator;
    public GameObject mobParent;
    public Tractor vehicle;
    public BezierPath road, reverseRoad, firstRoad;
    public Transform tiltPivot, wigglePivot;
    public GameCamera gameCamera;
    public UISuperFriendlyButton friendlyButton;
    public SnowSwipeAnimManager snow;

    /// <summary>
    /// Order matters: Host.Reset and the static resets come before any object is made, so nothing
    /// built here sees the previous scene's state.
    /// </summary>
    public Scene() {
        Host.Reset();
        // A fresh start of the game: no player loaded, no offer timers, nothing paid.
        Player.Current = Player.Active = new Player();
        SpecialOffers.timeout = SpecialOffers.offertime = -1;
        BankBundles.BuySum = 0;
        // Every bundle has item id 1, the only item put in the ItemDatabase below, and three of
        // the tags match the OfferType tags.
        BankBundles.bundles = new List<VirtualGood> { Good("diamonds", 100, 10f), Good("diamonds_offer", 500, 5f), Good("diamonds_payer", 800, 4f), Good("diamonds_big", 2000, 8f) };

        // The windows are parented to this canvas because GUIManager finds its windows among its
        // own children.
        Transform canvas = (gui = Add<GUIManager>("Canvas", null)).transform;
        backdrop = Add<WindowBackground>("Backdrop", canvas, typeof(Image), typeof(TweenColor));
        Set(backdrop,
            "backImage", backImage = backdrop.GetComponent<Image>(),
            "tweener", backdrop.GetComponent<TweenColor>());

        Transform offer = (offerWindow = Window<UISuperOfferInterface>("OfferWindow", canvas)).transform;
        // Pairs of serialized field name and value; each label or button is made under the offer
        // window and kept in a field for Program to read.
        Set(offerWindow,
            "closeButton", offerClose = ButtonNode("Close", offer),
            "buyNowButton", offerBuy = ButtonNode("Buy", offer),
            "timeText", offerTime = Label("Time", offer),
            "saleValueText", offerAmount = Label("Amount", offer),
            "oldPrice", offerOldPrice = Label("OldPrice", offer),
            "newPrice", offerNewPrice = Label("NewPrice", offer),
            "salePercent", offerSale = Label("Sale", offer),
            "icon", offerIcon = Add<Image>("Icon", offer));
        UITimeSlider slider = Add<UITimeSlider>("Slider", offer);
        // Set directly, because the slider must exist before its own fields are set; its maximum
        // of 60 equals each offer's offerTime.
        Host.Set(offerWindow, "slider", slider);
        Set(slider,
            "fill", offerSliderFill = Add<Image>("Fill", slider.transform),
            "maximum", 60);

        Transform training = (trainingWindow = Window<UITraningAnimation>("TrainingWindow", canvas)).transform;
        // OkButton is a public field and is assigned directly, while the other fields go through
        // Host.Set by name.
        trainingWindow.OkButton = ButtonNode("Ok", training);
        // Animated records the clip's length on the Animator, here 0.5 s for "on".
        Host.Set(trainingWindow, "okAnimator", okAnimator = Animated(Node("OkGlow", training, typeof(Animator)), "on", 0.5f));
        trainingAnimator = Animated(Node("SowFields", training, typeof(Animator)), "sowFields", 3f);
        // The sow-fields animation node starts hidden.
        trainingAnimator.gameObject.SetActive(false);
        Set(trainingWindow,
            "animatorList", new[] { new TraningAnimation { State = TraningAnimationEnum.sowFields, Animation = trainingAnimator } },
            "titleText", trainingTitle = Label("Title", training));

        // This prefab stays inactive (below), so only the copies shown by the mob window appear.
        GameObject cow = Node("CowPrefab", null, typeof(UnitAppearance), typeof(Billboard), typeof(YardUnit), typeof(BoxCollider),
            typeof(ClickerObject), typeof(Pathfinding.RVO.RVOController), typeof(Animator));
        Animated(cow, "idle", 1f);
        Node("Body", cow.transform);
        cow.SetActive(false);
        mobWindow = Window<WindowWithMob>("MobWindow", canvas);
        mobWindow.settings = WindowBase.WindowSettings.TransparentBack;
        Set(mobWindow,
            "mobEntityData", new EntityData { name = "Cow", prefab = cow },
            "mobParent", mobParent = Node("MobParent", mobWindow.transform));
        mobParent.SetActive(false);
        roadEditor = Window<UIRoadEditInterface>("RoadEditor", canvas);
        // HideDarkBack keeps the backdrop out of Open, and ManualCloseOnly keeps unforced
        // CloseAllWindows from closing it; together these are flag value 5.
        roadEditor.settings = WindowBase.WindowSettings.HideDarkBack | WindowBase.WindowSettings.ManualCloseOnly;

        mainInterface = Add<UIMainInterface>("MainInterface", null);
        mainInterface.SpecialOfferButton = ButtonNode("OfferButton", mainInterface.transform);
        mainInterface.SpecialOfferButton.gameObject.AddComponent<EnhancedButton>();
        // The offer button starts hidden.
        mainInterface.SpecialOfferButton.gameObject.SetActive(false);
        Set(mainInterface,
            "offerTimeText", mainOfferTime = Label("OfferTime", mainInterface.transform),
            "offerSaleText", mainOfferSale = Label("OfferSale", mainInterface.transform));
        Host.Set(Add<ItemDatabase>("Items", null), "items", new List<Item> { new Item { id = 1, icon = new Sprite { name = "diamond" } } });
        SpecialOffers offers = Add<SpecialOffers>("Offers", null);
        // The data in order: diamonds_big needs LevelStart 5 while a new Player has level 1, and
        // diamonds_payer needs between 1 and 50 pays while BuySum was reset to 0.
        offers.offers = new List<OfferType> {
            new OfferType { _tag = "diamonds_big", _baseTag = "diamonds", LevelStart = 5, offerTime = 60, Cooldown = 30 },
            new OfferType { _tag = "diamonds_payer", _baseTag = "diamonds", LevelStart = 1, CheckPays = true, minPays = 1, maxPays = 50, offerTime = 60, Cooldown = 30 },
            new OfferType { _tag = "diamonds_offer", _baseTag = "diamonds", LevelStart = 1, offerTime = 60, Cooldown = 30 }
        };

        // With a 45° pitch, GameCamera places itself at the target minus its rotated forward
        // distance.
        gameCamera = Add<GameCamera>("Camera", null, typeof(Camera), typeof(FakeOrthoCamera));
        gameCamera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        // road ends at (10,0,0), where reverseRoad begins; reverseRoad ends at road's start
        // (0,0,40), and firstRoad also ends at (10,0,0).
        road = Path("Road", new Vector3(0f, 0f, 40f), new Vector3(0f, 0f, 30f), new Vector3(10f, 0f, 20f), new Vector3(10f, 0f, 0f));
        reverseRoad = Path("ReverseRoad", new Vector3(10f, 0f, 0f), new Vector3(20f, 0f, 10f), new Vector3(20f, 0f, 30f), new Vector3(0f, 0f, 40f));
        firstRoad = Path("FirstRoad", new Vector3(-30f, 0f, 0f), new Vector3(-15f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f));
        Transform farm = Node("Farm", null).transform;
        farm.position = new Vector3(5f, 0f, 5f);
        // The tractor is a child of the farm at (5,0,5).
        vehicle = Add<Tractor>("Tractor", farm, typeof(BoxCollider));
        Set(vehicle,
            "path", road,
            "pathFirst", firstRoad,
            "tiltPivot", tiltPivot = Node("Tilt", vehicle.transform).transform,
            "wigglePivot", wigglePivot = Node("Wiggle", tiltPivot).transform,
            "wigglePositionCurve", new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(0.5f, 0f), new Keyframe(1f, 1f)),
            "wiggleRotationCurve", new AnimationCurve(new Keyframe(0f, -10f), new Keyframe(0.5f, 0f), new Keyframe(1f, 10f)));

        Transform friendly = (friendlyButton = Add<UISuperFriendlyButton>("FriendlyButton", null)).transform;
        Set(friendlyButton,
            "buttonText", friendlyText = Label("Text", friendly),
            "rewardText", friendlyReward = Label("Reward", friendly),
            "doneFlag", friendlyDone = Add<Image>("Done", friendly),
            "button", friendlyClick = ButtonNode("Button", friendly),
            "buttonBackground", friendlyBackground = friendlyClick.GetComponent<Image>());
        snow = Add<SnowSwipeAnimManager>("SnowSwipe", null);
        Host.Set(snow, "storageCount", snowCount = Label("Storage", snow.transform));
        Node("Debug", null, typeof(DebugHotkeys));
    }

    // Sets serialized fields by name, as the scene file does: a name, then its value.
    private static void Set(object _target, params object[] _fields) {
        // _fields must alternate a string name and its value, so its length must be even.
        for (int i = 0; i < _fields.Length; i += 2) Host.Set(_target, (string)_fields[i], _fields[i + 1]);
    }

    /// <summary>
    /// Returns this so that construction and start can be chained.
    /// </summary>
    public Scene Start() {
        Host.Play();
        Host.Step(0.02f);
        return this;
    }

    /// <summary>
    /// Every good gets item id 1.
    /// </summary>
    private static VirtualGood Good(string _tag, int _amount, float _price) => new VirtualGood { tag = _tag, id = 1, amount = _amount, _price = _price };

    private static GameObject Node(string _name, Transform _parent, params Type[] _components) {
        GameObject node = new GameObject(_name, _components);
        // worldPositionStays is false, so the node keeps its local transform under the parent;
        // with a null parent it stays at the scene root.
        if (_parent != null) node.transform.SetParent(_parent, false);
        return node;
    }

    /// <summary>
    /// T is added after the other component types and is the one returned.
    /// </summary>
    private static T Add<T>(string _name, Transform _parent, params Type[] _others) where T : Component => Node(_name, _parent, [.. _others, typeof(T)]).GetComponent<T>();

    private static Text Label(string _name, Transform _parent) => Add<Text>(_name, _parent);
    private static Button ButtonNode(string _name, Transform _parent) => Add<Button>(_name, _parent, typeof(Image));

    private static T Window<T>(string _name, Transform _canvas) where T : WindowBase {
        GameObject window = Node(_name, _canvas, typeof(RectTransform), typeof(T));
        // Windows start inactive, because WindowBase treats an active GameObject as open.
        window.SetActive(false);
        return window.GetComponent<T>();
    }

    private static Animator Animated(GameObject _node, string _clip, float _length) {
        // The node must already carry an Animator, as every caller adds one.
        Animator animator = _node.GetComponent<Animator>();
        animator.clipLengths[_clip] = _length;
        return animator;
    }

    private static BezierPath Path(string _name, params Vector3[] _points) {
        BezierPath path = Add<BezierPath>(_name, null);
        // One child node per point, named after the path plus "Node"; the positions are set in
        // world space in the next line.
        path.nodes = Array.ConvertAll(_points, _point => Node(_name + "Node", path.transform).transform);
        for (int i = 0; i < _points.Length; i++) path.nodes[i].position = _points[i];
        return path;
    }
}

/// <summary>
/// The scene's vehicle: a kind of Vehicle, as the game's vehicles are, so that its wiggle can be switched.
/// </summary>
public class Tractor : Vehicle {
    /// <summary>
    /// A public way in for Program to switch the wiggle through Vehicle's ToggleWiggle.
    /// </summary>
    public void Wiggle(bool _active) => ToggleWiggle(_active);
}
