using System;

namespace EASE.Address.SB
{
    /// <summary>
    /// The drag helper of an interactive object: it reads and writes the object's position through
    /// the delegates the object hands in, and tells whether the object is the default (selected)
    /// one or marked.
    /// </summary>
    public class MovableObject
    {
        public GetPositionDelegate GetPosition;

        public SetPositionDelegate SetPosition;

        public event EventHandler PositionChanged;

        public bool IsDefaultObject { get; set; }

        public bool IsMarked { get; set; }

        /// <summary>Moves the object, as a drag does, and raises PositionChanged.</summary>
        public void MoveTo(System.Drawing.PointF position)
        {
            SetPosition(position);
            if (PositionChanged != null) PositionChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The saved state of an object, as the undo and redo delegates hand it on.
    /// </summary>
    public class CompressedBytes
    {
    }
}
