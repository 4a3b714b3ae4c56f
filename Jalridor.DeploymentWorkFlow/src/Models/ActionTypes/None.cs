/*
 * Keeps every base default: id 0, status None, no applicable statuses.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    public class None : ActionType
    {
    }
}
