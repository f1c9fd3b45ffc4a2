using System.Drawing;
using System.Drawing.Drawing2D;
using EASE.Address.Properties;

namespace EASE.Address.SB
{
	/// <summary>
	/// Schnittstellendeklaration für interaktive Objekte
	/// </summary>
	public interface IMovableObject
	{
		/// <summary>
		/// zugeordnetes DragObject
		/// </summary>
		MovableObject DragHelper { get; }

		/// <summary>
		/// Die vereinbarte Methode für das Zeichnen der Objekte
		/// </summary>
		void PaintMovableObject(Graphics graphics);

		/// <summary>
		/// Die vereinbarte Methode zur Überprüfung der Position des Mauszeigers gegenüber "seinem" Objekt
		/// </summary>
		bool IsOverMovableObject(PointF ptRef, Matrix inv);
	}
}
