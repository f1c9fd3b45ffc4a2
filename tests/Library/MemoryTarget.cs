/*
 * Implements both the library's save and load interfaces over one in-memory stream, so a test can
 * save an object, rewind with SetAddr(0) and load it back. Writes and reads share the stream's
 * single position, and each Put or Get moves it forward. A caller must therefore reset the address
 * before reading what it wrote. Values go through BinaryWriter and BinaryReader with UTF-8, and
 * strings carry a length prefix.
 */
using System.IO;
using System.Text;
using ALSAZO.Base.MemoryStream;

namespace EASE.Address.Tests.Library
{
    /// <summary>
    /// The save target and load source that a caller of the library hands in, over one memory stream.
    /// </summary>
    internal class MemoryTarget : ISaveTarget, ILoadSource
    {
        private readonly MemoryStream _stream = new MemoryStream();
        /// <summary>
        /// A new writer is built on each call, and the true argument leaves the stream open when
        /// that wrapper is dropped, so the shared stream outlives every writer and reader.
        /// </summary>
        private BinaryWriter W { get { return new BinaryWriter(_stream, Encoding.UTF8, true); } }
        private BinaryReader R { get { return new BinaryReader(_stream, Encoding.UTF8, true); } }

        public long GetAddr() { return _stream.Position; }
        public void SetAddr(long lAddr) { _stream.Position = lAddr; }
        public void PutByte(byte b) { W.Write(b); }
        public void PutInt16(short v) { W.Write(v); }
        public void PutInt32(int v) { W.Write(v); }
        public void PutInt64(long v) { W.Write(v); }
        public void PutSingle(float v) { W.Write(v); }
        public void PutDouble(double v) { W.Write(v); }
        public void PutString(string s) { W.Write(s); }
        public void PutStringFixed(string s) { W.Write(s); }
        /// <summary>
        /// Pads with spaces or cuts to exactly n characters before the length-prefixed write: "ab"
        /// with n = 4 is written as "ab  ", and "abcdef" with n = 4 as "abcd".
        /// </summary>
        public void PutStringFixed(string s, int n) { W.Write(s.PadRight(n).Substring(0, n)); }
        public byte GetByte() { return R.ReadByte(); }
        public byte[] GetByteArray(int n) { return R.ReadBytes(n); }
        public short GetInt16() { return R.ReadInt16(); }
        /// <summary>
        /// Reads the n values one after another, and each read moves the shared position forward by
        /// two bytes.
        /// </summary>
        public short[] GetInt16Array(int n) { var a = new short[n]; for (int i = 0; i < n; i++) a[i] = R.ReadInt16(); return a; }
        public int GetInt32() { return R.ReadInt32(); }
        public long GetInt64() { return R.ReadInt64(); }
        public float GetSingle() { return R.ReadSingle(); }
        public double GetDouble() { return R.ReadDouble(); }
        public string GetString() { return R.ReadString(); }
        public string GetStringFixed(short n) { return R.ReadString(); }
    }
}
