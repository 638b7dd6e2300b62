/*
 * Tests the window layer: the shared backdrop that dims behind open windows, taps on it, the
 * training window and its OK button, the mob preview, the friendly button and a few small scripts.
 * Each test starts a fresh Scene and advances time with Host.Run. It then reads the backdrop
 * image's alpha, its enabled and raycastTarget flags, and its sibling index, which sits one below
 * the window it covers. A window's settings flags decide how the backdrop treats it: zero dims,
 * TransparentBack keeps it unseen, and ManualCloseOnly ignores taps.
 */
using Mimenia.SDK.GUI;
using UnityEngine;
using Xunit;

// The scene and the game's state are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

#pragma warning disable 0618
/// <summary>
/// Warning 0618, turned off above, is the C# warning for members marked obsolete, so such calls
/// here build without it.
/// </summary>
public class WindowTests {
    [Fact]
    public void BackdropShowsBehindOpenWindowsAndFadesAfterTheLast() {
        Scene s = new Scene().Start();
        // With no settings flags the mob window gets the dimmed backdrop. The training window
        // plays with skip set, so its OK is ready at once.
        s.mobWindow.settings = 0;
        s.trainingWindow.PlayAnim(TraningAnimationEnum.sowFields, true);
        s.mobWindow.Open();
        Host.Run(0.5f);
        // Half a second fades the backdrop to 0.4 alpha, placed right below the mob window, the
        // last one opened.
        Assert.Equal(0.4f, s.backImage.color.a, 3);
        Assert.Equal(s.mobWindow.transform.GetSiblingIndex() - 1, s.backdrop.transform.GetSiblingIndex());
        // The backdrop stays while any window is open, and its image is turned off only after the
        // last close and fade.
        s.trainingWindow.Close();
        Host.Run(0.5f);
        Assert.True(s.backImage.enabled);
        s.mobWindow.Close();
        Host.Run(0.5f);
        Assert.False(s.backImage.enabled);

        // Transparent: moved behind the window, unseen; hidden: not moved at all.
        s.mobWindow.settings = WindowBase.WindowSettings.TransparentBack;
        s.mobWindow.Open();
        Host.Run(0.5f);
        Assert.Equal(0f, s.backImage.color.a, 3);
        s.roadEditor.Open();
        Assert.Equal(s.mobWindow.transform.GetSiblingIndex() - 1, s.backdrop.transform.GetSiblingIndex());

        // Show with a window moves the backdrop straight below that window and fades it back to
        // 0.4. ShowTransparent fades it to 0, and Show(false, null) stops it catching taps.
        WindowBackground.Show(true, s.trainingWindow);
        Assert.Equal(s.trainingWindow.transform.GetSiblingIndex() - 1, s.backdrop.transform.GetSiblingIndex());
        Host.Run(0.5f);
        Assert.Equal(0.4f, s.backImage.color.a, 3);
        WindowBackground.ShowTransparent(s.mobWindow);
        Host.Run(0.5f);
        Assert.Equal(0f, s.backImage.color.a, 3);
        WindowBackground.Show(false, null);
        Assert.False(s.backImage.raycastTarget);
    }

    [Fact]
    public void TapClosesWindowsButNotManualCloseOnlyOrRefusingOnes() {
        Scene s = new Scene().Start();
        // Before the training window's OK is up, a tap closes nothing and the backdrop keeps
        // catching taps.
        s.mobWindow.settings = WindowBase.WindowSettings.ManualCloseOnly;
        s.mobWindow.Open();
        s.trainingWindow.PlayAnim(TraningAnimationEnum.sowFields);
        Host.Click(s.backdrop.gameObject);
        Assert.True(s.trainingWindow.gameObject.activeSelf && s.mobWindow.gameObject.activeSelf && s.backImage.raycastTarget);

        // Once OK is up the training window closes, and the ManualCloseOnly one is not counted.
        Host.Run(2f);
        Host.Click(s.backdrop.gameObject);
        Assert.False(s.trainingWindow.gameObject.activeSelf || s.backImage.raycastTarget);
        Assert.True(s.mobWindow.gameObject.activeSelf);
        // CloseAllWindows(true) closes the ManualCloseOnly window too.
        s.gui.CloseAllWindows(true);
        Assert.False(s.mobWindow.gameObject.activeSelf);
    }

    [Fact]
    public void TapGoesToTheMapWhileTheRoadEditorIsOpen() {
        Scene s = new Scene().Start();
        Vector2 tapped = default(Vector2);
        // With the road editor open, the tap point goes to MapClick and the mob window stays open.
        s.backdrop.MapClick += _point => tapped = _point;
        s.mobWindow.Open();
        s.roadEditor.Open();
        Host.Click(s.backdrop.gameObject, new Vector2(3f, 4f));
        Assert.Equal(4f, tapped.y);
        Assert.True(s.mobWindow.gameObject.activeSelf);
    }

