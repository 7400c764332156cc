/*
 * Drives SplineSpeedWalker and SplineCollisionWalker along BezierSpline paths made of straight
 * 30-unit curves that are evenly timed, so expected positions can be written as 30 times the
 * walker's _progress. The tests step frames, then read _curveIndex and _progress and check
 * position, scale, pausing, stopping, looping, facing and the CircleComplete message.
 */
using UnityEngine;
using Xunit;

public class SplineWalkerTests
{
    // Straight curves with handles at the thirds (so a point moves evenly): (0,0) -> (30,0) -> (30,30) [-> (0,0) when looped].
    static BezierSpline MakeSpline(Vector3 position, bool loop)
    {
        var spline = new GameObject("spline").AddComponent<BezierSpline>();
        spline.transform.position = position;
        var corners = loop
            ? new[] { new Vector3(0, 0, 0), new Vector3(30, 0, 0), new Vector3(30, 30, 0), new Vector3(0, 0, 0) }
            : new[] { new Vector3(0, 0, 0), new Vector3(30, 0, 0), new Vector3(30, 30, 0) };
        // Each curve has three points, plus one end point: 3 corners give 7 points and 4 corners
        // give 10.
        spline.points = new Vector3[(corners.Length - 1) * 3 + 1];
        for (int c = 0; c < corners.Length - 1; c++)
            for (int k = 0; k < 3; k++)
                spline.points[c * 3 + k] = Vector3.Lerp(corners[c], corners[c + 1], k / 3f);
        // The last corner ends the final curve. Each inner corner was already written as the start
        // of the next curve.
        spline.points[spline.points.Length - 1] = corners[corners.Length - 1];
        spline.loop = loop;
        return spline;
    }

    [Fact]
    public void SpeedWalkerWalksTheCurvesBlendingSpeedAndScale()
    {
        Engine.Reset();
        var w = new GameObject("walker").AddComponent<SplineSpeedWalker>();
        w.transform.position = new Vector3(0, 0, 5);
        w.spline = MakeSpline(new Vector3(100, 0, 0), false);
        w.sharedSpeed = 1;
        w.sharedScale = 1;
        w.specialSettings = new[] { new WalkerCurveData(1, 3, 2) };
        w.autoStart = true;
        Engine.Frames(10);

        // curve 0 blends from (speed 1, scale 1) to curve 1's (3, 2)
        Assert.Equal(0, w._curveIndex);
        // The spline sits at x 100, so curve 0 runs from x 100 to 130, while the walker keeps its
        // own z of 5.
        Assert.Equal(100 + 30 * w._progress, w.transform.position.x, 3);
        Assert.Equal(1 + w._progress, w.transform.localScale.x, 3);
        Assert.Equal(5, w.transform.position.z);
        float prev = w._progress;
        Engine.Frame();
        // Each frame, progress grows by the blended speed divided by the 30-unit length. At prev
        // 0.5 the speed is 1 + 2 * 0.5 = 2, a step of 2/30.
        Assert.Equal((1 + 2 * prev) / 30, w._progress - prev, 4);

        w.Pause();
        Vector3 paused = w.transform.position;
        Engine.Frames(5);
        Assert.Equal(paused, w.transform.position);
        w.Unpause();
        Engine.Frames(12);
        Assert.Equal(1, w._curveIndex);
        // Curve 1 rises from (130, 0), and its scale runs from its own 2 back down to 1.
        Assert.Equal(30 * w._progress, w.transform.position.y, 3);
        Assert.Equal(2 - w._progress, w.transform.localScale.x, 3);

        w.Stop();
        Engine.Frames(5);
        Assert.Equal(1, w._curveIndex);
        w.Unpause(); // not running: starts again from the first curve
        Assert.Equal(0, w._curveIndex);
        Assert.Equal(100, w.transform.position.x, 3);

        // Without a loop, the walker ends and stays on the last point (130, 30) with progress 1
        // and the shared scale of 1.
        Engine.Frames(100);
        Assert.Equal(1, w._curveIndex);
        Assert.Equal(1, w._progress);
        Assert.Equal(130, w.transform.position.x, 3);
        Assert.Equal(30, w.transform.position.y, 3);
        Assert.Equal(1, w.transform.localScale.x, 3);
    }

    [Fact]
    public void CollisionWalkerSlowsNearItsObjectLoopsAndFacesItsTarget()
    {
        Engine.Reset();
        var w = new GameObject("walker").AddComponent<SplineCollisionWalker>();
        w.spline = MakeSpline(Vector3.zero, true);
        w.collisionObj = new GameObject("obstacle");
        w.collisionObj.transform.position = new Vector3(15, 5, 0);
        w.collisionDistance = 10;
        w.minSpeed = 1;
        w.maxSpeed = 3;
        w.minScale = 0.5f;
        w.maxScale = 1;
        w.rotate = true;
        w.angleShift = 90;
        w.targetObj = new GameObject("target").transform;
        w.targetObj.position = new Vector3(-20, -40, 0);
        int circles = 0;
        // Messenger is static, so the finally block removes the listener even when an assertion
        // fails.
        Callback onCircle = () => circles++;
        Messenger.AddListener("CircleComplete", onCircle);
        try
        {
            Engine.Frame();
            // full speed far from the obstacle; turned so that its up looks at the target
            Assert.Equal(3, w.transform.position.x, 4);
            Assert.Equal(1, w.transform.localScale.x);
            Assert.True((w.transform.up - (w.targetObj.position - w.transform.position).normalized).magnitude < 1e-3f);

            // inside the collision distance speed and scale drop with the square distance ratio k (down to their minimums)
            bool slowed = false;
            for (int i = 0; i < 10; i++)
            {
                Vector3 before = w.transform.position;
                // k is the squared 2D distance divided by collisionDistance squared (10 * 10).
                float k = ((Vector2)(before - w.collisionObj.transform.position)).sqrMagnitude / 100f;
                Engine.Frame();
                // At k = 0.25 the speed lerp gives 1/3 + 8/3 * 0.25 = 1 and the scale lerp gives
                // 1/3 + 2/3 * 0.25 = 0.5, both at their minimums, so only larger k is checked. For
                // example, k = 0.5 gives a step of 5/3 and a scale of 2/3.
                if (k <= 1 && k > 0.25f)
                {
                    Assert.Equal(Mathf.Max(1, Mathf.Lerp(1 / 3f, 3, k)), w.transform.position.x - before.x, 3);
                    Assert.Equal(Mathf.Max(0.5f, Mathf.Lerp(1 / 3f, 1, k)), w.transform.localScale.x, 3);
                    slowed = true;
                }
            }
            Assert.True(slowed);

            for (int i = 0; i < 200 && circles == 0; i++)
                Engine.Frame();
            // looped: back on the first curve
            Assert.Equal(1, circles);
            Assert.Equal(0, w.transform.position.y, 3);
            // After wrapping, the walker is at most one full-speed step (3 units) past the start.
            Assert.InRange(w.transform.position.x, 0, 3);
        }
        finally
        {
            Messenger.RemoveListener("CircleComplete", onCircle);
        }
    }
}
