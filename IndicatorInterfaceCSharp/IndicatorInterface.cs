using System;
using System.Linq;
using System.Drawing;


namespace IndicatorInterfaceCSharp
{
    /// <summary>
    /// Base class for indicators. Everything the host provides reaches a subclass through the
    /// public delegate fields below. They are null until the host assigns them, and calling one
    /// earlier throws NullReferenceException. A subclass must implement OnInit and OnCalculate.
    /// </summary>
    public abstract class IndicatorInterface
    {

        /// <summary>
        /// Declared without AttributeUsage, so it may be placed on any kind of member, at most once
        /// per target, and is inherited.
        /// </summary>
        public class Input : System.Attribute
        {
            /// <summary>
            /// The name displayed in the properties of the indicator
            /// when attaching it to a chart.
            /// </summary>
            public string Name { get; set; }
        }

        public class Separator : System.Attribute
        {
            /// <summary>
            /// Label of the separator.
            /// </summary>
            public string Label { get; set; }
        }

        public class Bar
        {
            /// <summary>
            /// The parameter names match the field names, so the this qualifier is what reaches the
            /// fields; without it each line would assign a parameter to itself.
            /// </summary>
            public Bar(double Open, double High, double Low, double Close, int Volume, DateTime Date, int Position)
            {
                this.Open = Open;
                this.High = High;
                this.Low = Low;
                this.Close = Close;
                this.Volume = Volume;
                this.Date = Date;
                this.Position = Position;
            }
            public double Open;
            public double High;
            public double Low;
            public double Close;
            public int Volume;
            public DateTime Date;
            public int Position; // Index
        }

        /// <summary>
        /// Wrapper for the indicator buffers.
        /// </summary>
        public class IndicatorBuffer
        {

            public delegate int CreateBufferIndicatorMethod();
            public CreateBufferIndicatorMethod CreateBufferIndicator;
            public delegate double GetBufferValueMethod(int IndicatorBufferIndex, int Index);
            public GetBufferValueMethod GetBufferValue;
            public delegate void SetBufferValueMethod(int IndicatorBufferIndex, int Index, double Value);
            public SetBufferValueMethod SetBufferValue;
            public delegate int GetBufferCountMethod();
            public GetBufferCountMethod GetBufferCount;


            /// <summary>
            /// Constructor call internal methods to manage buffer.
            /// </summary>
            public IndicatorBuffer()
            {
                // The static hook runs first because CreateBufferIndicator is invoked on the next
                // line. The host has to assign InitIndicatorBuffer before any buffer is built, and
                // this instance's delegate fields must be set by the time it returns, or
                // construction throws NullReferenceException.
                InitIndicatorBuffer(this);
                // The returned number identifies this buffer in every later GetBufferValue and
                // SetBufferValue call.
                BufferIndex = CreateBufferIndicator();
            }

            /// <summary>
            /// Set once in the constructor and never changed, so a buffer stays bound to the same
            /// host-side index for its whole life.
            /// </summary>
            public int BufferIndex { get; }


            private double get(int Index)
            {
                // Index 0 is the last element, so the buffer is read newest-first. With a count of
                // 100, index 0 maps to 99 and index 99 maps to 0. The count is read on every
                // access, so the same index refers to a different element once the buffer grows.
                Index = GetBufferCount() - Index - 1;   // Make index relative to the last element in buffer
                return GetBufferValue(BufferIndex, Index);
            }
            private void set(int Index, double Value)
            {
                // Uses the same newest-first mapping as get, so a value written at index i reads
                // back at index i only while the count is unchanged. Callers keep i between 0 and
                // count minus 1; nothing here checks it, and the mapped index goes to
                // SetBufferValue as is.
                Index = GetBufferCount() - Index - 1;   // Make index relative to the last element in buffer
                SetBufferValue(BufferIndex, Index, Value);
            }

            public double this[int i]
            {
                get { return get(i); }
                set { set(i, value); }
            }

        } // class IndicatorBuffer


        public delegate void InitIndicatorBufferMethod(IndicatorBuffer Buffer);
        /// <summary>
        /// Static, so a single hook serves every IndicatorBuffer created in the process.
        /// </summary>
        public static InitIndicatorBufferMethod InitIndicatorBuffer;

