/*
 * Defines the abstract base that a translated script derives from. The host assigns the delegate
 * fields (indicator, the input_* family, plot and the ta helpers) and the price Series, then calls
 * Calculate, which the script implements using only those members. Every Series reads and writes
 * its values through delegates that the static InitSeries callback installs, so storage lives on
 * the host side and each Series holds just the integer index the host hands back. InitSeries must
 * be assigned before the first Series is constructed, including any Series built by operator +.
 */
using System;

namespace PinescriptInterface
{
    public abstract class PinescriptInterface
    {
        /// <summary>
        /// Every Series constructor calls this with the new instance, so the host can fill in its
        /// four storage delegates before CreateSeries is invoked on it.
        /// </summary>
        public delegate void InitSeriesMethod(Series Buffer);

        /// <summary>
        /// Indicator Method
        /// </summary>
        public indicatorMethod indicator;

        /// <summary>
        /// Like the typed input_* fields below, this generic hook returns whatever value the host
        /// supplies, boxed as object, so the script has to cast it before use.
        /// </summary>
        public inputMethod input;

        public input_BoolMethod input_bool;

        public input_ColorMethod input_color;

        public input_FloatMethod input_float;

        public input_IntMethod input_int;

        public input_PriceMethod input_price;

        public input_SessionMethod input_session;

        public input_SourceMethod input_source;

        public input_StringMethod input_string;

        public input_SymbolMethod input_symbol;

        public input_Text_AreaMethod input_text_area;

        public input_TimeMethod input_time;

        public input_TimeframeMethod input_timeframe;

        /// <summary>
        /// Passes a Series to the host for drawing. The color parameter can only default to null
        /// because color is a class, and a reference-type optional parameter cannot take a non-null
        /// constant.
        /// </summary>
        public plotMethod plot;

        /// <summary>
        /// These price and bar-index series are not initialized here, so they stay null until the
        /// host assigns them.
        /// </summary>
        public Series open;
        public Series high;
        public Series low;
        public Series close;
        public Series bar_index;
        /// <summary>
        /// This instance is created along with the script, but its ema, rsi and sma delegates stay
        /// null until the host assigns them.
        /// </summary>
        public PinescriptInterfaceTechnicalAnalysis ta = new PinescriptInterfaceTechnicalAnalysis();

        /// <summary>
        /// One static callback is shared by every Series of every script instance. If it is null,
        /// any Series construction throws NullReferenceException.
        /// </summary>
        public static InitSeriesMethod InitSeries;

        protected PinescriptInterface()
        {
        }

        public abstract void Calculate();

        public delegate void indicatorMethod(
            string title,
            string shorttitle = "",
            bool overlay = false,
            string format = "",
            int precision = 0,
            scale_type scale = scale_type.left,
            int max_bars_back = 0,
            string timeframe = "",
            bool timeframe_gaps = true,
            bool explicit_plot_zorder = false,
            int max_lines_count = 50,
            int max_labels_count = 50,
            int max_boxes_count = 50
        );

        public delegate object inputMethod(
            object defval,
            string title,
            string tooltip = "",
            string inline = "",
            string group = "",
            plot_display display = plot_display.none
        );

