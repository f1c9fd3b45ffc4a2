/*
 * Packs arrays of 16-bit samples into a dense bit stream and unpacks them again. Samples are cut
 * into blocks of a caller-chosen size. For each block the writer finds the fewest two's-complement
 * bits that hold every sample, stores that count minus one in a 4-bit header, then stores the low
 * bits of each sample, least significant bit first inside each 16-bit word. The readers walk the
 * same layout from bit 0, taking block size and sample count from the caller, and sign-extend each
 * field back to a short. CompressShortArray and the Decompress methods can wrap this in a wrapping
 * first-difference step and its running-sum inverse, and every method relies on the tables built
 * once by the static constructor.
 */
using System;

namespace ALSAZO.Base.Compression {
  using Math = System.Math;
  /// <summary>
  /// Variable boolean buffer (VBB) compression code, assuming data vectors sampled at a fixed rate.
  /// The VBB-compression code allows for the reliable recovery of data values that are originally stored with 2 
  /// bytes (16 bits). The data is split into blocks of a fixed number of samples; each block stores its bit depth 
  /// in 4 bits, followed by every sample of the block written with that number of bits.
  /// </summary>
  public class BitCompression {

    /// <summary>
    /// Single-bit masks indexed by bit number; the methods here only index entries 0 to 15.
    /// </summary>
    private static int[] laBits;
    /// <summary>
    /// Entry k is a short with its highest k bits set (0 for k = 0, 0x8000 for k = 1, -1 for k =
    /// 16), so index 16 - nBits masks bits nBits..15 for sign extension.
    /// </summary>
    private static short[] laHighBitsOne;
    /// <summary>
    /// Natural log of 2, used to turn Math.Log results into base-2 logarithms.
    /// </summary>
    private static double dcLog2;

    /// <summary>
    /// Private constructor; every member is static.
    /// </summary>
    private BitCompression() {
    }

    /// <summary>
    /// Returns the two's-complement width, sign bit included, that holds iVal, never below 2.
    /// Positive 5 gives floor(log2 5) + 2 = 4; negatives use |v| - 1, so -5 gives log2 4 + 2 = 4,
    /// matching the 4-bit range -8..7; short.MinValue gives floor(log2 32767) + 2 = 16.
    /// </summary>
    public static int GetBitDepth(short iVal) {
      // Zero and -1 are handled first because the logarithm below would be taken of 0 for both.
      if (iVal == 0)
        return 2;
      if (iVal == -1)
        return 2;
      if (iVal > 0)
        return (int)Math.Floor(Math.Log(iVal)/dcLog2) + 2;
      return (int)Math.Floor(Math.Log(Math.Abs((int)iVal) - 1)/dcLog2) + 2;
    }

    /// <summary>
    /// Returns -1 when the bit is set and 0 when clear; SetBit only tests for zero, so the result
    /// can be passed straight to it.
    /// </summary>
    public static int GetBit(short iVal, int lBitNr) {
      if ((iVal & laBits[lBitNr]) != 0)
        return -1;
      return 0;
    }

    /// <summary>
    /// Clears the bit when lBitVal is 0 and sets it for any other value; always returns 0.
    /// </summary>
    public static int SetBit(ref short iVal, int lBitNr, int lBitVal) {
      if (lBitVal == 0) {
        // OR followed by XOR with the same mask forces the bit to 0 whatever it was before.
        iVal |= (short)laBits[lBitNr];
        iVal ^= (short)laBits[lBitNr];
      } else
        iVal |= (short)laBits[lBitNr];
      return 0;
    }

    /// <summary>
    /// Reports the bit depth of iFullVal and a copy whose bit nBits - 1 equals the sign bit, so the
    /// low nBits bits form a valid field. Higher bits stay as they were, since only the low bits
    /// are ever written.
    /// </summary>
    public static int GetBitShort(short iFullVal, ref int nBits, ref int iBitShort) {
      short iVal = iFullVal;
      if (iFullVal == 0)
        nBits = 2;
      else
        nBits = GetBitDepth(iFullVal);
      // At depth 16 the sign bit already is the field's top bit.
      if (nBits < 16) {
        SetBit(ref iVal, nBits - 1, GetBit(iVal, 15));
      }

      iBitShort = iVal;
      return 0;
    }

