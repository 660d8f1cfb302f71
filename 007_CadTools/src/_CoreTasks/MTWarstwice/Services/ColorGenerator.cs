/*
 * Picks n values from a fixed table, spaced evenly from the start of the table. The last value
 * returned always repeats the first.
 */
using System.Collections.Generic;

namespace CadTools._CoreTasks.MTWarstwice.Services
{
    public class ColorGenerator
    {
        public List<short> GenerateColors(int n)
        {
            int[] greenIndices = {
                10, 11, 13, 17, 21, 25, 29, 33, 37, 41, 45, 49, 53, 57, 63, 67, 73, 79, 85, 91,
                97, 101, 107, 113, 119, 125, 131, 137, 143, 149, 155, 161, 167, 173, 179, 185,
                191, 197, 203, 209, 215, 221, 227, 233, 239, 245, 249
            };

            var colors = new List<short>();
            // Zero or a negative n still yields one entry.
            if (n <= 1)
            {
                colors.Add((short)greenIndices[0]);
                return colors;
            }

            int range = greenIndices.Length - 1;
            int steps = n - 1;

            for (int i = 0; i < steps; i++)
            {
                // Example: n = 3 gives steps 2 and t = 0 and 23, so positions 0, 23, then 0. The
                // final table position is never reached.
                double t = i * (range / (double)steps);
                colors.Add((short)greenIndices[(int)t]);
            }

            colors.Add((short)greenIndices[0]); // Ostatni kolor = pierwszy z listy
            return colors;
        }
    }
}
