/*
 * Stores releases and their actions in the Release and ReleaseAction tables, using the per-command
 * connections inherited from SqlHelper. Reads map each row with ReleaseDataMapper; GetReleaseById
 * also loads the release's actions, but GetReleases does not. Writes go in two steps: first the
 * Release row, then the action rows, which need the release's Id as ReleaseId. An action's Id
 * shows whether it is stored: zero means not yet saved, and each insert writes the new database id
 * back into the object, so calling UpdateRelease again does not insert the same action twice.
 */
namespace Jalridor.DeploymentWorkFlow.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Data;
    using Jalridor.DeploymentWorkFlow.Models;

    public class SqlReleaseRepository : SqlHelper, IReleaseRepository
    {
        /// <summary>
        /// Falls back to SqlHelper's default connection string.
        /// </summary>
        public SqlReleaseRepository()
        {
        }

        public SqlReleaseRepository(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// The actions are passed as null, so releases from this list carry no action history.
        /// </summary>
        public IList<Release> GetReleases()
        {
            // Every column is selected and read back by name in the mapper, so the table must keep
            // the column names MapReaderToRelease expects.
            const string CommandText = @"
SELECT * FROM Release
ORDER BY Id DESC
";
            // An empty table gives an empty list, not null.
            var releases = new List<Release>();
            using (SqlDataReader reader = GetReader(CommandText))
            {
                while (reader.Read())
                {
                    Release release = ReleaseDataMapper.MapReaderToRelease(
                        reader,
                        null);
                    releases.Add(release);
                }
            }

            return releases;
        }

        public Release GetReleaseById(int id)
        {
            const string queryString = @"
SELECT * FROM Release
WHERE Id = @Id
";
            var parameters = new SqlParameter[]
            {
                new SqlParameter("Id", id)
            };

            using (SqlDataReader reader = GetReader(queryString, parameters))
            {
                // The actions are read over a second connection while this reader is still open.
                if (reader.Read())
                {
                    IEnumerable<ReleaseAction> actions = this.GetActionsByRelease(id);
                    return ReleaseDataMapper.MapReaderToRelease(
                        reader,
                        actions);
                }
            }
            
            // Reached when no row matches, so an unknown id gives null;
            // ReleaseService.UpdateRelease checks for this, AddAction does not.
            return null;
        }

        public void UpdateRelease(Release release)
        {
            // Only the description goes through GetNvarcharParameter, so an empty description is
            // stored as NULL while an empty title is stored as an empty string.
            var parameters = new SqlParameter[] 
            { 
                new SqlParameter("Title", release.Title),
                SqlReleaseRepository.GetNvarcharParameter(
                    "ReleaseDescription", 
                    release.Description),
                new SqlParameter("ReleaseStatus", release.Status),
                new SqlParameter("Id", release.Id)
            };

            const string queryString = @"
UPDATE Release
SET Title = @Title
    , ReleaseDescription = @ReleaseDescription
    , ReleaseStatus = @ReleaseStatus
WHERE Id = @Id
";

            // Each write opens its own connection and no transaction spans them, so if an action
            // insert throws, the new title, description and status are already saved.
            ExecuteNonQuery(queryString, parameters);
            // Only actions with Id 0, not yet stored, get inserted; actions already saved are
            // never updated.
            UpdateActions(release);
        }

        public void AddRelease(Release release)
        {
            // Output parameter that receives the identity from the SET @Id statement; its Value is
            // read only after ExecuteNonQuery has returned.
            var idParameter = new SqlParameter();
            idParameter.ParameterName = "Id";
            idParameter.Direction = ParameterDirection.Output;
            idParameter.DbType = DbType.Int32;
            idParameter.SqlDbType = SqlDbType.Int;
            var parameters = new SqlParameter[] 
            { 
                new SqlParameter("Title", release.Title),
                SqlReleaseRepository.GetNvarcharParameter(
                    "ReleaseDescription", 
                    release.Description),
                new SqlParameter("ReleaseStatus", release.Status),
                idParameter
            };

            // @@IDENTITY can return an identity produced by a trigger rather than this row's.
            const string queryString = @"
INSERT INTO Release
(Title, ReleaseDescription, ReleaseStatus)
VALUES
(@Title, @ReleaseDescription, @ReleaseStatus)

SET @Id = @@IDENTITY
";

            ExecuteNonQuery(queryString, parameters);
            // The new id is written back into the release before its actions are inserted, since
            // every action needs it as ReleaseId.
            release.UpdateId((int)idParameter.Value);
            AddActions(release);
        }

        private void AddActions(Release release)
        {
            // Every action is inserted, whatever its Id, in the order Release.Actions gives them.
            foreach (var action in release.Actions)
            {
                AddAction(release, action);
            }
        }

        /// <summary>
        /// Gives the actions newest first by Id; a release with no actions gives an empty list.
        /// </summary>
        private IEnumerable<ReleaseAction> GetActionsByRelease(int id)
        {
            const string CommandText = @"
SELECT * FROM ReleaseAction
WHERE ReleaseId = @ReleaseId
ORDER BY Id DESC
";

            var actions = new List<ReleaseAction>();
            var parameters = new SqlParameter[]
                {
                    new SqlParameter("ReleaseId", id),
                };

            using (SqlDataReader reader = GetReader(CommandText, parameters))
            {
                while (reader.Read())
                {
                    var releaseAction = ReleaseDataMapper.MapReaderToReleaseAction(
                        reader);
                    actions.Add(releaseAction);
                }
            }

            return actions;
        }

        /// <summary>
        /// Inserts without checking action.Id, so the callers decide what counts as new: AddActions
        /// passes every action, UpdateActions only those with Id 0.
        /// </summary>
        private void AddAction(Release release, ReleaseAction action)
        {
            var idParameter = new SqlParameter();
            idParameter.ParameterName = "Id";
            idParameter.Direction = ParameterDirection.Output;
            idParameter.DbType = DbType.Int32;
            idParameter.SqlDbType = SqlDbType.Int;
            var parameters = new SqlParameter[] 
            { 
                new SqlParameter("ReleaseId", release.Id),
                new SqlParameter("CreatedBy", action.CreatedBy),
                new SqlParameter("ActionType", action.ActionType.Id),
                SqlReleaseRepository.GetNvarcharParameter(
                    "Comment", 
                    action.Comment),
                idParameter
            };

            // Created is not in the column list, so the stored value comes from the database
            // rather than from the action object.
            const string queryString = @"
INSERT INTO ReleaseAction
(ReleaseId, CreatedBy, ActionType, Comment)
VALUES
(@ReleaseId, @CreatedBy, @ActionType, @Comment)

SET @Id = @@IDENTITY
";

            // Opens a separate connection for each action, so a release with three new actions
            // makes three round trips after the release update.
            this.ExecuteNonQuery(queryString, parameters);
            // A non-zero id marks the action as stored, so a later UpdateActions skips it.
            action.UpdateId((int)idParameter.Value);
        }

        private void UpdateActions(Release release)
        {
            foreach (var action in release.Actions)
            {
                if (action.Id == 0)
                {
                    AddAction(release, action);
                }
            }
        }
    }
}
