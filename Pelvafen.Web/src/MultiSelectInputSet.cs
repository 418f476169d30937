/*
 * Handles a multiple-selection list. InputTag renders one option per item, marked selected from
 * each item's Selected flag. Receive resets those flags and sets them from the posted value,
 * failing a compulsary field when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Pelvafen.Web
{
	public class MultiSelectInputSet : InputSet
	{
		public class MultiSelectItem
		{
			public String Label = "";
			public String Value = "";
			public bool Selected = false;
		
			public MultiSelectItem(){}

			public MultiSelectItem(String lbl, String val, bool chk)
			{
				this.Label = lbl;
				this.Value = val;
				this.Selected = chk;
			}		
		}

		public String Attributes = "";
		public List<MultiSelectItem> Items = new List<MultiSelectItem>();
		public override String InputTag
		{
			get
			{
				String s = "";
				s +=  "<select name='"+this.Name+"' multiple "+this.Attributes+">";
				foreach(MultiSelectItem m in Items)
				{
					s += "<option value='"+m.Value+"' "+(m.Selected?"selected":"")+">"+m.Label+"</option>";
				}
				s +=  "</select>";
				return s;
			}
		}
		internal override String Receive(HttpRequest req)
		{
			// When the field is absent from the request, the method returns before any reset, so
			// the items keep their previous Selected flags.
			if(req[this.Name]==null)
			{
				if(this.Compulsary == false)
				{
					return "";
				}
				return this.ErrorMessage;
			}
			bool hasOne = false;
			String str = req[this.Name];

			// Several selected options arrive as one comma-joined string, e.g. "a,c" selects the
			// items valued a and c. hasOne becomes true only when a posted value matches some
			// item.
			String[] items = str.Split(',');
			foreach(MultiSelectItem m in Items)
			{
				m.Selected = false;
				foreach(String s in items)
				{
					if(m.Value == s)
					{
						hasOne = true;
						m.Selected = true;
						break;
					}	
				}
			}
		
			if(this.Compulsary)
			{
				if (!hasOne) return this.ErrorMessage;	
			}
			return "";
		}
	}
}
