/*
 * Models a simulated software company and advances it one month at a time. Cash is never kept as a
 * balance: each payment, fee, loan draw and income is appended as a Transaction, and CashOnHand
 * sums the ledger, while the loan principal is kept apart. NextMonth drives a turn by drawing
 * random outcomes for hiring, sales, products and project work, then charging costs and updating
 * staff tolerance, and it saves before and after. Assignments link employees to projects; they
 * feed the occupancy, team and output queries and the mood checks, and the Assign methods throw on
 * invalid requests. Save writes every list to a typed SavedGame DataSet as gzip-compressed XML,
 * and Load rebuilds the lists from such a file by looking rows up by ID.
 */
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System;
using Pelvafen;

namespace QuameMex.Engine {
    /// <summary>
    /// Holds all mutable game state for one company. The public lists are read and changed
    /// directly, so whenever an employee or project is removed, its Assignments must be removed
    /// too, as FireEmployee, AbandonProject and NextMonth do.
    /// </summary>
    public class Company {
        /// <summary>
        /// Written to the saved company row by Save; Load does not read it back, so a loaded
        /// company keeps this field's initial value.
        /// </summary>
        private Int32 Version = 1; //to be mapped to SavedGame.CompanyRow
        public String Name = "";//to be mapped to SavedGame.CompanyRow
        public DateTime Date = DateTime.Today; //to be mapped to SavedGame.CompanyRow
        /// <summary>
        /// Boss is compared by reference: it skips the wage, workload, space and skill checks,
        /// cannot be fired, and gets a random stock thought. Load replaces it with the loaded
        /// employee whose ID equals the saved BossID.
        /// </summary>
        public Employee Boss = new Employee(); //to be mapped to SavedGame.CompanyRow
        /// <summary>
        /// Selects both a monthly cost and a productivity bonus through the two lookups below; a
        /// value outside the listed cases costs 0 and adds 0.
        /// </summary>
        public InternetFacility InternetFacility; //to be mapped to SavedGame.CompanyRow
        private Office office; //to be mapped to SavedGame.CompanyRow
        /// <summary>
        /// Monthly charge for the current facility, billed in NextMonth only when positive; None
        /// and any unlisted value give 0.
        /// </summary>
        private Int32 InternetFacilityCost { get {  
            switch (InternetFacility) {
                case InternetFacility.None: return 0;
                case InternetFacility.DailUp56k: return 200;
                case InternetFacility.BoardBand384K: return 500;
                case InternetFacility.BoardBand1M: return 1000;
                case InternetFacility.BoardBand2M: return 1800;
                case InternetFacility.MobileHSDPA: return 3000;
            }
            return 0;
        } }
        /// <summary>
        /// Added to every position's productivity in GetToolsEffect; for example BoardBand1M adds
        /// 0.06, so a base of 0.8 becomes 0.86 before the mood multiplier.
        /// </summary>
        private Single InternetFacilityProductivityBonus { get {  
            switch (InternetFacility) {
                case InternetFacility.None: return 0f;
                case InternetFacility.DailUp56k: return 0.02f;
                case InternetFacility.BoardBand384K: return 0.04f;
                case InternetFacility.BoardBand1M: return 0.06f;
                case InternetFacility.BoardBand2M: return 0.08f;
                case InternetFacility.MobileHSDPA: return 0.1f;
            }
            return 0f;
        } }
        /// <summary>
        /// Changed only through MoveOffice, which charges for the move, or restored by Load.
        /// </summary>
        public Office Office { get { return office; } }
        /// <summary>
        /// Monthly rent charged in NextMonth and the basis of the relocation fee; an office value
        /// outside the four cases costs 0, which also skips the monthly rent entry.
        /// </summary>
        public Int32 OfficeCost { get {  
            switch (Office) {
                case Office.Tiny: return 600;
                case Office.Small: return 2000;
                case Office.Medium: return 8000;
                case Office.Large: return 20000;
            }
            return 0;
        } }
        /// <summary>
        /// Headcount that fits without complaint; NextMonth and UpdateEmployeeThought compare it
        /// with Employees.Count, and an unlisted office gives 0.
        /// </summary>
        public Int32 OfficeCapacity { get {  
            switch (Office) {
                case Office.Tiny: return   5;
                case Office.Small: return 15;
                case Office.Medium: return 50;
                case Office.Large: return 100;
            }
            return 0;
        } }
        /// <summary>
        /// NextMonth never removes ads, so each ad is charged again every month it remains in this
        /// list.
        /// </summary>
        public List<HiringAd> HiringAds = new List<HiringAd>(); //to be mapped to SavedGame.HiringAdRow
        /// <summary>
        /// Rebuilt from scratch each month, so candidates not hired within the month are lost.
        /// </summary>
        public List<Employee> Candidates = new List<Employee>(); //to be mapped to SavedGame.CandidatesRow
        public List<Employee> Employees = new List<Employee>(); //to be mapped to SavedGame.EmployeesRow
        public List<Client> Clients = new List<Client>();//to be mapped to SavedGame.ClientsRow
        /// <summary>
        /// Regenerated each month by the sales step; this class never moves a lead into Projects
        /// itself.
        /// </summary>
        public List<Project> Leads = new List<Project>(); //to be mapped to SavedGame.LeadsRow
        /// <summary>
        /// Active work, progressed and paid in NextMonth and removed when delivered or abandoned.
        /// Tool and product development projects may also sit here, which is why Save and Load look
        /// in this list before writing or creating a Development project.
        /// </summary>
        public List<Project> Projects = new List<Project>();//to be mapped to SavedGame.Project
        /// <summary>
        /// Each entry ties an employee to a project with a role and a dedication; it is the only
        /// source for occupancy, team size and project output.
        /// </summary>
        public List<Assignment> Assignments = new List<Assignment>(); //to be mapped to SavedGame.AssignmentRow
        /// <summary>
        /// Nothing in this class edits or removes an entry, and MaxLoan treats the first entry's
        /// date as the company's start.
        /// </summary>
        public List<Transaction> Transactions = new List<Transaction>(); //to be mapped to SavedGame.TransactionRow
        /// <summary>
        /// Recomputed from the whole ledger on every read, one pass over Transactions each time;
        /// NextMonth reads it several times near its end.
        /// </summary>
        public Int32 CashOnHand { get {
            Int32 result = 0;
            foreach (Transaction t in Transactions) {
                result += t.Amount;
            }
            return result;
        } }
        public List<Tool> Tools = new List<Tool>(); //to be mapped to SavedGame.ToolRow
        public List<Product> Products = new List<Product>();//to be mapped to SavedGame.ProductRow
        /// <summary>
        /// Principal owed to the bank, kept outside the ledger: borrowing adds to this field and
        /// records a positive transaction, repaying subtracts from both, and monthly interest is
        /// added here only, with no transaction.
        /// </summary>
        private Int32 loan; 
        public Int32 Loan { get {  return loan; } }
        /// <summary>
        /// Credit limit from net worth and company age. Example: cash 20000, no loan and month
        /// stamps 3 apart give 40000 + 30000 = 70000; with a 10000 loan the same company gets 20000
        /// + 30000 - 10000 = 40000.
        /// </summary>
        public Int32 MaxLoan { get {  
            Int32 result = (CashOnHand - Loan) * 2;
            if (Transactions.Count > 0) {
                // Adds 10000 for each month between the first ledger entry and the current Date,
                // as measured by the difference of the two Lib month stamps.
                result += 10000 * (Lib.DateTimeToMonthsStamp(Date) - Lib.DateTimeToMonthsStamp(Transactions[0].Date));
            }
            result -= Loan;
            // Clamped so an indebted or negative-cash company gets 0 rather than a negative limit.
            result = Math.Max(0, result);
            return result;
        } }
        /// <summary>
        /// Payroll with the 12% employer fund, rounded once over the total; salaries 3000 and 2000
        /// give round(5000 × 1.12) = 5600. NextMonth charges the same rate but rounds per employee.
        /// </summary>
        public Int32 TotalMonthlySalary { get {  
            Int32 result = 0;
            foreach (Employee emp in Employees) {
                result = result + emp.Salary;
            }
            return (Int32)Math.Round(result * 1.12f);
        } }
        /// <summary>
        /// Starts on the first day of the current month with one 20000 startup transaction dated a
        /// month earlier, so MaxLoan already sees a one-month gap between the first entry and Date.
        /// </summary>
        public Company() {
            Name = "PELVAFEN Company";
            //set initial date to first day of the current month
            Date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            Transaction t = new Transaction();
            t.Amount = 20000;
            t.Date = Date.AddMonths(-1);
            t.Subject = "Startup capital.";
            Transactions.Add(t);
        }

