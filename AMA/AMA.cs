using System;
using System.Drawing;
using IndicatorInterfaceCSharp;

namespace AMA
{
    public partial class AMA : IndicatorInterface
    {
        public int FastMA = 3;
        public int SlowMA = 100;
        public int AMAPeriod = 10;
        public int Shift = 0;
        public Applied_Price ApplyToPrice = Applied_Price.PRICE_CLOSE;

        public IndicatorBuffer AMABuf = new IndicatorBuffer();

        public override void OnInit()
        {
            // Set the indicator's properties.
            SetIndicatorShortName("Adaptive Moving Average (AMA)");
            Indicator_Separate_Window = false;

            // Set index buffer.
            SetIndexBuffer(0, AMABuf);
            SetIndexStyle(0, DrawingStyle.DRAW_LINE, Color.Green, LineStyle.STYLE_SOLID, 1);
            SetIndexLabel(0, "AMA");
        }

        public override void OnCalculate(int index)
        {
            // Only bars with AMAPeriod older bars are computed: with Bars() = 100 and AMAPeriod =
            // 10, index 89 is the oldest one.
            if (index + AMAPeriod >= Bars())
            {
                return;
            }

            // A zero previous value counts as no history, so the line starts at this bar's price.
            if (AMABuf[index + 1] == 0)
            {
                AMABuf[index] = GetPrice(index);
            }
            else
            {
                double ER = 0, sum = 0, SC;
                for (int i = 0; i < AMAPeriod; i++)
                {
                    sum += Math.Abs(GetPrice(index + i) - GetPrice(index + i + 1));
                }

                // sum is zero only when the window is flat; ER then drops to 0 and SC to slowCoef.
                if (sum != 0)
                    ER = Math.Abs(GetPrice(index) - GetPrice(index + AMAPeriod)) / sum;
                else
                    ER = 0;

                double fastCoef = 2.0 / (FastMA + 1);
                double slowCoef = 2.0 / (SlowMA + 1);
                SC = ER * (fastCoef - slowCoef) + slowCoef;
                // SC is squared, so with the defaults the step factor runs from about 0.0004 at ER
                // 0 to 0.25 at ER 1.
                AMABuf[index] = AMABuf[index + 1] + SC * SC * (GetPrice(index) - AMABuf[index + 1]);
            }
        }

        public double GetPrice(int index)
        {
            return GetAppliedPrice(Symbol(), Period(), index, ApplyToPrice);
        }
    }
}
