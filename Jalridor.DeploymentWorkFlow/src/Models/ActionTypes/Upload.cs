/*
 * Step with id 4, returned only for a TestApproved release. It moves the release to Uploaded,
 * where PutOnStaging, Cancel and FailDeployment are returned.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class Upload : ActionType
    {
        public override int Id
        {
            get { return 4; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.Uploaded; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get { return new ReleaseStatus[] { ReleaseStatus.TestApproved }; }
        }
    }
}