    /// <summary>
    /// Sign-extends an nBits-wide field: bit nBits - 1 decides whether bits nBits..15 are cleared
    /// or set. With nBits 4, field 1011 has bit 3 set, so OR with 0xFFF0 gives 0xFFFB, which is -5;
    /// field 0101 stays 5.
    /// </summary>
    public static int GetFullVal(short iBitShort, int nBits, ref short iFullVal) {
      iFullVal = iBitShort;
      if (nBits < 16) {
        if ((iBitShort & laBits[nBits - 1]) == 0) {
          // 3 to 16: -> 00001... till .. 10000... look at tables
          iFullVal =
            (short)((iFullVal | (short)laHighBitsOne[16 - nBits]) ^ (short)laHighBitsOne[16 - nBits]);
        } else {
          iFullVal |= (short)laHighBitsOne[16 - nBits];
        }
      }
      return 0;
    }

    /// <summary>
    /// Copies the low nBits bits of iBitShort to absolute bit iBitPos, where stream bit b is bit b
    /// % 16 of word b / 16. Bits are overwritten rather than OR-ed, since SetBit also clears. A
    /// field of at most 16 bits spans at most two words, so the next word must exist when a field
    /// crosses a boundary.
    /// </summary>
    public static int WriteBitShortToStream(ref short[] iaStream, short iBitShort, int nBits, int iBitPos) {
      int iBitPosMod16 = iBitPos%16;
      int iBitPosDiv16 = (iBitPos - iBitPosMod16)/16;
      for (int i = 0; i < nBits; i++) {
        // Bits past position 15 continue at bit 0 of the next word; iBitPos 14 with nBits 4 puts
        // two bits in word 0 and two in word 1.
        if ((iBitPosMod16 + i) <= 15) {

          SetBit(ref iaStream[iBitPosDiv16], (iBitPosMod16 + i), GetBit(iBitShort, i));
        } else {
          SetBit(ref iaStream[iBitPosDiv16 + 1], (iBitPosMod16 + i - 16), GetBit(iBitShort, i));
        }
      }
      return 0;
    }

    /// <summary>
    /// Inverse of WriteBitShortToStream: gathers nBits bits into the low bits of iBitShort with
    /// every higher bit 0, so GetFullVal is still needed to restore negatives.
    /// </summary>
    public static int ReadBitShortFromStream(ref short[] iaStream, ref short iBitShort, int nBits, int iBitPos) {
      int iBitPosMod16 = iBitPos%16;
      int iBitPosDiv16 = (iBitPos - iBitPosMod16)/16;
      iBitShort = 0;
      for (int i = 0; i < nBits; i++) {
        if ((iBitPosMod16 + i) > 15) {
          if ((iaStream[iBitPosDiv16 + 1] & laBits[iBitPosMod16 + i - 16]) != 0)
            iBitShort = (short)(iBitShort | (short)laBits[i]);
        } else {
          if ((iaStream[iBitPosDiv16] & laBits[iBitPosMod16 + i]) != 0)
            iBitShort = (short)(iBitShort | (short)laBits[i]);
        }
      }
      return 0;
    }

    /// <summary>
    /// Reads the first 2 bits of a fixed two-word stream into a local.
    /// </summary>
    public static void TestIt() {
      short[] iaStream = new short[] { -2233, 0 };
      short iBitShort = 0;

      ReadBitShortFromStream(ref iaStream, ref iBitShort, 2, 0);
    }

