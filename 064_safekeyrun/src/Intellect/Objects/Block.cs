using DRAREREX.Misc;
using safekey.run.Protocol.Impl;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace safekey.run.Intellect.Objects
{
	/// <summary>
	/// Ячейка. Может содержать вложенные ячейки
	/// </summary>
	class Block : IntellectObjectBase
	{
		internal int Id { get { return DrarerexParams.GetParamAsInt32("_id"); } }

		internal Block(Msg prms) : base(prms) { }

		
		/// <summary>
		/// Задает статус ячейки
		/// Статус задается всем местам, которые находятся в данной ячейке
		/// </summary>
		/// <param name="state"></param>
		internal void SetState(IGrouping<int, KeyPlace> state)
		{
			foreach (var place in state)
			{
				FindAllChildren<Place>(c => c.Id == place.Place, false).ForEach(c => c.SetState(place));
			}
		}

		/// <summary>
		/// A log with a key place goes to every matching place at any depth. A log with KeyPlace 0
		/// is handled by the block itself. The returned task completes when all matching places are done.
		/// </summary>
		public override async Task ProcessLog(Log log)
		{
			if (log.KeyPlace != 0)
				await Task.WhenAll(FindAllChildren<Place>(p => p.Id == log.KeyPlace, true).Select(p => p.ProcessLog(log)));
			else
				await base.ProcessLog(log);
		}
	}
}
