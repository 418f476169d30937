/*
 * Job positions that hiring ads and tools target, and the roles held within project assignments.
 */
namespace QuameMex.Engine
{
    public enum Position
    { 
        SoftwareEngineer,
        SalesRepresentative,
        Manager
    }
    public enum Role
    {
        ProjectManager, TechnicalTeamLead, TechnicalTeamMember,
    }
}
