/*
 * Step with id 99 that closes a release as Completed from either Deployed or MergedToTrunk, so
 * merging can be skipped. For a Deployed release it is listed after MergeToTrunk (9) and before
 * RollBack (102).
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class Complete : ActionType
    {
        public override int Id
        {
            get { return 99; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.Completed; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get
            {
                return new ReleaseStatus[]
                {
                    ReleaseStatus.Deployed,
                    ReleaseStatus.MergedToTrunk
                };
            }
        }
    }
}
