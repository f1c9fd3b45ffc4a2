using System;
using ALSAZO.Acoustic.Air;
using ALSAZO.SignalProc;

namespace ALSAZO.Acoustic
{
    using Math = System.Math;
    public class Measures
    {
        #region Private data
        /// <summary>
        /// Seven per-octave values indexed by band, from the 125 Hz octave up to the 8 kHz octave.
        /// They are used as the absolute-threshold level in GetMTFModifierForSignalMasking.
        /// </summary>
        private static Double[] daThreshold = { 46, 27, 12, 6.5, 7.5, 8, 12 };
        /// <summary>
        /// The six steps of the masking slope added from the band below. Each step is selected by
        /// the lower band's level in 10 dB steps starting at 46 dB; see
        /// GetMTFModifierForSignalMasking.
        /// </summary>
        private static Double[] daMask = { 0.0001, 0.000316, 0.003162, 0.01, 0.031622, 0.1 };
        private static Double[] daStandardWeight = { 0.13, 0.14, 0.11, 0.12, 0.19, 0.17, 0.14 };
        /// <summary>
        /// The male-speech weights sum to 1.381 and the redundancy weights sum to 0.381. A perfect
        /// MTI in every band therefore still yields an STI of 1.0.
        /// </summary>
        private static Double[] daWeightMale = { 0.085, 0.127, 0.230, 0.233, 0.309, 0.224, 0.173 };
        private static Double[] daRedWeightMale = { 0.085, 0.078, 0.065, 0.011, 0.047, 0.095 };
        /// <summary>
        /// Entry 0 is 0 Hz and is used only as the normalising DC term. The remaining 14 modulation
        /// frequencies become the 14 MTF columns.
        /// </summary>
        private static Double[] daMTFFreq = { 0, 0.63, 0.8, 1, 1.25, 1.6, 2, 2.5, 3.15, 4, 5, 6.3, 8, 10, 12.5};
        #endregion

        #region Private enums
        internal enum EInputSignalType
        {
            White,
            Pink,
            WeightA,
            Male
        }
        #endregion

        #region Public enums
        public enum ETypeOfSTI
        {
            Standard,
            Male
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Calculates the modifying factors of MTFs for signal to noise conditions
        /// </summary>
        /// <param name="daS2N">Array of 7 signal to noise values and modifying factors for the octave bands between 125 Hz and 8 kHz</param>
        /// <param name="daMod">Array of 7 modifying factors</param>
        public static void GetMTFModifierFromSignalToNoiseLevel(Double[] daS2N, out Double[] daMod)
        {

            daMod = new Double[7];

            for (Int32 i = 0; i < daMod.Length; i++)
                daMod[i] = 1 / (1 + Math.Pow(10, -daS2N[i] / 10));


        }
        /// <summary>
        /// Calculates the modifying factors of MTFs for signal masking and/or octave
        /// masking
        /// </summary>
        /// <param name="daSignalLevel">Array of 7 signal octave levels for the octave bands between 125 Hz and 8 kHz</param>
        /// <param name="daMod">Array of 7 modifying factors</param>
        public static void GetMTFModifierForSignalMasking(Double[] daSignalLevel, out Double[] daMod)
        {
            Double dMaskMultiply, dMaskAdd;

            daMod = new Double[7];
            for (Int32 i = 0; i < daMod.Length; i++)
            {
                // Absolute-threshold term, 10^((threshold - level)/10). A signal 10 dB above
                // daThreshold[i] contributes 0.1 to the denominator.
                dMaskMultiply = Math.Pow(10, (daThreshold[i] - daSignalLevel[i]) / 10);
                dMaskAdd = 0;
                // The lowest band has no band below it, so it only ever gets the threshold term.
                if (i > 0)
                {
                    if (daSignalLevel[i - 1] < 46)
                        dMaskAdd = 0;
                    else if (daSignalLevel[i - 1] < 56)
                        dMaskAdd = daMask[0];
                    else if (daSignalLevel[i - 1] < 66)
                        dMaskAdd = daMask[1];
                    else if (daSignalLevel[i - 1] < 76)
                        dMaskAdd = daMask[2];
                    else if (daSignalLevel[i - 1] < 86)
                        dMaskAdd = daMask[3];
                    else if (daSignalLevel[i - 1] < 96)
                        dMaskAdd = daMask[4];
                    else if (daSignalLevel[i - 1] >= 96)
                        dMaskAdd = daMask[5];
                    // Scales the chosen masking slope by the level difference to the band below.
                    // Example: the lower band at 70 dB picks 0.003162, and the current band 10 dB
                    // quieter multiplies it by 10, giving 0.03162.
                    dMaskAdd *= Math.Pow(10, (daSignalLevel[i - 1] - daSignalLevel[i]) / 10);
                }
                daMod[i] = 1 / (1 + dMaskMultiply + dMaskAdd);
            }

        }
        /// <summary>
        /// Calculates the MTI values from the MTF values
        /// </summary>
        /// <param name="daMTF">Array of 7 lists of 14 MTF values</param>
        /// <param name="daMTI">Array of 7 MTI values</param>
        /// <remarks>First part of STI calculations</remarks>
        public static void GetMTIFromMTF(Double[,] daMTF, out Double[] daMTI)
        {
            //daMTF is of dimension[7,14]
            daMTI = new Double[7];
            // The band count of 7 is fixed here as well and has to match the weight tables used by
            // GetSTIFromMTF.
            for (Int32 i = 0; i < 7; i++)
            {
                Double dSum = 0;
                for (Int32 k = 0; k < 14; k++)
                {
                    Double d = daMTF[i, k];
                    if (d <= 0)
                        d = -15;
                    else if (d >= 1)
                        d = 15;
                    else
                    {
                        // Converts a modulation index m to an apparent signal-to-noise ratio,
                        // 10*log10(m/(1-m)), clipped to +/-15 dB. Example: m = 0.5 gives 0 dB and
                        // m = 0.9 gives about 9.5 dB. Values at or beyond 0 and 1 are mapped
                        // straight to the clip limits so the logarithm never sees zero or a
                        // negative ratio.
                        d = 10 * Math.Log10(d / (1 - d));
                        if (d < -15)
                            d = -15;
                        else if (d > 15)
                            d = 15;
                    }
                    // Averages over the 14 modulation frequencies. The inner loop reads exactly
                    // columns 0 to 13, so a smaller second dimension throws and any extra columns
                    // are ignored.
                    dSum += d / 14.0;
                }
                // Maps the mean clipped ratio from [-15, 15] dB onto [0, 1]. Example: a mean of 0
                // dB gives an MTI of 0.5, and all-perfect MTF values give 1.
                daMTI[i] = (dSum + 15) / 30;
            }
        }
        /// <summary>
        /// Calculates the STI value from the MTF values
        /// </summary>
        /// <param name="daMTF">Array of 7 lists of 14 MTF values</param>
        /// <param name="eTypOfSTI">Calculation standard, standard/male</param>
        /// <param name="dSTI">STI value</param>
        public static void GetSTIFromMTF(Double[,] daMTF, ETypeOfSTI eTypOfSTI, out Double dSTI)
        {

            Double[] daMTI;
            GetMTIFromMTF(daMTF, out daMTI);
            dSTI = 0;
            // For any other enum value neither branch runs and dSTI stays 0.
            if (eTypOfSTI == ETypeOfSTI.Standard)
            {
                // The standard weights sum to 1.0, so seven MTI values of 1 give an STI of exactly
                // 1.
                for (Int32 i = 0; i < daMTI.Length; i++)
                    dSTI += daMTI[i] * daStandardWeight[i];
                return;
            }

            if (eTypOfSTI == ETypeOfSTI.Male)
            {
                for (Int32 i = 0; i < daMTI.Length; i++)
                {
                    dSTI += daMTI[i] * daWeightMale[i];
                    if (i + 1 < daMTI.Length)
                    {
                        // The redundancy correction subtracts beta(i) * sqrt(MTI(i) * MTI(i+1))
                        // for each pair of adjacent bands. That gives 6 terms for 7 bands, which
                        // matches the 6 entries of daRedWeightMale. Example: all MTI = 1 gives
                        // 1.381 - 0.381 = 1.0.
                        dSTI -= daRedWeightMale[i] * Math.Sqrt(daMTI[i] * daMTI[i + 1]);
                    }
                }
                return;
            }
        }
        #endregion

