/*
 * A textarea field whose posted text is stored in Value and written back HTML-encoded on the next
 * render.
 */
using System;
using System.Web;
namespace Pelvafen.Web
{
	public class MultiLineTextInputSet: InputSet
	{
		#region ** Properties
		public override string InputTag
		{
			get
			{
				return "<textarea name='"+Name+"' "+Attributes+">"+HttpUtility.HtmlEncode(Value)+"</textarea>";
			}
		}
		#endregion
		#region ** Data Fields
		public string Value = "";
		public string Attributes = "";
		#endregion
		#region ** Methods
		public MultiLineTextInputSet()
		{
		}
		#endregion
		internal override string Receive(HttpRequest req)
		{
			if(req[Name]==null)
			{
				if(this.Compulsary)
					return this.ErrorMessage;
				else
					return "";
			}
			else
			{
				Value = req[Name];
				// Trim makes whitespace-only text count as empty for a compulsory field.
				if(this.Compulsary && Value.Trim()=="")
					return this.ErrorMessage;
			}
			return "";
		}
	}
}
