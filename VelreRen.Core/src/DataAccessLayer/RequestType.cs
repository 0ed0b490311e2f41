/*
 * Names requisition API resources; ServiceManager uses a member's name as a URL segment.
 */
namespace DataAccessLayer
{
    public enum RequestType
    {
        requisitions,
        organizations,
        jobfields,
        relationshiplengths
    }
}
