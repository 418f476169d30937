/*
 * Ties one employee to one project with a role and a dedication level, and copies that link to and
 * from a saved-game assignment row. The constructor stores the company and fills Project and
 * Employee with fresh placeholder objects. Load later replaces them with the company's own objects
 * whose IDs match the row, and keeps the placeholders when no ID matches.
 */
using System;
using System.Linq;

namespace QuameMex.Engine
{
    public class Assignment
    {
        private Company company;
        public Project Project;
        public Employee Employee;
        private float dedication;
        public float Dedication
        {
            get
            {
                return dedication;
            }
            set
            {
                dedication = Math.Max(0.1f,value);
                // Dedication is cut by however much the company's reported occupancy for this
                // employee exceeds 1.5. For example, 0.8 with an occupancy of 1.7 becomes 0.6.
                float occupancy = company.GetEmployeeOccupancy(Employee) - 1.5f;
                if (occupancy > 0)
                {
                    dedication = dedication - occupancy;
                }
            }
        }
        public Role Role = Role.TechnicalTeamMember;

        public Assignment(Company com)
        {
            company = com;
            this.Project = new Project();
            this.Employee = new Employee();
        }
        public void Save(SavedGame.AssignmentRow dr)
        {
            dr.Role = (int)Role;
            dr.Dedication = Dedication;
            dr.ProjectID = Project.ID;
            dr.EmployeeID = Employee.ID;
        }
        public void Load(SavedGame.AssignmentRow dr)
        {
            this.Role = (Role)dr.Role;
            this.Dedication = dr.Dedication;
            foreach (Project project in company.Projects)
            {
                if (project.ID == dr.ProjectID)
                {
                    this.Project = project;
                }
            }
            foreach (Employee e in company.Employees)
            {
                if (e.ID == dr.EmployeeID)
                {
                    this.Employee = e;
                }
            }
        }
    }
    
}
