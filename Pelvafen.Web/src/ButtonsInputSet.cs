/*
 * Renders a row of submit buttons and, on post-back, records which one was pressed. Each Button's
 * Value is written as the input's name, and a browser posts only the name of the clicked submit
 * button. Receive therefore takes the first button whose name appears in the request and keeps it
 * as the set's Value.
 */
using System.Web;
using System.Collections.Generic;

namespace Pelvafen.Web
{
	public class ButtonsInputSet : InputSet
	{
		#region ** Nested Classes
		public class Button
		{
			public string Label="";
			public string Value="";
			public string Attributes="";
			public Button(){}
			public Button(string lbl, string val, string att)
			{
				this.Label = lbl;
				this.Value = val;
				this.Attributes = att;
			}
		}
		#endregion
		#region ** Data Fields
		private string value;
		public string Value { get { return this.value; } }
		public List<Button> Buttons = new List<Button>();
		#endregion
		#region ** Methods

		public ButtonsInputSet()
		{
			this.Header = "<br>";
		}
		#endregion
		#region ** Properties
		public override string InputTag
		{
			get
			{
				string html="";
				foreach(Button button in this.Buttons)
				{
					html = html + "<input type='submit' name='"+button.Value+"' value='"+button.Label+"' "+button.Attributes+">\n";
				}
				return html;
			}
		}
		#endregion
		internal override string Receive(HttpRequest req)
		{
			foreach(Button button in this.Buttons)
			{
				// The posted content is not checked, only whether the name is present.
				if(req[button.Value]!=null)
				{
					this.value = button.Value;
					return "";
				}
			}
			// No button name was posted, so a compulsory set reports its error text.
			if(this.Compulsary)
				return this.ErrorMessage;
			return "";
		}
	}
}
