/*
 * Root object of the BACnet branch. It starts device searches through a TreeBuilder and turns the
 * finished search result into messages that bring its children in line with what was found.
 * Progress and completion events from the TreeBuilder are queued through App.Inst.Invoke, the same
 * queue that incoming messages use. Its own state is CONNECTED only while none of its child
 * devices is disconnected, and it is recomputed whenever a child reports a change.
 */
using System.Collections.Generic;
using CSharpRunUtils;
using CSharpRunUtils.IntellectTree.Synchronization;
using DRAREREX.Misc;
using QuadeDor.bacnetwrapper_run.Utils.TreeBuild;
using CustomUtils;

namespace QuadeDor.bacnetwrapper_run.IntellectObjects
{
	internal class IntellectBacnet : IntellectBacNetState
	{
		private int _searchTime;

		private TreeBuilder _treeBuilder;

		public IntellectBacnet()
			: base(new DeviceState(new string[][] { new[] { "CONNECTED", "DISCONNECTED" } }, null))
		{
			// Used until an INIT or SET_PARAMS message supplies _search_time, which then
			// overwrites it each time.
			_searchTime = 5000;

			_treeBuilder = new TreeBuilder();
			_treeBuilder.Complete += treeBuildComplete;
			_treeBuilder.Process += treeBuilderProcess;
		}
		
		public override void OnInit(Msg msg, bool isCreate)
		{
			base.OnInit(msg, isCreate);
			setParams(msg);
		}

		public override void OnSetParams(Msg msg)
		{
			base.OnSetParams(msg);
			setParams(msg);
		}
		
		private void setParams(Msg msg)
		{
			_searchTime = msg.GetParamAsInt32("_search_time");
		}
		
		public override void OnMessage(Msg msg)
		{
			base.OnMessage(msg);
			switch (msg.Action)
			{
				case "SEARCH_DEVICES":
					searchDevices();
					break;
			}
		}
		
		public override void OnDisable()
		{
			base.OnDisable();
			release();
		}

		public override void OnDelete()
		{
			base.OnDelete();
			release();
		}

		public override void Release()
		{
			base.Release();
			release();
		}

		private void release()
		{
		}

		public override SyncObject GetSyncObject()
		{
			var syncObject = base.GetSyncObject();
			syncObject.SyncOptions = SyncOptions.SyncChildren;
			return syncObject;
		}


		private void searchDevices()
		{
			// True is reported as a search start; false is reported as a search already in
			// process.
			if (_treeBuilder.Search(_searchTime))
			{
				App.Inst.SendMessage(this, "SEARCH_DEVICES_START");
			}
			else
			{
				App.Inst.SendMessage(this, "SEARCH_DEVICES_IN_PROCESS");
			}
		}

		private void treeBuildComplete(object sender, TreeBuilderCompleteEventArgs e)
		{
			App.Inst.Invoke(() =>
			{
				foreach (var msg in Synchronizer.Synchronize(GetSyncObject(), e.Result))
				{
					App.Inst.SendMessage(msg);
				}
				// CountChildren counts only the direct children of the search result.
				App.Inst.SendMessage(this, "SEARCH_DEVICES_FINISH", string.Format("Find {0} devices.", e.Result.CountChildren));
			});
		}

		internal void ChildChangedState(IEnumerable<string> states)
		{
			// The reported states are not used. The state is recomputed from all child devices, so
			// a single disconnected child makes the root DISCONNECTED.
			var devices = this.FindAllChildren<IntellectBacnetDevice>(x => !x.IsConnected);
			ApplyState(new[] { devices.Count > 0 ? "DISCONNECTED" : "CONNECTED" });
		}

		private void treeBuilderProcess(object sender, TreeBuilderProcessEventArgs e)
		{
			App.Inst.Invoke(() =>
			{
				App.Inst.SendMessage(this, "SEARCH_DEVICES", e.Message);
			});
		}
	}
}