        #region Eyring / Sabine
        /// <summary>
        /// Estimates the Reverberation time with use of Eyring
        /// </summary>
        /// <param name="dFreqInHz">Frequency in Hz</param>
        /// <param name="dAlphaCoeff">Absorption coefficient</param>
        /// <param name="dRoomVolumeInCuM">Room volume in cubic metres</param>
        /// <param name="dRoomSurfaceInSquareM">Room surface area in square metres</param>
        /// <param name="cAirProperties">Air properties</param>
        /// <returns>Reverberation time in seconds</returns>
        public static Double GetRTEyring(Double dFreqInHz, Double dAlphaCoeff, Double dRoomVolumeInCuM, 
            Double dRoomSurfaceInSquareM, IAirProperties cAirProperties)
        {
            //AcousticsToolbox.m version:
            // airloss = 0.068096*((freq/1000)^2)/meas.humidity; 
            // rt = 0.163.*v./(airloss.*v-s.*log(1-alpha));
            Double dB = 0.068096 * Math.Pow(dFreqInHz / 1000, 2) / cAirProperties.Humidity;
            // Eyring with an air term. The log argument 1-alpha must be above 0, so alpha must be
            // below 1. Alpha >= 1 gives an infinite or NaN log. The air term divides by humidity,
            // so a humidity of 0 gives infinity.
            Double dRT = 0.163 * dRoomVolumeInCuM / (dB * dRoomVolumeInCuM - dRoomSurfaceInSquareM * Math.Log(1 - dAlphaCoeff));
            return dRT;
        }

        /// <summary>
        /// Estimates the absoption coefficient with use of Eyring
        /// </summary>
        /// <param name="dFreqInHz">Frequency in Hz</param>
        /// <param name="dRT">Reverberation time in seconds</param>
        /// <param name="dRoomVolumeInCuM">Room volume in cubic metres</param>
        /// <param name="dRoomSurfaceInSquareM">Room surface area in square metres</param>
        /// <param name="cAirProperties">Air properties</param>
        /// <returns>Absorption coefficient</returns>
        public static Double GetAlphaEyring(Double dFreqInHz, Double dRT, Double dRoomVolumeInCuM, Double dRoomSurfaceInSquareM, IAirProperties cAirProperties)
        {
            Double dB = 0.068096 * Math.Pow(dFreqInHz / 1000, 2) / cAirProperties.Humidity;
            // This is the algebraic inverse of GetRTEyring for the same frequency, volume, surface
            // and humidity. Feeding this alpha back into GetRTEyring returns dRT.
            Double dAlpha = 1 - Math.Exp((dB * dRoomVolumeInCuM - 0.163 * dRoomVolumeInCuM / dRT) / dRoomSurfaceInSquareM);
            return dAlpha;
        }

        /// <summary>
        /// Estimates the Reverberation time with use of Sabine
        /// </summary>
        /// <param name="dFreqInHz">Frequency in Hz</param>
        /// <param name="dAlphaCoeff">Absorption coefficient</param>
        /// <param name="dRoomVolumeInCuM">Room volume in cubic metres</param>
        /// <param name="dRoomSurfaceInSquareM">Room surface area in square metres</param>
        /// <param name="cAirProperties">Air properties</param>
        /// <returns>Reverberation time in seconds</returns>    
        public static Double GetRTSabineWithAirLoss(Double dFreqInHz, Double dAlphaCoeff, Double dRoomVolumeInCuM, Double dRoomSurfaceInSquareM, IAirProperties cAirProperties)
        {
            Double dB = 0.068096 * Math.Pow(dFreqInHz / 1000, 2) / cAirProperties.Humidity;
            Double dRT = 0.163 * dRoomVolumeInCuM / (dRoomSurfaceInSquareM * dAlphaCoeff + dB * dRoomVolumeInCuM);
            return dRT;
        }


