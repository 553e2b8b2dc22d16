/*
 * Edits one person's list of fingerprint templates, each kept as a string, and hands the list back
 * as Base64 text of ASCII XML with one element per template. The list comes either from stored
 * data given to the constructor or, when a person id is set, from a GET_PERSON_FINGERS request
 * sent on load and answered through onCoreMessage. Adding opens a capture dialog chosen by reader
 * type, removing clears the whole list, and each change sets a flag that enables OK.
 * updateControlsState recomputes the label and the button states after every change.
 */
namespace ExtensionLib
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.Windows.Forms;
  using System.Xml.Linq;
  using AM.Extension.Event;
  using AM.Extension.Infrastructure;

  public partial class MainExtensionForm : Form
  {
    private bool _needToRequestFingersData;
    private bool _dataChangedFlag;
    private IExtensionData _extensionData;
    private List<string> _personFingersDataList;
    private int? _quality;

    public MainExtensionForm(IExtensionData extensionData, string storedFingersData)
    {
      _quality = null;
      _dataChangedFlag = false;
      _personFingersDataList = new List<string>();
      // A request is needed only for a person with an id, and stored data below overrides it.
      _needToRequestFingersData = !String.IsNullOrWhiteSpace(extensionData.PersonId);
      if (storedFingersData != null && !String.IsNullOrEmpty(storedFingersData))
      {
        // Stored data is decoded in the reverse order of GetPersonFingersData: Base64 to ASCII
        // text, then XML, and the text of each child of the root becomes one list entry.
        _personFingersDataList = (from xe
                                  in XElement.Parse(Encoding.ASCII.GetString(Convert.FromBase64String(storedFingersData))).Elements()
                                  select xe.Value).ToList();
        _needToRequestFingersData = false;
      }
      _extensionData = extensionData;
      _extensionData.CoreConnector.OnCoreMessage += onCoreMessage;
      InitializeComponent();
    }

    internal int GetPersonFingersCount()
    {
      if (_personFingersDataList != null)
      {
        return _personFingersDataList.Count;
      }
      return 0;
    }

    internal string GetPersonFingersData()
    {
      var root = new XElement("root");
      _personFingersDataList.ForEach(fd => { root.Add(new XElement("fingerprint", fd)); });
      // For one entry "A" the XML is a root element holding one fingerprint element with text A.
      // The returned string is that XML's ASCII bytes in Base64.
      return Convert.ToBase64String(Encoding.ASCII.GetBytes(root.ToString()));
    }

    private void updateControlsState()
    {
      var dataOK = _personFingersDataList != null;
      var dataCount = _personFingersDataList == null ? 0 : _personFingersDataList.Count;
      if (dataOK)
      {
        Utils.InvokeSetLabelText(infoLabel, String.Format(Properties.Resources.GUI_MEF_TOTAL_TEMPLATES_FORMAT, dataCount));
      }
      else
      {
        Utils.InvokeSetLabelText(infoLabel, Properties.Resources.BIOMETRIC_DATA_CORRECT);
      }
      Utils.InvokeSetControlEnabled(removeFingersButton, dataOK && dataCount > 0);
      // Adding stops at ten templates: with 9 stored the button is enabled, and with 10 it is
      // disabled. OK is enabled only after an add or remove in this dialog.
      Utils.InvokeSetControlEnabled(addFingerButton, dataOK && dataCount < 10);
      Utils.InvokeSetControlEnabled(okButton, _dataChangedFlag && dataOK);
    }

    private void onCoreMessage(object sender, CoreMessageArgs e)
    {
      switch (e.Event.Action)
      {
        case "GET_PERSON_FINGERS":
          var fingersData = e.Event.GetParam("torlarel2_fingerprint");
          _personFingersDataList = String.IsNullOrEmpty(fingersData)
            ? new List<string>()
            : (from xe
               in XElement.Parse(Encoding.ASCII.GetString(Convert.FromBase64String(fingersData))).Elements()
               select xe.Value).ToList();
          var quality = e.Event.GetParamAsInt32("quality");
          // A quality outside the Utils range is dropped, not clamped: 60 is kept and 20 becomes
          // null.
          _quality = (quality >= Utils.QUALITY_MIN && quality <= Utils.QUALITY_MAX ? quality : (int?)null);
          updateControlsState();
          break;
        case "SESSION_ACCEPTED":
        case "SESSION_REJECTED":
          updateControlsState();
          break;
        default:
          break;
      }
    }

    private void onOkButton(Object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    private void onCancelButton(Object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void onAddFingerButton(object sender, EventArgs e)
    {
      // The handler is detached while the modal capture dialog runs and reattached after it
      // closes, so core messages can't replace the list during a capture.
      _extensionData.CoreConnector.OnCoreMessage -= onCoreMessage;
      IFingerCaptureForm fcf;
      switch (_extensionData.CoreConnector.ReaderCoreType)
      {
        case "FS80CR":
          fcf = new FingerReadForm(_quality);
          break;
        case "BSVEINS_BS4":
        case "BSVEINS_BS5M":
          fcf = new QuadeDorForm(_extensionData);
          break;
        // Other reader types show no dialog, and the method returns here.
        default:
          return;
      }
      if (fcf.ShowDialog() == DialogResult.OK)
      {
        var fpd = fcf.GetFingersData();
        _personFingersDataList.Add(fpd.Item1);
        // One capture yields one or two templates, and an empty second item means only the first
        // is added.
        if (fpd.Item2 != String.Empty)
        {
          _personFingersDataList.Add(fpd.Item2);
        }
        _dataChangedFlag = true;
        updateControlsState();
      }
      _extensionData.CoreConnector.OnCoreMessage += onCoreMessage;
    }

    private void onRemoveFingersButton(object sender, EventArgs e)
    {
      // Removal clears every template at once and still counts as a change, so OK becomes
      // available to save an empty list.
      _personFingersDataList = new List<string>();
      _dataChangedFlag = true;
      updateControlsState();
    }

    protected override void OnClosed(EventArgs e)
    {
      // Detaching here stops the connector from calling into the closed form.
      _extensionData.CoreConnector.OnCoreMessage -= onCoreMessage;
      base.OnClosed(e);
    }

    private void onMainExtentionFormLoad(object sender, EventArgs e)
    {
      // Until the reply to this request arrives, the add, remove and OK buttons keep the disabled
      // state set in InitializeComponent.
      if (_needToRequestFingersData)
      {
        _extensionData.CoreConnector.NotifyEvent("GET_PERSON_FINGERS", "person_id", _extensionData.PersonId);
      }
      else
      {
        updateControlsState();
      }
    }
  }
}
