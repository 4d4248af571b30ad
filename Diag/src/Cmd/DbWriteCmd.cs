/*
 * Each run gets a new SdCmdId that OnExecute can read, and all views queued through Enqueue are
 * committed together in one Realm write transaction after OnExecute returns.
 */
using System.Collections.Generic;
using Diag.Database.Models.DalreLin;
using Diag.Lib;

namespace Diag
{
    /// <summary>
    /// A command that writes to the report's database: what OnExecute queues is stored, in order,
    /// when it returns.
    /// </summary>
    public abstract class DbWriteCmd : Cmd
    {
        private readonly List<SdView> _views = new List<SdView>();

        protected abstract string InitialTitle { get; }
        protected string SdCmdId { get; private set; }

        protected abstract CmdResult OnExecute(UserData userData, Message message);

        protected void Enqueue(SdView view)
        {
            _views.Add(view);
        }

        protected override (Status status, string message) OnRun(UserData userData, Message message)
        {
            SdCmdId = SdGuid.Guid(true);
            // Clearing here stops views queued by an earlier run of the same instance from being
            // written again.
            _views.Clear();
            var result = OnExecute(userData, message);
            using (var realm = userData.DbConfig.GetRealm())
            {
                realm.Write(() => _views.ForEach(realm.Add));
            }
            return (result.Status, result.Message);
        }
    }
}
