/*
 * Groups the technical-analysis hooks that a script reaches through its ta field. Each one is a
 * host-assigned delegate that takes a source and a length and returns a Series.
 */
namespace PinescriptInterface
{
    public class PinescriptInterfaceTechnicalAnalysis
    {
        public delegate PinescriptInterface.Series ta_emaMethod(object series, int length);
        public ta_emaMethod ema;

        public delegate PinescriptInterface.Series ta_rsiMethod(object series, int length);
        public ta_rsiMethod rsi;

        public delegate PinescriptInterface.Series ta_smaMethod(object series, int length);
        public ta_smaMethod sma;     
    }
}
