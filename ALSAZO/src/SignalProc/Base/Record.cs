using System;
using ALSAZO.Base;
using ALSAZO.Base.Interfaces;
using ALSAZO.Base.MemoryStream;
using ALSAZO.Base.Compression;
using ALSAZO.Math;

namespace ALSAZO.SignalProc.Base
{
	/// <summary>
	///		A Record is a type-adapting container for a number of any primary .NET type
	///		(short, int, float or double).
	///		The container is flexible to allow storage precision at different precisions.
	///		All arithmetic operations done inside the Record are always in full .NET
	///		double precision. The container makes the following accessible:
	///		  - the number of elements in container
	///		  - getting a value as a double, allowing for not straight 1:1 elements
	///			such as milliVolts instead of volts.
	///			
	///	  - getting and setting an array of doubles allowing the conversions above
	///	  - clipping or wrapping values at both ends
	///		
	///	A record also allows to keep track of the precision and scale factor with which
	///	values are stored.
	/// </summary>
	public class Record : ISaveable, ILoadable, ICopyDeepProvider
	{
		#region public enums

		public enum Precision : int
		{
			Short=0, // 16 bits
			Int=1, // 32 bits
			Float=2, // 32 bits
			Double=3 // 64 bits
		};

		#endregion

		#region PrecisionDescriptor

		public class PrecisionDescriptor
		{
			#region members
			private Precision	EMyPrecision;
			private double	DMyPrecisionScale;
			private double	DMyMin;
			private double	DMyMax;
			private bool	BMyWrapData;
			#endregion

			#region constructors

			public PrecisionDescriptor()
			{
				Init(Precision.Double,1.0,double.MinValue,double.MaxValue,false);
			}

			public PrecisionDescriptor(Precision ePrecision)
			{
				Init(ePrecision,1.0,double.MinValue,double.MaxValue,false);
			}

			public PrecisionDescriptor(Precision ePrecision,double dPrecisionScale)
			{
				Init(ePrecision,dPrecisionScale,double.MinValue,double.MaxValue,false);
			}

			public PrecisionDescriptor(Precision ePrecision,double dPrecisionScale,double dMin,double dMax)
			{
				Init(ePrecision,dPrecisionScale,dMin,dMax,false);
			}

			public PrecisionDescriptor(Precision ePrecision,double dPrecisionScale,double dAbsMinMax,bool bWrapAtLimit)
			{
				Init(ePrecision,dPrecisionScale,-dAbsMinMax,dAbsMinMax,bWrapAtLimit);
			}

			#endregion

			#region private instance methods

			private void Init(Precision ePrecision,double dPrecisionScale,double dMin,double dMax,bool bWrapAtLimit)
			{
				EMyPrecision = ePrecision;
				DMyPrecisionScale = dPrecisionScale;
				DMyMin = dMin;
				DMyMax = dMax;
				BMyWrapData = bWrapAtLimit;
			}
			#endregion

			#region public instance methods
			
			#region ICopyDeep interface
			/// <summary>
			/// this method exists to allow useful polymorphism in case needed.
			/// </summary>
			public void CopyDeepTo(PrecisionDescriptor cPrecisionDescriptorTo)
			{
				cPrecisionDescriptorTo.Precision = EMyPrecision;
				cPrecisionDescriptorTo.PrecisionScale = DMyPrecisionScale;
				cPrecisionDescriptorTo.Min = DMyMin;
				cPrecisionDescriptorTo.Max = DMyMax;
				cPrecisionDescriptorTo.WrapData = BMyWrapData;
			}

			public PrecisionDescriptor CopyDeep()
			{
				PrecisionDescriptor cMedium = new PrecisionDescriptor();
				CopyDeepTo(cMedium);
				return cMedium;
			}
			#endregion
			
			#endregion

			#region public properties

			public Precision Precision
			{
				get{ return EMyPrecision; }
				set{ EMyPrecision = value; }
			}

			public double PrecisionScale
			{
				get{ return DMyPrecisionScale; }
				set{ DMyPrecisionScale = value; }
			}

