/*
 * Defines the mode and flag values passed to IRenderer3D. BeginMode and AttributeBit carry the
 * OpenGL 1.1 numeric constants, while the other enums number their members from zero.
 */
using System;

namespace ALSAZO.Drawing3D {
	/// <summary>
	/// DepthTest is 0, not the numeric OpenGL capability constant.
	/// </summary>
	public enum GetTarget {
		/// <summary> Flag to enable depth buffer </summary>
		DepthTest = 0
	}

	/// <summary> Enum is same as GL1.1.BeginMode </summary>
	public enum BeginMode {
		Points = 0x0000,

		Lines = 0x0001,

		LineLoop = 0x0002,

		LineStrip = 0x0003,

		Triangles = 0x0004,

		TriangleStrip = 0x0005,

		TriangleFan = 0x0006,

		Quads = 0x0007,

		QuadStrip = 0x0008,

		Polygon = 0x0009
	}

	public enum PolygonMode {
		Point = 0,

		Line = 1,

		Fill = 2
	}

	public enum FrontFaceDirection {
		CW = 0,

		CCW = 1
	}

	public enum ViewMatrixMode {
		Projection = 0,

		ModelView = 1,

		TextureMode = 2
	}

	public enum DrawBufferMode {
		None = 0,

		FrontLeft = 1,

		FrontRight = 2,

		BackLeft = 3,

		BackRight = 4,

		Front = 5,

		Back = 6,

		Left = 7,

		Right = 8,

		FrontAndBack = 9
	}

	/// <summary> AttributeBit enumerator has same enumeration ranges as GL1.1.AttributeBit </summary>
	[Flags]
	public enum AttributeBit {
		/// <summary>
		/// Each member is one bit, so masks combine with |: ColorBufferBit | DepthBufferBit is
		/// 16384 + 256 = 16640.
		/// </summary>
		CurrentBit = 1,

		PointBit = 2,

		LineBit = 4,

		PolygonBit = 8,

		PolygonStippleBit = 16,

		PixelModeBit = 32,

		LightingBit = 64,

		FogBit = 128,

		DepthBufferBit = 256,

		AccumBufferBit = 512,

		StencilBufferBit = 1024,

		ViewPortBit = 2048,

		TransformBit = 4096,

		EnableBit = 8192,

		ColorBufferBit = 16384,

		HintBit = 32768,

		EvalBit = 65536,

		ListBit = 131072,

		TextureBit = 262144,

		ScissorBit = 524288,

		/// <summary>
		/// Equals 2^20 − 1, the union of all twenty bits above.
		/// </summary>
		AllAttributeBits = 1048575
	}

	public enum ShadingModel {
		Flat = 0,

		Smooth = 1
	}

	public enum ListMode {
		Compile = 0,

		CompileAndExecute = 1
	}
}
