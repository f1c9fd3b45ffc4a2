/*
 * A status-strip label whose painting can be extended from outside. OnPaint raises SpecialPaint
 * with the same PaintEventArgs before base painting runs.
 */
using System.Windows.Forms;

namespace EASE.Address.Controls
{
    public class BackcolorToolStripStatusLabel : ToolStripStatusLabel
    {
        private System.ComponentModel.IContainer components = null;
        public event PaintEventHandler SpecialPaint;

        public BackcolorToolStripStatusLabel()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Handlers run before base.OnPaint, so anything the base label draws lands on top of
            // their output.
            if (SpecialPaint != null)
                SpecialPaint(this, e);
            
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
	}
}
