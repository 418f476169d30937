// The script objects that the Pelvafen.Web input sets and server controls write into their pages:
// PELVAFENLib_DateTimePicker, PELVAFENLib_NumericUpDown and PELVAFENLib_ExpandableGroupBox.
// Include it once in every page that uses them: <script src="Scripts/PELVAFENLib.js"></script>

var PELVAFENLib_Months = ["Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"];
var PELVAFENLib_Days = ["Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat"];

function PELVAFENLib_Options(from, to, selected, label) {
	var html = "";
	for (var i = from; i <= to; i++)
		html += "<option value='" + i + "'" + (i == selected ? " selected" : "") + ">" + label(i) + "</option>";
	return html;
}

function PELVAFENLib_Pad(n) {
	return (n < 10 ? "0" : "") + n;
}

// A date (and time) picker. It posts the date as text in the field named `name`
// ("10 Dec 2026 (Thu) 01:30 PM"), and, with ShowCheckBox, "1" or "0" in the field `id`_Checked.
function PELVAFENLib_DateTimePicker(id, name) {
	this.ID = id;
	this.Name = name;
	this.CheckBoxClass = "PELVAFENLib_DateTimePicker_CheckBox";
	this.DisplayTextBoxClass = "PELVAFENLib_DateTimePicker_Display";
	this.ToggleButtonClass = "PELVAFENLib_DateTimePicker_Toggle";
	this.ToggleButtonText = "...";
	this.CalenderFrameTDClass = "PELVAFENLib_DateTimePicker_Frame";
	this.CalenderHeaderTDClass = "PELVAFENLib_DateTimePicker_Header";
	this.CalenderFooterTDClass = "PELVAFENLib_DateTimePicker_Footer";
	this.CalenderWeekDayLabelTDClass = "PELVAFENLib_DateTimePicker_WeekDayLabel";
	this.CalenderItemTDClass = "PELVAFENLib_DateTimePicker_Item";
	this.CalenderSundayItemTDClass = "PELVAFENLib_DateTimePicker_SundayItem";
	this.CalenderNowItemSpanClass = "PELVAFENLib_DateTimePicker_NowItem";
	this.CalenderSelectedItemSpanClass = "PELVAFENLib_DateTimePicker_SelectedItem";
	this.MonthDropDownListClass = "PELVAFENLib_DateTimePicker_Month";
	this.YearDropDownListClass = "PELVAFENLib_DateTimePicker_Year";
	this.HourDropDownListClass = "PELVAFENLib_DateTimePicker_Hour";
	this.MinuteDropDownListClass = "PELVAFENLib_DateTimePicker_Minute";
	this.AMPMDropDownListClass = "PELVAFENLib_DateTimePicker_AMPM";
	this.ShowCheckBox = 0;
	this.Checked = 0;
	this.ShowTime = 0;
	this.ShowDate = 1;
	this.SelectedDate = new Date();
}

PELVAFENLib_DateTimePicker.prototype.Write = function () {
	var id = this.ID, html = "";
	if (this.ShowCheckBox)
		html += "<input type='checkbox' class='" + this.CheckBoxClass + "' id='" + id + "_Box'" + (this.Checked ? " checked" : "")
			+ " onclick=\"document.getElementById('" + id + "_Checked').value = this.checked ? '1' : '0';\">"
			+ "<input type='hidden' id='" + id + "_Checked' name='" + id + "_Checked' value='" + (this.Checked ? "1" : "0") + "'>";
	html += "<input type='hidden' id='" + id + "_Value' name='" + this.Name + "'>"
		+ "<input type='text' readonly class='" + this.DisplayTextBoxClass + "' id='" + id + "_Display' size='28'>"
		+ "<input type='button' class='" + this.ToggleButtonClass + "' value='" + this.ToggleButtonText + "' onclick=\"" + id + ".ToggleCalender();\">"
		+ "<div id='" + id + "_Calender' style='display:none'></div>";
	document.write(html);
};

// the text shown; full: date and time whatever is shown, the text that the server parses
PELVAFENLib_DateTimePicker.prototype.Text = function (full) {
	var d = this.SelectedDate, text = "";
	if (this.ShowDate || full)
		text = PELVAFENLib_Pad(d.getDate()) + " " + PELVAFENLib_Months[d.getMonth()] + " " + d.getFullYear() + " (" + PELVAFENLib_Days[d.getDay()] + ")";
	if (this.ShowTime || full) {
		var h = d.getHours() % 12;
		text += " " + PELVAFENLib_Pad(h == 0 ? 12 : h) + ":" + PELVAFENLib_Pad(d.getMinutes()) + " " + (d.getHours() < 12 ? "AM" : "PM");
	}
	return text;
};

