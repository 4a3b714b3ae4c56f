namespace Jalridor.DeploymentWorkFlow.Models
{
    /// <summary>
    /// Stored as its int value in the ReleaseStatus column.
    /// </summary>
    public enum ReleaseStatus
    {
        None,
        Created,
        Testing,
        TestApproved,
        Uploaded,
        Staging,
        StagingApproved,
        Deploying,
        Deployed,
        MergedToTrunk,
        Completed,
        Failed,
        Canceled,
        RolledBack
    }
}