        /// <summary>
        /// Estimates the Reverberation time with use of Sabine
        /// </summary>
        /// <param name="dAlphaCoeff">Absorption coefficient</param>
        /// <param name="dRoomVolumeInCuM">Room volume in cubic metres</param>
        /// <param name="dRoomSurfaceInSquareM">Room surface area in square metres</param>
        /// <returns>Reverberation time in seconds</returns>
        public static Double GetRTSabine(Double dAlphaCoeff, Double dRoomVolumeInCuM, Double dRoomSurfaceInSquareM)
        {
            // A zero surface or zero alpha divides by zero and gives infinity.
            Double dRT = 0.163 * dRoomVolumeInCuM / (dRoomSurfaceInSquareM * dAlphaCoeff);
            return dRT;
        }

        /// <summary>
        /// Estimates the absoption coefficient with use of Sabine
        /// </summary>
        /// <param name="dRT">Reverberation time in seconds</param>
        /// <param name="dRoomVolumeInCuM">Room volume in cubic metres</param>
        /// <param name="dRoomSurfaceInSquareM">Room surface area in square metres</param>
        /// <returns>Absorption coefficient</returns>
        public static Double GetAlphaSabine(Double dRT, Double dRoomVolumeInCuM, Double dRoomSurfaceInSquareM)
        {
            // This is the inverse of GetRTSabine, so neither it nor its caller clamps alpha to 1.
            // Example: V = 60, S = 94 and RT = 1.04 give about 0.100.
            Double dAlpha = 0.163 * dRoomVolumeInCuM / (dRoomSurfaceInSquareM * dRT);
            return dAlpha;
        }

        #endregion
        /// <summary>
        /// Calculates reverberation onset for calculations of reverberation energy in STI calculations
        /// </summary>
        /// <param name="dLastDirectArrivalTimeInS">Time for last direct arrival</param>
        /// <param name="dMeanDirectArrivalTimeInS">Mean time for direct arrivals</param>
        /// <param name="dRoomVolumeInCubicM">Room volume in cubic metres</param>
        /// <returns>Reverberation onset time in seconds</returns>
        public static Double GetReverbOnsetTime(Double dLastDirectArrivalTimeInS, Double dMeanDirectArrivalTimeInS, Double dRoomVolumeInCubicM)        
        {           
            // The onset is the earliest of three candidates: last arrival + 5 ms, mean arrival +
            // 25 ms, and 2*sqrt(V) ms. Example: V = 60 m^3 gives about 15.5 ms.
            Double dRevOnsetInSec = dLastDirectArrivalTimeInS + 0.005;
            Double dMeanBasedROn = dMeanDirectArrivalTimeInS + 0.025;

            if (dMeanBasedROn < dRevOnsetInSec)
                dRevOnsetInSec = dMeanBasedROn;

            // This loop runs at most once. It acts as a guard so the volume-based candidate is
            // used only when the volume is positive.
            while (dRoomVolumeInCubicM > 0)
            {
                Double dRoomVolBasedROn = 2 * Math.Sqrt(dRoomVolumeInCubicM) * 0.001;
                
                if (dRoomVolBasedROn < dRevOnsetInSec)
                    dRevOnsetInSec = dRoomVolBasedROn;
                break;
            }

            return dRevOnsetInSec;
        }

        /// <summary>
        /// The reverberation factor n is the ratio of the reverberant energy in a third-octave band totalled
        /// over the entire duration (i.e. from zero to infinity)
        /// </summary>
        /// <param name="dStartOfSectionInS">Start of the time section in seconds</param>
        /// <param name="dStopOfSectionInS">End of the time section in seconds</param>
        /// <param name="dReverbOnsetInS">Reverberation onset time in seconds</param>
        /// <param name="dRTInS">Reverberation time in seconds</param>
        /// <returns>Relative reverberation energy within the section</returns>
        public static Double GetReverbEnergySection(Double dStartOfSectionInS, Double dStopOfSectionInS, Double dReverbOnsetInS, Double dRTInS)
        {
            Double dReverb = 0;

            // Both loops exit after at most one pass. They act as guards, returning 0 when RT <=
            // 0, when the section ends before onset, or when start >= stop.
            while (dRTInS > 0)
            {
                if (dStopOfSectionInS <= dReverbOnsetInS)
                    break;

                while (dStartOfSectionInS < dStopOfSectionInS)
                {
                    //lower and upper time limits of the section
                    Double dOnExponential1 = 0;
                    // When the section starts before onset, the lower exponent stays 0.
                    // Integration then effectively starts at onset, where the decay factor is 1.
                    if (dStartOfSectionInS >= dReverbOnsetInS)
                    {
                        // The room function gives the ratio of the reverberation sound energy density
                        // at a time t after onset to the steady-state energy density:
                        // exp(-13.8 * (t - onset) / T)
                        dOnExponential1 = 13.8 * (dStartOfSectionInS - dReverbOnsetInS) / dRTInS;
                    }

                    //the integration is done on the bracket:
                    //[ exp(-dOnExponential1) - exp(-dOnExponential2) ]

                    Double dOnExponential2 = 13.8 * (dStopOfSectionInS - dReverbOnsetInS) / dRTInS;

                    // 13.8 = ln(10^6), which makes the energy fall by 60 dB over one RT. Example:
                    // a section from onset to infinity returns 1, and a section of length RT/2
                    // from onset returns 1 - e^-6.9, about 0.999.
                    dReverb = Math.Exp(-dOnExponential1) - Math.Exp(-dOnExponential2);

                    return dReverb;
                }// while (Start < Stop)
                break;
            }

            return 0;
        }

        /// <summary>
        /// Calculates total reverberation energy.
        /// </summary>
        /// <param name="dAlphaCoeff">Absorption coefficient</param>
        /// <param name="dAcousticPower">Acoustic Power of source signal, single octave</param>
        /// <param name="dRTInS">RT60 in seconds</param>
        /// <param name="dRoomVolumeInCuM">Room volume in cubic metres</param>
        /// <returns>Total reverberation energy for bandpass signals</returns>
        public static Double GetTotalReverbEnergy(Double dAlphaCoeff, Double dAcousticPower, Double dRTInS, 
            Double dRoomVolumeInCuM)
        {
            Double dEnergy = 0;
            // This runs at most once and returns 0 unless 0 < alpha < 1 and power, RT and volume
            // are all positive.
            while (dAlphaCoeff < 1)
            {
                if (dAlphaCoeff <= 0) break;
                if (dRTInS <= 0) break;
                if (dAcousticPower <= 0) break;
                if (dRoomVolumeInCuM <= 0) break;

                // Example: alpha 0.5, power 1, RT 1 s and V 60 give 0.5*1*1*4/(0.163*60), about
                // 0.204.
                dEnergy = ((1 - dAlphaCoeff) * dAcousticPower * dRTInS * 4) / (0.163 * dRoomVolumeInCuM);
                break;
            }

            return dEnergy;
        }