        protected IndicatorInterface()
        {
        }

        public abstract void OnInit();
        /// <summary>
        /// Method called after each candle cycle.
        /// </summary>
        /// <param name="index">Reference to the current BackTest index.</param>
        public abstract void OnCalculate(int index);
        /// <summary>
        /// These callbacks do nothing by default, so a subclass overrides only the events it
        /// handles.
        /// </summary>
        public virtual void OnTimer() { }
        public virtual void OnChartEvent() { }
        public virtual void OnAttach() { }

        public delegate string SymbolMethod();
        public SymbolMethod Symbol;

        public bool Indicator_Separate_Window = false;

        public delegate int PeriodMethod();
        public PeriodMethod Period;
        
        public delegate double AskMethod();
        public AskMethod Ask;

        public delegate double BidMethod();
        public BidMethod Bid;

        public delegate double SpreadMethod();
        public SpreadMethod Spread;

        public delegate double DigitsMethod();
        public DigitsMethod Digits;

        public delegate double PointMethod();
        public PointMethod Point;

        public delegate int BarsMethod();
        public BarsMethod Bars;

        public delegate double OpenMethod(int Index);
        public OpenMethod Open;

        public delegate double HighMethod(int Index);
        public HighMethod High;

        public delegate double LowMethod(int Index);
        public LowMethod Low;

        public delegate double CloseMethod(int Index);
        public CloseMethod Close;

        public delegate DateTime TimeMethod(int Index);
        public TimeMethod Time;
        public delegate int VolumeMethod(int Index);
        public VolumeMethod Volume;
        /// <summary>
        /// Returns the number of bars availables for the symbol.
        /// </summary>
        public delegate int iBarsMethod(string Symbol, int Timeframe);
        public iBarsMethod iBars;

        public delegate int iBarShiftMethod(string Symbol, int Timeframe, DateTime Date, bool Exact);
        public iBarShiftMethod iBarShift;
        public delegate double iOpenMethod(string Symbol, int Timeframe, int Index);
        public iOpenMethod iOpen;
        public delegate double iHighMethod(string Symbol, int Timeframe, int Index);
        public iHighMethod iHigh;
        public delegate double iLowMethod(string Symbol, int Timeframe, int Index);
        public iLowMethod iLow;
        public delegate double iCloseMethod(string Symbol, int Timeframe, int Index);
        public iCloseMethod iClose;
        public delegate DateTime iTimeMethod(string Symbol, int Timeframe, int Index);
        public iTimeMethod iTime;
        public delegate int iVolumeMethod(string Symbol, int Timeframe, int Index);
        public iVolumeMethod iVolume;
        /// <returns>-1 if error else the index</returns>
        public delegate int iHighestMethod(string Symbol, int Timeframe, Series SeriesType, int Count, int Start);
        /// <summary>
        /// iHighest and iLowest return a bar index, or -1 on error, while Highest and Lowest below
        /// take the same parameters but return a price as a double.
        /// </summary>
        public iHighestMethod iHighest;
        public delegate int iLowestMethod(string Symbol, int Timeframe, Series SeriesType, int Count, int Start);
        public iLowestMethod iLowest;

        public delegate double HighestMethod(string Symbol, 
                                            int Timeframe, 
                                            Series SeriesType, 
                                            int Count, 
                                            int Start);

        public HighestMethod Highest;
        public delegate double LowestMethod(string Symbol, 
                                            int Timeframe,
                                            Series SeriesType,
                                            int Count,
                                            int Start);
        public LowestMethod Lowest;

        /// <summary>
        /// Sets a short name for the indicator. This name will be shown in two places:
        /// - in a context help tooltip on a chart
        /// - in a subwindow of the indicator
        /// </summary>
        /// <param name="IndicatorName">Name of the indicator</param>
        public delegate void SetIndicatorShortNameMethod(string IndicatorName);

        public SetIndicatorShortNameMethod SetIndicatorShortName;

        public delegate bool SetIndexBufferMethod(int BufferIndex, IndicatorBuffer Buffer);
        public SetIndexBufferMethod SetIndexBuffer;
        
