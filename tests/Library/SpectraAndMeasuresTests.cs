/*
 * Exercises the acoustics and signal-processing parts of the library. It covers level and
 * magnitude conversions, logarithmic band definitions and their labels, and records and sequences
 * saved and loaded through MemoryTarget. It also covers real and complex spectra with addition and
 * resampling, and room-acoustic measures such as MTF, STI, reverberation time and air loss. Most
 * tests share one read-only third-octave definition, Thirds, with 21 bands from 100 Hz and 1 kHz
 * at index 10; the 21-value arrays made by Fill match it. Expected values follow from the standard
 * formulas, often worked out in a test's own comment.
 */
using ALSAZO.Acoustic;
using ALSAZO.Acoustic.Air;
using ALSAZO.SignalProc;
using ALSAZO.SignalProc.Base;
using Xunit;
using Record = ALSAZO.SignalProc.Base.Record;
using MathL = ALSAZO.Math.Math;

namespace EASE.Address.Tests.Library
{
    public class SpectraAndMeasuresTests
    {
        /// <summary>
        /// No test changes this definition, so the band counts and indices asserted below all
        /// depend on it: 21 bands, 100 Hz at index 0, 315 Hz at index 5 and 1 kHz at index 10.
        /// </summary>
        private static readonly LogSpectrumDefinition Thirds = CLogSpectrum.GetEASE4ThirdOctaveDefinition();

        private static double[] Fill(int n, double v) { var a = new double[n]; for (int i = 0; i < n; i++) a[i] = v; return a; }

        [Fact]
        public void LevelMagnitudePowerRoundTrip()
        {
            // Magnitude 10 gives 20·log10(10) = 20 dB, and a level of 20 dB read as power gives
            // 10^(20/10) = 100.
            Assert.Equal(20.0, MathL.GetLvlFromMag(10), 12);
            Assert.Equal(100.0, MathL.GetPowFromLvl(20), 9);
            double[] a = { 0.5, 2, 10 };
            // The array overloads convert in place. Magnitude goes to level, level to power and
            // power back to magnitude, so for example 2 becomes 6.02 dB, then 4, then 2 again.
            MathL.GetLvlFromMag(a);
            MathL.GetPowFromLvl(a);
            MathL.GetMagFromPow(a);
            Assert.Equal(new[] { 0.5, 2, 10 }, a, new Near());
            double[] re = { 0, -3 }, im = { 2, 4 };
            // The outputs overwrite the inputs: (-3, 4) becomes magnitude 5 with its phase, and
            // (0, 2) keeps magnitude 2.
            MathL.GetMagPhsFromRealImag(re, im, re, im);
            Assert.Equal(5.0, re[1], 12);
            // Converting the magnitudes and phases now held in re and im back gives the original
            // real and imaginary parts.
            MathL.GetRealImagFromMagPhsFast(re, im);
            Assert.Equal(-3.0, re[1], 12);
            Assert.Equal(2.0, im[0], 12);
        }

        [Fact]
        public void ThirdOctaveBandsAndTheirIsoLabels()
        {
            Assert.Equal(21, Thirds.NumberOfBands);
            int k = Thirds.GetBandIndex(1000);
            // Counting third-octave steps from 100 Hz, 1 kHz is the tenth step.
            Assert.Equal(10, k);
            Assert.Equal(1000.0, Thirds.GetFrequency(k), 6);
            // With the unit flag the label reads "1000 Hz". The following lines show the short ISO
            // form "1.25k" for the next band and the plain nominal values "100" and "315" for
            // bands 0 and 5.
            Assert.Equal("1000 Hz", ((LogSpectrumResolution)Thirds).GetFrequencyISOLabel(k, true));
            Assert.Equal("1.25k", ((LogSpectrumResolution)Thirds).GetFrequencyISOLabel(k + 1, false, true));
            Assert.Equal("100", ((LogSpectrumResolution)Thirds).GetFrequencyISOLabel(0, false, true));
            Assert.Equal("315", ((LogSpectrumResolution)Thirds).GetFrequencyISOLabel(5, false));
            // Neighbouring bands meet exactly: the upper edge of band 3 is the lower edge of band
            // 4.
            Assert.Equal(Thirds.GetFrequencyUpper(3), Thirds.GetFrequencyLower(4), 9);
            // The standard third-octave grid has 31 bands, ten more than Thirds.
            Assert.Equal(31, CLogSpectrum.GetStandardDefinition(CLogSpectrum.ELogResolution.EThirds).NumberOfBands);
        }

