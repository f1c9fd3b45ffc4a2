/*
 * Exercises the ALSAZO base and math libraries directly. It covers bit compression, file helpers,
 * enum attribute labels, array math, balloon grid resolution and angles, numeric helpers,
 * MemoryTarget save and load, a sine lookup table, Bessel J1, complex numbers, ranges and a 1-D
 * scale. Each test builds its own input and checks exact or rounded results.
 */
using System;
using System.IO;
using ALSAZO.Base.Attributes;
using ALSAZO.Base.Compression;
using ALSAZO.Base.IO;
using ALSAZO.Math;
using Xunit;

namespace EASE.Address.Tests.Library
{
    using Math = System.Math;

    public class BaseAndMathTests
    {
        /// <summary>
        /// Red carries both attributes and Blue carries none, so each lookup is tried with and
        /// without its attribute.
        /// </summary>
        private enum Colour { [LabelGUI("Bright red")] [TextKey("colour.red")] Red, Blue }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BitCompressionRoundTripsShortData(bool bDifferentiate)
        {
            short[] data = new short[100];
            // A sine of amplitude 1000 with a falling ramp stays well inside the short range,
            // which leaves room for the packed array to come out shorter, as the last assertion
            // demands.
            for (int i = 0; i < data.Length; i++) data[i] = (short)(1000 * Math.Sin(i / 7.0) - 3 * i);
            // -32768 needs as many bits as 32767.
            data[50] = short.MinValue;
            BitCompression.CompressShortArray(data, bDifferentiate, 16, out short[] packed);
            BitCompression.DecompressShortArray(packed, data.Length, bDifferentiate, 16, out short[] back);
            Assert.Equal(data, back);
            Assert.True(packed.Length < data.Length);
        }

        [Fact]
        public void FileSystemSplitsPathsAndRoundTripsBytes()
        {
            string file = Path.Combine(Path.GetTempPath(), "fs-test.bin");
            Assert.Equal(".bin", FileSystem.GetFileExtension(file, true));
            Assert.Equal("fs-test", FileSystem.GetFileNameWithoutExtension(file));
            Assert.True(FileSystem.SaveBytes(file, new byte[] { 1, 2, 3 }));
            Assert.True(FileSystem.ReadBytes(file, out byte[] bytes));
            Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
            Assert.False(FileSystem.ReadBytes(file + ".missing", out _));
            string sep = Path.DirectorySeparatorChar.ToString();
            string root = sep + "a" + sep + "b";
            // '.' resolves against the root itself, and '..' against its parent.
            Assert.Equal(root + sep + "f.txt", FileSystem.CompleteRelativePathFile("." + sep + "f.txt", root));
            Assert.Equal(sep + "a" + sep + "f.txt", FileSystem.CompleteRelativePathFile(".." + sep + "f.txt", root));
        }

        [Fact]
        public void EnumLabelsComeFromTheAttributeOrTheName()
        {
            Assert.Equal("Bright red", LabelGUIAttribute.GetEnumValue(Colour.Red));
            Assert.Equal("Blue", LabelGUIAttribute.GetEnumValue(Colour.Blue));
            Assert.Equal("colour.red", TextKeyAttribute.GetEnumValue(Colour.Red));
            Assert.ThrowsAny<Exception>(() => TextKeyAttribute.GetEnumValue(Colour.Blue));
        }

