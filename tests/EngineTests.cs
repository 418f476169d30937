/*
 * Drives the game engine's Company through its monthly turn and player actions, then checks money,
 * staff and saved state. Hire and NewProject build test staff and projects with every skill and
 * requirement set to one number. Sum totals the company's transactions by subject prefix, which is
 * how each cost and payment of a turn is read back. The figures lean on a new company's starting
 * state of 20000 cash, no loan and a Tiny office; several tests add the boss to Employees
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuameMex.Engine;
using Xunit;

namespace Tests
{
	public class EngineTests
	{
		/// <summary>
		/// Fixed seed, shared by every test. The lock in Hire matters because other test classes
		/// call Hire too, and xUnit may run test classes in parallel.
		/// </summary>
		static readonly Random random = new Random(7);

		internal static Employee Hire(Company company, Position pos, int skill)
		{
			Employee emp;
			lock (random)
				emp = Employee.GetRandomEmployee(random, pos);
			// All three skills take one value and the salary is exactly the expected one; tests
			// that need an unhappy or better-paid employee change these afterwards.
			emp.PeopleSkill = emp.TechnicalSkill = emp.ManagementSkill = skill;
			emp.Salary = emp.GetExpectedSalary();
			emp.Tolerence = 60;
			company.Employees.Add(emp);
			return emp;
		}

		internal static Project NewProject(int requirement, int value)
		{
			Project p = new Project();
			p.Name = "Test project";
			// One requirement covers all three skills; with Production at 1000, Completed/1000 is
			// the finished share that progress payments use below.
			p.TechnicalSkillRequirements = p.ManagementSkillRequirements = p.PeopleSkillRequirements = requirement;
			p.Production = 1000;
			p.ProjectValue = value;
			p.DeadLine = DateTime.Today.AddYears(2);
			return p;
		}

		static int Sum(Company c, string subjectStart)
		{
			// Costs are negative amounts, so a sum of -600 means 600 paid out.
			return c.Transactions.Where(t => t.Subject.StartsWith(subjectStart)).Sum(t => t.Amount);
		}

		[Fact]
		public void NextMonthBringsCandidatesLeadsPaymentsAndSalaries()
		{
			Company company = new Company();
			company.Employees.Add(company.Boss);
			Employee sales = Hire(company, Position.SalesRepresentative, 60);
			Hire(company, Position.SalesRepresentative, 60);
			Employee manager = Hire(company, Position.Manager, 50);
			Employee engineer = Hire(company, Position.SoftwareEngineer, 50);
			for (int i = 0; i < 3; i++)
				company.HiringAds.Add(new HiringAd(Position.SoftwareEngineer, AdClass.High));
			Project project = NewProject(20, 100000);
			project.Salesman = sales;
			project.Commission = 0.05f;
			company.Projects.Add(project);
			company.AssignProjectManager(project, manager);
			company.AssignProjectTeamLead(project, engineer);
			DateTime month = company.Date;

			List<string> news = new List<string>();
			company.NextMonth(news);

			Assert.Equal(month.AddMonths(1), company.Date);
			Assert.NotEmpty(company.Candidates);
			Assert.All(company.Candidates, c => Assert.Equal(Position.SoftwareEngineer, c.Position));
			// Three High ads at 900 each, the same price the UI test expects for one High ad.
			Assert.Equal(-2700, Sum(company, "Hiring advertising costs"));
			Assert.NotEmpty(company.Leads);
			Assert.All(company.Leads, l => Assert.Equal(Position.SalesRepresentative, l.Salesman.Position));
			Assert.True(project.Completed > 0);
			// The payment is the share completed this month times the project value, rounded:
			// Completed/1000 × 100000.
			Assert.Equal((int)Math.Round(project.Completed / 1000f * 100000), Sum(company, "Progress payment"));
			Assert.True(Sum(company, "Sales commission") < 0);
			// Each salary plus 12 percent is rounded on its own before summing, so the check also
			// sums per employee.
			Assert.Equal(-company.Employees.Sum(e => (int)Math.Round(e.Salary * 1.12f)), Sum(company, "Salary and 12%"));
			Assert.Equal(-600, Sum(company, "Office rental"));
			Assert.Contains(news, n => n.Contains("employment candidates"));
			Assert.Contains(news, n => n.Contains("potential project leads"));
			// The turn also writes AutoSave.sav beside the engine assembly.
			Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Company).Assembly.CodeBase).LocalPath), "AutoSave.sav")));
		}

		[Fact]
		public void StaffingRefusesUnsuitableIncapableOccupiedAndDuplicateAssignments()
		{
			Company company = new Company();
			Employee manager = Hire(company, Position.Manager, 50);
			Employee weakManager = Hire(company, Position.Manager, 10);
			Employee engineer = Hire(company, Position.SoftwareEngineer, 50);
			Employee member = Hire(company, Position.SoftwareEngineer, 10);
			// The requirement is 30 on every skill, so skill 50 is capable and skill 10 is not.
			// The project is never added to company.Projects, and assignment still works on it.
			Project project = NewProject(30, 1000);

			Assert.Contains("is not suitable", Assert.Throws<Exception>(() => company.AssignProjectManager(project, engineer)).Message);
			Assert.Contains("is not capable", Assert.Throws<Exception>(() => company.AssignProjectManager(project, weakManager)).Message);
			company.AssignProjectManager(project, manager);
			Assert.Contains("already has a Project Manager", Assert.Throws<Exception>(() => company.AssignProjectManager(project, manager)).Message);

			Assert.Contains("is not suitable", Assert.Throws<Exception>(() => company.AssignProjectTeamLead(project, manager)).Message);
			// Team members are not checked against the requirement here: a skill-10 engineer joins
			// as member, though one of the same skill is refused as lead below.
			company.AssignProjectTeamMember(project, member);
			Assert.Contains("already a team member", Assert.Throws<Exception>(() => company.AssignProjectTeamMember(project, member)).Message);
			Assert.Contains("already a team member", Assert.Throws<Exception>(() => company.AssignProjectTeamLead(project, member)).Message);
			Assert.Contains("is not capable", Assert.Throws<Exception>(() => company.AssignProjectTeamLead(project, Hire(company, Position.SoftwareEngineer, 10))).Message);
			company.AssignProjectTeamLead(project, engineer);
			Assert.Contains("already the team lead", Assert.Throws<Exception>(() => company.AssignProjectTeamMember(project, engineer)).Message);
			Assert.Contains("already has a Project Technical Team Lead", Assert.Throws<Exception>(() => company.AssignProjectTeamLead(project, engineer)).Message);
			// Manager, team lead and member.
			Assert.Equal(3, company.GetProjectTeamSize(project));
			Assert.True(company.GetProjectProductivity(project) > 0);

			// a manager leading seven projects (0.2 each) is too busy for an eighth
			for (int i = 0; i < 6; i++)
				company.AssignProjectManager(NewProject(30, 1000), manager);
			Assert.Contains("is occupied", Assert.Throws<Exception>(() => company.AssignProjectManager(NewProject(30, 1000), manager)).Message);
		}

		[Fact]
		public void AbandoningAProjectDropsItsTeamAndCostsTenPercent()
		{
			Company company = new Company();
			Project project = NewProject(10, 5000);
			company.Projects.Add(project);
			company.AssignProjectManager(project, Hire(company, Position.Manager, 50));
			company.AbandonProject(project);
			Assert.Empty(company.Projects);
			Assert.Empty(company.Assignments);
			// Ten percent of the 5000 value, taken from the 20000 start.
			Assert.Equal(20000 - 500, company.CashOnHand);
		}

		[Fact]
		public void LoansStayWithinMaxLoanAndDebtsArePaid()
		{
			Company company = new Company();
			// twice the cash, plus 10000 for the month since the start-up capital
			Assert.Equal(50000, company.MaxLoan);
			company.BorrowLoan(10000);
			Assert.Equal(10000, company.Loan);
			Assert.Equal(30000, company.CashOnHand);
			// The outstanding loan counts against the limit: 50000 - 10000.
			Assert.Equal(40000, company.MaxLoan);
			// Repayment comes out of cash: 30000 - 4000 = 26000, and the loan falls to 6000.
			company.PayDepts(4000);
			Assert.Equal(6000, company.Loan);
			Assert.Equal(26000, company.CashOnHand);
			company.BorrowLoan(0);
			Assert.Equal(6000, company.Loan);
		}

		[Fact]
		public void MovingOfficeCostsFiveMonthsRentOfTheNewOffice()
		{
			Company company = new Company();
			company.MoveOffice(Office.Tiny);
			// Moving into the current office costs nothing.
			Assert.Equal(20000, company.CashOnHand);
			company.MoveOffice(Office.Small);
			Assert.Equal(Office.Small, company.Office);
			Assert.Equal(15, company.OfficeCapacity);
			// Small rents at 2000, so the move costs 10000.
			Assert.Equal(20000 - 5 * 2000, company.CashOnHand);
		}

		[Fact]
		public void FiringPaysThreeMonthsButNeverTheBossAndIncentivesRaiseTolerance()
		{
			Company company = new Company();
			company.Employees.Add(company.Boss);
			Employee manager = Hire(company, Position.Manager, 50);
			Project project = NewProject(10, 1000);
			company.AssignProjectManager(project, manager);

			// The boss stays; firing the manager removes his assignment and costs three of his
			// monthly salaries.
			company.FireEmployee(company.Boss);
			Assert.Contains(company.Boss, company.Employees);
			company.FireEmployee(manager);
			Assert.DoesNotContain(manager, company.Employees);
			Assert.Empty(company.Assignments);
			Assert.Equal(20000 - 3 * manager.Salary, company.CashOnHand);

			Employee engineer = Hire(company, Position.SoftwareEngineer, 40);
			int before = engineer.Tolerence;
			company.PayIncentive(engineer, engineer.GetExpectedSalary());
			// An incentive of one expected salary adds 10 to tolerance and is paid from cash.
			Assert.Equal(before + 10, engineer.Tolerence);
			Assert.Equal(20000 - 3 * manager.Salary - engineer.GetExpectedSalary(), company.CashOnHand);
		}

		[Fact]
		public void SavedGameLoadsBackTheSameCompany()
		{
			Company company = new Company();
			company.Name = "Saved Co";
			company.Employees.Add(company.Boss);
			Employee manager = Hire(company, Position.Manager, 50);
			Employee engineer = Hire(company, Position.SoftwareEngineer, 50);
			company.Candidates.Add(Employee.GetRandomEmployee(random, Position.SalesRepresentative));
			company.HiringAds.Add(new HiringAd(Position.Manager, AdClass.Medium));
			Project project = NewProject(10, 1000);
			project.Salesman = manager;
			// The client goes into Clients as well as onto the project, and after the load both
			// must be one shared Client object.
			company.Clients.Add(project.Client);
			project.Client.Name = "Client A";
			company.Projects.Add(project);
			company.Leads.Add(Project.GetRandomProject(random, 40, company.Date));
			company.AssignProjectManager(project, manager);
			company.AssignProjectTeamLead(project, engineer);
			company.Tools.Add(Tool.GetRandomTool(random, company.Tools));
			company.Products.Add(Product.GetRandomProduct(random, company.Products));
			company.BorrowLoan(5000);
			company.MoveOffice(Office.Medium);
			company.InternetFacility = InternetFacility.BoardBand1M;

			// The same temporary path is reused for the second save below.
			string path = Path.GetTempFileName();
			company.Save(path);
			Company loaded = new Company();
			loaded.Load(path);
			File.Delete(path);

			Assert.Equal("Saved Co", loaded.Name);
			Assert.Equal(company.Date, loaded.Date);
			Assert.Equal(5000, loaded.Loan);
			Assert.Equal(Office.Medium, loaded.Office);
			Assert.Equal(InternetFacility.BoardBand1M, loaded.InternetFacility);
			Assert.Equal(company.CashOnHand, loaded.CashOnHand);
			Assert.Equal(company.Boss.ID, loaded.Boss.ID);
			Assert.Contains(loaded.Boss, loaded.Employees);
			Assert.Equal(company.Employees.Select(e => e.Name + e.Salary + e.Tolerence), loaded.Employees.Select(e => e.Name + e.Salary + e.Tolerence));
			Assert.Equal(company.Candidates[0].Name, loaded.Candidates[0].Name);
			Assert.Equal(AdClass.Medium, loaded.HiringAds[0].Class);
			Assert.Equal(company.Leads[0].ID, loaded.Leads[0].ID);
			Project back = loaded.Projects.Single();
			Assert.Equal("Client A", back.Client.Name);
			Assert.Same(loaded.Clients[0], back.Client);
			Assert.Equal(manager.ID, back.Salesman.ID);
			Assert.Equal(manager.ID, loaded.GetProjectManager(back).Employee.ID);
			Assert.Equal(engineer.ID, loaded.GetProjectTechnicalLead(back).Employee.ID);
			Assert.Equal(company.Tools[0].Name, loaded.Tools[0].Name);
			Assert.Equal(company.Tools[0].Development.Production, loaded.Tools[0].Development.Production);
			Assert.Equal(company.Products[0].RetailPrice, loaded.Products[0].RetailPrice);
			// IDs made after a load are new ones
			Assert.True(new Employee().ID > loaded.Employees.Max(e => e.ID));

			// a product's buyers become clients, and a salesman who has left stays on the projects he sold
			Company seller = new Company();
			// A lone sales representative at skill 99 and productivity 1 with a finished product
			// of demand 1; the single turn is expected to yield five sale projects.
			Employee leaver = Hire(seller, Position.SalesRepresentative, 99);
			leaver.Productivity = 1;
			Product product = Product.GetRandomProduct(random, seller.Products);
			product.Demand = 1;
			product.Development.PeopleSkillRequirements = 60;
			product.Development.TechnicalSkillRequirements = 40;
			product.Development.Completed = product.Development.Production;
			seller.Products.Add(product);
			seller.NextMonth(new List<string>());
			seller.FireEmployee(leaver);
			Assert.Equal(5, seller.Projects.Count);
			seller.Save(path);
			loaded = new Company();
			loaded.Load(path);
			File.Delete(path);
			Assert.Equal(seller.Projects.Select(p => p.Client.Name + p.Salesman.Name), loaded.Projects.Select(p => p.Client.Name + p.Salesman.Name));
			Assert.All(loaded.Projects, p => Assert.Equal(leaver.Name, p.Salesman.Name));
			Assert.All(loaded.Clients, c => Assert.InRange(c.Difficulty, 0.01f, 0.7f));
			// selling needs half the product's own technical and management skills
			Assert.Equal(20, loaded.Projects[0].TechnicalSkillRequirements);
			Assert.Equal((int)Math.Round(0.5f * product.Development.ManagementSkillRequirements), loaded.Projects[0].ManagementSkillRequirements);
		}

		[Fact]
		public void UnhappyEmployeesResignAndAContentOneStaysSatisfied()
		{
			Company company = new Company();
			company.Employees.Add(company.Boss);
			Employee underpaid = Hire(company, Position.SoftwareEngineer, 50);
			// Half the expected salary with tolerance 3 already counts as Angry before the turn.
			underpaid.Salary = underpaid.GetExpectedSalary() / 2;
			underpaid.Tolerence = 3;
			Assert.Equal(Mood.Angry, underpaid.Mood);
			Employee content = Hire(company, Position.SoftwareEngineer, 20);
			content.Salary += 1000;
			// A raise of 1000 over the expected salary and tolerance 10: after the turn the
			// tolerance is unchanged and the mood is Satisfied.
			content.Tolerence = 10;
			List<string> news = new List<string>();
			company.NextMonth(news);
			Assert.DoesNotContain(underpaid, company.Employees);
			Assert.Contains(news, n => n.StartsWith(underpaid.Name + " has resigned"));
			Assert.Contains(content, company.Employees);
			Assert.Equal(10, content.Tolerence);
			Assert.Equal(Mood.Satisfied, content.Mood);
		}

		[Fact]
		public void RunningOutOfCashForcesALoanThenBankruptcy()
		{
			Company company = new Company();
			// a year on, the bank lends 10000 a month of business
			company.Date = company.Date.AddMonths(12);
			Employee costly = Hire(company, Position.Manager, 50);
			// The boss is not an employee here, so this one salary of 30000 outruns the 20000
			// cash; the turn borrows and warns but does not go bankrupt.
			costly.Salary = 30000;
			List<string> news = new List<string>();
			company.NextMonth(news);
			Assert.True(company.Loan > 0);
			Assert.Contains(news, n => n.StartsWith("Red Alert!"));
			Assert.DoesNotContain(news, n => n.StartsWith("BOOM!!"));

			// A salary that no loan can cover ends the company.
			costly.Salary = 1000000;
			company.NextMonth(news);
			Assert.Contains(news, n => n.StartsWith("BOOM!!"));
		}

		[Fact]
		public void ProjectsPastTheirDeadlinePayAPenalty()
		{
			Company company = new Company();
			Project late = NewProject(10, 20000);
			// Due in the current month, so 5 percent of 20000 is the 1000 penalty.
			late.DeadLine = company.Date;
			company.Projects.Add(late);
			List<string> news = new List<string>();
			company.NextMonth(news);
			Assert.Equal(-1000, Sum(company, "5% penalty"));
			Assert.Contains(news, n => n.Contains("was delayed"));
		}
	}
}