			public double Min
			{
				get{ return DMyMin; }
				set{ DMyMin = value; }
			}

			public double Max
			{
				get{ return DMyMax; }
				set{ DMyMax = value; }
			}

			public bool WrapData
			{
				get{ return BMyWrapData; }
				set{ BMyWrapData = value; }
			}

			#endregion
		}

		#endregion

		#region members

		private PrecisionDescriptor	_precDescriptor;

		// the underlying data container members
		private short[]	_shortData;
		private int[]	_intData;
		private float[]	_floatData;
		private double[]	_doubleData;
		private bool	_newMinMax = true; // triggers update in MinMax function
		private short[]	_shortMinMax;
		private int[]	_intMinMax;
		private float[]	_floatMinMax;
		private double[]	_doubleMinMax;

		#endregion

		#region constructors

		public Record()
		{
			Init(new PrecisionDescriptor(Precision.Double,1.0,double.MinValue,double.MaxValue),0);
		}

		public Record(PrecisionDescriptor cRecordPrecDescr,int nElements)
		{
			Init(cRecordPrecDescr,nElements);
		}

		#region private methods

		private void Init(PrecisionDescriptor cRecordPrecDescr,int nElements)
		{
			_precDescriptor = cRecordPrecDescr;
			switch(_precDescriptor.Precision)
			{
				default:
					return;
				case Precision.Short:
					_shortData = new short[nElements];
					_shortMinMax = new short[2];
					break;
				case Precision.Int:
					_intData = new int[nElements];
					_intMinMax = new int[2];
					break;
				case Precision.Float:
					_floatData = new float[nElements];
					_floatMinMax = new float[2];
					break;
				case Precision.Double:
					_doubleData = new double[nElements];
					_doubleMinMax = new double[2];
					break;
			}
		}

		#endregion

		#endregion

		#region methods

		#region ICopyDeep interface
		public void CopyDeepTo(Record cRecordTo)
		{
			cRecordTo._precDescriptor = _precDescriptor.CopyDeep();
			switch(_precDescriptor.Precision)
			{
				case Precision.Short:
					cRecordTo._shortData = (short[])_shortData.Clone();
					cRecordTo._shortMinMax = new short[2];
					break;
				case Precision.Int:
					cRecordTo._intData = (int[])_intData.Clone();
					cRecordTo._intMinMax = new int[2];
					break;
				case Precision.Float:
					cRecordTo._floatData = (float[])_floatData.Clone();
					cRecordTo._floatMinMax = new float[2];
					break;
				case Precision.Double:
					cRecordTo._doubleData = ArrayMath.Copy(_doubleData);
					cRecordTo._doubleMinMax = new double[2];
					break;
			}
			cRecordTo._newMinMax = true;
		}

		public Record CopyDeep()
		{
			Record cRecordCopy = new Record();
			CopyDeepTo(cRecordCopy);
			return cRecordCopy;
		}
		#endregion

		public PrecisionDescriptor GetPrecisionDescr()
		{
			return _precDescriptor.CopyDeep();
		}

		#region element count
		public int Count
		{
			get
			{
				switch(_precDescriptor.Precision)
				{
					case Precision.Short:
						return _shortData.Length;
					case Precision.Int:
						return _intData.Length;
					case Precision.Float:
						return _floatData.Length;
					case Precision.Double:
						return _doubleData.Length;
					default:
						return 0;
				}
			}
		}
		#endregion

		#region get/set double

		public double GetValueDouble(int iIndex)
		{
			switch(_precDescriptor.Precision)
			{
				case Precision.Short:
					return _precDescriptor.PrecisionScale * (double)_shortData[iIndex];
				case Precision.Int:
					return _precDescriptor.PrecisionScale * (double)_intData[iIndex];
				case Precision.Float:
					return _precDescriptor.PrecisionScale * (double)_floatData[iIndex];
				case Precision.Double:
					return _precDescriptor.PrecisionScale * _doubleData[iIndex];
				default:
					return 0.0;
			}
		}

