/*
 * A drop-down list built from Options, where each key is an option's value and its entry is the
 * shown text. The option whose key equals Value is marked selected, and Receive stores the posted
 * key back into Value.
 */
using System.Web;
using System.Collections.Specialized;

namespace Pelvafen.Web
{
	public class SingleSelectInputSet : InputSet
	{
		#region ** Properties
		public override string InputTag
		{
			get
			{
				string html = "";
				html = html + "<select name='"+Name+"' "+Attributes+">";
				foreach(string option in this.Options.Keys)
				{
					html = html + "<option value='"+option+"' "+((Value==option)? "selected" : "")+">"+this.Options[option]+"</option>";
				}
				html = html + "</select>";
				return html;
			}
		}
		#endregion
		#region ** Data Fields
		public string Value = "";
		public string Attributes = "";
		public NameValueCollection Options = new NameValueCollection();
		#endregion
		#region ** Methods
		public SingleSelectInputSet()
		{
		}
		#endregion
		internal override string Receive(HttpRequest req)
		{
			if(req[Name] == null)
			{
				if(this.Compulsary)
					return this.ErrorMessage;
				else
					return "";
			}
			else
			{
				Value=req[Name];
				// An empty posted value counts as no choice, so an option keyed "" acts as a
				// placeholder that fails a compulsory list.
				if(this.Compulsary && Value=="")
					return this.ErrorMessage;
			}
			return "";
		}
	}
}
