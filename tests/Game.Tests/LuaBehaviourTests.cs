/*
 * Exercises LuaBehaviour's calls from Lua into the game's UI components, each test against a fresh
 * app running Probe, which ExternCallTests reuses. T.rec returns a function that logs its tag and
 * each argument joined by commas, T.Log returns the log joined by semicolons and empties it, and
 * Panel logs its Awake and Start. The constructor loads T, puts a LuaBehaviour on an object named
 * Panel, steps one frame so Start runs and drains the log, so every test begins with an empty log.
 * Step counts below are read at 0.02 s a frame.
 */
using System.IO;
using LuaFramework;
using UnityEngine;
using Xunit;

public class LuaBehaviourTests : System.IDisposable {
    public const string Probe = @"
        T = { log = {} }
        function T.rec(tag)
            return function(...)
                local s, a = tag, {...}
                for i = 1, #a do s = s .. ',' .. tostring(a[i]) end
                table.insert(T.log, s)
            end
        end
        function T.Log() local s = table.concat(T.log, ';'); T.log = {}; return s end
        Panel = {}
        function Panel.Awake(go) table.insert(T.log, 'awake,' .. go.name) end
        function Panel.Start() table.insert(T.log, 'start') end";

    readonly GameObject app = TestData.StartApp("lua/lua.res/T.lua", Probe);
    readonly LuaBehaviour lb;

    public LuaBehaviourTests() {
        Facade.Instance.GetManager<LuaManager>().DoFile("T");
        lb = new GameObject("Panel").AddComponent<LuaBehaviour>();
        Host.Step();
        Log();
    }

    public void Dispose() {
        Object.Destroy(lb.gameObject);
        TestData.StopApp(app);
    }

    static string Log() {
        return (string)Util.CallMethod("T", "Log")[0];
    }

    static LuaInterface.LuaFunction Rec(string tag) {
        return TestData.Fn("T", "rec", tag);
    }