		/// <summary>
		/// This is the primary method outside the Record to retrieve the data in its true scale
		/// and pass it via new instance to the caller. The caller, if not expecting a new array
		/// this way executes its own copy to guarantee correct functionality anyway.
		/// Therefore this method is recommended when a new array is possible to be used
		/// by the caller as is. If no new array is desirable to be created GetDataCopyTo
		/// is recommended.
		/// </summary>
		/// <param name="daData">new array upon RETURN</param>
		public void GetDataDouble(out double[] daData)
		{
			switch(_precDescriptor.Precision)
			{
				case Precision.Double:
					daData = ArrayMath.Copy(_doubleData);
					if(_precDescriptor.PrecisionScale != 1.0)
						CWrapNSP.MultiplyInPlace(_precDescriptor.PrecisionScale,daData);
					break;
				default:
					daData = new double[Count];
					GetDataCopyTo(daData);
					break;
			}
		}

		public void GetDataCopyTo(double[] daData)
		{
			switch(_precDescriptor.Precision)
			{
				case Precision.Short:
					if(_precDescriptor.PrecisionScale == 1.0)
					{
						CWrapNSP.nspdbShortToFloat(ref _shortData[0],ref daData[0],daData.Length,16,0);
					}
					else
					{
						double dm = _precDescriptor.PrecisionScale;
						for(int i=0;i<_shortData.Length;i++)
						{
							daData[i] = dm * _shortData[i];
						}
					}
					break;
				case Precision.Int:
					for(int i=0;i<_intData.Length;i++)
					{
						daData[i] = _precDescriptor.PrecisionScale * _intData[i];
					}
					break;
				case Precision.Float:
					for(int i=0;i<_floatData.Length;i++)
					{
						daData[i] = _precDescriptor.PrecisionScale * _floatData[i];
					}
					break;
				case Precision.Double:
					_doubleData.CopyTo(daData,0);
					if(_precDescriptor.PrecisionScale != 1.0)
						CWrapNSP.MultiplyInPlace(_precDescriptor.PrecisionScale,daData);
					break;
				default:
					daData = null;
					break;
			}
		}

		private double ConvertDataValue(double dValue)
		{
			double dTmp = dValue;
			if(_precDescriptor.WrapData)
			{
				if((dTmp >= _precDescriptor.Max) || (dTmp <= _precDescriptor.Min))
					dTmp = ALSAZO.Math.Base.NormalizeSymmetric(dTmp,_precDescriptor.Max);
			}
			else if(dTmp < _precDescriptor.Min)
				dTmp = _precDescriptor.Min; // klipp up
			else if(dTmp > _precDescriptor.Max)
				dTmp = _precDescriptor.Max; // klipp down
			return dTmp;
		}

		public void SetDataDouble(double[] daData)
		{
			double dFactor = 1.0 / _precDescriptor.PrecisionScale;
			switch(_precDescriptor.Precision)
			{
				case Precision.Short:
				{
					if(_shortData.Length != daData.Length)
						_shortData = new short[daData.Length];
					for(int i=0;i<_shortData.Length;i++)
					{
						double dTmp = daData[i];
						if(_precDescriptor.WrapData == false)
						{
							if(dTmp < _precDescriptor.Min)
								dTmp = _precDescriptor.Min;
							else if(dTmp > _precDescriptor.Max)
								dTmp = _precDescriptor.Max;
						}
						else
						{
							if(dTmp >= _precDescriptor.Max || dTmp <= _precDescriptor.Min)
								dTmp -= 2.0 * _precDescriptor.Max * System.Math.Round(dTmp / (2.0 * _precDescriptor.Max));
						}
						// executes rounding
						_shortData[i] = (short)System.Math.Round(dFactor * dTmp);
					}
					break;
				}
				case Precision.Int:
				{
					_intData = new int[daData.Length];
					for(int i=0;i<_intData.Length;i++)
					{
						_intData[i] = (int)System.Math.Round(dFactor * ConvertDataValue(daData[i]));
					}
					break;
				}
				case Precision.Float:
				{
					_floatData = new float[daData.Length];
					for(int i=0;i<_floatData.Length;i++)
					{
						_floatData[i] = (float)(dFactor * ConvertDataValue(daData[i]));
					}
					break;
				}
				case Precision.Double:
				{
					if(_doubleData.Length != daData.Length)
						_doubleData = new double[daData.Length];

					double dMin = _precDescriptor.Min;
					double dMax = _precDescriptor.Max;
					if(_precDescriptor.WrapData == false)
					{
						for(int i=0;i<_doubleData.Length;i++)
						{
							double dTmp = daData[i];
							if(dTmp < dMin)
								dTmp = dMin;
							else if(dTmp > dMax)
								dTmp = dMax;
							_doubleData[i] = dFactor * dTmp;
						}
					}
					else
					{
						double d2max = 2.0 * dMax;
						double dRmax = 1.0 / (2.0 * dMax);
						for(int i=0;i<_doubleData.Length;i++)
						{
							double dTmp = daData[i];
							if(dTmp >= dMax || dTmp <= dMin)
								dTmp -= d2max * System.Math.Round(dTmp * dRmax);
							_doubleData[i] = dFactor * dTmp;
						}
					}
					break;
				}
			}
			_newMinMax = true;
		}

