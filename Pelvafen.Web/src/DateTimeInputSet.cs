/*
 * Renders a client-side date-time picker as inline script and parses the text it posts back.
 * InputTag writes a script that builds a PELVAFENLib_DateTimePicker object called Name_ID, sets
 * only the style and flag properties that differ from this class's defaults, draws the picker, and
 * then loads Value into it. The picker posts its text in a field called Name_Name, which FieldName
 * reports and Receive parses. When ShowCheckBox is set, Receive also reads a Name_ID_Checked
 * field.
 */
using System;
using System.Web;
namespace Pelvafen.Web
{
	public class DateTimeInputSet: InputSet
	{
		/// <summary>
		/// The picker's posted field carries this suffix, so code that reads the request through
		/// FieldName, such as FormSet.QueryString, looks for Name_Name rather than Name.
		/// </summary>
		internal override string FieldName { get { return this.Name+"_Name"; } }
		public override string InputTag
		{
			get
			{
				string html = "";
				html = html + "<table cellspacing=0 cellpadding=0 border=0><tr valign=top><td>"+Header2+"</td><td>";
				html = html + @"<span id='"+Name+"_tempspan'>"+Name+@"</span>";
				html = html +@"<script language=JavaScript>";
				// The span first shows Name as plain text, and the script empties it before the
				// picker writes itself.
				html = html +"document.all['"+Name+"_tempspan'].innerHTML = '';";
				html = html +"var "+Name+"_ID = new PELVAFENLib_DateTimePicker('"+Name+"_ID','"+Name+"_Name');";
				// Each class or text setting is written only when it differs from its field
				// default, so untouched fields add no script.
				if(this.CheckBoxClass!="PELVAFENLib_DateTimePicker_CheckBox") html = html + Name+"_ID.CheckBoxClass = '"+this.CheckBoxClass+"';";
				if(this.DisplayTextBoxClass!="PELVAFENLib_DateTimePicker_Display") html = html + Name+"_ID.DisplayTextBoxClass = '"+this.DisplayTextBoxClass+"';";
				if(this.ToggleButtonClass!="PELVAFENLib_DateTimePicker_Toggle") html = html + Name+"_ID.ToggleButtonClass = '"+this.ToggleButtonClass+"';";
				if(this.ToggleButtonText!="...") html = html + Name+"_ID.ToggleButtonText = '"+this.ToggleButtonText+"';";
				if(this.CalenderFrameTDClass!="PELVAFENLib_DateTimePicker_Frame") html = html + Name+"_ID.CalenderFrameTDClass = '"+this.CalenderFrameTDClass+"';";
				if(this.CalenderHeaderTDClass!="PELVAFENLib_DateTimePicker_Header") html = html + Name+"_ID.CalenderHeaderTDClass = '"+this.CalenderHeaderTDClass+"';";
				if(this.CalenderFooterTDClass!="PELVAFENLib_DateTimePicker_Footer") html = html + Name+"_ID.CalenderFooterTDClass = '"+this.CalenderFooterTDClass+"';";
				if(this.CalenderWeekDayLabelTDClass!="PELVAFENLib_DateTimePicker_WeekDayLabel") html = html + Name+"_ID.CalenderWeekDayLabelTDClass = '"+this.CalenderWeekDayLabelTDClass+"';";
				if(this.CalenderItemTDClass!="PELVAFENLib_DateTimePicker_Item") html = html + Name+"_ID.CalenderItemTDClass = '"+this.CalenderItemTDClass+"';";
				if(this.CalenderSundayItemTDClass!="PELVAFENLib_DateTimePicker_SundayItem") html = html + Name+"_ID.CalenderSundayItemTDClass = '"+this.CalenderSundayItemTDClass+"';";
				if(this.CalenderNowItemSpanClass!="PELVAFENLib_DateTimePicker_NowItem") html = html + Name+"_ID.CalenderNowItemSpanClass = '"+this.CalenderNowItemSpanClass+"';";
				if(this.CalenderSelectedItemSpanClass!="PELVAFENLib_DateTimePicker_SelectedItem") html = html + Name+"_ID.CalenderSelectedItemSpanClass = '"+this.CalenderSelectedItemSpanClass+"';";
				if(this.MonthDropDownListClass!="PELVAFENLib_DateTimePicker_Month") html = html + Name+"_ID.MonthDropDownListClass = '"+this.MonthDropDownListClass+"';";
				if(this.YearDropDownListClass!="PELVAFENLib_DateTimePicker_Year") html = html + Name+"_ID.YearDropDownListClass = '"+this.YearDropDownListClass+"';";
				if(this.HourDropDownListClass!="PELVAFENLib_DateTimePicker_Hour") html = html + Name+"_ID.HourDropDownListClass = '"+this.HourDropDownListClass+"';";
				if(this.MinuteDropDownListClass!="PELVAFENLib_DateTimePicker_Minute") html = html + Name+"_ID.MinuteDropDownListClass = '"+this.MinuteDropDownListClass+"';";
				if(this.AmPmDropDownListClass!="PELVAFENLib_DateTimePicker_AMPM") html = html + Name+"_ID.AMPMDropDownListClass = '"+this.AmPmDropDownListClass+"';";
				// These flags are written only when they differ from their field defaults, so
				// ShowCheckBox, Checked and ShowTime always write 1 and ShowDate always writes 0.
				if(this.ShowCheckBox) html = html + Name+"_ID.ShowCheckBox = "+(this.ShowCheckBox?"1":"0")+";";
				if(this.Checked) html = html + Name+"_ID.Checked = "+(this.Checked?"1":"0")+";";
				if(this.ShowTime) html = html + Name+"_ID.ShowTime = "+(this.ShowTime?"1":"0")+";";
				if(!this.ShowDate) html = html + Name+"_ID.ShowDate = "+(this.ShowDate?"1":"0")+";";
				html = html + Name+"_ID.Write();";
				// JavaScript Date months count from 0, which is why Month-1 is used: month 3 is
				// written as 2. Seconds and milliseconds are always written as 0.
				html = html + Name+"_ID.SelectedDate = new Date("+this.Value.Year+","+(this.Value.Month-1)+","+this.Value.Day+","+this.Value.Hour+","+this.Value.Minute+",0,0);";
				html = html + Name+"_ID.RefreshCalender();";
				// Expanded decides whether the calendar is shown open or collapsed on first
				// render.
				if(Expanded)
					html = html + Name+"_ID.ExpandCalender();";
				else
					html = html + Name+"_ID.ColapseCalender();";
				html+= "</script>";
				html = html+"</td><td>"+Footer2+"</td></tr></table>";

				return html;
			}
		}
		public bool Expanded = false;
		public DateTime Value = DateTime.Now;
		public bool Checked = true;
		public bool ShowCheckBox = false;
		public bool ShowTime = false;
		public string CheckBoxClass = "PELVAFENLib_DateTimePicker_CheckBox";
		public string DisplayTextBoxClass = "PELVAFENLib_DateTimePicker_Display";
		public string ToggleButtonClass = "PELVAFENLib_DateTimePicker_Toggle";
		public string ToggleButtonText = "...";
		public string CalenderFrameTDClass = "PELVAFENLib_DateTimePicker_Frame";
		public string CalenderHeaderTDClass = "PELVAFENLib_DateTimePicker_Header";
		public string CalenderFooterTDClass = "PELVAFENLib_DateTimePicker_Footer";
		public string CalenderWeekDayLabelTDClass = "PELVAFENLib_DateTimePicker_WeekDayLabel";
		public string CalenderItemTDClass = "PELVAFENLib_DateTimePicker_Item";
		public string CalenderSundayItemTDClass = "PELVAFENLib_DateTimePicker_SundayItem";
		public string CalenderNowItemSpanClass = "PELVAFENLib_DateTimePicker_NowItem";
		public string CalenderSelectedItemSpanClass = "PELVAFENLib_DateTimePicker_SelectedItem";
		public string MonthDropDownListClass = "PELVAFENLib_DateTimePicker_Month";
		public string YearDropDownListClass = "PELVAFENLib_DateTimePicker_Year";
		public string HourDropDownListClass = "PELVAFENLib_DateTimePicker_Hour";
		public string MinuteDropDownListClass = "PELVAFENLib_DateTimePicker_Minute";
		public string AmPmDropDownListClass = "PELVAFENLib_DateTimePicker_AMPM";
		public bool ShowDate = true;
		public string Header2 = "";
		public string Footer2 = "";