        [Fact]
        public void ArrayMathUnwrapsPhaseAndConvertsPolarToComplex()
        {
            double[] phase = { 3.0, -3.0, -2.5 };
            // The jump from 3.0 to -3.0 is -6, larger than π in size, so 2π is added: -3 + 2π = 3
            // + (2π - 6) ≈ 3.283.
            phase.UnwrapPhase();
            Assert.Equal(3.0 + (2 * Math.PI - 6.0), phase[1], 6);

            double[] mag = { 2.0, 1.0 }, phs = { Math.PI / 2, Math.PI };
            // The arrays are overwritten in place with real and imaginary parts: 2 at π/2 gives
            // (0, 2) and 1 at π gives (-1, 0). The lookup limits accuracy to three decimals.
            ArrayMath.GetRealImagFromMagPhsLookUp(mag, phs);
            Assert.Equal(0.0, mag[0], 3);
            Assert.Equal(2.0, phs[0], 3);
            Assert.Equal(-1.0, mag[1], 3);

            // A flat energy of 2 per bin averages to 2 over any band inside the data.
            double[] energy = { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
            Assert.Equal(2.0, ArrayMath.CalculateLogBandEnergy(energy, 10, 15, 55, ArrayMath.BandCalculationMethod.Mean, out bool last), 9);
            Assert.False(last);
            // Raising the fourth argument from 55 to 500 sets the out flag.
            ArrayMath.CalculateLogBandEnergy(energy, 10, 15, 500, ArrayMath.BandCalculationMethod.Mean, out last);
            Assert.True(last);
        }

        [Fact]
        public void BalloonGivesPointIndicesAndWeights()
        {
            var res = new Balloon.ResolutionDescriptor(Balloon.Symmetry.None, false, 10, 10);
            // The third argument is the meridian step and the fourth the parallel step, both 10°.
            // That gives 360/10 = 36 meridians and 180/10 + 1 = 19 parallels, counting both ends.
            Assert.Equal(36, res.GetMerPoints());
            Assert.Equal(19, res.GetParPoints());
            // A return of 0 means neighbours were found. 15° lies between meridians 1 and 2 and
            // 45° between parallels 4 and 5, so point (1, 4) is among the four, whose weights sum
            // to 1.
            Assert.Equal(0, res.GetInterpolatedPoint(15 * Math.PI / 180, 45 * Math.PI / 180, out int[] points, out double[] weights));
            Assert.Equal(1.0, weights[0] + weights[1] + weights[2] + weights[3], 9);
            Assert.Contains(res.GetPointFromMerPar(1, 4), points);
            // On parallel 0, different meridians give the same point index.
            Assert.Equal(res.GetPointFromMerPar(0, 0), res.GetPointFromMerPar(5, 0));

            var front = new Balloon.ResolutionDescriptor(Balloon.Symmetry.None, true, 10, 10);
            // The front-half descriptor answers -1 for a second angle of 2.0 rad, which is past
            // π/2 ≈ 1.571.
            Assert.Equal(-1, front.GetInterpolatedPoint(0, 2.0, out _, out _));
        }

        [Fact]
        public void BalloonResolutionSavesAndLoadsThroughASegment()
        {
            var target = new MemoryTarget();
            new Balloon.ResolutionDescriptor(Balloon.Symmetry.Quarter, true, 5, 15).SaveToTarget(target);
            // The load must stop exactly where the save ended, so anything that follows in the
            // segment can be read next.
            long end = target.GetAddr();
            target.SetAddr(0);
            var back = new Balloon.ResolutionDescriptor();
            Assert.Equal(0, back.LoadFromSource(target));
            Assert.Equal(end, target.GetAddr());
            Assert.Equal(Balloon.Symmetry.Quarter, back.Symmetry);
            Assert.True(back.FrontHalfOnly);
            Assert.Equal(15, back.ParRes);
        }

        [Fact]
        public void ThetaPhiFollowTheTurnOfTheAxes()
        {
            // -y, even at length 2, gives θ = 0; +z gives θ = φ = π/2.
            Balloon.GetThetaPhi(new double[] { 0, -2, 0 }, new double[] { 0, 0, 0 }, out double theta, out double phi);
            Assert.Equal(0, theta, 9);
            Balloon.GetThetaPhi(new double[] { 0, 0, 1 }, new double[] { 0, 0, 0 }, out theta, out phi);
            Assert.Equal(Math.PI / 2, theta, 9);
            Assert.Equal(Math.PI / 2, phi, 9);
            // Turned by 90 degrees about the vertical axis, +z seen from the turned frame lies on x.
            Balloon.GetThetaPhi(new double[] { 0, 0, 1 }, new double[] { Math.PI / 2, 0, 0 }, out theta, out phi);
            Assert.Equal(Math.PI / 2, theta, 9);
            Assert.True(Math.Abs(phi) < 1e-9 || Math.Abs(phi - Math.PI) < 1e-9);
        }

        [Fact]
        public void BaseWrapsClampsAndTakesSafeArcCosine()
        {
            // 4 wraps by one full turn into [-π, π], while 1.0 is already inside.
            Assert.Equal(4 - 2 * Math.PI, ALSAZO.Math.Base.NormalizeSymmetric(4, Math.PI), 12);
            Assert.Equal(1.0, ALSAZO.Math.Base.NormalizeSymmetric(1.0, Math.PI), 12);
            Assert.Equal(1e-9, ALSAZO.Math.Base.EnforceLimits(0, 1e-9, 1e9));
            // Slightly above 1, where Math.Acos would give NaN, the result is 0.
            Assert.Equal(0.0, ALSAZO.Math.Base.AcosSafe(1.0000001));
        }

        [Fact]
        public void VectorAndAnglesSaveAndLoad()
        {
            var target = new MemoryTarget();
            new Vector3D(1, 2, 3).SaveToTarget(target);
            new Angles3D(0.1, 0.2, 0.3).SaveToTarget(target);
            target.SetAddr(0);
            var v = new Vector3D();
            var a = new Angles3D();
            // Loads must run in the order of the saves, since both objects share one address
            // stream.
            v.LoadFromSource(target);
            a.LoadFromSource(target);
            Assert.True(v == new Vector3D(1, 2, 3));
            Assert.Equal(0.3, a[2]);
        }

        [Fact]
        public void FunctionsGiveSineTableAndBessel()
        {
            var sin = new SinLookUpTableFloat(1e-4);
            // -7.0 checks that negative angles beyond a full turn wrap into the table.
            Assert.Equal(Math.Sin(1.0), sin.Sin(1.0), 3);
            Assert.Equal(Math.Sin(-7.0), sin.Sin(-7.0), 3);
            Assert.Equal(0.44005058574, Functions.BesselJ1(1.0), 6);
            Assert.Equal(0.0, Functions.BesselJ1(0.0), 9);
            // J1 is odd on both sides of |x| = 8.
            Assert.Equal(-0.44005058574, Functions.BesselJ1(-1.0), 6);
            Assert.Equal(-0.04347274617, Functions.BesselJ1(-10.0), 6);
        }
        [Fact]
        public void ComplexArithmeticAndPolarForm()
        {
            // (1 + 2i)(3 - i) = 5 + 5i, and dividing by i gives 5 - 5i.
            var q = new ComplexD(1, 2) * new ComplexD(3, -1) / new ComplexD(0, 1);
            Assert.Equal(5.0, q.Real, 12);
            Assert.Equal(-5.0, q.Imag, 12);
            var c = new ComplexD();
            // 20 dB is a magnitude of 10^(20/20) = 10, and phase π puts it on the negative real
            // axis.
            c.SetLvlPhs(20, Math.PI);
            Assert.Equal(-10.0, c.Real, 9);
            Assert.Equal(10.0, c.Magnitude, 9);
        }

        [Fact]
        public void RangesMergeAndScalesMapBothWays()
        {
            var multi = new MultiSectionRange(0, 1);
            // [0, 1] and [0.5, 2] overlap and merge into [0, 2], while [5, 6] stays apart, so 3
            // falls in the gap.
            multi.AddRange(0.5, 2);
            multi.AddRange(5, 6);
            Assert.True(multi.Includes(1.5));
            Assert.False(multi.Includes(3));
            Assert.True(multi.GetBoundaries(out double first, out double last));
            Assert.Equal(0.0, first);
            Assert.Equal(6.0, last);
            Assert.True(new Range(1, 2).IsIncluded(0, 3));

            var scale = new Scale1D(0, 10, 100, 200);
            Assert.Equal(200.0, scale.RealCoordFromVirtual(5), 9);
            Assert.Equal(5.0, scale.VirtualCoordFromReal(200), 9);
        }
    }
}
