/*
 * Models a sellable product with a name, a price, a demand fraction and a development project, and
 * derives a smaller implementation project from that development. GetRandomProduct makes a product
 * whose name is not already in the given list, then sizes its development skill needs from the
 * price. Save writes the development's ID to the row, but Load leaves Development as the empty
 * Project the constructor made.
 */
using System;
using System.Collections.Generic;

namespace QuameMex.Engine
{
	public class Product
	{
		public string Name="";
		public int RetailPrice;
		public float Demand;

		public Project Development;

		public Product() { Development = new Project(); }

		public Project GetImplementationProject(DateTime dt)
		{
			Project p = new Project();
			p.Name = "Imp: " + Name;
			p.PeopleSkillRequirements = Development.PeopleSkillRequirements;
			// Keeps the people need and halves the technical and management needs, rounded.
			p.TechnicalSkillRequirements = (int)Math.Round(0.5f * Development.TechnicalSkillRequirements);
			p.ManagementSkillRequirements = (int)Math.Round(0.5f * Development.ManagementSkillRequirements);
			p.Production = (int)Math.Round(0.03f * Development.Production);
			// The deadline is ceil(0.025 × Production) months after dt; development Production
			// 2000 gives 60, so 2 months.
			p.DeadLine = dt.AddMonths( (int)Math.Ceiling(0.025f * p.Production) );
			p.Completed = 0;
			p.ProjectValue = RetailPrice;
			return p;
		}
		public void Save(SavedGame.ProductRow dr)
		{
			dr.Name = Name;
			dr.RetailPrice = RetailPrice;
			dr.Demand = Demand;
			dr.DevelopmentID = Development.ID;
		}

		public void Load(SavedGame.ProductRow dr)
		{
			Name = dr.Name;
			RetailPrice = dr.RetailPrice;
			Demand = dr.Demand;
		}


		private static string GetRandomProductName(Random random, List<Product> products)
		{
			string[] names = {"QReport","Touch n Punch","Trading Management System","MyKad DynaForm",
				"MyKad FrontDesk","MyKad Reader","SMS Gateway","QBar","CE Explorer","IM Component","FlowChart Component",
				"Sales Force Automation System","SMS Broadcasting Solution","MLM System","Smart Manager","Smart Visitor",
				"Smart Meeting","E-Commerce Website","Content Management System","Contract Management System","Inventory System",
				"POS","QAccount System","Word Processor","Spreadsheet Processor","Presentation Processor","DataStore Power",
				"Q Operating System","QLite Editor","QFinance Caculate","Messenger Now","Phototool","FlashLite","DiamondReport",
				"Filebilla","BuggieBugs","iIventory","PCWherever"};
			string name = names[random.Next(0, names.Length)];
			// Once the list holds at least as many products as there are names, a placeholder is
			// returned instead of retrying.
			if( products.Count >= names.Length ) { return "Product Name FULL"; }
			foreach (Product p in products)
			{
				// A name already in use triggers a fresh recursive pick.
				if (p.Name == name) { return GetRandomProductName(random, products); }
			}
			return name;
		}


		public static Product GetRandomProduct(Random random, List<Product> Products)
		{
			Product p = new Product();
			p.Name = GetRandomProductName(random, Products);
			p.RetailPrice = random.Next(10000, 100000);
			// Demand falls between 0.05 and 0.49.
			p.Demand = 0.01f*random.Next(5, 50);

			p.Development = new Project();
			p.Development.Name = "Dev: " + p.Name;
			// A price of 45000 gives min 30 and max 60, so the needs below fall in 30..59, since
			// Next excludes its upper bound.
			int minSkills = Math.Max(1,(int)Math.Round(p.RetailPrice/100000.0f*100)-15);
			int maxSkills = Math.Min(100, minSkills+30);
			p.Development.PeopleSkillRequirements = random.Next(30, 80);
			p.Development.TechnicalSkillRequirements = random.Next(minSkills, maxSkills);
			p.Development.ManagementSkillRequirements = random.Next(minSkills, maxSkills);
			// Production is the technical need times 20 to 29.
			p.Development.Production = p.Development.TechnicalSkillRequirements * random.Next(20, 30);
			p.Development.DeadLine = DateTime.MaxValue;
			p.Development.Completed = 0;
			p.Development.ProjectValue = 0;
		
			return p;
		}
	}
}
