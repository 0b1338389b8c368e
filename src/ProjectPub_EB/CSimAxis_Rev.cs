using System;
using Autodesk.Revit.DB;

namespace ProjectPub_EB
{
    /// <summary>
    /// A point of a grid in plan, in millimetres.
    /// </summary>
    public class CSimPoint
    {
        public double x = 0;
        public double y = 0;

        /// <summary>
        /// The point in Revit's feet, at elevation 0.
        /// </summary>
        public XYZ ToXYZ()
        {
            return new XYZ(x / 304.8, y / 304.8, 0);
        }
    }

    /// <summary>
    /// A grid's chord in plan, from its start to its end, in millimetres.
    /// </summary>
    public class CSimLine
    {
        public double Stx = 0;
        public double Sty = 0;
        public double Endx = 0;
        public double Endy = 0;

        public CSimPoint GetPoint(bool start)
        {
            CSimPoint pt = new CSimPoint();
            pt.x = start ? Stx : Endx;
            pt.y = start ? Sty : Endy;
            return pt;
        }

        /// <summary>
        /// The Revit line in feet; z is the elevation as given.
        /// </summary>
        public Line ToLine(double z)
        {
            return Line.CreateBound(new XYZ(Stx / 304.8, Sty / 304.8, z), new XYZ(Endx / 304.8, Endy / 304.8, z));
        }
    }

    /// <summary>
    /// A grid read from a model or a CAD line: its ends, a point on it when it is an arc, and its
    /// name before and after the sync.
    /// </summary>
    public class CSimAxis_Rev
    {
        public CSimLine Axis = new CSimLine();
        public CSimPoint PtOnArc = new CSimPoint();
        public bool IsCurved = false;
        public string AxisName = null;
        public string newAxisName = null;
        public ElementId AxisId = null;
        public Grid grid = null;
        public double Radius = 0;
        public CSimPoint Center = new CSimPoint();

        /// <summary>
        /// Sets Radius and Center to those of the circle through the start, the end and PtOnArc.
        /// </summary>
        public void GetRadiusAndCenter()
        {
            double ax = Axis.Stx, ay = Axis.Sty, bx = Axis.Endx, by = Axis.Endy, cx = PtOnArc.x, cy = PtOnArc.y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
            Center = new CSimPoint();
            Center.x = (a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d;
            Center.y = (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d;
            Radius = Math.Sqrt(Math.Pow(ax - Center.x, 2) + Math.Pow(ay - Center.y, 2));
        }
    }
}
