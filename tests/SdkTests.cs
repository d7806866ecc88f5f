/*
 * Exercises SDK types against the Host stub: color gradients and transparency, Pine series
 * arithmetic, strategy buffer indexing, and a named argument on a strategy delegate. The series
 * and buffer tests depend on the static hooks that the Platform constructor installs, so each of
 * them builds a chart before creating a series or buffer.
 */
using System.Linq;
using Host;
using PinescriptInterface;
using StrategyInterfaceCSharp;
using Xunit;

public class SdkTests
{
    /// <summary>
    /// Packs the four channel readings into one tuple, so a single Assert.Equal compares them all.
    /// </summary>
    static (int, int, int, int) Channels(color c)
    {
        return (color.r(c), color.g(c), color.b(c), color.t(c));
    }

    [Fact]
    public void FromGradientInterpolatesEachChannelWithinTheRange()
    {
        var bottom = new color(0, 100, 200, 255);
        var top = new color(200, 0, 100, 51);
        Assert.Equal((0, 100, 200, 0), Channels(color.from_gradient(0, 0, 10.0, bottom, top)));
        Assert.Equal((200, 0, 100, 80), Channels(color.from_gradient(10f, 0, 10, bottom, top)));
        // Halfway through 0..10, each channel lies midway between bottom and top: red 0 to 200
        // gives 100, green 100 to 0 gives 50, and blue 200 to 100 gives 150.
        Assert.Equal((100, 50, 150, 40), Channels(color.from_gradient(5.0, 0L, 10, bottom, top)));
        // Values below or above the range give the bottom or top color, whichever numeric type is
        // passed.
        Assert.Equal((0, 100, 200, 0), Channels(color.from_gradient(-3, 0, 10, bottom, top)));
        Assert.Equal((200, 0, 100, 80), Channels(color.from_gradient(12m, 0, 10, bottom, top)));
    }

    [Fact]
    public void NewTakesTransparencyZeroAsOpaque()
    {
        Assert.Equal((255, 82, 82, 0), Channels(color.New(color.red, 0)));
        Assert.Equal((255, 0, 0, 20), Channels(color.New("#FF0000", 20)));
    }

    class Sum : PinescriptInterface.PinescriptInterface
    {
        public Series HighPlusLow;

        public override void Calculate()
        {
            HighPlusLow = high + low;
        }
    }

    [Fact]
    public void SeriesAddBarByBar()
    {
        // Bars are stored oldest first and read newest first, so index 0 is 13 + 12 = 25, then 14
        // + 10 = 24, then 11 + 9 = 20; bar_index[0] is 2 because Fill stores positions oldest
        // first.
        var script = IndicatorTests.Chart((11, 9, 10), (14, 10, 12), (13, 12, 12)).RunScript<Sum>();
        Assert.Equal(25, script.HighPlusLow[0]);
        Assert.Equal(24, script.HighPlusLow[1]);
        Assert.Equal(20, script.HighPlusLow[2]);
        Assert.Equal(2, script.bar_index[0]);
    }

    [Fact]
    public void StrategyBufferIsNewestFirst()
    {
        IndicatorTests.Chart((11, 9, 10), (14, 10, 12), (13, 12, 12));     // the platform hands the strategy buffer its storage
        var buffer = new StrategyInterface.IndicatorBuffer();
        buffer[0] = 1;
        buffer[2] = 3;
        buffer[3] = 9;      // past the oldest bar: not written
        // Index 1 was never set and keeps the new array's 0; index 3 reads 0 because GetStorage
        // returns 0 outside the three bars.
        Assert.Equal(new double[] { 1, 0, 3, 0 }, Enumerable.Range(0, 4).Select(i => buffer[i]));
    }

    class Trader : StrategyInterface
    {
    }

    [Fact]
    public void OrderModifyPassesAFractionalTakeProfit()
    {
        double TakeProfit = 0;
        var trader = new Trader();
        // Named arguments bind to the delegate type's parameter names, not the lambda's, so
        // TakeProfit: reaches the lambda's Level.
        trader.OrderModify = (Ticket, Price, StopLoss, Level, Expiration, ArrowColor) => { TakeProfit = Level; return true; };
        trader.OrderModify(7, TakeProfit: 1.2345);
        Assert.Equal(1.2345, TakeProfit);
    }
}
