/*
 * Drives the web form classes and controls through ASP.NET's own page processing without a server.
 * A Page subclass is run with a hand-built HttpContext whose query string carries the posted
 * values, or with a worker request that supplies a multipart body. Submit builds a FormSet inside
 * the page's load event, once request data is in place, and prefixes each query with
 * FormSet_Submitted=1 so the form reports itself submitted. The tests then check parsed values,
 * joined error messages, the rebuilt query string, and the generated HTML and script. The
 * remaining tests render a date picker, a group box and an exported report, and check the debug
 * log.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pelvafen.Drawings;
using Pelvafen.GdiReport;
using Pelvafen.Web;
using Xunit;

namespace Tests
{
	public class WebTests
	{
		// a page run through ASP.NET's own request processing, its form values in the query string
		class TestPage : Page
		{
			/// <summary>
			/// Called after the base OnLoad, so test code runs with the request values already
			/// readable.
			/// </summary>
			public Action<TestPage> Loaded;

			protected override void OnLoad(EventArgs e)
			{
				base.OnLoad(e);
				if (Loaded != null)
					Loaded(this);
			}
		}

		static string Run(TestPage page, string query)
		{
			StringWriter output = new StringWriter();
			// The query string stands in for the form values. The response writes into the
			// StringWriter, whose text is the rendered page.
			page.ProcessRequest(new HttpContext(new HttpRequest("Default.aspx", "http://127.0.0.1/Default.aspx", query), new HttpResponse(output)));
			return output.ToString();
		}

		// a multipart/form-data post, as a browser sends a form with a file field
		class MultipartRequest : SimpleWorkerRequest
		{
			readonly byte[] body;

			/// <summary>
			/// The page resolves against the temp folder as its physical root, and its response
			/// output is discarded.
			/// </summary>
			public MultipartRequest(string query, string body) : base("/", Path.GetTempPath(), "Default.aspx", query, new StringWriter())
			{
				// Multipart bodies need CRLF line ends, so the "\n" in test strings is expanded
				// before encoding to bytes.
				this.body = System.Text.Encoding.ASCII.GetBytes(body.Replace("\n", "\r\n"));
			}

			public override string GetHttpVerbName() { return "POST"; }
			public override string GetKnownRequestHeader(int index)
			{
				// Only content type and length are supplied, and every other header is null. The
				// boundary XX must match the "--XX" markers in the body.
				return index == HeaderContentType ? "multipart/form-data; boundary=XX" : index == HeaderContentLength ? body.Length.ToString() : null;
			}
			public override byte[] GetPreloadedEntityBody() { return body; }
			/// <summary>
			/// The whole body is preloaded, so the runtime reads it from GetPreloadedEntityBody and
			/// nothing else.
			/// </summary>
			public override bool IsEntireEntityBodyIsPreloaded() { return true; }
		}

		static T Add<T>(FormSet form, T input, string name, bool compulsory) where T : InputSet
		{
			input.Name = name;
			input.Compulsary = compulsory;
			// Errors are the input name plus " missing", which the ErrorMessage assertions depend
			// on.
			input.ErrorMessage = name + " missing";
			input.FormSet = form;
			return input;
		}

		static FormSet Submit(string query, Action<FormSet> build, string multipartBody = null)
		{
			FormSet form = null;
			TestPage page = new TestPage();
			// The form is built inside the load handler and captured by the closure. The assertion
			// there fails the request if the submit marker was not seen.
			page.Loaded = p =>
			{
				form = new FormSet(p);
				build(form);
				Assert.True(form.Submitted);
			};
			if (multipartBody == null)
				Run(page, "FormSet_Submitted=1&" + query);
			else
				page.ProcessRequest(new HttpContext(new MultipartRequest("FormSet_Submitted=1&" + query, multipartBody)));
			return form;
		}

		[Fact]
		public void FormSetRendersItsInputsAndReceivesThePost()
		{
			TextInputSet name = null, password = null;
			HiddenInputSet hidden = null;
			// Name is filled in. Password is compulsory but empty, and notes is compulsory but
			// absent, so two errors are expected, in the order the inputs were added.
			FormSet form = Submit("name=Ann&password=&hidden=7&size=L", f =>
			{
				name = Add(f, new TextInputSet(), "name", true);
				password = Add(f, new TextInputSet { HideText = true }, "password", true);
				hidden = Add(f, new HiddenInputSet(), "hidden", false);
				SingleSelectInputSet size = Add(f, new SingleSelectInputSet(), "size", false);
				size.Options.Add("S", "Small");
				size.Options.Add("L", "Large");
				Add(f, new MultiLineTextInputSet(), "notes", true);
				Add(f, new FileInputSet(), "upload", false);
			});
			Assert.True(form.FormSubmitted);
			Assert.Equal("Ann", name.Value);
			Assert.Equal("7", hidden.Value);
			Assert.Equal("L", ((SingleSelectInputSet)form.GetInput("size")).Value);
			// No file was posted, so Value is null. The field is optional, so it adds no error.
			Assert.Null(((FileInputSet)form.GetInput("upload")).Value);
			Assert.Equal("password missing<br>notes missing<br>", form.ErrorMessage);
			// The rebuilt query string starts with the posted pairs, in the order the inputs were
			// added.
			Assert.StartsWith("name=Ann&password=&hidden=7&size=L", form.QueryString);

			string html = form.Html;
			Assert.StartsWith("<form name='FormSet' method='Post' action='", html);
			Assert.Contains("<input type='hidden' name='FormSet_Submitted' value='1' >", html);
			Assert.Contains("<input type='text' name='name' value='Ann' >", html);
			Assert.Contains("<input type='password' name='password' value='' >", html);
			Assert.Contains("<option value='L' selected>Large</option>", html);
			Assert.Contains("<textarea name='notes' ></textarea>", html);
			Assert.Contains("<input type='file' name='upload' >", html);
			Assert.EndsWith("</table></form>", html);

			// posted quotes and ampersands come back as the same text, in the page and in the query string
			form = Submit("name=" + HttpUtility.UrlEncode("O'Brien & Co") + "&hidden=4'2&notes=" + HttpUtility.UrlEncode("a < b & c"), f =>
			{
				name = Add(f, new TextInputSet(), "name", true);
				hidden = Add(f, new HiddenInputSet(), "hidden", false);
				Add(f, new MultiLineTextInputSet(), "notes", true);
			});
			Assert.Equal("O'Brien & Co", name.Value);
			// A quote becomes &#39; and an ampersand &amp; in the HTML. In the query string they
			// are URL-encoded with lower-case hex, e.g. ' as %27 and < as %3c.
			Assert.Contains("<input type='text' name='name' value='O&#39;Brien &amp; Co' >", form.Html);
			Assert.Contains("<input type='hidden' name='hidden' value='4&#39;2' >", form.Html);
			Assert.Contains("<textarea name='notes' >a &lt; b &amp; c</textarea>", form.Html);
			Assert.Equal("name=O%27Brien+%26+Co&hidden=4%272&notes=a+%3c+b+%26+c", form.QueryString);

			// a file field left empty posts an entry without a file name: a compulsory one complains
			form = Submit("", f => Add(f, new FileInputSet(), "upload", true),
				"--XX\nContent-Disposition: form-data; name=\"upload\"; filename=\"\"\nContent-Type: application/octet-stream\n\n\n--XX--\n");
			Assert.Equal("upload missing<br>", form.ErrorMessage);
		}

		[Fact]
		public void ChoiceInputsReceiveTheirItemsAndKeepReadOnlyCheckBoxes()
		{
			CheckBoxInputSet extras = null;
			MultiSelectInputSet colours = null;
			RadioInputSet delivery = null;
			FormSet form = Submit("extras=wrap&colours=red&colours=blue&delivery=post", f =>
			{
				extras = Add(f, new CheckBoxInputSet(), "extras", true);
				extras.Items.Add(new CheckBoxInputSet.CheckBoxItem("Wrap", "wrap", false));
				extras.Items.Add(new CheckBoxInputSet.CheckBoxItem("Card", "card", true));
				// The fourth argument marks Insurance as read-only, so posting can't clear it.
				extras.Items.Add(new CheckBoxInputSet.CheckBoxItem("Insurance", "insurance", true, true));
				colours = Add(f, new MultiSelectInputSet(), "colours", true);
				colours.Items.Add(new MultiSelectInputSet.MultiSelectItem("Red", "red", false));
				colours.Items.Add(new MultiSelectInputSet.MultiSelectItem("Green", "green", true));
				colours.Items.Add(new MultiSelectInputSet.MultiSelectItem("Blue", "blue", false));
				delivery = Add(f, new RadioInputSet(), "delivery", true);
				delivery.Items.Add("post", "By post");
				delivery.Items.Add("pickup", "Pick up");
			});
			Assert.Equal("", form.ErrorMessage);
			// Only wrap was posted, so wrap turns on and card clears, while read-only insurance
			// stays on. Colours likewise: red and blue were posted, so green clears.
			Assert.Equal(new[] { true, false, true }, extras.Items.ConvertAll(i => i.Selected).ToArray());
			Assert.Equal(new[] { true, false, true }, colours.Items.ConvertAll(i => i.Selected).ToArray());
			Assert.Equal("post", delivery.Value);
			Assert.Contains("value='insurance' checked disabled", extras.InputTag);
			// Delivery's posted value marks the matching radio as checked.
			Assert.Contains("<input type='radio' name='delivery' value='post'  checked>", delivery.InputTag);

			// nothing ticked: the read-only item stays, the others clear, and a compulsory set complains
			form = Submit("", f =>
			{
				extras = Add(f, new CheckBoxInputSet(), "extras", true);
				extras.Items.Add(new CheckBoxInputSet.CheckBoxItem("Card", "card", true));
				extras.Items.Add(new CheckBoxInputSet.CheckBoxItem("Insurance", "insurance", true, true));
			});
			// Card clears and insurance stays. The compulsory set still complains even though the
			// read-only item is ticked.
			Assert.Equal(new[] { false, true }, extras.Items.ConvertAll(i => i.Selected).ToArray());
			Assert.Equal("extras missing<br>", form.ErrorMessage);
		}

		[Fact]
		public void DateTimeAndNumbersAreParsedFromThePost()
		{
			DateTimeInputSet when = null, other = null;
			TimeInputSet time = null;
			NumericInputSet quantity = null;
			// The date is posted as display text, and when_ID_Checked=0 leaves the box unchecked
			// while the date is still parsed.
			FormSet form = Submit("when_Name=" + HttpUtility.UrlEncode("10 Dec 2026 (Thu) 01:30 PM") + "&when_ID_Checked=0"
				+ "&other_Name=nonsense&time_H=1&time_M=5&time_T=PM&quantity=4.5", f =>
			{
				when = Add(f, new DateTimeInputSet { ShowCheckBox = true }, "when", false);
				other = Add(f, new DateTimeInputSet(), "other", true);
				time = Add(f, new TimeInputSet(), "time", true);
				quantity = Add(f, new NumericInputSet(), "quantity", true);
			});
			Assert.Equal(new DateTime(2026, 12, 10, 13, 30, 0), when.Value);
			Assert.False(when.Checked);
			Assert.Equal(13, time.Value.Hour);
			Assert.Equal(5, time.Value.Minute);
			Assert.Equal(4.5, quantity.Value);
			Assert.Equal("other missing<br>", form.ErrorMessage);
			// The query string keeps the date as its posted text, URL-encoded.
			Assert.Contains("when=10+Dec+2026+(Thu)+01%3a30+PM&", form.QueryString);

			Assert.Contains("var when_ID = new PELVAFENLib_DateTimePicker('when_ID','when_Name');", when.InputTag);
			// JavaScript months count from zero, so December is written as 11.
			Assert.Contains("when_ID.SelectedDate = new Date(2026,11,10,13,30,0,0);", when.InputTag);
			Assert.Contains("var quantity_ID = new PELVAFENLib_NumericUpDown('quantity_ID','quantity');quantity_ID.Value = 4.5;", quantity.InputTag);
			Assert.Contains("<option value='1' selected>01</option>", time.InputTag);

			// a number the visitor mistyped is an error, not a failed request; optional and left empty, none
			form = Submit("quantity=abc&spare=", f =>
			{
				quantity = Add(f, new NumericInputSet(), "quantity", false);
				Add(f, new NumericInputSet(), "spare", false);
			});
			// Text that isn't a number gives an error even on an optional field, while an empty
			// optional field gives none.
			Assert.Equal("quantity missing<br>", form.ErrorMessage);

			// under a culture with a decimal comma, the script gets and posts back decimal points
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				form = Submit("quantity=1.50", f => quantity = Add(f, new NumericInputSet { Increment = 0.5 }, "quantity", true));
				Assert.Equal(1.5, quantity.Value);
				// Under de-DE, "1.50" still parses as 1.5, and the script shows points, including
				// the default Min 0 and Max 100.
				Assert.Contains("quantity_ID.Value = 1.5;quantity_ID.Min = 0;quantity_ID.Max = 100;quantity_ID.Increment = 0.5;", quantity.InputTag);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ButtonsTellWhichWasPressed()
		{
			ButtonsInputSet action = null;
			// Only the posted name matters, since "close=x" selects the Close button whatever its
			// value.
			FormSet form = Submit("close=x", f =>
			{
				action = Add(f, new ButtonsInputSet(), "action", false);
				action.Buttons.Add(new ButtonsInputSet.Button("Save", "save", ""));
				action.Buttons.Add(new ButtonsInputSet.Button("Close", "close", ""));
				Add(f, new SubmitResetCancelInputSet(), "submit", false);
				// A group with no button pressed is optional here, so it adds no error.
				Add(f, new ButtonsInputSet(), "unpressed", false).Buttons.Add(new ButtonsInputSet.Button("Go", "go", ""));
			});
			Assert.Equal("close", action.Value);
			Assert.Equal("", form.ErrorMessage);
			Assert.Contains("<input type='submit' name='save' value='Save' >", action.InputTag);
			Assert.Contains("<input type='reset' value='Reset' >", form.GetInput("submit").InputTag);
		}

		[Fact]
		public void DateTimePickerRendersItsScriptAndKeepsItsValueOnPostBack()
		{
			TestPage page = new TestPage();
			DateTimePicker picker = new DateTimePicker();
			picker.ID = "picker";
			picker.ShowCheckBox = true;
			page.Controls.Add(picker);
			// __EVENTTARGET in the request makes ASP.NET treat it as a postback, so the picker
			// loads its posted date and checkbox state.
			string html = Run(page, "__EVENTTARGET=&picker_Name=" + HttpUtility.UrlEncode("24 Jan 2027 (Sun)") + "&picker_ID_Checked=1");
			Assert.Equal(new DateTime(2027, 1, 24), picker.Value);
			Assert.True(picker.Checked);
			Assert.Contains("var picker_ID = new PELVAFENLib_DateTimePicker('picker_ID','picker_Name');", html);
			Assert.Contains("picker_ID.ShowCheckBox = 1;picker_ID.Checked = 1;", html);
			// Month 0 is January in the script's Date.
			Assert.Contains("picker_ID.SelectedDate = new Date(2027,0,24,0,0,0,0);", html);
			Assert.Contains("picker_ID.ColapseCalender();", html);
		}

		[Fact]
		public void ExpandableGroupBoxRendersItsChildrenAndKeepsExpandedOnPostBack()
		{
			TestPage page = new TestPage();
			ExpandableGroupBox group = new ExpandableGroupBox();
			group.ID = "group";
			group.Title = "More";
			group.Controls.Add(new LiteralControl("<p>child</p>"));
			page.Controls.Add(group);
			// Posting group_ID_State=1 marks the box expanded, so the rendered script ends by
			// calling Expand after the footer.
			string html = Run(page, "__EVENTTARGET=&group_ID_State=1");
			Assert.True(group.Expanded);
			Assert.Contains("var group_ID = new PELVAFENLib_ExpandableGroupBox('group_ID');group_ID.Title = 'More';group_ID.WriteHeader();</script><p>child</p>", html);
			Assert.Contains("group_ID.WriteFooter();group_ID.Expand();", html);
		}

		[Fact]
		public void ReportExporterWritesImagesIntoTheFolderAndTableCellsForTheRest()
		{
			Report rpt = new Report();
			rpt.PageHeader.Text = "Header\nsecond line";
			rpt.Content.Table = new ReportTable();
			ReportRow row = new ReportRow();
			ReportCell image = new ReportCell();
			image.Image = new Bitmap(20, 10);
			image.WidthSizeMode = ReportCellSizeMode.Absolute;
			image.Width = 100;
			ReportCell chart = new ReportCell();
			chart.VectorImage = ChartsTests.Pie();
			chart.BackgroundColor = Color.Yellow;
			row.Cells.Add(image);
			row.Cells.Add(chart);
			rpt.Content.Table.Rows.Add(row);
			// A unique folder per run, deleted once its file list has been read.
			string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);

			// At 500 wide, the fixed image takes 100 and the chart gets the remaining 400. Both
			// are written as files and referenced through the "img/" prefix.
			Table table = new GdiReportExporter().Export(rpt, 500, folder, "img/");
			StringWriter html = new StringWriter();
			table.RenderControl(new HtmlTextWriter(html));
			string[] files = Directory.GetFiles(folder);
			Directory.Delete(folder, true);

			Assert.Equal(2, files.Length);
			// A newline in cell text is rendered as a <br>.
			Assert.Contains("Header<br>second line", html.ToString());
			// Upper-casing and removing spaces makes the style check ignore how the colour is
			// formatted.
			Assert.Contains("BACKGROUND-COLOR:#FFFF00", html.ToString().ToUpper().Replace(" ", ""));
			foreach (string f in files)
				Assert.Contains("src=\"img/" + Path.GetFileName(f) + "\"", html.ToString());
			// the chart cell gets the 400 pixels the fixed image cell leaves
			Assert.Contains("WIDTH:400", html.ToString().ToUpper().Replace(" ", ""));
		}

		[Fact]
		public void DebugLogAppendsALine()
		{
			string path = Path.GetTempFileName();
			// logfile is static, so the old path is restored after the two calls. Each log call
			// appends one line to the file.
			string old = Pelvafen.Web.Debug.logfile;
			Pelvafen.Web.Debug.logfile = path;
			Pelvafen.Web.Debug.log("one");
			Pelvafen.Web.Debug.log("two");
			Pelvafen.Web.Debug.logfile = old;
			Assert.Equal(new[] { "one", "two" }, File.ReadAllLines(path));
			File.Delete(path);
		}
	}
}