    /// <summary>
    /// Each block costs 4 header bits plus its length times the widest depth in it. The scratch
    /// buffer allows 32 bits per sample, covering 16 bits per sample plus headers, and the result
    /// is trimmed to whole used words; empty input yields an empty stream. Example: samples 3 and
    /// -2 have depths 3 and 2, so the header stores 2 and both take 3 bits, 10 bits in one word.
    /// </summary>
    public static void WriteArrayBitCompressed(short[] laData, int lFixedStepSize, out short[] laCompressedStream) {

      int nBits = 0;
      int iBitPos = 0;
      int nBitsAll = 4;

      // Holds the sign-aligned values of the current block between the depth pass and the write
      // pass; sized for one full block and reused.
      int[] laBitShortArrayVar = new int[lFixedStepSize];

      int nDataPointsFixed = lFixedStepSize;
      int nDataPoints = laData.Length;

      short[] laCompressedStreamTemp = new short[2 * nDataPoints];
      for (int i = 0; i < nDataPoints; i = i + nDataPointsFixed) {
        // lEnd is the last offset inside the block; 10 samples in blocks of 8 give lEnd 7, then 1
        // for the short final block.
        int lEnd = (i + nDataPointsFixed - 1) < (nDataPoints - 1) ? nDataPointsFixed - 1 : nDataPoints - 1 - i;
        short nBitsMax = 0;
        //for reading the number of bits
        for (int j = 0; j <= lEnd; j++) {
          GetBitShort(laData[i + j], ref nBits, ref laBitShortArrayVar[j]);
          if (nBits > nBitsMax)
            nBitsMax = (short)nBits;
        }
        // Depths run 2..16, so storing depth minus one fits the 4-bit header range 0..15.
        short iBitShortAll = (short)(nBitsMax - 1);
        WriteBitShortToStream(ref laCompressedStreamTemp, iBitShortAll, nBitsAll, iBitPos);
        iBitPos = iBitPos + 4;
        for (int j = 0; j <= lEnd; j++) {
          nBits = laBitShortArrayVar[j];
          // Narrowing back to short keeps the value from GetBitShort; only its low nBitsMax bits
          // are written.
          short iBitShort = (short)nBits;
          WriteBitShortToStream(ref laCompressedStreamTemp, iBitShort, nBitsMax, iBitPos);
          iBitPos = iBitPos + nBitsMax;
        }
      }
      // Rounds the used bit count up to whole words, so 44 bits become 3 shorts.
      int iLast1 = (int)(Math.Ceiling((double)iBitPos/16));
      laCompressedStream = new short[iLast1];
      for (int i = 0; i < iLast1; i++) {
        laCompressedStream[i] = laCompressedStreamTemp[i];
      }
    }

    /// <summary>
    /// Decodes WriteArrayBitCompressed output through the helper methods. The stream stores neither
    /// the sample count nor the block size, so both must match the values used when writing or
    /// block boundaries are misread.
    /// </summary>
    public static void ReadArrayBitCompressed2(short[] laCompressedStream, int nDataSamples, int lFixedStepSize, out short[] laData) {

      short iBitShort = 0;
      short iBitShortAll = 0;
      int iBitPos = 0;
      int nDataPointsFixed = lFixedStepSize;
      int nDataPoints = nDataSamples;
      laData = new short[nDataPoints];
      for (int i = 0; i < nDataPoints; i = i + nDataPointsFixed) {
        int lEnd = ((i + nDataPointsFixed - 1) > (nDataPoints - 1)) ? (nDataPoints - 1 - i) : nDataPointsFixed - 1;
        ReadBitShortFromStream(ref laCompressedStream, ref iBitShortAll, 4, iBitPos);
        // Undoes the minus one stored in the header.
        int nBitsMax = (int)iBitShortAll + 1;
        iBitPos = iBitPos + 4;
        for (int j = 0; j <= lEnd; j++) {
          ReadBitShortFromStream(ref laCompressedStream, ref iBitShort, nBitsMax, iBitPos);
          iBitPos = iBitPos + nBitsMax;
          GetFullVal(iBitShort, nBitsMax, ref laData[i + j]);
        }

      }
    }

