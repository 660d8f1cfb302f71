// Stand-in for the GstarCAD .NET API (namespace Gssoft.Gscad.Runtime), part of a CAD host program.
// Written from the plug-in's calls: the LISP function attribute, the LISP type codes and the class
// record behind an ObjectId.
using System;

namespace Gssoft.Gscad.Runtime
{
    /// <summary>Marks an instance method ResultBuffer F(ResultBuffer) that LISP calls by GlobalName.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }

        public string GlobalName { get; }
    }

    /// <summary>Type codes of LISP values in a ResultBuffer.</summary>
    public enum LispDataType
    {
        Double = 5001,
        Point2d = 5002,
        Text = 5005,
        ObjectId = 5006,
        Point3d = 5009,
        Int32 = 5010,
        ListBegin = 5016,
        ListEnd = 5017,
    }

    /// <summary>The class of a drawing object, known by its DXF name (e.g. "3DFACE").</summary>
    public class RXClass
    {
        internal RXClass(string dxfName) { DxfName = dxfName; }

        public string DxfName { get; }
    }
}
