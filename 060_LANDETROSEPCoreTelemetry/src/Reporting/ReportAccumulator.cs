using System.Globalization;
namespace LANDETRO.SEP.Core.Telemetry.Reporting
{
    /// <summary>
    /// Report Accumulator is a static class which will be used to accumulate value types and/or string types.
    /// The usage of this class is to be able to add both of the aforementioned types and return back
    /// the result of the addition/concatenation.
    /// </summary>
    public static class ReportAccumulator
    {
        /// <summary>
        /// Given a list of parameters, attempt to parse a double type on both current and toAdd.
        /// First attempt to parse current, then attempt to parse toAdd
        /// IF the parsing succeeds, then accumulate the values toghether, and return back the
        /// result.
        /// 
        /// In the event that a ValueType cannot be extracted, then concatenate toAdd to current
        /// using the caller defined concatenator.
        /// </summary>
        /// <param name="current">The current value on the field</param>
        /// <param name="toAdd">The value to add to the current value</param>
        /// <param name="concatenator">The value that will be concatenated</param>
        /// <returns>The sum or the concatenation of the two values</returns>
        public static string Accumulate(string current, string toAdd, string concatenator)
        {
            //attempt to parse the current and toAdd parameters.
            double parsedCurrent;
            // Parsing and the written sum both use the invariant culture, so a stored sum reads
            // back the same on any machine locale.
            var parsedToAdd = 0.00;

            //Both resulting values will be stored under double TryParse(string,out double)
            //then added together.
            if (double.TryParse(current, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedCurrent) &&
                double.TryParse(toAdd, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedToAdd))
            {
                // Invariant output keeps a sum readable by a later invariant merge, such as "7.5"
                // with a dot.
                return (parsedCurrent + parsedToAdd).ToString(CultureInfo.InvariantCulture);
            }

            //If we reach this point, then we cant parse either of the values. 
            return current + concatenator + toAdd;
        }
    }
}
