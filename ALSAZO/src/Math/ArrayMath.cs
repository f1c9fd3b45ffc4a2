/*
 * Performs in-place element-wise arithmetic on double and ComplexD arrays, complex arithmetic on
 * split real and imaginary double arrays, sine/cosine table lookups, phase unwrapping and band
 * energy integration over a spectrum. Many operations are overload pairs in which the whole-array
 * form forwards to a range form that loops from iStart to iStart + nSamples - 1 and overwrites the
 * first array. The float sine and cosine tables are static state built once, under a mutex, by
 * whichever lookup method runs first; both lookup methods then turn a phase in radians into offset
 * plus phase times elements per radian.
 */
namespace ALSAZO.Math
{
	using System;

	public static class ArrayMath
	{
		#region Private member
		/// <summary>
		/// Indicates the precision of the look up table for sine/cosine in radiant domain
		/// </summary>
		private const double DLookUpPrecision = 5E-5d;
		/// <summary>
		/// Indicates the maximal value that can looked up in the look up table
		/// </summary>
        private static double _lookUpLimit;
		/// <summary>
		/// The look up table's offset value (index) for x=0
		/// </summary>
		private static int _lookUpOffset;
		/// <summary>
		/// The number of elements per radiant
		/// </summary>
		private static int _lookUpElementsPerRad;
		/// <summary>
		/// Cosine look up table for single precision
		/// </summary>
		private static float[] _lookUpCos;
		/// <summary>
		/// Sine look up table for single precision
		/// </summary>
        private static float[] _lookUpSin;
        /// <summary>
        /// Set only after both tables and the shared offset, density and limit fields are written;
        /// volatile so the unlocked checks in the lookup methods see that order.
        /// </summary>
        private static volatile bool _isLookUpInitialized;
        /// <summary>
        /// Serializes table building so two first callers do not build the tables at the same time.
        /// </summary>
        private static System.Threading.Mutex _lookUpInitMutex = new System.Threading.Mutex();

