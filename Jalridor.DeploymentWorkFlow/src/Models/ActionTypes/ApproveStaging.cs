/*
 * Step with id 6, returned only for a release in Staging. It leaves the release StagingApproved,
 * from which StartDeployment becomes available.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class ApproveStaging : ActionType
    {
        public override int Id
        {
            get { return 6; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.StagingApproved; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get { return new ReleaseStatus[] { ReleaseStatus.Staging }; }
        }
    }
}
