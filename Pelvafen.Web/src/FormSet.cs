/*
 * Holds an ordered list of InputSet fields, renders them inside one form and table, and collects
 * their posted values. FormTagOpen writes a hidden field Name_Submitted with value 1, so a
 * post-back can be told apart from a first request. Reading Submitted runs every InputSet's
 * Receive in list order and stores the joined error texts, which ErrorMessage then returns.
 * FormSubmitted checks the same hidden field without receiving.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;

namespace Pelvafen.Web
{
	public class FormSet
	{
		#region ** Data Fields
		public string Name = "FormSet";
		public SubmitMethod Method = SubmitMethod.Post;
		public enum SubmitMethod { Get, Post};
		public string Action = "";
		public string Encryption = "";
		public string FormAttributes = "";
		public string TableAttributes = "";
		public  List<InputSet> InputSets = new List<InputSet>();
		private Page page;
		private string errorMessage;
		#endregion
		#region ** Methods
		public FormSet(Page pg)
		{
			page = pg;
			// Action defaults to the current request's path, so the form posts back to the same
			// page.
			Action = page.Request.FilePath;
		}
		private string Receive()
		{
			string Summary = "";
			string summ;
			// Each non-empty message is followed by "<br>", so two failing fields give
			// "A<br>B<br>"; when every field is valid the result is an empty string.
			foreach(InputSet inputSet in InputSets)
			{
				summ = inputSet.Receive(page.Request);
				if(summ!="")
				{
					Summary = Summary + summ +"<br>";
				}
			}
			return Summary;
		}
		/// <summary>
		/// Returns the first InputSet whose Name matches, or null when none does.
		/// </summary>
		public InputSet GetInput(string name)
		{
			foreach(InputSet i in InputSets)
				if(i.Name == name)
					return i;
			return null;
		}
		#endregion
		#region ** Properties
		#region - Html
		private string x_Html
		{
			get
			{
				string htmlCode="";
				htmlCode = htmlCode + "<form name='"+Name+"' method='"+this.Method+"' action='"+Action+"' "+FormAttributes+">\n<table "+TableAttributes+">\n";
				HiddenInputSet hiddenInputSet = new HiddenInputSet();
				hiddenInputSet.Name = Name+"_Submitted";
				hiddenInputSet.Value = "1";
				htmlCode = htmlCode + hiddenInputSet.Html;
				foreach(InputSet inputSet in InputSets)
				{
					htmlCode += inputSet.Html;
				}
				htmlCode = htmlCode + "</table>\n</form>\n";

				htmlCode += "<script language=JavaScript>\n";
				htmlCode += "function validateField(obj,validator){\n";
				htmlCode += "if(obj.value!=''){\n";
				htmlCode += "obj.validator=validator;";
				htmlCode += "return validate(obj);";
				htmlCode += "}";
				htmlCode += "return true;";
				htmlCode += "}";
				htmlCode += "function sbmt(){\n";
				htmlCode += "var f = document.FormSet;\n";
				htmlCode += "if(!validateField(f.field1,'id'))";
				htmlCode += "return;\n";
				htmlCode += "if(!validateField(f.field11,'number'))";
				htmlCode += "return;";
				htmlCode += "if (isBlank(f.field11))return;";
				htmlCode += "f.method = 'POST';";
				htmlCode += "f.action = 'Default.aspx';";
				htmlCode += "f.target = '_self';";
				htmlCode += "f.submit();";
				htmlCode += "}";
				htmlCode += "</script>";
				return htmlCode;
			}
		}
		public virtual string Html
		{
			get
			{
				string htmlCode="";
				// FormTagOpen already contains the hidden Name_Submitted input, so this output
				// carries the marker that Submitted and FormSubmitted look for.
				htmlCode = htmlCode + FormTagOpen+"\n<table "+TableAttributes+">\n";
				foreach(InputSet inputSet in InputSets)
				{
					htmlCode += inputSet.Html;
				}
				htmlCode = htmlCode + "</table>"+FormTagClose;
				return htmlCode;
			}
		}
		#endregion
		#region - FormTagOpen
		public string FormTagOpen
		{
			get
			{
				HiddenInputSet hiddenInputSet = new HiddenInputSet();
				hiddenInputSet.Name = Name+"_Submitted";
				hiddenInputSet.Value = "1";
				// Method is rendered by its enum name, giving "Post" or "Get".
				return "<form name='"+this.Name+"' method='"+this.Method+"' action='"+this.Action+"' enctype='"+Encryption+"' "+this.FormAttributes+">"+hiddenInputSet.InputTag;
			}
		}
		#endregion
		#region - FormTagClose
		public string FormTagClose
		{
			get
			{
				return "</form>";
			}
		}
		#endregion
		#region - ErrorMessage
		public string ErrorMessage { get { return errorMessage; } }
		#endregion
		#region - QueryString
		public string QueryString
		{
			get
			{
				string query="";
				foreach(InputSet inputSet in this.InputSets)
				{
					if(inputSet.Name!="")
					{
						if(query!="")
							query+="&";
						// The request is read through FieldName but the pair is keyed by Name, so
						// a DateTimeInputSet's Name_Name value appears under its plain Name.
						query+=inputSet.Name+"="+HttpUtility.UrlEncode(page.Request[inputSet.FieldName]);
					}
				}
				return query;
			}
		}
		#endregion
		#region - FormSubmitted
		public bool FormSubmitted
		{
			get
			{
				return (page.Request[this.Name+"_Submitted"]!=null && page.Request[this.Name+"_Submitted"]=="1");
			}
		}
		#endregion
		#region - Submitted
		public bool Submitted
		{
			get
			{
				// Receive runs on every read, so field values and ErrorMessage are refreshed each
				// time; Submitted must be read before ErrorMessage.
				errorMessage = Receive();
				return (page.Request[this.Name+"_Submitted"]!=null && page.Request[this.Name+"_Submitted"]=="1");
			}
		}
		#endregion
		#endregion
	}
}
