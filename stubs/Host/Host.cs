// Stand-in for the trading platform that loads the indicator plug-ins (the real host
// program is not part of this project). It holds one chart of bars, gives the indicator
// its buffers and the calls it makes, runs OnInit and OnCalculate, and prints the lines
// as CSV instead of drawing them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using IndicatorInterfaceCSharp;
using StrategyInterfaceCSharp;

namespace Host
{
    public class Platform
    {
        public string ShortName;
        public bool SeparateWindow;
        public List<double> Levels = new List<double>();
        public SortedDictionary<int, IndicatorInterface.IndicatorBuffer> Lines = new SortedDictionary<int, IndicatorInterface.IndicatorBuffer>();
        public Dictionary<int, string> Labels = new Dictionary<int, string>();

        readonly string symbol;
        readonly IndicatorInterface.Bar[] bars;     // oldest first
        readonly List<double[]> storage = new List<double[]>();

        public Platform(string symbol, IEnumerable<IndicatorInterface.Bar> bars)
        {
            this.symbol = symbol;
            this.bars = bars.ToArray();
            Attach();
        }

        // Points the SDK's static buffer hooks at this chart's storage.
        void Attach()
        {
            IndicatorInterface.InitIndicatorBuffer = buffer =>
            {
                buffer.CreateBufferIndicator = CreateStorage;
                buffer.GetBufferCount = () => bars.Length;
                buffer.GetBufferValue = GetStorage;
                buffer.SetBufferValue = SetStorage;
            };
            StrategyInterface.InitIndicatorBuffer = buffer =>
            {
                buffer.CreateBufferIndicator = CreateStorage;
                buffer.GetBufferCount = () => bars.Length;
                buffer.GetBufferValue = GetStorage;
                buffer.SetBufferValue = SetStorage;
            };
            PinescriptInterface.PinescriptInterface.InitSeries = series =>
            {
                series.CreateSeries = CreateStorage;
                series.GetSeriesCount = () => bars.Length;
                series.GetSeriesValue = GetStorage;
                series.SetSeriesValue = SetStorage;
            };
        }

        public static Platform Load(string path)
        {
            var bars = File.ReadLines(path).Skip(1).Where(line => line.Trim() != "").Select((line, position) =>
            {
                var f = line.Split(',');
                double Price(int i) => double.Parse(f[i], CultureInfo.InvariantCulture);
                return new IndicatorInterface.Bar(Price(1), Price(2), Price(3), Price(4), int.Parse(f[5], CultureInfo.InvariantCulture),
                    DateTime.ParseExact(f[0], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), position);
            });
            return new Platform(Path.GetFileNameWithoutExtension(path), bars);
        }