        [Fact]
        public void DefinitionSavesLoadsAndComparesByValue()
        {
            var target = new MemoryTarget();
            Thirds.SaveToTarget(target);
            // Saving left the shared position at the end, so it must be rewound before loading.
            target.SetAddr(0);
            var back = new LogSpectrumDefinition(1, 1, 1);
            // A return of 0 means the load succeeded and replaced the constructor's values. The
            // definition then equals Thirds by value, but not the 31-band standard grid.
            Assert.Equal(0, back.LoadFromSource(target));
            Assert.True(back.Equals(Thirds));
            Assert.False(back.Equals(CLogSpectrum.GetStandardDefinition(CLogSpectrum.ELogResolution.EThirds)));
        }

        [Fact]
        public void RecordClipsWrapsAndRoundTripsShortData()
        {
            // The range from -1 to 1 clips the inputs, so -5 and 5 are stored as -1 and 1, and
            // only 0.5 keeps its value.
            var clip = new Record(new Record.PrecisionDescriptor(Record.Precision.Double, 1, -1, 1), 3);
            clip.SetDataDouble(new[] { -5.0, 0.5, 5.0 });
            Assert.Equal(1.0, clip.GetDataMax());
            Assert.Equal(-1.0, clip.GetDataMin());

            // The true flag wraps values into a span of width 2π, so 4 is stored as 4 - 2π ≈
            // -2.283.
            var wrap = new Record(new Record.PrecisionDescriptor(Record.Precision.Double, 1, System.Math.PI, true), 1);
            wrap.SetDataDouble(new[] { 4.0 });
            Assert.Equal(4 - 2 * System.Math.PI, wrap.GetValueDouble(0), 9);

            // Short precision with step 0.01 stores whole hundredths, so the data are first
            // rounded to hundredths to come back within the 1e-6 tolerance.
            var rec = new Record(new Record.PrecisionDescriptor(Record.Precision.Short, 0.01), 50);
            var data = new double[50];
            for (int i = 0; i < data.Length; i++) data[i] = System.Math.Round(100 * System.Math.Sin(i / 5.0)) / 100;
            rec.SetDataDouble(data);
            var target = new MemoryTarget();
            rec.SaveToTarget(target);
            target.SetAddr(0);
            // The precision is not saved: the loading record is made with the same descriptor.
            var back = new Record(new Record.PrecisionDescriptor(Record.Precision.Short, 0.01), 0);
            // The record starts empty, and loading gives it the 50 saved values.
            Assert.Equal(0, back.LoadFromSource(target));
            back.GetDataDouble(out double[] loaded);
            Assert.Equal(data, loaded, new Near());
        }

        [Fact]
        public void RealSpectrumConvertsAddsAndResamples()
        {
            var a = new TransferFunctionLs(Thirds);
            // A level of 20 dB in every band is a magnitude of 10 in every band.
            a.SetLevel(Thirds, Fill(21, 20));
            a.GetMag(out _, out double[] mag);
            Assert.Equal(10.0, mag[3], 9);

            var b = new TransferFunctionLs(Thirds);
            b.SetLevel(Thirds, Fill(21, 6));
            // Add sums magnitudes band by band: 10 + 10^(6/20) ≈ 11.995, which is about 21.58 dB.
            // The assertion allows two decimal places.
            a.Add(b);
            a.GetLevel(out _, out double[] sum);
            // Levels add as magnitudes: 10 + 2 = 12.
            Assert.Equal(MathL.GetLvlFromMag(10 + MathL.GetMagFromLvl(6)), sum[0], 2);
            // Multiplying adds the levels in dB, so each band grows by b's 6 dB.
            a.Multiply(b);
            a.GetLevel(out _, out double[] product);
            Assert.Equal(sum[0] + 6, product[0], 2);

            var standard = CLogSpectrum.GetStandardDefinition(CLogSpectrum.ELogResolution.EThirds);
            // Resamples onto the 31-band grid; index 17 there is 1 kHz, inside the range of
            // Thirds, so the flat 6 dB carries over.
            var resampled = b.Resample(standard);
            resampled.GetLevel(out LogSpectrumDefinition def, out double[] levels);
            Assert.True(def.Equals(standard));
            Assert.Equal(6.0, levels[17], 9);
        }

