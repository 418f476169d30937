/*
 * A user control that shows one employee: a left panel of labels for name, position, mood, salary,
 * level and productivity, and a right panel of three stacked skill bars. InitializeComponent
 * builds the layout with placeholder text and bar values. Setting the Employee property then
 * replaces them with the employee's data and the company's view of it, or blanks them when given
 * null.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuameMex.Engine;

namespace QuameMex.WinUI
{
	public class EmployeeDetails : UserControlBase
	{
		#region Fields
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private SkillBar barMng;
		private SkillBar barTech;
		private SkillBar barPpl;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblPos;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblProd;
		private System.Windows.Forms.Label lblLvl;
		private System.Windows.Forms.Label lblSalary;
		private System.Windows.Forms.Label lblProdLbl;
		private System.Windows.Forms.Label lblMood;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Panel panel2;
		#endregion

		#region Methods
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblProd = new System.Windows.Forms.Label();
			this.lblLvl = new System.Windows.Forms.Label();
			this.lblSalary = new System.Windows.Forms.Label();
			this.lblProdLbl = new System.Windows.Forms.Label();
			this.lblMood = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.lblPos = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.barPpl = new QuameMex.WinUI.SkillBar();
			this.barMng = new QuameMex.WinUI.SkillBar();
			this.barTech = new QuameMex.WinUI.SkillBar();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point( 0, 0 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 34, 13 );
			this.label1.TabIndex = 0;
			this.label1.Text = "Name";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point( 0, 15 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 44, 13 );
			this.label2.TabIndex = 2;
			this.label2.Text = "Position";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point( 170, 15 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 32, 13 );
			this.label3.TabIndex = 4;
			this.label3.Text = "Level";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point( 170, 0 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 37, 13 );
			this.label4.TabIndex = 6;
			this.label4.Text = "Salary";
			// 
			// panel1
			// 
			this.panel1.Controls.Add( this.lblProd );
			this.panel1.Controls.Add( this.lblLvl );
			this.panel1.Controls.Add( this.lblSalary );
			this.panel1.Controls.Add( this.lblProdLbl );
			this.panel1.Controls.Add( this.lblMood );
			this.panel1.Controls.Add( this.label8 );
			this.panel1.Controls.Add( this.lblPos );
			this.panel1.Controls.Add( this.lblName );
			this.panel1.Controls.Add( this.label1 );
			this.panel1.Controls.Add( this.label2 );
			this.panel1.Controls.Add( this.label4 );
			this.panel1.Controls.Add( this.label3 );
			this.panel1.Dock = DockStyle.Left;
			this.panel1.Location = new Point( 0, 0 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size( 260, 45 );
			this.panel1.TabIndex = 11;
			// 
			// lblProd
			// 
			this.lblProd.BorderStyle = BorderStyle.Fixed3D;
			this.lblProd.Location = new Point( 210, 30 );
			this.lblProd.Name = "lblProd";
			this.lblProd.Size = new Size( 45, 15 );
			this.lblProd.TabIndex = 14;
			this.lblProd.Text = "g";
			this.lblProd.TextAlign = ContentAlignment.MiddleRight;
			// 
			// lblLvl
			// 
			this.lblLvl.BorderStyle = BorderStyle.Fixed3D;
			this.lblLvl.Location = new Point( 210, 15 );
			this.lblLvl.Name = "lblLvl";
			this.lblLvl.Size = new Size( 45, 15 );
			this.lblLvl.TabIndex = 13;
			this.lblLvl.Text = "g";
			this.lblLvl.TextAlign = ContentAlignment.MiddleRight;
			// 
			// lblSalary
			// 
			this.lblSalary.BorderStyle = BorderStyle.Fixed3D;
			this.lblSalary.Location = new Point( 210, 0 );
			this.lblSalary.Name = "lblSalary";
			this.lblSalary.Size = new Size( 45, 15 );
			this.lblSalary.TabIndex = 12;
			this.lblSalary.Text = "00,000";
			this.lblSalary.TextAlign = ContentAlignment.MiddleRight;
			// 
			// lblProdLbl
			// 
			this.lblProdLbl.AutoSize = true;
			this.lblProdLbl.Location = new Point( 170, 30 );
			this.lblProdLbl.Name = "lblProdLbl";
			this.lblProdLbl.Size = new Size( 33, 13 );
			this.lblProdLbl.TabIndex = 11;
			this.lblProdLbl.Text = "Prod.";
			// 
			// lblMood
			// 
			this.lblMood.BorderStyle = BorderStyle.Fixed3D;
			this.lblMood.Location = new Point( 45, 30 );
			this.lblMood.Name = "lblMood";
			this.lblMood.Size = new Size( 120, 15 );
			this.lblMood.TabIndex = 10;
			this.lblMood.Text = "g";
			this.lblMood.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new Point( 0, 30 );
			this.label8.Name = "label8";
			this.label8.Size = new Size( 33, 13 );
			this.label8.TabIndex = 9;
			this.label8.Text = "Mood";
			// 
			// lblPos
			// 
			this.lblPos.BorderStyle = BorderStyle.Fixed3D;
			this.lblPos.Location = new Point( 45, 15 );
			this.lblPos.Name = "lblPos";
			this.lblPos.Size = new Size( 120, 15 );
			this.lblPos.TabIndex = 8;
			this.lblPos.Text = "Sales Representative";
			this.lblPos.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblName
			// 
			this.lblName.BorderStyle = BorderStyle.Fixed3D;
			this.lblName.Location = new Point( 45, 0 );
			this.lblName.Name = "lblName";
			this.lblName.Size = new Size( 120, 15 );
			this.lblName.TabIndex = 7;
			this.lblName.Text = "Johnathan Google";
			this.lblName.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// panel2
			// 
			this.panel2.Controls.Add( this.barPpl );
			this.panel2.Controls.Add( this.barMng );
			this.panel2.Controls.Add( this.barTech );
			this.panel2.Dock = DockStyle.Fill;
			this.panel2.Location = new Point( 260, 0 );
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size( 266, 45 );
			this.panel2.TabIndex = 12;
			// 
			// barPpl
			// 
			this.barPpl.BarColor = Color.DarkGoldenrod;
			this.barPpl.Dock = DockStyle.Top;
			this.barPpl.Font = new Font( "Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte) (0)) );
			this.barPpl.Location = new Point( 0, 30 );
			this.barPpl.Maximum = 100;
			this.barPpl.Name = "barPpl";
			this.barPpl.Size = new Size( 266, 15 );
			this.barPpl.SkillName = "People Skill";
			this.barPpl.TabIndex = 10;
			this.barPpl.Value = 90;
			// 
			// barMng
			// 
			this.barMng.BarColor = Color.Maroon;
			this.barMng.Dock = DockStyle.Top;
			this.barMng.Font = new Font( "Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte) (0)) );
			this.barMng.Location = new Point( 0, 15 );
			this.barMng.Maximum = 100;
			this.barMng.Name = "barMng";
			this.barMng.Size = new Size( 266, 15 );
			this.barMng.SkillName = "Management Skill";
			this.barMng.TabIndex = 8;
			this.barMng.Value = 90;
			// 
			// barTech
			// 
			this.barTech.BarColor = Color.DarkGreen;
			this.barTech.Dock = DockStyle.Top;
			this.barTech.Font = new Font( "Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte) (0)) );
			this.barTech.Location = new Point( 0, 0 );
			this.barTech.Maximum = 100;
			this.barTech.Name = "barTech";
			this.barTech.Size = new Size( 266, 15 );
			this.barTech.SkillName = "Technical Skill";
			this.barTech.TabIndex = 9;
			this.barTech.Value = 90;
			// 
			// EmployeeDetails
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.panel2 );
			this.Controls.Add( this.panel1 );
			this.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel, ( byte ) 0 );
			this.Name = "EmployeeDetails";
			this.Size = new System.Drawing.Size( 526, 45 );
			this.panel1.ResumeLayout( false );
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout( false );
			this.ResumeLayout( false );
		}
		public EmployeeDetails()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties
		Employee employee;
		public Employee Employee
		{
			get { return employee; }
			set
			{
				// Stored before the null check so the getter returns null when the display has
				// been cleared.
				employee = value;
				if( value == null )
				{
					lblName.Text = "";
					lblPos.Text = "";
					lblMood.Text = "";
					lblSalary.Text = "";
					lblLvl.Text = "";
					lblProd.Text = "";

					barMng.Value = 0;
					barTech.Value = 0;
					barPpl.Value = 0;
					return;
				}

				lblName.Text = employee.Name;
				lblPos.Text = Pelvafen.Lib.SplitCamelString( employee.Position.ToString() );
				lblMood.Text = Pelvafen.Lib.SplitCamelString( Employee.Mood.ToString() );
				lblSalary.Text = employee.Salary.ToString( WinLib.DollarFormat );
				lblLvl.Text = employee.Level.ToString();
				// Compares the employee's own productivity with the company's figure for it. The
				// text is cast to int, so it is truncated: 0.756 shows as "75%". Blue means the
				// company figure is higher, red lower.
				float origPR = employee.Productivity;
				float prod = WinLib.Company.GetEmployeeProductivity( employee );
				lblProd.Text = ((int) (prod * 100)) + "%";
				if( prod > origPR )
					lblProd.ForeColor = Color.Blue;
				else if( prod < origPR )
					lblProd.ForeColor = Color.Red;
				else
					lblProd.ForeColor = Color.FromKnownColor( KnownColor.ControlText );

				barMng.Value = employee.ManagementSkill;
				barTech.Value = employee.TechnicalSkill;
				barPpl.Value = employee.PeopleSkill;

				// Runs after the position label is filled, so "Boss" replaces the formatted
				// position name.
				if( employee == WinLib.Company.Boss )
					lblPos.Text = "Boss";
			}
		}

		#endregion
	}
}