        public delegate object input_BoolMethod(
            bool defval,
            string title,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate object input_ColorMethod(
            color defval,
            string title,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate object input_FloatMethod(
            float defval,
            string title,
            float minval = 0,
            float maxval = 0,
            float step = 1.0f,
            object options = null,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate object input_IntMethod(
            int defval,
            string title,
            int minval = 0,
            int maxval = 0,
            int step = 1,
            object options = null,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate object input_PriceMethod(
            float defval,
            string title,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate object input_SessionMethod(
            string defval,
            string title,
            object options = null,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate object input_SourceMethod(
            object defval,
            string title,
            string tooltip = "",
            string inline = "",
            string group = "",
            plot_display display = plot_display.none
        );

        public delegate object input_StringMethod(
            string defval,
            string title,
            object options = null,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate object input_SymbolMethod(
            string defval,
            string title,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate object input_Text_AreaMethod(
            string defval,
            string title,
            string tooltip = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate object input_TimeMethod(
            int defval,
            string title,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        /// <summary>
        /// Unlike the other input signatures, options has no default here, so callers must pass it
        /// explicitly, even as null.
        /// </summary>
        public delegate object input_TimeframeMethod(
            string defval,
            string title,
            object options,
            string tooltip = "",
            string inline = "",
            string group = "",
            bool confirm = false,
            plot_display display = plot_display.none
        );

        public delegate void plotMethod(
            Series series,
            string title = "",
            color color = null,
            int linewidth = 1,
            plot_style style = plot_style.style_line,
            bool trackprice = false,
            float histbase = 0,
            int offset = 0,
            bool join = false,
            bool editable = true,
            int show_last = 0,
            plot_display display = plot_display.none
        );

        /// <summary>
        /// Acts as a handle onto host-owned data. The object stores no values itself, only the
        /// index returned by CreateSeries, and every read and write goes through the delegates
        /// installed by InitSeries.
        /// </summary>
        public class Series
        {
            public delegate int CreateSeriesMethod();
            public CreateSeriesMethod CreateSeries;

            public delegate int GetSeriesCountMethod();
            public GetSeriesCountMethod GetSeriesCount;

            public delegate double GetSeriesValueMethod(
                int IndicatorBufferIndex,
                int Index
            );

            public GetSeriesValueMethod GetSeriesValue;

            public delegate void SetSeriesValueMethod(
                int IndicatorBufferIndex,
                int Index,
                double Value
            );

            public SetSeriesValueMethod SetSeriesValue;

            Type SeriesType;
            /// <summary>
            /// Set once in the constructor, this index is the first argument of every
            /// GetSeriesValue and SetSeriesValue call. It selects which host buffer each access
            /// targets.
            /// </summary>
            int SeriesIndex { get; }

            /// <summary>
            /// The indexer is read-only from outside. Here i counts back from the newest element,
            /// so this[0] is the latest value and this[1] the one before it.
            /// </summary>
            public double this[int i]
            {
                get => get(i);
            }

            /// <summary>
            /// InitSeries runs first so the host can assign CreateSeries and the other delegates on
            /// this instance. The index that CreateSeries then returns is kept for the object's
            /// lifetime.
            /// </summary>
            public Series()
            {
                InitSeries(this);
                SeriesIndex = CreateSeries();
            }

            double get(int Index)
            {
                // Converts a look-back offset into a storage position counted from the front. For
                // example, with 10 stored values, offset 0 maps to position 9 and offset 2 maps to
                // position 7.
                Index = GetSeriesCount() - Index - 1;
                return GetSeriesValue(SeriesIndex, Index);
            }

            void set(int Index, double Value)
            {
                // Uses the same reversal as get, so set(i, v) and get(i) address the same element.
                // This setter is private, and within this class only operator + calls it.
                Index = GetSeriesCount() - Index - 1;
                SetSeriesValue(SeriesIndex, Index, Value);
            }

            /// <summary>
            /// Builds a third Series instead of changing either operand, and the result goes
            /// through InitSeries and CreateSeries like any other Series.
            /// </summary>
            public static Series operator +(Series Series1, Series Series2)
            {
                var Sum = new Series();
                // The loop bound comes from the new series' own count. Each offset i is read from
                // both operands at the same look-back position and summed, so Series1[0]=3 and
                // Series2[0]=4 give Sum[0]=7.
                for (int i = 0; i < Sum.GetSeriesCount(); i++)
                {
                    Sum.set(i, Series1[i] + Series2[i]);
                }
                return Sum;
            }
        }

        /// <summary>
        /// Every input and plot signature in this class defaults its display parameter to none.
        /// </summary>
        public enum plot_display
        {
            data_window,
            status_line,
            all,
            none
        }

        public enum plot_style
        {
            style_line,
            style_stepline,
            style_stepline_diamond,
            style_histogram,
            style_cross,
            style_area,
            style_columns,
            style_circles,
            style_linebr,
            style_areabr,
            style_steplinebr,
        }

        public enum scale_type
        {
            left,
            right,
            none
        }
    }
}