        /// <summary>
        /// Setting the display style of a plotted indicator line.
        /// </summary>
        /// <param name="BufferIndex">Indicator line number. The index of the indicator line starts with 0 and can not exceed a value of 7 because the effect of each indicator is determined by eight buffers at most. </param>
        /// <param name="DrawingStyle">Indicator drawing style.</param>
        /// <param name="ColorStyle">Indicator line color.</param>
        /// <param name="LineStyle">Indicator line style.</param>
        /// <param name="Width">Line width. Doesn't work for DRAW_HISTOGRAM.</param>
        public delegate void SetIndexStyleMethod(int BufferIndex, 
                                                DrawingStyle DrawingStyle, 
                                                Color ColorStyle,
                                                LineStyle LineStyle = LineStyle.STYLE_SOLID,
                                                int Width = 1);
        /// <summary>
        /// Default values declared on the delegate apply when calling through this field, so
        /// SetIndexStyle(0, style, color) gets a solid line of width 1.
        /// </summary>
        public SetIndexStyleMethod SetIndexStyle;

        /// <summary>
        /// Name for the DataWindow and the indicator subwindow label.
        /// </summary>
        /// <param name="BufferIndex">Indicator line index.</param>
        /// <param name="Label">Text string.</param>
        public delegate void SetIndexLabelMethod(int BufferIndex, string Label);
        public SetIndexLabelMethod SetIndexLabel;

        /// <summary>
        /// Sets colors of the indicator line graphical styles. Supports both variants of the colors entry: as an independent set of variables and as an array. 
        /// </summary>
        public delegate void SetIndexColorsMethod(int BufferIndex, IndicatorBuffer Buffer, params Color[] Colors);
        public SetIndexColorsMethod SetIndexColors;

        /// <summary>
        /// Sets drawing shift of graphical indicator lines.
        /// </summary>
        /// <param name="BufferIndex">Index of the indicator line. The index of the indicator line starts with 0 and can not exceed a value of 7 because the effect of each indicator is determined by eight buffers at most.</param>
        /// <param name="Shift">Indicator line shift.</param>
        public delegate void SetIndexShiftMethod(int BufferIndex, int Shift);
        public SetIndexShiftMethod SetIndexShift;

        /// <summary>
        /// Sets the accuracy of displaying indicator values in a subwindow with a dynamic info.
        /// </summary>
        /// <param name="Digits">Number of digits after decimal point.</param>
        public delegate void SetIndicatorDigitsMethod(int Digits);
        public SetIndicatorDigitsMethod SetIndicatorDigits;

        /// <summary>
        /// Sets the level value for an indicator subwindow. The level line is drawn as a horizontal line of the specified style, color and width.
        /// </summary>
        /// <param name="Value">Level value.</param>
        /// <param name="ColorStyle">Line color.</param>
        /// <param name="LineStyle">Line style.</param>
        /// <param name="Width">Line size.</param>
        public delegate void SetLevelMethod(double Value, 
                                            Color? ColorStyle = null, 
                                            LineStyle LineStyle = LineStyle.STYLE_SOLID,
                                            int Width = 1);
        /// <summary>
        /// Color is a struct with no constant form, so the optional color is nullable with null as
        /// its default.
        /// </summary>
        public SetLevelMethod SetLevel;
        /// <summary>
        /// Sets the arrow symbol for drawing certain style in the specified indicator’s buffer.
        /// </summary>
        /// <param name="index">Indicator line index.</param>
        /// <param name="symbol">Arrow code</param>
        /// <param name="xoffs">Horizontal shift of arrows relatively to exact bar positions, in pixels</param>
        /// <param name="yoffs">Vertical shift of arrows relatively to exact indicator values, in pixels</param>
        public delegate void SetIndexArrowMethod(int index, int symbol, int xoffs = 0, int yoffs = 0);
        public SetIndexArrowMethod SetIndexArrow;

        public delegate bool ObjectCreateMethod(string ObjectName,
                                                ObjectType ObjectType,
                                                DateTime Time1,
                                                double Price1,
                                                DateTime? Time2 = null,
                                                double Price2 = 0,
                                                DateTime? Time3 = null,
                                                double Price3 = 0);
        /// <summary>
        /// Only the first time and price are required. The ObjectType comments say how many of the
        /// three coordinates a type uses, from one for OBJ_TEXT to three for OBJ_PITCHFORK.
        /// </summary>
        public ObjectCreateMethod ObjectCreate;

