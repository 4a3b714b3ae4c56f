/*
 * Step with id 9, returned only for a Deployed release. It leaves the release MergedToTrunk, where
 * only Complete and RollBack are returned.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class MergeToTrunk : ActionType
    {
        public override int Id
        {
            get { return 9; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.MergedToTrunk; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get { return new ReleaseStatus[] { ReleaseStatus.Deployed }; }
        }
    }
}
