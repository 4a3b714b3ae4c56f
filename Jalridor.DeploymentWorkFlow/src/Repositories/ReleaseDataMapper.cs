/*
 * Turns the row a SqlDataReader is currently on into a Release or a ReleaseAction. Neither method
 * calls Read, so the caller must have moved the reader onto a row and kept it open.
 */
namespace Jalridor.DeploymentWorkFlow.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using Jalridor.DeploymentWorkFlow.Models;

    public static class ReleaseDataMapper
    {
        public static Release MapReaderToRelease(
            SqlDataReader reader,
            IEnumerable<ReleaseAction> actions)
        {
            // The casts need non-null columns of exactly these types; only the description goes
            // through SqlHelper.GetValue, which turns DBNull into null.
            return new Release(
                (int)reader["Id"],
                (DateTime)reader["Created"],
                (string)reader["Title"],
                SqlHelper.GetValue(reader["ReleaseDescription"]),
                (ReleaseStatus)reader["ReleaseStatus"],
                actions);
        }

        public static ReleaseAction MapReaderToReleaseAction(
            SqlDataReader reader)
        {
            // The stored ActionType number goes through ActionType.Construct, so a number that
            // matches no known type throws ArgumentOutOfRangeException, and 0 gives None.
            return new ReleaseAction(
                    (int)reader["Id"],
                    (DateTime)reader["Created"],
                    ActionType.Construct((int)reader["ActionType"]),
                    SqlHelper.GetValue(reader["Comment"]),
                    (string)reader["CreatedBy"]);
        }
    }
}
