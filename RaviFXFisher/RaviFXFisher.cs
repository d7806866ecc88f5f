/*
 * Computes a RAVI-style oscillator and draws it in a separate window with two fixed trigger lines.
 * OnInit binds three plotted buffers, and OnCalculate fills all three for one bar index per call.
 * Each bar takes the gap between a fast and a slow weighted moving average of typical price,
 * scales it by a ratio of ATRs, and squashes it into the range -1 to 1.
 */
using System;
using System.Drawing;
using IndicatorInterfaceCSharp;

namespace RaviFXFisher
{
    public partial class RaviFXFisher : IndicatorInterface
    {
        public int MAfast;
        public int MAslow;
        public int MaxBars;
        /// <summary>
        /// Symmetric threshold, drawn as a line at +trigger and another at -trigger.
        /// </summary>
        public double trigger;
        public double MAValue;
        public double IFish;

        public IndicatorBuffer RAVIfxFishBuffer;
        public IndicatorBuffer LoTrigBuff;
        public IndicatorBuffer HiTrigBuff;
        public IndicatorBuffer _MaFast;
        public IndicatorBuffer _MaSlow;

        public RaviFXFisher()
        {
            MAfast = 4;
            MAslow = 49;
            trigger = 0.07d;
            MaxBars = 500;
            RAVIfxFishBuffer = new IndicatorBuffer();
            LoTrigBuff = new IndicatorBuffer();
            HiTrigBuff = new IndicatorBuffer();
            _MaFast = new IndicatorBuffer();
            _MaSlow = new IndicatorBuffer();
            MAValue = 0d;
            IFish = 0d;
        }

        public override void OnInit()
        {
            Indicator_Separate_Window = true;

            SetIndexBuffer(0, RAVIfxFishBuffer);
            SetIndexStyle(0, IndicatorInterface.DrawingStyle.DRAW_SECTION, Color.BlueViolet);
            SetIndexLabel(0, "RaviFXFisher");

            SetIndexBuffer(1, LoTrigBuff);
            SetIndexStyle(1, IndicatorInterface.DrawingStyle.DRAW_LINE, Color.Red);
            SetIndexLabel(1, "LowTrigger");

            SetIndexBuffer(2, HiTrigBuff);
            SetIndexStyle(2, IndicatorInterface.DrawingStyle.DRAW_LINE, Color.Red);
            SetIndexLabel(2, "HighTrigger");
        }

        public override void OnCalculate(int index)
        {
            // Bars with an index above MaxBars (500 by default) are skipped, which limits the work
            // to that many bars.
            if (index > MaxBars) return;

            double fast = GetMA(Symbol(), Period(), index, 0, MAfast, IndicatorInterface.MA_Method.MODE_LWMA, IndicatorInterface.Applied_Price.PRICE_TYPICAL, _MaFast[index + 1]);
            double slow = GetMA(Symbol(), Period(), index, 0, MAslow, IndicatorInterface.MA_Method.MODE_LWMA, IndicatorInterface.Applied_Price.PRICE_TYPICAL, _MaSlow[index + 1]);
            // Percent gap between the fast and slow averages, multiplied by the ratio of
            // short-period to long-period ATR. For example, fast 101 and slow 100 with equal ATRs
            // give 1.
            MAValue = 100 * (fast - slow) * iATR(Symbol(), (int)Timeframe.PERIOD_CURRENT, MAfast, index) / slow / iATR(Symbol(), (int)Timeframe.PERIOD_CURRENT, MAslow, index);
            // This equals tanh(MAValue), so the output stays strictly between -1 and 1. An MAValue
            // of 1 gives about 0.762, which is far beyond the 0.07 trigger.
            IFish = (Math.Exp(2 * MAValue) - 1) / (Math.Exp(2 * MAValue) + 1);
            RAVIfxFishBuffer[index] = IFish;
            LoTrigBuff[index] = -trigger;
            HiTrigBuff[index] = trigger;
        }
    }
}