        /// <summary>
        /// Returns the name of an indicator object by its index in the list.
        /// </summary>
        public delegate string ObjectNameMethod(int Index);
        public ObjectNameMethod ObjectName;

        public delegate bool ObjectDeleteMethod(string ObjectName);
        public ObjectDeleteMethod ObjectDelete;

        /// <summary>
        /// Deletes all objects with a specified type from a chart. Subwindow number is contained in each object. If there are several subwindows, the objects from all subwindow are deleted.
        /// </summary>
        public delegate int ObjectDeleteAllMethod(ObjectType? ObjectType = null);
        public ObjectDeleteAllMethod ObjectDeleteAll;

        public delegate int ObjectFindMethod(string ObjectName);
        public ObjectFindMethod ObjectFind;

        public delegate bool ObjectSetMethod(string ObjectName, 
                                            ObjectProperty ObjectProperty,
                                            object Value);
        public ObjectSetMethod ObjectSet;

        /// <summary>
        /// Sets the description of the text object or the text of the Text object.
        /// </summary>
        public delegate bool ObjectSetTextMethod(string ObjectName,
                                                string Text,
                                                int FontSize,
                                                string FontName,
                                                Color TextColor);
        public ObjectSetTextMethod ObjectSetText;

        /// <summary>
        /// Returns the value of the corresponding object property.
        /// </summary>
        public delegate object ObjectGetMethod(string ObjectName,
                                                ObjectProperty ObjectProperty);
        public ObjectGetMethod ObjectGet;

        /// <param name="ObjectType">Object type.</param>
        public delegate int ObjectTotalMethod(ObjectType? ObjectType = null);
        public ObjectTotalMethod ObjectTotal;

        public delegate void PrintMethod(string Message);
        public PrintMethod Print;

        /// <summary>
        /// Shows/hides candlesticks in backtest charts
        /// </summary>
        /// <param name="Visible">Set to false to make candlesticks invisible.</param>
        public delegate void SetVisibleChartMethod(bool Visible);
        public SetVisibleChartMethod SetVisibleChart;

        public delegate void PauseBacktestMethod();
        public PauseBacktestMethod PauseBacktest;

        /// <param name="Index">Position of the bar respect to the current one in backtest cycle.</param>
        public delegate IndicatorInterface.Bar GetBarMethod(int Index);
        public GetBarMethod GetBar;

        /// <param name="count">-1 = unlimited</param>
        public delegate IndicatorInterface.Bar GetBarLastSwingHighMethod(string symbol,
                                                                        int timeframe,
                                                                        int position,
                                                                        int count,
                                                                        int void_bars);
        public GetBarLastSwingHighMethod GetBarLastSwingHigh;

        /// <param name="count">-1 = unlimited</param>
        public delegate IndicatorInterface.Bar GetBarLastSwingLowMethod(string symbol,
                                                                        int timeframe,
                                                                        int position,
                                                                        int count,
                                                                        int void_bars);
        public GetBarLastSwingLowMethod GetBarLastSwingLow;

        /// <summary>
        /// Applied price parameter for moving average indicator functions
        /// </summary>
        public enum Applied_Price
        {
            /// <summary>
            /// Values are explicit and the Description text is what a user sees, so reordering
            /// members does not change either.
            /// </summary>
            [System.ComponentModel.Description("Close")]
            PRICE_CLOSE = 0,        // Close price
            [System.ComponentModel.Description("Open")]
            PRICE_OPEN = 1,         // Open price
            [System.ComponentModel.Description("High")]
            PRICE_HIGH = 2,         // High price
            [System.ComponentModel.Description("Low")]
            PRICE_LOW = 3,          // Low price
            /// <summary>
            /// Worked example with High 10, Low 6, Close 9: median is 16/2 = 8, typical is 25/3 ≈
            /// 8.33, weighted is 34/4 = 8.5. Close counts twice in the weighted price.
            /// </summary>
            [System.ComponentModel.Description("(High + Low)/2")]
            PRICE_MEDIAN = 4,       // Median price, (high+low)/2
            [System.ComponentModel.Description("(High + Low + Close)/3")]
            PRICE_TYPICAL = 5,      // Typical price, (high+low+close)/3
            [System.ComponentModel.Description("(High + Low + Close + Close)/4")]
            PRICE_WEIGHTED = 6      // Weighted close price, (high+low+close+close)/4
        }