PELVAFENLib_DateTimePicker.prototype.RefreshCalender = function () {
	var id = this.ID, d = this.SelectedDate, now = new Date();
	document.getElementById(id + "_Value").value = this.Text(true);
	document.getElementById(id + "_Display").value = this.Text();
	var html = "<table><tr><td colspan='7' class='" + this.CalenderHeaderTDClass + "'>"
		+ "<select class='" + this.MonthDropDownListClass + "' onchange=\"" + id + ".SetPart('Month', this.value);\">"
		+ PELVAFENLib_Options(0, 11, d.getMonth(), function (i) { return PELVAFENLib_Months[i]; }) + "</select>"
		+ "<select class='" + this.YearDropDownListClass + "' onchange=\"" + id + ".SetPart('FullYear', this.value);\">"
		+ PELVAFENLib_Options(d.getFullYear() - 10, d.getFullYear() + 10, d.getFullYear(), function (i) { return i; }) + "</select></td></tr><tr>";
	for (var w = 0; w < 7; w++)
		html += "<td class='" + this.CalenderWeekDayLabelTDClass + "'>" + PELVAFENLib_Days[w] + "</td>";
	html += "</tr><tr>";
	var first = new Date(d.getFullYear(), d.getMonth(), 1), days = new Date(d.getFullYear(), d.getMonth() + 1, 0).getDate();
	for (var b = 0; b < first.getDay(); b++)
		html += "<td></td>";
	for (var day = 1; day <= days; day++) {
		var weekday = (first.getDay() + day - 1) % 7, text = "" + day;
		if (day == d.getDate())
			text = "<span class='" + this.CalenderSelectedItemSpanClass + "'><b>" + day + "</b></span>";
		else if (day == now.getDate() && d.getMonth() == now.getMonth() && d.getFullYear() == now.getFullYear())
			text = "<span class='" + this.CalenderNowItemSpanClass + "'><u>" + day + "</u></span>";
		html += "<td class='" + (weekday == 0 ? this.CalenderSundayItemTDClass : this.CalenderItemTDClass) + "' style='cursor:pointer'"
			+ " onclick=\"" + id + ".SetPart('Date', " + day + ");\">" + text + "</td>";
		if (weekday == 6)
			html += "</tr><tr>";
	}
	html += "</tr>";
	if (this.ShowTime) {
		var h = d.getHours() % 12;
		html += "<tr><td colspan='7' class='" + this.CalenderFooterTDClass + "'>"
			+ "<select class='" + this.HourDropDownListClass + "' onchange=\"" + id + ".SetHour(this.value, null);\">"
			+ PELVAFENLib_Options(1, 12, h == 0 ? 12 : h, PELVAFENLib_Pad) + "</select>:"
			+ "<select class='" + this.MinuteDropDownListClass + "' onchange=\"" + id + ".SetPart('Minutes', this.value);\">"
			+ PELVAFENLib_Options(0, 59, d.getMinutes(), PELVAFENLib_Pad) + "</select>"
			+ "<select class='" + this.AMPMDropDownListClass + "' onchange=\"" + id + ".SetHour(null, this.value);\">"
			+ "<option value='0'" + (d.getHours() < 12 ? " selected" : "") + ">AM</option><option value='12'" + (d.getHours() >= 12 ? " selected" : "") + ">PM</option></select></td></tr>";
	}
	html += "</table>";
	var frame = document.getElementById(id + "_Calender");
	frame.className = this.CalenderFrameTDClass;
	frame.innerHTML = html;
};

PELVAFENLib_DateTimePicker.prototype.SetPart = function (part, value) {
	var d = new Date(this.SelectedDate.getTime());
	if (part == "Month" || part == "FullYear") {
		// keep the day within the new month
		var year = part == "FullYear" ? value * 1 : d.getFullYear(), month = part == "Month" ? value * 1 : d.getMonth();
		d.setDate(Math.min(d.getDate(), new Date(year, month + 1, 0).getDate()));
	}
	d["set" + part](value * 1);
	this.SelectedDate = d;
	this.RefreshCalender();
};

PELVAFENLib_DateTimePicker.prototype.SetHour = function (hour, half) {
	var h = this.SelectedDate.getHours();
	hour = hour == null ? h % 12 : hour % 12;
	half = half == null ? (h < 12 ? 0 : 12) : half * 1;
	this.SetPart("Hours", hour + half);
};

PELVAFENLib_DateTimePicker.prototype.ExpandCalender = function () {
	document.getElementById(this.ID + "_Calender").style.display = "";
};

PELVAFENLib_DateTimePicker.prototype.ColapseCalender = function () {
	document.getElementById(this.ID + "_Calender").style.display = "none";
};

