/*
 * Computes Williams %R for each bar: the constructor sets a 14-bar default period and creates the
 * buffer, OnInit shows that buffer as a red line in its own window with dotted levels at -20 and
 * -80, and OnCalculate fills one index at a time from the period's highest high and lowest low.
 */
using System;
using System.Drawing;
using IndicatorInterfaceCSharp;

namespace WPR
{
    public class WPR : IndicatorInterface
    {
        public int WPRPeriod;
        public Applied_Price ApplytoPriceParameter = Applied_Price.PRICE_CLOSE;

        public IndicatorBuffer WPRBuffer;

        public override void OnInit()
        {
            SetIndicatorShortName("Williams Percent Range");

            Indicator_Separate_Window = true;

            SetIndexBuffer(0, WPRBuffer);
            SetIndexStyle(
                0,
                DrawingStyle.DRAW_LINE,
                Color.Red,
                LineStyle.STYLE_SOLID,
                1
            );
            SetIndexLabel(0, "%R");

            SetLevel(-20, Color.DarkGray, LineStyle.STYLE_DOT, 1);
            SetLevel(-80, Color.DarkGray, LineStyle.STYLE_DOT, 1);
        }

        public override void OnCalculate(int index)
        {
            double highestHigh, lowestLow;
            highestHigh = Highest(
                Symbol(),
                Period(),
                Series.MODE_HIGH,
                WPRPeriod,
                index
            );
            lowestLow = Lowest(
                Symbol(),
                Period(),
                Series.MODE_LOW,
                WPRPeriod,
                index
            );
            // A flat range would divide by zero, so it yields 0; otherwise a price inside the
            // range maps from -100 at the low to 0 at the high, e.g. high 110, low 100, price 105
            // gives -100*5/10 = -50.
            if (highestHigh - lowestLow == 0)
                WPRBuffer[index] = 0;
            else
                WPRBuffer[index] =
                    -100
                    * (highestHigh
                        - GetAppliedPrice(
                            Symbol(),
                            Period(),
                            index,
                            ApplytoPriceParameter
                        ))
                    / (highestHigh - lowestLow);
        }

        public WPR()
        {
            WPRPeriod = 14;
            WPRBuffer = new IndicatorBuffer();
        }
    }
}