        /// <summary>
        /// Calculates statistical MTF.
        /// </summary>
        /// <param name="daArrivalTimesInS">Array of times of direct sound contribution</param>
        /// <param name="daThirdOctaveLevels">2D array of direct sound levels in one/third octave format</param>
        /// <param name="dReverbOnsetInS">Onset time in seconds of reverberation time</param>
        /// <param name="daThirdOctaveRT">Reverberation T in array format</param>
        /// <param name="daThirdOctaveRevEnergy">Reverb energy in array format</param>
        /// <param name="daMTF">2D matrix of MTF values</param>
        public static void CalculateStatisticMTF(Double[] daArrivalTimesInS, Double[,] daThirdOctaveLevels, Double dReverbOnsetInS, 
            Double[] daThirdOctaveRT, Double[] daThirdOctaveRevEnergy, out Double[,] daMTF)
        {
            daMTF = new Double[7, 14];

            //only if something to do
            if (daArrivalTimesInS.Length == 0)
                return;

            // The three third-octave weights inside an octave. Each is the previous one times
            // 2^(1/3), and they sum to 1.0.
            Double[] daStaticSTIWeight = new Double[3] { 0.259921049894873, 0.327480002073326, 0.412598948031801 };

            //Integration limits
            Double dStart = dReverbOnsetInS;
            // An upper integration limit of 100 s is far beyond any RT used here, so the section
            // integral is effectively onset to infinity.
            Double dStop = 100;

            for (Int32 Band = 0; Band < 7; Band++) //7 Octave bands 125 Hz to 8 kHz
            {
                Double[] daReverbToSignalLevelMW = new Double[daArrivalTimesInS.Length]; //total mean reverb to signal power

                for (Int32 i = 0; i < daReverbToSignalLevelMW.Length; i++)
                    daReverbToSignalLevelMW[i] = 0;

                Double dIntSigNumerator = 0;  //auxiliary variable for reverberation 
                Double dIntSigDenominator = 0;  //for reverberation

                // Octave band b covers third-octave indices 3b to 3b+2. The third-octave arrays
                // therefore need at least 21 entries for 7 bands.
                Int32 one_third_octave_start_band = 3 * Band + 1;

                for (Int32 k = one_third_octave_start_band - 1; k <= one_third_octave_start_band + 1; k++)
                {
                    Double dTmpRevEnergy = daThirdOctaveRevEnergy[k];
                    Double dTmpRT = daThirdOctaveRT[k];
                    if ((dTmpRT > 0) && (dTmpRevEnergy > 0))
                    {
                        dIntSigNumerator += daStaticSTIWeight[k - one_third_octave_start_band + 1] * dTmpRevEnergy *
                            GetReverbEnergySection(dStart, dStop, dReverbOnsetInS, dTmpRT);

                        // The summed decay constants 13.8/RT form the rate of the single
                        // exponential tail used for the reverberant MTF term.
                        dIntSigDenominator += daStaticSTIWeight[k - one_third_octave_start_band + 1] * 13.8 / dTmpRT;
                    }

                    for (Int32 l = 0; l < daArrivalTimesInS.Length; l++)
                    {
                        daReverbToSignalLevelMW[l] = daReverbToSignalLevelMW[l] +
                            daStaticSTIWeight[k - one_third_octave_start_band + 1] * Math.Pow(10, daThirdOctaveLevels[l, k] / 10);
                    }
                }

                // Row 0 holds the cosine sums and row 1 the sine sums, indexed by modulation
                // frequency. The extra column is never written.
                Double[,] daTemp = new Double[2, daMTFFreq.Length + 1];

                for (Int32 j = 0; j < daMTFFreq.Length; j++)
                {
                    // At j = 0 the angular frequency is 0. Then the cosine sums give the total
                    // energy and the sine sums give 0, which is the normaliser used below.
                    Double dw = 2 * Math.PI * daMTFFreq[j];
                    Double dCos = Math.Cos(dw * dStart);
                    Double dSin = Math.Sin(dw * dStart);

                    if (dIntSigNumerator > 0)
                    {
                        // Reverberation only added once, NOT for every arrival time
                        daTemp[0, j] += dIntSigNumerator * dIntSigDenominator * (dIntSigDenominator * dCos - dw * dSin) / (dIntSigDenominator * dIntSigDenominator + dw * dw);
                        daTemp[1, j] += dIntSigNumerator * dIntSigDenominator * (dIntSigDenominator * dSin + dw * dCos) / (dIntSigDenominator * dIntSigDenominator + dw * dw);
                    }

                    for (Int32 l = 0; l < daArrivalTimesInS.Length; l++)
                    {
                        daTemp[0, j] += Math.Cos(dw * daArrivalTimesInS[l]) * daReverbToSignalLevelMW[l];
                        daTemp[1, j] += Math.Sin(dw * daArrivalTimesInS[l]) * daReverbToSignalLevelMW[l];
                    }

                }// for (int j = 0; j < daMTFFreq.Length; j++)

                Double dIntSig0 = 0;

                for (Int32 j = 1; j < daMTFFreq.Length; j++)
                {
                    Double dAbsT = 0;

                    // dIntSig0 is never changed from 0, so the normaliser is daTemp[0,0] alone. A
                    // band with no positive energy keeps an MTF of 0.
                    if ((daTemp[0, 0] + 2 * dIntSig0) > 0)
                    {
                        dAbsT = Math.Sqrt(daTemp[0, j] * daTemp[0, j] + daTemp[1, j] * daTemp[1, j]) / (daTemp[0, 0] + 2 * dIntSig0);
                    }
                    // The columns are shifted down by one so that the 14 non-zero modulation
                    // frequencies fill 0 to 13.
                    daMTF[Band, j - 1] = dAbsT; //Modulation index for every modulation frequency
                }

            }// for (int i = 0; i < 7; i++)//7 Octave bands 125 Hz to 8 kHz
        }

