/*
 * Computes Bears Power for each bar. OnInit draws only the Bears series, as a red histogram in its
 * own window with a dotted zero level. OnCalculate stores a closing-price EMA in Buffer, then puts
 * that bar's low minus the EMA in Bears.
 */
using System.Drawing;
using IndicatorInterfaceCSharp;

namespace BearsPower
{
    /// <summary>
    /// Bears Power Indicator
    /// </summary>
    public class BearsPower : IndicatorInterface
    {
        /// <summary>
        /// EMA length in bars that is passed to GetMA.
        /// </summary>
        public int period = 13;

        /// <summary>
        /// Holds the EMA values, but it is never passed to SetIndexBuffer, so it is not drawn.
        /// </summary>
        public IndicatorInterface.IndicatorBuffer Buffer = new IndicatorInterface.IndicatorBuffer();

        public IndicatorInterface.IndicatorBuffer Bears = new IndicatorInterface.IndicatorBuffer();

        /// <summary>
        /// Initialization method
        /// </summary>
        public override void OnInit()
        {
            this.SetIndicatorShortName("Bears Power");
            this.Indicator_Separate_Window = true;

            this.SetLevel(0, Color.Gray, IndicatorInterface.LineStyle.STYLE_DOT, 1);

            this.SetIndexBuffer(0, Bears);
            this.SetIndexStyle(0, IndicatorInterface.DrawingStyle.DRAW_HISTOGRAM, Color.Red, IndicatorInterface.LineStyle.STYLE_SOLID, 1);
            this.SetIndexLabel(0, "Bears Power");
        }

        /// <summary>
        /// Calculation method
        /// </summary>
        public override void OnCalculate(int index)
        {
            // The last argument gives GetMA the EMA value already stored at index + 1.
            this.Buffer[index] = this.GetMA(
                this.Symbol(),
                this.Period(),
                index,
                0,
                this.period,
                IndicatorInterface.MA_Method.MODE_EMA,
                IndicatorInterface.Applied_Price.PRICE_CLOSE,
                Buffer[index + 1]);

            // Negative when the low is below the EMA. For example, a low of 1.2000 and an EMA of
            // 1.2050 give -0.0050, which draws below the zero level.
            Bears[index] = this.Low(index) - Buffer[index];
        }
    }
}