        public delegate double GetAppliedPriceMethod(string Symbol,
                                                        int Timeframe,
                                                        int Index, 
                                                        Applied_Price Price);
        public GetAppliedPriceMethod GetAppliedPrice;

        /// <summary>
        /// Moving Average
        /// </summary>
        public enum MA_Method
        {
            [System.ComponentModel.Description("Simple (SMA)")]
            MODE_SMA = 0,    // Simple moving average
            [System.ComponentModel.Description("Exponential (EMA)")]
            MODE_EMA = 1,    // Exponential moving average
            [System.ComponentModel.Description("Smoothed (SMMA)")]
            MODE_SMMA = 2,   // Smoothed moving average
            [System.ComponentModel.Description("Weighted (LWMA)")]
            MODE_LWMA = 3   // Linear weighted moving average
        }

        public delegate double GetMAMethod(string SymbolName,
                                            int Timeframe, 
                                            int Index,
                                            int Shift,
                                            int Period, 
                                            MA_Method MAMethod, 
                                            Applied_Price AppliedPrice,
                                            double Previous);
        /// <summary>
        /// GetMA takes Index third and a Shift, whereas iMA below takes Index last and an MAShift.
        /// Arguments cannot be carried between the two positionally.
        /// </summary>
        public GetMAMethod GetMA;

        public delegate double iMAMethod(string Symbol, 
                                            int Timeframe, 
                                            int Period, 
                                            int MAShift,
                                            MA_Method MAMethod, 
                                            Applied_Price AppliedPrice,
                                            int Index);
        public iMAMethod iMA;

        public delegate double iATRMethod(string Symbol, int Timeframe, int Period, int Index);
        public iATRMethod iATR;

        /// <summary>
        /// Numbering skips 5 and jumps from 6 to 10. Values are explicit, so a new style must not
        /// reuse or shift these numbers.
        /// </summary>
        public enum DrawingStyle
        {
            DRAW_LINE = 0,    // Drawing line
            DRAW_HISTOGRAM = 1, // Drawing histogram
            DRAW_FILL = 2,    // Drawing the filling between two lines. For its proper display, the buffer should contain the "EMPTY VALUE" constant.
            DRAW_ARROW = 3,   // Drawing symbol
            DRAW_SECTION = 4, // Drawing a label
            DRAW_CANDLES = 6, // Drawing candlesticks. To display correctly, four buffers are required. 
                              // Each buffer must enter the correct value. First buffer is open, 
                              // second one is high, third one is low, and the fourth one is close.
            DRAW_NONE = 10    // Not drawn.
        }

        public enum LineStyle
        {
            STYLE_SOLID = 0,          //The pen is solid.
            STYLE_DASH = 1,           //The pen is dashed.
            STYLE_DOT = 2,            //The pen is dotted..
            STYLE_DASHDOT = 3,        //The pen has alternating dashes and dots.
            STYLE_DASHDOTDOT = 4      //The pen has alternating dashes and double dots.
        }

