/*
 * Extends the complex spectrum with deep copying, complex conjugation, conversion to a sum
 * spectrum, and sum, product and quotient with other density spectra. Each operation hands its
 * work to a base-class method, and the arithmetic ones change this instance in place.
 */
using ALSAZO.Base;
using ALSAZO.Math;

namespace ALSAZO.SignalProc.Base
{
	//---------------class ComplexDensitySpectrum--------------

	/// <summary>
	/// This class implements reverse point by point calculation
	/// producing a complex spectrum (having a member complex segment).
	/// </summary>
	public class ComplexDensitySpectrum : ComplexSpectrum
	{
		#region constructors
		// protected to use only for CopyDeepTo
		protected ComplexDensitySpectrum()
			: base()
		{}
		public ComplexDensitySpectrum(
			ComplexSequence.NativeDataType eDataType,
			Record.PrecisionDescriptor cPrecFirst,
			Record.PrecisionDescriptor cPrecSecond,
			LogSpectrumDefinition cLogSpectrumDef
			)
			: base(
			eDataType,
			cPrecFirst,
			cPrecSecond,
			cLogSpectrumDef
			)
		{ }
		#endregion
		#region methods

		#region Copy a complex density spectrum
		public void CopyDeepTo(
			ComplexDensitySpectrum cSpectrumTo
			)
		{
			// The cast selects the base overload, which copies all the spectrum's state; this
			// class adds no fields of its own.
			base.CopyDeepTo(cSpectrumTo as ComplexSpectrum);
		}

		public ComplexDensitySpectrum CopyDeep()
		{
			// The protected constructor creates an empty instance that CopyDeepTo then fills.
			ComplexDensitySpectrum cSpectrumCopy = new ComplexDensitySpectrum();
			CopyDeepTo(cSpectrumCopy);
			return cSpectrumCopy;
		}
		#endregion

		public void InvertPolarity()
		{
			// Conjugation negates the imaginary part of every complex value and leaves the real
			// parts as they are.
			Sequence.ComplexConjugate();
		}
		#region convert to a real spectrum

		public void GetSumSpectrum(SumSpectrum cDestSumSpectrum)
		{
			// The real-spectrum conversion below runs on this copy rather than on this instance.
			ComplexDensitySpectrum cSpectrumSummed = CopyDeep();
			GetSummedSpectrum(cSpectrumSummed);
			cSpectrumSummed.ConvertToRealSpectrum(cDestSumSpectrum);
		}

		#endregion

		#region arithmetic operation
		public void Add(ComplexDensitySpectrum cFilterToAdd)
		{
			// The base combine method applies the operation with the other spectrum and stores the
			// result in this instance.
			CombineSpectrum(cFilterToAdd,ComplexSpectrum.CombineOperation.ComplexSum);
		}

		public void Add(ComplexDensitySpectrum [] caFiltersToAdd)
		{
			CombineWithSpectra(caFiltersToAdd,ComplexSpectrum.CombineOperation.ComplexSum);
		}

		public void Multiply(ComplexDensitySpectrum cFilterToMultiplyBy)
		{
			CombineSpectrum(cFilterToMultiplyBy,ComplexSpectrum.CombineOperation.ComplexMultiplication);
		}

		public void DivideBy(ComplexDensitySpectrum cFilterToDivideBy)
		{
			CombineSpectrum(cFilterToDivideBy,ComplexSpectrum.CombineOperation.ComplexDivision);
		}
		#endregion

		#endregion
	}
}
