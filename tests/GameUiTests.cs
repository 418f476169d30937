/*
 * Drives the game's main window the way a player would and checks the engine company behind it.
 * xUnit makes a new instance per test, so each test gets its own shown MainForm, disposed
 * afterwards, and reads the company through WinLib.Company. The asserted figures assume it starts
 * as a new company with 20000 cash and no loan. Find locates controls by name anywhere under a
 * parent, and Click brings a button's tabs to the front before pressing it. RefreshAll is called
 * after the engine is changed directly, so the lists pick up the change.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuameMex.Engine;
using QuameMex.WinUI;
using Xunit;

namespace Tests
{
	public class GameUiTests : IDisposable
	{
		readonly MainForm form = new MainForm();

		public GameUiTests()
		{
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		T Find<T>(Control parent, string name) where T : Control
		{
			// Single throws unless exactly one control anywhere below the parent has the name.
			return (T)parent.Controls.Find(name, true).Single();
		}

		// shows the button's tab, then clicks it
		void Click(string button)
		{
			Button b = Find<Button>(form, button);
			// Each enclosing TabPage is selected in its TabControl, outer ones too. PerformClick
			// does nothing on a button that cannot be selected, and a button on a hidden tab
			// cannot be.
			for (Control c = b; c != null; c = c.Parent)
				if (c is TabPage)
					((TabControl)c.Parent).SelectedTab = (TabPage)c;
			b.PerformClick();
		}

		Company Company
		{
			get { return WinLib.Company; }
		}

		[Fact]
		public void MainWindowOpensOnANewCompanyWithItsBossAndFigures()
		{
			Assert.Contains(Company.Boss, Company.Employees);
			string figures = Find<Label>(form, "lblFigures").Text;
			// Money is formatted with thousands separators, and the date as the full month name
			// and year.
			Assert.Contains("PELVAFEN Company - " + Company.Date.ToString("MMMM yyyy"), figures);
			Assert.Contains("Cash on hand: $20,000", figures);
			Assert.Contains("Loan: $0", figures);
			Assert.Contains("Office: Tiny", figures);
			Assert.Contains("Internet: None", figures);
			Assert.Contains("Monthly salaries: " + Company.TotalMonthlySalary.ToString("$#,##0"), figures);
			Assert.NotEmpty(Find<ListBox>(form, "lstNews").Items);
		}

		[Fact]
		public void EmployeeDetailsShowSkillsMoodAndTheBossAsBoss()
		{
			EmployeeDetails details = new EmployeeDetails();
			Employee emp = EngineTests.Hire(Company, Position.SalesRepresentative, 42);
			details.Employee = emp;
			Assert.Equal("Sales Representative", Find<Label>(details, "lblPos").Text);
			Assert.Equal(emp.Mood.ToString(), Find<Label>(details, "lblMood").Text);
			Assert.Equal(emp.Salary.ToString("$#,##0"), Find<Label>(details, "lblSalary").Text);
			// The employee was hired with every skill at 42, so the people bar reads 42; clearing
			// the employee sets the bars back to 0.
			Assert.Equal(42, Find<SkillBar>(details, "barPpl").Value);
			details.Employee = Company.Boss;
			Assert.Equal("Boss", Find<Label>(details, "lblPos").Text);
			details.Employee = null;
			Assert.Equal(0, Find<SkillBar>(details, "barTech").Value);
		}

		[Fact]
		public void NextMonthAddsTheNewsAndMovesTheDate()
		{
			DateTime month = Company.Date;
			Click("btnNextMonth");
			Assert.Equal(month.AddMonths(1), Company.Date);
			ListBox news = Find<ListBox>(form, "lstNews");
			Assert.Equal("--- " + Company.Date.ToString("MMMM yyyy") + " ---", news.Items[0]);
			// The month header is the first news entry, and since no sales representative has been
			// hired, the turn reports that.
			Assert.Contains(news.Items.Cast<string>(), n => n.StartsWith("The company has no Sales Representative"));
		}

		[Fact]
		public void AdsArePostedAndWithdrawnAndACandidateIsHired()
		{
			// Combo indexes are the enum values, so the lists follow enum order.
			Find<ComboBox>(form, "cboAdPosition").SelectedIndex = (int)Position.SalesRepresentative;
			Find<ComboBox>(form, "cboAdClass").SelectedIndex = (int)AdClass.High;
			Click("btnPostAd");
			// A High ad costs 900, the same price the engine test sums for three ads.
			Assert.Equal(900, Company.HiringAds.Single(a => a.Position == Position.SalesRepresentative).Cost);
			Find<ListBox>(form, "lstAds").SelectedIndex = 0;
			Click("btnWithdrawAd");
			Assert.Empty(Company.HiringAds);

			Employee candidate = Employee.GetRandomEmployee(new Random(1), Position.Manager);
			Company.Candidates.Add(candidate);
			form.RefreshAll();
			Find<ListBox>(form, "lstCandidates").SelectedIndex = 0;
			Click("btnHire");
			// the candidate's details fit inside the Hiring tab
			Control column = Find<Button>(form, "btnHire").Parent;
			EmployeeDetails details = column.Controls.OfType<EmployeeDetails>().Single();
			// The details control, with its right margin, must end within the column's client
			// width; the message shows both numbers on failure.
			Assert.True(details.Bounds.Right + details.Margin.Right <= column.ClientSize.Width, details.Bounds.Right + " in " + column.ClientSize.Width);
			Assert.Contains(candidate, Company.Employees);
			Assert.DoesNotContain(candidate, Company.Candidates);
		}

		[Fact]
		public void AcceptedLeadIsStaffedAndAbandoned()
		{
			Employee manager = EngineTests.Hire(Company, Position.Manager, 60);
			Employee engineer = EngineTests.Hire(Company, Position.SoftwareEngineer, 60);
			Project lead = EngineTests.NewProject(30, 10000);
			Company.Leads.Add(lead);
			form.RefreshAll();
			Find<ListBox>(form, "lstLeads").SelectedIndex = 0;
			Click("btnAcceptLead");
			Assert.Contains(lead, Company.Projects);
			Assert.Contains(lead.Client, Company.Clients);
			Assert.Empty(Company.Leads);

			Find<ListBox>(form, "lstProjects").SelectedIndex = 0;
			ComboBox staff = Find<ComboBox>(form, "cboStaff");
			// The staff combo lists employees in the company's order, so its index is the
			// employee's index.
			staff.SelectedIndex = Company.Employees.IndexOf(manager);
			Click("btnAssignManager");
			staff.SelectedIndex = Company.Employees.IndexOf(engineer);
			Click("btnAssignLead");
			Assert.Same(manager, Company.GetProjectManager(lead).Employee);
			Assert.Same(engineer, Company.GetProjectTechnicalLead(lead).Employee);
			// Manager and team lead are the two team entries.
			Assert.Equal(2, Find<ListBox>(form, "lstTeam").Items.Count);

			Click("btnAbandon");
			Assert.Empty(Company.Projects);
			// Abandoning costs 10 percent of the 10000 value.
			Assert.Equal(20000 - 1000, Company.CashOnHand);
		}

		[Fact]
		public void ProductsAndToolsAreDevelopedAsProjects()
		{
			// Seeded generators give the same product and tool on every run.
			Product product = Product.GetRandomProduct(new Random(3), Company.Products);
			Company.Products.Add(product);
			Tool tool = Tool.GetRandomTool(new Random(3), Company.Tools);
			Company.Tools.Add(tool);
			form.RefreshAll();
			Find<ListBox>(form, "lstProducts").SelectedIndex = 0;
			Assert.Equal(product.Name, Find<Label>(Find<ProductDetails>(form, "productDetails"), "lblName").Text);
			Click("btnDevelopProduct");
			Find<ListBox>(form, "lstTools").SelectedIndex = 0;
			Click("btnDevelopTool");
			Assert.Contains(product.Development, Company.Projects);
			Assert.Contains(tool.Development, Company.Projects);
			// Developing the same tool again adds no second project.
			Click("btnDevelopTool");
			Assert.Equal(2, Company.Projects.Count);
		}

		[Fact]
		public void EmployeesAreFiredAndPaidIncentives()
		{
			Employee engineer = EngineTests.Hire(Company, Position.SoftwareEngineer, 30);
			form.RefreshAll();
			int tolerance = engineer.Tolerence;
			ListBox employees = Find<ListBox>(form, "lstEmployees");
			employees.SelectedIndex = Company.Employees.IndexOf(engineer);
			// An incentive of one expected salary adds 10 to tolerance.
			Find<NumericUpDown>(form, "numIncentive").Value = engineer.GetExpectedSalary();
			Click("btnIncentive");
			Assert.Equal(tolerance + 10, engineer.Tolerence);
			employees.SelectedIndex = Company.Employees.IndexOf(engineer);
			Click("btnFire");
			Assert.DoesNotContain(engineer, Company.Employees);
		}

		[Fact]
		public void LoansOfficeAndInternetAreChangedFromTheFinanceTab()
		{
			NumericUpDown amount = Find<NumericUpDown>(form, "numLoan");
			amount.Value = amount.Maximum;
			// The loan box's maximum follows the company's MaxLoan, which is 50000 for a new
			// company.
			Assert.Equal(50000, amount.Value);
			Click("btnBorrow");
			Assert.Equal(50000, Company.Loan);
			amount.Value = 20000;
			Click("btnPayDebts");
			// Paying 20000 off 50000 leaves 30000.
			Assert.Equal(30000, Company.Loan);
			Find<ComboBox>(form, "cboOffice").SelectedIndex = (int)Office.Small;
			Click("btnMoveOffice");
			Assert.Equal(Office.Small, Company.Office);
			Find<ComboBox>(form, "cboInternet").SelectedIndex = (int)InternetFacility.BoardBand2M;
			Click("btnInternet");
			Assert.Equal(InternetFacility.BoardBand2M, Company.InternetFacility);
			// The figures label shows the enum name split before its capitals.
			Assert.Contains("Internet: Board Band2M", Find<Label>(form, "lblFigures").Text);
		}
	}
}