        #region Calculate source acoustic power

        /// <summary>
        /// Calculates the acoustic power of the source
        /// </summary>
        /// <param name="daSPL1m">Array of SPL values at 1 m from the source</param>
        /// <param name="daDirectivityIndex">Array of directivity index values</param>
        /// <param name="daAcousticPower">Acoustic power calculated for the source</param>
        public static void CalculateSourceAcousticPower(Double[] daSPL1m, Double[] daDirectivityIndex, 
            out Double[] daAcousticPower)
        {

            daAcousticPower = new Double[daSPL1m.Length];
            for (Int32 i = 0; i < daSPL1m.Length; i++)
                daAcousticPower[i] = 4 * Math.PI * Math.Pow(10, (daSPL1m[i] - daDirectivityIndex[i]) / 10);
        }
        #endregion

        #region Calculate STI
        /// <summary>
        /// Calculates statistic STI.
        /// </summary>
        /// <param name="daArrivalTimesInS">List of arrival times in seconds</param>
        /// <param name="daThirdOctaveLevels">The predicted level in third-octave/band j, td after the onset
        /// of the direct signal in receiver k</param>
        /// <param name="daThirdOctaveAcousticPower">The source acoustic power p(s, k) in thirdoctave bands j</param>
        /// <param name="daThirdOctaveRT">Reverberation times in third-octave bands</param>
        /// <param name="daThirdOctaveAlpha">Absorption coefficients in third-octave bands</param>
        /// <param name="dRoomVolumeInCubicM">Room volume in cubic metres</param>
        /// <param name="dRoomSurfaceInSquareM">Room surface in square metres</param>
        /// <param name="daThirdOctaveNoiseLevel">The predicted noise level in one third-octave band for receiver position k </param>
        /// <param name="eTypeOfSTI">Calculation standard, standard/male</param>
        /// <returns>STI value</returns>
        public static Double CalculateStatisticSTI(Double[] daArrivalTimesInS, Double[,] daThirdOctaveLevels, Double[,] daThirdOctaveAcousticPower, 
            Double[] daThirdOctaveRT, Double[] daThirdOctaveAlpha, Double dRoomVolumeInCubicM, Double dRoomSurfaceInSquareM, 
            Double[] daThirdOctaveNoiseLevel, ETypeOfSTI eTypeOfSTI)
        {
            Double dLastArrivalInSec = 0;
            Double dMeanArrivalInSec = 0;
            Double dTotalLinearLevel = 0;

            for (Int32 i = 0; i < daArrivalTimesInS.Length; i++)
            {
                if (daArrivalTimesInS[i] > dLastArrivalInSec)
                    dLastArrivalInSec = daArrivalTimesInS[i];
                // Arrivals are weighted by their linear level in third-octave index 10, which lies
                // in the middle of the 21 bands. If there are no arrivals, the division below is
                // 0/0 and gives NaN.
                dMeanArrivalInSec += daArrivalTimesInS[i] * Math.Pow(10, daThirdOctaveLevels[i, 10] / 10);
                dTotalLinearLevel += Math.Pow(10, daThirdOctaveLevels[i, 10] / 10);
            }
            dMeanArrivalInSec /= dTotalLinearLevel;

            Double dRevOnsetInS = GetReverbOnsetTime(dLastArrivalInSec, dMeanArrivalInSec, dRoomVolumeInCubicM);

            // Add the each arrival reverb energy together 

            Double[] daTotalReverbEnergyPerThirdBand = new Double[daThirdOctaveRT.Length];

            for (Int32 i = 0; i < daTotalReverbEnergyPerThirdBand.Length; i++)
            {
                Double dAccPower = 0;
                for (Int32 j = 0; j < daArrivalTimesInS.Length; j++)
                {
                    // The array is indexed [arrival, band], so it must have one row per arrival
                    // time.
                    dAccPower += daThirdOctaveAcousticPower[j, i];
                }
                daTotalReverbEnergyPerThirdBand[i] = GetTotalReverbEnergy(daThirdOctaveAlpha[i], dAccPower, daThirdOctaveRT[i], dRoomVolumeInCubicM);
            }

            // Calculate the Modulation Transfer Function 

            Double[,] daMTF;
            CalculateStatisticMTF(daArrivalTimesInS, daThirdOctaveLevels, dRevOnsetInS, daThirdOctaveRT,
                daTotalReverbEnergyPerThirdBand, out daMTF);

            // Calculate signal to noise levels LSN

            Double[] daSignalToNoise = new Double[daMTF.GetLength(0)];

            for (Int32 i = 0; i < daSignalToNoise.Length; i++)
            {
                Double dTotalEnergySignal = 0;
                Double dTotalEnergyNoise = 0;
                int iStartThirdBand = 3 * i + 1;
                for (Int32 j = iStartThirdBand - 1; j <= iStartThirdBand + 1; j++)
                {
                    // Signal energy counts both the reverberant energy and every direct arrival in
                    // the octave's three third-octave bands.
                    dTotalEnergySignal += daTotalReverbEnergyPerThirdBand[j];

                    for (Int32 k = 0; k < daArrivalTimesInS.Length; k++)
                        dTotalEnergySignal += Math.Pow(10, daThirdOctaveLevels[k, j] / 10);

                    dTotalEnergyNoise += Math.Pow(10, daThirdOctaveNoiseLevel[j] / 10);
                }
                // All-zero noise input still works. A noise level of 0 dB gives a linear value of
                // 1, not 0, so no division by zero occurs.
                daSignalToNoise[i] = 10 * Math.Log10(dTotalEnergySignal / dTotalEnergyNoise);
            }

            // Calculation of the right paramater signal to noise
            Double[] daS2NMod;
            GetMTFModifierFromSignalToNoiseLevel(daSignalToNoise, out daS2NMod);
            for (Int32 i = 0; i < daMTF.GetLength(0); i++)
            {
                for (Int32 j = 0; j < daMTF.GetLength(1); j++)
                {
                    // The SNR modifier is applied after the MTF has been formed from direct and
                    // reverberant sound. Applying it earlier would have it normalised away inside
                    // CalculateStatisticMTF.
                    daMTF[i, j] *= daS2NMod[i];
                }
            }
            
            //Calculation of the STI value
            Double dSTI;
            GetSTIFromMTF(daMTF, eTypeOfSTI, out dSTI);
            return dSTI;
        }
        #endregion

