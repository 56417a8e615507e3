/*
 * Exercises five timed helpers by advancing frames: a countdown, camera jolts, button press
 * scaling, a chained move-and-animate action and a trigger volume. Each test builds its objects by
 * hand, runs the engine loop for set spans and checks positions, flags or callback counts at
 * chosen moments. The spans are picked to land just before or just after a helper's deadline.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TimerEffectTests
{
    // A paused countdown neither reports nor ends, and ends later by the time it was paused; it
    // ends once and leaves; on the clock (UseRealTime) it ignores game time.
    [Fact]
    public void CountdownPausesContinuesAndEndsOnce()
    {
        World.Fresh();
        GameObject go = new GameObject("Timer");
        int ended = 0, updates = 0;
        // Set attaches a 1 s Countdown to go, with an end callback and a per-update callback.
        Countdown c = Countdown.Set(go, 1f, () => ended++, _ => updates++);
        EngineLoop.Run(0.5f);
        c.Pause();
        int seen = updates;
        // The countdown is paused after 0.5 s, and two further seconds add no updates and no end.
        EngineLoop.Run(2f);
        Assert.Equal(new[] { seen, 0 }, new[] { updates, ended });
        c.Continue();
        // 0.5 s was left at the pause, so 0.45 s after Continue it has not ended, and 0.1 s more
        // ends it; the extra second shows it does not end twice.
        EngineLoop.Run(0.45f);
        Assert.Equal(0, ended);
        EngineLoop.Run(0.1f);
        EngineLoop.Run(1f);
        Assert.Equal(1, ended);
        Assert.Null(go.GetComponent<Countdown>());

        Countdown clock = Countdown.Set(go, 3600f, () => ended++, null, true);
        EngineLoop.Run(10f);
        Assert.Equal(1, ended);
        // m_lRTime holds the remaining time in ticks, here between 3590 and 3600 seconds' worth.
        Assert.InRange(clock.m_lRTime, 3590 * TimeSpan.TicksPerSecond, 3600 * TimeSpan.TicksPerSecond);
    }

    // A hit's Shock jolts the camera within its range S seconds apart, three more jolts for each
    // hit while it runs, then puts the camera back and leaves; Shake does the same for its time.
    [Fact]
    public void ShockAndShakeJoltThenRestWhereTheyStarted()
    {
        World.Fresh();
        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        Vector3 rest = new Vector3(5, 6, 7);
        camera.transform.localPosition = rest;
        GameObject play = new GameObject("PlayWnd");
        Shock shock = play.AddComponent<Shock>();
        shock.TargetCamera = camera;
        // S of 0.1 s is the gap between jolts, and Times 3 asks for three.
        shock.S = 0.1f;
        shock.RangeMax = new Vector3(0.5f, 0.5f, 0.5f);
        shock.RangeMin = -shock.RangeMax;
        shock.Times = 3;
        EngineLoop.Run(0.25f);
        // Adding 3 while it runs extends it, so at 0.55 s the camera is still off rest, and by
        // 0.75 s it is back.
        shock.Times += 3;
        Vector3 d = camera.transform.localPosition - rest;
        // Each jolt offsets every axis within RangeMin to RangeMax around the rest position, and
        // never by zero.
        Assert.True(Math.Abs(d.x) <= 0.5f && Math.Abs(d.y) <= 0.5f && Math.Abs(d.z) <= 0.5f && d != Vector3.zero);
        EngineLoop.Run(0.3f);
        Assert.NotEqual(rest, camera.transform.localPosition);
        EngineLoop.Run(0.2f);
        Assert.Equal(rest, camera.transform.localPosition);
        Assert.Null(play.GetComponent<Shock>());

        int done = 0;
        // A 0.5 s Shake moves x between -2 and 2 around rest, so between 3 and 7 for a rest x of
        // 5; z reads 0 while it shakes.
        Shake.Set(camera.gameObject, 0.5f, -2, 2, () => done++);
        EngineLoop.Run(0.3f);
        Assert.InRange(camera.transform.localPosition.x, 3f, 7f);
        Assert.Equal(0f, camera.transform.localPosition.z);
        // Once its time is over, the done callback has run once and the camera is back at 5, 6, 7.
        EngineLoop.Run(0.5f);
        Assert.Equal(1, done);
        Assert.Equal(rest, camera.transform.localPosition);
        Assert.Null(camera.GetComponent<Shake>());
    }

    // Pressed, the button scales to Press in EffectTime; let go half way, it goes back from where
    // it is rather than jumping.
    [Fact]
    public void ButtonScaleFollowsThePress()
    {
        World.Fresh();
        GameObject button = new GameObject("Button");
        ButtonScale scale = button.AddComponent<ButtonScale>();
        scale.Normal = Vector3.one;
        scale.Press = new Vector3(0.8f, 0.8f, 0.8f);
        // One frame runs ButtonScale's start-up before any press arrives.
        EngineLoop.Frame();
        UIEventListener.Get(button).OnPointerDown(null);
        EngineLoop.Run(0.2f);
        Assert.Equal(scale.Press, button.transform.localScale);
        UIEventListener.Get(button).OnPointerUp(null);
        EngineLoop.Run(0.2f);
        Assert.Equal(scale.Normal, button.transform.localScale);
        UIEventListener.Get(button).OnPointerDown(null);
        // Released 0.05 s into a press, the scale is partway to 0.8; a frame later it is between
        // 0.85 and 0.95, snapped neither to 1 nor to 0.8.
        EngineLoop.Run(0.05f);
        UIEventListener.Get(button).OnPointerUp(null);
        EngineLoop.Frame();
        Assert.InRange(button.transform.localScale.x, 0.85f, 0.95f);
    }

    // An action moves its target to To in Duration, then sets the Animator's flags and runs Next.
    [Fact]
    public void ActionManagerRunsItsChain()
    {
        World.Fresh();
        GameObject go = new GameObject("Action");
        Animator animator = go.AddComponent<Animator>();
        animator.SetBool("Close", true);
        ActionManager next = go.AddComponent<ActionManager>();
        // next scales to 2 in 0.1 s, sets no flags, and runs only after first has finished.
        next.ActionType = ActionManager.ActionTypeEnum.Scale;
        next.To = new Vector3(2, 2, 2);
        next.Duration = 0.1f;
        next.Animator = animator;
        next.SetActionName = next.SetCancelActionName = new string[0];
        ActionManager first = go.AddComponent<ActionManager>();
        first.To = new Vector3(10, 0, 0);
        first.Duration = 0.2f;
        // first moves the position to x 10 in 0.2 s and starts on its own; halfway through, x is
        // between 3 and 7 and the scale is untouched.
        first.IsEnableAtStart = true;
        first.Animator = animator;
        // When first finishes it sets Open and clears Close, so at 0.1 s Open is still false.
        first.SetActionName = new[] { "Open" };
        first.SetCancelActionName = new[] { "Close" };
        first.Next = next;
        EngineLoop.Run(0.1f);
        Assert.InRange(go.transform.localPosition.x, 3f, 7f);
        Assert.Equal(Vector3.one, go.transform.localScale);
        Assert.False(animator.GetBool("Open"));
        EngineLoop.Run(0.3f);
        // By 0.4 s both actions are done: the position is 10, 0, 0 and the scale is 2.
        Assert.Equal(first.To, go.transform.localPosition);
        Assert.Equal(next.To, go.transform.localScale);
        Assert.True(animator.GetBool("Open") && !animator.GetBool("Close"));
    }

    // Untriggered at start (on when inverse); the snake staying DealyTime inside switches the
    // objects; leaving switches them back unless IsExitDisable is off; other tags do nothing.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TriggerCubeSwitchesAfterTheDelayWhileTheSnakeStays(bool inverse)
    {
        World.Fresh();
        GameObject go = new GameObject("Cube"), obj = new GameObject("Obj");
        Light light = go.AddComponent<Light>();
        TriggerCube cube = go.AddComponent<TriggerCube>();
        cube.IsInverse = inverse;
        // With a DealyTime of 0.5 s, the snake staying 0.4 s is not enough and 0.6 s is.
        cube.DealyTime = 0.5f;
        cube.EnableCol = new Behaviour[] { light };
        cube.ActiveObjCol = new[] { obj };
        ParticleSystem particle = go.AddComponent<ParticleSystem>();
        cube.EnableParticleSystemCol = new[] { particle };
        Collider snake = new GameObject("Snake").AddComponent<BoxCollider>(), rock = new GameObject("Rock").AddComponent<BoxCollider>();
        snake.tag = "Snake";
        // OnTriggerStay and OnTriggerExit are non-public, so they are called by reflection with
        // the collider.
        Action<string, Collider> touch = (name, other) =>
            typeof(TriggerCube).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cube, new object[] { other });
        // The expected state is on != inverse: with IsInverse the objects start enabled and
        // triggering turns them off.
        Action<bool> triggered = on =>
        {
            Assert.Equal(on != inverse, light.enabled);
            Assert.Equal(on != inverse, obj.activeSelf);
            Assert.Equal(on != inverse, particle.isPlaying);
        };
        EngineLoop.Frame();
        triggered(false);
        // The rock lacks the Snake tag, so 0.6 s of staying switches nothing.
        touch("OnTriggerStay", rock);
        EngineLoop.Run(0.6f);
        triggered(false);
        // Stay is called only once, and the delay still runs out from that single call.
        touch("OnTriggerStay", snake);
        EngineLoop.Run(0.4f);
        triggered(false);
        EngineLoop.Run(0.2f);
        triggered(true);
        touch("OnTriggerExit", snake);
        triggered(false);
        cube.IsExitDisable = false;
        touch("OnTriggerStay", snake);
        EngineLoop.Run(0.6f);
        touch("OnTriggerExit", snake);
        triggered(true);
    }
}
