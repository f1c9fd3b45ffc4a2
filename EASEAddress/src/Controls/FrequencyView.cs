/*
 * A chart of per-band level traces over a frequency axis. Assigning Traces, Definition or a new
 * ViewMode, or calling ResetView, runs RebuildData. RebuildData sets one tick per band, copies
 * each trace into _dataToDraw (optionally relative to the first trace) and picks the level-axis
 * range from the data or from the settings, then invalidates. FrontLayerPaint is hooked to
 * layerForChart1 in InitializeComponent and draws _dataToDraw in band coordinates, either as steps
 * or as a polyline. When nothing was drawn, it writes a message instead. _dataToDraw is only
 * filled by RebuildData and only read by painting.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using ALSAZO.SignalProc;
using S3.GUI;
using S3;
using EASE.Address.Objects;
using System.Collections.Generic;
using EASE.Address.Properties;
using EASE.Address.SB;

namespace EASE.Address.Controls
{
	/// <summary>
	/// Zusammenfassung für FrequencyView.
	/// </summary>
	public class FrequencyView : Chart2D
	{
		#region member
		/// <summary>
		/// Traces draws each band as a flat step one band wide; JaggedLine joins the band centres
		/// with straight segments.
		/// </summary>
		public enum ViewType
		{
            Traces,
            JaggedLine
        }

        private LogSpectrumDefinition _definition = null;

	    /// <summary>
	    /// One array of band levels per trace. Null entries are allowed, are kept in place as null
	    /// and are skipped when painting, so indices and colours stay aligned.
	    /// </summary>
	    private List<double[]> _traces = null;
        private System.ComponentModel.IContainer components;
        private LayerForChart layerForChart1;
        private LayerForChart layerForChart2;

        /// <summary>
        /// Copies of the traces prepared by RebuildData, made relative when that setting is on; the
        /// source arrays are never changed.
        /// </summary>
        private List<double[]> _dataToDraw;

        private float _fHighest;

        private float _fLowest;

        private ViewType _viewMode;
		#endregion

		/// <summary>
		/// The lists are created before InitializeComponent, so painting can read them as soon as
		/// the layers exist; the band scale comes from EASEAddress.FrequencyViewScale.
		/// </summary>
		public FrequencyView()
		{
			// Muss für die Windows.Forms-Klassenkompositions-Unterstützung vorhanden sein
			_traces = new List<double[]>();
			_dataToDraw = new List<double[]>();
			_definition = EASEAddress.FrequencyViewScale;
			_viewMode = ViewType.Traces;
			InitializeComponent();
		}


        /// <summary>
        /// Use this after changing the settings or the trace list in place, since RebuildData reads
        /// both afresh.
        /// </summary>
        public void ResetView()
        {
			RebuildData();
        }

        #region properties
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("FrequencyView")]
        public List<double[]> Traces
        {
            get { return _traces; }
            // Rebuilds even when the same list is assigned again, so reassigning a list after
            // changing its contents refreshes the view.
            set { _traces = value; RebuildData(); }
        }

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("FrequencyView")]
        public LogSpectrumDefinition Definition
        {
            get { return _definition; }
            set { _definition = value; RebuildData(); }
        }

		[Category("FrequencyView")]
        public ViewType ViewMode
        {
            get { return _viewMode; }
            // Unlike Traces and Definition, this rebuilds only when the mode actually changes.
            set { if (_viewMode != value) { _viewMode = value; RebuildData(); } }
        }
        #endregion

        private void InitializeViewControls()
        {
            _viewMode = ViewType.Traces;
        }

        /// <summary>
        /// True for JaggedLine, the only other mode.
        /// </summary>
        private bool IsInterpolatedView()
        {
            return _viewMode != ViewType.Traces;
        }

        /// <summary>
        /// Recomputes the axes and _dataToDraw, then invalidates; the data-derived range depends on
        /// settings read here, not cached.
        /// </summary>
        private void RebuildData()
        {
            _dataToDraw.Clear();

            if (_definition != null)
            {
                AxisProperties props = FrequencyAxis;
                props.Low = -0.5f;
                // Band i is centred on x = i. For example, 31 bands give an axis from -0.5 to
                // 30.5, so each band fills one unit.
                props.High = _definition.NumberOfBands - 0.5f;

                List<ChartTick> theTicks = new List<ChartTick>();
                for (int i = 0; i < _definition.NumberOfBands; i++)
                {
                    // Every band gets a high-priority tick labelled with its ISO frequency. The
                    // cast assumes the definition is a LogSpectrumResolution.
                    ChartTick t = new ChartTick((double)i, ((LogSpectrumResolution)_definition).GetFrequencyISOLabel(i, false, true)
                        , TickPriorities.High);
                    // Bands 1, 4, 7 and so on also get MediumHigh tick priority and Low label
                    // priority.
                    if (i % 3 == 1)
                    {
                        t.Priority |= TickPriorities.MediumHigh;
                        t.LabelPriority |= TickPriorities.Low;

                        // Bands 1, 10, 19 and 28 additionally get Low tick priority.
                        if (i % 9 == 1)
                        {
                            t.Priority |= TickPriorities.Low;
                        }
                    }

                    theTicks.Add(t);
                }

                SetFrequencyAxisTicks(theTicks);
            }

            if (_traces.Count > 0 && _definition != null)
            {
                // find out the resulting peak and minimum values
                double[] reference = null;
                _fLowest = float.MaxValue;
                _fHighest = float.MinValue;

                // In relative mode the first trace is the reference, so that trace itself becomes
                // all zeros. A trace shorter than the reference would run past its end in the
                // subtraction loop.
                if (EASEAddress.Settings.FrequencyResponseRelative
                    && _traces[0] != null)
                {
                    reference = _traces[0];
                }


                // prepare relative traces for drawing
                for (int i = 0; i < _traces.Count; i++)
                {
                    if (_traces[i] != null)
                    {
                        // Cloning keeps the caller's trace intact when the reference is
                        // subtracted.
                        double[] a = (double[])_traces[i].Clone();

                        if (reference != null)
                        {
                            for (int n = 0; n < reference.Length; n++)
                            {
                                a[n] -= reference[n];
                            }
                        }

                        // Minimum and maximum run over the drawn values of every non-null trace,
                        // after any subtraction.
                        for (int n = 0; n < a.Length; n++)
                        {
                            _fLowest = (float)Math.Min(_fLowest, a[n]);
                            _fHighest = (float)Math.Max(_fHighest, a[n]);
                        }

                        _dataToDraw.Add(a);
                    }
                    else
                    {
                        _dataToDraw.Add(null);
                    }
                }

                // Fixed relative limits replace the data range. Min and Max order them, so swapped
                // settings still give a rising axis.
                if (EASEAddress.Settings.FrequencyResponseRelative && !EASEAddress.Settings.FreqResponseRelAuto)
                {
                    _fLowest = Math.Min(EASEAddress.Settings.FreqResponseRelLowerLimit, EASEAddress.Settings.FreqResponseRelUpperLimit);
                    _fHighest = Math.Max(EASEAddress.Settings.FreqResponseRelLowerLimit, EASEAddress.Settings.FreqResponseRelUpperLimit);
                }
                else if (!EASEAddress.Settings.FrequencyResponseRelative)
                {
                    // In absolute mode, fixed limits are used only when auto-range is off for the
                    // active kind, S/N ratio or plain level. Otherwise the data range stays.
                    if ((EASEAddress.Settings.MappingSNRatio && !EASEAddress.Settings.FreqResponseAbsAutoSNRatio)
                    || (!EASEAddress.Settings.MappingSNRatio && !EASEAddress.Settings.FreqResponseAbsAuto))
                    {
                        if (EASEAddress.Settings.MappingSNRatio)
                        {
                            _fLowest = Math.Min(EASEAddress.Settings.FreqResponseAbsLowerLimitSNRatio, EASEAddress.Settings.FreqResponseAbsUpperLimitSNRatio);
                            _fHighest = Math.Max(EASEAddress.Settings.FreqResponseAbsLowerLimitSNRatio, EASEAddress.Settings.FreqResponseAbsUpperLimitSNRatio);
                        }
                        else
                        {
                            _fLowest = Math.Min(EASEAddress.Settings.FreqResponseAbsLowerLimit, EASEAddress.Settings.FreqResponseAbsUpperLimit);
                            _fHighest = Math.Max(EASEAddress.Settings.FreqResponseAbsLowerLimit, EASEAddress.Settings.FreqResponseAbsUpperLimit);
                        }
                    }

                }

                // normalize
                if (_fLowest == float.MaxValue)
                {
                    // Still at float.MaxValue only when no non-null trace had values and no fixed
                    // limits applied; 60 to 110 is then used.
                    _fLowest = 60f;
                    _fHighest = 110f;
                }
                else if (_fLowest >= _fHighest || _fHighest-_fLowest<0.1f)
                {
                    // avoid singular span
                    _fLowest -= 0.5f;
                    // A flat or near-flat range is widened to one unit. For example, every value
                    // 80 gives 79.5 to 80.5.
                    _fHighest = _fLowest + 1.0f;
                }
                else
                {
                    // tweak view by 5% of the range
                    float fSpan = _fHighest - _fLowest;
                    // 5% padding on each side. For example, data from 70 to 90 (span 20) gives an
                    // axis from 69 to 91.
                    _fLowest -= 0.05f * fSpan;
                    _fHighest += 0.05f * fSpan;
                }

                LevelAxis.Low = _fLowest;
                LevelAxis.High = _fHighest;

            }
            else
            {
                // Without traces or a definition, the raw settings limits are used as they are: no
                // ordering and no padding.
                if (EASEAddress.Settings.FrequencyResponseRelative)
                {
                    LevelAxis.Low = EASEAddress.Settings.FreqResponseRelLowerLimit;
                    LevelAxis.High = EASEAddress.Settings.FreqResponseRelUpperLimit;
                }
                else
                {
                    LevelAxis.Low = EASEAddress.Settings.FreqResponseAbsLowerLimit;
                    LevelAxis.High = EASEAddress.Settings.FreqResponseAbsUpperLimit;
                }

                _dataToDraw.Clear();

               
            }

            Invalidate();

        }

        /// <summary>
        /// Draws in the chart's band and level coordinates set on the Graphics by the chart layer.
        /// </summary>
        private void FrontLayerPaint(object sender, LayerPaintEventArgs e)
        {
            bool noTracePainted = true;
            int nTraceCnt = _dataToDraw.Count;
            if (nTraceCnt > 0 && _definition != null)
            {
                Matrix matrix = e.Graphics.Transform;
                // The Transform property returns a matrix that is then disposed here. Dividing 1
                // by its x scale gives a pen width of about one pixel in band units.
                float scale = 1 / matrix.Elements[0];
                matrix.Dispose();

                using (Pen pen = new Pen(Color.Red, scale))
                {
                    for (int i = 0; i < _dataToDraw.Count; i++)
                    {
                        if (_dataToDraw[i] != null)
                        {
                            noTracePainted = false;
                            // Trace i takes the colour of reference cursor i, and the colours wrap
                            // after COLORS.Length traces.
                            pen.Color = ReferenceCursor.COLORS[i % ReferenceCursor.COLORS.Length];

                            double[] yValues = _dataToDraw[i];
                            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();


                            // For example, levels [70, 75] give a flat 70 from -0.5 to 0.5, a
                            // riser at 0.5 from 70 to 75, then a flat 75 from 0.5 to 1.5.
                            if (_viewMode == ViewType.Traces)
                            {
                                for (int n = 0; n < yValues.Length; n++)
                                {
                                    if (n > 0)
                                    {
                                        // The riser at the band border joins the previous band's
                                        // level to this one. It goes into the path and is also
                                        // drawn directly.
                                        path.AddLine(
                                            n - 0.5f, (float)yValues[n - 1],
                                            n - 0.5f, (float)yValues[n]
                                            );

                                        e.Graphics.DrawLine(pen,
                                            n - 0.5f, (float)yValues[n - 1],
                                            n - 0.5f, (float)yValues[n]
                                            );
                                    }

                                    path.AddLine(
                                        n - 0.5f, (float)yValues[n],
                                        n + 0.5f, (float)yValues[n]
                                        );


                                }
                            }
                            else if (_viewMode == ViewType.JaggedLine)
                            {

                                // Starts at n = 1, so a single-band trace adds no segment here.
                                for (int n = 1; n < yValues.Length; n++)
                                {
                                    path.AddLine(
                                        n - 1, (float)yValues[n - 1],
                                        n, (float)yValues[n]
                                        );
                                }
                            }



                            e.Graphics.DrawPath(pen, path);
                            path.Dispose();
                        }
                    }
                }
            }

            // Also true when every trace is null, not just when the list is empty.
            if (noTracePainted)
            {
                // The transform is reset so the message is centred in pixel coordinates within the
                // clip bounds.
                e.Graphics.ResetTransform();
                e.Graphics.DrawString(Strings.NoFrequencyResponseData, this.Font, Brushes.Blue, e.TranslatedClipBounds, Static.CenteredStringFormat);
            }
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrequencyView));
            AxisProperties axisProperties2 = new AxisProperties();
            AxisProperties axisProperties1 = new AxisProperties();
            this.layerForChart1 = new S3.GUI.LayerForChart(this.components);
            this.layerForChart2 = new S3.GUI.LayerForChart(this.components);
            this.SuspendLayout();
            // 
            // layerForChart1
            // 
            this.layerForChart1.LayerType = S3.GUI.LayerType.FrontLayer;
            this.layerForChart1.Paint += new S3.GUI.LayerPaintEventHandler(this.FrontLayerPaint);
            // 
            // layerForChart2
            // 
            this.layerForChart2.LayerType = S3.GUI.LayerType.FrontLayer;
            // 
            // FrequencyView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            axisProperties2.Caption = "Frequency / Hz";
            axisProperties2.Color = System.Drawing.Color.Black;
            axisProperties2.TicksOnly = true;
            this.FrequencyAxis = axisProperties2;
            axisProperties1.Caption = "Level / dB";
            axisProperties1.Color = System.Drawing.Color.Black;
            axisProperties1.TicksOnly = true;
            this.LevelAxis = axisProperties1;
            this.Name = "FrequencyView";
            this.PlotAreaColor = System.Drawing.Color.White;
            this.Padding = new System.Windows.Forms.Padding(5, 10, 15, 5);
            this.TopLayer = this.layerForChart2;
            this.CoordinateSystemsLayers.Add(this.layerForChart2);
            this.CoordinateSystemsLayers.Add(this.layerForChart1);
            this.ResumeLayout(false);

		}
		#endregion
	}



}