		#endregion

		#region get min/max

		private void RefreshMinMax()
		{
			// An empty record has no extremes; its min and max keep their last values, zero at first.
			if(_newMinMax == false || Count == 0)
				return;
			switch(_precDescriptor.Precision)
			{
				case Precision.Short:
					_shortMinMax[0] = _shortMinMax[1] = _shortData[0];
					for(int i=1;i<_shortData.Length;i++)
					{
						if(_shortData[i] > _shortMinMax[1])
							_shortMinMax[1] = _shortData[i];
						if(_shortData[i] < _shortMinMax[0])
							_shortMinMax[0] = _shortData[i];
					}
					break;
				case Precision.Int:
					_intMinMax[0] = _intMinMax[1] = _intData[0];
					for(int i=1;i<_intData.Length;i++)
					{
						if(_intData[i] > _intMinMax[1])
							_intMinMax[1] = _intData[i];
						if(_intData[i] < _intMinMax[0])
							_intMinMax[0] = _intData[i];
					}
					break;
				case Precision.Float:
					_floatMinMax[0] = _floatMinMax[1] = _floatData[0];
					for(int i=1;i<_floatData.Length;i++)
					{
						if(_floatData[i] > _floatMinMax[1])
							_floatMinMax[1] = _floatData[i];
						if(_floatData[i] < _floatMinMax[0])
							_floatMinMax[0] = _floatData[i];
					}
					break;
				case Precision.Double:
					_doubleMinMax[0] = _doubleMinMax[1] = _doubleData[0];
					for(int i=1;i<_doubleData.Length;i++)
					{
						if(_doubleData[i] > _doubleMinMax[1])
							_doubleMinMax[1] = _doubleData[i];
						if(_doubleData[i] < _doubleMinMax[0])
							_doubleMinMax[0] = _doubleData[i];
					}
					break;
			}
			_newMinMax = false;
		}

		public double GetDataMax()
		{
			RefreshMinMax();
			switch(_precDescriptor.Precision)
			{
				case Precision.Short:
					return (double)_precDescriptor.PrecisionScale * (double)_shortMinMax[1];
				case Precision.Int:
					return (double)_precDescriptor.PrecisionScale * (double)_intMinMax[1];
				case Precision.Float:
					return (double)_precDescriptor.PrecisionScale * (double)_floatMinMax[1];
				case Precision.Double:
					return (double)_precDescriptor.PrecisionScale * (double)_doubleMinMax[1];
				default:
					return 0.0;
			}
		}

