/*
 * Renders up to three buttons (submit, reset, and a plain button that runs CancelOnclick), leaving
 * out any whose label is set to "".
 */
using System.Web;
namespace Pelvafen.Web
{
	public class SubmitResetCancelInputSet : InputSet
	{
		#region ** Properties
		public override string InputTag
		{
			get
			{
				string html = "";
				if(SubmitLabel!="")
					html = html+"<input type='submit' value='"+SubmitLabel+"' "+SubmitAttributes+">\n";
				if(ResetLabel!="")
					html = html+"<input type='reset' value='"+ResetLabel+"' "+ResetAttributes+">\n";
				// The cancel input is of type button, so it never submits the form and acts only
				// through CancelOnclick.
				if(CancelLabel!="")
					html = html+"<input type='button' value='"+CancelLabel+"' "+CancelAttributes+" onclick='"+CancelOnclick+"'>\n";
				return html;
			}
		}
		#endregion
		#region ** Data Fields
		public string SubmitLabel = "OK";
		public string ResetLabel = "Reset";
		public string CancelLabel = "Cancel";
		public string SubmitAttributes = "";
		public string ResetAttributes = "";
		public string CancelAttributes = "";
		public string CancelOnclick = "";
		#endregion
		#region ** Methods
		public SubmitResetCancelInputSet()
		{
			this.Header = "<br>";
		}
		#endregion
		internal override string Receive(HttpRequest req)
		{
			// The buttons carry no name, so nothing of theirs is posted and there is never an
			// error to report.
			return "";
		}
	}
}
