/*
 * Drives the line drawer and the UI effect animator through Host, which moves time on by
 * Host.FrameTime per step, and checks what each leaves on its components. Every object a test
 * makes is destroyed at its end.
 */
using UnityEngine;
using Xunit;

public class DrawingTests {
    [Fact]
    public void LineDrawerDrawsSegmentBySegmentThenFinishesOnce() {
        var go = new GameObject("line");
        // Host.FrameTime is static and shared by all tests; 0.125 makes each step a large, exact
        // slice of time.
        Host.FrameTime = 0.125f;
        var points = new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 10, 0) };
        int finished = 0;
        LineDrawer drawer = LineDrawer.Draw(go, points, 1f, new Color(1, 0, 0, 1));
        drawer.onFinished = () => finished++;
        LineRenderer line = go.GetComponent<LineRenderer>();
        Assert.NotNull(line);

        Host.Step(2);   // half of the first segment's 0.5 s
        Assert.Equal(2, line.positionCount);
        // Two steps are 0.25 s into the 0.5 s segment from (0,0,0) to (10,0,0), so the moving end
        // sits halfway, at (5,0,0).
        Assert.Equal(new Vector3(5, 0, 0), line.GetPosition(1));
        Host.Step(2);   // first segment done, the second starts at its start point
        Assert.Equal(3, line.positionCount);
        Assert.Equal(points[1], line.GetPosition(2));
        // Ten more steps bring the total to 1.75 s, past both segments: the last point is pinned
        // and onFinished has run once, not once per later frame.
        Host.Step(10);
        Assert.Equal(points[2], line.GetPosition(2));
        Assert.Equal(1, finished);
        Assert.False(drawer.enabled);

        // Drawing again on the same object reuses its drawer, which is enabled again and restarts
        // with two positions, the moving end back on the first point.
        LineDrawer.Draw(go, points, 1f, new Color(1, 0, 0, 1));
        Assert.True(drawer.enabled);
        Assert.Equal(2, line.positionCount);
        Assert.Equal(points[0], line.GetPosition(1));
        // 0.02 is the frame length the other tests' step counts are worked out with, such as six
        // steps being 0.12 s.
        Host.FrameTime = 0.02f;
        Object.Destroy(go);
    }

    [Fact]
    public void UIAnimatorInstantiatesTheEffectOnceAndPlaysOnIt() {
        var effect = new GameObject("fx");
        effect.AddComponent<Animator>();
        effect.transform.localPosition = new Vector3(5, 5, 5);
        var go = new GameObject("anim");
        UIAnimator anim = go.AddComponent<UIAnimator>();
        anim.effect = effect;
        anim.Reset();   // before any Play: nothing to reset

        anim.Play("win");
        Assert.Equal(1, go.transform.childCount);
        Transform copy = go.transform.GetChild(0);
        // The copy is made under the animator's object at local zero, though the effect sits at
        // (5,5,5), and only the copy's Animator is played.
        Assert.Equal(Vector3.zero, copy.localPosition);
        Assert.True(copy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("win"));
        Assert.False(effect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("win"));

        anim.Play("lose");
        // A second Play reuses the one copy, and Reset puts its Animator back to idle.
        anim.Reset();
        Assert.Equal(1, go.transform.childCount);
        Assert.True(copy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle"));

        Object.Destroy(go);
        Assert.True(copy == null);
        Object.Destroy(effect);
    }
}