        [Fact]
        public void ComplexSpectrumSumsWithDelayAlignment()
        {
            var a = new ComplexTransferFunction(Thirds);
            var b = new ComplexTransferFunction(Thirds);
            // Both spectra have magnitude 1, zero phase and a 1 ms delay. With equal delays the
            // sum keeps 1 ms, and the in-phase magnitudes add to 2.
            a.SetMagPhase(Thirds, Fill(21, 1), Fill(21, 0), 0.001);
            b.SetMagPhase(Thirds, Fill(21, 1), Fill(21, 0), 0.001);
            a.Add(b);
            a.GetMagPhase(out _, out double[] mag, out _, out double delay);
            Assert.Equal(2.0, mag[5], 6);
            Assert.Equal(0.001, delay, 12);

            var c = new ComplexTransferFunction(Thirds);
            c.SetLevelPhase(Thirds, Fill(21, 0), Fill(21, 0), 0);
            // Raises the 0 dB level by 6 dB, read back at the log frequency of band 2.
            c.AddGain(6);
            Assert.Equal(6.0, c.GetLevelAtLogFreq(Thirds.GetLogFreqFromBand(2)), 6);

            // Summed as real and imaginary parts onto a target grid that is not the destination's.
            LogSpectrumDefinition target = CLogSpectrum.GetStandardDefinition(CLogSpectrum.ELogResolution.EThirds);
            // Seven bands, matching the seven-value arrays filled below.
            var octaves = new LogSpectrumDefinition(125, 1, 7);
            var d = new ComplexTransferFunction(octaves);
            d.SetMagPhase(octaves, Fill(7, 1), Fill(7, 0), 0);
            var sum = new ComplexTransferFunction(Thirds);
            // d is summed twice as real and imaginary parts onto target and written into sum,
            // which then takes target's 31-band grid rather than Thirds. Two in-phase unit
            // magnitudes give 2 at index 17, 1 kHz.
            ComplexSpectrum.CombineSpectraAddMul(new ComplexSpectrum[] { d, d }, (ComplexSpectrum[,])null, null, ComplexSequence.NativeDataType.RealImaginary, target, sum);
            sum.GetMagPhase(out LogSpectrumDefinition grid, out double[] summed, out _, out _);
            Assert.Equal(target, grid);
            Assert.Equal(31, summed.Length);
            Assert.Equal(2.0, summed[17], 6);
        }

        [Fact]
        public void DensitySpectraSumOverEachBandsWidth()
        {
            var prec = new Record.PrecisionDescriptor(Record.Precision.Double);
            var density = new DensitySpectrum(RealSequence.NativeDataType.Level, prec, Thirds);
            density.SetLevel(Thirds, Fill(21, 0));
            var sum = new SumSpectrum(RealSequence.NativeDataType.Level, prec, Thirds);
            // Each band's sum is the density times the band width, so a 0 dB density gives
            // 10·log10(width) dB; for band 10, around 1 kHz, that is about 23.6 dB.
            density.GetSumSpectrum(sum);
            sum.GetLevel(out _, out double[] levels);
            double width = Thirds.GetFrequencyUpper(10) - Thirds.GetFrequencyLower(10);
            Assert.Equal(10 * System.Math.Log10(width), levels[10], 6);

            var complex = new ComplexTransferFunction(Thirds);
            complex.SetLevelPhase(Thirds, Fill(21, 0), Fill(21, 0), 0);
            var complexSum = new SumSpectrum(RealSequence.NativeDataType.Level, prec, Thirds);
            // A complex spectrum at 0 dB must produce the same band sum as the real density at 0
            // dB.
            complex.GetSumSpectrum(complexSum);
            complexSum.GetLevel(out _, out double[] complexLevels);
            Assert.Equal(levels[10], complexLevels[10], 6);
        }

