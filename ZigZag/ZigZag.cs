/*
 * Computes a ZigZag line over the bar series and draws it as one yellow line in the price window.
 * On the call with index 0, it finds the second turning point already stored in zz and rebuilds
 * every bar from just before it down to shift 0. For each bar it takes the lowest low and highest
 * high of a window of Depth+1 bars. Each new extreme is recorded as a candidate, and only the
 * strongest candidate in each leg is kept as a vertex. zzHPos and zzLPos store the last high and
 * low positions per bar, so a later pass can resume from them.
 */
using System;
using IndicatorInterfaceCSharp;
using System.Drawing;

namespace ZigZag
{
    public class ZigZag : IndicatorInterfaceCSharp.IndicatorInterface
    {
        /// <summary>
        /// The extreme search looks at Depth+1 bars starting at the current shift, so the default
        /// of 12 covers 13 bars.
        /// </summary>
        public int Depth = 12;

        /// <summary>
        /// A zero in zz means the bar has no turning point, and nonzero entries are the line's
        /// vertices.
        /// </summary>
        IndicatorBuffer zz = new IndicatorBuffer();
        /// <summary>
        /// zzH and zzL hold candidate highs and lows before each leg is reduced to a single vertex.
        /// </summary>
        IndicatorBuffer zzH = new IndicatorBuffer();
        IndicatorBuffer zzL = new IndicatorBuffer();
        IndicatorBuffer zzHPos = new IndicatorBuffer();
        IndicatorBuffer zzLPos = new IndicatorBuffer();

        public override void OnInit()
        {
            SetIndicatorShortName("ZigZag");
            Indicator_Separate_Window = false;
            // Only zz is bound to a drawn index. The other buffers are working storage.
            SetIndexBuffer(0, zz);
            SetIndexStyle(0, DrawingStyle.DRAW_LINE, Color.Yellow, LineStyle.STYLE_SOLID,2);
            SetIndexLabel(0, "ZigZag");
        }

        public override void OnCalculate(int index)
        {
            int ExtremumCounter, shift, back, lasthighpos, lastlowpos, res;
            double val, res1;
            double curlow, curhigh, lasthigh, lastlow;

            // With Depth 12 and 100 bars, any index from 88 upward returns at once, because a full
            // window would not fit.
            if (index + Depth >= Bars())
            {
                return;
            }
            else
            {
                if (index == 0)
                {

                    ExtremumCounter = 0;
                    int j = Bars() - 1;

                    // j stops just before the second stored vertex, so the vertex at j+1 and its
                    // saved positions are kept and everything newer is rebuilt.
                    for (shift = 0; shift < Bars(); shift++)
                    {
                        if (zz[shift] != 0.0)
                        {
                            ExtremumCounter++;
                            if (ExtremumCounter == 2) { j = shift - 1; break; }
                        }
                    }

                    // With fewer than two vertices, the rebuild starts at the last bar and both
                    // positions start there.
                    if (j == Bars() - 1)
                    {
                        lasthighpos = j;
                        lastlowpos = j;
                    }
                    else
                    {
                        lasthighpos = (int)Math.Round(zzHPos[j + 1]);
                        lastlowpos = (int)Math.Round(zzLPos[j + 1]);
                    }

                    lastlow = Low(lastlowpos);
                    lasthigh = High(lasthighpos);
                    for (shift = j; shift >= 0; shift--)
                    {
                        zz[shift] = 0.0;
                        zzH[shift] = 0.0;
                        zzL[shift] = 0.0;

                        // back and res are the positions of the window's lowest low and highest
                        // high.
                        back = iLowest(Symbol(), Period(), Series.MODE_LOW, Depth + 1, shift);

                        curlow = Low(back);

                        res = iHighest(Symbol(), Period(), Series.MODE_HIGH, Depth + 1, shift);

                        curhigh = High(res);

                        // If the low is not lower than the last one, no vertex is made and the
                        // value is only tracked.
                        if (curlow>=lastlow)
                        {
                            lastlow = curlow;
                        }
                        else
                        {
                            // When the last high lies at a larger shift, the candidates between it
                            // and back are compared. All of them are cleared from zz and only the
                            // lowest is written back. zzL[back] was just set, so val is always
                            // replaced.
                            if (lasthighpos> back)
                            {
                                zzL[back] = curlow;
                                val = double.MaxValue;
                                j = lasthighpos;

                                for (int i = lasthighpos; i >= back; i--)
                                {
                                    if (zzL[i] == 0.0)
                                    { continue;}

                                    if (zzL[i] < val)
                                    {
                                        val = zzL[i];
                                        j = i;
                                    }
                                    zz[i] = 0.0;
                                }
                                zz[j] = val;

                            }
                                lastlowpos = back;
                                lastlow = curlow;

                        }
                        
                        if (curhigh <= lasthigh)
                        {
                            lasthigh = curhigh;
                        }
                        else
                        {
                            // This mirrors the low case and keeps only the highest candidate since
                            // the last low.
                            if (lastlowpos>res)
                            {
                                zzH[res] = curhigh;
                                res1 = double.MinValue;
                                j = lastlowpos;

                                for (int i = lastlowpos; i >= res; i--)
                                {
                                    if (zzH[i] == 0.0)
                                        continue;

                                    if (zzH[i] > res1)
                                    {
                                        res1 = zzH[i];
                                        j = i;
                                    }
                                    zz[i] = 0.0;
                                }
                                zz[j] = res1;
                            }
                            lasthighpos = res;
                            lasthigh = curhigh;
                        }

                        // These saved positions are what a later pass reads back when it resumes
                        // from j+1.
                        zzHPos[shift] = lasthighpos;
                        zzLPos[shift] = lastlowpos;

                    }
                }
            }

        }
    }

}
