/*
 * Models a productivity tool aimed at one position, with an efficiency, a name and a development
 * project that builds it. GetRandomTool picks the efficiency and target, asks GetRandomToolName
 * for a name not yet used in the supplied list, and derives the development project's skill
 * requirements and production from the efficiency. Save writes the tool's fields together with the
 * ID of its development project.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuameMex.Engine
{
    public class Tool
    {
        public float Efficiency;
        public Project Development;
        public string Name = "";
        public Position Target = Position.Manager;

        /// <summary>
        /// A placeholder project means Development is already set on a new tool, so Save can read
        /// its ID before a real project is assigned.
        /// </summary>
        public Tool()
        {
            Development = new Project();    
        }
        public void Save(SavedGame.ToolRow dr)
        {
            dr.Name = Name;
            dr.Efficiency = Efficiency;
            dr.Target = (int)Target;
            dr.DevelopmentID = Development.ID;
        }
        public void Load(SavedGame.ToolRow dr)
        {
            Name = dr.Name;
            Efficiency = dr.Efficiency;
            Target = (Position)dr.Target;
           
        }
        /// <summary>
        /// Counts existing tools per target. Once that target's count reaches the size of its name
        /// list, it returns a fixed FULL name. Otherwise it draws a random name plus " Tool" and
        /// calls itself again if that name is taken. Each retry draws afresh, so the number of
        /// attempts varies.
        /// </summary>
        private static string GetRandomToolName(Random random, Position pos, List<Tool> tools)
        {
            string[] manager_tools = new String[]{
                 "Cardboard Checklist" ,"Risky Project" ,"Business Engine Network" ,"Bricsnet ProjectCenter" ,"NUCLEUS" ,
                 "speeDEV" ,"Cost Xpert" ,"MindJet" ,"Tampier" ,"IdeaWeaver" ,
                 "iTeamWork" ,"@View" ,"IT SquareWork" ,"NexPrise" ,"PlanPack" ,
                 "Project Steering" ,"Project Desk" ,"M Project" ,"Power BizSoft" };

            string[] engineer_tools = new String[]{"Revision Control - Bazaar" ,"Revision Control - Bitkeeper" ,"Revision Control - CVS" ,"Revision Control - Tortoise" ,"Revision Control - SVN",
            "Interface Generator - Swig" ,"Build Tools - Make" ,"Build Tools - AutoMake" ,"Build Tools - Ant",
            "Build Tools - sCon" ,"Static Code Analysis - lint" ,"Static Code Analysis - Splint",
            "Parser Generator - Lex" ,"Parser Generator - Yacc" ,"Parser Generator - Parsec",
            "Debuggers - gdb" ,"Debugger - GNU Binutils" ,"Debugger - valgrind" ,"Doxygen" ,"help2man",
            "POD" ,"Javadoc" ,"Pydoc/Epydoc"};

            string[] sales_tools = new String[]{
                 "Sample Annual Sales and Support Plan " ,"Assistant Area Sales Manager Commission Agreement " ,"Buyer Motivation Guide" ,"Commercial Sales Practices Summary " ,"Company Passion for its Product " ,
                 "Sample Competitive Product Tables " ,"Computer Reseller Definitions " ,"Cross Functional Large Account Support Process Map " ,"Sample Daily Sales Metrics " ,"Director of Channel Sales Commission Agreement " ,
                 "Electronic Data Interchange " ,"Large Account Opportunity Form " ,"Maintenance Renewal Rep Commission Agreement " ,"Monthly Sales Operations Report " ,"OEM Sales Rep Commission Agreement " ,
                 "Sales Competitive Overview Plan Example " ,"Sales Manager Business Unit Commission Agreement " ,"Senior Account Rep Commission Agreement " ,"SI Account Manager Commission Agreement " ,"Territory Sales Rep Commission Agreement " ,
                 "VAR Account Manager Commission Agreement " ,"Distributor Agreement " ,"Sample Commission Plan " ,"Variable Compensation Plan " ,"Account Qualification Process " };
            int manager_tool_count = 0;
            int engineer_tool_count = 0;
            int sales_tool_count = 0;
            // Any target other than Manager or SalesRepresentative counts as an engineer tool,
            // matching the switch's default branch below.
            foreach (Tool t in tools)
            {
                if (t.Target == Position.Manager)
                {
                    manager_tool_count++;
                }
                else if (t.Target == Position.SalesRepresentative)
                {
                    sales_tool_count++;
                }
                else
                {
                    engineer_tool_count++;
                }
            }
            String toolname = "";
            switch (pos)
            {
                case Position.Manager:
                    // The lists hold 19 manager, 25 sales and 23 engineer names. Once that many
                    // tools with this target exist, the marker name is returned instead of drawing
                    // again.
                    if (manager_tool_count >= manager_tools.Length)
                    {
                        toolname = "Manager Tool FULL";
                    }
                    else
                    {
                        // The " Tool" suffix is added before the existence check, so only existing
                        // names with the same suffix count as a match.
                        toolname = manager_tools[random.Next(0, manager_tools.Length)] + " Tool";
                        if (IsToolExist(toolname, tools))
                        {
                            return GetRandomToolName(random, pos, tools);
                        }
                    }
                    break;


                    case Position.SalesRepresentative:
                    if (sales_tool_count >= sales_tools.Length)
                    {
                        toolname = "Sales Rep Tool FULL";
                    }
                    else
                    {
                        toolname = sales_tools[random.Next(0, sales_tools.Length)] + " Tool";
                        if (IsToolExist(toolname, tools))
                        {
                            return GetRandomToolName(random, pos, tools);
                        }
                    }
                    break;
                default:
                    if (engineer_tool_count >= engineer_tools.Length)
                    {
                        toolname = "Engineer Tool FULL";
                    }
                    else
                    {
                        toolname = engineer_tools[random.Next(0, engineer_tools.Length)] + " Tool";
                        if (IsToolExist(toolname, tools))
                        {
                            return GetRandomToolName(random, pos, tools);
                        }
                    }
                    break;
            }
            return toolname;
          
        }
        /// <summary>
        /// Uses string equality, so a match must be exact and case-sensitive; an empty list returns
        /// false.
        /// </summary>
        private static bool IsToolExist(String toolname, List<Tool> tools)
        {
            foreach (Tool tool in tools)
            {
                if (toolname == tool.Name)
                {
                    return true;
                }
            }
            return false;
        }
        public static Tool GetRandomTool(Random random, List<Tool> tools)
        {

            Tool tool = new Tool();
            // random.Next(50, 150) gives 50 to 149, so efficiency runs from 0.050 to 0.149.
            tool.Efficiency = 0.001f * random.Next(50, 150);
            // random.Next(1, 30) returns 1 to 29: 10 values pick Manager, 10 pick
            // SalesRepresentative and 9 pick SoftwareEngineer.
            int rv = random.Next(1,30);
            if (rv <= 10)
            {
                tool.Target = Position.Manager;
            }
            else if(rv <= 20)
            {
                tool.Target = Position.SalesRepresentative;
            }
            else
            {
                tool.Target = Position.SoftwareEngineer;
            }
            // The name is chosen after the target because both the name pool and the FULL check
            // depend on it.
            tool.Name = GetRandomToolName(random, tool.Target, tools);
            Project project = new Project();
            project.Name = "Dev: " + tool.Name;

            // Scales efficiency into a requirement base. For example, 0.09 / 0.15 * 100 = 60,
            // minus 15 gives 45, so requirements are drawn from 45 to 74. At 0.149 the base is 84
            // and max is capped at 100, giving 84 to 99.
            int diff = (int)Math.Round(tool.Efficiency / 0.15f * 100) - 15;
            int min = Math.Max(1, diff);
            int max = Math.Min(100, min + 30);

            project.PeopleSkillRequirements = 0;
            project.TechnicalSkillRequirements = random.Next(min, max);
            project.ManagementSkillRequirements = random.Next(min, max);
            // Production is the technical requirement times 2 to 9, so larger requirements mean
            // more work.
            project.Production = project.TechnicalSkillRequirements * random.Next(2, 10);

            // A MaxValue deadline gives the development project no practical due date; it starts
            // uncompleted and with zero value.
            project.DeadLine = DateTime.MaxValue;
            project.Completed = 0;
            project.ProjectValue = 0;
            tool.Development = project;
            return tool;
        }
    }
}
