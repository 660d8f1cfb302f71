/*
 * Converts a list of X/Y pairs into a nested LISP list, e.g. [(1,2),(3,4)] becomes ((1.0 2.0) (3.0
 * 4.0)); an empty input yields only the outer begin and end markers.
 */
using System.Collections.Generic;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Runtime;

namespace CadTools.GstarCad.Tasks.MTPrzTerPL.Lisp
{
    internal class LispResultConverter
    {
        public static ResultBuffer ToResultBuffer(List<(double X, double Y)> points)
        {
            ResultBuffer result = new ResultBuffer();
            result.Add(new TypedValue((int)LispDataType.ListBegin));

            foreach (var point in points)
            {
                // Each point gets its own begin/end pair, so LISP receives sublists rather than
                // one flat run of numbers.
                result.Add(new TypedValue((int)LispDataType.ListBegin));
                result.Add(new TypedValue((int)LispDataType.Double, point.X));
                result.Add(new TypedValue((int)LispDataType.Double, point.Y));
                result.Add(new TypedValue((int)LispDataType.ListEnd));
            }

            result.Add(new TypedValue((int)LispDataType.ListEnd));

            return result;
        }
    }
}
