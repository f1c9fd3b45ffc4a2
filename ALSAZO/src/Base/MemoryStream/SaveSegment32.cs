namespace ALSAZO.Base.MemoryStream
{
	/// <summary>
	/// Heads a saved segment with its 32-bit length. Open writes a placeholder at the current
	/// address; Close writes there the length of the whole segment, the length field included, and
	/// returns to the end, so a reader can skip the segment by adding the length to its start.
	/// </summary>
	public class SaveSegment32
	{
		private readonly ISaveTarget _target;
		private long _start;

		public SaveSegment32(ISaveTarget cTarget)
		{
			_target = cTarget;
		}

		public void Open()
		{
			_start = _target.GetAddr();
			_target.PutInt32(0);
		}

		public void Close()
		{
			long lEnd = _target.GetAddr();
			_target.SetAddr(_start);
			_target.PutInt32((int)(lEnd - _start));
			_target.SetAddr(lEnd);
		}
	}
}
