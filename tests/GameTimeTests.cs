/*
 * Drives the game-clock timer and flicker with Wait, which moves engine time forward. It checks a
 * timer's linear, eased and rate values, how an extension moves its end, and a flicker that flips
 * once each period.
 */
using UnityEngine;
using Xunit;

public class GameTimeTests : EngineTest
{
    public GameTimeTests()
    {
        new GameObject("GamePlay").AddComponent<GamePlay>();
    }

    [Fact]
    public void TimerValuesFollowTheGameClockAndEndOnTheEndValue()
    {
        GameTimeObject timer = new GameTimeObject();
        timer.StartTime(1f, 100f, 100f);
        // Halfway through the one-second run, the linear value is 100 + 100 × 0.5 = 150, and the
        // rate is 0.5. The eased values fall below and above that.
        Wait(0.5f);
        Assert.Equal(150f, timer.GetLinearValue(), 1);
        Assert.Equal(0.5f, timer.GetTimeRate(), 2);
        Assert.InRange(timer.GetEaseInValue(), 100f, 149f);
        Assert.InRange(timer.GetEaseOutValue(), 151f, 200f);
        Assert.False(timer.IsEndTime());

        // The extension moves the end to 2 s. At 1.1 s the timer has not ended; at 2.1 s it has,
        // the end value of 200 is held and the elapsed time reads 0.
        timer.TimeExtension(1f);
        Wait(0.6f);
        Assert.False(timer.IsEndTime());
        Wait(1f);
        Assert.True(timer.IsEndTime());
        Assert.Equal(200f, timer.GetLinearValue());
        Assert.Equal(1f, timer.GetTimeRate());
        Assert.Equal(0f, timer.GetElapsedSec());
    }

    [Fact]
    public void FlickerTogglesOncePerPeriod()
    {
        GameTimeFlicker flicker = new GameTimeFlicker();
        // The period is 0.5 s: off at the start, on from 0.5 s (still on at 0.7 s), and off again
        // at 1.0 s.
        flicker.Init(0.5f);
        Assert.False(flicker.IsFlickedAndRefresh());
        Wait(0.5f);
        Assert.True(flicker.IsFlickedAndRefresh());
        Wait(0.2f);
        Assert.True(flicker.IsFlickedAndRefresh());
        Wait(0.3f);
        Assert.False(flicker.IsFlickedAndRefresh());
    }
}
