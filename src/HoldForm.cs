/*
 * Keeps a context menu strip on screen by placing a small, topmost tool window behind it. On load,
 * the window is positioned so its client area lines up with the menu. The menu's hold item is
 * hidden and checked, and the menu is shown. Each paint and each menu size change resizes the
 * client area to the menu, clamps the window to the working area, and moves the menu back over the
 * client area. Closing restores the item, detaches the size handler and hides the menu.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace TaskTracker
{
	public class HoldForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(144, 248);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HoldForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "HoldForm";
			this.TopMost = true;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.HoldForm_FormClosed);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Only sets up the window; every other member reads ContextMenuStrip, so usable instances
		/// come from the public constructor.
		/// </summary>
		protected HoldForm()
		{
			InitializeComponent();
		}

		public HoldForm(ContextMenuStrip contextMenu)
			: this()
		{
			ContextMenuStrip = contextMenu;
			ContextMenuStrip.SizeChanged += new EventHandler(ContextMenuStrip_SizeChanged);
		}

		protected override void OnLoad(EventArgs e)
		{
			Trace.TraceInformation("HoldForm_OnLoad");

			base.OnLoad(e);
			// Half the horizontal frame width, e.g. Width 150 with client width 144 gives 3;
			// caption height plus this border is the offset from the window's top to its client
			// area.
			int iBorderSize = (Width - ClientSize.Width) / 2;
			this.SuspendLayout();
			// Set the form behind the menu; later the menu is shown on top
			Left = ContextMenuStrip.Left;
			Top = ContextMenuStrip.Top - SystemInformation.CaptionHeight - iBorderSize;

			ContextMenuStrip.SuspendLayout();
			ToolStripMenuItem item = ContextMenuStrip.Items[IconTaskBar.ItemHold] as ToolStripMenuItem;
			if( item != null )
			{
				item.Visible = false;
				item.Checked = true;
			}
			ContextMenuStrip.ResumeLayout(true);

			this.ResumeLayout(false);
			ContextMenuStrip.Show();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			SetFormSize();

			AdjustMenuToForm();
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);

			SetFormOnWorkingArea();
		}

		protected void SetFormSize()
		{
			// Resize the form to the same size than the menu
			SetClientSizeCore(ContextMenuStrip.Size.Width, ContextMenuStrip.Size.Height);

			SetFormOnWorkingArea();
		}

		private void SetFormOnWorkingArea()
		{
			this.SuspendLayout();

			// Left and top are clamped first, then bottom and right, so a window too large for the
			// working area ends flush with the bottom or right edge; e.g. working bottom 1040,
			// Height 280, Bottom 1100 gives Top 760.
			if( Left < SystemInformation.WorkingArea.Left )
			{
				Left = SystemInformation.WorkingArea.Left;
			}
			if( Top < SystemInformation.WorkingArea.Top )
			{
				Top = SystemInformation.WorkingArea.Top;
			}
			if( Bottom >= SystemInformation.WorkingArea.Bottom )
			{
				Top = SystemInformation.WorkingArea.Bottom - Height;
			}
			if( Right >= SystemInformation.WorkingArea.Right )
			{
				Left = SystemInformation.WorkingArea.Right - Width;
			}

			this.ResumeLayout(false);
		}


		protected void AdjustMenuToForm()
		{
			int iBorderSize = (Width - ClientSize.Width) / 2;
			ContextMenuStrip.SuspendLayout();
			// The inverse of the placement in OnLoad, putting the menu's corner on the client
			// area's corner.
			ContextMenuStrip.Left = Left + iBorderSize;
			ContextMenuStrip.Top = Top + SystemInformation.CaptionHeight + iBorderSize;
			ContextMenuStrip.ResumeLayout(false);
			ContextMenuStrip.Show();
		}

		private void ContextMenuStrip_SizeChanged(object sender, EventArgs e)
		{
			SetFormSize();

			AdjustMenuToForm();
		}

		private void HoldForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Trace.TraceInformation("HoldForm_FormClosed");

			ToolStripMenuItem item = ContextMenuStrip.Items[IconTaskBar.ItemHold] as ToolStripMenuItem;
			if( item != null )
			{
				item.Visible = true;
				item.Checked = false;
			}
			// A new delegate for the same instance method compares equal, so this removes the
			// handler added in the constructor.
			ContextMenuStrip.SizeChanged -= new EventHandler(ContextMenuStrip_SizeChanged);
			ContextMenuStrip.Hide();
		}
	}
}