		public double GetDataMin()
		{
			RefreshMinMax();
			switch(_precDescriptor.Precision)
			{
				case Precision.Short:
					return (double)_precDescriptor.PrecisionScale * (double)_shortMinMax[0];
				case Precision.Int:
					return (double)_precDescriptor.PrecisionScale * (double)_intMinMax[0];
				case Precision.Float:
					return (double)_precDescriptor.PrecisionScale * (double)_floatMinMax[0];
				case Precision.Double:
					return (double)_precDescriptor.PrecisionScale * (double)_doubleMinMax[0];
				default:
					return 0.0;
			}
		}

		#endregion

		#region offset functions

		public void AddValue(double dValueToAdd)
		{
			if(dValueToAdd == 0.0)
				return;
			double [] daData;
			GetDataDouble(out daData);
			for(int i=0;i<daData.Length;i++)
				daData[i] += dValueToAdd;
			SetDataDouble(daData);
		}

		public void MultiplyValue(double dFactor)
		{
			if(dFactor == 1.0)
				return;
			switch(_precDescriptor.Precision)
			{
				case Precision.Double:
				{
					double dTmp = 0.0;
					double dRevFactor = 1.0 / _precDescriptor.PrecisionScale;
					for(int i=0;i<_doubleData.Length;i++)
					{
						dTmp = (double)_doubleData[i] * _precDescriptor.PrecisionScale * dFactor;
						if(_precDescriptor.WrapData == false)
						{
							if(dTmp < _precDescriptor.Min)
								dTmp = _precDescriptor.Min;
							else if(dTmp > _precDescriptor.Max)
								dTmp = _precDescriptor.Max;
						}
						else
						{
							if(dTmp >= _precDescriptor.Max || dTmp <= _precDescriptor.Min)
								dTmp -= 2.0 * _precDescriptor.Max * System.Math.Round(dTmp / (2.0 * _precDescriptor.Max));
						}
						_doubleData[i] = (double)(dRevFactor * dTmp);

					}
					_newMinMax = true;
					break;
				}
				case Precision.Short:
				case Precision.Int:
				case Precision.Float:
				{
					double [] daData;
					GetDataDouble(out daData);
					for(int i=0;i<daData.Length;i++)
						daData[i] *= dFactor;
					SetDataDouble(daData);
					break;
				}
			}
		}

		#endregion
		
		#region ISaveLoad interface

		/// <summary>
		/// Saves to the target as segment
		/// </summary>
		/// <param name="cTarget"></param>
		public void SaveToTarget(ISaveTarget cTarget)
		{
			SaveSegment32 cSegment = new SaveSegment32(cTarget); 
			cSegment.Open();
			cTarget.PutInt16(0); // segment indicator
			cTarget.PutInt16(0); // segment indicator
			int nType=0;// int type: 0 - round converted, 1 - binary compressed (3 byte compr, 8 bits offset)
			switch(_precDescriptor.Precision)
			{
				case Precision.Short:
				{
					nType = 1;
					cTarget.PutInt32(nType); // int type: 0 - round converted, 1 - binary compressed (3 byte compr, 8 bits offset)
					cTarget.PutInt32(_shortData.Length); // length as 32 bit quantity
					short [] saData;
					BitCompression.CompressShortArray(_shortData,true,8,out saData); // compress to 3 bytes per sample out of 16
					cTarget.PutInt32(saData.Length);	// length of compressed data as 32 bit quantity
					for(int i=0;i<saData.Length;i++)
						cTarget.PutInt16(saData[i]); // one sample as 16 bit quantity
					break;
				}
				case Precision.Int:
				{
					cTarget.PutInt32(nType);	// int type: 0 - round converted, 1 - binary compressed (3 byte compr, 8 bits offset)
					cTarget.PutInt32(_intData.Length);	// length as 32 bit quantity
					for(int i=0;i<_intData.Length;i++)
						cTarget.PutInt32(_intData[i]);	// one sample as 32 bit quantity
					break;
				}
				case Precision.Float:
				{
					cTarget.PutInt32(nType);	// int type: 0 - round converted, 1 - binary compressed (3 byte compr, 8 bits offset)
					cTarget.PutInt32(_floatData.Length);	// length as 32 bit quantity
					for(int i=0;i<_floatData.Length;i++)
						cTarget.PutSingle(_floatData[i]);	// one sample as 32 bit quantity
					break;
				}
				case Precision.Double:
				{
					cTarget.PutInt32(nType);	// int type: 0 - round converted, 1 - binary compressed (3 byte compr, 8 bits offset)
					cTarget.PutInt32(_doubleData.Length);	// length as 32 bit quantity
					for(int i=0;i<_doubleData.Length;i++)
						cTarget.PutDouble(_doubleData[i]); // one sample as 64 bit quantity
					break;
				}
			}
			cSegment.Close();
		}