        public static Type[] Indicators => typeof(IndicatorInterface).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(IndicatorInterface)) && !t.IsAbstract).OrderBy(t => t.Name).ToArray();

        // inputs sets the indicator's public fields, as the platform's properties dialog does.
        public T Run<T>(Action<T> inputs = null) where T : IndicatorInterface
        {
            return (T)Run(typeof(T), indicator => inputs?.Invoke((T)indicator));
        }

        public IndicatorInterface Run(Type type, Action<IndicatorInterface> inputs = null)
        {
            Attach();
            var indicator = (IndicatorInterface)Activator.CreateInstance(type);
            inputs?.Invoke(indicator);
            ShortName = type.Name;

            indicator.Bars = () => bars.Length;
            indicator.Symbol = () => symbol;
            indicator.Period = () => bars.Length > 1 ? (int)(bars[1].Date - bars[0].Date).TotalMinutes : 0;
            indicator.Open = index => Price(index, bar => bar.Open);
            indicator.High = index => Price(index, bar => bar.High);
            indicator.Low = index => Price(index, bar => bar.Low);
            indicator.Close = index => Price(index, bar => bar.Close);
            indicator.GetAppliedPrice = (_, _, index, price) => AppliedPrice(index, price);
            indicator.GetMA = (_, _, index, shift, period, method, price, previous) => MA(index + shift, period, method, price, previous);
            indicator.iATR = (_, _, period, index) => Window(index, period).Average(TrueRange);
            indicator.Highest = (_, _, series, count, start) => Price(Extreme(series, count, start, 1), bar => Value(bar, series));
            indicator.Lowest = (_, _, series, count, start) => Price(Extreme(series, count, start, -1), bar => Value(bar, series));
            indicator.iHighest = (_, _, series, count, start) => Extreme(series, count, start, 1);
            indicator.iLowest = (_, _, series, count, start) => Extreme(series, count, start, -1);
            indicator.SetIndicatorShortName = name => ShortName = name;
            indicator.SetIndexBuffer = (line, buffer) => { Lines[line] = buffer; return true; };
            indicator.SetIndexLabel = (line, label) => Labels[line] = label;
            // The style is ignored here, whereas the platform draws each line with the given
            // color, line style and width.
            indicator.SetIndexStyle = (line, style, color, lineStyle, width) => { };
            // Only the level value is kept here, whereas the platform draws the level with its
            // color, style and width.
            indicator.SetLevel = (value, color, lineStyle, width) => Levels.Add(value);

            indicator.OnInit();
            SeparateWindow = indicator.Indicator_Separate_Window;
            for (int index = bars.Length - 1; index >= 0; index--)
            {
                indicator.OnCalculate(index);
            }
            return indicator;
        }

        // Runs a Pine script: fills its price series from the bars and calls Calculate once.
        public T RunScript<T>() where T : PinescriptInterface.PinescriptInterface, new()
        {
            Attach();
            var script = new T();
            script.open = Fill(position => bars[position].Open);
            script.high = Fill(position => bars[position].High);
            script.low = Fill(position => bars[position].Low);
            script.close = Fill(position => bars[position].Close);
            script.bar_index = Fill(position => position);
            script.Calculate();
            return script;
        }

        PinescriptInterface.PinescriptInterface.Series Fill(Func<int, double> value)
        {
            var series = new PinescriptInterface.PinescriptInterface.Series();
            // The series was just given the newest storage: fill it, oldest bar first.
            storage[storage.Count - 1] = Enumerable.Range(0, bars.Length).Select(value).ToArray();
            return series;
        }

        public void Write(TextWriter output)
        {
            var levels = Levels.Count == 0 ? "none" : string.Join(", ", Levels.Select(Format));
            output.WriteLine($"{ShortName}; {(SeparateWindow ? "separate window" : "chart")}; levels: {levels}");
            output.WriteLine("Time," + string.Join(",", Lines.Keys.Select(line => Labels.GetValueOrDefault(line, ""))));
            for (int index = bars.Length - 1; index >= 0; index--)
            {
                var values = Lines.Values.Select(buffer => Format(buffer[index]));
                output.WriteLine(Bar(index).Date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + "," + string.Join(",", values));
            }
        }

        public static int Main(string[] args)
        {
            var type = Indicators.FirstOrDefault(t => args.Length == 2 && t.Name == args[0]);
            if (type == null)
            {
                return Fail("unknown indicator");
            }
            try
            {
                var platform = Load(args[1]);
                platform.Run(type);
                platform.Write(Console.Out);
                return 0;
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is IndexOutOfRangeException || e is UnauthorizedAccessException)
            {
                return Fail(e.Message);
            }
        }

        static int Fail(string reason)
        {
            Console.Error.WriteLine($"usage: Host <{string.Join("|", Indicators.Select(t => t.Name))}> <bars.csv>: {reason}");
            return 1;
        }

        int CreateStorage()
        {
            storage.Add(new double[bars.Length]);
            return storage.Count - 1;
        }

        double GetStorage(int buffer, int position)
        {
            return position >= 0 && position < bars.Length ? storage[buffer][position] : 0;
        }

        void SetStorage(int buffer, int position, double value)
        {
            if (position >= 0 && position < bars.Length)
            {
                storage[buffer][position] = value;
            }
        }

        // Index 0 is the newest bar; past the oldest bar there is none.
        IndicatorInterface.Bar Bar(int index)
        {
            return index >= 0 && index < bars.Length ? bars[bars.Length - index - 1] : null;
        }

        double Price(int index, Func<IndicatorInterface.Bar, double> price)
        {
            var bar = Bar(index);
            return bar == null ? 0 : price(bar);
        }

        IEnumerable<int> Window(int start, int count)
        {
            return Enumerable.Range(start, Math.Max(0, Math.Min(count, bars.Length - start)));
        }

        double AppliedPrice(int index, IndicatorInterface.Applied_Price price)
        {
            return Price(index, bar => price switch
            {
                IndicatorInterface.Applied_Price.PRICE_OPEN => bar.Open,
                IndicatorInterface.Applied_Price.PRICE_HIGH => bar.High,
                IndicatorInterface.Applied_Price.PRICE_LOW => bar.Low,
                IndicatorInterface.Applied_Price.PRICE_MEDIAN => (bar.High + bar.Low) / 2,
                IndicatorInterface.Applied_Price.PRICE_TYPICAL => (bar.High + bar.Low + bar.Close) / 3,
                IndicatorInterface.Applied_Price.PRICE_WEIGHTED => (bar.High + bar.Low + bar.Close + bar.Close) / 4,
                _ => bar.Close
            });
        }

        double MA(int index, int period, IndicatorInterface.MA_Method method, IndicatorInterface.Applied_Price price, double previous)
        {
            var window = Window(index, period).ToArray();
            if (window.Length == 0)
            {
                return 0;
            }
            double current = AppliedPrice(index, price);
            switch (method)
            {
                case IndicatorInterface.MA_Method.MODE_EMA:
                    return previous == 0 ? current : previous + 2.0 / (period + 1) * (current - previous);
                case IndicatorInterface.MA_Method.MODE_SMMA when previous != 0:
                    return (previous * (period - 1) + current) / period;
                case IndicatorInterface.MA_Method.MODE_LWMA:
                    return window.Sum(i => (period - i + index) * AppliedPrice(i, price)) / window.Sum(i => period - i + index);
            }
            // SMA, and the SMMA's first value.
            return window.Average(i => AppliedPrice(i, price));
        }

        double TrueRange(int index)
        {
            var bar = Bar(index);
            var previous = Bar(index + 1);
            return previous == null ? bar.High - bar.Low : Math.Max(bar.High, previous.Close) - Math.Min(bar.Low, previous.Close);
        }

        static double Value(IndicatorInterface.Bar bar, IndicatorInterface.Series series)
        {
            return series switch
            {
                IndicatorInterface.Series.MODE_OPEN => bar.Open,
                IndicatorInterface.Series.MODE_LOW => bar.Low,
                IndicatorInterface.Series.MODE_HIGH => bar.High,
                IndicatorInterface.Series.MODE_CLOSE => bar.Close,
                IndicatorInterface.Series.MODE_VOLUME => bar.Volume,
                _ => bar.Date.Ticks
            };
        }

        // Index of the highest (sign 1) or lowest (sign -1) bar of a window, -1 where the window is empty.
        int Extreme(IndicatorInterface.Series series, int count, int start, int sign)
        {
            int found = -1;
            foreach (int index in Window(start, count))
            {
                if (found < 0 || sign * (Value(Bar(index), series) - Value(Bar(found), series)) > 0)
                {
                    found = index;
                }
            }
            return found;
        }

        static string Format(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
