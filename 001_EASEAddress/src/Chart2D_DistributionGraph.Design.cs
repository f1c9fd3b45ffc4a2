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
			this.layerBars.__nd3bff2f46df9d97c71c9e1e2 += new S3.GUI.LayerPaintEventHandler(this.LayerBar_OnLayerPaint);
			// 
			// layerBarsTicks
			// 
			this.layerBarsTicks.__nd3bff2f46df9d97c71c9e1e2 += new S3.GUI.LayerPaintEventHandler(this.LayerBarTicks_OnLayerPaint);
			// 
			// layerMarkers
			// 
			this.layerMarkers.__nd3bff2f46df9d97c71c9e1e2 += new S3.GUI.LayerPaintEventHandler(this.LayerMarkers_OnLayerPaint);
			// 
			// Chart2D_DistributionGraph
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			afAxisX.__n216a6bbd2653609466e44d1a = "SPL [dB]";
			afAxisX.__naa52cd823b66ae2f51565341 = System.Drawing.Color.Black;
			((S3.GUI.AxisPrototype) afAxisX).__n3750e03a0135a49769112a84 = true;
			this.__n17ee6ac16a512c9cb63df51d = afAxisX;
			afAxisY.__n216a6bbd2653609466e44d1a = "Distribution [%]";
			afAxisY.__naa52cd823b66ae2f51565341 = System.Drawing.Color.Black;
			((S3.GUI.AxisPrototype) afAxisY).__n3750e03a0135a49769112a84 = true;
			this.__n689eb917eb0b146d1063f216 = afAxisY;
			this.__n1f773efd55f4a7c6092e8291 = System.Drawing.Color.White;
			this.__n0f2d42860a1380dd685b84d7 = new System.Windows.Forms.Padding(5, 10, 10, 5);
			this.__n3d0b1af5223bbf054f5dfd58 = axis;
			this.__n41ada064598cacdc267014e0.Add(axis);
			this.__n41ada064598cacdc267014e0.Add(layerBars);
			this.__n41ada064598cacdc267014e0.Add(layerBarsTicks);
			this.__n41ada064598cacdc267014e0.Add(layerMarkers);
			this.Name = "Chart2D_DistributionGraph";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
