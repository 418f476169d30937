/*
 * Models one employee: skills, pay, productivity and a tolerance score from which mood is read.
 * The position picks which skill is primary, and that skill drives both the level and the expected
 * salary. Save and Load copy every field to and from a saved-game row. GetRandomEmployee builds a
 * candidate whose salary starts at what his skills are worth.
 */
using System;

namespace QuameMex.Engine
{
    public class Employee
    {
        public long ID;
        public string Name = "";
        public Position Position = Position.SoftwareEngineer;
        public int Salary;
        public float SalesCommissionRate;
        public int PeopleSkill;
        public int TechnicalSkill;
        public int ManagementSkill;
        //base productivity, 1 is 100%
        public float Productivity = 1;
        //drops when the employee is unhappy, resigns at 0; a content employee stays at 10 or more
        public int Tolerence = 50;
        public string Thought = "";

        public Employee()
        {
            // Each new employee gets a fresh ID here; Load replaces it with the saved one.
            this.ID = Pelvafen.Lib.GetUniqueID();
        }

        public Mood Mood
        {
            get
            {
                // Checked from the top down, so 50 gives Happy and 7 gives Demotivated; anything
                // below 5, negatives included, is Angry.
                if (Tolerence >= 75) return Mood.VeryHappy;
                if (Tolerence >= 40) return Mood.Happy;
                if (Tolerence >= 10) return Mood.Satisfied;
                if (Tolerence >= 5) return Mood.Demotivated;
                return Mood.Angry;
            }
        }

        //the skill his position needs most
        public int PrimarySkill
        {
            get
            {
                // Sales representatives rank by people skill, managers by management skill, and
                // every other position by technical skill.
                switch (Position)
                {
                    case Position.SalesRepresentative: return PeopleSkill;
                    case Position.Manager: return ManagementSkill;
                }
                return TechnicalSkill;
            }
        }

        public int Level
        {
            // Integer division: a primary skill of 79 gives level 8, and anything below 10 gives
            // level 1.
            get { return 1 + PrimarySkill / 10; }
        }

        //the monthly salary his skills are worth
        public int GetExpectedSalary()
        {
            // The sum of the two skills other than the primary one. For example, primary 60 with
            // others 20 and 30 gives 500 + 1200 + 250 = 1950.
            int others = PeopleSkill + TechnicalSkill + ManagementSkill - PrimarySkill;
            return 500 + 20 * PrimarySkill + 5 * others;
        }

        public void Save(SavedGame.EmployeeRow dr)
        {
            dr.ID = ID;
            dr.Name = Name;
            // Position is stored as its int value and cast back in Load, so renumbering the enum
            // changes how saved rows load.
            dr.Position = (int)Position;
            dr.Salary = Salary;
            dr.SalesCommissionRate = SalesCommissionRate;
            dr.PeopleSkill = PeopleSkill;
            dr.TechnicalSkill = TechnicalSkill;
            dr.ManagementSkill = ManagementSkill;
            dr.Productivity = Productivity;
            dr.Tolerence = Tolerence;
            dr.Thought = Thought;
        }

        public void Load(SavedGame.EmployeeRow dr)
        {
            // Must copy the same fields as Save; a field added to only one of them is lost across
            // a save and load.
            ID = dr.ID;
            Name = dr.Name;
            Position = (Position)dr.Position;
            Salary = dr.Salary;
            SalesCommissionRate = dr.SalesCommissionRate;
            PeopleSkill = dr.PeopleSkill;
            TechnicalSkill = dr.TechnicalSkill;
            ManagementSkill = dr.ManagementSkill;
            Productivity = dr.Productivity;
            Tolerence = dr.Tolerence;
            Thought = dr.Thought;
        }

        public static Employee GetRandomEmployee(Random random, Position pos)
        {
            string[] first = { "Alex", "Aminah", "Ben", "Chong", "Diana", "Farid", "Grace", "Hafiz", "Irene", "Jason",
                "Kumar", "Lina", "Mei Ling", "Nora", "Omar", "Priya", "Rashid", "Siti", "Tommy", "Wei" };
            string[] last = { "Abdullah", "Chan", "Das", "Ecker", "Fong", "Gomez", "Hassan", "Ibrahim", "Khoo", "Lim",
                "Menon", "Ng", "Ong", "Pillai", "Rahman", "Smith", "Tan", "Wong", "Yap", "Zainal" };
            Employee emp = new Employee();
            emp.Name = first[random.Next(0, first.Length)] + " " + last[random.Next(0, last.Length)];
            emp.Position = pos;
            // Random.Next excludes its upper bound, so these skills run 5 to 49. The primary
            // skill, 20 to 79, then overwrites one of them below.
            emp.PeopleSkill = random.Next(5, 50);
            emp.TechnicalSkill = random.Next(5, 50);
            emp.ManagementSkill = random.Next(5, 50);
            int primary = random.Next(20, 80);
            switch (pos)
            {
                case Position.SalesRepresentative:
                    emp.PeopleSkill = primary;
                    // Only sales representatives get a commission, from 1% to 5%; everyone else
                    // keeps 0.
                    emp.SalesCommissionRate = 0.01f * random.Next(1, 6);
                    break;
                case Position.Manager:
                    emp.ManagementSkill = primary;
                    break;
                default:
                    emp.TechnicalSkill = primary;
                    break;
            }
            emp.Productivity = 0.01f * random.Next(70, 101);
            // Productivity lands between 0.70 and 1.00 and tolerance between 40 and 89, so a new
            // employee starts Happy or VeryHappy.
            emp.Tolerence = random.Next(40, 90);
            emp.Salary = emp.GetExpectedSalary();
            return emp;
        }
    }
}
