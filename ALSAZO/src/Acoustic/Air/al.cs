using System;

using System.IO;


using System.Drawing;
 
 
using ALSAZO.Base.MemoryStream;

internal sealed class al
{
    /// <summary>
    /// Inflates all of source into destination in chunks of 81920 bytes until the decoder returns
    /// zero.
    /// </summary>
    public static void ex(Stream source, Stream destination)
    {
        byte[] buffer = new byte[81920];
        var inflater = new am(source);
        int read;
        while ((read = inflater.fm(buffer, 0, buffer.Length)) > 0)
            destination.Write(buffer, 0, read);
    }

    internal static int ey(int a)
    {
        switch (a)
        {
            case 18: return 3;
            case 19: return 2;
            case 24: return 7;
            case 25: return 6;
            case 28: return 1;
            case 29: return 4;
            case 32: return 0;
            default: return -1;
        }
    }

    internal static int ez(int a)
    {
        switch (a)
        {
            case 16: return 8;
            case 17: return 5;
            default: return -1;
        }
    }

    public sealed class am
    {
        private BitReader reader;
        private ak codes;

        private bool lastBlock;

        private int storedRemaining;
        private long blockStart;
        private long blockEnd;
        private bool finished;
        private int copyLength;
        private bool blockDone;
        /// <summary>
        /// The window holds at least the largest back-reference distance, so earlier output stays
        /// available for copies.
        /// </summary>
        private SlidingWindow window = new SlidingWindow(32769);
        private int blockType = -1;
        private int copyDistance = -1;

        public am(Stream stream)
        {
            reader = new BitReader(stream);
        }

        public int fm(byte[] buffer, int offset, int count)
        {
            if (count == 0 || finished) return 0;

            int total = 0;
            while (total < count)
            {
                // A header is read whenever no block is active, including after a block has
                // returned zero bytes.
                while (blockType < 0 && !finished)
                    finished = !ReadBlockHeader();
                if (finished) break;

                int read = ReadBlockData(buffer, offset + total, count - total);
                if (read > 0)
                    total += read;
                else
                    blockType = -1;
            }

            return total;
        }

        private bool ReadBlockHeader()
        {
            // Once the block flagged as last has been read, no further header is parsed and fm
            // reports the end of data.
            if (lastBlock) return false;

            blockStart = reader.Position;
            lastBlock = reader.ReadBits(1) > 0;
            blockType = reader.ReadBits(4);
            if (blockType == 10)
            {
                reader.AlignToByte();
                // The stored-block length is read as 16 bits and XORed with a fixed mask before
                // use, after aligning to a byte boundary.
                storedRemaining = reader.ReadBits(16) ^ 37075;
                codes = null;
                // Stored blocks are copied directly and never use the symbol decoder, so blockDone
                // is set to skip the decoding branch.
                blockDone = true;
            }
            else if (blockType == 5)
            {
                storedRemaining = 0;
                // Block type 5 uses a fixed code table shared by all blocks; type 14 builds its
                // tables from the stream.
                codes = ae.dd;
                blockDone = false;
            }
            else if (blockType == 14)
            {
                ai[] literalCodes;
                ai[] distanceCodes;
                ReadDynamicTables(reader, out literalCodes, out distanceCodes);
                storedRemaining = 0;
                codes = ae.dp(literalCodes, distanceCodes);
                blockDone = false;
            }

            blockEnd = reader.Position;
            return true;
        }

        private int ReadBlockData(byte[] buffer, int offset, int count)
        {
            int start = offset;
            if (blockType == 10)
            {
                if (storedRemaining > 0)
                {
                    int chunk = Math.Min(count, storedRemaining);
                    reader.ReadBytes(buffer, offset, chunk);
                    window.Write(buffer, offset, chunk);
                    storedRemaining -= chunk;
                    count -= chunk;
                    offset += chunk;
                }
            }
            else if (!blockDone)
            {
                // A back-reference cut short by a full output buffer is resumed first, before any
                // new symbol is decoded.
                if (copyLength > 0)
                    CopyPending(buffer, ref offset, ref count);

                while (count > 0)
                {
                    int symbol = DecodeSymbol(reader, codes.ev);
                    // Symbol 256 ends the block; symbols 257 to 285 start a back-reference and
                    // smaller ones are literal bytes.
                    blockDone = symbol == 256;
                    if (blockDone) break;

                    if (symbol < 256)
                    {
                        buffer[offset++] = (byte)symbol;
                        window.WriteByte((byte)symbol);
                        count -= 1;
                    }
                    else if (symbol <= 285)
                    {
                        int length = DecodeLength(reader, symbol);
                        int distance = DecodeDistance(reader, codes.ew);
                        copyDistance = distance;
                        copyLength = length;
                        CopyPending(buffer, ref offset, ref count);
                    }
                }
            }

            blockEnd = reader.Position;
            return offset - start;
        }

