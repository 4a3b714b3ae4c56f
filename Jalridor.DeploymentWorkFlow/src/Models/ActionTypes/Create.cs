/*
 * Id 1, resulting in Created; it applies to no status, so GetActionTypesForStatus never lists it.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    public class Create : ActionType
    {
        public override int Id
        {
            get { return 1; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.Created; }
        }
    }
}
