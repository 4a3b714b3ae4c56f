/*
 * Step with id 8, returned only while a release is Deploying. It leaves the release Deployed,
 * where MergeToTrunk, Complete and RollBack become available.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class CompleteDeployment : ActionType
    {
        public override int Id
        {
            get { return 8; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.Deployed; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get { return new ReleaseStatus[] { ReleaseStatus.Deploying }; }
        }
    }
}