        /// <summary>
        /// Plays one month: autosave, R&amp;D, hiring, leads, product sales, project progress and
        /// payments, deliveries, deadline fines, payroll, skill growth, tolerance and resignations,
        /// rent, a forced loan if cash is negative, interest, then the date moves on and the game
        /// is saved again. Messages are appended to news, which must be non-null.
        /// </summary>
        public void NextMonth(List<String> news) {
            //off day to day left behind, we just move the game with this month interval
            //find the directory where our exe is 
            string dir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            // The autosave path sits next to the executing assembly, found from its CodeBase URI;
            // the same file is written again after the turn, so it holds the pre-turn state only
            // if the turn does not finish.
            Save(Path.Combine(dir, "AutoSave.sav"));
            // One generator serves the whole turn; every Next(1, 100) below returns 1 to 99.
            Random rgen = new Random();
            // R&D needs at least one employee of any position; draws 51 to 99 pass, 49 of the 99
            // possible values.
            if (Employees.Count > 0 && rgen.Next(1, 100) > 50) {
                //1 in 2 chance that we can complete an in house tool every turn
                Tool newtool = Tool.GetRandomTool(rgen, Tools);
                // The new tool raises productivity only once its Development project is complete,
                // as GetToolsEffect checks.
                Tools.Add(newtool);
                news.Add("The R&D team thought of an innovative tool which can increase " +
                    newtool.Target.ToString().SplitCamelString() + "s' productivity.");
            }
            // Draws 66 to 99 pass, 34 of the 99 possible values.
            if (Employees.Count > 0 && rgen.Next(1, 100) > 65) {
                //35 in 100 chance that we can complete an product development every turn
                Product prd = Product.GetRandomProduct(rgen, Products);
                Products.Add(prd);
                news.Add("The R&D team thought of an off-the-shelf product.");
            }
            // Last month's candidates are discarded before new ones are drawn.
            Candidates.Clear();
            foreach (HiringAd ad in HiringAds) {
                //run a 10 time trial for every hiring advertisement posted
                int tries = 1;
                // With HitRate 30, draws 1 to 29 hit, so each of the ten tries succeeds 29 times
                // in 99 and an ad brings about three candidates on average.
                while (tries <= 10) {
                    int i1 = rgen.Next(1, 100);
                    //run a trial of hit rate% for each trial
                    if (i1 < ad.HitRate) {
                       //add the candidate to send, one hiring ad may bring in multiple candidates
                        Employee newemp = Employee.GetRandomEmployee(rgen, ad.Position);
                        Candidates.Add(newemp);
                    }
                    tries++;
                }
                // The ad fee is charged every month whether or not the ad brought anyone.
                Transaction t = new Transaction();
                t.Amount = -ad.Cost;
                t.Date = Date;
                t.Subject = "Hiring advertising costs for position " + ad.Position.ToString().SplitCamelString() + ".";
                Transactions.Add(t);
            }
            if (Candidates.Count > 0) {
                news.Add(Candidates.Count + " employment candidates applied jobs at the company.");
            } else if (HiringAds.Count > 0) {
                //cool, nobody applying jobs
                news.Add("Hiring advertisements were posted but there is no response. Let's hope for a better luck next month.");
            }
            // Leads left from last month are dropped.
            Leads.Clear();
            foreach (Employee emp in Employees) {
                if (emp.Position == Position.SalesRepresentative) {
                    // Per-try threshold: productivity 0.8 gives round(60) = 60, so draws 1 to 59
                    // succeed, and each representative gets five tries. Productivity of about 1.33
                    // or more makes every try succeed.
                    int maxtries = (Int32)Math.Round((GetEmployeeProductivity(emp) * 75));
                    for (int i1 = 1; i1 <= 5; i1++) {
                        int i2 = rgen.Next(1, 100);
                        if (i2 < maxtries) {
                            //some salesman will succeed to find more leads on one turn
                            Project newproject = Project.GetRandomProject(rgen, emp.PeopleSkill, Date);
                            // The commission rate is copied from the representative when the lead
                            // is created, so later rate changes do not affect it.
                            newproject.Salesman = emp;
                            newproject.Commission = emp.SalesCommissionRate;
                            Client exclient = null;
                            if (Clients.Count > 0) {
                                //50% chance he is porspecting from existing clients
                                int i3 = rgen.Next(0, 100);
                                // Half the time, when clients exist, the lead reuses an existing
                                // Client object; Next(1, Count + 1) yields 1 to Count, hence the
                                // -1 index.
                                if (i3 < 50) {
                                    i3 = rgen.Next(1, Clients.Count + 1);
                                    exclient = Clients[i3 - 1];
                                }
                            }
                            if (exclient == null) {
                                // Otherwise a newly generated client is used; it is not added to
                                // Clients at this point.
                                exclient = Client.GetRandomClient(rgen);
                            }
                            newproject.Client = exclient;
                            Leads.Add(newproject);
                        }
                    }
                }
            }
            if (Leads.Count > 0) {
                news.Add("There are " + Leads.Count + " potential project leads. Check out the Sales Department.");
            } else {
                //see if there's any salesman in the company
                Boolean hassales=false;
                foreach (Employee emp in Employees) {
                    if (emp.Position == Position.SalesRepresentative) {
                        hassales = true;
                        break;
                    }
                }
                if (hassales) {
                    news.Add("Your salesman couldn't find any potential project leads. Tough luck.");
                } else {
                    news.Add("The company has no " + Position.SalesRepresentative.ToString().SplitCamelString() + ". Hire some in order to receive jobs.");
                }
            }
            foreach (Product prd in Products) {
                // A product is on sale only once its development project's Completed equals its
                // Production.
                if (prd.Development.Completed == prd.Development.Production) {
                    //that means a product is finished and ready to sell
                    Int32 solds = 0;
                    Int32 matchedsales = 0;
                    // Built once only to read the PeopleSkill requirement; each sale below builds
                    // its own project.
                    Project prj = prd.GetImplementationProject(Date);
                    foreach (Employee emp in Employees) {
                        // Strictly greater: a representative whose PeopleSkill equals the
                        // requirement cannot sell the product.
                        if (emp.Position == Position.SalesRepresentative && emp.PeopleSkill > prj.PeopleSkillRequirements) {
                            //some salesman could do the selling
                            matchedsales++;
                            // Demand scales the threshold: productivity 1.0 and demand 0.3 give
                            // 30, so draws 1 to 29 sell, up to five sales per representative.
                            Int32 maxtries = (Int32)Math.Round((GetEmployeeProductivity(emp) * prd.Demand * 100));
                            for (int i1 = 1; i1 <= 5; i1++) {
                                int i2 = rgen.Next(1, 100);
                                if (i2 < maxtries) {
                                    //some salesman will succeed to sell
                                    Project newproject = prd.GetImplementationProject(Date);
                                    newproject.Salesman = emp;
                                    newproject.Commission = emp.SalesCommissionRate;
                                    Client exclient = null;
                                    if (Clients.Count > 0) {
                                        //50% chance he is porspecting from existing clients
                                        int i3 = rgen.Next(0, 100);
                                        if (i3 < 50) {
                                            i3 = rgen.Next(1, Clients.Count + 1);
                                            exclient = Clients[i3 - 1];
                                        }
                                    }
                                    if (exclient == null) {
                                        exclient = Client.GetRandomClient(rgen);
                                    }
                                    newproject.Client = exclient;
                                    // A buyer joins Clients at once, and the sale goes straight
                                    // into Projects without passing through Leads.
                                    if (!Clients.Contains(exclient)) {
                                        //the buyer becomes a client, as a lead's client does when accepted
                                        Clients.Add(exclient);
                                    }
                                    Projects.Add(newproject);
                                    solds++;
                                }
                            }
                        }
                    }
                    if (matchedsales == 0) {
                        news.Add("No salesman is capable of selling the product "
                            + prd.Name + ". You need to hire someone with better people skill.");
                    } else if (solds == 0) {
                        news.Add("No one is interested in the product " + prd.Name + ".");
                    } else {
                        news.Add("Sold " + solds + " " + prd.Name + " packages.");
                    }
                    //demand decreased
                    Single decr = 0.01f;
                    // Demand falls every month the product is on sale, sales or not: by 0.01 while
                    // above 0.02, then by 10% a month, so it nears zero without crossing it; 0.5
                    // becomes 0.49, and 0.02 becomes 0.018.
                    if (prd.Demand > decr * 2) {
                        prd.Demand -= decr;
                    } else {
                        prd.Demand = prd.Demand * 0.9f;
                    }
                }
            }
            // Delivered projects are collected and removed after the loop, since Projects cannot
            // change while it is being enumerated.
            List<Project> completed = new List<Project>();
            foreach (Project prj in Projects) {
                Int32 oldcompleted = prj.Completed;
                // Zero unless the project has both a manager and a team lead.
                Int32 amt = GetProjectProductivity(prj);
                Int32 i1 = rgen.Next(1, 100);
                // Draws 1 to 10 (10 of 99) cut this month's work to 50–99%; draws 91 to 99 (9 of
                // 99) raise it to 100–149%. For example 40 units and a factor draw of 75 give
                // round(30) = 30.
                if (i1 <= 10) {
                    //confused - there is 10% chance an employee doing the work will not work as usual
                    amt = (Int32)Math.Round((Single)amt * rgen.Next(50, 100) / 100f);
                    news.Add("Your engineers encountered some technical difficulties while working on project " + prj.Name + ". Progress has been delayed.");
                } else if (i1 > 90) {
                    amt = (Int32)Math.Round((Single)amt * rgen.Next(100, 150) / 100f);
                    //happy - there is 10% chance an employee doing the work will work harder
                    news.Add("Your engineers made great progress on project " + prj.Name + ". Good job!");
                }
                prj.Completed += amt;
                //calculate credit to customer and commission to salesman, if applied
                int diff = prj.Completed - oldcompleted;
                int progresspay = (Int32)Math.Round((Single)diff / prj.Production * prj.ProjectValue);
                if (progresspay > 0) {
                    Transaction t = new Transaction();
                    t.Amount = progresspay;
                    t.Date = Date;
                    t.Subject = "Progress payment for project " + prj.Name + ".";
                    Transactions.Add(t);
                }
                // Commission is a share of this month's progress payment: a rate of 0.05 on 6000
                // charges 300. Salesman.Name is read only when this is positive.
                int commissionpay = (Int32)Math.Round(prj.Commission * progresspay);
                if (commissionpay > 0) {
                    Transaction t = new Transaction();
                    t.Amount = -commissionpay;
                    t.Date = Date;
                    t.Subject = "Sales commission for " + prj.Salesman.Name + " on project " + prj.Name + ".";
                    Transactions.Add(t);
                }
                // Delivery is recognised when Completed equals Production.
                if (prj.Completed == prj.Production) {
                    //that means a project is completed in the progress
                    completed.Add(prj);
                }
            }
            foreach (Project prj in completed) {
                // Removing a delivered project also drops its assignments, which lowers the
                // occupancy of everyone on it.
                news.Add("Project " + prj.Name + " successfully delivered.");
                //remove the project
                Projects.Remove(prj);
                //first, remove all assignment
                List<Assignment> ended = new List<Assignment>();
                foreach (Assignment asg in Assignments) {
                    if (asg.Project == prj) {
                        ended.Add(asg);
                    }
                }
                foreach (Assignment asg in ended) {
                    Assignments.Remove(asg);
                }

            }
            //see if any project delivery is past deadline
            foreach (Project prj in Projects) {
                // Every month a project stays in Projects with DeadLine on or before Date, another
                // 5% is charged; a 60000 project pays 3000 each such month. Projects delivered
                // above were already removed and are not fined.
                if (prj.DeadLine <= Date) {
                    //let's say 5% value penalty of project is fined to the delay
                    news.Add("Delivery of project " + prj.Name + " was delayed. 5% of project value penalty fee was paid.");
                    Transaction t = new Transaction();
                    t.Amount = -(int)Math.Round(prj.ProjectValue * 0.05f);
                    t.Date = Date;
                    t.Subject = "5% penalty for project " + prj.Name + ".";
                    Transactions.Add(t);
                }
            }
            //evaluate fixed employer expense
            foreach (Employee emp in Employees) {
                // Each employee, the Boss included, costs salary × 1.12 rounded; a 3000 salary
                // charges 3360.
                Transaction t = new Transaction();
                t.Amount = -(int)Math.Round(emp.Salary * 1.12f);
                t.Date = Date;
                t.Subject = "Salary and 12% employee fund for " + emp.Name + ".";
                Transactions.Add(t);
            }
            //let's do human resource advancement
            foreach (Employee emp in Employees) {
                // The position's main skill always gets an advancement roll, the others only on
                // draws above 50 and above 75; positions not listed do not train.
                switch (emp.Position) {
                    case Position.SalesRepresentative:
                        emp.PeopleSkill = SkillPointAdvancement(rgen, emp.PeopleSkill);
                        if (rgen.Next(1, 100) > 50) {
                            emp.TechnicalSkill = SkillPointAdvancement(rgen, emp.TechnicalSkill);
                        }
                        if (rgen.Next(1, 100) > 75) {
                            emp.ManagementSkill = SkillPointAdvancement(rgen, emp.ManagementSkill);
                        }
                        break;
                    case Position.Manager:
                        emp.ManagementSkill = SkillPointAdvancement(rgen, emp.ManagementSkill);
                        if (rgen.Next(1, 100) > 50) {
                            emp.PeopleSkill = SkillPointAdvancement(rgen, emp.PeopleSkill);
                        }
                        if (rgen.Next(1, 100) > 75) {
                            emp.TechnicalSkill = SkillPointAdvancement(rgen, emp.TechnicalSkill);
                        }
                        break;
                    case Position.SoftwareEngineer:
                        emp.TechnicalSkill = SkillPointAdvancement(rgen, emp.TechnicalSkill);
                        if (rgen.Next(1, 100) > 50) {
                            emp.ManagementSkill = SkillPointAdvancement(rgen, emp.ManagementSkill);
                        }
                        if (rgen.Next(1, 100) > 75) {
                            emp.PeopleSkill = SkillPointAdvancement(rgen, emp.PeopleSkill);
                        }
                        break;
                }
            }
            //start human resource  mood check
            List<Employee> resigned = new List<Employee>();
            // Thought is refreshed before the checks, so a resignation message quotes this month's
            // complaints. Each failed check lowers Tolerence and marks the month as non-standard.
            foreach (Employee emp in Employees) {
                Boolean standard = true;
                UpdateEmployeeThought(emp);
                if (emp != Boss) {
                    //boss is not affected by wage lumpsum
                    Int32 targetwage = emp.GetExpectedSalary();
                    if (targetwage > emp.Salary) {
                        Int32 dmg = (Int32)Math.Ceiling(10f * (targetwage - emp.Salary) / targetwage);
                        //tolerence will drop by dmg% if wage lump sum is low
                        emp.Tolerence -= dmg;
                        standard = false;
                    }
                    // Occupancy above 1.05 costs ceil((occupancy - 1) × 10) points; 1.5 costs 5.
                    Single occupancy = GetEmployeeOccupancy(emp);
                    if (occupancy > 1.05f) {
                        //target occupancy is 1 full time job
                        Int32 dmg = (Int32)Math.Ceiling((occupancy - 1) * 10);
                        //tolerence will drop by dmg% if overbooked
                        emp.Tolerence -= dmg;
                        standard = false;
                    }
                    //see if the office is large enough 
                    if (this.OfficeCapacity < Employees.Count) {
                        // Overcrowding hits every non-boss employee: 20 staff in a 15-seat office
                        // cost each ceil(10 × 5 / 15) = 4 points.
                        Int32 dmg = (Int32)Math.Ceiling(10f * (Employees.Count - OfficeCapacity) / OfficeCapacity);
                        emp.Tolerence -= dmg;
                        standard = false;
                    }
                    // Primary skill 98 costs 3 points a month; 95 enters this branch at a cost of
                    // 0 but still makes the month non-standard.
                    if (emp.PrimarySkill >= 95) {
                        //basically, he/she is serious
                        emp.Tolerence -= (emp.PrimarySkill - 95);
                        standard = false;
                    }
                }
                // A month with no penalty costs 1 point and then lifts the value to at least 10,
                // so such a month cannot lead to resignation here; the Boss always takes this
                // branch.
                if (standard) {
                    emp.Tolerence -= 1;
                    //but the higher the tolerence, the slower the decreasing rate
                    emp.Tolerence = Math.Max(10, emp.Tolerence);
                }
                // Resignations are collected and applied after the loop so Employees is not
                // changed while it is enumerated.
                if (emp.Tolerence <= 0) {
                    resigned.Add(emp);
                }
                //end check
            }
            //see who are dissatisfied, resigns
            foreach (Employee emp in resigned) {
                // A leaver's assignments are removed along with the employee, the same cleanup
                // FireEmployee does but without severance pay.
                news.Add(emp.Name + " has resigned. \"" + emp.Thought + "\", said " + emp.Name + ".");
                //remove the employee
                Employees.Remove(emp);
                //also fires assignment
                List<Assignment> ended = new List<Assignment>();
                foreach (Assignment asg in Assignments) {
                    if (asg.Employee == emp) {
                        ended.Add(asg);
                    }
                }
                foreach (Assignment asg in ended) {
                    Assignments.Remove(asg);
                }
            }
            {
                //count demotivated employee
                Int32 demotivated = 0;
                // Counted after resignations, so only staff who remain are considered.
                foreach (Employee emp in Employees) {
                    if (emp.Mood == Mood.Demotivated||emp.Mood==Mood.Angry) {
                        demotivated += 1;
                    }
                }
                if (demotivated > 0) {
                    news.Add("Some of your employees are demotivated. Consult your HR Department to find out why.");
                }
            }
            //monthly account - pay for the rentals and expenses
            if (OfficeCost > 0) {
                // Rent and internet are charged after payroll and fines, so the forced loan below
                // covers every cost of this month.
                Transaction t = new Transaction();
                t.Amount = -OfficeCost;
                t.Date = Date;
                t.Subject = "Office rental & administrative expenses.";
                Transactions.Add(t);
            }
            if (InternetFacilityCost > 0) {
                Transaction t = new Transaction();
                t.Amount = -InternetFacilityCost;
                t.Date = Date;
                t.Subject = "Internet facility expenses.";
                Transactions.Add(t);
            }
            // With a negative ledger, the bank lends the shortfall up to MaxLoan. Example: cash
            // -8000 and MaxLoan 5000 borrow 5000, leaving -3000, which triggers the bankruptcy
            // message next.
            if (CashOnHand < 0) {
                //check if the company can afford for the expense
                //if not, the bank will take loan
                Int32 debt = Math.Min(MaxLoan, -CashOnHand);
                BorrowLoan(debt);
                news.Add("Red Alert! You did not have sufficient fund to continue your business! You were forced to loan from bank just to survive. Consult your board of directors.");
            }
            // Bankruptcy only adds a message; the turn carries on to interest, date change and
            // save.
            if (CashOnHand < 0) {
                //very sad, the company is broken
                news.Add("BOOM!! You declared bankrupt! GAME OVER, you loser!! Wahaha!");
            }
            // Interest goes to the principal without a ledger entry: a 12000 loan grows by
            // round(12000 × 0.008333334) = 100.
            Int32 interest = (Int32)Math.Round(0.008333334f * Loan);
            loan += interest;
            // Date moves only after every charge, so all transactions of this turn carry the old
            // month.
            Date = Date.AddMonths(1);
            Save(Path.Combine(dir, "AutoSave.sav"));
        }

