// Stand-in for Revit's API: points, transforms, curves and geometry containers, in feet as Revit
// keeps them, written from the add-in's calls. It is not Revit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double k) => new XYZ(a.X * k, a.Y * k, a.Z * k);
        public double DotProduct(XYZ b) => X * b.X + Y * b.Y + Z * b.Z;
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public double DistanceTo(XYZ b) => (this - b).GetLength();
        public XYZ Normalize() => this * (1 / GetLength());
        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
    }

    public class Transform
    {
        public static Transform Identity => new Transform(XYZ.Zero, new XYZ(1, 0, 0), new XYZ(0, 1, 0), new XYZ(0, 0, 1));

        /// <summary>Maps a point p to Origin + p.X·BasisX + p.Y·BasisY + p.Z·BasisZ.</summary>
        public Transform(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            Origin = origin; BasisX = basisX; BasisY = basisY; BasisZ = basisZ;
        }
        public static Transform CreateTranslation(XYZ vector) { Transform t = Identity; t.Origin = vector; return t; }
        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public XYZ OfPoint(XYZ p) => Origin + BasisX * p.X + BasisY * p.Y + BasisZ * p.Z;
    }

    public abstract class GeometryObject
    {
        public ElementId GraphicsStyleId { get; set; } = ElementId.InvalidElementId;
    }

    public abstract class Curve : GeometryObject
    {
        protected readonly XYZ[] ends;
        protected Curve(XYZ end0, XYZ end1) { ends = new[] { end0, end1 }; }
        public XYZ GetEndPoint(int index) => ends[index];
        public abstract XYZ Evaluate(double parameter, bool normalized);
    }

    public class Line : Curve
    {
        Line(XYZ end0, XYZ end1) : base(end0, end1) { }
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // Only points under 1e-9 ft apart are refused, while Revit refuses any line shorter
            // than the application's short curve tolerance, so lines that Revit rejects can pass
            // here.
            if (endpoint1.DistanceTo(endpoint2) < 1e-9)
                throw new ArgumentException("The points are too close to make a line.");
            return new Line(endpoint1, endpoint2);
        }
        public XYZ Direction => (ends[1] - ends[0]).Normalize();
        public double Length => ends[0].DistanceTo(ends[1]);
        public override XYZ Evaluate(double parameter, bool normalized) =>
            ends[0] + Direction * (normalized ? parameter * Length : parameter);
    }

    public class Arc : Curve
    {
        readonly double startAngle, sweep;

        Arc(XYZ end0, XYZ end1, XYZ center, double startAngle, double sweep) : base(end0, end1)
        {
            Center = center;
            Radius = center.DistanceTo(end0);
            this.startAngle = startAngle;
            this.sweep = sweep;
        }

        /// <summary>The arc in the XY plane from end0 to end1 through pointOnArc.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            // Only X and Y are read and the centre takes end0's Z, so the arc always lies flat,
            // while Revit builds the arc in whatever plane the three points span.
            double ax = end0.X, ay = end0.Y, bx = end1.X, by = end1.Y, cx = pointOnArc.X, cy = pointOnArc.Y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            if (Math.Abs(d) < 1e-12)
                throw new ArgumentException("The three points lie on one line.");
            double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
            XYZ center = new XYZ((a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d,
                                 (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d, end0.Z);
            double s = Angle(center, end0), e = Angle(center, end1), m = Angle(center, pointOnArc);
            double ccw = Wrap(e - s);
            double sweep = Wrap(m - s) < ccw ? ccw : ccw - 2 * Math.PI;
            return new Arc(end0, end1, center, s, sweep);
        }

        static double Angle(XYZ c, XYZ p) => Math.Atan2(p.Y - c.Y, p.X - c.X);
        static double Wrap(double a) { while (a < 0) a += 2 * Math.PI; while (a >= 2 * Math.PI) a -= 2 * Math.PI; return a; }

        public XYZ Center { get; }
        public double Radius { get; }

        public override XYZ Evaluate(double parameter, bool normalized)
        {
            double a = startAngle + (normalized ? parameter * sweep : parameter * Math.Sign(sweep));
            return new XYZ(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), Center.Z);
        }
    }

    public class PolyLine : GeometryObject
    {
        readonly List<XYZ> points;
        PolyLine(IList<XYZ> points) { this.points = points.ToList(); }
        public static PolyLine Create(IList<XYZ> coordinates) => new PolyLine(coordinates);
        public IList<XYZ> GetCoordinates() => points.ToList();
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        readonly List<GeometryObject> objects;
        public GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GeometryInstance : GeometryObject
    {
        public GeometryInstance(GeometryElement symbolGeometry, Transform transform)
        {
            SymbolGeometry = symbolGeometry;
            Transform = transform;
        }
        public GeometryElement SymbolGeometry { get; }
        public Transform Transform { get; }
    }

    /// <summary>
    /// Options carries no settings here, while Revit's Options set detail level, view and
    /// references, which change the geometry returned.
    /// </summary>
    public class Options { }

    public class Rectangle
    {
        public Rectangle(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
}