        private void CopyPending(byte[] buffer, ref int offset, ref int count)
        {
            // Only as much of the copy as fits in the caller's buffer is produced now; the rest
            // stays in copyLength for the next call.
            int remaining = Math.Min(copyLength, count);
            // At most copyDistance bytes can be read from the window at once, because a copy
            // longer than its distance repeats its own output. For example, distance 2 and length
            // 5 reads 2 bytes and emits them as 2, 2, then 1.
            byte[] chunk = window.Read(copyDistance, Math.Min(remaining, copyDistance));
            count -= remaining;
            copyLength -= remaining;

            while (remaining > chunk.Length)
            {
                Array.Copy(chunk, 0, buffer, offset, chunk.Length);
                offset += chunk.Length;
                remaining -= chunk.Length;
                // Each repeated chunk is written back to the window so later references see the
                // expanded output.
                window.Write(chunk, 0, chunk.Length);
            }

            Array.Copy(chunk, 0, buffer, offset, remaining);
            offset += remaining;
            window.Write(chunk, 0, remaining);
        }

        public bool fq(int count)
        {
            byte[] buffer = new byte[1024];
            int read;
            // Skips up to count output bytes; returns false if the data ended first.
            while (count > 0 && (read = fm(buffer, 0, Math.Min(1024, count))) > 0)
                count -= read;
            return count <= 0;
        }

        public void fr()
        {
            byte[] a = new byte[1024];
            // Decodes and discards the rest of the stream.
            do
            {
            } while (fm(a, 0, 1024) > 0);
        }

        private static int DecodeSymbol(BitReader bits, aj node)
        {
            // Walks the tree one bit at a time, a set bit taking eu and a clear bit taking et,
            // until a leaf (er) is reached.
            while (node != null && !node.er)
                node = bits.ReadBits(1) > 0 ? node.eu : node.et;
            return node.es;
        }

        private static int DecodeLength(BitReader bits, int symbol)
        {
            int baseLength, extraBits;
            ae.dt(symbol, out baseLength, out extraBits);
            if (extraBits > 0)
                return baseLength + bits.ReadBits(extraBits);
            return baseLength;
        }

        private static int DecodeDistance(BitReader bits, aj tree)
        {
            int symbol = DecodeSymbol(bits, tree);
            int baseDistance = ae.di[symbol];
            int extraBits = ae.dj[symbol];
            if (extraBits > 0)
                return baseDistance + bits.ReadBits(extraBits);
            return baseDistance;
        }

        private void ReadDynamicTables(BitReader bits, out ai[] literalCodes, out ai[] distanceCodes)
        {
            // Header counts are offset by their minimums: 257 literal/length codes, 1 distance
            // code and 4 code-length codes.
            int literalCount = bits.ReadBits(5) + 257;
            int distanceCount = bits.ReadBits(5) + 1;
            int codeLengthCount = bits.ReadBits(4) + 4;
            int[] order = ae.de;
            int[] codeLengths = new int[19];
            // Code-length code lengths arrive in the order given by ae.de, not by symbol; entries
            // past codeLengthCount stay zero.
            for (int i = 0; i < codeLengthCount; i++)
                codeLengths[order[i]] = bits.ReadBits(3);

            aj codeLengthTree = ae.dq(ae.dm(codeLengths));
            // Literal and distance lengths are read as one sequence, so a repeat may run across
            // the boundary between the two tables.
            int[] lengths = ReadCodeLengths(bits, codeLengthTree, literalCount + distanceCount);

            literalCodes = new ai[literalCount];
            for (int i = 0; i < literalCount; i++)
                literalCodes[i].eq = lengths[i];
            ae.dn(literalCodes);

            distanceCodes = new ai[distanceCount];
            for (int i = 0; i < distanceCount; i++)
                distanceCodes[i].eq = lengths[i + literalCount];
            ae.dn(distanceCodes);
        }

