/*
 * Step with id 7, returned only for a StagingApproved release. It moves the release to Deploying,
 * where CompleteDeployment, Cancel and FailDeployment are returned.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class StartDeployment : ActionType
    {
        public override int Id
        {
            get { return 7; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.Deploying; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get { return new ReleaseStatus[] { ReleaseStatus.StagingApproved }; }
        }
    }
}