    [Fact]
    public void TrainingAnimationEnablesOkBeforeTheClipEnds() {
        Scene s = new Scene().Start();
        s.trainingWindow.PlayAnim(TraningAnimationEnum.sowFields);
        Assert.True(s.trainingAnimator.GetCurrentAnimatorStateInfo(0).IsName("sowFields") && s.trainingAnimator.gameObject.activeSelf);
        Assert.Equal("Sow the fields", s.trainingTitle.text);
        // Close at 1.7 s is refused. By 1.9 s the OK animator is in its on state, before the clip
        // ends, and the OK click closes the window and hides the animation.
        Host.Run(1.7f);
        s.trainingWindow.Close();
        Assert.True(s.trainingWindow.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.True(s.okAnimator.GetCurrentAnimatorStateInfo(0).IsName("on"));
        Host.Click(s.trainingWindow.OkButton.gameObject);
        Assert.False(s.trainingWindow.gameObject.activeSelf || s.trainingAnimator.gameObject.activeSelf);
    }

    [Fact]
    public void TrainingOkComesWithTheClipEventOrASkip() {
        Scene s = new Scene().Start();
        // With an AnimationEventPasser on the animator object, OK is still off after three seconds
        // and comes only with PassEvent. Playing with skip turns it on at once.
        AnimationEventPasser passer = s.trainingAnimator.gameObject.AddComponent<AnimationEventPasser>();
        s.trainingWindow.PlayAnim(TraningAnimationEnum.sowFields);
        Host.Run(3f);
        Assert.False(s.trainingWindow.OkButton.enabled);
        passer.PassEvent();
        Assert.True(s.trainingWindow.OkButton.enabled);
        s.trainingWindow.Close();
        s.trainingWindow.PlayAnim(TraningAnimationEnum.sowFields, true);
        Assert.True(s.trainingWindow.OkButton.enabled);
    }

    [Fact]
    public void MobWindowShowsOneLoopingInertCopyPerEntity() {
        Scene s = new Scene().Start();
        s.mobWindow.Open();
        // Shown twice, the window still holds one copy. It is named Cow and unrotated, every
        // Behaviour but the Animator is off, its collider is off, and each child is on layer 5,
        // Unity's built-in UI layer.
        s.mobWindow.ShowMob();
        s.mobWindow.ShowMob();
        GameObject mob = Assert.Single(s.mobParent.GetComponentsInChildren<UnitAppearance>(true)).gameObject;
        Assert.Equal("Cow", mob.name);
        Assert.Equal(Quaternion.identity, mob.transform.rotation);
        Assert.All(mob.GetComponentsInChildren<Behaviour>(true), _script => Assert.False(_script.enabled && !(_script is Animator)));
        Assert.False(mob.GetComponent<BoxCollider>().enabled);
        Assert.All(mob.GetComponentsInChildren<Transform>(true), _child => Assert.Equal(5, _child.gameObject.layer));
        // After 2.5 s the copy is still active in idle with normalized time under 1, and closing
        // the window hides it.
        Host.Run(2.5f);
        AnimatorStateInfo state = mob.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        Assert.True(mob.activeSelf && state.IsName("idle") && state.normalizedTime < 1f);
        s.mobWindow.Close();
        Assert.False(mob.activeSelf);
    }

    [Fact]
    public void FriendlyButtonRunsOnlyItsLatestHandlerOrIsGreyed() {
        Scene s = new Scene().Start();
        int first = 0, second = 0;
        // A second Init replaces the first handler, so only second counts the click. Text and
        // reward join to Harvest10, and the true flag shows the done mark.
        s.friendlyButton.Init(() => first++, "Plant", 5, false);
        s.friendlyButton.Init(() => second++, "Harvest", 10, true);
        Host.Click(s.friendlyClick.gameObject);
        Assert.Equal((0, 1), (first, second));
        Assert.Equal("Harvest10", s.friendlyText.text + s.friendlyReward.text);
        Assert.True(s.friendlyDone.gameObject.activeSelf);
        // With a null handler the click does nothing, and the background takes the shared
        // Grayscale material.
        s.friendlyButton.Init(null, "Plant", 5, false);
        Host.Click(s.friendlyClick.gameObject);
        Assert.Equal(1, second);
        Assert.Same(Materials.Get(MaterialType.Grayscale), s.friendlyBackground.material);
    }

    [Fact]
    public void SmallScriptsDoTheirPart() {
        Scene s = new Scene();
        // In edit mode the camera script applies its settings and stays; playing, it goes.
        Assert.Equal(DepthTextureMode.None, s.gameCamera.GetComponent<Camera>().depthTextureMode);
        Assert.NotNull(s.gameCamera.GetComponent<FakeOrthoCamera>());
        s.Start();
        Assert.Null(s.gameCamera.GetComponent<FakeOrthoCamera>());
        // The snow counter shows count over total, 44/80, and one increment makes it 45/80.
        s.snow.InitCount();
        Assert.Equal("44/80", s.snowCount.text);
        s.snow.IncrementCount();
        Assert.Equal("45/80", s.snowCount.text);
        // DebugHotkeys only needs to attach to the camera object.
        Assert.NotNull(s.gameCamera.gameObject.AddComponent<DebugHotkeys>());
    }
}
