/*
 * Describes one step in a release's history: its type, comment, author and time. The Id is filled
 * in later through UpdateId. Recipients and the displayed name come from the action type, and
 * ToString renders the line shown as history.
 */
namespace Jalridor.DeploymentWorkFlow.Models
{
    using System;
    using System.Collections.Generic;
    using Jalridor.DeploymentWorkFlow.Infrastructure;

    public class ReleaseAction
    {
        public ReleaseAction(
            int id,
            DateTime created,
            ActionType actionType,
            string comment,
            string createdBy)
        {
            this.Id = id;
            this.Created = created;
            this.ActionType = actionType;
            this.Comment = comment;
            this.CreatedBy = createdBy;
        }

        /// <summary>
        /// Zero until the action is stored.
        /// </summary>
        public int Id { get; private set; }

        public DateTime Created { get; private set; }

        public ActionType ActionType { get; private set; }

        public string Comment { get; private set; }

        public string CreatedBy { get; private set; }

        public IEnumerable<string> EmailRecipients
        {
            // Recipients belong to the action type, so every action of one type notifies the same
            // addresses.
            get { return ActionType.EmailRecipients; }
        }

        public void UpdateId(int id)
        {
            this.Id = id;
        }

        /// <summary>
        /// One line of the release's history: when, what and by whom.
        /// </summary>
        public override string ToString()
        {
            // Minutes precision on a 24-hour clock, formatted without regard to the current
            // culture.
            return StringUtility.FormatInvariant(
                "{0:yyyy-MM-dd HH:mm}: {1} by {2}",
                Created,
                ActionType.Name,
                CreatedBy);
        }
    }
}
