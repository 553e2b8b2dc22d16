/*
 * A small tile that shows whether a fingerprint is stored, through its picture and tooltip, and
 * lets the user ask for enrollment or removal. Clicking the picture raises OnActivated and reveals
 * the two buttons, and Deactivate hides them again. The capture button only raises
 * OnEnrollRequest, while the remove button clears Finger first and then raises OnRemoved.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using ExtentionLib.Properties;

using zk.run;

namespace ExtentionLib
{
  internal partial class FPControl: UserControl
  {
    internal FPData Finger { get; private set; }
    ToolTip _tooltip;

    internal event EventHandler OnEnrollRequest;

    internal event EventHandler OnRemoved;

    internal event EventHandler OnActivated;

    internal FPControl()
    {
      InitializeComponent();
      _tooltip = new ToolTip();
      _tooltip.AutoPopDelay = 5000;
    }

    void updateToolTip()
    {
      _tooltip.SetToolTip(fingerPicture, Finger == null ?
          string.Empty :
          string.Format(Resources.FingerInfoFmt,
          Finger.ReaderModel, Finger.ReaderVendor, Finger.ReaderSerial, Finger.CaptureTime, Finger.FingerData.Length));
    }

    /// <summary>
    /// Replaces the stored finger and refreshes the images, the tooltip and the remove button's
    /// enabled state; null means no finger.
    /// </summary>
    internal void SetFinger(FPData data)
    {
      Finger = data;
      ResetRoutine();
    }

    internal void ResetRoutine()
    {
      removeButton.Enabled = Finger != null;
      captureButton.BackgroundImage = Finger == null ? Resources.fp_add : Resources.fp_reenroll;
      fingerPicture.Image = Finger == null ? Resources.fp_absent : Resources.fp_exists;
      updateToolTip();
    }

    internal void Deactivate()
    {
      captureButton.Visible = false;
      removeButton.Visible = false;
    }

    private void onCaptureButton(object sender, EventArgs e)
    {
      OnEnrollRequest?.Invoke(this, e);
    }

    private void onRemoveButton(object sender, EventArgs e)
    {
      // Cleared before the event is raised, so handlers already see Finger as null.
      SetFinger(null);
      OnRemoved?.Invoke(this, e);
    }

    private void onFingerPictureClick(object sender, EventArgs e)
    {
      OnActivated?.Invoke(this, new EventArgs());
      captureButton.Visible = true;
      removeButton.Visible = true;
    }
  }
}