        /// <summary>
        /// Numbering starts at 1 and skips 5. Keep the explicit values when adding types.
        /// </summary>
        public enum ObjectType
        { OBJ_VLINE = 1,               // Vertical line. Uses time part of first coordinate.
            OBJ_HLINE =  2,               // Horizontal line. Uses price part of first coordinate.
            OBJ_SEGMENT =  3,               // { Trend line. Uses 2 coordinates.
            OBJ_TREND =  4,               // { Trend line. Uses 2 coordinates. 
            OBJ_FIBO =  6,               // Fibonacci retracement. Uses 2 coordinates.
            OBJ_FIBOTIMES =  7,               // Fibonacci time zones. Uses 2 coordinates.
            OBJ_FIBOARC =  8,               // Fibonacci arcs. Uses 2 coordinates.
            OBJ_FIBOFAN =  9,               // Fibonacci fan. Uses 2 coordinates.
            OBJ_PITCHFORK = 10,               // Andrews' pitchfork. Uses 3 coordinates.
            OBJ_TEXT =  11,               // Text (arbitrary text anchored to price/time coordinates). Uses 1 coordinate.
            OBJ_LABEL = 12,               // Text label with fixed position in a window. Uses 2 coordinates: X - shift from anchor corner in pixels; Y - shift from anchor corner in pixels.
            OBJ_RECTANGLE =  13,               // Rectangle. Uses 2 coordinates.
            OBJ_ELLIPSE = 14,               // Ellipse. Uses 2 coordinates.
            OBJ_TRIANGLE = 15,               // Triangle. Uses 3 coordinates.
            OBJ_ARROW_THUMB_UP = 16,               // Thumbs up symbol. Uses 1 coordinate.
            OBJ_ARROW_THUMB_DOWN = 17,               // Thumbs down symbol. Uses 1 coordinate.
            OBJ_ARROW_UP = 18,               // Arrow up symbol. Uses 1 coordinate.
            OBJ_ARROW_DOWN = 19,               // Arrow down symbol. Uses 1 coordinate.
            OBJ_ARROW_STOP = 20,               // Stop sign symbol. Uses 1 coordinate.
            OBJ_ARROW_CHECK =  21,               // Check sign symbol. Uses 2 coordinates.
            OBJ_POSITION_TOOL = 22               // Position tool. Uses 2 coordinates.
        }

        /// <summary>
        /// ObjectSet and ObjectGet pass values as object, so the type noted beside each property is
        /// the one to box when setting and cast to when reading. The numbering has gaps; keep the
        /// explicit values.
        /// </summary>
        public enum ObjectProperty
        {
            OBJPROP_TIME1 = 0,  // datetime
            OBJPROP_PRICE1 = 1, // double
            OBJPROP_TIME2 = 2,  // datetime
            OBJPROP_PRICE2 = 3, // double
            OBJPROP_TIME3 = 4,  // datetime
            OBJPROP_PRICE3 = 5, // double
            OBJPROP_COLOR = 6,  // color
            OBJPROP_STYLE = 7,  // int (LineStyle)
            OBJPROP_WIDTH = 8,  // int
            OBJPROP_FIBOLEVELS = 15,    // int
            OBJPROP_LEVELCOLOR = 17,    // int (LineStyle)
            OBJPROP_LEVELSTYLE = 18,    // int (LineStyle)
            OBJPROP_LEVELWIDTH = 19,    // int
            OBJPROP_FONTSIZE = 21       // int
        }

        /// <summary>
        /// LOW comes before HIGH here, unlike the Open, High, Low, Close order of Bar. Map by name,
        /// not by position.
        /// </summary>
        public enum Series
        {
            MODE_OPEN = 0,
            MODE_LOW = 1,
            MODE_HIGH = 2,
            MODE_CLOSE = 3,
            MODE_VOLUME = 4,
            MODE_TIME = 5
        }

        /// <summary>
        /// Each value is the bar length in minutes: H4 is 4 × 60 = 240, D1 is 24 × 60 = 1440, W1 is
        /// 7 × 1440 = 10080, MN1 is 30 × 1440 = 43200. Timeframe parameters elsewhere are int, so
        /// these values are passed cast to int.
        /// </summary>
        public enum Timeframe
        {
            PERIOD_CURRENT = 0, // 0 = Used to indicate the current symbol timeframe
            PERIOD_M1 = 1,    // 1 minute.
            PERIOD_M5 = 5,    // 5 minutes.
            PERIOD_M15 = 15,   // 15 minutes.
            PERIOD_M30 = 30,   // 30 minutes.
            PERIOD_H1 = 60,   // 1 hour.
            PERIOD_H4 = 240,  // 4 hour.
            PERIOD_D1 = 1440,  // Daily.
            PERIOD_W1 = 10080, // Weekly.
            PERIOD_MN1 = 43200  // Monthly.
        }


        }
    }