        private static int[] ReadCodeLengths(BitReader bits, aj tree, int count)
        {
            int[] lengths = new int[count];
            int index = 0;
            while (index < count)
            {
                int symbol = DecodeSymbol(bits, tree);
                if (symbol < 16)
                {
                    lengths[index] = symbol;
                }
                else if (symbol == 16)
                {
                    int repeat = bits.ReadBits(2) + 3;
                    for (int r = 0; r < repeat; r++)
                        lengths[index + r] = lengths[index - 1];
                    // One is subtracted because index is incremented again after the branch.
                    index += repeat - 1;
                }
                else if (symbol == 17)
                {
                    int zeros = bits.ReadBits(3) + 3;
                    // Symbol 17 leaves 3 to 10 zero lengths and symbol 18 leaves 11 to 138; the
                    // array is already zeroed, so only index moves.
                    index += zeros - 1;
                }
                else if (symbol == 18)
                {
                    int zeros = bits.ReadBits(7) + 11;
                    index += zeros - 1;
                }

                index++;
            }

            return lengths;
        }
    }

    private sealed class BitReader
    {
        private uint bitBuffer;
        private int bitOffset;

        private int bitCount;
        private Stream stream;

        internal long Position;

        internal BitReader(Stream source)
        {
            stream = source;
        }

        internal int ReadBits(int count)
        {
            Position += count;
            // Number of bits still needed beyond those already buffered; when zero or negative no
            // stream byte is read.
            int missing = count - (bitCount - bitOffset);
            while (missing > 0)
            {
                // Each missing byte is ORed in above the bits already buffered, so bits are
                // consumed least-significant first; a negative ReadByte at end of stream fails the
                // checked cast and throws rather than feeding garbage bits.
                bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
                bitCount += 8;
                missing -= 8;
            }

            int result = (int)(bitBuffer >> bitOffset) & ((1 << count) - 1);
            bitOffset += count;
            // When every buffered bit has been used the reader resets to empty, so the next call
            // starts a fresh byte.
            if (bitCount == bitOffset)
            {
                bitCount = bitOffset = 0;
                bitBuffer = 0u;
                return result;
            }

            // Once a whole byte or more has been consumed the buffer is shifted down, so bitBuffer
            // never has to hold more than the few pending bits plus the newly read bytes.
            if (bitOffset >= 8)
            {
                bitBuffer >>= bitOffset;
                bitCount -= bitOffset;
                bitOffset = 0;
            }

            return result;
        }

        internal void AlignToByte()
        {
            // Skipped padding bits still count toward Position, keeping it a true bit offset into
            // the stream.
            if (bitCount != bitOffset)
                Position += bitCount - bitOffset;
            bitCount = bitOffset = 0;
            bitBuffer = 0u;
        }

        internal void ReadBytes(byte[] data, int offset, int count)
        {
            int read = stream.Read(data, offset, count);
            // Position is kept in bits, so the byte count is multiplied by eight.
            Position += read << 3;
        }
    }

    private sealed class SlidingWindow
    {
        private byte[] buffer;
        private int position;
        internal int Size;
        internal long TotalWritten;

        internal SlidingWindow(int size)
        {
            Size = size;
            buffer = new byte[size];
        }

        internal void WriteByte(byte value)
        {
            buffer[position++] = value;
            if (position >= Size) position = 0;
            TotalWritten++;
        }

        internal void Write(byte[] data, int offset, int count)
        {
            TotalWritten += count;
            // If the write is at least as large as the window, only its last Size bytes are kept,
            // starting at position 0.
            if (count >= Size)
            {
                Array.Copy(data, offset + count - Size, buffer, 0, Size);
                position = 0;
                return;
            }

            // A write that passes the end of the buffer is split, with the remainder wrapping to
            // the start.
            if (position + count > Size)
            {
                int first = Size - position;
                int rest = position + count - Size;
                Array.Copy(data, offset, buffer, position, first);
                Array.Copy(data, offset + first, buffer, 0, rest);
                position = rest;
                return;
            }

            Array.Copy(data, offset, buffer, position, count);
            position += count;
            if (position == Size) position = 0;
        }

