/*
 * Renders a group of checkboxes that share one field name, laid out Columns cells per table row,
 * and on post-back sets each item's Selected flag from the submitted values. Receive never changes
 * the Selected state of ReadOnly items, which are rendered disabled. It needs FormSet to tell an
 * empty submission apart from a first visit.
 */
using System;
using System.Web;
using System.Collections.Generic;

namespace Pelvafen.Web
{
	public class CheckBoxInputSet : InputSet
	{
		#region ** Nested Classes
		public class CheckBoxItem
		{
			public string Label="";
			public string Value="";
			public bool Selected;
			public bool ReadOnly;
			public CheckBoxItem(){}
			public CheckBoxItem(string lbl,string val,bool chk)
			{
				this.Label = lbl;
				this.Value = val;
				this.Selected = chk;
			}
			public CheckBoxItem(string lbl,string val,bool chk, bool readOnly)
			{
				this.Label = lbl;
				this.Value = val;
				this.Selected = chk;
				this.ReadOnly = readOnly;
			}

		}
		#endregion
		#region ** Properties
		public override string InputTag
		{
			get
			{
				string html = "";
				html += "<table cellspacing=0 cellpadding=0 border=0 width=100%>";
				int i = 0;
				foreach(CheckBoxItem item in this.Items)
				{
					// i counts cells in the current row: a <tr> opens when it is 0 and closes when
					// it reaches Columns, so Columns 2 with four items gives two rows of two.
					if(i==0)
						html+="<tr>";
					html += "<td><input type=checkbox name='"+Name+"' value='"+item.Value+"' "+(item.Selected?"checked":"")+" "+(item.ReadOnly?"disabled":"")+ " "+this.Attributes+">"+item.Label+"</td>";
					i++;
					if(i==this.Columns)
					{
						html+="</tr>";
						i=0;
					}
				}
				html += "</table>";
				return html;
			}
		}
		#endregion
		#region ** Data Fields
		public List<CheckBoxItem> Items = new List<CheckBoxItem>();
		public int Columns = 1;
		public string Attributes = "";
		#endregion
		#region ** Methods
		public CheckBoxInputSet()
		{
		}
		#endregion
		internal override string Receive(HttpRequest req)
		{
			// Browsers post nothing for a group with no box ticked, so a missing field on a
			// submitted form clears every editable item; with no FormSet the method returns before
			// the compulsory check.
			if(req[Name] == null)
			{
				if(this.FormSet==null)
					return "";
				if(FormSet.FormSubmitted)
				{
					foreach(CheckBoxItem item in this.Items)
					{
						if(!item.ReadOnly)
							item.Selected = false;
					}
				}
				if(this.Compulsary)
					return this.ErrorMessage;
				else
					return "";
			}
			else
			{
				bool foundAtLeastOne = false;
				string val = req[Name];
				// Ticked boxes with the same name arrive as one comma-joined string, e.g. "a,c",
				// which is split and matched against each item's Value.
				string[] sts = val.Split(new char[]{','});
				foreach(CheckBoxItem item in this.Items)
				{
					if(!item.ReadOnly)
					{
						item.Selected = false;
						foreach(string s in sts)
						{
							if(item.Value==s)
							{
								foundAtLeastOne = true;
								item.Selected = true;
								break;
							}
						}
					}
				}
				if(this.Compulsary && !foundAtLeastOne)
					return this.ErrorMessage;
			}
			return "";
		}
	}
}
