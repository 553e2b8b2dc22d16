/*
 * Base for panel child devices. It keeps a numeric Address taken from the "address" parameter and
 * refreshes it at init and whenever the parameters change. It also compares the object against a
 * database snapshot to produce a delete message, an address-update message, or nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor.GalaxyChilds
{
	using DRAREREX.Misc;
	using Parsing;

	internal abstract class ChildBase : GalaxyTreeBase
    {
		public ChildBase(Msg msg) : base(msg)
		{
			Address = 0;
		}

		internal int Address { get; private set; }

		/// <summary>
		/// This is virtual so a subclass can build a composite address. It is called from both
		/// onInit and onSetParams, so Address stays 0 until init.
		/// </summary>
		protected virtual int getAddress()
		{
			return DrarerexParams.GetParamAsInt32("address");
		}

	    protected override void onInit(Msg message)
		{
			base.onInit(message);
			Address = getAddress();
		}

		protected override void onSetParams(Msg oldParams)
		{
			Address = getAddress();
		}

	    /// <summary>
	    /// The comparison uses the raw "address" parameter, not the Address property, so an
	    /// overridden getAddress does not take part in this check. Nothing is added when the two
	    /// values match.
	    /// </summary>
	    protected virtual void checkUpdate(TreeBuilder.GalaxyDatabaseObject dbObject, List<Msg> treeMessages)
	    {
		    if (dbObject.Address == DrarerexParams.GetParamAsInt32("address"))
			    return;

		    treeMessages.Add(JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId,
				new Dictionary<string, object> { { "address", dbObject.Address } }));
	    }

	    /// <summary>
	    /// Returns one delete message when no snapshot entry has the same type and id. Otherwise it
	    /// returns whatever checkUpdate adds, which is an empty list when the address is unchanged.
	    /// </summary>
	    internal List<Msg> GetTreeDeleteOrUpdateMessages(List<TreeBuilder.GalaxyDatabaseObject> allObjects)
	    {
		    List<Msg> treeMessages = new List<Msg>();

		    TreeBuilder.GalaxyDatabaseObject dbObject =
			    allObjects.FirstOrDefault(o => (o.Type == CoreType) && (o.Id == CoreId));

		    if (dbObject == null)
		    {
			    treeMessages.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(CoreType, CoreId));
			    return treeMessages;
		    }

		    checkUpdate(dbObject, treeMessages);
			return treeMessages;
	    }
	}
}