        internal byte[] Read(int distance, int count)
        {
            byte[] result = new byte[count];
            // A distance larger than the write position means the data starts in the wrapped tail
            // at the end of the buffer. For example, with Size 10, position 3 and distance 5,
            // reading starts at index 8.
            if (position < distance)
            {
                int tail = distance - position;
                if (tail < count)
                {
                    Array.Copy(buffer, Size - tail, result, 0, tail);
                    Array.Copy(buffer, 0, result, tail, count - tail);
                }
                else
                {
                    Array.Copy(buffer, Size - tail, result, 0, count);
                }
            }
            else
            {
                Array.Copy(buffer, position - distance, result, 0, count);
            }

            return result;
        }
    }
}
internal static class ProjectVersionInfo
{
    internal const string ap = "1.3.0.115";
    internal const string aq = "";
    internal const string ar = "2019";
    internal const string at = "5";
    internal const string au = "2";
};
internal struct ai
{
    public int ep;
    public int eq;
}

namespace ALSAZO.Acoustic.Air
{
    /// <summary>
    /// Provides an interface for implementing different air-loss calculation models.
    /// </summary>
    public interface IAirLoss
    {
        /// <summary>
        /// Temperature in degrees of Celsius, higher values result in higher air loss.
        /// </summary>
        double Temperature { get; set; }
        /// <summary>
        /// Relative humidity in percent, lower values result in higher air loss.
        /// </summary>
        double Humidity { get; set; }
        /// <summary>
        /// Barometric pressure in hectopascals, lower values result in higher air loss.
        /// </summary>
        double Pressure { get; set; }
        /// <summary>
        /// Returns air-loss per 1 meter of distance for a given frequency band expressed in dB.
        /// </summary>
        /// <param name="iBandIndex">Third-octave band index, see <see cref="S3.Math.DSP.Constants.ThirdOctaveFrequencies"/> for details on third-octave frequencies. Values below 0 will return 0.</param>
        double GetAirLossPerMeter(int iBandIndex);
    }

    /// <summary>
    /// Provides an interface for implementing different air-loss calculation models.
    /// </summary>
    public interface IAirLossPrimitive
    {
        /// <summary>
        /// Temperature in degrees of Celsius, higher values result in higher air loss.
        /// </summary>
        double Temperature { get; set; }
        /// <summary>
        /// Relative humidity in percent, lower values result in higher air loss.
        /// </summary>
        double Humidity { get; set; }
        /// <summary>
        /// Barometric pressure in hectopascals, lower values result in higher air loss.
        /// </summary>
        double Pressure { get; set; }
        /// <summary>
        /// Returns air-loss per 1 meter of distance for a given frequency band expressed in dB.
        /// </summary>
        /// <param name="dFrequency">Frequency in Hz</param>
        double GetAirLossPerMeter(double dFrequency);
    }

    /// <summary>
    /// Provides an interface for implementing different air property calculation methods.
    /// </summary>
    public interface IAirProperties : IAirLoss
    {
        /// <summary>
        /// Retrieves current speed of sound.
        /// </summary>
        double Speed { get; }

    }//interface IAirProperties : IAirLoss

}//namespace S3.Acoustic.Air

namespace ALSAZO.Base
{
    /// <summary>
    /// Identifies a result of a processing operation.
    /// </summary>
    public enum ProcessResult
    {
        /// <summary>
        /// The operation has succeeded.
        /// </summary>
        Success = 0,
        /// <summary>
        /// The operation has failed.
        /// </summary>
        Failed = 1,
    }

}//namespace S3.Base

namespace ALSAZO.Base.Generic
{
    /// <summary>
    /// Identifies a possible result of an "add to collection" operation.
    /// </summary>
    public enum CheckNewKeyResult
    {
        /// <summary>
        /// The operation has succeeded. A valid key has been found.
        /// </summary>
        SuccessValidKey = 0,
        /// <summary>
        /// The operation has failed. The key already exists in the collection.
        /// </summary>
        FailedKeyExists = 1,
        /// <summary>
        /// The operation has failed. The key is empty (null).
        /// </summary>
        FailedKeyEmpty = 2,

    }//enum CheckNewKeyResult

}//namespace S3.Base.Generic

namespace ALSAZO.Base.Interfaces
{
    /// <summary>
    /// Defines an object capable of copying its content to a new instance.
    /// </summary>
    public interface ICopyDeepProvider
    {
        /// <summary>
        /// Returns a copy of the object.
        /// </summary>
        object CopyDeep();
    }//interface ICopyDeepProvider

}//namespace S3.Base.Interfaces

