/*
 * Checks how SwipeManager reads mouse input. Drag presses, moves and releases button 0 over three
 * frames, then returns the static swipeDirection.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SwipeManagerTests
{
    public SwipeManagerTests() { EngineLoop.Reset(); }

    static Swipe Drag(float fromX, float fromY, float toX, float toY)
    {
        Input.MoveMouse(new Vector3(fromX, fromY, 0));
        Input.PressMouse(0);
        EngineLoop.Frame();
        Input.MoveMouse(new Vector3(toX, toY, 0));
        EngineLoop.Frame();
        Input.ReleaseMouse(0);
        EngineLoop.Frame();
        return SwipeManager.swipeDirection;
    }

    [Fact]
    public void PressMoveReleaseIsASwipeAlongTheLongerAxis()
    {
        new GameObject("SwipeManager").AddComponent<SwipeManager>();
        // A move of -300 in x and -50 in y is a left swipe.
        Assert.Equal(Swipe.Left, Drag(900, 500, 600, 450));
        EngineLoop.Frame();
        // The direction lasts one frame and reads None on the next.
        Assert.Equal(Swipe.None, SwipeManager.swipeDirection);
        // A move of 400 up against 50 right is an up swipe.
        Assert.Equal(Swipe.Up, Drag(900, 300, 950, 700));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ShortPressIsNoSwipe()
    {
        new GameObject("SwipeManager").AddComponent<SwipeManager>();
        // A move of 10 along each axis is too short to count as a swipe.
        Assert.Equal(Swipe.None, Drag(900, 500, 910, 490));
    }
}