        /// <summary>
        /// Borrow loan from bank.
        /// </summary>
        /// <param name="amt"></param>
        public void BorrowLoan(Int32 amt) {
            // Zero or negative amounts do nothing; a positive amount raises the debt and the cash
            // on hand by the same value.
            if (amt > 0) {
                loan += amt;
                Transaction t = new Transaction();
                t.Amount = amt;
                t.Date = Date;
                t.Subject = "Loan from bank.";
                Transactions.Add(t);
            }
        }

        /// <summary>
        /// Pay debts to the bank.
        /// </summary>
        /// <param name="amt"></param>
        public void PayDepts(Int32 amt) {
            // Zero or negative amounts do nothing; a positive amount lowers the debt and the cash
            // on hand by the same value.
            if (amt > 0) {
                loan -= amt;
                Transaction t = new Transaction();
                t.Amount = -amt;
                t.Date = Date;
                t.Subject = "Loan installment paid to bank.";
                Transactions.Add(t);
            }
        }


        /// <summary>
        /// Change the office to another type.
        /// </summary>
        /// <param name="off"></param>
        public void MoveOffice(Office off) {
            // The office is switched before the fee is computed, so the fee is five months of the
            // new office's rent: moving to Small costs 10000. Choosing the current office costs
            // nothing.
            if (Office != off) {
                office = off;
                //pay 5 months' rental for the move
                Transaction t = new Transaction();
                t.Amount = -OfficeCost * 5;
                t.Date = Date;
                t.Subject = "Office relocation expenses.";
                Transactions.Add(t);
            }
        }

