using System;
using System.Collections.Generic;
using System.Globalization;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using LispDataType = Gssoft.Gscad.Runtime.LispDataType;

namespace CadTools.GstarCad.Tasks.DrPopPrzekrTer.Lisp
{
    public static class LispResultConverter
    {
        /// <summary>
        /// Gives a flat sequence of (km (x z) (x z) …) lists, one after another, without an outer
        /// list around them; the points are siblings of km.
        /// </summary>
        public static ResultBuffer ToKmSectionList(List<(double km, List<(double x, double z)> Points)> data)
        {
            var rb = new ResultBuffer();

            foreach (var (km, points) in data)
            {
                // 1) Start listy pary
                rb.Add(new TypedValue((int)LispDataType.ListBegin, 0));

                // 2) km jako double
                rb.Add(new TypedValue((int)LispDataType.Double, km));

                // 3) Lista point‑par (x z)
                foreach (var (x, z) in points)
                {
                    rb.Add(new TypedValue((int)LispDataType.ListBegin, 0));
                    rb.Add(new TypedValue((int)LispDataType.Double, x));
                    rb.Add(new TypedValue((int)LispDataType.Double, z));
                    rb.Add(new TypedValue((int)LispDataType.ListEnd, 0));
                }

                // 4) End listy pary
                rb.Add(new TypedValue((int)LispDataType.ListEnd, 0));
            }

            return rb;
        }

        /// <summary>
        /// Unlike ToKmSectionList, the points are wrapped in their own list here, so each entry
        /// reads as (km ((x z) …)), and an empty section reads as (km nil).
        /// </summary>
        public static ResultBuffer ToResultBuffer(List<(double km, List<(double x, double z)> Points)> data)
        {
            var rb = new ResultBuffer();

            foreach (var entry in data)
            {
                double km = entry.km;
                var points = entry.Points;

                // Start lista pary (km, Points)
                rb.Add(new TypedValue((int)LispDataType.ListBegin));

                // km
                rb.Add(new TypedValue((int)LispDataType.Double, km));

                // Start lista punktów
                rb.Add(new TypedValue((int)LispDataType.ListBegin));

                foreach (var (x, z) in points)
                {
                    rb.Add(new TypedValue((int)LispDataType.ListBegin));
                    rb.Add(new TypedValue((int)LispDataType.Double, x));
                    rb.Add(new TypedValue((int)LispDataType.Double, z));
                    rb.Add(new TypedValue((int)LispDataType.ListEnd));
                }

                // End lista punktów
                rb.Add(new TypedValue((int)LispDataType.ListEnd));

                // End lista pary (km, Points)
                rb.Add(new TypedValue((int)LispDataType.ListEnd));
            }

            return rb;
        }

        /// <summary>
        /// Odczytuje listę liczb (double[]) z LISP‑u.
        /// Obsługuje zarówno zagnieżdżone listy jak 5016,
        /// jak i punkty 2D/3D.
        /// </summary>
        public static List<double> ReadDoubleList(TypedValue[] args, ref int index)
        {
            var result = new List<double>();

            // index must point at the argument to read; on return it points past everything that
            // was used, so the caller can read the next argument.
            var tv = args[index];

            // 1. Jeśli przyszła ramka AutoLSP jako array
            if (tv.Value is TypedValue[] arr)
            {
                foreach (var item in arr)
                    result.Add(Convert.ToDouble(item.Value));

                index++; // ramka zajęła jeden slot
                return result;
            }

            // 2. Jeśli w GstarCAD przychodzi lista jako string "(x y)"
            if (tv.Value is string s && s.StartsWith("("))
            {
                // The string is split on commas and spaces and parsed with the invariant culture, so
                // "(1.5,2)" and "(1.5 2)" give 1.5 and 2.
                var inner = s.Trim('(', ')');
                foreach (var token in inner.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    result.Add(Convert.ToDouble(token, CultureInfo.InvariantCulture));

                index++;
                return result;
            }

            // 3. Jeśli przyszła para współrzędnych
            if (tv.Value is Point2d p)
            {
                result.Add(p.X);
                result.Add(p.Y);
                index++;
                return result;
            }

            if (tv.Value is Point3d p3)
            {
                result.Add(p3.X);
                result.Add(p3.Y);
                result.Add(p3.Z);
                index++;
                return result;
            }

            // 4. Standardowe ListBegin 5016
            if (tv.TypeCode == (int)LispDataType.ListBegin)
            {
                // The loop below expects a ListEnd before the array runs out; a nested list or a
                // missing end throws on conversion or on the array index.
                index++; // pomijamy ramkę

                while (args[index].TypeCode != (int)LispDataType.ListEnd)
                {
                    result.Add(Convert.ToDouble(args[index].Value));
                    index++;
                }

                index++; // pomijamy ramkę kończącą
                return result;
            }

            // A single number that is not inside a list is rejected and does not give a
            // one-element list.
            throw new ArgumentException(
                $"Expected Lisp list but got TypeCode={tv.TypeCode} ValueType={tv.Value?.GetType()}");
        }
    }
}
