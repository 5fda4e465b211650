/*
 * Builds a CarAI for player 1 at a given difficulty, feeds it hover calls through RaceManager and
 * records every touch it makes. The checks are that it touches only for its own car, succeeds on
 * nitro tokens at the difficulty's rate, and holds a drift only inside a window, releasing it by
 * the end.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Game;
using Game.AI;
using Game.Documents;

public class CarAITests : World
{
    private readonly List<string> _touches = new List<string>();

    private CarAI Driver(int difficulty)
    {
        // The driver reacts to RaceManager's hover calls until End, which leaves OnHoverDriftZone
        // null.
        CarAI driver = new CarAI(1, null, difficulty);
        driver.OnTouch += (player, down, forceFail) => _touches.Add(player + " " + down + " " + forceFail);
        return driver;
    }

    [Fact]
    public void TheDriverTouchesOncePerNitroTokenAndIgnoresOtherCars()
    {
        Driver(4);

        RaceManager.Instance.OnHoverNitroToken(1, false, 0, 3, true, false, false, false);
        RaceManager.Instance.OnHoverNitroToken(1, false, 0, 3, true, true, false, false);
        RaceManager.Instance.OnHoverNitroToken(0, true, 1, 3, true, false, false, false);

        // Only one touch is made; the last call is for player 0, so this driver ignores it.
        Assert.Single(_touches);
        Assert.StartsWith("1 True", _touches[0]);
    }

    [Fact]
    public void NitroTokensSucceedAtTheDifficultysRate()
    {
        Driver(0);
        for (int token = 0; token < 4000; token++)
        {
            RaceManager.Instance.OnHoverNitroToken(1, false, token, 4000, true, false, false, false);
        }

        // At difficulty 0 about 40% of 4000 tokens succeed; the range from 0.36 to 0.44 leaves
        // room for spread between runs.
        double succeeded = _touches.Count(touch => touch == "1 True False") / 4000.0;
        Assert.InRange(succeeded, 0.36, 0.44);
    }

    [Fact]
    public void DriftIsHeldOnlyInsideAWindowAsWideAsTheDriftPercent()
    {
        CarAI driver = Driver(2);
        List<float> held = new List<float>();
        driver.OnTouch += (player, down, forceFail) => held.Add(down ? 1f : 0f);

        RaceManager.Instance.OnHoverDriftZone(1, false, 0f, 0, 1, true, false, false);
        for (int step = 1; step <= 1000; step++)
        {
            RaceManager.Instance.OnHoverDriftZone(1, false, step / 1000f, 0, 1, false, true, false);
        }
        RaceManager.Instance.OnHoverDriftZone(1, false, 1f, 0, 1, false, false, true);

        // The zone is walked in 1000 steps, so 395 to 402 held steps means the touch stays down
        // for about 40% of it at difficulty 2.
        Assert.InRange(held.Sum(), 395f, 402f);
        Assert.Equal(0f, held.Last());
        driver.End();
        Assert.Null(RaceManager.Instance.OnHoverDriftZone);
    }
}