        /// <summary>
        /// Add one point if a random-generated number is greater than the current skill number.
        /// </summary>
        /// <param name="random"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        private Int32 SkillPointAdvancement(Random random, Int32 pt) {
            // Next(1, 100) returns 1 to 99, so skill 60 advances with 39 chances in 99, and skill
            // 99 or higher never advances.
            return (random.Next(1, 100) > pt ? pt + 1 : pt);
        }

        /// <summary>
        /// Let us give up on a project
        /// </summary>
        /// <param name="p"></param>
        public void AbandonProject(Project p) {
            // Drops the project and its assignments, then charges 10% of its value, 6000 for a
            // 60000 project; a project with zero value carries no charge. The charge is made even
            // if p was not in Projects.
            Projects.Remove(p);
            //first, remove all assignment
            List<Assignment> ended = new List<Assignment>();
            foreach (Assignment asg in Assignments) {
                if (asg.Project == p) {
                    ended.Add(asg);
                }
            }
            foreach (Assignment asg in ended) {
                Assignments.Remove(asg);
            }
            //pay 10%  project value penalty
            if (p.ProjectValue > 0) {
                Transaction t = new Transaction();
                t.Amount = (int)Math.Round(-0.1f * p.ProjectValue);
                t.Date = Date;
                t.Subject = "10% month project value penalty for " + p.Name + ".";
                Transactions.Add(t);
            }
        }