		/// <summary>
		///  Loads from the source expecting a segment of predefined length.
		///  Afterwards the source is positioned at the end of the segment.
		/// </summary>
		/// <param name="cSource">data source</param>
		/// <returns>0 if loaded, -1 if no valid segment was found</returns>
		public int LoadFromSource(ILoadSource cSource)
		{
			long lAddr = cSource.GetAddr();
			int nPacketLen = cSource.GetInt32();

			if(nPacketLen <= 0)
				return -1;

			short nSegInd1 = cSource.GetInt16();
			if(nSegInd1 != 0)
			{
				cSource.SetAddr(lAddr+nPacketLen);
				return -1;
			}
			
			short nSegInd2 = cSource.GetInt16();
			if(nSegInd2 >= 0)
			{
				int nType = cSource.GetInt32();
				int nLength = cSource.GetInt32();
				if(nLength < 0)
				{
					cSource.SetAddr(lAddr+nPacketLen);
					return -1;
				}
				switch(_precDescriptor.Precision)
				{
					case Precision.Short:
					{
						if(nType == 0)
						{
							if(!FitsInPacket(nLength,2,nPacketLen))
							{
								cSource.SetAddr(lAddr+nPacketLen);
								return -1;
							}
							_shortData = new short[nLength];
							for(int i=0;i<nLength;i++)
							{
								_shortData[i] = cSource.GetInt16();
							}
						}
						else if(nType == 1)
						{
							int nByteLength = cSource.GetInt32();
							if(!FitsInPacket(nByteLength,2,nPacketLen))
							{
								cSource.SetAddr(lAddr+nPacketLen);
								return -1;
							}
							byte [] baBuffer = cSource.GetByteArray(2*nByteLength);
							BitCompression.DecompressByteArray(baBuffer,nLength,true,8,out _shortData);
						}
						break;
					}
					case Precision.Int:
					{
						if(!FitsInPacket(nLength,4,nPacketLen))
						{
							cSource.SetAddr(lAddr+nPacketLen);
							return -1;
						}
						_intData = new int[nLength];
						for(int i=0;i<nLength;i++)
						{
							_intData[i] = cSource.GetInt32();
						}
						break;
					}
					case Precision.Float:
					{
						if(!FitsInPacket(nLength,4,nPacketLen))
						{
							cSource.SetAddr(lAddr+nPacketLen);
							return -1;
						}
						_floatData = new float[nLength];
						for(int i=0;i<nLength;i++)
						{
							_floatData[i] = cSource.GetSingle();
						}
						break;
					}
					case Precision.Double:
					{
						if(!FitsInPacket(nLength,8,nPacketLen))
						{
							cSource.SetAddr(lAddr+nPacketLen);
							return -1;
						}
						_doubleData = new double[nLength];
						for(int i=0;i<nLength;i++)
						{
							_doubleData[i] = cSource.GetDouble();
						}
						break;
					}
				}
			}
			_newMinMax = true;
			cSource.SetAddr(lAddr+nPacketLen);
			return 0;
		}

		private static bool FitsInPacket(long lCount,int nElementSize,int nPacketLen)
		{
			return lCount >= 0 && lCount * nElementSize <= nPacketLen;
		}

		#endregion
		#endregion

		#region ICopyDeep Members

		object ALSAZO.Base.Interfaces.ICopyDeepProvider.CopyDeep()
		{
			return this.CopyDeep();
		}

		#endregion
	}
}
