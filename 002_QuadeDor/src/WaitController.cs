/*
 * Shows a modal waiting form until each awaited storage object has been reported back. WaitObjects
 * sets up the waiting list and opens the form. Storage events passed to ProcessStorageEvent while
 * the dialog is open remove matching entries and record newly created objects. Each event then
 * stops the form if the list is empty, or restarts its timer otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuadeDor.GUI;
using QuadeDor.StorageObjects;

namespace QuadeDor
{
    class WaitController
    {
        readonly Form _parentForm;
        WaitingForm _waitingForm;
        List<StorageObject> _waitingList;
        Dictionary<StorageObject, StorageObject> _createdItems;

        internal bool Waiting
        {
            get
            {
                return null != _waitingForm && !_waitingForm.IsDisposed;
            }
        }

        internal WaitController(Form parentForm)
        {
            _parentForm = parentForm;
            _waitingList = new List<StorageObject>();
            _createdItems = new Dictionary<StorageObject, StorageObject>();
        }

        internal void ProcessStorageEvent(StorageObject obj)
        {
            // The fields are copied to locals because WaitObjects clears them once the dialog
            // returns. Without an open form, every event is ignored.
            var waitingForm = _waitingForm;
            var waitingList = _waitingList;
            var createdItems = _createdItems;

            if (waitingForm == null || waitingList == null || createdItems == null || waitingForm.IsDisposed)
            {
                return;
            }

            // Matches by CoreGuid when the reported object has one, otherwise by CoreId. An
            // awaited item with an empty CoreId is mapped to the reported object, which links a
            // locally built object to the one storage created.
            var item = waitingList.Find(l => (obj.CoreGuid != Guid.Empty ? (l.CoreGuid == obj.CoreGuid) : (l.CoreId == obj.CoreId)));

            if (waitingList.Remove(item))
            {
                if(String.IsNullOrEmpty(item?.CoreId))
                {
                    createdItems.Add(item, obj);
                }
            }

            if (waitingList.Count == 0)
            {
                waitingForm.Stop();
                return;
            }

            waitingForm.ResetTimer();
        }

        /// <summary>
        /// Returns true only when the waiting form closes with OK. Otherwise errorMessage is shown
        /// and createdSync is null.
        /// </summary>
        internal bool WaitObjects(string errorMessage, string info, out Dictionary<StorageObject, StorageObject> createdSync, params StorageObject[] objects)
        {
            _waitingList = new List<StorageObject>(objects);
            createdSync = _createdItems = new Dictionary<StorageObject, StorageObject>();

            using (var waitingForm = _waitingForm = new WaitingForm(info))
            {
                _waitingForm.Start();
                if (_waitingForm.ShowDialog(_parentForm) != DialogResult.OK)
                {
                    MessageBox.Show(errorMessage);
                    createdSync = null;
                }

                _waitingList = null;
                _createdItems = null;
                return createdSync != null;
            }
        }

        internal bool WaitObjects(string errorMessage, string info, params StorageObject[] objects)
        {
            return WaitObjects(errorMessage, info, out var _, objects);
        }
    }
}
