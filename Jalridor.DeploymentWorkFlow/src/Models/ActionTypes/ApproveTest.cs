/*
 * Step with id 3, returned only for a release in Testing. It leaves the release TestApproved,
 * where Upload becomes available alongside Cancel and FailDeployment.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class ApproveTest : ActionType
    {
        public override int Id
        {
            get { return 3; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.TestApproved; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get
            {
                return new ReleaseStatus[]
                {
                    ReleaseStatus.Testing
                };
            }
        }
    }
}