		#endregion
		#region Constructors
        public static void Add(ComplexD[] daData, ComplexD dValueToAdd)
        {
            Add(daData, dValueToAdd, 0, daData.Length);
        }
        /// <summary>
        /// Like every range overload here, no bounds are checked: iStart + nSamples must not exceed
        /// either array's length or the indexer throws, and nSamples of zero or less leaves the
        /// data unchanged.
        /// </summary>
        public static void Add(ComplexD[] daData, ComplexD dValueToAdd, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] + dValueToAdd;
            }
        }
        public static void Add2(ComplexD[] daData, ComplexD[] daData2)
        {
            Add2(daData, daData2, 0, daData.Length);
        }
        public static void Add2(ComplexD[] daData, ComplexD[] daData2, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] + daData2[t];
            }
        }
        public static void Subtract2(ComplexD[] daData, ComplexD[] daData2)
        {
            Subtract2(daData, daData2, 0, daData.Length);
        }
        public static void Subtract2(ComplexD[] daData, ComplexD[] daData2, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] - daData2[t];
            }
        }

        public static void Multiply(ComplexD[] daData, ComplexD dFactor)
        {
            Multiply(daData, dFactor, 0, daData.Length);
        }
        public static void Multiply(ComplexD[] daData, ComplexD dFactor, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = dFactor * daData[t];
            }
        }
        public static void Multiply2(ComplexD[] daData, ComplexD[] daData2)
        {
            Multiply2(daData, daData2, 0, daData.Length);
        }
        public static void Multiply2(ComplexD[] daData, ComplexD[] daData2, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] * daData2[t];
            }
        }

        public static void Divide(ComplexD[] daData, ComplexD dNumerator)
        {
            Divide(daData, dNumerator, 0, daData.Length);
        }
        /// <summary>
        /// Replaces each element by dNumerator divided by that element, so the element, not
        /// dNumerator, acts as divisor; the double overload does the same.
        /// </summary>
        public static void Divide(ComplexD[] daData, ComplexD dNumerator, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = dNumerator / daData[t];
            }
        }
        public static void Divide2(ComplexD[] daData, ComplexD[] daData2)
        {
            Divide2(daData, daData2, 0, daData.Length);
        }
        public static void Divide2(ComplexD[] daData, ComplexD[] daData2, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] / daData2[t];
            }
        }

        public static void Square(ComplexD[] daData)
        {
            Square(daData, 0, daData.Length);
        }
        public static void Square(ComplexD[] daData, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] * daData[t];
            }
        }

        /// <summary>
        /// Sums the range and divides by nSamples; for nSamples of zero or less it returns the
        /// freshly constructed ComplexD without dividing.
        /// </summary>
        public static ComplexD CalcMean(ComplexD[] daData, int iStart, int nSamples)
        {
            ComplexD dMean = new ComplexD();

            if (nSamples > 0)
            {
                for (int t = iStart; t < iStart + nSamples; t++)
                {
                    dMean = dMean + daData[t];
                }

                dMean /= (double)nSamples;
            }

            return dMean;
        }

        /// <summary>
        /// Whole-array form; GetLowerBound(0) is 0 for ordinary one-dimensional arrays, so the scan
        /// starts at the first element.
        /// </summary>
        public static double GetMax(this double[] daData)
        {
            int dummy;
            return GetMax(daData, daData.GetLowerBound(0), daData.Length, out dummy);
        }

        public static double GetMax(double[] daData, int iStart, int nSamples)
        {
            int dummy;
            return GetMax(daData, iStart, nSamples, out dummy);
        }

        /// <summary>
        /// Starts from daData[iStart] and replaces it only on a strictly larger value, so ties keep
        /// the first index: [1, 5, 5] gives 5 at index 1. With nSamples of zero or less it returns
        /// 0 and index 0, the same as a real maximum of 0 at index 0.
        /// </summary>
        public static double GetMax(double[] daData, int iStart, int nSamples, out int iIndexOfMax)
        {
            double dMax = 0;
            iIndexOfMax = 0;
            if (nSamples > 0)
            {
                dMax = daData[iStart];
                iIndexOfMax = iStart;
                for (int s = iStart + 1; s < iStart + nSamples; s++)
                {
                    if (daData[s] > dMax)
                    {
                        dMax = daData[s];
                        iIndexOfMax = s;
                    }
                }
            }
            return dMax;
        }

        public static double GetMin(this double[] daData)
        {
            int dummy;
            return GetMin(daData, daData.GetLowerBound(0), daData.Length, out dummy);
        }

        public static double GetMin(double[] daData, int iStart, int nSamples)
        {
            int dummy;
            return GetMin(daData, iStart, nSamples, out dummy);
        }

        /// <summary>
        /// Mirrors GetMax with a strict less-than, so the first of equal minima wins and an empty
        /// range gives 0 at index 0.
        /// </summary>
        public static double GetMin(double[] daData, int iStart, int nSamples, out int iIndexOfMin)
        {
            double dMin = 0;
            iIndexOfMin = 0;
            if (nSamples > 0)
            {
                dMin = daData[iStart];
                iIndexOfMin = iStart;
                for (int s = iStart + 1; s < iStart + nSamples; s++)
                {
                    if (daData[s] < dMin)
                    {
                        dMin = daData[s];
                        iIndexOfMin = s;
                    }
                }
            }
            return dMin;
        }

        public static void Power(double[] daData, double dPower)
        {
            Power(daData, dPower, 0, daData.Length);
        }
        /// <summary>
        /// Raises each element with System.Math.Pow, so a negative base with a fractional power
        /// becomes NaN rather than throwing.
        /// </summary>
        public static void Power(double[] daData, double dPower, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++) {
                daData[t] = System.Math.Pow(daData[t], dPower);
            }
        }

        /// <summary>
        /// Returns a new array; arrays under 100 elements are copied in a managed loop, longer ones
        /// are passed by reference to their first elements, with the length, to CWrapNSP.nspdbCopy.
        /// An empty array takes the loop path and yields an empty array.
        /// </summary>
        public static double[] Copy(this double[] daData)
        {
            double[] daDest = new double[daData.Length];
            if (daData.Length < 100) {
                for (int t = 0; t < daData.Length; t++) {
                    daDest[t] = daData[t];
                }
            }
            else {
                ALSAZO.SignalProc.CWrapNSP.nspdbCopy(ref daData[0], ref daDest[0], daData.Length);
            }

            return daDest;
        }

        public static void Add(double[] daData, double dValueToAdd) {
            Add(daData, dValueToAdd, 0, daData.Length);
        }
        public static void Add(double[] daData, double dValueToAdd, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] + dValueToAdd;
            }
        }
        public static void Add2(double[] daData, double[] daData2)
        {
            Add2(daData, daData2, 0, daData.Length);
        }
        public static void Add2(double[] daData, double[] daData2, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++) {
                daData[t] = daData[t] + daData2[t];
            }
        }
        public static void Subtract2(double[] daData, double[] daData2)
        {
            Subtract2(daData, daData2, 0, daData.Length);
        }
        public static void Subtract2(double[] daData, double[] daData2, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++) {
                daData[t] = daData[t] - daData2[t];
            }
        }

        public static void Multiply(double[] daData, double dFactor)
        {
            Multiply(daData, dFactor, 0, daData.Length);
        }
        public static void Multiply(double[] daData, double dFactor, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = dFactor * daData[t];
            }
        }
        public static void Multiply3(double[] daData, double[] daData2, double[] daDestData)
        {
            Multiply3(daData, daData2, daData.GetLowerBound(0), daData.Length, daDestData);
        }
        /// <summary>
        /// Writes into daDestData and leaves both inputs as they are; each product is computed from
        /// values read before the write, so daDestData may be one of the inputs.
        /// </summary>
        public static void Multiply3(double[] daData, double[] daData2, int iStart, int nSamples, double[] daDestData)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daDestData[t] = daData[t] * daData2[t];
            }
        }
        public static void Multiply2(double[] daData, double[] daData2)
        {
            Multiply2(daData, daData2, 0, daData.Length);
        }
        public static void Multiply2(double[] daData, double[] daData2, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] * daData2[t];
            }
        }
        /// <summary>
        /// Adds the second complex array to the first part by part; the loop path uses
        /// daReal1.Length for both parts, so all four arrays need at least that length.
        /// </summary>
        public static void AddComplex2(this double[] daReal1, double[] daImag1, double[] daReal2, double[] daImag2)
        {
            if (daReal1.Length < 100) {
                for (int a = 0; a < daReal1.Length; a++) {
                    daReal1[a] = daReal1[a] + daReal2[a];
                }
                for (int a = 0; a < daReal1.Length; a++) {
                    daImag1[a] = daImag1[a] + daImag2[a];
                }
            }
            else {
                // Path for 100 or more elements: passes daReal2 first and daReal1, which the loop
                // path updates, second.
                ALSAZO.SignalProc.CWrapNSP.nspdbAdd2(ref daReal2[0], ref daReal1[0], daReal1.Length);
                ALSAZO.SignalProc.CWrapNSP.nspdbAdd2(ref daImag2[0], ref daImag1[0], daImag1.Length);
            }
        }

        /// <summary>
        /// Scales real and imaginary parts by the same real factor; each loop runs over its own
        /// array's length.
        /// </summary>
        public static void MultiplyComplex(this double[] daReal, double[] daImag, double dFactor)
        {
            for (int a = 0; a < daReal.Length; a++) {
                daReal[a] = dFactor * daReal[a];
            }
            for (int a = 0; a < daImag.Length; a++) {
                daImag[a] = dFactor * daImag[a];
            }
        }

        /// <summary>
        /// Computes z1 = z1 * z2 with z1 = b + jd and z2 = a + jc: real part ba - dc, imaginary
        /// part da + bc. Example: (1 + 2j)(3 + 4j) gives real 3 - 8 = -5 and imaginary 6 + 4 = 10.
        /// All four input values are read into locals first, so overwriting daImag1[i] before
        /// daReal1[i] cannot change the result.
        /// </summary>
        public static void MultiplyComplex2(this double[] daReal1, double[] daImag1, double[] daReal2, double[] daImag2)
        {
            for (int i = 0; i < daReal1.Length; i++){
                double a = daReal2[i];
                double c = daImag2[i];
                double d = daImag1[i];
                double b = daReal1[i];
                daImag1[i] = d * a + b * c;
                daReal1[i] = b * a - d * c;
            }
        }
        /// <summary>
        /// Divides z1 by z2 in place as z1 * conj(z2) / |z2|^2. Example: (1 + 2j) / (1 + j): |z2|^2
        /// = 2, (1 + 2j)(1 - j) = 3 + j, result 1.5 + 0.5j. A zero divisor gives IEEE infinities or
        /// NaN rather than an exception.
        /// </summary>
        public static void DivideComplex2(double[] daReal1, double[] daImag1, double[] daReal2, double[] daImag2)
        {
            // Works on copies, so daReal2 and daImag2 are left unchanged; dSquaredAbs ends up
            // holding re^2 + im^2.
            double[] dSquaredAbs = Copy(daReal2);
            double[] dImag = Copy(daImag2);
            Square(dSquaredAbs);
            Square(dImag);
            Add2(dSquaredAbs, dImag);
            double[] dImagNeg = Copy(daImag2);
            Multiply(dImagNeg, -1.0);
            MultiplyComplex2(daReal1, daImag1, daReal2, dImagNeg);
            Divide2(daReal1, dSquaredAbs);
            Divide2(daImag1, dSquaredAbs);
        }

        public static void Divide(double[] daData, double dNumerator)
        {
            Divide(daData, dNumerator, 0, daData.Length);
        }
        /// <summary>
        /// Example: dNumerator 1 over [2, 4] gives [0.5, 0.25]; a zero element gives infinity, not
        /// an exception.
        /// </summary>
        public static void Divide(double[] daData, double dNumerator, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = dNumerator / daData[t];
            }
        }
        public static void Divide2(double[] daData, double[] daData2)
        {
            Divide2(daData, daData2, 0, daData.Length);
        }
        public static void Divide2(double[] daData, double[] daData2, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] / daData2[t];
            }
        }

        public static void Square(double[] daData)
        {
            Square(daData, 0, daData.Length);
        }
        public static void Square(double[] daData, int iStart, int nSamples)
        {
            for (int t = iStart; t < iStart + nSamples; t++)
            {
                daData[t] = daData[t] * daData[t];
            }
        }

        /// <summary>
        /// Returns 0 without dividing when nSamples is zero or less.
        /// </summary>
        public static double CalcMean(double[] daData, int iStart, int nSamples)
        {
            double dMean = 0;

            if (nSamples > 0)
            {
                for (int t = iStart; t < iStart + nSamples; t++)
                {
                    dMean = dMean + daData[t];
                }

                dMean /= nSamples;
            }

            return dMean;
        }
        #region Look ups

        /// <summary>
        /// Initializes the look up tables
        /// </summary>
        private static void InitLookUpThreadSafe()
        {
            // The flag is rechecked under the lock so a thread that waited while another built the
            // tables does not build them again.
            _lookUpInitMutex.WaitOne();
            if (!_isLookUpInitialized)
            {
                CosLookUpTableFloat.CreateCosLookUpTableFloat(DLookUpPrecision, out _lookUpCos, out _lookUpOffset, out _lookUpElementsPerRad, out _lookUpLimit);
                // Writes the same offset, density and limit fields the cosine call just wrote, so
                // both tables are indexed with the values from this call.
                SinLookUpTableFloat.CreateSinLookUpTableFloat(DLookUpPrecision, out _lookUpSin, out _lookUpOffset, out _lookUpElementsPerRad, out _lookUpLimit);
                // Set last, after both tables exist, so no caller passing the unlocked check reads
                // a missing table.
                _isLookUpInitialized = true;
            }
            _lookUpInitMutex.ReleaseMutex();
        }

        /// <summary>
        /// Converts magnitudes and phases from given double arrays into cosine and sine for further
        /// calculations of linear filtering.
        /// </summary>
        /// <param name="daMagToReal">Magnitude input and cosine (real part) output double array</param>
        /// <param name="daPhsToImag">Phase input and sine (imaginary part) output double array</param>
        public static void GetRealImagFromMagPhsLookUp(double[] daMagToReal, double[] daPhsToImag)
        {
            //Initialize look up table
            while (!_isLookUpInitialized)
            {
                // Runs only until the tables exist; afterwards the flag check alone lets callers
                // skip the mutex.
                InitLookUpThreadSafe();
            }

            //Convert from magnitude-phase to cosine-sine.
            //The factor is 2*pi
            double dTwoPi = 2 * System.Math.PI;
            double dInv2Pi = 1 / dTwoPi;
            for (int t = 0; t < daMagToReal.Length; t++)
            {
                int index;
                // Phases within ±_lookUpLimit index the table directly; others are first reduced
                // by whole turns with de - 2π·round(de/2π). Example: de = 7 gives 7/2π ≈ 1.114,
                // rounded 1, so 7 - 6.283 ≈ 0.717 rad is looked up.
                double de = daPhsToImag[t];
                //Saves a pipeline clearing if branch that has a very rare case
                if (de < -_lookUpLimit || de > _lookUpLimit)
                {
                    //Wrapping needed
                    index = _lookUpOffset +
                        (int)System.Math.Round(_lookUpElementsPerRad * (de - dTwoPi * System.Math.Round(de * dInv2Pi)));
                }
                else
                {
                    //Phase fits in lookup table, just do it
                    index = _lookUpOffset + (int)System.Math.Round(de * _lookUpElementsPerRad);
                }
                // The imaginary output is written first because it still needs the magnitude in
                // daMagToReal[t]; the real output then overwrites it. Both arrays must be at least
                // daMagToReal.Length long.
                daPhsToImag[t] = daMagToReal[t] * _lookUpSin[index];
                daMagToReal[t] = daMagToReal[t] * _lookUpCos[index];
            }
        }
        /// <summary>
        /// Applies a linear phase filter to the given data which is complex in real (double) and imaginary (double)
        /// format.
        /// The filter is linear in complex terms, hence the result is a simple delay.
        /// Complex circular domain calculations are made using look up tables for speed reasons.
        /// </summary>
        /// <param name="daReal">Array of type of real part of complex values</param>
        /// <param name="daImag">Array of type of imaginary part of complex values</param>
        /// <param name="daFreq">Frequency values (which scale the later phase values)</param>
        /// <param name="dTime">Delay time in sec.</param>
        public static void MulRealImagByTimePhase(this double[] daReal, double[] daImag, double[] daFreq, double dTime)
        {
            //Initialize look up table
            while (!_isLookUpInitialized)
            {
                InitLookUpThreadSafe();
            }

            //Calculate and apply exp(j*2*pi*dFrequency[l_i] * time) to input array
            //lookupLimit = 2*pi*dFrequency[i]*time
                double dLimitFrequency = _lookUpLimit / ((2 * System.Math.PI) * System.Math.Abs(dTime));
                //Constant factor
                double dFactorToLookUpIndex = (2 * System.Math.PI) * dTime * _lookUpElementsPerRad;
                // The counter carries over to the second loop. For nonnegative frequencies below
                // dLimitFrequency, |2π·f·dTime| stays within _lookUpLimit and needs no wrapping;
                // the first frequency at or above it, and always the last element, go to the
                // wrapped loop.
                int i = 0;
                for (; daFreq[i] < dLimitFrequency && i < daReal.Length - 1; i++)
                {
                    // The index is offset plus round(2π·dTime·f·elements per radian), the table
                    // position of the phase 2π·f·dTime.
                    int index = _lookUpOffset + (int)System.Math.Round(dFactorToLookUpIndex * daFreq[i]);
                    double dRe = _lookUpCos[index];
                    double dIm = _lookUpSin[index];
                    double daR = daImag[i];
                    double daRea = daReal[i];
                    // Multiplies by cos + j·sin: real re·cos - im·sin, imaginary im·cos + re·sin;
                    // the old values are saved in locals before either write.
                    daImag[i] = daR * dRe + daRea * dIm;
                    daReal[i] = daRea * dRe - daR * dIm;
                }
                double dConstant = (2 * System.Math.PI) * _lookUpElementsPerRad;
                for (; i < daReal.Length; i++)
                {
                    // Wraps f·dTime in cycles to [-0.5, 0.5] by subtracting its rounded value,
                    // then scales by dConstant to table steps. Example: f = 1000 Hz, dTime =
                    // 0.0015 s gives 1.5 cycles; Math.Round rounds halves to even, giving 2, so
                    // -0.5 cycles, i.e. -π rad, is looked up.
                    double dWrapped = daFreq[i] * dTime;
                    //Wrap between -1/2 and 1/2
                    int index = _lookUpOffset + (int)System.Math.Round(dConstant * (dWrapped - System.Math.Round(dWrapped)));
                    double dRe = _lookUpCos[index];
                    double dIm = _lookUpSin[index];
                    double daR = daImag[i];
                    double daRea = daReal[i];
                    daImag[i] = daR * dRe + daRea * dIm;
                    daReal[i] = daRea * dRe - daR * dIm;
                }
        }
        /// <summary>
        /// Runs GetRealImagFromMagPhsFast on random test data
        /// </summary>
        public static void Test()
        {
            // Fills 20 magnitudes in [0, 1) and phases in [-3π, 3π) from Random.
            int o = 20;
            double[] daMagToReal = new double[o];
            double[] daPhsToImag = new double[o];
            Random dRand = new Random();
            for (int i = 0; i < o; i++)
            {
                daMagToReal[i] = dRand.NextDouble();
                daPhsToImag[i] = dRand.NextDouble() * 6 * System.Math.PI - 3 * System.Math.PI;
            }
            double[] daMagToRealCopy = Copy(daMagToReal);
            double[] daPhsToImagCopy = Copy(daPhsToImag);
            // Passes copies, so the random inputs stay unchanged.
            ALSAZO.Math.Math.GetRealImagFromMagPhsFast(daMagToRealCopy, daPhsToImagCopy);
        }
        #endregion
		#endregion
        #region Audio
        /// <summary>
        /// Unwraps in place from index 1 on; index 0 is kept and read first, so an empty array
        /// throws. A raw value within π of the previous output is kept; otherwise the output is the
        /// previous output plus the raw step, shifted by 2π when that step exceeds π in magnitude.
        /// Example: [3.0, -3.0, -2.9] becomes about [3.0, 3.283, 3.383].
        /// </summary>
        public static void UnwrapPhase(this double[] daPhase) {
            // Holds the raw previous value, since the array is overwritten in place and
            // daPhase[dFreq - 1] already holds the unwrapped one.
            double dLastPhase = daPhase[0];
            double dPhaseDiff, dPhaseDiffTotal;
            for (int dFreq = 1; dFreq < daPhase.Length; dFreq++) {
                dPhaseDiff = daPhase[dFreq] - dLastPhase;
                dPhaseDiffTotal = daPhase[dFreq] - daPhase[dFreq - 1];
                dLastPhase = daPhase[dFreq];
                // A raw step beyond ±π means the raw data wrapped here; a smaller raw step with a
                // large total difference means an earlier step was shifted, and the raw step is
                // carried over unchanged.
                if (System.Math.Abs(dPhaseDiffTotal) > 3.14159265358979) {
                    if (dPhaseDiff > 3.1415926535898) {
                        daPhase[dFreq] = daPhase[dFreq - 1] + dPhaseDiff - 2 * System.Math.PI;
                        continue;
                    }
                    if (dPhaseDiff < -3.14159265358979) {
                        daPhase[dFreq] = daPhase[dFreq - 1] + dPhaseDiff + 2 * System.Math.PI;
                    }
                    else {
                        daPhase[dFreq] = daPhase[dFreq - 1] + dPhaseDiff;
                    }
                }
                else {
                    daPhase[dFreq] = daPhase[dFreq - 1] + dPhaseDiffTotal;
                }
            }
        }

        /// <summary>
        /// Integrates energy within a given spectral band
        /// </summary>
        /// <param name="daMagEnergy">Magnitude-energy representing band</param>
        /// <param name="dDeltaF">Frequency resolution of daMagEnergy in Hz</param>
        /// <param name="dBandLower">Band lower boundary in Hz</param>
        /// <param name="dBandUpper">Band upper boundary in Hz</param>
        /// <param name="eCalcType">How to calculate the band value</param>
        /// <param name="bIsLastBand">Out: true if daMagEnergy's frequency axis does not cover the whole band, false otherwise</param>
        /// <returns>The band energy value for given calculation type</returns>
        public static double CalculateLogBandEnergy(double[] daMagEnergy, double dDeltaF, double dBandLower, double dBandUpper,
            BandCalculationMethod eCalcType, out bool bIsLastBand)
        {
            // Integrates the spectrum between the two band edges by trapezoids over bins, linearly
            // interpolating values at the fractional edge positions dBandLower/dDeltaF and
            // dBandUpper/dDeltaF; widths and areas are in bins, without multiplying by dDeltaF.
            double dValue = 0;
            //Start and end is in last but not in evaluated band
            bIsLastBand = false;
            //Calculate band energy value
            {
                int[] iasBin = new int[4];
                int nElements = daMagEnergy.Length;
                //Interpolate between start and end point for value AND integration
                //This means: smooth integration, a better solution would be to apply convolution
                //with rect-window along the band
                //Indices for start point
                iasBin[0] = (int)System.Math.Floor(dBandLower / dDeltaF);
                // The start bin is clamped to the last index when the lower edge lies past the
                // data.
                if (iasBin[0] > nElements - 1)
                {
                    iasBin[0] = nElements - 1;
                }
                //Indices for end point
                iasBin[3] = (int)System.Math.Floor(dBandUpper / dDeltaF);
                // When the upper edge lies past the data the end bin is clamped and bIsLastBand is
                // set, unless the start bin is already the last one.
                if (iasBin[3] > nElements - 1)
                {
                    iasBin[3] = nElements - 1;
                    if (iasBin[0] < nElements - 1)
                    {
                        bIsLastBand = true;
                    }
                }
                // nStep picks the case: positive for a band spanning bins, 0 for both edges in one
                // bin, negative otherwise, which returns 0.
                int nStep = iasBin[3] - iasBin[0];
                if (nStep > 0)
                {
                    //Choose the calculation type
                    switch (eCalcType)
                    {
                        case BandCalculationMethod.Max:
                            // Max looks at bins iasBin[0] + 1 through iasBin[3]; the start bin,
                            // which lies at or below the lower edge, is left out.
                            dValue = ArrayMath.GetMax(daMagEnergy, iasBin[0] + 1, nStep);
                            break;
                        case BandCalculationMethod.Mean:
                        case BandCalculationMethod.Sum:
                            {
                                double dNorm = 0;
                                if (nStep > 2)
                                {
                                    //Default: integration via sum
                                    dValue = ArrayMath.CalcMean(daMagEnergy, iasBin[0] + 2, nStep - 2) * (nStep - 2);
                                    dNorm = nStep - 2;
                                }
                                if (nStep > 1)
                                {
                                    //These are per definition 50% to left and right of band
                                    dValue += 0.5 * daMagEnergy[iasBin[0] + 1];
                                    dValue += 0.5 * daMagEnergy[iasBin[3]];
                                    dNorm++;
                                }
                                //Lower end of band; computations with doubles are afaik more
                                //exact than the equivalent with int64...so don't rewrite this
                                double dPad = iasBin[0] + 1 - dBandLower / dDeltaF;
                                // Lower edge: dPad is the distance from the edge up to bin
                                // iasBin[0] + 1, dHelp the value interpolated at the edge, and the
                                // trapezoid dPad·(dHelp + E[iasBin[0] + 1])/2 is added.
                                double dHelp = dPad * (daMagEnergy[iasBin[0]] - daMagEnergy[iasBin[0] + 1]) + daMagEnergy[iasBin[0] + 1];
                                dValue = dValue + dPad * 0.5 * (dHelp + daMagEnergy[iasBin[0] + 1]);
                                dNorm += dPad;
                                // Upper edge: dPad is the distance past bin iasBin[3]; when a next
                                // bin exists the same interpolation adds the trapezoid up to the
                                // edge.
                                dPad = dBandUpper / dDeltaF - iasBin[3];
                                if (iasBin[3] < nElements - 1)
                                {
                                    dHelp = dPad * (daMagEnergy[iasBin[3] + 1] - daMagEnergy[iasBin[3]]) + daMagEnergy[iasBin[3]];
                                    dHelp = dPad * 0.5 * (dHelp + daMagEnergy[iasBin[3]]);
                                }
                                else
                                {
                                    // With no bin after the end bin, its value is added unscaled
                                    // while dNorm still grows by dPad.
                                    dHelp = daMagEnergy[iasBin[3]];
                                }
                                dValue = dValue + dHelp;
                                dNorm = dNorm + dPad;
                                if (eCalcType == BandCalculationMethod.Mean)
                                {
                                    // Example: dDeltaF = 10, band 15 to 45 Hz gives bins 1 and 4,
                                    // nStep 3: E[3] plus halves of E[2] and E[4] (norm 2), plus
                                    // two half-bin edge trapezoids (0.5 each), so dNorm = 3, the
                                    // band width in bins.
                                    dValue = dValue / dNorm;
                                }
                                break;
                            }
                    }
                }
                else if (nStep == 0)
                {
                    //Only one bin
                    if (iasBin[0] == 0)
                    {
                        // A band inside bin 0 or inside the last bin gives 0 for every method.
                        dValue = 0;
                    }
                    else if (iasBin[0] == nElements - 1)
                    {
                        dValue = 0;
                    }
                    else
                    {
                        switch (eCalcType)
                        {
                            case BandCalculationMethod.Max:
                                dValue = daMagEnergy[iasBin[0]];
                                break;
                            case BandCalculationMethod.Mean:
                            case BandCalculationMethod.Sum:
                                double dVal = 0;
                                double dNorm = 0;
                                // Both edges lie in bin iasBin[0]: the trapezoid from the bin to
                                // the upper edge minus the one from the bin to the lower edge
                                // leaves the area between them. Example: dDeltaF = 10, band 22 to
                                // 28 Hz gives pads 0.8 and 0.2 and dNorm 0.6.
                                double dPad = dBandUpper / dDeltaF - iasBin[0];
                                double dHelp = dPad * (daMagEnergy[iasBin[0] + 1] - daMagEnergy[iasBin[0]]) + daMagEnergy[iasBin[0]];
                                dVal = dVal + dPad * 0.5 * (dHelp + daMagEnergy[iasBin[0]]);
                                dPad = dBandLower / dDeltaF - iasBin[0];
                                dHelp = dPad * (daMagEnergy[iasBin[0] + 1] - daMagEnergy[iasBin[0]]) + daMagEnergy[iasBin[0]];
                                dVal = dVal - dPad * 0.5 * (dHelp + daMagEnergy[iasBin[0]]);
                                dNorm = dBandUpper / dDeltaF - dBandLower / dDeltaF;
                                if (eCalcType == BandCalculationMethod.Mean)
                                {
                                    dVal = dVal / dNorm;
                                }
                                dValue = dVal;
                                break;
                        }
                    }
                }
                else
                {
                    dValue = 0;
                }
            }
            return dValue;
        }

        /// <summary>
        /// Max returns the largest bin value, Sum the interpolated area in bin units, and Mean that
        /// area divided by the band width in bins.
        /// </summary>
        public enum BandCalculationMethod
        {
            Max,
            Mean,
            Sum,
        }
        #endregion
    }
}
