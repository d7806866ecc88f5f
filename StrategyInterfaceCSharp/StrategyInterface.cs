/*
 * Defines an abstract base for trading strategies in which the market, chart, order, account,
 * timer and indicator operations are public delegate fields that outside code assigns, and the
 * class implements none of them. A subclass overrides the empty OnInit, OnTick, OnBar and OnTimer
 * hooks and calls those delegates from inside them. The nested IndicatorBuffer gets its own
 * delegates through the static InitIndicatorBuffer hook. It exposes a series indexed from the
 * newest element backwards. The enums fix the integer codes passed through the delegates, and Bar,
 * MarketSymbol and the two attributes carry data between a strategy and its host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace StrategyInterfaceCSharp
{
    /// <summary>
    /// Abstract with a protected constructor, so only subclasses are instantiated. Invoking a
    /// delegate field that was left unassigned throws NullReferenceException, so whoever creates
    /// the subclass must fill every field the strategy calls.
    /// </summary>
    public abstract class StrategyInterface
    {
        /// <summary>
        /// The four hooks are empty virtual methods, so a strategy overrides only the ones it needs
        /// and the rest do nothing; which event calls which hook is decided by the code that drives
        /// the strategy.
        /// </summary>
        public virtual void OnInit()
        {
        }

        public virtual void OnTick()
        {
        }

        public virtual void OnBar()
        {
        }

        public virtual void OnTimer()
        {
        }

        protected StrategyInterface()
        {
        }

        /// <summary>
        /// These current-chart accessors take no symbol or timeframe, unlike the i-prefixed
        /// delegates below, which take both explicitly.
        /// </summary>
        public SymbolMethod Symbol;
        public PeriodMethod Period;
        public AskMethod Ask;
        public BidMethod Bid;
        public SpreadMethod Spread;
        public DigitsMethod Digits;
        public PointMethod Point;

        public BarsMethod Bars;
        public OpenMethod Open;
        public HighMethod High;
        public LowMethod Low;
        public CloseMethod Close;
        public TimeMethod Time;
        public VolumeMethod Volume;

        /// <summary>
        /// The timeframe parameters are int rather than Timeframe, so a caller passes a cast member
        /// such as (int)Timeframe.PERIOD_H1, which is 60.
        /// </summary>
        public iBarsMethod iBars;
        public iBarShiftMethod iBarShift;
        public iOpenMethod iOpen;
        public iHighMethod iHigh;
        public iLowMethod iLow;
        public iCloseMethod iClose;
        public iTimeMethod iTime;
        public iVolumeMethod iVolume;
        /// <summary>
        /// iHighest and iLowest return an int, while Highest and Lowest take the same arguments but
        /// return a double.
        /// </summary>
        public iHighestMethod iHighest;
        public iLowestMethod iLowest;
        public HighestMethod Highest;
        public LowestMethod Lowest;

        /// <summary>
        /// Holds no values itself, only the index the host returned; every read and write goes
        /// through delegates that the static InitIndicatorBuffer hook assigns.
        /// </summary>
        public class IndicatorBuffer
        {
            public delegate int CreateBufferIndicatorMethod();
            public delegate double GetBufferValueMethod(int IndicatorBufferIndex, int Index);

            public delegate void SetBufferValueMethod(int IndicatorBufferIndex, int Index, double Value);

            public delegate int GetBufferCountMethod();

            public CreateBufferIndicatorMethod CreateBufferIndicator;
            public GetBufferValueMethod GetBufferValue;

            public SetBufferValueMethod SetBufferValue;
            public GetBufferCountMethod GetBufferCount;
            public int BufferIndex { get; }

            /// <summary>
            /// The indexer only forwards to get and set, which translate the index before calling
            /// the host delegates.
            /// </summary>
            public double this[int i]
            {
                get { return get(i); }
                set { set(i, value); }
            }

            /// <summary>
            /// Order matters here. InitIndicatorBuffer must set CreateBufferIndicator and the other
            /// three delegates before the next line calls it. InitIndicatorBuffer itself must be
            /// assigned before any buffer is constructed, or construction throws
            /// NullReferenceException.
            /// </summary>
            public IndicatorBuffer()
            {
                InitIndicatorBuffer(this);
                // BufferIndex is get-only, so this constructor is the only place it is set; every
                // later read and write passes it on to the host.
                BufferIndex = CreateBufferIndicator();
            }

            private double get(int Index)
            {
                // Reverses the index against the count read at this moment: with a count of 100,
                // index 0 maps to 99 and index 99 maps to 0. No range check is made, so an index
                // at or above the count reaches GetBufferValue as a negative number.
                Index = GetBufferCount() - Index - 1; // Inverse
                return GetBufferValue(BufferIndex, Index);
            }

            private void set(int Index, double Value)
            {
                // Uses the same reversal as get, so a value written at index i reads back at index
                // i only while the count is unchanged. If the count grows by one, the same stored
                // slot is then reached at index i + 1.
                Index = GetBufferCount() - Index - 1; // Inverse
                SetBufferValue(BufferIndex, Index, Value);
            }
        }

        public SetStrategyShortNameMethod SetStrategyShortName;
        public delegate void SetStrategyShortNameMethod(string StrategyName);

        public SetStrategyDescriptionMethod SetStrategyDescription;
        public delegate void SetStrategyDescriptionMethod(string StrategyDescription);

        public ObjectCreateMethod ObjectCreate;

        /// <summary>
        /// The explicit numbers fix the codes. DRAW_LINE through DRAW_SECTION are 0 to 4, no member
        /// is 5, and DRAW_CANDLES and DRAW_NONE are 6 and 10. Reordering the first five members
        /// would change their values.
        /// </summary>
        public enum DrawingStyle
        {
            DRAW_LINE,
            DRAW_HISTOGRAM,
            DRAW_FILL,
            DRAW_ARROW,
            DRAW_SECTION,
            DRAW_CANDLES = 6,
            DRAW_NONE = 10
        }

        public enum LineStyle
        {
            STYLE_SOLID,
            STYLE_DASH,
            STYLE_DOT,
            STYLE_DASHDOT,
            STYLE_DASHDOTDOT
        }

        /// <summary>
        /// Codes start at 1 and skip 5, so default(ObjectType), which is 0, matches no member.
        /// </summary>
        public enum ObjectType
        {
            OBJ_VLINE = 1,
            OBJ_HLINE = 2,
            OBJ_SEGMENT = 3,
            OBJ_TREND = 4,
            OBJ_FIBO = 6,
            OBJ_FIBOTIMES = 7,
            OBJ_FIBOARC = 8,
            OBJ_FIBOFAN = 9,
            OBJ_PITCHFORK = 10,
            OBJ_TEXT = 11,
            OBJ_LABEL = 12,
            OBJ_RECTANGLE = 13,
            OBJ_ELLIPSE = 14,
            OBJ_TRIANGLE = 15,
            OBJ_ARROW_THUMB_UP = 16,
            OBJ_ARROW_THUMB_DOWN = 17,
            OBJ_ARROW_UP = 18,
            OBJ_ARROW_DOWN = 19,
            OBJ_ARROW_STOP = 20,
            OBJ_ARROW_CHECK = 21
        }

        /// <summary>
        /// Values are sparse (0 to 8, then 15, 17, 18, 19 and 21), and these integers are what
        /// ObjectSet and ObjectGet receive.
        /// </summary>
        public enum ObjectProperty
        {
            OBJPROP_TIME1 = 0,
            OBJPROP_PRICE1 = 1,
            OBJPROP_TIME2 = 2,
            OBJPROP_PRICE2 = 3,
            OBJPROP_TIME3 = 4,
            OBJPROP_PRICE3 = 5,
            OBJPROP_COLOR = 6,
            OBJPROP_STYLE = 7,
            OBJPROP_WIDTH = 8,
            OBJPROP_FIBOLEVELS = 15,
            OBJPROP_LEVELCOLOR = 17,
            OBJPROP_LEVELSTYLE = 18,
            OBJPROP_LEVELWIDTH = 19,
            OBJPROP_FONTSIZE = 21
        }

        /// <summary>
        /// Time2, Time3 and the two later prices are optional, defaulting to null and 0, so a call
        /// may pass only a name, a type and the first time and price.
        /// </summary>
        public delegate bool ObjectCreateMethod(string ObjectName, ObjectType ObjectType,
            DateTime Time1,
            double Price1,
            DateTime? Time2 = null,
            double Price2 = 0,
            DateTime? Time3 = null,
            double Price3 = 0
        );

        public ObjectNameMethod ObjectName;
        public delegate string ObjectNameMethod(int Index);

        public ObjectDeleteMethod ObjectDelete;
        public delegate bool ObjectDeleteMethod(string ObjectName);

        public ObjectDeleteAllMethod ObjectDeleteAll;
        /// <summary>
        /// ObjectDeleteAll and ObjectTotal take a nullable type defaulting to null, which lets a
        /// caller omit the type filter; the assigned implementation decides what null selects.
        /// </summary>
        public delegate int ObjectDeleteAllMethod(ObjectType? ObjectType = null);

        public ObjectFindMethod ObjectFind;
        public delegate int ObjectFindMethod(string ObjectName);

        public ObjectSetMethod ObjectSet;
        /// <summary>
        /// Value is typed object, so the caller boxes whatever type the property needs; ObjectGet
        /// likewise returns an object the caller must cast.
        /// </summary>
        public delegate bool ObjectSetMethod(string ObjectName, ObjectProperty ObjectProperty, object Value);

        public ObjectSetTextMethod ObjectSetText;
        public delegate bool ObjectSetTextMethod(string ObjectName, string Text, int FontSize, string FontName, Color TextColor);

        public ObjectGetMethod ObjectGet;
        public delegate object ObjectGetMethod(string ObjectName, ObjectProperty ObjectProperty);

        public ObjectTotalMethod ObjectTotal;
        public delegate int ObjectTotalMethod(ObjectType? ObjectType = null);

        public OrderSendMethod OrderSend;
        /// <summary>
        /// Omitted trailing parameters default to 0, an empty string or null.
        /// </summary>
        public delegate bool OrderSendMethod(string Symbol, OrderProperty Type, double Lots, double Price = 0, int Slippage = 0, double StopLoss = 0,
            double TakeProfit = 0, string Comment = "", int MagicNumber = 0, DateTime? Expiration = null, Color? ArrowColor = null
        );

        public OrderModifyMethod OrderModify;
        /// <summary>
        /// Unlike OrderSend and OrderClose, an omitted price, stop loss or take profit defaults to
        /// -1 rather than 0 here, so an implementation can tell an omitted value from an explicit
        /// 0.
        /// </summary>
        public delegate bool OrderModifyMethod(int Ticket, double Price = -1, double StopLoss = -1, double TakeProfit = -1,
            DateTime? Expiration = null,
            Color? ArrowColor = null
        );

        public OrderCloseMethod OrderClose;
        public delegate bool OrderCloseMethod(int Ticket, double Lots = 0, double Price = 0, int slippage = 0,
            Color? ArrowColor = null
        );

        public OrderSelectMethod OrderSelect;
        public enum SelectingFlag
        {
            SELECT_BY_POS,
            SELECT_BY_TICKET
        }
        public enum SelectingTradingPool
        {
            MODE_TRADES,
            MODE_HISTORY
        }
        /// <summary>
        /// An omitted flag means SELECT_BY_TICKET (1) and an omitted pool means MODE_TRADES (0), so
        /// a bare OrderSelect(t) treats t as a ticket in the trades pool.
        /// </summary>
        public delegate bool OrderSelectMethod(int Ticket, SelectingFlag SelectionFlag = SelectingFlag.SELECT_BY_TICKET,
            SelectingTradingPool SelectionPool = SelectingTradingPool.MODE_TRADES);

        /// <summary>
        /// OrderTicket and the parameterless Order getters below take no ticket, so which order
        /// they describe depends on state held by their implementations. OrderSelect is the one
        /// delegate here that takes a selection flag and a pool.
        /// </summary>
        public OrderTicketMethod OrderTicket;
        public delegate int OrderTicketMethod();

        public OrderTypeMethod OrderType;
        /// <summary>
        /// NOT_FOUND is -1, outside the 0 to 6 range of the other codes, which gives OrderType a
        /// value distinct from every real order code.
        /// </summary>
        public enum OrderProperty
        {
            NOT_FOUND = -1,
            OP_BUY = 0,
            OP_SELL = 1,
            OP_BUYLIMIT = 2,
            OP_SELLLIMIT = 3,
            OP_BUYSTOP = 4,
            OP_SELLSTOP = 5,
            OP_DEPOSIT = 6
        }
        public delegate OrderProperty OrderTypeMethod();

        public OrderOpenPriceMethod OrderOpenPrice;
        public delegate double OrderOpenPriceMethod();

        public OrderClosePriceMethod OrderClosePrice;
        public delegate double OrderClosePriceMethod();

        public OrderCloseTimeMethod OrderCloseTime;
        public delegate DateTime OrderCloseTimeMethod();

        public OrderOpenTimeMethod OrderOpenTime;
        public delegate DateTime OrderOpenTimeMethod();

        public OrderCommentMethod OrderComment;
        public delegate string OrderCommentMethod();

        public OrderComissionMethod OrderComission;
        public delegate double OrderComissionMethod();

        public OrderDeleteMethod OrderDelete;
        public delegate bool OrderDeleteMethod(int Ticket, Color? ArrowColor = null);

        public OrderExpirationMethod OrderExpiration;
        public delegate DateTime OrderExpirationMethod();

        public OrderSymbolMethod OrderSymbol;
        public delegate string OrderSymbolMethod();

        public OrderLotsMethod OrderLots;
        public delegate double OrderLotsMethod();

        public OrderMagicNumberMethod OrderMagicNumber;
        public delegate int OrderMagicNumberMethod();

        public OrderPrintMethod OrderPrint;
        public delegate void OrderPrintMethod();

        public OrderProfitMethod OrderProfit;
        public delegate double OrderProfitMethod();

        public OrderGrowthMethod OrderGrowth;
        public delegate double OrderGrowthMethod();

        public OrdersTotalMethod OrdersTotal;
        public delegate int OrdersTotalMethod();

        public OrdersHistoryTotalMethod OrdersHistoryTotal;
        public delegate int OrdersHistoryTotalMethod();

        public OrderStopLossMethod OrderStopLoss;
        public delegate double OrderStopLossMethod();

        public OrderTakeProfitMethod OrderTakeProfit;
        public delegate double OrderTakeProfitMethod();

        public OrderSwapMethod OrderSwap;
        public delegate double OrderSwapMethod();

        public AccountBalanceMethod AccountBalance;
        public delegate double AccountBalanceMethod();

        public AccountCompanyMethod AccountCompany;
        public delegate string AccountCompanyMethod();

        public AccountCurrencyMethod AccountCurrency;
        public delegate string AccountCurrencyMethod();

        public AccountEquityMethod AccountEquity;
        public delegate double AccountEquityMethod();

        public AccountFreeMarginMethod AccountFreeMargin;
        public delegate double AccountFreeMarginMethod();

        public AccountMarginMethod AccountMargin;
        public delegate double AccountMarginMethod();

        public AccountLeverageMethod AccountLeverage;
        public delegate int AccountLeverageMethod();

        public AccountProfitMethod AccountProfit;
        public delegate double AccountProfitMethod();

        public iATRMethod iATR;

        /// <summary>
        /// Values are minutes: H4 is 4 × 60 = 240, D1 is 24 × 60 = 1440, W1 is 7 × 1440 = 10080 and
        /// MN1 is 30 × 1440 = 43200. PERIOD_CURRENT is 0, and the delegates take the int, so
        /// callers cast the member.
        /// </summary>
        public enum Timeframe
        {
            PERIOD_CURRENT = 0,
            PERIOD_M1 = 1,
            PERIOD_M5 = 5,
            PERIOD_M15 = 15,
            PERIOD_M30 = 30,
            PERIOD_H1 = 60,
            PERIOD_H4 = 240,
            PERIOD_D1 = 1440,
            PERIOD_W1 = 10080,
            PERIOD_MN1 = 43200
        }

        /// <summary>
        /// Wraps a string with implicit conversions both ways, so a MarketSymbol can be passed
        /// where a string is expected and a string literal can be assigned to a MarketSymbol.
        /// </summary>
        public class MarketSymbol
        {
            private readonly string _value;

            public MarketSymbol(string value)
            {
                _value = value;
            }

            public static implicit operator string(MarketSymbol d)
            {
                // If d is null this throws NullReferenceException, because it reads d._value
                // without a check.
                return d._value;
            }

            public static implicit operator MarketSymbol(string d)
            {
                // A null string still produces a non-null wrapper whose value is null.
                return new MarketSymbol(d);
            }
        }

        public iCustomMethod iCustom;
        public EventSetMillisecondTimerMethod EventSetMillisecondTimer;
        /// <summary>
        /// The two timer setters differ only in unit: milliseconds here, seconds in EventSetTimer.
        /// </summary>
        public delegate bool EventSetMillisecondTimerMethod(int Milliseconds);

        public EventSetTimerMethod EventSetTimer;
        public delegate bool EventSetTimerMethod(int Seconds);

        public EventKillTimerMethod EventKillTimer;
        public delegate void EventKillTimerMethod();

        public PrintMethod Print;
        public SetVisibleChartMethod SetVisibleChart;
        public PauseMethod Pause;
        public ResumeMethod Resume;

        public delegate void PrintMethod(string Message);

        public delegate void SetVisibleChartMethod(bool Visible);

        public delegate void PauseMethod();
        public delegate void ResumeMethod();

        /// <summary>
        /// Declared without AttributeUsage, so the default rules apply: it can mark any target, at
        /// most once per target. Name is set as a named argument, as in [Input(Name = "Period")].
        /// </summary>
        public class Input : Attribute
        {
            public string Name { get; set; }

            public Input() { }
        }

        public class Separator : Attribute
        {
            public string Label { get; set; } // Optional label for the separator.

            public Separator() { }
        }

        /// <summary>
        /// A plain mutable holder; the constructor copies its arguments into the public fields as
        /// given, with no check that Low ≤ Open, Close ≤ High.
        /// </summary>
        public class Bar
        {
            public double Open;
            public double High;
            public double Low;
            public double Close;
            public int Volume;
            public DateTime Date;
            public int Position;

            public Bar(
        double Open,
        double High,
        double Low,
        double Close,
        int Volume,
        DateTime Date,
        int Position)
            {
                this.Open = Open;
                this.High = High;
                this.Low = Low;
                this.Close = Close;
                this.Volume = Volume;
                this.Date = Date;
                this.Position = Position;
            }
        }
        public GetBarMethod GetBar;
        public delegate Bar GetBarMethod(int Index);

        public GetBarLastSwingHighMethod GetBarLastSwingHigh;
        /// <summary>
        /// The two swing lookups share one signature, return a Bar and take a raw int timeframe
        /// rather than the Timeframe enum.
        /// </summary>
        public delegate Bar GetBarLastSwingHighMethod(string symbol, int timeframe, int position, int count, int void_bars);

        public GetBarLastSwingLowMethod GetBarLastSwingLow;
        public delegate Bar GetBarLastSwingLowMethod(string symbol, int timeframe, int position, int count, int void_bars);

        /// <summary>
        /// Members are numbered 0 to 6 by position, and the Description strings give the formulas.
        /// For High 12, Low 6 and Close 12, median is 9, typical is 10 and weighted is (12 + 6 + 12
        /// + 12) / 4 = 10.5.
        /// </summary>
        public enum Applied_Price
        {
            [Description("Close")]
            PRICE_CLOSE,
            [Description("Open")]
            PRICE_OPEN,
            [Description("High")]
            PRICE_HIGH,
            [Description("Low")]
            PRICE_LOW,
            [Description("(High + Low)/2")]
            PRICE_MEDIAN,
            [Description("(High + Low + Close)/3")]
            PRICE_TYPICAL,
            [Description("(High + Low + Close + Close)/4")]
            PRICE_WEIGHTED
        }

        /// <summary>
        /// Numbered by position, so MODE_LOW is 1 and MODE_HIGH is 2, with low before high.
        /// Inserting or reordering members shifts the codes that iHighest, iLowest, Highest and
        /// Lowest receive.
        /// </summary>
        public enum Series
        {
            MODE_OPEN,
            MODE_LOW,
            MODE_HIGH,
            MODE_CLOSE,
            MODE_VOLUME,
            MODE_TIME
        }

        /// <summary>
        /// MODE_SMA through MODE_LWMA are 0 to 3, and the Description strings carry readable names.
        /// </summary>
        public enum MA_Method
        {
            [Description("Simple (SMA)")]
            MODE_SMA,
            [Description("Exponential (EMA)")]
            MODE_EMA,
            [Description("Smoothed (SMMA)")]
            MODE_SMMA,
            [Description("Weighted (LWMA)")]
            MODE_LWMA
        }

        public GetAppliedPriceMethod GetAppliedPrice;
        public delegate double GetAppliedPriceMethod(string Symbol, int Timeframe, int Index, Applied_Price Price);

        public GetMAMethod GetMA;
        public delegate double GetMAMethod(string SymbolName,int Timeframe, 
            int Index, int Shift, int Period, MA_Method MAMethod, Applied_Price AppliedPrice, double Previous);

        public iMAMethod iMA;
        public delegate double iMAMethod(string Symbol, int Timeframe, int Period, int MAShift, MA_Method MAMethod, Applied_Price AppliedPrice, int Index);

        /// <summary>
        /// The only static delegate, so one assignment serves every IndicatorBuffer of every
        /// strategy; the IndicatorBuffer constructor calls it before anything else.
        /// </summary>
        public static InitIndicatorBufferMethod InitIndicatorBuffer;
        public delegate void InitIndicatorBufferMethod(IndicatorBuffer Buffer);
        public delegate double HighestMethod(string Symbol, int Timeframe, Series SeriesType, int Count, int Start);
        public delegate double LowestMethod(string Symbol, int Timeframe, Series SeriesType, int Count, int Start);

        public delegate string SymbolMethod();
        public delegate int PeriodMethod();
        public delegate double AskMethod();
        public delegate double BidMethod();
        public delegate double SpreadMethod();
        public delegate double DigitsMethod();
        public delegate double PointMethod();
        public delegate int BarsMethod();
        public delegate double OpenMethod(int Index);
        public delegate double HighMethod(int Index);
        public delegate double LowMethod(int Index);
        public delegate double CloseMethod(int Index);
        public delegate DateTime TimeMethod(int Index);
        public delegate int VolumeMethod(int Index);
        public delegate int iBarsMethod(string Symbol, int Timeframe);
        public delegate int iBarShiftMethod(string Symbol, int Timeframe, DateTime Date, bool Exact);
        public delegate double iOpenMethod(string Symbol, int Timeframe, int Index);
        public delegate double iHighMethod(string Symbol, int Timeframe, int Index);
        public delegate double iLowMethod(string Symbol, int Timeframe, int Index);
        public delegate double iCloseMethod(string Symbol, int Timeframe, int Index);
        public delegate DateTime iTimeMethod(string Symbol, int Timeframe, int Index);
        public delegate int iVolumeMethod(string Symbol, int Timeframe, int Index);
        public delegate int iHighestMethod(string Symbol, int Timeframe, Series SeriesType, int Count, int Start);
        public delegate int iLowestMethod(string Symbol, int Timeframe, Series SeriesType, int Count, int Start);

        /// <summary>
        /// The indicator's own inputs go through params object[], so they can be listed after Shift
        /// without building an array.
        /// </summary>
        public delegate double iCustomMethod(string Symbol, int Timeframe,
                    string Name, int BufferIndicatorIndex, int Shift, params object[] IndicatorParameters);
        public delegate double iATRMethod(string Symbol, int Timeframe, int Period, int Index);
    }
}
