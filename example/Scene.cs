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
public class Scene
{
    public GUIManager gui;
    public WindowBackground backdrop;
    public UISuperOfferInterface offerWindow;
    public UITraningAnimation trainingWindow;
    public WindowWithMob mobWindow;
    public UIRoadEditInterface roadEditor;
    public Text offerAmount, offerOldPrice, offerNewPrice, offerSale, offerTime, mainOfferTime, mainOfferSale;
    public Image offerIcon, offerSliderFill;
    public Button offerClose, offerBuy, trainingOk;
    public Animator trainingAnimator, okAnimator;
    public Text trainingTitle;
    public GameObject mobParent;
    public UIMainInterface mainInterface;
    public SpecialOffers offers;
    public Tractor vehicle;
    public BezierPath road, reverseRoad, firstRoad;
    public Transform tiltPivot, wigglePivot;
    public GameCamera gameCamera;
    public UISuperFriendlyButton friendlyButton;
    public Text friendlyText, friendlyReward, snowCount;
    public Image friendlyDone, friendlyBackground;
    public Button friendlyClick;
    public SnowSwipeAnimManager snow;

    public Scene()
    {
        Host.Reset();
        // A fresh start of the game: no player loaded, no offer timers, nothing paid.
        Player.Current = Player.Active = new Player();
        SpecialOffers.timeout = SpecialOffers.offertime = -1;
        BankBundles.BuySum = 0;
        BankBundles.bundles = new List<VirtualGood> {
            Good("diamonds", 100, 10f), Good("diamonds_offer", 500, 5f), Good("diamonds_payer", 800, 4f), Good("diamonds_big", 2000, 8f)
        };

        Transform canvas = Node("Canvas", null, typeof(RectTransform), typeof(GUIManager)).transform;
        gui = canvas.GetComponent<GUIManager>();

        GameObject back = Node("Backdrop", canvas, typeof(RectTransform), typeof(Image), typeof(TweenColor), typeof(WindowBackground));
        backdrop = back.GetComponent<WindowBackground>();
        Host.Set(backdrop, "backImage", back.GetComponent<Image>());
        Host.Set(backdrop, "tweener", back.GetComponent<TweenColor>());

        offerWindow = Window<UISuperOfferInterface>("OfferWindow", canvas);
        Transform offer = offerWindow.transform;
        Host.Set(offerWindow, "closeButton", offerClose = ButtonNode("Close", offer));
        Host.Set(offerWindow, "buyNowButton", offerBuy = ButtonNode("Buy", offer));
        Host.Set(offerWindow, "timeText", offerTime = Label("Time", offer));
        Host.Set(offerWindow, "saleValueText", offerAmount = Label("Amount", offer));
        Host.Set(offerWindow, "oldPrice", offerOldPrice = Label("OldPrice", offer));
        Host.Set(offerWindow, "newPrice", offerNewPrice = Label("NewPrice", offer));
        Host.Set(offerWindow, "salePercent", offerSale = Label("Sale", offer));
        Host.Set(offerWindow, "icon", offerIcon = Node("Icon", offer, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        UITimeSlider slider = Node("Slider", offer, typeof(RectTransform), typeof(UITimeSlider)).GetComponent<UITimeSlider>();
        Host.Set(offerWindow, "slider", slider);
        Host.Set(slider, "fill", offerSliderFill = Node("Fill", slider.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        Host.Set(slider, "maximum", 60);

        trainingWindow = Window<UITraningAnimation>("TrainingWindow", canvas);
        trainingWindow.OkButton = trainingOk = ButtonNode("Ok", trainingWindow.transform);
        Host.Set(trainingWindow, "okAnimator", okAnimator = Animated(Node("OkGlow", trainingWindow.transform, typeof(Animator)), "on", 0.5f));
        trainingAnimator = Animated(Node("SowFields", trainingWindow.transform, typeof(Animator)), "sowFields", 3f);
        trainingAnimator.gameObject.SetActive(false);
        Host.Set(trainingWindow, "animatorList", new[] { new TraningAnimation { State = TraningAnimationEnum.sowFields, Animation = trainingAnimator } });
        Host.Set(trainingWindow, "titleText", trainingTitle = Label("Title", trainingWindow.transform));

        GameObject cow = Node("CowPrefab", null, typeof(UnitAppearance), typeof(Billboard), typeof(YardUnit), typeof(BoxCollider),
            typeof(ClickerObject), typeof(Pathfinding.RVO.RVOController), typeof(Animator));
        Animated(cow, "idle", 1f);
        Node("Body", cow.transform);
        cow.SetActive(false);
        mobWindow = Window<WindowWithMob>("MobWindow", canvas);
        mobWindow.settings = WindowBase.WindowSettings.TransparentBack;
        Host.Set(mobWindow, "mobEntityData", new EntityData { name = "Cow", prefab = cow });
        Host.Set(mobWindow, "mobParent", mobParent = Node("MobParent", mobWindow.transform));
        mobParent.SetActive(false);

        roadEditor = Window<UIRoadEditInterface>("RoadEditor", canvas);
        roadEditor.settings = WindowBase.WindowSettings.HideDarkBack | WindowBase.WindowSettings.ManualCloseOnly;

        mainInterface = Node("MainInterface", null, typeof(RectTransform), typeof(UIMainInterface)).GetComponent<UIMainInterface>();
        mainInterface.SpecialOfferButton = ButtonNode("OfferButton", mainInterface.transform);
        mainInterface.SpecialOfferButton.gameObject.AddComponent<EnhancedButton>();
        mainInterface.SpecialOfferButton.gameObject.SetActive(false);
        Host.Set(mainInterface, "offerTimeText", mainOfferTime = Label("OfferTime", mainInterface.transform));
        Host.Set(mainInterface, "offerSaleText", mainOfferSale = Label("OfferSale", mainInterface.transform));

        Host.Set(Node("Items", null, typeof(ItemDatabase)).GetComponent<ItemDatabase>(), "items",
            new List<Item> { new Item { id = 1, icon = new Sprite { name = "diamond" } } });
        offers = Node("Offers", null, typeof(SpecialOffers)).GetComponent<SpecialOffers>();
        offers.offers = new List<OfferType> {
            new OfferType { _tag = "diamonds_big", _baseTag = "diamonds", LevelStart = 5, offerTime = 60, Cooldown = 30 },
            new OfferType { _tag = "diamonds_payer", _baseTag = "diamonds", LevelStart = 1, CheckPays = true, minPays = 1, maxPays = 50, offerTime = 60, Cooldown = 30 },
            new OfferType { _tag = "diamonds_offer", _baseTag = "diamonds", LevelStart = 1, offerTime = 60, Cooldown = 30 }
        };

        GameObject cameraObject = Node("Camera", null, typeof(Camera), typeof(FakeOrthoCamera), typeof(GameCamera));
        cameraObject.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        gameCamera = cameraObject.GetComponent<GameCamera>();

        road = Path("Road", new Vector3(0f, 0f, 40f), new Vector3(0f, 0f, 30f), new Vector3(10f, 0f, 20f), new Vector3(10f, 0f, 0f));
        reverseRoad = Path("ReverseRoad", new Vector3(10f, 0f, 0f), new Vector3(20f, 0f, 10f), new Vector3(20f, 0f, 30f), new Vector3(0f, 0f, 40f));
        firstRoad = Path("FirstRoad", new Vector3(-30f, 0f, 0f), new Vector3(-15f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f));
        Transform farm = Node("Farm", null).transform;
        farm.position = new Vector3(5f, 0f, 5f);
        vehicle = Node("Tractor", farm, typeof(Tractor), typeof(BoxCollider)).GetComponent<Tractor>();
        Host.Set(vehicle, "path", road);
        Host.Set(vehicle, "pathFirst", firstRoad);
        Host.Set(vehicle, "tiltPivot", tiltPivot = Node("Tilt", vehicle.transform).transform);
        Host.Set(vehicle, "wigglePivot", wigglePivot = Node("Wiggle", tiltPivot).transform);
        Host.Set(vehicle, "wigglePositionCurve", new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(0.5f, 0f), new Keyframe(1f, 1f)));
        Host.Set(vehicle, "wiggleRotationCurve", new AnimationCurve(new Keyframe(0f, -10f), new Keyframe(0.5f, 0f), new Keyframe(1f, 10f)));

        friendlyButton = Node("FriendlyButton", null, typeof(RectTransform), typeof(UISuperFriendlyButton)).GetComponent<UISuperFriendlyButton>();
        Host.Set(friendlyButton, "buttonText", friendlyText = Label("Text", friendlyButton.transform));
        Host.Set(friendlyButton, "rewardText", friendlyReward = Label("Reward", friendlyButton.transform));
        Host.Set(friendlyButton, "doneFlag", friendlyDone = Node("Done", friendlyButton.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        Host.Set(friendlyButton, "button", friendlyClick = ButtonNode("Button", friendlyButton.transform));
        Host.Set(friendlyButton, "buttonBackground", friendlyBackground = friendlyClick.GetComponent<Image>());

        snow = Node("SnowSwipe", null, typeof(SnowSwipeAnimManager)).GetComponent<SnowSwipeAnimManager>();
        Host.Set(snow, "storageCount", snowCount = Label("Storage", snow.transform));
        Node("Debug", null, typeof(DebugHotkeys));
    }

    public Scene Start()
    {
        Host.Play();
        Host.Step(0.02f);
        return this;
    }

    private static VirtualGood Good(string _tag, int _amount, float _price)
    {
        return new VirtualGood { tag = _tag, id = 1, amount = _amount, _price = _price };
    }

    private static GameObject Node(string _name, Transform _parent, params Type[] _components)
    {
        GameObject node = new GameObject(_name, _components);
        if (_parent != null) node.transform.SetParent(_parent, false);
        return node;
    }

    private static Text Label(string _name, Transform _parent)
    {
        return Node(_name, _parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
    }

    private static Button ButtonNode(string _name, Transform _parent)
    {
        return Node(_name, _parent, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
    }

    private static T Window<T>(string _name, Transform _canvas) where T : WindowBase
    {
        GameObject window = Node(_name, _canvas, typeof(RectTransform), typeof(T));
        window.SetActive(false);
        return window.GetComponent<T>();
    }

    private static Animator Animated(GameObject _node, string _clip, float _length)
    {
        Animator animator = _node.GetComponent<Animator>();
        animator.clipLengths[_clip] = _length;
        return animator;
    }

    private static BezierPath Path(string _name, params Vector3[] _points)
    {
        BezierPath path = Node(_name, null, typeof(BezierPath)).GetComponent<BezierPath>();
        path.nodes = new Transform[_points.Length];
        for (int i = 0; i < _points.Length; i++)
        {
            path.nodes[i] = Node(_name + i, path.transform).transform;
            path.nodes[i].position = _points[i];
        }
        return path;
    }
}

/// <summary>
/// The scene's vehicle: a kind of Vehicle, as the game's vehicles are, so that its wiggle can be
/// switched.
/// </summary>
public class Tractor : Vehicle
{
    public void Wiggle(bool _active)
    {
        ToggleWiggle(_active);
    }
}