        [Fact]
        public void StatisticMtfOfADirectSoundAndAReverberantTail()
        {
            // Direct sound at 10 ms and a tail from 15 ms with T = 1 s, equal energies: at 12.5 Hz
            // |e^(iw 0.01) + k e^(iw 0.015) / (k - iw)| / 2 with k = 13.8 is 0.4886.
            var levels = new double[1, 21];
            // 13.8 is 6·ln 10, the energy decay rate that drops 60 dB in T = 1 s. Column 13 is the
            // last modulation frequency, the 12.5 Hz of the comment above.
            Measures.CalculateStatisticMTF(new[] { 0.01 }, levels, 0.015, Fill(21, 1), Fill(21, 1), out double[,] mtf);
            Assert.Equal(0.4886, mtf[3, 13], 4);
        }

        [Fact]
        public void StiOfIdealAndNoisyTransfer()
        {
            var mtf = new double[7, 14];
            for (int i = 0; i < 7; i++) for (int j = 0; j < 14; j++) mtf[i, j] = 1;
            // An MTF of 1 everywhere must give the top index, 1, under both weightings.
            Measures.GetSTIFromMTF(mtf, Measures.ETypeOfSTI.Standard, out double ideal);
            Measures.GetSTIFromMTF(mtf, Measures.ETypeOfSTI.Male, out double idealMale);
            Assert.Equal(1.0, ideal, 6);
            Assert.Equal(1.0, idealMale, 6);

            // 0 dB signal-to-noise in all seven bands. The standard modifier 1/(1 + 10^(-SNR/10))
            // is 0.5 there, which is an apparent SNR of 0 dB and a transmission index of (0 +
            // 15)/30 = 0.5.
            Measures.GetMTFModifierFromSignalToNoiseLevel(Fill(7, 0), out double[] mod);
            for (int i = 0; i < 7; i++) for (int j = 0; j < 14; j++) mtf[i, j] = mod[i];
            Measures.GetSTIFromMTF(mtf, Measures.ETypeOfSTI.Standard, out double noisy);
            Assert.Equal(0.5, noisy, 2);
        }

        [Fact]
        public void SabineAndEyringReverberation()
        {
            // Sabine's T = 0.163·V/(S·α) with V = 100, S = 50 and α = 0.2 gives 1.63 s;
            // GetAlphaSabine must invert it.
            Assert.Equal(0.163 * 100 / (50 * 0.2), Measures.GetRTSabine(0.2, 100, 50), 12);
            Assert.Equal(0.2, Measures.GetAlphaSabine(Measures.GetRTSabine(0.2, 100, 50), 100, 50), 12);
            var air = new AirProperties(new AirLossISO9613(), Thirds);
            double rt = Measures.GetRTEyring(1000, 0.2, 100, 50, air);
            // Eyring uses -ln(1 - α), which is larger than α, so its time comes out shorter than
            // Sabine's, and the 1 kHz air loss shortens it further.
            Assert.True(rt < Measures.GetRTSabine(0.2, 100, 50));
            Assert.Equal(0.2, Measures.GetAlphaEyring(1000, rt, 100, 50, air), 6);
        }

        [Fact]
        public void AlconsAndCisFromSti()
        {
            // ALcons in percent is e^((0.9482 - STI)/0.1845). At STI 0 the formula would give
            // about 170, so the ends are checked as clamped to 100 and 0.
            Assert.Equal(System.Math.Exp((0.9482 - 0.5) / 0.1845), Measures.GetAlconsFromSTI(0.5), 12);
            Assert.Equal(100.0, Measures.GetAlconsFromSTI(0));
            Assert.Equal(0.0, Measures.GetAlconsFromSTI(1));
            // CIS is 1 + log10(STI); at 0.05 that would be 1 - 1.30 < 0, and 0 is returned.
            Assert.Equal(1 + System.Math.Log10(0.5), Measures.GetCISFromSTI(0.5), 12);
            Assert.Equal(0.0, Measures.GetCISFromSTI(0.05));
        }

