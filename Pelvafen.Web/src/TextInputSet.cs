/*
 * Handles a text or password input, with HideText switching the type to password and the value
 * attribute-encoded. Receive stores the posted value and, when the field is compulsary, rejects a
 * missing or whitespace-only value with ErrorMessage.
 */
using System;
using System.Web;

namespace Pelvafen.Web
{
	public class TextInputSet : InputSet
	{
		public String Value="";
		public String Attributes = "";
		public bool HideText = false;

		public override String InputTag
		{
			get 
			{
				return "<input type='"+(this.HideText?"password":"text")+"' name='"+this.Name+"' value='"+HttpUtility.HtmlAttributeEncode(this.Value)+"' "+this.Attributes+">";
			}
		}
		internal override string Receive(HttpRequest req)
		{
			if(req[this.Name]!=null)
			{
				this.Value = req[this.Name];
				if(this.Compulsary)
				{
					// The value is trimmed only for this check; the stored Value keeps its
					// surrounding whitespace.
					if(this.Value.Trim() =="")
					{
						return this.ErrorMessage;
					}
				}
			}
			else
			{
				if(this.Compulsary)
				{
					return this.ErrorMessage;
				}
			}
			return "";
		}
	}
}