		public DateTimeInputSet()
		{
		}

		internal override string Receive(HttpRequest req)
		{
			// valid starts true and each failed check clears it, so one error message is returned
			// however many checks fail; nothing can fail while Compulsary is false.
			bool valid = true;
			if(this.ShowCheckBox)
			{
				if(req[this.Name+"_ID_Checked"]==null)
				{
					if(this.Compulsary) valid = false;
				}
				else
				{
					// Any posted value other than "1" counts as unchecked.
					this.Checked = (req[Name+"_ID_Checked"] == "1");
					if(this.Compulsary && !this.Checked) valid=false;
				}
			}
			if(req[Name+"_Name"]==null)
			{
				if(this.Compulsary) valid = false;
			}
			else
			{
				try
				{
					string date =req[Name+"_Name"];
					// The text from the first "(" through the first ")" is cut out before parsing,
					// e.g. "X (Y) Z" becomes "X  Z". If there is no "(", Substring throws, and the
					// catch keeps the old Value.
					int i = date.IndexOf("(");
					int j = date.IndexOf(")")+1;
					date = date.Substring(0,i) + date.Substring(j);
					DateTime dt = DateTime.Parse(date);
					this.Value = dt;
				}
				catch{
					if(this.Compulsary) valid = false;
				}
			}
			if(!valid)
				return this.ErrorMessage;
			else
				return "";
		}
	}
}
