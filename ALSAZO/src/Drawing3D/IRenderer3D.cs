/*
 * Declares a 3D drawing device whose members mirror OpenGL 1.1 fixed-function calls: context
 * setup, viewport and matrix calls, primitive drawing, display lists, buffer presentation, and
 * ShutDown or MakeNoneCurrent for release. The enum parameters come from RenderingEnums.
 */
using System;

namespace ALSAZO.Drawing3D {
	/// <summary> Zeichengerät mit 3D-Koordinaten </summary>
	/// <remarks>
	/// Eine Zeichenoberfläche arbeitet generell mit Pixel-Koordinaten. Um die Gleitkomma-Rechnung
	/// zu unterstützen, muss auch mit der Zeichenfläche in Koordinaten der darunter modellierten
	/// virtuellen Zeichenfläche gearbeitet werden können.
	/// </remarks>
	public interface IRenderer3D {
		/// <summary>
		/// Opens a primitive of the given kind; in the OpenGL pattern these names follow, vertex
		/// and color calls go between this and EndMode.
		/// </summary>
		void BeginMode(BeginMode eBeginMode);
		
		void EndMode();
		
		void Vertex3f(float x, float y, float z);
		
		void Vertex3d(double x, double y, double z);
		
		void Color3f(float r, float g, float b);
		
		void Color3fv(float[] rgb);

		void PointSize(float size);
		
		/// <summary>
		/// Native device-context handle held as IntPtr.
		/// </summary>
		IntPtr HDC
		{
			get;
			set;
		}
		
		void MakeCurrent();
		
		void SwapBuffers();
		
		Boolean Init();
		
		void MatrixMode(ViewMatrixMode eMatrixMode);
		
		void LoadIdentity();
		
		void ViewPort(int X, int y, int width, int height);
		
		void Ortho(double left, double right, double bottom, double top, double zNear, double zFar);
		
		void Frustum(double left, double right, double bottom, double top, double zNear, double zFar);
		
		void Rotatef(float angle, float X, float y, float z);
		
		void Translatef(double X, double y, double z);
		
		void ClearColor(float red, float green, float blue, float alpha);
		
		void Clear(AttributeBit eMask);
		
		void ShadeModel(ShadingModel eShadingModel);
		
		/// <summary>
		/// NewList and EndList bracket recording into a list id, CallList replays it and
		/// DeleteLists frees a range.
		/// </summary>
		int GenLists(int range);
		
		void NewList(int list, ListMode eListMode);
		
		void EndList();
		
		void CallList(int list);
		
		void Enable(GetTarget cap);
		
		void ShutDown();
		
		void Flush();
		
		void MakeNoneCurrent();
		
		/// <summary>
		/// All four arguments are ref, so callers must pass variables, not literals.
		/// </summary>
		void fntPrintAt(ref string text, ref float X, ref float y, ref float z);
		
		void PolygonMode(DrawBufferMode eDrawBufferMode, PolygonMode ePolygonMode);
		
		void FrontFace(FrontFaceDirection eFrontFaceDirection);
		
		void EdgeFlag(Boolean Flag);
		
		void DeleteLists(int list, int range);
	}
}