    /// <summary>
    /// Same decoding as ReadArrayBitCompressed2, with ReadBitShortFromStream and GetFullVal written
    /// inline.
    /// </summary>
    public static void ReadArrayBitCompressed(short[] laCompressedStream, int nDataSamples, int lFixedStepSize, out short[] laData) {

      short iBitShort = 0;
      short iBitShortAll = 0;
      int iBitPos = 0;
      int nDataPointsFixed = lFixedStepSize;
      int nDataPoints = nDataSamples;
      laData = new short[nDataPoints];
      for (int i = 0; i < nDataPoints; i = i + nDataPointsFixed) {
        int lEnd = ((i + nDataPointsFixed - 1) > (nDataPoints - 1)) ? (nDataPoints - 1 - i) : nDataPointsFixed - 1;

        // read - nBits maximum
        {
          // Inline read of the 4-bit block header starting at iBitPos.
          int iBitPosMod16 = iBitPos%16;
          int iBitPosDiv16 = (iBitPos - iBitPosMod16)/16;
          iBitShortAll = 0;
          for (int k = 0; k < 4; k++) {
            if ((iBitPosMod16 + k) > 15) {
              if ((laCompressedStream[iBitPosDiv16 + 1] & laBits[iBitPosMod16 + k - 16]) != 0) {
                iBitShortAll = (short)(iBitShortAll | (short)laBits[k]);
              }
            } else {
              if ((laCompressedStream[iBitPosDiv16] & laBits[iBitPosMod16 + k]) != 0) {
                iBitShortAll = (short)(iBitShortAll | (short)laBits[k]);
              }
            }
          }

        }


        int nBitsMax = (int)iBitShortAll + 1;
        iBitPos = iBitPos + 4;
        for (int j = 0; j <= lEnd; j++) {

          // read individual
          {
            int iBitPosMod16 = iBitPos%16;
            int iBitPosDiv16 = (iBitPos - iBitPosMod16)/16;
            iBitShort = 0;
            for (int k = 0; k < nBitsMax; k++) {
              if ((iBitPosMod16 + k) > 15) {
                if ((laCompressedStream[iBitPosDiv16 + 1] & laBits[iBitPosMod16 + k - 16]) != 0) {
                  iBitShort = (short)(iBitShort | (short)laBits[k]);
                }
              } else {
                if ((laCompressedStream[iBitPosDiv16] & laBits[iBitPosMod16 + k]) != 0) {
                  iBitShort = (short)(iBitShort | (short)laBits[k]);
                }
              }
            }

          }


          iBitPos = iBitPos + nBitsMax;
          laData[i + j] = iBitShort;
          // Inline sign extension from the field's top bit, as in GetFullVal.
          if (nBitsMax < 16) {
            if ((iBitShort & laBits[nBitsMax - 1]) == 0) {
              // 3 to 16: -> 00001... till .. 10000... look at tables
              laData[i + j] = (short)((laData[i + j] | (short)laHighBitsOne[16 - nBitsMax]) ^ (short)laHighBitsOne[16 - nBitsMax]);
            } else {
              laData[i + j] |= (short)laHighBitsOne[16 - nBitsMax];
            }

          }
        }
      }
    }

    /// <summary>
    /// Decodes the same layout from bytes where byte 2k is the low byte and byte 2k + 1 the high
    /// byte of word k, as TestBitCompressionByte builds it with BitConverter on a little-endian
    /// machine; stream bit b is then bit b % 8 of byte b / 8.
    /// </summary>
    public static void ReadArrayBitCompressed(byte[] laCompressedStream, int nDataSamples, int lFixedStepSize, out short[] laData) {

      short iBitShort = 0;
      short iBitShortAll = 0;
      int iBitPos = 0;
      int nDataPointsFixed = lFixedStepSize;
      int nDataPoints = nDataSamples;
      laData = new short[nDataPoints];
      // Byte index and bit-in-byte of the read position; both start at 0 for the first header and
      // are recomputed whenever iBitPos advances.
      int iBitPosMod8 = 0;
      int iBitPosDiv8 = 0;
      for (int i = 0; i < nDataPoints; i = i + nDataPointsFixed) {
        int lEnd = ((i + nDataPointsFixed - 1) > (nDataPoints - 1)) ? (nDataPoints - 1 - i) : nDataPointsFixed - 1;

        // read - nBits maximum
        {
          iBitShortAll = 0;
          for (int k = 0; k < 4; k++) {
            int nBitPos = iBitPosMod8 + k;
            // A field starts at bit 0..7 of a byte and may be 16 bits long, so it can reach bit 22
            // and touch three bytes; this selects the byte and the bit inside it.
            if (nBitPos > 15) {
              if ((laCompressedStream[iBitPosDiv8 + 2] & laBits[nBitPos - 16]) != 0) {
                iBitShortAll |= (short)laBits[k];
              }
            } else if (nBitPos > 7) {
              if ((laCompressedStream[iBitPosDiv8 + 1] & laBits[nBitPos - 8]) != 0) {
                iBitShortAll |= (short)laBits[k];
              }

            } else {
              if ((laCompressedStream[iBitPosDiv8] & laBits[nBitPos]) != 0) {
                iBitShortAll |= (short)laBits[k];
              }
            }
          }

        }


        int nBitsMax = (int)iBitShortAll + 1;
        iBitPos = iBitPos + 4;

        iBitPosMod8 = iBitPos%8;
        iBitPosDiv8 = (iBitPos - iBitPosMod8)/8;

        for (int j = 0; j <= lEnd; j++) {

          // read individual
          {

            iBitShort = 0;
            for (int k = 0; k < nBitsMax; k++) {
              int nBitPos = iBitPosMod8 + k;
              if (nBitPos > 15) {
                if ((laCompressedStream[iBitPosDiv8 + 2] & laBits[nBitPos - 16]) != 0) {
                  iBitShort |= (short)laBits[k];
                }
              } else if (nBitPos > 7) {
                if ((laCompressedStream[iBitPosDiv8 + 1] & laBits[nBitPos - 8]) != 0) {
                  iBitShort |= (short)laBits[k];
                }

              } else {
                if ((laCompressedStream[iBitPosDiv8] & laBits[nBitPos]) != 0) {
                  iBitShort |= (short)laBits[k];
                }
              }
            }

          }

          iBitPos = iBitPos + nBitsMax;

          iBitPosMod8 = iBitPos%8;
          iBitPosDiv8 = (iBitPos - iBitPosMod8)/8;
          // laHighBitsOne is already short, so the masks apply without the casts the short-stream
          // readers use.
          if (nBitsMax < 16) {
            if ((iBitShort & laBits[nBitsMax - 1]) == 0) {
              // 3 to 16: -> 00001... till .. 10000... look at tables
              iBitShort = (short)((iBitShort | laHighBitsOne[16 - nBitsMax]) ^ laHighBitsOne[16 - nBitsMax]);
            } else {
              iBitShort |= laHighBitsOne[16 - nBitsMax];
            }

          }
          laData[i + j] = iBitShort;
        }
      }
    }