        #region Convert STI <-> other values

        public static Double GetAlconsFromSTI(Double dSTIValue)
        {
            if (dSTIValue >= 1)
                return 0;
            if (dSTIValue <= 0)
                return 100;
            // Inverse exponential fit from STI to %ALcons, clamped to 1 to 100. Example: STI 0.5
            // gives exp(2.43), about 11.4.
            Double d = Math.Exp((0.9482 - dSTIValue) / 0.1845);
            if (d < 1)
                return 1;
            if (d > 100)
                return 100;
            return d;
        }

        public static Double GetCISFromSTI(Double dSTIValue)
        {
            if (dSTIValue >= 1)
                return 1;
            if (dSTIValue <= 0.1)
                return 0;
            // Example: STI 0.5 gives 1 + log10(0.5), about 0.70. At the 0.1 cut-off the expression
            // reaches 0, so the scale is continuous there.
            return 1 + Math.Log10(dSTIValue);
        }
        #endregion

        #region test functions

        internal static Double TestSTICalc()
        {
            // "Standard" test method
            Double[] daReverbT = new Double[] { 1.04, 1.04, 1.04, 1.04, 1.04, 1.04, 1.04, 1.04, 1.04, 1.04, 1.03,
                1.03, 1.02, 1.01, 0.99, 0.97, 0.93, 0.88, 0.81, 0.71, 0.6 };
            Double dRoomVolume = 60;
            Double dRoomSurface = 94;
            Double[] daNoiseLevel = new Double[] { 
                90, 90, 90, 95, 95, 95, 100, 100, 100, 100, 100, 100, 100, 100, 100, 105, 105, 105, 90, 90, 90};
            Double[] daDirectivityIndex = new Double[] { 
                110, 110, 110, 110, 119.8, 110, 109.9, 109.9, 110.1, 110.2, 110.3, 
                110.4, 110.2, 110, 109.8, 109.7, 110, 109.9, 109.6, 109.5, 109.4 };

            Double[] daSPL1m = new Double[] { 110, 110, 110, 110, 119.8, 110, 109.9, 109.9, 110.1, 110.2,
                110.3, 110.4, 110.2, 110, 109.8, 109.7, 110, 109.9, 109.6, 109.5, 109.4 };

            Double[] daAlpha = new Double[] { 1.49, 1.46, 3.11, 4.54, 4.7, 5.49, 6.17, 7.59, 8.04, 10.31,
                11.17, 9.5, 10.86, 14.13, 13.95, 12.11, 11.7, 12.78, 12.81, 13.23, 14.52 };

            Double[] daAcousticPower;
            // The coefficient array is passed here in the directivity-index position, and the
            // result feeds the test's third-octave power.
            CalculateSourceAcousticPower(daSPL1m, daAlpha, out  daAcousticPower);

            Double[] daSLeft = new Double[] { 99.3, 99.9, 100, 99.6, 99.9, 99.5, 99.5, 99.1, 98.8, 98.3, 98.7,
                99.6, 98.7, 95.9, 95.5, 97.9, 97.9, 97.8, 99.5, 99.9, 97.4 };

            Double[] daSRight = new Double[] { 98, 98.5, 98.3, 97.7, 97.9, 97.5, 97.2, 96.1, 95.3, 94.7, 
                95.8, 97.3, 94.7, 89.5, 90.2, 92.5, 92.8, 93.1, 94.2, 93.1, 90.5 };

            Double[] daArrivalTimes = new Double[] { 0.009205, 0.010495 };
            Double[,] daThirdOctaveLevels = new Double[2, 21];

            for (Int32 i = 0; i < 21; i++)
            {
                daThirdOctaveLevels[0, i] = daSLeft[i];
                daThirdOctaveLevels[1, i] = daSRight[i];
            }

            Double[,] daThirdOctaveAcousticPower = new Double[2, 21];
            for (Int32 i = 0; i < daThirdOctaveAcousticPower.GetLength(0); i++)
            {
                for (Int32 j = 0; j < 21; j++)
                {
                    daThirdOctaveAcousticPower[i, j] = daAcousticPower[j];
                }
            }

            // Calculate alpha
            Double[] daThirdOctaveAlpha = new Double[21];
            for (Int32 i = 0; i < 21; i++)
                daThirdOctaveAlpha[i] = Measures.GetAlphaSabine(daReverbT[i], dRoomVolume, dRoomSurface);

            Double dSTI = CalculateStatisticSTI(daArrivalTimes, daThirdOctaveLevels, daThirdOctaveAcousticPower, 
                daReverbT, daThirdOctaveAlpha, dRoomVolume, dRoomSurface, daNoiseLevel, ETypeOfSTI.Male);
            return dSTI;

        }

