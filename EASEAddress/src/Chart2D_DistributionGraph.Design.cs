namespace EASE.Address
{
	public partial class Chart2D_DistributionGraph
	{
		/// <summary>
		/// The four layers are added to the chart's layer list in this order, so bars paint over
		/// the axis, bar labels over the bars, and the target-range marker last on top.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private S3.GUI.LayerForChart axis;
		private S3.GUI.LayerForChart layerBars;
		private S3.GUI.LayerForChart layerBarsTicks;

		private S3.GUI.LayerForChart layerMarkers;

		/// <summary>Clean up any resources being used.</summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		///  This method is required for Windows Forms designer support.
		///  Do not change the method contents inside the source code editor. The Forms designer might
		///  not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var afAxisX = new S3.GUI.AxisProperties();
			var afAxisY = new S3.GUI.AxisProperties();
			axis = new S3.GUI.LayerForChart(components);
			layerBars = new S3.GUI.LayerForChart(components);
			layerBarsTicks = new S3.GUI.LayerForChart(components);
			layerMarkers = new S3.GUI.LayerForChart(components);
			this.SuspendLayout();
			// 
			// axis
			// 
			this.axis.LayerType = S3.GUI.LayerType.Static;
			// 
			// layerBars
			// 
			this.layerBars.Paint += new S3.GUI.LayerPaintEventHandler(this.LayerBar_OnLayerPaint);
			// 
			// layerBarsTicks
			// 
			this.layerBarsTicks.Paint += new S3.GUI.LayerPaintEventHandler(this.LayerBarTicks_OnLayerPaint);
			// 
			// layerMarkers
			// 
			this.layerMarkers.Paint += new S3.GUI.LayerPaintEventHandler(this.LayerMarkers_OnLayerPaint);
			// 
			// Chart2D_DistributionGraph
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			afAxisX.Caption = "SPL [dB]";
			afAxisX.Color = System.Drawing.Color.Black;
			((S3.GUI.AxisPrototype) afAxisX).TicksOnly = true;
			this.FrequencyAxis = afAxisX;
			afAxisY.Caption = "Distribution [%]";
			afAxisY.Color = System.Drawing.Color.Black;
			((S3.GUI.AxisPrototype) afAxisY).TicksOnly = true;
			this.LevelAxis = afAxisY;
			this.PlotAreaColor = System.Drawing.Color.White;
			this.Padding = new System.Windows.Forms.Padding(5, 10, 10, 5);
			this.TopLayer = axis;
			this.CoordinateSystemsLayers.Add(axis);
			this.CoordinateSystemsLayers.Add(layerBars);
			this.CoordinateSystemsLayers.Add(layerBarsTicks);
			this.CoordinateSystemsLayers.Add(layerMarkers);
			this.Name = "Chart2D_DistributionGraph";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