    /// <summary>
    /// Builds 5,000,000 samples whose random amplitude is scaled by (i / nSamples) squared, so
    /// early blocks need few bits and later ones up to 16, then compresses with blocks of 8,
    /// decodes, and reads original and decoded samples side by side.
    /// </summary>
    public static void TestBitCompression() {
      int nSamples = 5000000;
      short[] laData = new short[nSamples];
      Random rnd = new Random();
      for (int i = 0; i < nSamples; i++) {
        // rnd.Next(65535) gives 0..65534, so adding short.MinValue yields -32768..32766.
        short iSample = (short)(rnd.Next(65535) + short.MinValue);
        laData[i] = (short)((1.0*i/nSamples)*i/nSamples*iSample);
      }
      short[] laCompressedStream;
      WriteArrayBitCompressed(laData, 8, out laCompressedStream);
      short[] laData2;
      ReadArrayBitCompressed(laCompressedStream, nSamples, 8, out laData2);
      for (int i = 0; i < laData2.Length; i++) {
        short s2 = laData2[i];
        short s1 = laData[i];
      }
    }

    /// <summary>
    /// Same data and compression as TestBitCompression, but splits each compressed word into two
    /// bytes with BitConverter.GetBytes and decodes through the byte[] overload.
    /// </summary>
    public static void TestBitCompressionByte() {

      int nSamples = 5000000;
      short[] laData = new short[nSamples];
      Random rnd = new Random();
      for (int i = 0; i < nSamples; i++) {
        short iSample = (short)(rnd.Next(65535) + short.MinValue);
        laData[i] = (short)((1.0*i/nSamples)*i/nSamples*iSample);

      }
      short[] laCompressedStream;
      WriteArrayBitCompressed(laData, 8, out laCompressedStream);

      byte[] laCompressedStreamTemp = new byte[2*laCompressedStream.Length];
      byte[] dummy2;
      for (int i = 0; i < laCompressedStream.Length; i++) {
        dummy2 = BitConverter.GetBytes(laCompressedStream[i]);
        laCompressedStreamTemp[2*i] = dummy2[0];
        laCompressedStreamTemp[2*i + 1] = dummy2[1];
      }

      short[] laData2;
      ReadArrayBitCompressed(laCompressedStreamTemp, nSamples, 8, out laData2);
      for (int i = 0; i < laData2.Length; i++) {
        short s2 = laData2[i];
        short s1 = laData[i];
      }
    }