        /// <summary>
        /// Fire an employee
        /// </summary>
        /// <param name="emp"></param>
        public void FireEmployee(Employee emp) {
            // The Boss cannot be fired; the call then does nothing. Anyone else loses all
            // assignments and receives three months' salary, 9000 for a salary of 3000.
            if (emp != Boss) {
                Employees.Remove(emp);
                //first, remove all assignment
                List<Assignment> ended = new List<Assignment>();
                foreach (Assignment asg in Assignments) {
                    if (asg.Employee == emp) {
                        ended.Add(asg);
                    }
                }
                foreach (Assignment asg in ended) {
                    Assignments.Remove(asg);
                }
                //pay 3 months salary
                Transaction t = new Transaction();
                t.Amount = -emp.Salary * 3;
                t.Date = Date;
                t.Subject = "3 month salary compensate to " + emp.Name + ".";
                Transactions.Add(t);
            }
        }

        /// <summary>
        /// Pay bonus to the employee.
        /// </summary>
        /// <param name="emp"></param>
        /// <param name="amt"></param>
        public void PayIncentive(Employee emp, Int32 amt) {
            // Raises tolerance by ceil(10 × amt / expected salary): 1200 against an expected 5000
            // adds 3 points, and the amount is booked as an expense.
            if (amt > 0) {
                //calculate his/her current payrate
                Int32 current = emp.GetExpectedSalary();
                Int32 promotedIndex = (Int32)Math.Ceiling(10f * amt / current);
                emp.Tolerence += promotedIndex;
                //money out money in
                Transaction t = new Transaction();
                t.Amount = -amt;
                t.Date = Date;
                t.Subject = "Incentive paid to " + emp.Name + ".";
                Transactions.Add(t);
            }
        }

        /// <summary>
        /// Sets the employee's displayed thought. The Boss gets a random line from the list with a
        /// fresh generator; anyone else gets one sentence for each condition that also costs
        /// tolerance in NextMonth (low pay, occupancy above 1.05, overcrowding, primary skill 95 or
        /// more), or an empty string when none applies.
        /// </summary>
        public void UpdateEmployeeThought(Employee emp) {
            if (emp == Boss) {
                string[] bossThought = {
                                "How do I improve the company's performance?", 
                                "I need holidays. Long holidays. But I can't!",
                                "You playing IM!? Get back to work!",
                                "Sigh...", 
                                "More sales! More sales!", 
                                "Why do I need employees if I do all the works!?", 
                                "Let's work, shall we?", 
                                "Alright, that's all. Go, go go!", 
                                "Employees... a bunch of...",
                                "...Eh? Where did the money go?", 
                                "What? You want a raise? again!?", 
                                "I'm busy. Very busy.", 
                                "Meetings after meetings, decisions never made."
                            };
                Random rgen = new Random();
                emp.Thought = bossThought[rgen.Next(0, bossThought.Length)];
                return;
            }
            emp.Thought = "";
            Int32 currentsalary = emp.GetExpectedSalary();
            // Below 1 exactly when Salary is under the expected salary.
            Single lumpsumsatis = (Single)emp.Salary / currentsalary;
            if (lumpsumsatis < 1f) {
                emp.Thought += "I should be getting $" + currentsalary + " a month! ";
            }
            Single occupancy = GetEmployeeOccupancy(emp);
            if (occupancy > 1.05f) {
                emp.Thought += "I have too much work to do! ";
            }
            //see if the office is large enough 
            if (this.OfficeCapacity < Employees.Count) {
                emp.Thought += "My working space is too small! ";
            }
            if (emp.PrimarySkill >= 95) {
                emp.Thought += "Why don't I setup my own company? ";
            }
        }

        /// <summary>
        /// Calculate the occupancy of the employee, 1 means occupied all his working time
        /// </summary>
        /// <param name="emp"></param>
        /// <returns></returns>
        public Single GetEmployeeOccupancy(Employee emp) {
            // Sums Dedication over the employee's assignments in every role, manager included; an
            // employee with none has 0.
            Single result = 0;
            foreach (Assignment asg in Assignments) {
                if (asg.Employee == emp) {
                    result += asg.Dedication;
                }
            }
            return result;
        }

        /// <summary>
        /// Obtain the productivity for that employee
        /// </summary>
        /// <param name="emp"></param>
        /// <returns></returns>
        public Single GetEmployeeProductivity(Employee emp) {
            //base productivity determined by how stable he work on his  task
            Single result = emp.Productivity;
            //some tools could increase his productivity
            result += GetToolsEffect(emp.Position);
            // Tools and internet add to the base before the mood multiplier: base 0.7 plus a 0.16
            // bonus gives 0.86, and Happy turns it into 0.946. Moods not listed leave the value
            // unchanged.
            switch (emp.Mood) {
                case Mood.VeryHappy: result *= 1.2f; break;
                case Mood.Happy: result *= 1.1f; break;
                case Mood.Satisfied: break;
                case Mood.Demotivated: result *= 0.8f; break;
                case Mood.Angry: result *= 0.5f; break;
            }
            return result;
        }

        /// <summary>
        /// Obtain the monthly amount of work(if he works on project) this employee can produce
        /// </summary>
        /// <param name="emp"></param>
        /// <returns></returns>
        public Int32 GetEmployeeMonthlyProduction(Employee emp) {
            Int32 result = 0;
            // Only software engineers produce project work: technical skill 60 at productivity 0.9
            // gives ceil(54) = 54 units; any other position gives 0.
            if (emp.Position == Position.SoftwareEngineer) {
                result = (Int32)Math.Ceiling(emp.TechnicalSkill * GetEmployeeProductivity(emp));
            }
            return result;
        }

        /// <summary>
        /// Obtain the productivity bonus from the tools
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Single GetToolsEffect(Position pos) {
            Single result = 0;
            foreach (Tool t in Tools) {
                // Counts only tools aimed at this position whose development is complete, and
                // several such tools add up.
                if (t.Target == pos && t.Development.Completed == t.Development.Production) {
                    result += t.Efficiency;
                }
            }
            result += InternetFacilityProductivityBonus;
            return result;
        }

