using SolveTra.Params.Base;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SolveTra.Base.Forms;

namespace SolveTra.Faces.Forms
{
	static class FaceResourcesHelper
	{
		/// <summary>
		/// Default threshold 4, inside the offered range 0 to 8.
		/// </summary>
		internal const Int32 IntellectThresoldDefaullt = 4;
		/// <summary>
		/// Range(0, 9) yields nine items, 0 through 8, each shown as its own number.
		/// </summary>
		internal static readonly ReadOnlyCollection<BoxItem<Int32>> IntellectThresoldList =
			new ReadOnlyCollection<BoxItem<int>>(Enumerable.Range(0, 9).Select(x => new BoxItem<Int32>(x, x.ToString())).ToArray());
	}
}
