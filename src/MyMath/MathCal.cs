using System;
using ProjectPub_EB;

namespace MyMath
{
    /// <summary>
    /// Plane geometry on grid lines and points in millimetres.
    /// </summary>
    public static class MathCal
    {
        /// <summary>
        /// True when the unit directions of the two lines agree within tol, in either sense.
        /// </summary>
        public static bool IfParallel(CSimLine line1, CSimLine line2, double tol)
        {
            double l1 = Math.Sqrt(Math.Pow(line1.Endx - line1.Stx, 2) + Math.Pow(line1.Endy - line1.Sty, 2));
            double l2 = Math.Sqrt(Math.Pow(line2.Endx - line2.Stx, 2) + Math.Pow(line2.Endy - line2.Sty, 2));
            double dx1 = (line1.Endx - line1.Stx) / l1, dy1 = (line1.Endy - line1.Sty) / l1;
            double dx2 = (line2.Endx - line2.Stx) / l2, dy2 = (line2.Endy - line2.Sty) / l2;
            return (Math.Abs(dx1 - dx2) < tol && Math.Abs(dy1 - dy2) < tol) || (Math.Abs(dx1 + dx2) < tol && Math.Abs(dy1 + dy2) < tol);
        }

        /// <summary>
        /// Distance between the two lines taken as infinite: from the start of line2 to line1. A
        /// line shorter than tol counts as its start point.
        /// </summary>
        public static double CalDist(CSimLine line1, CSimLine line2, double tol)
        {
            double l1 = Math.Sqrt(Math.Pow(line1.Endx - line1.Stx, 2) + Math.Pow(line1.Endy - line1.Sty, 2));
            double l2 = Math.Sqrt(Math.Pow(line2.Endx - line2.Stx, 2) + Math.Pow(line2.Endy - line2.Sty, 2));
            if (l1 < tol)
            {
                if (l2 < tol)
                {
                    return CalDist(line1.GetPoint(true), line2.GetPoint(true));
                }
                return CalDist(line2, line1, tol);
            }
            return Math.Abs((line1.Endx - line1.Stx) * (line2.Sty - line1.Sty) - (line1.Endy - line1.Sty) * (line2.Stx - line1.Stx)) / l1;
        }

        public static double CalDist(CSimPoint point1, CSimPoint point2)
        {
            return Math.Sqrt(Math.Pow(point1.x - point2.x, 2) + Math.Pow(point1.y - point2.y, 2));
        }

        public static bool IsNumAlmostEqual(double num1, double num2, double tol)
        {
            return Math.Abs(num1 - num2) < tol;
        }
    }
}
