/*
 * Shows one product's name, "completed / production" counts, formatted retail price, three
 * skill-requirement bars and a percentage progress bar in a 275-pixel-wide control. Setting
 * Product writes every display field at once, and assigning null blanks the labels and zeroes the
 * bars. The constructor's InitializeComponent call must run first, because the setter writes to
 * the controls it creates.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameMex.Engine;

#endregion

namespace QuameMex.WinUI
{
    public class ProductDetails : UserControlBase
    {
        private IContainer components;

        private Product product;

        public Product Product
        {
            get { return product; }
            set
            {
                product = value;

                if (value == null)
                {
                    lblName.Text = "";
                    lblProd.Text = "";
                    lblRetail.Text = "";
                    barMng.Value = 0;
                    barTech.Value = 0;
                    barPpl.Value = 0;
                    barProgress.Value = 0;
                    return;
                }

                lblName.Text = product.Name;
                lblProd.Text = product.Development.Completed + " / " + product.Development.Production;
                lblRetail.Text = product.RetailPrice.ToString(WinLib.DollarFormat);
                barMng.Value = product.Development.ManagementSkillRequirements;
                barTech.Value = product.Development.TechnicalSkillRequirements;
                barPpl.Value = product.Development.PeopleSkillRequirements;
                // Progress is Completed divided by Production as floats, times 100, rounded to fit
                // barProgress's Maximum of 100. For example, 45 of 60 gives 0.75, then 75.
                barProgress.Value =
                    (int)
                    Math.Round((product.Development.Completed*1f)/product.Development.Production*1f*100.0f);
            }
        }

        public ProductDetails()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }

        #region

        private SkillBar barProgress;
        private SkillBar barPpl;
        private SkillBar barMng;
        private SkillBar barTech;
        private Panel panel1;
        private Label lblRetail;
        private Label label4;
        private Label lblName;
        private Label label1;
        private Label lblProd;
        private Label label3;

        /// <summary>
        /// The Locations stack panel1 at the top, then the Technical, Management, People and
        /// Progress bars, which is the reverse of the order they are added.
        /// </summary>
        private void InitializeComponent()
        {
            barProgress = new SkillBar();
            barPpl = new SkillBar();
            barMng = new SkillBar();
            barTech = new SkillBar();
            panel1 = new Panel();
            lblRetail = new Label();
            label4 = new Label();
            lblName = new Label();
            label1 = new Label();
            lblProd = new Label();
            label3 = new Label();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // barProgress
            // 
            barProgress.BarColor = Color.Navy;
            barProgress.Dock = DockStyle.Top;
            barProgress.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            barProgress.Location = new Point(0, 75);
            barProgress.Maximum = 100;
            barProgress.Name = "barProgress";
            barProgress.Size = new Size(275, 15);
            barProgress.SkillName = "Progress (%)";
            barProgress.TabIndex = 36;
            barProgress.Value = 90;
            // 
            // barPpl
            // 
            barPpl.BarColor = Color.DarkGoldenrod;
            barPpl.Dock = DockStyle.Top;
            barPpl.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            barPpl.Location = new Point(0, 60);
            barPpl.Maximum = 100;
            barPpl.Name = "barPpl";
            barPpl.Size = new Size(275, 15);
            barPpl.SkillName = "People Skill";
            barPpl.TabIndex = 39;
            barPpl.Value = 90;
            // 
            // barMng
            // 
            barMng.BarColor = Color.Maroon;
            barMng.Dock = DockStyle.Top;
            barMng.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            barMng.Location = new Point(0, 45);
            barMng.Maximum = 100;
            barMng.Name = "barMng";
            barMng.Size = new Size(275, 15);
            barMng.SkillName = "Management Skill";
            barMng.TabIndex = 37;
            barMng.Value = 90;
            // 
            // barTech
            // 
            barTech.BarColor = Color.DarkGreen;
            barTech.Dock = DockStyle.Top;
            barTech.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            barTech.Location = new Point(0, 30);
            barTech.Maximum = 100;
            barTech.Name = "barTech";
            barTech.Size = new Size(275, 15);
            barTech.SkillName = "Technical Skill";
            barTech.TabIndex = 38;
            barTech.Value = 90;
            // 
            // panel1
            // 
            panel1.Controls.Add(lblRetail);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(lblName);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(lblProd);
            panel1.Controls.Add(label3);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(275, 30);
            panel1.TabIndex = 35;
            // 
            // lblRetail
            // 
            lblRetail.BorderStyle = BorderStyle.Fixed3D;
            lblRetail.Location = new Point(200, 15);
            lblRetail.Name = "lblRetail";
            lblRetail.Size = new Size(75, 15);
            lblRetail.TabIndex = 20;
            lblRetail.Text = "000,000,000";
            lblRetail.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(140, 15);
            label4.Name = "label4";
            label4.Size = new Size(60, 13);
            label4.TabIndex = 19;
            label4.Text = "Retail Price";
            // 
            // lblName
            // 
            lblName.BorderStyle = BorderStyle.Fixed3D;
            lblName.Location = new Point(60, 0);
            lblName.Name = "lblName";
            lblName.Size = new Size(215, 15);
            lblName.TabIndex = 9;
            lblName.Text = "Alex Example";
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Size = new Size(44, 13);
            label1.TabIndex = 8;
            label1.Text = "Product";
            // 
            // lblProd
            // 
            lblProd.BorderStyle = BorderStyle.Fixed3D;
            lblProd.Location = new Point(60, 15);
            lblProd.Name = "lblProd";
            lblProd.Size = new Size(75, 15);
            lblProd.TabIndex = 17;
            lblProd.Text = "g";
            lblProd.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(0, 15);
            label3.Name = "label3";
            label3.Size = new Size(58, 13);
            label3.TabIndex = 14;
            label3.Text = "Production";
            // 
            // ProductDetails
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(barProgress);
            Controls.Add(barPpl);
            Controls.Add(barMng);
            Controls.Add(barTech);
            Controls.Add(panel1);
            Name = "ProductDetails";
            Size = new Size(275, 95);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
