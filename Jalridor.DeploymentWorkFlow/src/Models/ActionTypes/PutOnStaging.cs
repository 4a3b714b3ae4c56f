/*
 * Step with id 5, returned only for an Uploaded release. It moves the release to Staging, where
 * ApproveStaging, Cancel and FailDeployment are returned.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class PutOnStaging : ActionType
    {
        public override int Id
        {
            get { return 5; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.Staging; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get { return new ReleaseStatus[] { ReleaseStatus.Uploaded }; }
        }
    }
}
