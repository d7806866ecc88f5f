using System;
using System.Linq;
using System.Drawing;
using IndicatorInterfaceCSharp;

namespace ATR
{
    public partial class ATR : IndicatorInterface
    {
        public int period;

        public IndicatorBuffer ATRBuffer;
        /// <summary>
        /// Never passed to SetIndexBuffer; it only holds each bar's true range for the average.
        /// </summary>
        public IndicatorBuffer TempBuffer;

        public override void OnInit()
        {
            // Вызов SetIndicatorShortName для 
            // задания индикатору короткого имени
            SetIndicatorShortName("Average True Range");

            // Вызов Indicator_Separate_Window для 
            // задания инициализации индикатора в отдельном окне
            Indicator_Separate_Window = true;

            // Вызов SetIndexBuffer для задания 
            // индикаторного буфера
            SetIndexBuffer(0, ATRBuffer);

            // Вызов SetIndexStyle для задания стиля отображения
            // данного буфера
            SetIndexStyle(0, DrawingStyle.DRAW_LINE, Color.Red);

            // Вызов SetIndexLabel для задания метки линии
            // данного буфера
            SetIndexLabel(0, "ATR");
        }

        public override void OnCalculate(int index)
        {
            double curHigh = High(index);
            double curLow = Low(index);

            // Расчет диапазона бара True Range
            if (index == Bars() - 1)
            {
                // The oldest bar has no previous close, so its true range is just high minus low.
                TempBuffer[index] = curHigh - curLow;
            }
            else
            {
                double prevClose = Close(index + 1);
                // Example: high 10, low 8 and previous close 11 give 11 - 8 = 3.
                TempBuffer[index] = Math.Max(curHigh, prevClose) - Math.Min(curLow, prevClose);
            }

            // Расчет Average True Range
            double sum = 0;
            // Averages period true ranges from this bar backwards, so older bars must already be
            // in TempBuffer.
            for (int j = 0; j < period; j++)
            {
                sum += TempBuffer[index + j];
            }
            ATRBuffer[index] = sum / period;
        }

        public ATR()
        {
            period = 14;
            ATRBuffer = new IndicatorBuffer();
            TempBuffer = new IndicatorBuffer();
        }
    }
}
