/*
 * Handles a file upload field. Receive keeps the posted file only when a file with a nonempty file
 * name was sent. Otherwise it returns ErrorMessage if the field is compulsary, or an empty string
 * meaning no error.
 */
using System;
using System.Web;

namespace Pelvafen.Web
{
	public class FileInputSet : InputSet
	{
		private HttpPostedFile _value;
		public HttpPostedFile Value
		{
			get{ return this._value; }
		}
		public String Attributes = "";

		public override String InputTag
		{
			get 
			{
				return "<input type='file' name='"+this.Name+"' "+this.Attributes+">";
			}
		}
		internal override string Receive(HttpRequest req)
		{
			if(req.Files[this.Name]==null || req.Files[this.Name].FileName=="")
			{
				if(this.Compulsary == false)
				{
					return "";
				}
				return this.ErrorMessage;
			}
			this._value = req.Files[this.Name];
			return "";
		}



	}
}
