using System;
using System.Linq;
using Host;
using IndicatorInterfaceCSharp;
using Xunit;

// The platform's buffer hooks are static: one indicator is created at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class IndicatorTests
{
    // Bars oldest first, as (high, low, close); open is the close.
    internal static Platform Chart(params (double High, double Low, double Close)[] bars)
    {
        // The open is the close, volume is 0, and there is one bar an hour, so Period() is 60.
        return new Platform("TEST", bars.Select((b, i) =>
            new IndicatorInterface.Bar(b.Close, b.High, b.Low, b.Close, 0, new DateTime(2024, 1, 1).AddHours(i), i)));
    }

    /// <summary>
    /// line is the number passed to SetIndexBuffer, and index 0 is the newest bar.
    /// </summary>
    static double Line(Platform platform, int line, int index)
    {
        return platform.Lines[line][index];
    }

    [Fact]
    public void AmaFollowsAFallAtFullSpeed()
    {
        var chart = Chart((21, 19, 20), (19, 17, 18), (17, 15, 16), (15, 13, 14), (13, 11, 12));
        chart.Run<AMA.AMA>(a => a.AMAPeriod = 2);
        // Seeded with the close 16; each step is efficient (ER 1): SC = 2 / (3 + 1), factor 0.25.
        Assert.Equal(16, Line(chart, 0, 2));
        // 16 + 0.25 × (14 − 16) = 15.5, then 15.5 + 0.25 × (12 − 15.5) = 14.625.
        Assert.Equal(15.5, Line(chart, 0, 1), 10);
        Assert.Equal(14.625, Line(chart, 0, 0), 10);
    }

    [Fact]
    public void BearsPowerIsLowLessEma()
    {
        var chart = Chart((11, 9, 10), (13, 10, 12), (17, 12, 16));
        chart.Run<BearsPower.BearsPower>(b => b.period = 3);
        // EMA (alpha 0.5) of 10, 12, 16: 10, 11, 13.5.
        Assert.Equal(-1, Line(chart, 0, 1), 10);
        Assert.Equal(-1.5, Line(chart, 0, 0), 10);
    }

    [Fact]
    public void DeMarkerIsMeanUpMovesOverAllMoves()
    {
        var chart = Chart((10, 8, 9), (12, 9, 11), (11, 7, 9), (14, 8, 13));
        chart.Run<DeMarker.DeMarker>(d => d.DeMarkerPeriod = 2);
        // DeMax of the last two bars 0, 3; DeMin 2, 0: 1.5 / (1.5 + 1).
        Assert.Equal(0.6, Line(chart, 0, 0), 10);
    }

    [Fact]
    public void AtrAveragesTrueRangeAcrossGaps()
    {
        var chart = Chart((10, 8, 9), (12, 9, 11), (15, 14, 14.5));
        chart.Run<ATR.ATR>(a => a.period = 2);
        // True ranges 2, 3 and, over the gap from 11, 15 - 11 = 4.
        Assert.Equal(2.5, Line(chart, 0, 1), 10);
        // Index 1 averages 3 and 2, and index 0 averages 4 and 3.
        Assert.Equal(3.5, Line(chart, 0, 0), 10);
        // The indicator's own name replaces the type name the host sets first.
        Assert.Equal("Average True Range", chart.ShortName);
        Assert.True(chart.SeparateWindow);
    }

    [Fact]
    public void MacdIsFastLessSlowEmaWithItsSignal()
    {
        var chart = Chart((11, 9, 10), (13, 10, 12), (17, 12, 16));
        chart.Run<MACD.MACD>(m =>
        {
            m.FastEMAPeriod = 1;
            m.SlowEMAPeriod = 3;
            m.SMAPeriod = 2;
        });
        // Fast EMA is the close; slow EMA 10, 11, 13.5; MACD 0, 1, 2.5.
        Assert.Equal(2.5, Line(chart, 0, 0), 10);
        // The signal is the two-bar mean of MACD: (2.5 + 1) / 2 = 1.75 and (1 + 0) / 2 = 0.5.
        Assert.Equal(1.75, Line(chart, 1, 0), 10);
        Assert.Equal(0.5, Line(chart, 1, 1), 10);
        Assert.Equal(new[] { "MACD", "Signal Line" }, chart.Labels.Values);
    }

    [Fact]
    public void RaviFxFisherIsTheInverseFisherOfTheScaledSpread()
    {
        var chart = Chart((100, 98, 99), (103, 101, 102));
        chart.Run<RaviFXFisher.RaviFXFisher>(r =>
        {
            r.MAfast = 1;
            r.MAslow = 2;
        });
        // Typical prices 99, 102: LWMA(1) 102, LWMA(2) (2 * 102 + 99) / 3 = 101; ATR(1) 4, ATR(2) 3.
        Assert.Equal(Math.Tanh(100.0 * 1 * 4 / 101 / 3), Line(chart, 0, 0), 10);
        Assert.Equal(-0.07, Line(chart, 1, 0));
        Assert.Equal(0.07, Line(chart, 2, 0));
    }

    [Fact]
    public void WprPlacesTheCloseInTheRange()
    {
        var chart = Chart((12, 8, 10), (14, 9, 13));
        chart.Run<WPR.WPR>(w => w.WPRPeriod = 2);
        // Over both bars the highest high is 14, the lowest low is 8 and the close is 13, so -100
        // × (14 − 13) / 6.
        Assert.Equal(-100.0 / 6, Line(chart, 0, 0), 10);
        Assert.Equal(new double[] { -20, -80 }, chart.Levels);
    }

    [Fact]
    public void ZigZagJoinsTheTurningPoints()
    {
        var closes = new double[] { 10, 12, 14, 16, 14, 12, 10, 12, 14 };
        var chart = Chart(closes.Select(c => (c + 1, c - 1, c)).ToArray());
        chart.Run<ZigZag.ZigZag>(z => z.Depth = 2);
        // The top at 17 (index 5), the bottom at 9 (index 2), and the newest high 15.
        var line = Enumerable.Range(0, closes.Length).Select(i => Line(chart, 0, i)).ToArray();
        // Index 0 is the newest bar, so the closes read in reverse.
        Assert.Equal(new double[] { 15, 0, 9, 0, 0, 17, 0, 0, 0 }, line);
    }

    [Fact]
    public void GuardsLeaveTheLineAtZero()
    {
        // DeMarker needs DeMarkerPeriod + 2 bars.
        var chart = Chart((10, 8, 9), (12, 9, 11), (11, 7, 9));
        chart.Run<DeMarker.DeMarker>(d => d.DeMarkerPeriod = 2);
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(0, Line(chart, 0, i)));

        // WPR on bars with no range.
        chart = Chart((5, 5, 5), (5, 5, 5));
        chart.Run<WPR.WPR>(w => w.WPRPeriod = 2);
        // With no range the value is 0 rather than a division by zero.
        Assert.Equal(0, Line(chart, 0, 0));

        // RaviFXFisher leaves bars past MaxBars alone.
        chart = Chart((100, 98, 99), (103, 101, 102));
        chart.Run<RaviFXFisher.RaviFXFisher>(r => r.MaxBars = 0);
        Assert.Equal(0, Line(chart, 1, 1));
        Assert.Equal(-0.07, Line(chart, 1, 0));
    }
}
