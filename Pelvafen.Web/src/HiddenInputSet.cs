/*
 * Handles a hidden form field whose InputTag writes the value attribute-encoded. Receive stores
 * the posted value and returns ErrorMessage when the field is compulsary and the value is missing
 * or empty; otherwise it returns an empty string.
 */
using System;
using System.Web;

namespace Pelvafen.Web
{
	public class HiddenInputSet : InputSet
	{
		public String Value="";
		public String Attributes = "";

		public override String InputTag
		{
			get 
			{
				return "<input type='hidden' name='"+this.Name+"' value='"+HttpUtility.HtmlAttributeEncode(this.Value)+"' "+this.Attributes+">";
			}
		}
		internal override string Receive(HttpRequest req)
		{
			if(req[this.Name]==null)
			{
				if(this.Compulsary == false)
				{
					return "";
				}
				return this.ErrorMessage;
			}
			this.Value = req[this.Name];
			if(this.Compulsary)
			{
				if(this.Value =="") return this.ErrorMessage;
			}
			return "";
		}

	}
}
