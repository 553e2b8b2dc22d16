/*
 * Builds the object tree sent to the server during synchronization, with each node carrying its
 * core type, id and name.
 */
using System.Linq;
using CSharpRunUtils.IntellectTree.Synchronization;
using DRAREREX.Misc;

namespace safekey.run.Intellect.Objects
{

	abstract class SyncIntellectObject : IntellectObjectBase
	{
		internal SyncIntellectObject(string id, JaldeRen.CreateChildDelegate creator) : base(id, creator) { }
		internal SyncIntellectObject(Msg prms) : base(prms) { }

		/// <summary>
		/// Создает объект, который будает передан на сервер в рамках синхронизации
		/// </summary>
		/// <returns></returns>
		public virtual SyncObject GetSyncObject()
		{
			var res = new SyncObject(CoreType, CoreId, CoreName);
			// Each child builds its own object the same way, so the result mirrors the subtree.
			// Children of other types are left out.
			res.AddChildren(FindAllChildren<SyncIntellectObject>(i => true, false).Select(x => x.GetSyncObject()));
			return res;
		}
	}
}