        /// <summary>
        /// Count the size of the team which doing some project
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public Int32 GetProjectTeamSize(Project p) {
            // Counts assignments in every role, the manager included.
            Int32 result = 0;
            foreach (Assignment asg in Assignments) {
                if (asg.Project == p) {
                    result += 1;
                }
            }
            return result;
        }

        /// <summary>
        /// Obtain the project manager
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public Assignment GetProjectManager(Project p) {
            // Returns the first manager assignment or null; AssignProjectManager refuses a second
            // one.
            foreach (Assignment asg in Assignments) {
                if (asg.Project == p && asg.Role == Role.ProjectManager) {
                    return asg;
                }
            }
            return null;
        }

        /// <summary>
        /// Obtain the technical team lead
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public Assignment GetProjectTechnicalLead(Project p) {
            foreach (Assignment asg in Assignments) {
                if (asg.Project == p && asg.Role == Role.TechnicalTeamLead) {
                    return asg;
                }
            }
            return null;
        }

        /// <summary>
        /// Obtain the technical team member
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public List<Assignment> GetProjectTechnicalMembers(Project p) {
            // Always returns a new list, empty when the project has no members.
            List<Assignment> result = new List<Assignment>();
            foreach (Assignment asg in Assignments) {
                if (asg.Project == p && asg.Role == Role.TechnicalTeamMember) {
                    result.Add(asg);
                }
            }
            return result;
        }

        /// <summary>
        /// Calculate the monthly production of a project
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public Int32 GetProjectProductivity(Project p) {
            // Without a manager or team lead the project produces nothing. Otherwise lead and
            // member outputs are weighted by dedication and multiplied by the manager's
            // productivity: lead 0.5 × 54 = 27 plus member 0.8 × 40 = 32 give 59, and a manager at
            // 1.1 yields round(64.9) = 65. The manager's own dedication is not used.
            Single amt = 0;
            Assignment pmassignment = GetProjectManager(p);
            if (pmassignment == null) {
                //this project is useless because have no manager
                return 0;
            }
            //a team lead is a must
            Assignment tlassignment = GetProjectTechnicalLead(p);
            if (tlassignment == null) {
                //this project is useless because have no team lead
                return 0;
            }
            amt += (tlassignment.Dedication * GetEmployeeMonthlyProduction(tlassignment.Employee));
            List<Assignment> tmassignments = GetProjectTechnicalMembers(p);
            foreach (Assignment tmem in tmassignments) {
                amt += (tmem.Dedication * GetEmployeeMonthlyProduction(tmem.Employee));
            }
            //the productivity is affected by project manager
            return (Int32)Math.Round(amt * GetEmployeeProductivity(pmassignment.Employee));
        }

        /// <summary>
        /// Assign the project manager
        /// </summary>
        /// <param name="prj"></param>
        /// <param name="emp"></param>
        /// <returns></returns>
        public Assignment AssignProjectManager(Project prj, Employee emp) {
            // Checks run in order and stop at the first failure, whose message is thrown as a
            // plain Exception; on success the new assignment is added and returned. A manager is
            // booked at a fixed 0.2 and is accepted at up to 1.3 occupancy, so may reach 1.5.
            String err = "";
            Assignment result = GetProjectManager(prj);
            if (result == null) {
                if (emp.Position == Position.Manager) {
                    if (emp.ManagementSkill >= prj.ManagementSkillRequirements) {
                        Single occupancy = GetEmployeeOccupancy(emp);
                        if (occupancy <= 1.3f) {
                            //unfortunately, we cannot be sure the employee will be do the whole project
                            //it could be he will do partial project, the project manager can arrange his schedule
                            result = new Assignment(this);
                            result.Employee = emp;
                            result.Dedication = 0.2f;
                            result.Project = prj;
                            result.Role = Role.ProjectManager;
                            Assignments.Add(result);
                        } else {
                            err = err + emp.Name + " is occupied on other projects.";
                        }
                    } else {
                        err = err + emp.Name + " is not capable for the task.";
                    }
                } else {
                    err = err + emp.Name + " is not suitable for the task.";
                }
            } else {
                err = err + "This project already has a Project Manager.";
            }
            if (err == "") {
                return result;
            }
            throw new Exception(err);
        }

        /// <summary>
        /// Assign the project team lead
        /// </summary>
        /// <param name="prj"></param>
        /// <param name="emp"></param>
        /// <returns></returns>
        public Assignment AssignProjectTeamLead(Project prj, Employee emp) {
            String err = "";
            Assignment result = GetProjectTechnicalLead(prj);
            if (result == null) {
                if (emp.Position == Position.SoftwareEngineer) {
                    // An engineer already on this project as a member cannot become its lead.
                    List<Assignment> members = GetProjectTechnicalMembers(prj);
                    Boolean alrdy = false;
                    foreach (Assignment asg in members) {
                        if (asg.Employee == emp) {
                            alrdy = true;
                            break;
                        }
                    }
                    if (!alrdy) {
                        if (emp.TechnicalSkill >= prj.TechnicalSkillRequirements) {
                            Single occupancy = GetEmployeeOccupancy(emp);
                            if (occupancy <= 1.4f) {
                                //unfortunately, we cannot be sure the employee will be do the whole project
                                //it could be he will do partial project, the project manager can arrange his schedule
                                Single newdedi = 1f - occupancy;
                                // The lead takes the free share of a full-time load, kept between
                                // 0.1 and 0.5: occupancy 0.3 leaves 0.7, capped to 0.5, and
                                // occupancy 1.2 gives -0.2, raised to 0.1.
                                if (newdedi < 0f) {
                                    newdedi = 0.1f;
                                }
                                if (newdedi > 0.5f) {
                                    newdedi = 0.5f;
                                }
                                result = new Assignment(this);
                                result.Employee = emp;
                                result.Dedication = newdedi;
                                result.Project = prj;
                                result.Role = Role.TechnicalTeamLead;
                                Assignments.Add(result);
                            } else {
                                err = err + emp.Name + " is occupied on other projects.";
                            }
                        } else {
                            err = err + emp.Name + " is not capable for the task.";
                        }
                    } else {
                        err = err + emp.Name + " is already a team member.";
                    }
                } else {
                    err = err + emp.Name + " is not suitable for the task.";
                }
            } else {
                err = err + "This project already has a Project Technical Team Lead.";
            }
            if (err == "") {
                return result;
            }
            throw new Exception(err);
        }

        /// <summary>
        /// Assign the project technical team member
        /// </summary>
        /// <param name="prj"></param>
        /// <param name="emp"></param>
        /// <returns></returns>
        public Assignment AssignProjectTeamMember(Project prj, Employee emp) {
            String err = "";
            if (emp.Position == Position.SoftwareEngineer) {
                Assignment tlassignment = GetProjectTechnicalLead(prj);
                // The project's lead cannot also be a member; no technical skill requirement is
                // checked for members.
                bool islead = (tlassignment != null) && tlassignment.Employee == emp;
                if (islead) {
                    err = err + emp.Name + " is already the team lead.";
                } else {
                    List<Assignment> members = GetProjectTechnicalMembers(prj);
                    Boolean alrdy = false;
                    foreach (Assignment asg in members) {
                        if (asg.Employee == emp) {
                            alrdy = true;
                            break;
                        }
                    }
                    if (!alrdy) {
                        Single occupancy = GetEmployeeOccupancy(emp);
                        if (occupancy <= 1.4f) {
                            //unfortunately, we cannot be sure the employee will be do the whole project
                            //it could be he will do partial project, the project manager can arrange his schedule
                            Single newdedi = 1f - occupancy;
                            // A member takes the whole free share with no upper cap: occupancy 0.2
                            // gives 0.8, while a fully booked or overbooked engineer gets 0.1.
                            if (newdedi <= 0f) {
                                newdedi = 0.1f;
                            }
                            Assignment result = new Assignment(this);
                            result.Employee = emp;
                            result.Dedication = newdedi;
                            result.Project = prj;
                            result.Role = Role.TechnicalTeamMember;
                            Assignments.Add(result);
                            return result;
                        } else {
                            err = err + emp.Name + " is occupied on other projects.";
                        }
                    } else {
                        err = err + emp.Name + " is already a team member.";
                    }
                }
            } else {
                err = err + emp.Name + " is not suitable for the task.";
            }
            // Reached only on failure, since success returns from inside the checks.
            throw new Exception(err);
        }

