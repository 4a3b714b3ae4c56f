/*
 * Models the release workflow as a fixed set of step classes. Each class has a numeric Id, the
 * status it leaves a release in and the statuses it can be taken from. One instance of each class
 * lives in a lazily built shared list, and the static properties, Construct and
 * GetActionTypesForStatus all return instances from that list. Display name, description and
 * recipients come from the class name, the last two through settings keyed on it.
 */
namespace Jalridor.DeploymentWorkFlow.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Jalridor.DeploymentWorkFlow.Infrastructure;
    using Jalridor.DeploymentWorkFlow.Models.ActionTypes;

    public abstract class ActionType
    {
        /// <summary>
        /// Filled in lazily without a lock, so two threads that arrive first can each build their
        /// own list; a list is only published once it is full.
        /// </summary>
        private static IList<ActionType> actionTypeList;

        public static ActionType Create
        {
            get { return OfType<Create>(); }
        }

        public static ActionType ApproveTest
        {
            get { return OfType<ApproveTest>(); }
        }

        public static ActionType SendToTest
        {
            get { return OfType<SendToTest>(); }
        }

        public static ActionType Upload
        {
            get { return OfType<Upload>(); }
        }

        public static ActionType PutOnStaging
        {
            get { return OfType<PutOnStaging>(); }
        }

        public static ActionType ApproveStaging
        {
            get { return OfType<ApproveStaging>(); }
        }

        public static ActionType StartDeployment
        {
            get { return OfType<StartDeployment>(); }
        }

        public static ActionType CompleteDeployment
        {
            get { return OfType<CompleteDeployment>(); }
        }

        public static ActionType MergeToTrunk
        {
            get { return OfType<MergeToTrunk>(); }
        }

        public static ActionType Complete
        {
            get { return OfType<Complete>(); }
        }

        public static ActionType FailDeployment
        {
            get { return OfType<FailDeployment>(); }
        }

        public static ActionType Cancel
        {
            get { return OfType<Cancel>(); }
        }

        public static ActionType RollBack
        {
            get { return OfType<RollBack>(); }
        }

        public static ActionType None
        {
            get { return OfType<None>(); }
        }

        /// <summary>
        /// Holds the runtime class name, such as "ApproveStaging". It also forms the setting keys
        /// read by Description and EmailRecipients.
        /// </summary>
        public string Key
        {
            get { return this.GetType().Name; }
        }

        public string Name
        {
            get
            {
                string name = this.Key;
                // Each capital letter is replaced by a space and its lower-case form, then the
                // leading space is trimmed, so "CompleteDeployment" becomes "complete deployment".
                // Inserted letters are lower case, so later passes never touch them again.
                string upperCase = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                for (int i = 0; i <= upperCase.Length - 1; i++)
                {
                    string letter = upperCase.Substring(i, 1);
                    name = name.Replace(
                        letter,
                        " " + letter.ToLowerInvariant());
                }

                return name.Trim();
            }
        }

        /// <summary>
        /// Only None keeps the base value 0, and every listed type has a distinct Id. Construct
        /// relies on this because SingleOrDefault would throw on a duplicate.
        /// </summary>
        public virtual int Id
        {
            get { return 0; }
        }

        public string Description
        {
            get 
            {
                return ConfigurationUtility.GetValue("Description" + this.Key);
            }
        }

        /// <summary>
        /// Reads the setting named "Emails" plus Key, for example EmailsUpload, as a comma- or
        /// semicolon-separated list.
        /// </summary>
        public IEnumerable<string> EmailRecipients
        {
            get
            {
                return ConfigurationUtility.GetValues("Emails" + Key);
            }
        }

        public virtual ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.None; }
        }

        /// <summary>
        /// Empty by default, so a type that does not override it, like Create or None, is never
        /// returned by GetActionTypesForStatus.
        /// </summary>
        protected virtual IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get { return new List<ReleaseStatus>(); }
        }

        private static IEnumerable<ActionType> ActionTypeList
        {
            get
            {
                if (actionTypeList == null)
                {
                    // Holds one instance of each of the fourteen subclasses. A new subclass must
                    // be added here, or its static property returns null and Construct rejects its
                    // id.
                    var list = new List<ActionType>();
                    list.Add(new ApproveStaging());
                    list.Add(new ApproveTest());
                    list.Add(new Cancel());
                    list.Add(new Complete());
                    list.Add(new CompleteDeployment());
                    list.Add(new Create());
                    list.Add(new FailDeployment());
                    list.Add(new MergeToTrunk());
                    list.Add(new None());
                    list.Add(new PutOnStaging());
                    list.Add(new RollBack());
                    list.Add(new SendToTest());
                    list.Add(new StartDeployment());
                    list.Add(new Upload());
                    actionTypeList = list;
                }

                return actionTypeList;
            }
        }

        /// <summary>
        /// Maps a stored id back to the shared instance: 0 gives None, and an id that no listed
        /// type has throws ArgumentOutOfRangeException.
        /// </summary>
        public static ActionType Construct(int id)
        {
            ActionType actionType = ActionType.ActionTypeList.SingleOrDefault(
                t => t.Id == id);
            if (actionType == null || actionType.Id != id)
            {
                throw new ArgumentOutOfRangeException("id");
            }

            return actionType;
        }

        public static IEnumerable<ActionType> GetActionTypesForStatus(
            ReleaseStatus status)
        {
            // Sorting by Id puts the regular steps first: for Created the result is SendToTest
            // (2), FailDeployment (100), Cancel (101).
            return ActionType.ActionTypeList
                .Where(t => t.AppliesToStatus(status))
                .OrderBy(at => at.Id);
        }

        protected bool AppliesToStatus(ReleaseStatus status)
        {
            return this.StatusesToApplyTo.Contains(status);
        }

        /// <summary>
        /// Matches the exact runtime type, so a subclass of a listed type would not match. It
        /// returns null when T is not in the list.
        /// </summary>
        private static ActionType OfType<T>()
        {
            return ActionType.ActionTypeList.SingleOrDefault(
                t => t.GetType() == typeof(T));
        }
    }
}
