/*
 * Holds a release and its history of actions. AddAction appends an action and moves Status to that
 * action type's resulting status, so after each call the status follows the last action added. Id,
 * title and description change only through the update methods.
 */
namespace Jalridor.DeploymentWorkFlow.Models
{
    using System;
    using System.Collections.Generic;

    public class Release
    {
        private List<ReleaseAction> actions;

        /// <summary>
        /// Null actions, as GetReleases passes them, give an empty history.
        /// </summary>
        public Release(
            int id,
            DateTime created,
            string title,
            string description,
            ReleaseStatus status,
            IEnumerable<ReleaseAction> actions)
        {
            this.Id = id;
            this.Created = created;
            this.Title = title;
            this.Description = description;
            this.Status = status;
            // The given sequence is copied into a new list, so later changes to the caller's
            // collection leave this history as it was.
            this.actions = new List<ReleaseAction>(actions ?? new ReleaseAction[0]);
        }

        public int Id { get; private set; }

        public DateTime Created { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public ReleaseStatus Status { get; private set; }

        public IEnumerable<ReleaseAction> Actions
        {
            get { return actions; }
        }

        public void AddAction(ReleaseAction action)
        {
            actions.Add(action);
            // For example, Create gives Created and a following SendToTest gives Testing, as
            // ActionTypeTests checks.
            this.Status = action.ActionType.ResultingStatus;
        }

        public void UpdateTitleAndDescription(string title, string description)
        {
            this.Title = title;
            this.Description = description;
        }

        public void UpdateId(int id)
        {
            // Id keeps the value passed to the constructor until it is set here.
            this.Id = id;
        }
    }
}
