/*
 * Represents one BACnet object in the tree under a device node. It holds the object's type and
 * instance number, runs a subscriber that delivers that object's property values, and passes each
 * batch of values to child nodes through its own event. Every parameter change goes through
 * setParams into Resubscribe, which stops the current subscriber and builds a new one from the
 * parent device's client and address. A change of the parent's address also triggers Resubscribe.
 * Subscriber status reports are turned into application messages through App.Inst.Invoke. Disable,
 * delete and release all detach this node from the parent and from the subscriber.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using CSharpRunUtils;
using CSharpRunUtils.IntellectTree;
using CSharpRunUtils.IntellectTree.Synchronization;
using DRAREREX.Misc;

using QuadeDor.bacnetwrapper_run.IntellectObjects.Utils;
using QuadeDor.bacnetwrapper_run.Utils.Subscribe;

namespace QuadeDor.bacnetwrapper_run.IntellectObjects
{
	class IntellectBacnetObject : SyncIntellectObject
	{
		/// <summary>
		/// Object type kept as a raw integer and cast to BacnetObjectTypes only in
		/// GetBacnetObjectId.
		/// </summary>
		private int _objectType;
		private uint _objectId;
		/// <summary>
		/// Chooses the subscriber kind in Resubscribe; any value other than Normal or
		/// ReadProperties gives a NoneSubscriber.
		/// </summary>
		private SubscribeType _subscribe;
		/// <summary>
		/// Used only by ReadPropertiesSubscriber.
		/// </summary>
		private int _updateTime;
		/// <summary>
		/// Current subscriber. It is never null, so Unsubscribe and handler removal in Resubscribe
		/// and release always have an object to act on.
		/// </summary>
		private ISubscriber _subscriber;

		/// <summary>
		/// Raised with each batch of property values from the subscriber; property nodes attach to
		/// it.
		/// </summary>
		internal event EventHandler<ReceivePropertiesEventArgs> ReciveProperties;

		public IntellectBacnetObject() : base()
		{
			_objectType = 0;
			_objectId = 0;
			_subscribe = SubscribeType.None;
			_updateTime = 0;
			// Handlers are attached here so the first Resubscribe can detach them in the same way
			// as any later subscriber.
			_subscriber = new NoneSubscriber();
			_subscriber.ReceiveProperties += subscriberReceiveProperties;
			_subscriber.Status += subscriberError;
		}

		public override void OnInit(Msg msg, bool isCreate)
		{
			base.OnInit(msg, isCreate);
			// The parent's address-change handler is attached only when the node is created.
			if (isCreate)
			{
				FindParent<IntellectBacnetDevice>().ChandeBacnetAddress += intellectBacnetObjectChandeBacnetAddress;
			}
			// Resubscribe at the end of setParams reads the parent device's client and address, so
			// the parent must already exist.
			setParams(msg);
		}

		public override void OnSetParams(Msg msg)
		{
			base.OnSetParams(msg);
			setParams(msg);
		}

		private void setParams(Msg msg)
		{
			_objectType = msg.GetParamAsInt32("_object_type");
			_objectId = msg.GetParamAs<uint>("_object_id", Convert.ToUInt32);
			_subscribe = (SubscribeType)msg.GetParamAsInt32("_subscribe");
			_updateTime = msg.GetParamAsInt32("_update_time");
			// The subscription is rebuilt on every parameter message, even when no value changed.
			Resubscribe();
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

		/// <summary>
		/// Shared teardown for disable, delete and release. The subscriber object stays assigned to
		/// _subscriber after it is stopped.
		/// </summary>
		private void release()
		{
			FindParent<IntellectBacnetDevice>().ChandeBacnetAddress -= intellectBacnetObjectChandeBacnetAddress;

			_subscriber.Unsubscribe();
			_subscriber.ReceiveProperties -= subscriberReceiveProperties;
			_subscriber.Status -= subscriberError;
		}

		public override SyncObject GetSyncObject()
		{
			SyncObject syncObject = base.GetSyncObject();
			// Type and instance go into the Address section because together they identify the
			// object on the device.
			syncObject.Address.Add("_object_type", new SyncParam(_objectType, SyncParam.Types.Simple));
			syncObject.Address.Add("_object_id", new SyncParam(_objectId, SyncParam.Types.Simple));
			return syncObject;
		}

		public BacnetObjectId GetBacnetObjectId()
		{
			return new BacnetObjectId((BacnetObjectTypes)_objectType, _objectId);
		}

		/// <summary>
		/// Each subscriber is constructed with the device address, so it has to be rebuilt when the
		/// address changes.
		/// </summary>
		private void intellectBacnetObjectChandeBacnetAddress(object sender, ChangeBacnetAddressEventArgs e)
		{
			Resubscribe();
		}

		private void subscriberReceiveProperties(object sender, ReceivePropertiesEventArgs e)
		{
			onReciverProperties(e.Values);
		}

		private void subscriberError(object sender, SubscribeStatusEventArgs e)
		{
			// Status handling runs through App.Inst.Invoke. Failure outcomes pass e.Message along;
			// codes not listed send nothing.
			App.Inst.Invoke(() =>
			{
				switch (e.Error)
				{
					case SubscribeStatusEventArgs.Errors.SubscribeSuccess:
						App.Inst.SendMessage(this, "SUBSCRIBE_SUCCESS");
						break;
					case SubscribeStatusEventArgs.Errors.SubscribeFail:
						App.Inst.SendMessage(this, "SUBSCRIBE_FAIL", e.Message);
						break;
					case SubscribeStatusEventArgs.Errors.UnsubscribeSuccess:
						App.Inst.SendMessage(this, "UNSUBSCRIBE_SUCCESS");
						break;
					case SubscribeStatusEventArgs.Errors.UnsubscribeFail:
						App.Inst.SendMessage(this, "UNSUBSCRIBE_FAIL", e.Message);
						break;
					case SubscribeStatusEventArgs.Errors.ReadPropertiesSuccess:
						App.Inst.SendMessage(this, "READ_PROPERTIES_SUCCESS");
						break;
					case SubscribeStatusEventArgs.Errors.ReadPropertiesFail:
						App.Inst.SendMessage(this, "READ_PROPERTIES_FAIL", e.Message);
						break;
					default:
						break;
				}
			});
		}

		private void Resubscribe()
		{
			// The old subscriber is stopped and detached first, so it can no longer send values or
			// status to this node.
			_subscriber.Unsubscribe();
			_subscriber.ReceiveProperties -= subscriberReceiveProperties;
			_subscriber.Status -= subscriberError;

			switch (_subscribe)
			{
				case SubscribeType.Normal:
					_subscriber = new NormalSubscriber(
						FindParent<IntellectBacnetDevice>().BacnetClient,
						FindParent<IntellectBacnetDevice>().BacnetAddress,
						GetBacnetObjectId()
					);
					break;
				case SubscribeType.ReadProperties:
					_subscriber = new ReadPropertiesSubscriber(
						FindParent<IntellectBacnetDevice>().BacnetClient,
						FindParent<IntellectBacnetDevice>().BacnetAddress,
						GetBacnetObjectId(),
						_updateTime
					);
					break;
				default:
					_subscriber = new NoneSubscriber();
					break;
			}

			// Handlers are attached before Subscribe, so status or values raised during Subscribe
			// reach this node.
			_subscriber.ReceiveProperties += subscriberReceiveProperties;
			_subscriber.Status += subscriberError;

			_subscriber.Subscribe();
		}

		private void onReciverProperties(ICollection<BacnetPropertyValue> values)
		{
			// Does nothing when no property node is attached.
			ReciveProperties?.Invoke(this, new ReceivePropertiesEventArgs(values));
		}
	}
}
