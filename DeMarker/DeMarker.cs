/*
 * Computes the DeMarker oscillator for one bar per call: it stores the rise of the high and the
 * fall of the low against the bar at index+1, averages each over DeMarkerPeriod entries with
 * MAOnArray, and plots the averaged rise over the sum of both averages. The averages read entries
 * index to index+Period-1, so those entries need values already.
 */
using System;
using IndicatorInterfaceCSharp;
using System.Drawing;

namespace DeMarker
{
    public class DeMarker : IndicatorInterface
    {
        public int DeMarkerPeriod = 14;

        public IndicatorBuffer DeMarkerBuffer = new IndicatorBuffer();
        public IndicatorBuffer ExtMaxBuffer = new IndicatorBuffer();
        public IndicatorBuffer ExtMinBuffer = new IndicatorBuffer();
        public IndicatorBuffer dNUM1 = new IndicatorBuffer();
        public IndicatorBuffer dNUM2 = new IndicatorBuffer();

        public override void OnInit()
        {
            SetIndicatorShortName("DeMarker");
            Indicator_Separate_Window = true;
            SetIndexBuffer(0, DeMarkerBuffer);
            SetIndexStyle(0, DrawingStyle.DRAW_LINE, Color.DarkGreen, LineStyle.STYLE_SOLID, 1);
            SetIndexLabel(0, "DeMarker");
        }
        public override void OnCalculate(int index)
        {
            // Skips every bar until at least DeMarkerPeriod+2 bars exist.
            if (DeMarkerPeriod + 2 > Bars()) return;

            ExtMaxBuffer[index] = 0.0;
            ExtMinBuffer[index] = 0.0;

            double num = High(index) - High(index + 1);
            if (num < 0.0) num = 0.0;
            ExtMaxBuffer[index] = num;
            num = Low(index + 1) - Low(index);
            if (num < 0.0) num = 0.0;
            ExtMinBuffer[index] = num;

            dNUM1[index] = MAOnArray(ExtMaxBuffer, DeMarkerPeriod, index);
            dNUM2[index] = MAOnArray(ExtMinBuffer, DeMarkerPeriod, index);

            num = dNUM1[index] + dNUM2[index];

            // Example: averaged rise 0.3 and averaged fall 0.1 give 0.3/0.4 = 0.75; a zero sum
            // plots 0.
            if (num != 0.0) DeMarkerBuffer[index] = MAOnArray(ExtMaxBuffer, DeMarkerPeriod, index) / num;
            else DeMarkerBuffer[index] = 0.0;
        }

        public double MAOnArray(IndicatorBuffer Array, int Period, int index)
        {
            double Sum = 0.0;
            double Result = 0.0;

            // Result ends as Sum/Period; a Period of 0 skips the loop and returns 0.
            for (int i = index; i < Period + index; i++)
            {
                Sum += Array[i];
                Result = Sum / Period;
            }
            return Result;
        }
    }
}
