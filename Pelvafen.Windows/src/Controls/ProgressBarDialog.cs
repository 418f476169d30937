/*
 * Wait dialog that shows a job title, a description, a progress bar and a percentage, with a
 * Cancel button that the caller polls through Canceled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Pelvafen.Windows.Controls
{
	public class ProgressBarDialog : Form
	{
		private System.Windows.Forms.Label lblJobTitle;
		private System.Windows.Forms.Label lblJobDesc;
		private System.Windows.Forms.ProgressBar prgProgress;
		private System.Windows.Forms.Label lblPercentDone;
		private System.Windows.Forms.Button cmdCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set by the Cancel button and cleared by Reset. The caller's work loop must check it,
		/// because nothing here stops the job.
		/// </summary>
		public bool Canceled;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.lblJobTitle = new System.Windows.Forms.Label();
			this.lblJobDesc = new System.Windows.Forms.Label();
			this.prgProgress = new System.Windows.Forms.ProgressBar();
			this.lblPercentDone = new System.Windows.Forms.Label();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblJobTitle
			// 
			this.lblJobTitle.Location = new System.Drawing.Point(10, 9);
			this.lblJobTitle.Name = "lblJobTitle";
			this.lblJobTitle.Size = new System.Drawing.Size(350, 14);
			this.lblJobTitle.TabIndex = 0;
			this.lblJobTitle.Text = "JobTitle";
			// 
			// lblJobDesc
			// 
			this.lblJobDesc.Location = new System.Drawing.Point(10, 23);
			this.lblJobDesc.Name = "lblJobDesc";
			this.lblJobDesc.Size = new System.Drawing.Size(350, 28);
			this.lblJobDesc.TabIndex = 1;
			this.lblJobDesc.Text = "JobDescription";
			// 
			// prgProgress
			// 
			this.prgProgress.Location = new System.Drawing.Point(10, 56);
			this.prgProgress.Name = "prgProgress";
			this.prgProgress.Size = new System.Drawing.Size(350, 18);
			this.prgProgress.TabIndex = 2;
			// 
			// lblPercentDone
			// 
			this.lblPercentDone.BackColor = System.Drawing.SystemColors.Control;
			this.lblPercentDone.Location = new System.Drawing.Point(10, 79);
			this.lblPercentDone.Name = "lblPercentDone";
			this.lblPercentDone.Size = new System.Drawing.Size(350, 14);
			this.lblPercentDone.TabIndex = 3;
			this.lblPercentDone.Text = "PercentDone";
			this.lblPercentDone.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cmdCancel
			// 
			this.cmdCancel.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.cmdCancel.Location = new System.Drawing.Point(260, 97);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(100, 24);
			this.cmdCancel.TabIndex = 4;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// ProgressBarDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(369, 128);
			this.ControlBox = false;
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblPercentDone);
			this.Controls.Add(this.prgProgress);
			this.Controls.Add(this.lblJobDesc);
			this.Controls.Add(this.lblJobTitle);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "frmProgressBar";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Please Wait...";
			this.TopMost = true;
			this.ResumeLayout(false);

		}

		public string JobTitle
		{
			set
			{
				this.lblJobTitle.Text = value;
			}
		}

		public string JobDescription
		{
			set 
			{ 
				this.lblJobDesc.Text = value;
			}
		}

		public int Progress
		{
			get 
			{ 
				return this.prgProgress.Value;
			}
			set
			{
				// Clamps the value to 0–100, so 150 shows 100% and -5 shows 0%. DoEvents then
				// pumps queued messages so the dialog repaints and a Cancel click registers while
				// the caller's loop runs on the UI thread.
				value = Math.Min( 100 , Math.Max( 0 , value ) );

				this.prgProgress.Value		= value;
				this.lblPercentDone.Text	= value.ToString() + "%";
				Application.DoEvents();
			}
		}

		public bool AllowCancel
		{
			set
			{
				this.cmdCancel.Enabled = value;
			}
		}

		public ProgressBarDialog()
		{
			// The controls must exist before the setters below touch them.
			this.InitializeComponent();

			this.JobTitle			= "";
			this.JobDescription		= "";
			this.AllowCancel		= true;

			this.Reset();
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			this.Canceled = true;
			this.AllowCancel = false;
		}

		public void Reset()
		{
			this.Progress			= 0;
			this.Canceled			= false;
		}
	}
}
