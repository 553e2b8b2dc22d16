// The staff push of SEND_USERS and of the dynamic changes (no part holds this class): each user of
// the core's directory becomes a cabinet owner (SprConverter); a command is made only where the
// cabinet's record differs, and owners no user stands for are deleted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CSharpRunUtils;
using JaldeRen;
using safekey.run.Contracts.Transport;
using safekey.run.Protocol.Impl;

namespace safekey.run.Transport
{
    internal static class SprBuilder
    {
        internal static async Task<IEnumerable<IAsyncCommand<bool>>> BuildCommandsAsync(IServiceDataProvider provider, bool force)
        {
            var users = SprParser.Get().IntellectUsers;
            var commands = new List<IAsyncCommand<bool>>();
            foreach (var user in users)
                commands.Add(await BuildCommandAsync(provider, user.Key, user.Value, force));
            foreach (var owner in await provider.GetOwnersAsync())
                if (!users.ContainsKey(owner.Id))
                    commands.Add(new OwnerCommand(provider, owner.Id, true, null));
            return commands.Where(c => c != null).ToList();
        }

        /// <summary>Null when the cabinet already holds the user as it should (or holds no owner for a user it shouldn't).</summary>
        internal static async Task<IAsyncCommand<bool>> BuildCommandAsync(IServiceDataProvider provider, string id, User user, bool force)
        {
            var owner = SprConverter.ConvertToOwner(user, force);
            var present = await provider.GetOwnerAsync(id);
            if (owner == null ? present == null : owner.Equals(present))
                return null;
            return new OwnerCommand(provider, id, present != null, owner);
        }

        /// <summary>Deletes the cabinet's owner when there is one, then adds the new record when there is one.</summary>
        private class OwnerCommand : IAsyncCommand<bool>
        {
            private readonly IServiceDataProvider _provider;
            private readonly string _id;
            private readonly bool _present;
            private readonly Owner _owner;

            internal OwnerCommand(IServiceDataProvider provider, string id, bool present, Owner owner)
            {
                _provider = provider;
                _id = id;
                _present = present;
                _owner = owner;
            }

            public async Task<bool> ExecuteAsync()
            {
                try
                {
                    if (_present)
                        await _provider.DelOwnerAsync(_id);
                    if (_owner != null)
                        await _provider.AddOwnerAsync(_owner);
                    return true;
                }
                catch (InvalidOperationException ex)
                {
                    Logging.Error("[OwnerCommand] {0}: {1}", _id, ex.Message);
                    return false;
                }
            }
        }
    }
}
