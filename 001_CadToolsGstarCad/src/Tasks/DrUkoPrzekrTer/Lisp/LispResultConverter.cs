using Gssoft.Gscad.DatabaseServices;
using System;
using System.Collections.Generic;

namespace CadTools.GstarCad.Tasks.DrUkoPrzekrTer.Lisp
{
    /// <summary>
    /// Converts results to LISP ResultBuffer format
    /// Specific implementation for GstarCAD LISP integration
    /// </summary>
    internal class LispResultConverter
    {
        /// <summary>
        /// Convert profile points to LISP ResultBuffer
        /// </summary>
        /// <param name="points">Points to convert</param>
        /// <returns>LISP-compatible ResultBuffer</returns>
        public static ResultBuffer ToResultBuffer(List<(double X,double Y)> points)
        {
            // Builds one outer list with a two-element sublist per point, so for points (1,2) and
            // (3,4) the result reads as ((1.0 2.0) (3.0 4.0)).
            var buffer = new ResultBuffer();

            // Start list
            buffer.Add(new TypedValue(5016));  // Start list

            // An empty input still yields the two outer list markers, which reads as an empty
            // list.
            foreach (var p in points)
            {
                // Point as nested list
                buffer.Add(new TypedValue(5016));   // Start point list
                // Code 5001 marks a real, so both coordinates go back as doubles.
                buffer.Add(new TypedValue(5001, p.X));
                buffer.Add(new TypedValue(5001, p.Y));
                buffer.Add(new TypedValue(5017));   // End point list
            }

            // End list
            buffer.Add(new TypedValue(5017));  // End list

            return buffer;
        }
    }
}