namespace ALSAZO.Base.Interfaces
{

    /// <summary>
    /// Interface to provide an instance with a named key. A named key is an object containing a string whose 
    /// objective is to identify the object within a collection of objects. The string can represent a count number or an index value.
    /// </summary>
    public interface IKeyProvider
    {
        /// <summary>
        /// Returns a key containing a valid string identifier which is linked to the object. The key is intentionally 
        /// represented as a string with no other internal structure to allow it to be used from different containing objects.
        /// </summary>
        String Key { get; set; } 

    }//interface IKeyProvider

}//namespace S3.Base.Interfaces

namespace ALSAZO.Base.Interfaces
{
    /// <summary>
    /// Interface for a S3.Base.MemoryStream.LSC loader
    /// </summary>
    public interface ILoadable
    {
        /// <summary>
        /// Implements the way the object loads itself from the data source.
        /// </summary>
        /// <param name="cSource">Data Source.</param>
        /// <returns>Size of object on source in bytes.</returns>
        int LoadFromSource(ILoadSource cSource);
    }
}
namespace ALSAZO.Base.Interfaces
{
    /// <summary>
    /// Interface class to extend the IObjectLSCBuffer interface with key - value methods.
    /// </summary>
    public interface IObjectKLSCBuffer : IObjectLSCBuffer
    {

        /// <summary>
        /// Gets or sets the item at the given index.
        /// </summary>
        /// <param name="iIndex">Index.</param>
        new IObjectKLSC this[int iIndex] { get; set; }
        /// <summary>
        /// Returns the index of the item with a specific key.
        /// </summary>
        /// <param name="sKey">Key</param>
        int FindByKey(string sKey);
    }

}//namespace S3.Base.Interfaces
namespace ALSAZO.Base.Interfaces
{
    /// <summary>
    /// Provides an interface for buffering objects with defined IObjectLSC implementations.
    /// </summary>
    public interface IObjectLSCBuffer
    {
        IObjectLSC this[int iIndex] { get; set; }
        int Count { get; }
        void Clear();

    }//public interface IObjectLSCBuffer 

}//namespace S3.Base.Interfaces

namespace ALSAZO.Base.Interfaces
{
    /// <summary>
    /// Interface for a S3.Base.MemoryStream.LSC saver
    /// </summary>
    public interface ISaveable
    {
        /// <summary>
        /// Saves the data of the object to the data target.
        /// </summary>
        void SaveToTarget(ISaveTarget cTarget);
    }

}//namespace S3.Base.Interfaces

namespace ALSAZO.Base.MemoryStream
{
    /// <summary>
    /// Inteface to provide a class with basic logical-structure-chunk loading capabilities from a memory stream.
    /// </summary>
    public interface ILoadSource
    {
        /// <summary>
        /// Returns current memory address (on a byte basis)
        /// </summary>
        /// <returns>Memory address at which the load process is.</returns>
        long GetAddr();
        /// <summary>
        /// Sets memory address to start load process from.
        /// </summary>
        /// <param name="lAddr">Memory address to start the load process from.</param>
        void SetAddr(long lAddr);

        /// <summary>
        /// Loads 1 byte from the memory stream.
        /// </summary>
        /// <returns>1 byte from the memory stream. Consequently increases memory stream load
        /// process by 1 byte.</returns>
        byte GetByte();
        /// <summary>
        /// Loads an array of bytes from the memory stream.
        /// </summary>
        /// <param name="nCount">Number of bytes to load.</param>
        /// <returns>Requested amount of bytes from the memory stream. Consequently increases memory stream 
        /// load process by [count] bytes.</returns>
        byte[] GetByteArray(int nCount);
        /// <summary>
        /// Loads 1 short (16-bit) from the memory stream.
        /// </summary>
        /// <returns>1 short (16-bit) from the memory stream. Consequently increases memory stream load
        /// process by 2 bytes.</returns>
        short GetInt16();
        short[] GetInt16Array(int nCount);
        int GetInt32();
        long GetInt64();
        float GetSingle();
        double GetDouble();
        /// <summary>
        /// Loads a string from the memory stream.
        /// </summary>
        /// <returns>A string from the memory stream.</returns>
        string GetString();
        /// <summary>
        /// Loads a fixed-size string from the memory stream.
        /// </summary>
        /// <param name="nLength">Length of the string to load.</param>
        /// <returns>Returns a string of size nlength from the memory stream.</returns>
        string GetStringFixed(short nLength);
    }

}//namespace S3.Base.MemoryStream

