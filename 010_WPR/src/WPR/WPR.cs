using System;
using System.Drawing;
using IndicatorInterfaceCSharp;

namespace WPR
{
    public class WPR : IndicatorInterface
    {
        public override void OnInit()
        {
            SetIndicatorShortName("Williams Percent Range");

            Indicator_Separate_Window = true;

            SetIndexBuffer(0, WPRBuffer);
            SetIndexStyle(
                0,
                DrawingStyle.Line,
                Color.Red,
                LineStyle.Solid,
                1
            );
            SetIndexLabel(0, "%R");

            SetLevel(-20, Color.DarkGray, LineStyle.Dot, 1);
            SetLevel(-80, Color.DarkGray, LineStyle.Dot, 1);
        }

        public override void OnCalculate(int index)
        {
            double highestHigh, lowestLow;
            highestHigh = Highest(
                Symbol(),
                Period(),
                Series.High,
                WPRPeriod,
                index
            );
            lowestLow = Lowest(
                Symbol(),
                Period(),
                Series.Low,
                WPRPeriod,
                index
            );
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