        /// <summary>
        /// Save to external file path
        /// </summary>
        /// <param name="path"></param>
        public void Save(String path) {
            // Builds a fresh SavedGame each call: one company row, rows that tie lists to it by
            // ID, then full data rows for each object, written as unindented gzip-compressed XML
            // that replaces any file at path.
            SavedGame ds = new SavedGame();
            SavedGame.CompanyRow cr = ds.Company.NewCompanyRow();
            //company level
            cr.Name = Name;
            cr.Loan = Loan;
            cr.Date = Date;
            cr.BossID = Boss.ID;
            cr.Office = (Int32)Office;
            cr.Internet = (Int32)InternetFacility;
            cr.Version = Version;
            ds.Company.Rows.Add(cr);
            // Ads, assignments and transactions store their own data in rows tied to the company
            // row.
            foreach (HiringAd ha in HiringAds) {
                SavedGame.HiringAdRow har = ds.HiringAd.NewHiringAdRow();
                har.CompanyRow = cr;
                ha.Save(har);
                ds.HiringAd.Rows.Add(har);
            }
            foreach (Assignment asg in Assignments) {
                SavedGame.AssignmentRow asgr = ds.Assignment.NewAssignmentRow();
                asgr.CompanyRow = cr;
                asg.Save(asgr);
                ds.Assignment.Rows.Add(asgr);
            }
            foreach (Transaction tnx in Transactions) {
                SavedGame.TransactionRow tnxr = ds.Transaction.NewTransactionRow();
                tnxr.CompanyRow = cr;
                tnx.Save(tnxr);
                ds.Transaction.Rows.Add(tnxr);
            }
            // Candidates, employees, clients, leads and projects appear twice: here as ID rows
            // under the company row, and below as full data rows that Load finds by those IDs.
            foreach (Employee emp in Candidates) {
                SavedGame.CandidatesRow empr = ds.Candidates.NewCandidatesRow();
                empr.CompanyRow = cr;
                empr.EmployeeID = emp.ID;
                ds.Candidates.Rows.Add(empr);
            }
            foreach (Employee emp in Employees) {
                SavedGame.EmployeesRow empr = ds.Employees.NewEmployeesRow();
                empr.CompanyRow = cr;
                empr.EmployeeID = emp.ID;
                ds.Employees.Rows.Add(empr);
            }
            foreach (Client cn in Clients) {
                SavedGame.ClientsRow cnr = ds.Clients.NewClientsRow();
                cnr.CompanyRow = cr;
                cnr.ClientID = cn.ID;
                ds.Clients.Rows.Add(cnr);
            }
            foreach (Project prj in Leads) {
                SavedGame.LeadsRow prjr = ds.Leads.NewLeadsRow();
                prjr.CompanyRow = cr;
                prjr.ProjectID = prj.ID;
                ds.Leads.Rows.Add(prjr);
            }
            foreach (Project prj in Projects) {
                SavedGame.ProjectsRow prjr = ds.Projects.NewProjectsRow();
                prjr.CompanyRow = cr;
                prjr.ProjectID = prj.ID;
                ds.Projects.Rows.Add(prjr);
            }
            // Tool and product rows are not tied to the company row; Load reads the whole tables.
            foreach (Tool tl in Tools) {
                SavedGame.ToolRow tlr = ds.Tool.NewToolRow();
                tl.Save(tlr);
                ds.Tool.Rows.Add(tlr);
            }
            foreach (Product prd in Products) {
                SavedGame.ProductRow prdr = ds.Product.NewProductRow();
                prd.Save(prdr);
                ds.Product.Rows.Add(prdr);
            }
            foreach (Project prj in Projects) {
                SavedGame.ProjectRow prjr = ds.Project.NewProjectRow();
                prj.Save(prjr);
                ds.Project.Rows.Add(prjr);
            }
            foreach (Project prj in Leads) {
                SavedGame.ProjectRow prjr = ds.Project.NewProjectRow();
                prj.Save(prjr);
                ds.Project.Rows.Add(prjr);
            }
            // A development project already written through Projects is skipped so the project
            // table has one row per ID.
            foreach (Tool tl in Tools) {
                if (!Projects.Contains(tl.Development)) {
                    SavedGame.ProjectRow prjr = ds.Project.NewProjectRow();
                    tl.Development.Save(prjr);
                    ds.Project.Rows.Add(prjr);
                }
            }
            foreach (Product prd in Products) {
                if (!Projects.Contains(prd.Development)) {
                    SavedGame.ProjectRow prjr = ds.Project.NewProjectRow();
                    prd.Development.Save(prjr);
                    ds.Project.Rows.Add(prjr);
                }
            }
            foreach (Client cn in Clients) {
                SavedGame.ClientRow cnr = ds.Client.NewClientRow();
                cn.Save(cnr);
                ds.Client.Rows.Add(cnr);
            }
            // Lead clients already in Clients were written above; only the others are added so
            // Load can find every lead's ClientID.
            foreach (Project prj in Leads) {
                if (!Clients.Contains(prj.Client)) {
                    SavedGame.ClientRow cnr = ds.Client.NewClientRow();
                    prj.Client.Save(cnr);
                    ds.Client.Rows.Add(cnr);
                }
            }
            foreach (Employee emp in Employees) {
                SavedGame.EmployeeRow empr = ds.Employee.NewEmployeeRow();
                emp.Save(empr);
                ds.Employee.Rows.Add(empr);
            }
            foreach (Employee emp in Candidates) {
                SavedGame.EmployeeRow empr = ds.Employee.NewEmployeeRow();
                emp.Save(empr);
                ds.Employee.Rows.Add(empr);
            }
            // Every lead and project's Salesman ID is read here. The Select runs over rows already
            // added, so a salesman written as employee or candidate is not added again.
            List<Project> sold = new List<Project>(Projects);
            sold.AddRange(Leads);
            foreach (Project prj in sold) {
                if (ds.Employee.Select("ID=" + prj.Salesman.ID).Length == 0) {
                    //a salesman who has left still earns the commission on the projects he found
                    SavedGame.EmployeeRow empr = ds.Employee.NewEmployeeRow();
                    prj.Salesman.Save(empr);
                    ds.Employee.Rows.Add(empr);
                }
            }
            System.Xml.XmlWriterSettings xws = new System.Xml.XmlWriterSettings();
            xws.Indent = false;
            xws.NewLineHandling = System.Xml.NewLineHandling.None;
            // The gzip stream is opened with leaveOpen true and the file stream is closed
            // separately; closing the gzip stream writes the remaining compressed data before the
            // file closes.
            using (FileStream fs = File.Create(path)) {
                using (System.IO.Compression.GZipStream dfl = new System.IO.Compression.GZipStream(
                       fs, System.IO.Compression.CompressionMode.Compress, true)) {
                    System.Xml.XmlWriter xmlW = System.Xml.XmlWriter.Create(dfl, xws);
                    ds.WriteXml(xmlW);
                    //close this gzipStream
                    dfl.Close();
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Load from external file path
        /// </summary>
        /// <param name="path"></param>
        public void Load(String path) {
            // Replaces every list from a file written by Save, taking the company from the first
            // company row. Employees load before leads and projects so salesmen can be matched,
            // clients before projects, and projects before tools and products so shared
            // development projects are reused.
            SavedGame ds = new SavedGame();
            FileStream fs = File.Open(path, FileMode.OpenOrCreate);
            using (System.IO.Compression.GZipStream dfl = new System.IO.Compression.GZipStream(
                        fs, System.IO.Compression.CompressionMode.Decompress, true)) {
                // InferTypedSchema fills the typed SavedGame tables from the XML.
                ds.ReadXml(dfl, System.Data.XmlReadMode.InferTypedSchema);
                dfl.Close();
                fs.Close();
            }
            SavedGame.CompanyRow cr = (SavedGame.CompanyRow)ds.Company.Rows[0];
            Name = cr.Name;
            Date = cr.Date;
            loan = cr.Loan;
            InternetFacility = (InternetFacility)cr.Internet;
            office = (Office)cr.Office;
            Employees.Clear();
            // Each ID row is resolved to its full Employee row; an ID without a matching row makes
            // the [0] index throw. If no loaded employee matches BossID, Boss keeps its current
            // object.
            foreach (SavedGame.EmployeesRow empr in ds.Employees.Rows) {
                SavedGame.EmployeeRow emprt = ((SavedGame.EmployeeRow[])ds.Employee.Select("ID=" + empr.EmployeeID))[0];
                Employee emp = new Employee();
                emp.Load(emprt);
                Employees.Add(emp);
                if (emp.ID == cr.BossID) {
                    Boss = emp;
                }
            }
            Candidates.Clear();
            foreach (SavedGame.CandidatesRow empr in ds.Candidates.Rows) {
                SavedGame.EmployeeRow emprt = ((SavedGame.EmployeeRow[])ds.Employee.Select("ID=" + empr.EmployeeID))[0];
                Employee emp = new Employee();
                emp.Load(emprt);
                Candidates.Add(emp);
            }
            Clients.Clear();
            foreach (SavedGame.ClientsRow cn in ds.Clients.Rows) {
                SavedGame.ClientRow cnr = ((SavedGame.ClientRow[])ds.Client.Select("ID=" + cn.ClientID))[0];
                Client client = new Client();
                client.Load(cnr);
                Clients.Add(client);
            }
            Leads.Clear();
            foreach (SavedGame.LeadsRow ld in ds.Leads.Rows) {
                SavedGame.ProjectRow ldr = ((SavedGame.ProjectRow[])ds.Project.Select("ID=" + ld.ProjectID))[0];
                Project prj = new Project();
                prj.Load(ldr);
                // The salesman is shared with Employees when still employed; otherwise the saved
                // row is loaded into the Salesman object the project already holds.
                foreach (Employee emp in Employees) {
                    if (emp.ID == ldr.SalesmanID) {
                        prj.Salesman = emp;
                        break;
                    }
                }
                if (prj.Salesman.ID != ldr.SalesmanID) {
                    SavedGame.EmployeeRow[] empr1 = (SavedGame.EmployeeRow[])ds.Employee.Select("ID=" + ldr.SalesmanID);
                    if (empr1.Length > 0) {
                        prj.Salesman.Load(empr1[0]);
                    }
                }
                // Lead clients are built as new Client objects, so they are separate objects from
                // those in Clients even when IDs match.
                SavedGame.ClientRow[] cnr1 = (SavedGame.ClientRow[])ds.Client.Select("ID=" + ldr.ClientID);
                if (cnr1.Length > 0) {
                    SavedGame.ClientRow cnr = cnr1[0];
                    Client cn = new Client();
                    cn.Load(cnr);
                    prj.Client = cn;
                }
                Leads.Add(prj);
            }
            Projects.Clear();
            foreach (SavedGame.ProjectsRow pn in ds.Projects.Rows) {
                SavedGame.ProjectRow pnr = ((SavedGame.ProjectRow[])ds.Project.Select("ID=" + pn.ProjectID))[0];
                Project prj = new Project();
                prj.Load(pnr);
                foreach (Employee emp in Employees) {
                    if (emp.ID == pnr.SalesmanID) {
                        prj.Salesman = emp;
                        break;
                    }
                }
                if (prj.Salesman.ID != pnr.SalesmanID) {
                    SavedGame.EmployeeRow[] empr1 = (SavedGame.EmployeeRow[])ds.Employee.Select("ID=" + pnr.SalesmanID);
                    if (empr1.Length > 0) {
                        prj.Salesman.Load(empr1[0]);
                    }
                }
                // Project clients, unlike lead clients, are matched by ID to objects already in
                // Clients and so are shared with that list.
                foreach (Client cn in Clients) {
                    if (cn.ID == pnr.ClientID) {
                        prj.Client = cn;
                        break;
                    }
                }
                Projects.Add(prj);
            }
            Tools.Clear();
            foreach (SavedGame.ToolRow tln in ds.Tool.Rows) {
                Tool tl = new Tool();
                tl.Load(tln);
                Boolean found = false;
                // A development project that is also in Projects is shared with it; otherwise it
                // is loaded on its own from the project table, matching how Save wrote it.
                foreach (Project prj in Projects) {
                    if (prj.ID == tln.DevelopmentID) {
                        tl.Development = prj;
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    SavedGame.ProjectRow prjr = ((SavedGame.ProjectRow[])ds.Project.Select("ID=" + tln.DevelopmentID))[0];
                    Project prj = new Project();
                    prj.Load(prjr);
                    tl.Development = prj;
                }
                Tools.Add(tl);
            }
            Products.Clear();
            foreach (SavedGame.ProductRow pdn in ds.Product.Rows) {
                Product prd = new Product();
                prd.Load(pdn);
                Boolean found = false;
                foreach (Project prj in Projects) {
                    if (prj.ID == pdn.DevelopmentID) {
                        prd.Development = prj;
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    SavedGame.ProjectRow prjr = ((SavedGame.ProjectRow[])ds.Project.Select("ID=" + pdn.DevelopmentID))[0];
                    Project prj = new Project();
                    prj.Load(prjr);
                    prd.Development = prj;
                }
                Products.Add(prd);
            }
            // The ledger comes back as written, restoring CashOnHand and the start date MaxLoan
            // uses; the loan principal came from the company row.
            Transactions.Clear();
            foreach (SavedGame.TransactionRow pn in ds.Transaction.Rows) {
                Transaction tnx = new Transaction();
                tnx.Load(pn);
                Transactions.Add(tnx);
            }
            Assignments.Clear();
            foreach (SavedGame.AssignmentRow asgn in ds.Assignment.Rows) {
                // Each assignment is built with this company and filled from its row.
                Assignment asg = new Assignment(this);
                asg.Load(asgn);
                Assignments.Add(asg);
            }
            HiringAds.Clear();
            foreach (SavedGame.HiringAdRow hn in ds.HiringAd.Rows) { 
                HiringAd har = new HiringAd();
                har.Load(hn);
                HiringAds.Add(har);
            }
        }
    }
}
