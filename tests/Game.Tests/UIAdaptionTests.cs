/*
 * Tests UIAdaption layouts on child widgets made by Widget, which sets each widget's x, size and
 * pivot. Adaption adds the component with spacing 10 and the widget list. The cases cover the
 * delayed layout started at Start, stacking and centered modes that skip inactive widgets and a
 * widget at z 10000, and the mode that sizes a background from a label. Missing parts only log an
 * error.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UIAdaptionTests {
    static UIWidget Widget(Transform parent, float x, int width, UIWidget.Pivot pivot, int height = 20) {
        var go = new GameObject("w");
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, 0, 0);
        UIWidget w = go.AddComponent<UIWidget>();
        w.width = width;
        w.height = height;
        w.pivot = pivot;
        return w;
    }

    static UIAdaption Adaption(GameObject root, UIAdaption.AdaptionType type, params UIWidget[] widgets) {
        UIAdaption a = root.AddComponent<UIAdaption>();
        a.adaptionType = type;
        a.spacing = 10;
        a.adaptionWidgets = new List<UIWidget>(widgets);
        return a;
    }

    [Fact]
    public void StartLaysOutLeftToRightAfterTheDelay() {
        var root = new GameObject("row");
        UIWidget first = Widget(root.transform, 0, 100, UIWidget.Pivot.Center);
        UIWidget second = Widget(root.transform, 0, 50, UIWidget.Pivot.Left);
        Adaption(root, UIAdaption.AdaptionType.LeftToRight, first, second);

        Host.Step();    // Start, the layout waits 0.05 s
        // After one frame Start has run, but the delayed layout has not yet moved anything.
        Assert.Equal(0f, second.transform.localPosition.x);
        Host.Step(3);
        // first is 100 wide and centered at 0, so its right edge is at 50; adding the spacing of
        // 10 puts the left-pivoted second at 60.
        Assert.Equal(60f, second.transform.localPosition.x);
        // The first widget stays where it is as the start of the row.
        Assert.Equal(0f, first.transform.localPosition.x);
        Object.Destroy(root);
    }

    [Fact]
    public void StackingAndCenteredModesAnchorAndSkipHiddenWidgets() {
        var root = new GameObject("col");
        UIWidget[] ws = new UIWidget[4];
        for (int i = 0; i < 4; i++) ws[i] = Widget(root.transform, 0, 20, UIWidget.Pivot.Center);
        UIAdaption a = Adaption(root, UIAdaption.AdaptionType.TopToBottom, ws);
        a.DoAdaption();
        // Each 20-high widget is placed a height of 20 plus the spacing of 10 below the last,
        // giving y of 0, -30, -60 and -90.
        Assert.Equal(new[] { 0f, -30f, -60f, -90f }, System.Array.ConvertAll(ws, w => w.transform.localPosition.y));

        foreach (UIWidget w in ws) w.transform.localPosition = Vector3.zero;
        ws[1].gameObject.SetActive(false);
        ws[3].transform.localPosition = new Vector3(0, 0, 10000);
        a.adaptionType = UIAdaption.AdaptionType.CenterToLeftRight;
        a.DoAdaption();     // laid out: 0, 2 (anchor at index 1 of the two)
        // Only ws[0] and ws[2] are laid out: the anchor ws[2] stays at 0, and ws[0] sits one step
        // of 30 to its left. The skipped ws[1] and ws[3] keep x at 0.
        Assert.Equal(-30f, ws[0].transform.localPosition.x);
        Assert.Equal(0f, ws[1].transform.localPosition.x);
        Assert.Equal(0f, ws[2].transform.localPosition.x);
        Assert.Equal(0f, ws[3].transform.localPosition.x);

        ws[1].gameObject.SetActive(true);
        ws[3].transform.localPosition = Vector3.zero;
        a.adaptionType = UIAdaption.AdaptionType.CenterToTopBottom;
        a.DoAdaption();     // anchor at index 2
        // With all four laid out and the anchor at index 2 at 0, the widgets above it sit at 30
        // and 60 and the one below at -30.
        Assert.Equal(new[] { 60f, 30f, 0f, -30f }, System.Array.ConvertAll(ws, w => w.transform.localPosition.y));
        Object.Destroy(root);
    }

    [Fact]
    public void BackgroundFollowsLabelAndMissingPartsOnlyLogAnError() {
        var root = new GameObject("bg");
        var errors = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += log;

        UIAdaption a = Adaption(root, UIAdaption.AdaptionType.AdaptionBgSizeByLb);
        a.DoAdaption();
        // With no label and no background, DoAdaption logs exactly one error.
        Assert.Single(errors);

        a.label = root.AddComponent<UILabel>();
        a.label.printedSize = new Vector2(120.7f, 30.2f);
        a.background = Widget(root.transform, 0, 10, UIWidget.Pivot.Center);
        a.sizeOffset = new Vector2(20, 10);
        a.DoAdaption();
        // A printed size of 120.7 by 30.2 plus an offset of 20 by 10 gives 140.7 by 40.2; the
        // fractions are dropped, leaving 140 by 40.
        Assert.Equal(140, a.background.width);
        Assert.Equal(40, a.background.height);

        a.adaptionType = UIAdaption.AdaptionType.LeftToRight;
        a.background.transform.localPosition = new Vector3(7, 0, 0);
        a.DoAdaption();     // empty widget list
        Assert.Equal(2, errors.Count);
        // With an empty widget list, the run logs a second error and does not move the background.
        Assert.Equal(7f, a.background.transform.localPosition.x);
        Application.logMessageReceived -= log;
        Object.Destroy(root);
    }
}
