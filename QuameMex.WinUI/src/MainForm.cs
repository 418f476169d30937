/*
 * Builds the main window in code: a top strip with the company's figures and the Next Month, Save
 * and Load buttons, over a tab control with one page per area of play. Each list box is filled
 * from one of the company's lists in the same order, so a selected index maps straight back to the
 * engine object. Each handler acts on WinLib.Company and then calls RefreshAll, which refills
 * every list and keeps selections where it can. Starting or loading a game replaces WinLib.Company
 * and refreshes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Pelvafen;
using QuameMex.Engine;

namespace QuameMex.WinUI
{
	/// <summary>
	/// The game's main window: the company's figures and news, and a tab for each department.
	/// Every action is one of the engine's own calls on WinLib.Company.
	/// </summary>
	public class MainForm : Form
	{
		private readonly Random random = new Random();
		private readonly Label lblFigures = new Label();
		/// <summary>
		/// Built by static helpers in field initializers, which run before the constructor body
		/// lays the controls out.
		/// </summary>
		private readonly ListBox lstNews = List("lstNews", 760, 420);
		private readonly TabControl tabs = new TabControl();
		private readonly ComboBox cboAdPosition = Choice("cboAdPosition", typeof(Position));
		private readonly ComboBox cboAdClass = Choice("cboAdClass", typeof(AdClass));
		private readonly ListBox lstAds = List("lstAds", 300, 150);
		private readonly ListBox lstCandidates = List("lstCandidates", 440, 200);
		private readonly EmployeeDetails candidateDetails = new EmployeeDetails();
		private readonly ListBox lstEmployees = List("lstEmployees", 440, 300);
		private readonly EmployeeDetails employeeDetails = new EmployeeDetails();
		private readonly NumericUpDown numIncentive = Amount("numIncentive", 500);
		private readonly ListBox lstLeads = List("lstLeads", 760, 380);
		private readonly ListBox lstProducts = List("lstProducts", 370, 250);
		private readonly ProductDetails productDetails = new ProductDetails();
		private readonly ListBox lstTools = List("lstTools", 370, 300);
		private readonly ListBox lstProjects = List("lstProjects", 540, 380);
		/// <summary>
		/// Lists every employee in Company.Employees order; Staff turns its selected index back
		/// into that employee.
		/// </summary>
		private readonly ComboBox cboStaff = new ComboBox();
		private readonly ListBox lstTeam = List("lstTeam", 300, 200);
		private readonly NumericUpDown numLoan = Amount("numLoan", 1000);
		private readonly ComboBox cboOffice = Choice("cboOffice", typeof(Office));
		private readonly ComboBox cboInternet = Choice("cboInternet", typeof(InternetFacility));

		/// <summary>
		/// Read afresh on every use, so once NewGame or LoadGame replaces WinLib.Company, every
		/// handler works on the new company.
		/// </summary>
		private Company Company
		{
			get { return WinLib.Company; }
		}

		public MainForm()
		{
			Text = "QuameMex Development Tycoon";
			ClientSize = new Size(940, 620);
			Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);

			// The Fill-docked tabs are added before the top strip because docking lays out the
			// later-added control first. The strip then takes its 70 pixels at the top and the
			// tabs fill what is left instead of running under it.
			tabs.Dock = DockStyle.Fill;
			Controls.Add(tabs);
			FlowLayoutPanel top = new FlowLayoutPanel();
			top.Dock = DockStyle.Top;
			top.Height = 70;
			lblFigures.Name = "lblFigures";
			lblFigures.Size = new Size(520, 64);
			top.Controls.Add(lblFigures);
			top.Controls.Add(Command("btnNextMonth", "Next Month", NextMonth));
			top.Controls.Add(Command("btnSave", "Save...", SaveGame));
			top.Controls.Add(Command("btnLoad", "Load...", LoadGame));
			Controls.Add(top);

			Page("News", lstNews);

			// Each Break() ends a column: Page turns the null into a flow break after the control
			// before it.
			Page("Hiring", new Label { Text = "Post a hiring ad", AutoSize = true }, cboAdPosition, cboAdClass,
				Command("btnPostAd", "Post ad", PostAd), lstAds, Command("btnWithdrawAd", "Withdraw ad", WithdrawAd), Break(),
				new Label { Text = "Candidates", AutoSize = true }, lstCandidates, candidateDetails, Command("btnHire", "Hire", Hire));

			Page("Employees", lstEmployees, employeeDetails, Command("btnFire", "Fire (3 months' pay)", Fire), Break(),
				new Label { Text = "Incentive", AutoSize = true }, numIncentive, Command("btnIncentive", "Pay incentive", PayIncentive));

			Page("Sales", new Label { Text = "Project leads found by the sales representatives", AutoSize = true }, lstLeads,
				Command("btnAcceptLead", "Accept as project", AcceptLead));

			Page("R&&D", new Label { Text = "Products", AutoSize = true }, lstProducts, productDetails,
				Command("btnDevelopProduct", "Develop product", DevelopProduct), Break(),
				new Label { Text = "Tools", AutoSize = true }, lstTools, Command("btnDevelopTool", "Develop tool", DevelopTool));

			productDetails.Name = "productDetails";
			cboStaff.Name = "cboStaff";
			cboStaff.DropDownStyle = ComboBoxStyle.DropDownList;
			cboStaff.Width = 300;
			Page("Projects", lstProjects, Command("btnAbandon", "Abandon (10% penalty)", Abandon), Break(),
				new Label { Text = "Team", AutoSize = true }, lstTeam, cboStaff,
				Command("btnAssignManager", "Assign project manager", AssignManager),
				Command("btnAssignLead", "Assign technical team lead", AssignLead),
				Command("btnAssignMember", "Add team member", AssignMember));

			Page("Finance", new Label { Text = "Loan amount", AutoSize = true }, numLoan,
				Command("btnBorrow", "Borrow", Borrow), Command("btnPayDebts", "Pay debts", PayDebts), Break(),
				new Label { Text = "Office", AutoSize = true }, cboOffice, Command("btnMoveOffice", "Move office (5 months' rent)", MoveOffice),
				new Label { Text = "Internet facility", AutoSize = true }, cboInternet, Command("btnInternet", "Change internet facility", ChangeInternet));

			// These handlers index Company's lists by the list box's selection, which holds
			// because Fill adds items in list order.
			lstCandidates.SelectedIndexChanged += delegate { candidateDetails.Employee = Selected(lstCandidates, Company.Candidates); };
			lstEmployees.SelectedIndexChanged += delegate { employeeDetails.Employee = Selected(lstEmployees, Company.Employees); };
			lstProducts.SelectedIndexChanged += delegate { productDetails.Product = Selected(lstProducts, Company.Products); };
			lstProjects.SelectedIndexChanged += delegate { ShowTeam(); };

			NewGame();
		}

		/// <summary>A new company, its boss among its employees.</summary>
		private void NewGame()
		{
			Company company = new Company();
			// The boss is a randomly drawn manager kept both as Company.Boss and in Employees;
			// Fire compares against Boss to refuse him.
			company.Boss = Employee.GetRandomEmployee(random, Position.Manager);
			company.Employees.Add(company.Boss);
			WinLib.Company = company;
			// News from an earlier game is cleared here, whereas LoadGame keeps it.
			lstNews.Items.Clear();
			lstNews.Items.Add("Welcome, " + company.Boss.Name + ", to your new company. Post some hiring ads to get started.");
			RefreshAll();
		}

		public void RefreshAll()
		{
			Company c = Company;
			lblFigures.Text = c.Name + " - " + c.Date.ToString("MMMM yyyy")
				+ "\nCash on hand: " + c.CashOnHand.ToString(WinLib.DollarFormat)
				+ "    Loan: " + c.Loan.ToString(WinLib.DollarFormat) + " (up to " + c.MaxLoan.ToString(WinLib.DollarFormat) + " more)"
				+ "\nOffice: " + c.Office + "    Internet: " + c.InternetFacility.ToString().SplitCamelString()
				+ "\nMonthly salaries: " + c.TotalMonthlySalary.ToString(WinLib.DollarFormat) + " for " + c.Employees.Count + " employees";
			Fill(lstAds, c.HiringAds, a => a.Position.ToString().SplitCamelString() + " (" + a.Class + ", " + a.Cost.ToString(WinLib.DollarFormat) + "/month)");
			Fill(lstCandidates, c.Candidates, Describe);
			Fill(lstEmployees, c.Employees, Describe);
			Fill(lstLeads, c.Leads, p => p.Name + " for " + p.Client.Name.Trim() + " - " + p.ProjectValue.ToString(WinLib.DollarFormat)
				+ ", due " + p.DeadLine.ToString("MMM yyyy") + ", " + Needs(p) + ", found by " + p.Salesman.Name);
			// A product or tool is finished once Completed reaches Production. Otherwise it is in
			// development while its project is in Projects, else still an idea.
			Fill(lstProducts, c.Products, p => p.Name + " - " + (p.Development.Completed == p.Development.Production ? "on sale"
				: c.Projects.Contains(p.Development) ? "in development" : "an idea"));
			Fill(lstTools, c.Tools, t => t.Name + " (+" + t.Efficiency.ToString("0.0%") + " for " + t.Target.ToString().SplitCamelString() + ") - "
				+ (t.Development.Completed == t.Development.Production ? "in use" : c.Projects.Contains(t.Development) ? "in development" : "an idea"));
			// A DeadLine of DateTime.MaxValue prints no due date.
			Fill(lstProjects, c.Projects, p => p.Name + " - " + p.Completed + "/" + p.Production + ", " + Needs(p) + ", team of " + c.GetProjectTeamSize(p)
				+ (p.DeadLine == DateTime.MaxValue ? "" : ", due " + p.DeadLine.ToString("MMM yyyy")));
			// Rebuilt in Employees order, which Staff relies on. Clearing drops the selection,
			// which Staff puts back.
			cboStaff.Items.Clear();
			foreach (Employee e in c.Employees)
				cboStaff.Items.Add(Describe(e));
			candidateDetails.Employee = Selected(lstCandidates, c.Candidates);
			employeeDetails.Employee = Selected(lstEmployees, c.Employees);
			productDetails.Product = Selected(lstProducts, c.Products);
			// The enum value is used as an index, which holds only while Office and
			// InternetFacility values run 0, 1, 2 ... in the order Enum.GetNames lists them in
			// Choice.
			cboOffice.SelectedIndex = (int)c.Office;
			cboInternet.SelectedIndex = (int)c.InternetFacility;
			// The maximum covers both borrowing up to MaxLoan and repaying the whole Loan. A lower
			// maximum pulls the current Value down with it.
			numLoan.Maximum = Math.Max(c.MaxLoan, c.Loan);
			ShowTeam();
		}

		private void ShowTeam()
		{
			// Only assignments for the selected project are listed, each with its role, employee
			// and dedication as a percentage.
			Project p = Selected(lstProjects, Company.Projects);
			lstTeam.Items.Clear();
			foreach (Assignment a in Company.Assignments)
				if (a.Project == p)
					lstTeam.Items.Add(a.Role.ToString().SplitCamelString() + ": " + a.Employee.Name + " (" + a.Dedication.ToString("0%") + ")");
		}

		private void NextMonth(object sender, EventArgs e)
		{
			List<string> news = new List<string>();
			Company.NextMonth(news);
			// Inserting at 0 in reverse order leaves the month's header first, then the news in
			// the engine's order, then a blank line above older news. For example, news [a, b]
			// ends up as header, a, b, blank.
			lstNews.Items.Insert(0, "");
			for (int i = news.Count - 1; i >= 0; i--)
				lstNews.Items.Insert(0, news[i]);
			lstNews.Items.Insert(0, "--- " + Company.Date.ToString("MMMM yyyy") + " ---");
			tabs.SelectedIndex = 0;
			RefreshAll();
		}

		private void PostAd(object sender, EventArgs e)
		{
			// The combo index is cast straight to the enum, relying on Choice listing names in
			// value order.
			Company.HiringAds.Add(new HiringAd((Position)cboAdPosition.SelectedIndex, (AdClass)cboAdClass.SelectedIndex));
			RefreshAll();
		}

		private void WithdrawAd(object sender, EventArgs e)
		{
			// With no ad selected this removes null, which List.Remove just reports as not found.
			Company.HiringAds.Remove(Selected(lstAds, Company.HiringAds));
			RefreshAll();
		}

		private void Hire(object sender, EventArgs e)
		{
			Employee emp = Selected(lstCandidates, Company.Candidates);
			if (emp == null)
				return;
			// Moves the candidate into Employees as he is, without any engine call.
			Company.Candidates.Remove(emp);
			Company.Employees.Add(emp);
			RefreshAll();
		}

		private void Fire(object sender, EventArgs e)
		{
			Employee emp = Selected(lstEmployees, Company.Employees);
			// Checked before the null test, so the boss gets a message and FireEmployee is not
			// called for him.
			if (emp == Company.Boss)
				MessageBox.Show(this, "The boss cannot be fired.", Text);
			else if (emp != null)
				Company.FireEmployee(emp);
			RefreshAll();
		}

		private void PayIncentive(object sender, EventArgs e)
		{
			Employee emp = Selected(lstEmployees, Company.Employees);
			if (emp != null)
				Company.PayIncentive(emp, (int)numIncentive.Value);
			RefreshAll();
		}

		private void AcceptLead(object sender, EventArgs e)
		{
			Project p = Selected(lstLeads, Company.Leads);
			if (p == null)
				return;
			Company.Leads.Remove(p);
			Company.Projects.Add(p);
			// The client is recorded only once, however many of its leads are accepted.
			if (!Company.Clients.Contains(p.Client))
				Company.Clients.Add(p.Client);
			RefreshAll();
		}

		private void DevelopProduct(object sender, EventArgs e)
		{
			Product p = Selected(lstProducts, Company.Products);
			if (p != null)
				StartDevelopment(p.Development);
		}

		private void DevelopTool(object sender, EventArgs e)
		{
			Tool t = Selected(lstTools, Company.Tools);
			if (t != null)
				StartDevelopment(t.Development);
		}

		private void StartDevelopment(Project p)
		{
			// Adds the product's or tool's project only if it isn't already running and isn't
			// finished, so pressing again or on a finished item does nothing.
			if (!Company.Projects.Contains(p) && p.Completed < p.Production)
				Company.Projects.Add(p);
			RefreshAll();
		}

		private void Abandon(object sender, EventArgs e)
		{
			Project p = Selected(lstProjects, Company.Projects);
			if (p != null)
				Company.AbandonProject(p);
			RefreshAll();
		}

		private void AssignManager(object sender, EventArgs e)
		{
			Staff(Company.AssignProjectManager);
		}

		private void AssignLead(object sender, EventArgs e)
		{
			Staff(Company.AssignProjectTeamLead);
		}

		private void AssignMember(object sender, EventArgs e)
		{
			Staff(Company.AssignProjectTeamMember);
		}

		/// <summary>Runs one of the engine's assignments, showing its refusal.</summary>
		private void Staff(Func<Project, Employee, Assignment> assign)
		{
			Project p = Selected(lstProjects, Company.Projects);
			// Relies on cboStaff listing Company.Employees in order; with no selection, emp is
			// null and nothing happens.
			Employee emp = cboStaff.SelectedIndex >= 0 ? Company.Employees[cboStaff.SelectedIndex] : null;
			if (p == null || emp == null)
				return;
			try
			{
				// The engine refuses a staffing by throwing; the message is shown and the form is
				// still refreshed.
				assign(p, emp);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Project staffing");
			}
			// RefreshAll clears cboStaff and loses its selection, so the index is kept and put
			// back, leaving the same employee ready for another role.
			int staff = cboStaff.SelectedIndex;
			RefreshAll();
			cboStaff.SelectedIndex = staff;
		}

		private void Borrow(object sender, EventArgs e)
		{
			// Clamped to MaxLoan, since numLoan's maximum may be the larger Loan.
			Company.BorrowLoan(Math.Min((int)numLoan.Value, Company.MaxLoan));
			RefreshAll();
		}

		private void PayDebts(object sender, EventArgs e)
		{
			Company.PayDepts(Math.Min((int)numLoan.Value, Company.Loan));
			RefreshAll();
		}

		private void MoveOffice(object sender, EventArgs e)
		{
			Company.MoveOffice((Office)cboOffice.SelectedIndex);
			RefreshAll();
		}

		private void ChangeInternet(object sender, EventArgs e)
		{
			// Sets the property directly, unlike MoveOffice, which goes through an engine method.
			Company.InternetFacility = (InternetFacility)cboInternet.SelectedIndex;
			RefreshAll();
		}

		private void SaveGame(object sender, EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "Saved games (*.sav)|*.sav";
				if (dialog.ShowDialog(this) == DialogResult.OK)
					Company.Save(dialog.FileName);
			}
		}

		private void LoadGame(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Saved games (*.sav)|*.sav";
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				// Loads into a fresh Company and only then swaps it in, so if Load throws,
				// WinLib.Company still holds the current game.
				Company company = new Company();
				company.Load(dialog.FileName);
				WinLib.Company = company;
				// Earlier news is kept, with a line naming the loaded file on top.
				lstNews.Items.Insert(0, "Loaded " + dialog.FileName);
				RefreshAll();
			}
		}

		private static string Describe(Employee e)
		{
			// One line per employee, also used for the cboStaff entries, with camel-case names
			// split into words.
			return e.Name + " - " + e.Position.ToString().SplitCamelString() + ", " + e.Salary.ToString(WinLib.DollarFormat) + ", " + e.Mood.ToString().SplitCamelString();
		}

		private static string Needs(Project p)
		{
			return "needs management " + p.ManagementSkillRequirements + ", technical " + p.TechnicalSkillRequirements;
		}

		private static T Selected<T>(ListBox box, List<T> items) where T : class
		{
			// Returns null when nothing is selected or the index is past the end of the list.
			return box.SelectedIndex >= 0 && box.SelectedIndex < items.Count ? items[box.SelectedIndex] : null;
		}

		private static void Fill<T>(ListBox box, List<T> items, Func<T, string> text)
		{
			// Clearing the items drops the selection, so it is kept here and restored at the end.
			int selected = box.SelectedIndex;
			box.BeginUpdate();
			box.Items.Clear();
			foreach (T item in items)
				box.Items.Add(text(item));
			box.EndUpdate();
			// Clamped to the new length: selection 4 in a list shrunk to 3 items becomes 2, and an
			// empty list or no earlier selection gives -1. A change here raises
			// SelectedIndexChanged, which updates the details panels.
			box.SelectedIndex = Math.Min(selected, box.Items.Count - 1);
		}

		private void Page(string title, params Control[] controls)
		{
			TabPage page = new TabPage(title);
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Fill;
			// TopDown flow stacks controls in a column and starts a new column when the page runs
			// out of height or at a flow break.
			panel.FlowDirection = FlowDirection.TopDown;
			for (int i = 0; i < controls.Length; i++)
			{
				// A null from Break() sets a flow break on the control before it, so it must
				// follow at least one control.
				if (controls[i] == null)
					panel.SetFlowBreak(controls[i - 1], true);
				else
					panel.Controls.Add(controls[i]);
			}
			page.Controls.Add(panel);
			tabs.TabPages.Add(page);
		}

		// in a page's list of controls: the next ones start a new column
		private static Control Break()
		{
			// Null is the marker Page looks for; it is never added as a control.
			return null;
		}

		private static Button Command(string name, string text, EventHandler click)
		{
			Button b = new Button();
			b.Name = name;
			b.Text = text;
			b.AutoSize = true;
			b.Click += click;
			return b;
		}

		private static ListBox List(string name, int width, int height)
		{
			ListBox box = new ListBox();
			box.Name = name;
			box.Size = new Size(width, height);
			box.HorizontalScrollbar = true;
			return box;
		}

		private static ComboBox Choice(string name, Type values)
		{
			ComboBox box = new ComboBox();
			box.Name = name;
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Width = 200;
			foreach (string v in Enum.GetNames(values))
				box.Items.Add(v.SplitCamelString());
			// Starts on the first value, so the handlers never cast -1 to the enum.
			box.SelectedIndex = 0;
			return box;
		}

		private static NumericUpDown Amount(string name, int step)
		{
			NumericUpDown num = new NumericUpDown();
			num.Name = name;
			// Minimum stays at the default 0. Value and increment both start at the step, such as
			// 500 for the incentive and 1000 for the loan.
			num.Maximum = 1000000;
			num.Increment = step;
			num.Value = step;
			num.Width = 120;
			return num;
		}
	}
}
