using System.Windows.Forms;
using System.Drawing;

namespace ALSAZO.Drawing
{
	/// <summary>
	/// Zeichengerät mit 2D-Koordinaten
	/// 
	/// Eine Zeichenoberfläche arbeitet generell mit Pixel-Koordinaten. Um die Gleitkomma-Rechnung
	/// zu unterstützen, muss auch mit der Zeichenfläche in Koordinaten der darunter modellierten
	/// virtuellen Zeichenfläche gearbeitet werden können.
	/// 
	/// </summary>
	public interface IRenderer2D
	{
		/// <summary>
		/// Skalierungsfaktoren
		/// </summary>
		void SetScales(MathRectangleD xRealViewportInPixels,
		               MathRectangleD xVirtualViewport);
		
		/// <summary>
		/// Farbstift wird unterstützt?
		/// </summary>
		bool SupportsPen
		{
			// A renderer reporting false here is not expected to honour the Pen overloads, so
			// callers should check before passing a System.Drawing.Pen.
			get;
		}

		/// <summary>
		/// Farbpinsel wird unterstützt?
		/// </summary>
		bool SupportsBrush
		{
			// Reports whether FillRectangle with a Brush can be relied on; check it before filling
			// areas.
			get;
		}

		/// <summary>
		/// Zeichene Punkt
		/// </summary>
		void DrawPoint(ColorD xPenColor, double dX, double dY);

		/// <summary>
		/// Zeichene Punkt
		/// </summary>
		void DrawPoint(System.Drawing.Pen cPen, double dX, double dY);

		/// <summary>
		/// Zeichene Linie
		/// </summary>
		void DrawLine(ColorD xPenColor, double dX1, double dY1, double dX2, double dY2);

		/// <summary>
		/// Zeichene Linie
		/// </summary>
		void DrawLine(System.Drawing.Pen cPen, double dX1, double dY1, double dX2, double dY2);
		
		/// <summary>
		/// Zeichne Kreis
		/// </summary>
		void DrawCircle(ColorD xPenColor, double dX, double dY, double dRadius);
			
		/// <summary>
		/// Zeichne Rechteck
		/// </summary>
		void DrawRectangle(ColorD xPenColor, double dX1, double dY1, double dX2, double dY2);

		/// <summary>
		/// Zeichne Rechteck
		/// </summary>
		void DrawRectangle(System.Drawing.Pen cPen, double dX1, double dY1, double dX2, double dY2);

		/// <summary>
		/// Fülle Rechteck
		/// </summary>
		void FillRectangle(System.Drawing.Brush cBrush, double dX1, double dY1, double dX2, double dY2);

		/// <summary>
		/// Zeichne Text
		/// </summary>
		void DrawText(ColorD xColor, double dX, double dY, string sText, System.Drawing.Font cfntFont);

		/// <summary>
		/// Zeichne Text
		/// </summary>
		void DrawText(ColorD xColor, double dX, double dY, string sText, System.Drawing.Font cfntFont,
		              ETextHorAlign eHor, ETextVerAlign eVer);

		/// <summary>
		/// Zeichne Text
		/// </summary>
		void DrawText(System.Drawing.Pen cPen, double dX, double dY, string sText, System.Drawing.Font cfntFont,
		              ETextHorAlign eHor, ETextVerAlign eVer);

		/// <summary>
		/// Full text height
		/// </summary>
		double GetTextHeight(string sText, System.Drawing.Font cfntFont);

		/// <summary>
		/// Full text width
		/// </summary>
		double GetTextWidth(string sText, System.Drawing.Font cfntFont);
	}
}
