/*
 * Renders radio buttons in a table, Columns buttons per row, and stores the posted choice in
 * Value.
 */
using System.Collections.Specialized;
using System.Web;

using Pelvafen.Drawings;

namespace Pelvafen.Web {
	public class RadioInputSet : InputSet {		public override string InputTag{				get{
				string outString = "";
				outString = outString + "<table cellspacing=0 cellpadding=0 border=0 width=100%>";
				// j counts cells in the current row: a row opens at zero and closes when j reaches
				// Columns, so four items with Columns 2 give two rows.
				int j = 0;
				foreach(string itemValue in Items.Keys){
					if(j == 0)
						outString = outString + "<tr>";
					
					// A button is checked when its key equals Value; keys are attribute-encoded,
					// while the label text from Items is written as is.
					outString = outString + "<td><input type='radio' name='" + this.Name + "' value='" + HttpUtility.HtmlAttributeEncode(itemValue) + "' " + this.Attributes + " " + (this.Value == itemValue?"checked":"") + "> " + this.Items[itemValue] + "</td>";
					j++;
					if(j == this.Columns){
						outString = outString + "</tr>";
						j = 0;
					}
				}
				outString = outString + "</table>";
				return outString; 	
			}
		}

				public string Value = "";		public string Attributes = "";		public NameValueCollection Items = new NameValueCollection();		public int Columns = 1;
				public RadioInputSet(){			}						internal override string Receive(HttpRequest req){						if(req[Name] == null){				if(this.Compulsary) return ErrorMessage;				else return "";			}						Value = req[Name];			if(this.Compulsary && Value == "") return ErrorMessage;			return "";					}
	}
}