        internal static Double TestSTICalcSecurity()
        {
            // "Security" test method
            Double[] daReverbT = new Double[] { 0.18812500775656998, 0.18812358300021784, 0.18812132138480356, 0.18811773140578575, 0.18811203295068982, 0.18810298792602334, 0.18808863163051207, 0.18806584693164957, 0.1880296898109085, 0.18797232250214632, 0.1878813294284963, 0.1877370677031673, 0.187508520890388, 0.18714686598395885, 0.18657563081736867, 0.1856759783779548, 0.1842655512332062, 0.18207011779958798, 0.1786905254933467, 0.17357603853264744, 0.16603241347539996 };
            Double dRoomVolume = 128;
            Double dRoomSurface = 160;
            Double[] daNoiseLevel = new Double[21];
            Double[] daDirectivityIndex = new Double[] { 109.05, 108.32, 105.14, 106.62, 108.03, 108.29, 105.31, 102.35, 98.79, 99.08, 101.25, 98.99, 95.96, 93.35, 94.55, 93.74, 94.36, 92.69, 87.39, 88.03, 87.92 };
            Double[] daSPL1m = new Double[] { -0.48, -1.06, -1.98, -2, -0.85, -0.46, -1.85, -4.21, -6.4, -4.62, -0.81, -2.15, -5.94, -7.86, -6.75, -7.45, -7.04, -9.48, -13.11, -13.15, -12.99 };
            Double[] daAcousticPower;
            // The arguments are passed in the order (daDirectivityIndex, daSPL1m).
            CalculateSourceAcousticPower(daDirectivityIndex, daSPL1m, out  daAcousticPower);
            Double[] daAlpha = new Double[] { 98.07, 97.49, 95.59, 98.1, 99.81, 99.16, 97.06, 95.25, 93.93, 91.15, 93.74, 93.62, 91.34, 88.31, 89.56, 87.87, 88.1, 85.95, 83.6, 82.63, 83.74 };
            Double[] daArrivalTimes = new Double[] { 0.011382453227610218 };

            Double[,] daThirdOctaveLevels = new Double[1, 21];

            for (Int32 i = 0; i < 21; i++)
            {
                // The direct-sound levels in this test are taken from daAlpha.
                daThirdOctaveLevels[0, i] = daAlpha[i];
            }

            Double[,] daThirdOctaveAcousticPower = new Double[1, 21];
            for (Int32 i = 0; i < daThirdOctaveAcousticPower.GetLength(0); i++)
            {
                for (Int32 j = 0; j < 21; j++)
                {
                    daThirdOctaveAcousticPower[i, j] = daAcousticPower[j];
                }
            }

            LogSpectrumDefinition cSpec = CLogSpectrum.GetEASE4ThirdOctaveDefinition();
            AirProperties cAirProperties = new AirProperties(new AirLossISO9613(), cSpec);

            // Calculate alpha
            Double[] daThirdOctaveAlpha = new Double[21];
            for (Int32 i = 0; i < 21; i++)
                daThirdOctaveAlpha[i] = Measures.GetAlphaEyring(cSpec.GetFrequency(i), daReverbT[i], dRoomVolume, dRoomSurface, cAirProperties);
            
            Double dSTI = CalculateStatisticSTI(daArrivalTimes, daThirdOctaveLevels, daThirdOctaveAcousticPower,
                daReverbT, daThirdOctaveAlpha, dRoomVolume, dRoomSurface, daNoiseLevel, ETypeOfSTI.Male);
            return dSTI;
        }

        internal static void TestRTCalc()
        {
            AirProperties cAirProperties = new AirProperties(new AirLossISO9613(),
                CLogSpectrum.GetStandardDefinition(CLogSpectrum.ELogResolution.EThirds));

            AirProperties cTempAirProperties = cAirProperties;
            Double dTemp = 60;
            cTempAirProperties.Humidity = dTemp;
            Double dRoomVolume = 20;
            Double dRoomSurface = 8822;
            Double dAlpha = 2975;
            Double dRT = 0.244;
        }

        internal static Double GetSTIFromS2N(Double[] daS2N, ETypeOfSTI eTypeOfSTI)
        {
            Double[,] daMTF = new Double[7, 14];
            for (Int32 i = 0; i < daMTF.GetLength(0); i++)
            {
                for (Int32 j = 0; j < daMTF.GetLength(1); j++)
                {
                    // Starting from a perfect MTF of 1 isolates the effect of the modifier alone.
                    daMTF[i, j] = 1;
                }
            }
            Double[] daMod;
            GetMTFModifierFromSignalToNoiseLevel(daS2N, out daMod);
            for (Int32 i = 0; i < daMTF.GetLength(0); i++)
            {
                for (Int32 j = 0; j < daMTF.GetLength(1); j++)
                {
                    daMTF[i, j] = daMTF[i, j] * daMod[i];
                }
            }

            Double dSTI;
            GetSTIFromMTF(daMTF, eTypeOfSTI, out dSTI);
            return dSTI;
        }

        internal static Double GetSTIFromS2NBroadBand(Double dS2NBroadBand, ETypeOfSTI eTypeOfSTI)
        {
            Double[] daS2N = new Double[7];

            for (Int32 i = 0; i < daS2N.GetLength(0); i++)
            {
                // The same SNR is used in all 7 octaves.
                daS2N[i] = dS2NBroadBand;
            }
            Double dSTI = GetSTIFromS2N(daS2N, eTypeOfSTI);
            return dSTI;
        }

        internal static void PrintS2NCurve()
        {
            for (Double dStandard = 20; dStandard >= -20; dStandard--)
            {
            }
        }

        internal static void TestSignalLevels()
        {
            Double[] daLevels = new Double[] { 132.9, 132.9, 129.2, 123.2, 117.2, 111.2, 105.2 };
            Double[,] daMTF = new Double[7, 14];
            for (Int32 i = 0; i < daMTF.GetLength(0); i++)
            {
                for (Int32 j = 0; j < daMTF.GetLength(1); j++)
                {
                    daMTF[i, j] = 1;
                }
            }

            Double[] daMod;
            GetMTFModifierForSignalMasking(daLevels, out daMod);
            for (Int32 i = 0; i < daMTF.GetLength(0); i++)
            {
                for (Int32 j = 0; j < daMTF.GetLength(1); j++)
                {
                    daMTF[i, j] *= daMod[i];
                }
            }
            Double dSTI;
            GetSTIFromMTF(daMTF, ETypeOfSTI.Male, out dSTI);
        }

        internal static Double GetSTIFromSignalLevels(Double[] daSignalLevel, ETypeOfSTI eTypeOfSTI)
        {
            Double[,] daMTF = new Double[7, 14];
            for (Int32 i = 0; i < daMTF.GetLength(0); i++)
            {
                for (Int32 j = 0; j < daMTF.GetLength(1); j++)
                {
                    daMTF[i, j] = 1;
                }
            }
            Double[] daMod;
            GetMTFModifierForSignalMasking(daSignalLevel, out daMod);
            for (Int32 i = 0; i < daMTF.GetLength(0); i++)
            {
                for (Int32 j = 0; j < daMTF.GetLength(1); j++)
                {
                    daMTF[i, j] *= daMod[i];
                }
            }
            Double dSTI;
            GetSTIFromMTF(daMTF, eTypeOfSTI, out dSTI);
            return dSTI;
        }

