/*
 * Declares no members, so its instances carry no data.
 */
namespace AppBussinessEntities.Model
{
    public class SharepointDepartmentListResponse
    {   
    }
}
