/*
 * Computes MACD from the applied price: a fast and a slow exponential moving average, their
 * difference drawn as a histogram, and a simple average of that difference drawn as the signal
 * line. OnInit binds only the MACD and signal buffers to plots, while the two EMA buffers serve as
 * working storage. OnCalculate reads values at index+1, so bars must be calculated from Bars()-1
 * downward.
 */
using IndicatorInterfaceCSharp;
using System.Drawing;

namespace MACD
{
    public partial class MACD : IndicatorInterface
    {
        public int FastEMAPeriod;
        public int SlowEMAPeriod;
        public int SMAPeriod;
        public Applied_Price ApplyToPrice = Applied_Price.PRICE_CLOSE;

        public IndicatorBuffer FastEMA;
        public IndicatorBuffer SlowEMA;
        public IndicatorBuffer _MACD;
        public IndicatorBuffer SMA;

        public override void OnInit()
        {
            SetIndicatorShortName.Invoke("MACD");
            Indicator_Separate_Window = true;

            SetLevel.Invoke(0, Color.DarkGray, LineStyle.STYLE_DOT, 1);

            SetIndexBuffer.Invoke(0, _MACD);
            SetIndexStyle.Invoke(0, DrawingStyle.DRAW_HISTOGRAM, Color.DarkGray, LineStyle.STYLE_SOLID, 1);
            SetIndexLabel.Invoke(0, "MACD");

            SetIndexBuffer.Invoke(1, SMA);
            SetIndexStyle.Invoke(1, DrawingStyle.DRAW_LINE, Color.Red, LineStyle.STYLE_DOT, 1);
            SetIndexLabel.Invoke(1, "Signal Line");
        }

        public override void OnCalculate(int index)
        {
            // With the default FastEMAPeriod of 5, alpha is 2/6 ≈ 0.333, so each bar moves a third
            // of the way toward the new price.
            var alpha = 2.0 / (FastEMAPeriod + 1);
            // The bar at Bars()-1 has no earlier value to smooth, so the EMA starts from its
            // price.
            if (index == (Bars.Invoke() - 1))
                FastEMA[index] = GetAppliedPrice.Invoke(Symbol.Invoke(), Period.Invoke(), index, ApplyToPrice);
            else FastEMA[index] = FastEMA[index + 1] + alpha * (GetAppliedPrice.Invoke(Symbol.Invoke(), Period.Invoke(), index, ApplyToPrice) - FastEMA[index + 1]);

            alpha = 2.0 / (SlowEMAPeriod + 1);
            if (index == (Bars.Invoke() - 1))
                SlowEMA[index] = GetAppliedPrice.Invoke(Symbol.Invoke(), Period.Invoke(), index, ApplyToPrice);
            else SlowEMA[index] = SlowEMA[index + 1] + alpha * (GetAppliedPrice.Invoke(Symbol.Invoke(), Period.Invoke(), index, ApplyToPrice) - SlowEMA[index + 1]);

            _MACD[index] = FastEMA[index] - SlowEMA[index];

            var sum = 0.0;
            // With the default SMAPeriod of 3, this averages _MACD at index, index+1 and index+2.
            for (var i = index; i < index + SMAPeriod; i++)
                sum += _MACD[i];

            SMA[index] = sum / SMAPeriod;
        }

        #region indicator object constructor (tech-util reference variable init)

        public MACD()
        {
            FastEMAPeriod = 5;
            SlowEMAPeriod = 13;
            SMAPeriod = 3;

            // The buffers must exist before OnInit binds them to plot indexes.
            FastEMA = new IndicatorBuffer();
            SlowEMA = new IndicatorBuffer();
            _MACD = new IndicatorBuffer();
            SMA = new IndicatorBuffer();
        }
        #endregion
    }
}