    /// <summary>
    /// Stores each element minus its predecessor, wrapped into short range by adding or subtracting
    /// 65536, so IntegrateShortArray recovers the input exactly: 30000 followed by -30000 gives
    /// -60000, which wraps to 5536. Element 0 is copied only when bCopyFirstElement is true and
    /// otherwise stays 0.
    /// </summary>
    private static void DifferentiateShortArray(short[] laData, bool bCopyFirstElement, out short[] laDiffData) {

      laDiffData = new short[laData.Length];
      if (bCopyFirstElement)
        laDiffData[0] = laData[0];
      // Each difference reads only laData, so walking backwards gives the same result as walking
      // forwards.
      for (int i = laData.Length - 1; i > 0; i--) {
        int iDiff = laData[i] - laData[i - 1];
        if (iDiff > short.MaxValue)
          iDiff = iDiff - 65536;
        else if (iDiff < short.MinValue)
          iDiff = iDiff + 65536;
        laDiffData[i] = (short)(iDiff);
      }
    }

    /// <summary>
    /// Running sum that inverts DifferentiateShortArray with the first element copied, wrapping the
    /// same way: 30000 plus 5536 is 35536, which wraps to -30000. An empty array throws at
    /// laData[0].
    /// </summary>
    private static void IntegrateShortArray(short[] laData, out short[] laIntegData) {

      laIntegData = new short[laData.Length];
      laIntegData[0] = laData[0];
      for (int i = 1; i < laData.Length; i++) {
        int iIntegralSum = laData[i] + laIntegData[i - 1];
        if (iIntegralSum > short.MaxValue)
          iIntegralSum = iIntegralSum - 65536;
        else if (iIntegralSum < short.MinValue)
          iIntegralSum = iIntegralSum + 65536;
        laIntegData[i] = (short)(iIntegralSum);
      }
    }

    /// <summary>
    /// Runs differentiate-then-integrate (or the reverse order when bDiff is false) on 50,000
    /// random samples and computes each element's deviation from the input.
    /// </summary>
    public static void TestDiffInteg() {

      int nSamples = 50000;
      short[] laData = new short[nSamples];
      Random rnd = new Random();
      for (int i = 0; i < nSamples; i++) {
        // Subtracting short.MinValue adds 32768, giving 32768..98302, which the cast wraps back
        // into short range under the default unchecked context.
        laData[i] = (short)(rnd.Next(65535) - short.MinValue);
      }
      short[] laDiff;
      bool bDiff = true;
      if (bDiff) {
        short[] laXXX;
        DifferentiateShortArray(laData, true, out laXXX);
        IntegrateShortArray(laXXX, out laDiff);
      } else {
        short[] laIntegrate1;
        IntegrateShortArray(laData, out laIntegrate1);
        DifferentiateShortArray(laIntegrate1, true, out laDiff);
      }
      for (int i = 0; i < laDiff.Length; i++) {

        int iDiff = laDiff[i] - laData[i];
      }
    }

    /// <summary>
    /// With bDifferentiate the block coder sees first differences, which need fewer bits when
    /// neighbouring samples are close; the first element is kept whole. The flag, block size and
    /// sample count are needed again to decompress.
    /// </summary>
    public static void CompressShortArray(short[] laData, bool bDifferentiate, int lFixedStepSize, out short[] laCompressedData) {
      short[] laData2;
      if (bDifferentiate) {
        DifferentiateShortArray(laData, true, out laData2);
      } else {
        laData2 = laData;
      }
      WriteArrayBitCompressed(laData2, lFixedStepSize, out laCompressedData);
    }

    /// <summary>
    /// Reverses CompressShortArray: decodes the blocks, then rebuilds absolute values by running
    /// sum when the data were differentiated.
    /// </summary>
    public static void DecompressShortArray(short[] laCompressedData, int nDataSamples, bool bDifferentiated, int lFixedStepSize, out short[] laData) {
      ReadArrayBitCompressed(laCompressedData, nDataSamples, lFixedStepSize, out laData);
      if (bDifferentiated) {
        short[] laIntegData;
        IntegrateShortArray(laData, out laIntegData);
        laData = laIntegData;
      }
    }

    /// <summary>
    /// Byte-stream counterpart of DecompressShortArray, using the byte[] reader.
    /// </summary>
    public static void DecompressByteArray(byte[] laCompressedData, int nDataSamples, bool bDifferentiated, int lFixedStepSize, out short[] laData) {
      ReadArrayBitCompressed(laCompressedData, nDataSamples, lFixedStepSize, out laData);
      if (bDifferentiated) {
        short[] laIntegData;
        IntegrateShortArray(laData, out laIntegData);
        laData = laIntegData;
      }
    }


