/*
 * Adapts a GstarCAD curve to the core alignment interface. Each query first turns a distance along
 * the curve into a curve parameter, then reads either the point or the first-derivative direction
 * at that parameter.
 */
using System;
using CadTools.Core.Geometry;
using CadTools.Core.Abstractions;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;


namespace CadTools.GstarCad.Geometry;

public class GscadAlignmentGeometry : IAlignmentGeometry
{

    private readonly Curve _curve;

    public GscadAlignmentGeometry(Curve curve)
    {
        _curve = curve;
    }

    /// <summary>
    /// Core (x,y)
    /// </summary>
    public Point2 GetPointAtDistance(double distance)
    {
        double param = _curve.GetParameterAtDistance(distance);
        Point3d pt = _curve.GetPointAtParameter(param);
        return new Point2(pt.X, pt.Y);
    }


    public double GetTangentAngleAtDistance(double distance)
    {
        double param = _curve.GetParameterAtDistance(distance);
        Vector3d vec = _curve.GetFirstDerivative(param);
        // Atan2 of the derivative gives the heading in radians from the +X axis, in the range -π
        // to π; a derivative of (0,1) gives π/2.
        return Math.Atan2(vec.Y, vec.X);
    }
}
