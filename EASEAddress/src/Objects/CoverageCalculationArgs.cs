/*
 * Bundles the inputs of one coverage run: the polygon in pixel coordinates, the loudspeakers, and
 * the distance passed to each loudspeaker's CoverageRadius.
 */
namespace EASE.Address.Objects
{
    using System.Collections.Generic;
    using System.Drawing;

    public class CoverageCalculationArgs
    {
        public PointF[] PointsPixel;
        public List<Loudspeaker> Loudspeakers;
        public float Coverage;

        public CoverageCalculationArgs(PointF[] pointsPixel, List<Loudspeaker> loudspeakers, float coverage)
        {
            this.PointsPixel = pointsPixel;
            this.Loudspeakers = loudspeakers;
            this.Coverage = coverage;
        }
    }
}
