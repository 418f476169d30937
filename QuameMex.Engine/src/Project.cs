/*
 * Models a sellable project and copies it to and from a saved-game row. GetRandomProject builds a
 * new one from a skill level and a start date: it draws skill needs, then derives the work amount
 * from the people skill need, the deadline from the work amount, and the price from the work
 * amount. Completed is capped by Production, so Production must be set first.
 */
using System;
namespace QuameMex.Engine
{
	public class Project
	{
		public long ID;

		public string Name="";
		public int TechnicalSkillRequirements=0;
		public int PeopleSkillRequirements=0;
		public int ManagementSkillRequirements=0;
		public int ProjectValue=0;
		public int Production=0;
		/// <summary>
		/// Backing value for Completed; it never exceeds Production once set through the property.
		/// </summary>
		private int completed=0;
		public float Commission=0;
		public DateTime DeadLine=DateTime.Today;
		public Employee Salesman;
		public Client Client;
		public int Completed
		{
			get { return completed;}
			// Values above Production are cut down to it, so progress can overshoot without going
			// past done.
			set { completed=Math.Min(value,Production);}
		}

		public Project()
		{
			this.ID= Pelvafen.Lib.GetUniqueID();
			this.Client = new Client();
			this.Salesman=new Employee() ;
		
		}


		public void Save(SavedGame.ProjectRow dr)
		{
			dr.ID=ID;
			dr.Name=this.Name;
			dr.TechnicalSkill=this.TechnicalSkillRequirements;
			dr.PeopleSkill=this.PeopleSkillRequirements;
			dr.ManagementSkill =this.ManagementSkillRequirements;
			dr.ProjectValue=this.ProjectValue;
			dr.Production=this.Production;
			dr.Completed=this.Completed;
			dr.Commission=this.Commission;
			dr.DeadLine=this.DeadLine;
			// Only the IDs of the salesman and client are written, so both must be non-null; the
			// constructor supplies default objects.
			dr.SalesmanID =this.Salesman.ID;
			dr.ClientID =this.Client.ID;

		}
		public void Load(SavedGame.ProjectRow dr)
		{
			ID=dr.ID;
			this.Name=dr.Name;
			this.TechnicalSkillRequirements=dr.TechnicalSkill;
			this.PeopleSkillRequirements=dr.PeopleSkill;
			this.ManagementSkillRequirements=dr.ManagementSkill;
			this.ProjectValue=dr.ProjectValue;
			this.Production=dr.Production;
			// Must follow the Production assignment, or the clamp in Completed would use the old
			// Production.
			this.Completed=dr.Completed;
			this.Commission=dr.Commission;
			this.DeadLine=dr.DeadLine;


		}
		static string GetRandomProjectName(Random random)
		{
			string[] type ={ "Development",
						  "Deployment",
						  "Implementation",
						   "Design",
						   "Analysis",
						   "Training",
						   "Enhancement",
						   "Modeling"};

			string[] app={ "Human Resource" ,
						 "Finance",
						 "Waste",
						 "Information Technology" ,
						 "Administration" ,
						 "MyKad",
						 "Process",
						 "Workflow",
						 "Visitor",
						 "Booking",
						 "Purchasing",
						 "Procurement",
						 "Multimedia"};
			string[] tech ={ "Software",
						"System",
						 "Solution",
						 "Software"};
						 

		
				// Joins three random picks into a name shaped like "Design of Finance Management
				// System".
				return type[random.Next(0,type.Length-1)] +
						" of " + 
						app[random.Next(0,app.Length-1)] +
						" Management " +
						tech[random.Next(0,tech.Length-1)];

		}
		public static Project GetRandomProject (Random random, int pplSkill, DateTime dt)
		{
			Project po=new Project();
			po.Name=Project.GetRandomProjectName(random);
			// With pplSkill 50 each requirement falls in 20 to 49, since Random.Next excludes its
			// upper bound; a pplSkill below 1 makes the minimum exceed the maximum and Next
			// throws.
			int minpplSkill=Math.Max(1,pplSkill-30);
			int maxpplSkill =pplSkill;
            
			po.PeopleSkillRequirements=random.Next(minpplSkill,maxpplSkill);
			po.TechnicalSkillRequirements=random.Next(minpplSkill,maxpplSkill);
			po.ManagementSkillRequirements=random.Next(minpplSkill,maxpplSkill);
			// Work amount is the people skill need times 2 to 9.
			po.Production=po.PeopleSkillRequirements*random.Next(2,10);
            // Months to add equal Production times 0.010 to 0.039, rounded up; for example
            // Production 200 with a draw of 25 gives 5 months.
            po.DeadLine=dt.AddMonths(
				(int)System.Math.Ceiling(
				((random.Next(10,40)/1000f	)*po.Production)))
				;
			po.Completed=0;
			int min = 1000;
			int	max = 2000;
			// j runs 1 to 249, so the bands are taken in proportion 99, 50, 50, 25 and 25 out of
			// 249.
			int j = random.Next(1, 250);
			if (j<100)
			{
				min = 1200;
				max = 1400;
			}
            else if (j < 150)
            {
                min = 1100;
                max = 1200;
            }
            else if (j < 200)
            {
                min = 1400;
                max = 1800;
            }
			else if (j < 225)
			{
				min = 1000;
				max = 1100;
			}
				           
			else
            {
				min = 1800;
				max = 2500;
            } 
			// The draw divided by 1000 is a price multiplier; Production 200 with a draw of 1300
			// gives 1.3 × 200 × 300 = 78000.
			po.ProjectValue=(int)Math.Round(((random.Next(min,max)/1000f)*po.Production*300));
			return po; 

		}
		
	
	}
}