namespace ALSAZO.Base.MemoryStream
{
    /// <summary>
    /// Inteface to provide a class with basic logical-structure-chunk saving capabilities to memory stream.
    /// </summary>
    public interface ISaveTarget
    {
        ///<summary>
        ///Returns the current memory address at which the saving process is at.
        ///</summary>
        ///<returns>Memory address at which the save process is.</returns>
        long GetAddr();
        /// <summary>
        /// <para>Sets the current memory address at which the save process is going to start at.</para>
        /// </summary>
        /// <param name="lAddr">Memory address at which the save process is going to start.</param>
        void SetAddr(long lAddr);

        /// <summary>
        /// Saves 1 byte to memory stream.
        /// </summary>
        /// <param name="lByte">Byte to store.</param>
        void PutByte(byte lByte);
        /// <summary>
        /// Saves 1 short (16-bit) to memory stream.
        /// </summary>
        /// <param name="lInt16">Short (16-bit) to store.</param>
        void PutInt16(short lInt16);
        /// <summary>
        /// Saves 1 int (32-bit) to memory stream.
        /// </summary>
        /// <param name="lInt32">Int (32-bit) to store.</param>
        void PutInt32(int lInt32);
        /// <summary>
        /// Saves 1 long (64 bit) to memory stream.
        /// </summary>
        /// <param name="lInt64">Long (64 bit) to store.</param>
        void PutInt64(long lInt64);
        /// <summary>
        /// Saves 1 float to memory stream.
        /// </summary>
        /// <param name="fSingle">Float to store.</param>
        void PutSingle(float fSingle);
        /// <summary>
        /// Saves 1 double to memory stream.
        /// </summary>
        /// <param name="dDouble">Double to store.</param>
        void PutDouble(double dDouble);
        /// <summary>
        /// Saves 1 string to memory stream.
        /// </summary>
        /// <param name="sString">String to store.</param>
        void PutString(string sString);
        /// <summary>
        /// Saves 1 string to memory stream and enforces the length.
        /// </summary>
        /// <param name="sString">String to store.</param>
        void PutStringFixed(string sString);
        /// <summary>
        /// Saves 1 string to memory stream and enforces the length.
        /// </summary>
        /// <param name="sString">String to store.</param>
        /// <param name="nLengthEnforced">Length to enforce to.</param>
        void PutStringFixed(string sString, int nLengthEnforced);
    }

}//namespace S3.Base.MemoryStream

namespace ALSAZO.Drawing
{

    /// <summary>
    /// Identifies different types of horizontal text alignments.
    /// </summary>
    public enum ETextHorAlign
    {
        /// <summary>
        /// Left aligned text.
        /// </summary>
        Left = 0,
        /// <summary>
        /// Centered text.
        /// </summary>
        Center = 1,
        /// <summary>
        /// Right aligned text.
        /// </summary>
        Right = 2
    }//enum ETextHorAlign

    /// <summary>
    /// Identifies different types of vertical text alignments.
    /// </summary>
    public enum ETextVerAlign
    {
        /// <summary>
        /// Top aligned text.
        /// </summary>
        Top = 0,
        /// <summary>
        /// Centered text.
        /// </summary>
        Center = 1,
        /// <summary>
        /// Bottom aligned text.
        /// </summary>
        Bottom = 2
    }//enum ETextVerAlign

}//namespace S3.Drawing

namespace ALSAZO.Drawing
{

    /// <summary>
    /// Provides an interface for implementing 2D rendering functions for a given object.
    /// </summary>
    public interface IRenderable2D
    {

        /// <summary>
        /// Rendering function for a 2D object.
        /// </summary>
        /// <param name="cRenderer2D">Reference to the IRenderer2D interface used for rendering. Defines rendering 
        /// techniques/technologies used.</param>
        /// <param name="cRenderParameters2D">Rendering parameters to be used during the rendering process.</param>
        void Render2D(IRenderer2D cRenderer2D, IScene2D cRenderParameters2D);
    }//interface IRenderable2D 

}//namespace S3.Drawing