    /// <summary>
    /// Makes a child at local (0, y, 0), the layout the grid, scroll and drag checks count from.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float y = 0) {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(0, y, 0);
        return go;
    }

    [Fact]
    public void AwakeAndStartReachTheModuleOfTheObjectNameOrOfLuaModule() {
        var panel = new GameObject("Panel").AddComponent<LuaBehaviour>();
        Host.Step();
        // Awake gets the object and Start follows one frame later, both from the Lua module named
        // like the object.
        Assert.Equal("awake,Panel;start", Log());
        Object.Destroy(panel.gameObject);
        var other = new GameObject("Other");
        other.SetActive(false);
        // The object is inactive so luaModule can be set before Awake; Awake then runs from Panel
        // with the object Other, while Start waits for a frame not yet stepped.
        other.AddComponent<LuaBehaviour>().luaModule = "Panel";
        other.SetActive(true);
        Assert.Equal("awake,Other", Log());
        Object.Destroy(other);
    }

    [Fact]
    public void ClickHandlersAreReplacedRemovedAndCleared() {
        GameObject btn = Child(lb.gameObject, "btn");
        lb.AddClick(btn, Rec("a"));
        lb.AddClick(btn, Rec("b"));
        lb.AddClick(null, Rec("c"));
        lb.AddClick(btn, null);
        btn.SendMessage("OnClick");
        // A second AddClick replaces the first handler, a null object or a null function changes
        // nothing, and the handler gets the clicked object, logged by name.
        Assert.Equal("b,btn", Log());
        lb.RemoveClick(btn);
        btn.SendMessage("OnClick");
        lb.AddClick(btn, Rec("d"));
        lb.ClearClick();
        btn.SendMessage("OnClick");
        // After RemoveClick, and after ClearClick, a click reaches no handler.
        Assert.Equal("", Log());

        object body = "none";
        Facade.Instance.RegisterCommand("OpenShop", b => body = b);
        lb.SendEvent("OpenShop");
        // SendEvent without a body runs the registered command with null.
        Assert.Null(body);
    }

    [Fact]
    public void TweensGridsWrapContentAndFramesChangeTheirComponents() {
        GameObject go = lb.gameObject;
        var pos = go.AddComponent<TweenPosition>();
        var height = go.AddComponent<TweenHeight>();
        height.tweenGroup = 1;
        pos.enabled = height.enabled = false;
        var widget = go.AddComponent<UIWidget>();
        lb.SetTweenPositionArgs(go, Vector3.zero, new Vector3(10, 0, 0));
        lb.SetTweenHeightArgs(go, 10, 50);
        // Only group 1 plays, so the height runs from 10 to 50 while the position tween, left in
        // group 0, stays put; the callback runs once the group ends.
        lb.PlayTween(go, 1, true, Rec("tween"));
        Host.Step(60);
        Assert.Equal(50, widget.height);
        Assert.Equal(0f, go.transform.localPosition.x);
        Assert.Equal("tween", Log());
        lb.PlayTween(go, 0, true);
        Host.Step(60);
        Assert.Equal(new Vector3(10, 0, 0), go.transform.localPosition);
        lb.StopTween(go);
        // StopTween puts the object back at the tween's start and disables both tweens.
        Assert.Equal(Vector3.zero, go.transform.localPosition);
        Assert.False(pos.enabled || height.enabled);

        var grid = Child(go, "grid").AddComponent<UIGrid>();
        Child(grid.gameObject, "a", 5);
        Child(grid.gameObject, "b", 5);
        lb.UpdateLayout(grid.gameObject);
        // UpdateLayout puts the second child at x 200.
        Assert.Equal(200f, grid.transform.GetChild(1).localPosition.x);

        var wrap = grid.gameObject.AddComponent<UIWrapContent>();
        lb.AddUIWrapUpdateItemEvent(grid.gameObject, Rec("item"));
        lb.SetUIWrapRangeLimit(grid.gameObject, 0, 0);
        lb.ResetUIWrapPosition(grid.gameObject);
        // Resetting calls the item callback once per child with the child and two indices, here
        // 0,0 and 1,1.
        Assert.Equal("item,a,0,0;item,b,1,1", Log());
        lb.SetUIWrapEnable(grid.gameObject, false);
        Assert.False(wrap.enabled);

        var sprite = go.AddComponent<UISprite>();
        sprite.spriteName = "fx_09";
        var source = Child(go, "src");
        source.AddComponent<UISprite>().spriteName = "coin_05";
        var srcAnim = source.AddComponent<UISpriteAnimation>();
        srcAnim.namePrefix = "coin_";
        srcAnim.maxFrame = 3;
        srcAnim.framesPerSecond = 10;
        var anim = go.AddComponent<UISpriteAnimation>();
        lb.PlayFrame(go, source, Rec("frames"));
        // PlayFrame takes prefix, frame count and rate from the source's animation and starts at
        // 01, not at the source's coin_05.
        Assert.Equal("coin_01", sprite.spriteName);
        Host.Step(12);
        // 12 steps are 0.24 s; at 10 frames a second two frames have passed, so 01 becomes 03.
        Assert.Equal("coin_03", sprite.spriteName);
        Host.Step(6);
        // Six more steps make 0.36 s, past the third frame, and the callback has run once.
        Assert.Equal("frames", Log());
        lb.PlayFrame(go, true, Rec("reset"));
        Assert.False(anim.isPlaying);
        lb.StopFrame(go);
        Assert.False(anim.enabled);
        lb.SetSpriteSize(go, 30, 40);
        Assert.Equal(40, sprite.height);

        go.AddComponent<ParticleSystem>();
        lb.PlayParticle(go);
        Assert.True(go.GetComponent<ParticleSystem>().isPlaying);
        Animator animator = go.AddComponent<Animator>();
        lb.PlayAnimation(go, "open");
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("open"));
    }

    [Fact]
    public void ScrollViewsAndPanelsMoveAsTheirCallsSay() {
        GameObject view = Child(lb.gameObject, "view");
        UIPanel panel = view.AddComponent<UIPanel>();
        UIScrollView scroll = view.AddComponent<UIScrollView>();
        lb.SetPanelClip(view, new Vector4(0, 0, 100, 100));
        Assert.Equal(new Vector2(100, 100), lb.GetPanelClipSize(view));
        UIWidget item = Child(view, "item", -50).AddComponent<UIWidget>();
        item.height = 300;      // content from y -200 to 100
        Assert.True(lb.ShouldMoveScrollVertically(view));

        lb.ResetScrollToTop(view);
        // At the top the clip centre sits half a clip below the content's top: 100 - 50 = 50.
        Assert.Equal(50f, panel.clipOffset.y);
        Assert.False(lb.IsScrollViewBottomBound(view));
        lb.ResetScrollToBottom(view);
        // At the bottom it sits half a clip above the bottom, -200 + 50 = -150, and the view's
        // position moves the other way, to 150.
        Assert.Equal(-150f, panel.clipOffset.y);
        Assert.Equal(150f, view.transform.localPosition.y);
        Assert.True(lb.IsScrollViewBottomBound(view));

        lb.SetPanelOffset(view, new Vector2(0, 7));
        Assert.Equal(7f, panel.clipOffset.y);
        lb.PlayScroll(view, new Vector3(0, 20, 0));
        Host.Step(100);
        // 100 steps, 2 s, are enough for the view to reach y 20.
        Assert.Equal(20f, view.transform.localPosition.y);

        lb.AddDragStartedEvent(view, Rec("started"));
        lb.AddStoppedMovingEvent(view, Rec("stopped"));
        scroll.onDragStarted();
        scroll.onStoppedMoving();
        lb.RemoveStoppedMovingEvent(view);
        Assert.Null(scroll.onStoppedMoving);
        // Both handlers ran once before the stopped-moving handler was removed.
        Assert.Equal("started;stopped", Log());
    }

    [Fact]
    public void FillPhotoAndRoundComponentsCallBackIntoLua() {
        GameObject go = lb.gameObject;
        var sprite = go.AddComponent<UISprite>();
        sprite.fillAmount = 0;
        go.AddComponent<UIFillProgress>();
        lb.PlayFillProgress(go, 0.5f, Rec("filled"));
        Host.Step(10);
        // After 10 steps, 0.2 s, the fill has risen from 0 to 0.2 on its way to 0.5.
        Assert.Equal(0.2f, sprite.fillAmount, 3);
        Host.Step(20);
        Assert.Equal(0.5f, sprite.fillAmount);
        // By 30 steps, 0.6 s, it rests at 0.5 and the callback has run once.
        Assert.Equal("filled", Log());
        go.AddComponent<UIFillSprite>();
        lb.PlayFillAmount(go, 1);
        Host.Step(25);
        Assert.Equal(0.5f, sprite.fillAmount, 3);
        lb.StopFillSprite(go);
        // StopFillSprite sets the fill to its target 1 at once.
        Assert.Equal(1f, sprite.fillAmount);

        string png = Path.Combine(Util.DataPath, "p.png");
        File.WriteAllBytes(png, new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 64, 0, 0, 0, 32 });
        UITexture tex = go.AddComponent<UITexture>();
        var male = new Texture2D(1, 1);
        UIPhoto photo = go.AddComponent<UIPhoto>();
        photo.defaultPhotos = new Texture[] { male };
        lb.SetUserPhoto(go, 0, png, Rec("photo"));
        // The default photo for index 0 shows at once while the file loads over frames.
        Assert.Same(male, tex.mainTexture);
        TestData.StepUntil(() => tex.mainTexture != male);
        Assert.Equal(64, tex.mainTexture.width);
        Assert.Equal("photo", Log());

        GameObject seat = Child(go, "seat", 100);
        seat.AddComponent<UITexture>();
        seat.AddComponent<UIPhoto>();
        lb.EasingPhoto(seat, go, "", Rec("eased"));
        // EasingPhoto gives the seat the source's texture at once.
        Assert.Equal(64, seat.GetComponent<UITexture>().mainTexture.width);
        Host.Step(30);
        Assert.Equal(100f, seat.transform.localPosition.y);
        // After 30 steps, 0.6 s, the seat ends at its own place, y 100, and the callback has run.
        Assert.Equal("eased", Log());

        go.AddComponent<UIImageLoader>();
        lb.ClearMainTexture(go);
        Assert.Null(tex.mainTexture);
        lb.ClearImage(go, png);
        lb.SetImage(go, "file://" + png, Rec("image"));
        TestData.StepUntil(() => tex.mainTexture != null);
        Assert.Equal(32, tex.mainTexture.height);
        Assert.Equal("image", Log());

        go.AddComponent<UIRoundView>();
        lb.MoveRound(go, 90, 0.5f, Rec("round"));
        Host.Step(30);
        // 30 steps, 0.6 s, outlast the 0.5 s turn, so the rotation ends at 90 degrees.
        Assert.Equal(90f, go.transform.localEulerAngles.z);
        Assert.Equal("round", Log());
    }

    [Fact]
    public void DragComponentsMoveTheirObjectsAndReport() {
        GameObject go = lb.gameObject;
        GameObject a = Child(go, "a", 0), b = Child(go, "b", -100);
        go.AddComponent<UIDragSwapView>();
        lb.SetDragSwapCallback(go, Rec("swap"));
        lb.SetDragSwapEnable(go, true);
        b.SendMessage("OnDrop", a);
        // Dropping a on b moves a to b's place, y -100, and the callback gets both names.
        Assert.Equal(-100f, a.transform.localPosition.y);
        Assert.Equal("swap,a,b", Log());
        lb.SetDragSwapEnable(go, false);
        b.SendMessage("OnDrop", a);
        // With swapping disabled the drop does nothing and a stays at -100.
        Assert.Equal(-100f, a.transform.localPosition.y);

        lb.AddDragEvent(a, Rec("card"));
        a.SendMessage("OnPress", true);
        a.SendMessage("OnDrag", new Vector2(5, 0));
        a.SendMessage("OnPress", false);
        Assert.Equal(5f, a.transform.localPosition.x);
        // Press, drag and release move a by the drag and report phases 0, 1 and 2.
        Assert.Equal("card,0;card,1;card,2", Log());
        lb.RemoveDragEvent(a, true);
        // With true, RemoveDragEvent also destroys the object.
        Assert.True(a == null);

        lb.AddDragSlotBarEvent(b, Rec("spin"));
        foreach (float pull in new[] { -40f, -70f }) {
            b.SendMessage("OnPress", true);
            b.SendMessage("OnDrag", new Vector2(0, pull));
            b.SendMessage("OnPress", false);
        }
        Assert.Equal(0f, b.transform.localPosition.y);
        // A pull of 40 reports false and one of 70 true, and b ends at y 0.
        Assert.Equal("spin,false;spin,true", Log());

        GameObject list = Child(go, "list");
        var wrap = list.AddComponent<UIWrapScrollView>();
        GameObject slot0 = Child(list, "s0"), slot1 = Child(list, "s1");
        lb.AddWrapScrollUpdateItemEvent(list, Rec("fill"));
        lb.SetWrapScrollMaxIndex(list, 2);
        lb.ResetWrapScrollPosition(list);
        // Slots are laid 100 apart downward, so s1, index 1, sits at y -100.
        Assert.Equal(-100f, slot1.transform.localPosition.y);
        Assert.Equal("fill,s0,0;fill,s1,1", Log());
        lb.DeleteWrapScrollItem(slot0);
        Assert.False(slot1.activeSelf);
        // Deleting one of two items leaves one, so s1 is hidden and s0 is filled again with index
        // 0.
        Assert.Equal("fill,s0,0", Log());
        lb.UpdateItems(list);
        Assert.Equal("fill,s0,0", Log());

        GameObject slot2 = Child(list, "s2");
        go.AddComponent<UIPanel>();
        lb.SetWrapScrollMaxIndex(list, 6);
        lb.PlayScroll(go, new Vector3(0, 200, 0));
        Host.Step(60);
        // Scrolling up 200, two rows of 100, moves the first shown index to 2; EndsWith skips the
        // fills logged on the way.
        Assert.EndsWith("fill,s0,2;fill,s1,3;fill,s2,4", Log());
        // Index 4 at 100 a row puts s2 at y -400.
        Assert.Equal(-400f, slot2.transform.localPosition.y);
        lb.PlayScroll(go, new Vector3(0, 1000, 0));
        Host.Step(60);
        // A far longer scroll stops at the last three of six indices, 3 to 5.
        Assert.Equal("fill,s0,3;fill,s1,4;fill,s2,5", Log());
        lb.ResetWrapScrollPosition(list);
        // Resetting returns to indices 0 to 2, with s2 at y -200.
        Assert.Equal(-200f, slot2.transform.localPosition.y);
        Assert.Equal("fill,s0,0;fill,s1,1;fill,s2,2", Log());
    }
}