PELVAFENLib_DateTimePicker.prototype.ToggleCalender = function () {
	if (document.getElementById(this.ID + "_Calender").style.display == "none")
		this.ExpandCalender();
	else
		this.ColapseCalender();
};

// A number box with up and down buttons, kept within Min and Max; it posts the number in the field `name`.
function PELVAFENLib_NumericUpDown(id, name) {
	this.ID = id;
	this.Name = name;
	this.Value = 0;
	this.Min = 0;
	this.Max = 100;
	this.Increment = 1;
	this.DecimalPoint = 2;
	this.TextboxClass = "PELVAFENLib_NumericUpDown";
	this.UpBtnClass = "PELVAFENLib_NumericUpDown_Up";
	this.DownBtnClass = "PELVAFENLib_NumericUpDown_Down";
	this.TextBoxAttributes = "";
}

PELVAFENLib_NumericUpDown.prototype.Write = function () {
	var id = this.ID;
	document.write("<input type='text' class='" + this.TextboxClass + "' id='" + id + "_Box' name='" + this.Name + "' value='"
		+ this.Value.toFixed(this.DecimalPoint) + "' onchange=\"" + id + ".Step(0);\" " + this.TextBoxAttributes + ">"
		+ "<input type='button' class='" + this.UpBtnClass + "' value='+' onclick=\"" + id + ".Step(1);\">"
		+ "<input type='button' class='" + this.DownBtnClass + "' value='-' onclick=\"" + id + ".Step(-1);\">");
};

PELVAFENLib_NumericUpDown.prototype.Step = function (direction) {
	var box = document.getElementById(this.ID + "_Box"), v = parseFloat(box.value);
	if (isNaN(v))
		v = this.Value;
	v = Math.min(this.Max, Math.max(this.Min, v + direction * this.Increment));
	this.Value = v;
	box.value = v.toFixed(this.DecimalPoint);
};

// A titled box around the server's child controls that expands and collapses;
// it posts "1" (expanded) or "0" in the field `id`_State.
function PELVAFENLib_ExpandableGroupBox(id) {
	this.ID = id;
	this.BoundTableClass = "PELVAFENLib_ExpandableGroupBox_Bound";
	this.HeaderTrClass = "PELVAFENLib_ExpandableGroupBox_Header";
	this.HandlerImageClass = "PELVAFENLib_ExpandableGroupBox_Handler";
	this.HandlerImageSrc = "Images/PELVAFENLib_ExpandableGroupBox_Handler.gif";
	this.HandlerAlternateImageSrc = "Images/PELVAFENLib_ExpandableGroupBox_AlternateHandler.gif";
	this.TitleTdClass = "PELVAFENLib_ExpandableGroupBox_Title";
	this.ContentDivClass = "PELVAFENLib_ExpandableGroupBox_Content";
	this.Width = "";
	this.Title = "";
}

PELVAFENLib_ExpandableGroupBox.prototype.WriteHeader = function () {
	var id = this.ID;
	document.write("<table class='" + this.BoundTableClass + "' border='1' cellspacing='0'" + (this.Width ? " width='" + this.Width + "'" : "") + ">"
		+ "<tr class='" + this.HeaderTrClass + "' style='cursor:pointer' onclick=\"" + id + ".Toggle();\">"
		+ "<td width='1'><img class='" + this.HandlerImageClass + "' id='" + id + "_Handler' src='" + this.HandlerImageSrc + "'></td>"
		+ "<td class='" + this.TitleTdClass + "'>" + this.Title + " <span id='" + id + "_Sign'></span></td></tr>"
		+ "<tr><td colspan='2'><div class='" + this.ContentDivClass + "' id='" + id + "_Content'>");
};

PELVAFENLib_ExpandableGroupBox.prototype.WriteFooter = function () {
	document.write("</div><input type='hidden' id='" + this.ID + "_State' name='" + this.ID + "_State' value='0'></td></tr></table>");
};

PELVAFENLib_ExpandableGroupBox.prototype.Show = function (expanded) {
	document.getElementById(this.ID + "_Content").style.display = expanded ? "" : "none";
	document.getElementById(this.ID + "_State").value = expanded ? "1" : "0";
	document.getElementById(this.ID + "_Handler").src = expanded ? this.HandlerAlternateImageSrc : this.HandlerImageSrc;
	document.getElementById(this.ID + "_Sign").innerHTML = expanded ? "[-]" : "[+]";
};

PELVAFENLib_ExpandableGroupBox.prototype.Expand = function () {
	this.Show(true);
};

PELVAFENLib_ExpandableGroupBox.prototype.Colapse = function () {
	this.Show(false);
};

PELVAFENLib_ExpandableGroupBox.prototype.Toggle = function () {
	this.Show(document.getElementById(this.ID + "_State").value != "1");
};
