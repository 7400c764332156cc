/*
 * Checks CoroutineHandler's static coroutines run on a plain MonoBehaviour: waiting a number of
 * frames or a time, a step each fixed update for a time, and a callback after unused assets are
 * unloaded. A WaitController shared with the coroutine holds the count while pause is set, and no
 * callback comes once cancel is set.
 */
using UnityEngine;
using Xunit;

public class CoroutineHandlerTests
{
    // CAS_Supporter: an empty script of the project, here only the MonoBehaviour the coroutines run on.
    static MonoBehaviour Runner()
    {
        return new GameObject("runner").AddComponent<CAS_Supporter>();
    }

    [Fact]
    public void WaitsByFramesHonouringPauseAndCancel()
    {
        Engine.Reset();
        var runner = Runner();
        int done = 0;
        runner.StartCoroutine(CoroutineHandler.WaitForANumberOfFrames(3, () => done++));
        // Started between frames, a wait of 3 calls back during the third frame.
        Engine.Frames(2);
        Assert.Equal(0, done);
        Engine.Frame();
        Assert.Equal(1, done);

        var paused = new CoroutineHandler.WaitController { pause = true };
        runner.StartCoroutine(CoroutineHandler.WaitForANumberOfFrames(2, () => done++, paused));
        Engine.Frames(5);
        Assert.Equal(1, done);
        paused.pause = false;
        // The five paused frames count for nothing; counted from the unpause, the wait of 2 calls
        // back on the third frame, not the second.
        Engine.Frames(2);
        Assert.Equal(1, done);
        Engine.Frame();
        Assert.Equal(2, done);

        var cancelled = new CoroutineHandler.WaitController();
        runner.StartCoroutine(CoroutineHandler.WaitForANumberOfFrames(2, () => done++, cancelled));
        cancelled.cancel = true;
        Engine.Frames(5);
        Assert.Equal(2, done);
    }

    [Fact]
    public void WaitsByTimeHonouringPauseAndCancel()
    {
        Engine.Reset();
        var runner = Runner();
        int done = 0;
        var controller = new CoroutineHandler.WaitController();
        runner.StartCoroutine(CoroutineHandler.WaitForAPeriodOfTime(0.5f, () => done++, controller));
        Engine.Frame(0.25f);
        controller.pause = true;
        Engine.RunFor(1f);
        Assert.Equal(0, done);
        controller.pause = false;
        Engine.Frame(0.25f); // 0.5 s counted
        // The callback comes on the frame after the 0.5 s are reached.
        Engine.Frame(0.25f);
        Assert.Equal(1, done);

        var cancelled = new CoroutineHandler.WaitController();
        runner.StartCoroutine(CoroutineHandler.WaitForAPeriodOfTime(1f, () => done++, cancelled));
        Engine.Frame(0.25f);
        cancelled.cancel = true;
        Engine.RunFor(1f);
        Assert.Equal(1, done);
    }

    // Each fixed step (0.02 s) once, whatever the frame rate: two steps a frame at 25 fps.
    [Fact]
    public void DoesSomethingEveryFixedStepForTheTime()
    {
        Engine.Reset();
        var runner = Runner();
        int steps = 0, done = 0;
        runner.StartCoroutine(CoroutineHandler.DoSmthEveryFixedFrame(0.19f, () => steps++, () => done++, new CoroutineHandler.WaitController()));
        Engine.Frames(4, 0.04f);
        Assert.Equal(0, done);
        Engine.Frame(0.04f);
        // At 0.02 s a step, 0.19 s is 9.5 steps, and 10 run in the 0.2 s of five frames; the fifth
        // frame also calls back.
        Assert.Equal(10, steps);
        Assert.Equal(1, done);
    }

    [Fact]
    public void RunsTheCallbackAfterUnloadingUnusedAssets()
    {
        Engine.Reset();
        var runner = Runner();
        int done = 0;
        // With 2, the callback is expected on the second frame and not the first.
        runner.StartCoroutine(CoroutineHandler.UnusedAssetsUnloader(2, () => done++));
        Engine.Frame();
        Assert.Equal(0, done);
        Engine.Frame();
        Assert.Equal(1, done);
    }
}
