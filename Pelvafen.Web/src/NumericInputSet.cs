/*
 * Renders a numeric up-down field as a script call that builds the control on the page, and parses
 * the posted number back into Value.
 */
using System.Globalization;
using System.Web;

using Pelvafen.Drawings;

namespace Pelvafen.Web {
	public class NumericInputSet : InputSet {
		
		public double Value;		public double MinValue;		public double MaxValue = 100;		public double Increment = 1;		public int DecimalPoint = 2;		
		public string TextboxClass = "PELVAFENLib_NumericUpDown";		public string UpBtnClass = "PELVAFENLib_NumericUpDown_Up";		public string DownBtnClass = "PELVAFENLib_NumericUpDown_Down";		public string TextBoxAttributes = "";		public string Header2 = "";		public string Footer2 = "";
		
		public NumericInputSet(){			}		
		public override string InputTag{				get{
				// The generated JavaScript variable is Name plus "_ID", so a Name of "qty" gives
				// qty_ID; the bare Name goes in as the second constructor argument.
				string id = Name + "_ID"; 								string outString = "";
				// Numbers are written with the invariant culture so the script sees 2.5, not 2,5,
				// whatever the server culture.
				outString = outString + "<table cellspacing=0 cellpadding=0 border=0>" +
				"<tr><td>" + Header2 + "</td><td>" +
				"<script language=JavaScript>\n" +
				"var " + id + " = new PELVAFENLib_NumericUpDown('" + id + "','" + Name + "');" + id + ".Value = " + Value.ToString(CultureInfo.InvariantCulture) + ";" +
				id + ".Min = " + MinValue.ToString(CultureInfo.InvariantCulture) + ";" +
				id + ".Max = " + MaxValue.ToString(CultureInfo.InvariantCulture) + ";" +
				id + ".Increment = " + Increment.ToString(CultureInfo.InvariantCulture) + ";" +
				id + ".DecimalPoint = " + DecimalPoint + ";" +
				id + ".TextboxClass = '" + TextboxClass + "';" +
				id + ".UpBtnClass = '" + UpBtnClass + "';" +
				id + ".DownBtnClass = '" + DownBtnClass + "';" +
				id + ".TextBoxAttributes = \"" + TextBoxAttributes + "\";" +
				id + ".Write();</script>" +
				"</td><td>" + Footer2 + "</td>" +
				"</tr>" +
				"</table>";
				return outString;
			} 
		}
		
		internal override string Receive(HttpRequest req){
			if(req[Name] == null){
				if(this.Compulsary) return ErrorMessage;
				else return "";
			}
			double value;
			// Parsing uses the invariant culture and allows thousands separators, so "1,234.5"
			// becomes 1234.5; on failure a blank optional field passes with Value unchanged, while
			// non-blank or compulsory input returns ErrorMessage.
			if(!double.TryParse(req[Name], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
				return (this.Compulsary || req[Name].Trim() != "") ? ErrorMessage : "";
			Value = value;
			if(this.Compulsary && Value.ToString() == "") return ErrorMessage;
			return "";
		}
	}
}
