<%@ Page Language="C#" %>
<%@ Register TagPrefix="pv" Namespace="Pelvafen.Web" Assembly="Pelvafen.Web" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="System.Drawing" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="Pelvafen.Web" %>
<%@ Import Namespace="Pelvafen.GdiReport" %>
<%@ Import Namespace="Pelvafen.Drawings" %>
<script runat="server">
	// The example page of Pelvafen.Web: a FormSet with one input set of each kind, a DateTimePicker,
	// an ExpandableGroupBox and a small report exported through GdiReportExporter.
	FormSet form;
	string received = "";

	T Add<T>(T input, string name, string label, bool compulsory) where T : InputSet
	{
		input.Name = name;
		input.Label = label;
		input.Compulsary = compulsory;
		input.ErrorMessage = label + " is compulsory.";
		input.FormSet = form;
		return input;
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		form = new FormSet(Page);
		Add(new TextInputSet(), "name", "Name", true);
		Add(new TextInputSet { HideText = true }, "password", "Password", false);
		Add(new HiddenInputSet { Value = "42" }, "hidden", "", false);
		Add(new FileInputSet(), "upload", "File", false);
		Add(new MultiLineTextInputSet(), "comments", "Comments", false);
		SingleSelectInputSet size = Add(new SingleSelectInputSet(), "size", "Size", true);
		size.Options.Add("", "- choose -");
		size.Options.Add("S", "Small");
		size.Options.Add("L", "Large");
		MultiSelectInputSet colours = Add(new MultiSelectInputSet(), "colours", "Colours", false);
		colours.Items.Add(new MultiSelectInputSet.MultiSelectItem("Red", "red", false));
		colours.Items.Add(new MultiSelectInputSet.MultiSelectItem("Blue", "blue", true));
		RadioInputSet delivery = Add(new RadioInputSet(), "delivery", "Delivery", true);
		delivery.Items.Add("post", "By post");
		delivery.Items.Add("pickup", "Pick up");
		CheckBoxInputSet extras = Add(new CheckBoxInputSet(), "extras", "Extras", false);
		extras.Items.Add(new CheckBoxInputSet.CheckBoxItem("Gift wrap", "wrap", false));
		extras.Items.Add(new CheckBoxInputSet.CheckBoxItem("Insurance (always)", "insurance", true, true));
		Add(new TimeInputSet(), "time", "Time", false);
		Add(new NumericInputSet { Value = 3, MaxValue = 10, DecimalPoint = 0 }, "quantity", "Quantity", false);
		Add(new DateTimeInputSet { ShowTime = true, ShowCheckBox = true }, "when", "Delivery date", false);
		ButtonsInputSet action = Add(new ButtonsInputSet(), "action", "", false);
		action.Buttons.Add(new ButtonsInputSet.Button("Save", "save", ""));
		action.Buttons.Add(new ButtonsInputSet.Button("Save and close", "close", ""));
		Add(new SubmitResetCancelInputSet(), "submit", "", false);
		form.Encryption = "multipart/form-data";

		if (form.Submitted)
		{
			foreach (InputSet i in form.InputSets)
				received += i.Name + " = " + Server.HtmlEncode(Describe(i)) + "<br>";
		}
		ExportReport();
	}

	static string Describe(InputSet i)
	{
		if (i is TextInputSet) return ((TextInputSet)i).Value;
		if (i is HiddenInputSet) return ((HiddenInputSet)i).Value;
		if (i is FileInputSet) return ((FileInputSet)i).Value == null ? "" : ((FileInputSet)i).Value.FileName;
		if (i is MultiLineTextInputSet) return ((MultiLineTextInputSet)i).Value;
		if (i is SingleSelectInputSet) return ((SingleSelectInputSet)i).Value;
		if (i is MultiSelectInputSet) return string.Join(",", ((MultiSelectInputSet)i).Items.FindAll(m => m.Selected).ConvertAll(m => m.Value).ToArray());
		if (i is RadioInputSet) return ((RadioInputSet)i).Value;
		if (i is CheckBoxInputSet) return string.Join(",", ((CheckBoxInputSet)i).Items.FindAll(m => m.Selected).ConvertAll(m => m.Value).ToArray());
		if (i is TimeInputSet) return ((TimeInputSet)i).Value.ToString("hh:mm tt");
		if (i is NumericInputSet) return ((NumericInputSet)i).Value.ToString();
		if (i is DateTimeInputSet) return ((DateTimeInputSet)i).Value.ToString("dd MMM yyyy hh:mm tt") + (((DateTimeInputSet)i).Checked ? " (checked)" : " (not checked)");
		if (i is ButtonsInputSet) return ((ButtonsInputSet)i).Value;
		return "";
	}

	void ExportReport()
	{
		Report rpt = new Report();
		rpt.PageHeader.Text = "Example report";
		rpt.Content.Table = new ReportTable();
		ReportRow row = new ReportRow();
		ReportCell chart = new ReportCell();
		PieChart pie = new PieChart();
		pie.Name = "Orders by size";
		pie.Items.Add(new PieChartItem("Small", Color.SteelBlue, 0.7f, 0));
		pie.Items.Add(new PieChartItem("Large", Color.Orange, 0.3f, 10));
		chart.VectorImage = pie;
		chart.WidthSizeMode = ReportCellSizeMode.Absolute;
		chart.Width = 320;
		ReportCell text = new ReportCell();
		text.Text = "Small orders make up most of the business.\nLarge ones are growing.";
		text.SetBorders(1, Color.Gray);
		text.SetMargins(5);
		row.Cells.Add(chart);
		row.Cells.Add(text);
		rpt.Content.Table.Rows.Add(row);
		string folder = Server.MapPath("~/exported");
		Directory.CreateDirectory(folder);
		report.Controls.Add(new GdiReportExporter().Export(rpt, 600, folder, "exported/"));
	}
</script>
<html>
<head>
	<title>Pelvafen.Web example</title>
	<script src="Scripts/PELVAFENLib.js"></script>
</head>
<body>
	<h2>FormSet</h2>
	<div id="errors" style="color:red"><%= form.FormSubmitted ? form.ErrorMessage : "" %></div>
	<div id="received"><%= received %></div>
	<%= form.Html %>

	<h2>Server controls</h2>
	<form id="controls" runat="server">
		<pv:DateTimePicker id="picker" runat="server" ShowTime="true" ShowCheckBox="true" />
		<pv:ExpandableGroupBox id="group" runat="server" Title="More options" Width="300px">
			<asp:Label runat="server" Text="A child control inside the group box." /><br />
			<asp:TextBox id="note" runat="server" />
		</pv:ExpandableGroupBox>
		<asp:Button id="post" runat="server" Text="Post back" />
		<div id="controlvalues">Picker: <%= picker.Value.ToString("dd MMM yyyy hh:mm tt") %> (checked: <%= picker.Checked %>), group expanded: <%= group.Expanded %></div>
	</form>

	<h2>Exported report</h2>
	<asp:PlaceHolder id="report" runat="server" />
</body>
</html>