        internal static Double GetSTIForInput(EInputSignalType eInput, Double dBroadbandLevel,
            EInputSignalType eBBLevelType, ETypeOfSTI eTypeOfSTI)
        {
            Double[] daOctaveValues = new Double[7];

            Double[] daPinkNoiseLevel = new Double[] { 0, -3, -6, -9, -12, -15, -18 };

            Double[] daWhiteNoiseLevel = new Double[7];
            Double[] daWeightALevel = new Double[] { -16.1, -8.6, -3.2, 0, 1.2, 1, -1.1 };
            Double[] daMaleSpeechLevel = new Double[] { 2.9, 2.9, -0.8, -6.8, -12.8, -18.8, -24.8 };

            Double[] daDefaultWhiteNoise = new Double[] { 0, 3, 6, 9, 12, 15, 18 };

            Double[] daWhiteNoiseDefaultLevels = new Double[7];
            Double[] daPinkNoiseDefaultLevels = new Double[7];
            Double[] daWeightADefaultLevels = new Double[7];
            Double[] daMaleSpeechDefaultLevels = new Double[7];
            for (Int32 i = 0; i < daDefaultWhiteNoise.Length; i++)
            {
                daWhiteNoiseDefaultLevels[i] = daDefaultWhiteNoise[i] + daWhiteNoiseLevel[i];
                daPinkNoiseDefaultLevels[i] = daDefaultWhiteNoise[i] + daPinkNoiseLevel[i];
                daWeightADefaultLevels[i] = daDefaultWhiteNoise[i] + daWeightALevel[i];
                // The male-speech spectrum is anchored on dBroadbandLevel, while the other spectra
                // are built from the fixed default offsets.
                daMaleSpeechDefaultLevels[i] = dBroadbandLevel + daMaleSpeechLevel[i];
            }

            Double[] daOctaveLevelsFromPowerOnInput;
            switch (eBBLevelType)
            {
                case EInputSignalType.White:
                    daOctaveLevelsFromPowerOnInput = daWhiteNoiseLevel;
                    break;
                case EInputSignalType.Pink:
                    daOctaveLevelsFromPowerOnInput = daPinkNoiseLevel;
                    break;
                case EInputSignalType.WeightA:
                    daOctaveLevelsFromPowerOnInput = daWeightALevel;
                    break;
                case EInputSignalType.Male:
                default:
                    daOctaveLevelsFromPowerOnInput = daMaleSpeechLevel;
                    break;
            }

            /////////////////////////////////////////Signal levels
            Double dTotalPower = 0;

            for (Int32 i = 0; i < daOctaveLevelsFromPowerOnInput.Length; i++)
            {
                switch (eInput)
                {
                    case EInputSignalType.White:
                        dTotalPower += Math.Pow(10, (daOctaveLevelsFromPowerOnInput[i] + daWhiteNoiseDefaultLevels[i]) / 10);
                        break;
                    case EInputSignalType.Pink:
                        dTotalPower += Math.Pow(10, (daOctaveLevelsFromPowerOnInput[i] + daPinkNoiseDefaultLevels[i]) / 10);
                        break;
                    case EInputSignalType.WeightA:
                        dTotalPower += Math.Pow(10, (daOctaveLevelsFromPowerOnInput[i] + daWeightADefaultLevels[i]) / 10);
                        break;
                    case EInputSignalType.Male:
                        dTotalPower += Math.Pow(10, (daOctaveLevelsFromPowerOnInput[i] + daMaleSpeechDefaultLevels[i]) / 10);
                        break;
                }
            }
            // This becomes the dB offset that makes the summed octave spectrum match
            // dBroadbandLevel.
            dTotalPower = 10 * Math.Log10(Math.Pow(10, dBroadbandLevel / 10) / dTotalPower);
            //Now with correction for broad band levels
            for (Int32 i = 0; i < daOctaveValues.Length; i++)
            {
                switch (eInput)
                {
                    case EInputSignalType.White:
                        daOctaveValues[i] = daWhiteNoiseDefaultLevels[i] + dTotalPower;
                        break;
                    case EInputSignalType.Pink:
                        daOctaveValues[i] = daPinkNoiseDefaultLevels[i] + dTotalPower;
                        break;
                    case EInputSignalType.WeightA:
                        daOctaveValues[i] = daWeightADefaultLevels[i] + dTotalPower;
                        break;
                    case EInputSignalType.Male:
                        daOctaveValues[i] = daMaleSpeechDefaultLevels[i] + dTotalPower;
                        break;
                }
            }

            ////////////////// Also correct for input type
            Double dBBLevelFromOctaves = 0;
            for (Int32 i = 0; i < daOctaveValues.Length; i++)
            {
                dBBLevelFromOctaves += Math.Pow(10, (daOctaveLevelsFromPowerOnInput[i] + daOctaveValues[i]) / 10);
            }
            dBBLevelFromOctaves = 10 * Math.Log10(dBBLevelFromOctaves);

            Double dSTI = GetSTIFromSignalLevels(daOctaveValues, eTypeOfSTI);
            return dSTI;
        }

        internal static void PrintSTI(Double dFromLevelA, Double dToLevelA, Double dStepLevel)
        {
            for (Double dLevel = dFromLevelA; dLevel <= dToLevelA; dLevel += dStepLevel)
            {
            }
        }

        internal static void PrintSingleSTI(Double dFromLevelA, Double dToLevelA, Double dStepLevel)
        {
            for (Double dLevel = dFromLevelA; dLevel <= dToLevelA; dLevel += dStepLevel)
            {
            }
        }

        internal static void PrintDagaKraft()
        {
            for (Double dLevel = 30; dLevel <= 120; dLevel += 10)
            {
            }
        }

        internal static void PrintAnselm()
        {
            for (Double dLevel = 0; dLevel <= 130; dLevel += 1)
            {
            }
        }
        #endregion
    }
}
