using System.Drawing;
using EASE.Address.Properties;

namespace EASE.Address.SB
{
    /// <summary>
    /// Counterpart of GetPositionDelegate. It receives the position to apply.
    /// </summary>
    public delegate void SetPositionDelegate(PointF position);

	/// <summary>
	/// Delegat für die Aktion "SetState"
	/// </summary>
	public delegate void SetStateDelegate(CompressedBytes state);

}
