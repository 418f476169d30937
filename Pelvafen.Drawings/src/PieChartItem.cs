/*
 * Holds one pie slice's settings: label, fill color, optional hatch pattern, value and offset.
 * Instances are built directly or from a PieChartData.PieChartItemRow, and SaveToDataRow writes
 * the same six fields back, so a row round-trips. Color is stored as a packed ARGB integer and the
 * hatch style as its integer enum value.
 */
using System;
using System.Drawing;

namespace Pelvafen.Drawings
{
    public class PieChartItem
    {
        public String Name = "";
        public bool UseHatchStyle = false;
        public Color Color = Color.Red;
        public System.Drawing.Drawing2D.HatchStyle Style = System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal;

        public float Value = 1;
        public int Offset = 0;

        public PieChartItem() { }

        internal PieChartItem(PieChartData.PieChartItemRow dr)
        {
            this.LoadFromDataSet(dr);
        }

        public PieChartItem(String name, Color color, float val, int offset)
        {
            this.Name = name;
            this.Color = color;
            this.Value = val;
            this.Offset = offset;
        }

        /// <summary>
        /// Only this constructor sets UseHatchStyle to true; the other constructors leave it false.
        /// </summary>
        public PieChartItem(String name, Color color, System.Drawing.Drawing2D.HatchStyle style, float val, int offset)
        {
            this.UseHatchStyle = true;
            this.Name = name;
            this.Color = color;
            this.Style = style;
            this.Value = val;
            this.Offset = offset;
        }

        #region Database Stuff

        private void LoadFromDataSet(PieChartData.PieChartItemRow dr)
        {
            this.Name = dr.Name;
            // FromArgb unpacks alpha, red, green and blue from the stored int, mirroring ToArgb in
            // SaveToDataRow, so alpha survives the round trip.
            this.Color = Color.FromArgb(dr.Color);
            // The cast accepts any int, so a value outside the defined HatchStyle members is kept
            // as is.
            this.Style = (System.Drawing.Drawing2D.HatchStyle)dr.Style;
            this.UseHatchStyle = dr.UseHatchStyle;
            this.Value = dr.Value;
            this.Offset = dr.Offset;
        }

        /// <summary>
        /// The caller supplies the row; this method only overwrites its fields.
        /// </summary>
        internal void SaveToDataRow(PieChartData.PieChartItemRow dr)
        {
            dr.Name = this.Name;
            dr.Color = this.Color.ToArgb();
            dr.Style = (int)this.Style;
            dr.UseHatchStyle = this.UseHatchStyle;
            dr.Value = this.Value;
            dr.Offset = this.Offset;
        }
        #endregion
    }
}