    /// <summary>
    /// Compresses the same 241 random samples without differencing, twice in each of 5,320 passes,
    /// discarding the outputs.
    /// </summary>
    public static void TestCompress() {
      int nSamples = 5320;
      int nSamples1 = 241;
      short[] laData = new short[nSamples1];
      Random rnd = new Random();
      for (int i = 0; i < nSamples1; i++) {
        short iSample = (short)(rnd.Next(65535) - short.MinValue);
        laData[i] = iSample;
      }
      for (int i = 0; i < nSamples; i++) {
        short[] laOut;
        ALSAZO.Base.Compression.BitCompression.CompressShortArray(laData, false, 8, out laOut);
        short[] laData2;
        ALSAZO.Base.Compression.BitCompression.CompressShortArray(laData, false, 8, out laData2);
      }
    }

    /// <summary>
    /// Returns compressed length over original length; the 2-byte factors cancel. Eight samples of
    /// depth 5 need 4 + 40 = 44 bits, or 3 shorts, giving 3/8 = 0.375. bVerify also decompresses
    /// the result. An empty laData gives 0/0, which is NaN.
    /// </summary>
    public static double GetCompressionRatio(short[] laData, bool bDifferentiate, int lFixedStepSize, bool bVerify) {

      short[] laOut;
      ALSAZO.Base.Compression.BitCompression.CompressShortArray(laData, bDifferentiate, lFixedStepSize, out laOut);
      if (bVerify) {
        short[] laIn;
        ALSAZO.Base.Compression.BitCompression.DecompressShortArray(laOut, laData.Length, bDifferentiate, lFixedStepSize, out laIn);
        for (int j = 0; j < laIn.Length; j++) {
        }
      }
      double dCompRatio = (double)(2*laOut.Length)/(2*laData.Length);
      return dCompRatio;
    }

    /// <summary>
    /// Runs once before any static member is used, so both tables are filled by the time GetBit,
    /// SetBit or the readers index them.
    /// </summary>
    static BitCompression() {
      laBits = new[] {(int)Math.Pow(2.0, 0), (int)Math.Pow(2.0, 1), (int)Math.Pow(2.0, 2), (int)Math.Pow(2.0, 3),(int)Math.Pow(2.0, 4), (int)Math.Pow(2.0, 5), 
      (int)Math.Pow(2.0, 6), (int)Math.Pow(2.0, 7), (int)Math.Pow(2.0, 8), (int)Math.Pow(2.0, 9), (int)Math.Pow(2.0, 10), (int)Math.Pow(2.0, 11), 
      (int)Math.Pow(2.0, 12), (int)Math.Pow(2.0, 13), (int)Math.Pow(2.0, 14), (int)Math.Pow(2.0, 15), (int)Math.Pow(2.0, 16), (int)Math.Pow(2.0, 17), 
      (int)Math.Pow(2.0, 18), (int)Math.Pow(2.0, 19), (int)Math.Pow(2.0, 20), (int)Math.Pow(2.0, 21), (int)Math.Pow(2.0, 22), (int)Math.Pow(2.0, 23), 
      (int)Math.Pow(2.0, 24), (int)Math.Pow(2.0, 25), (int)Math.Pow(2.0, 26), (int)Math.Pow(2.0, 27), (int)Math.Pow(2.0, 28), (int)Math.Pow(2.0, 29), (int)Math.Pow(2.0, 30), (int)Math.Pow(2.0, 31)};
      laHighBitsOne =
        new short[] {
          0, (short)-Math.Pow(2.0, 15), (short)-Math.Pow(2.0, 14), (short)-Math.Pow(2.0, 13), (short)-Math.Pow(2.0, 12),
                        (short)-Math.Pow(2.0, 11), (short)-Math.Pow(2.0, 10), (short)-Math.Pow(2.0, 9), (short)-Math.Pow(2.0, 8), (short)-Math.Pow(2.0, 7), (short)-Math.Pow(2.0, 6),
                        (short)-Math.Pow(2.0, 5), (short)-Math.Pow(2.0, 4), (short)-Math.Pow(2.0, 3), (short)-Math.Pow(2.0, 2), (short)-Math.Pow(2.0, 1), (short)-Math.Pow(2.0, 0)
        };

      dcLog2 = Math.Log(2);

    }

  }
}