        [Fact]
        public void AirLossAfterIso9613AndSpeedOfSound()
        {
            var loss = new AirLossISO9613 { Temperature = 20, Humidity = 50, Pressure = 101.325 };
            // ISO 9613-1 table: 20 C, 50 %: about 4.66 dB/km at 1 kHz, 105 dB/km at 8 kHz.
            Assert.Equal(0.00466, loss.GetAirLossPerMeter(1000), 4);
            Assert.InRange(loss.GetAirLossPerMeter(8000), 0.104, 0.106);
            var air = new AirProperties(loss, Thirds);
            // AirProperties keeps its losses per band of Thirds, and band 10 is 1 kHz, so it
            // matches the loss model read directly at 1000 Hz.
            Assert.Equal(loss.GetAirLossPerMeter(1000), air.GetAirLossPerMeter(10), 9);
            // 343.2 m/s is the speed of sound in air at 20 °C.
            Assert.Equal(343.2, air.Speed, 1);
        }

        [Fact]
        public void ComplexSequenceConjugatesAndRoundTrips()
        {
            var prec = new Record.PrecisionDescriptor(Record.Precision.Double);
            var seq = new ComplexSequence(ComplexSequence.NativeDataType.RealImaginary, prec, prec, 2);
            seq.RecordFirst.SetDataDouble(new[] { 1.0, 2.0 });
            seq.RecordSecond.SetDataDouble(new[] { 3.0, -4.0 });
            // Conjugation negates the imaginary record, so 3 and -4 become -3 and 4; saving and
            // loading must keep that.
            seq.ComplexConjugate();
            var target = new MemoryTarget();
            seq.SaveToTarget(target);
            target.SetAddr(0);
            var back = new ComplexSequence(ComplexSequence.NativeDataType.RealImaginary, prec, prec, 0);
            Assert.Equal(0, back.LoadFromSource(target));
            back.RecordSecond.GetDataDouble(out double[] imag);
            Assert.Equal(new[] { -3.0, 4.0 }, imag);
        }

        [Fact]
        public void BandValuesFromAFrequencyResponseAndFromOlderSpectra()
        {
            // A flat magnitude of 10 over 0..20 kHz gives 20 dB in every band.
            var flat = new double[2001];
            for (int i = 0; i < flat.Length; i++) flat[i] = 10;
            var tf = new TransferFunctionLs(Thirds);
            // The spacing of 10 Hz lets 2001 bins cover 0 to 20 kHz, which spans every band of
            // Thirds up to 10 kHz.
            tf.SetFRData(flat, 10, Thirds);
            tf.GetLevel(out _, out double[] levels);
            Assert.Equal(20.0, levels[0], 1);
            Assert.Equal(20.0, levels[20], 1);

            // Builds from the older spectrum type holding 55 dB in every band; the levels must
            // carry over unchanged.
            var old = new TransferFunctionLs(new CLogSpectrumLP(Thirds, Fill(21, 55), Fill(21, 0), 0));
            old.GetLevel(out _, out double[] oldLevels);
            Assert.Equal(55.0, oldLevels[7], 2);
        }

        [Fact]
        public void StatisticStiFallsWithReverberation()
        {
            double[,] levels = new double[1, 21], power = new double[1, 21];
            for (int i = 0; i < 21; i++) { levels[0, i] = 80; power[0, i] = 1e8; }
            // Turns a reverberation time into the matching Sabine absorption, so the room model
            // stays consistent and only rt differs between the two calls.
            double Sti(double rt)
            {
                var alpha = new double[21];
                for (int i = 0; i < 21; i++) alpha[i] = Measures.GetAlphaSabine(rt, 500, 400);
                return Measures.CalculateStatisticSTI(new[] { 0.01 }, levels, power, Fill(21, rt), alpha, 500, 400, Fill(21, 0), Measures.ETypeOfSTI.Standard);
            }
            double dry = Sti(0.3), reverberant = Sti(3.0);
            Assert.InRange(dry, 0, 1);
            // Longer reverberation smears the modulation, so the index must fall between 0.3 s and
            // 3 s.
            Assert.True(reverberant < dry);
        }

        private class Near : System.Collections.Generic.IEqualityComparer<double>
        {
            /// <summary>
            /// Absolute tolerance of 1e-6, with a constant hash so that only Equals decides.
            /// </summary>
            public bool Equals(double a, double b) { return System.Math.Abs(a - b) < 1e-6; }
            public int GetHashCode(double d) { return 0; }
        }
    }
}
