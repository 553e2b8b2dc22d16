/*
 * Serves one biometric capture session at a time for a door. An extension session takes the single
 * slot only when the device transport is connected and no other session holds it. The holder's
 * START_CAPTURE_FINGER and START_CAPTURE_FACE requests enqueue capture actions on the transport.
 * When those actions report back, preProcessActionResult turns the captured data into base64
 * parameters and sends them to the holder, or sends a failure message. _extSession and
 * _captureBioProgress are shared by all these callbacks, and ending the holder's session frees the
 * slot.
 */
using System;
using System.Collections.Generic;
using DalvaTo;
using DRAREREX.Misc;
using SharpHandlers;
using QuadeDor.veldedor_run.Properties;

namespace QuadeDor
{
	internal class KBaseBioDoor : KBaseDoor
	{
		/// <summary>
		/// Set when a capture action is enqueued and cleared when a finger or face result arrives
		/// or a session ends; while it is set, new capture requests are dropped without a reply.
		/// </summary>
		private bool _captureBioProgress;
		/// <summary>
		/// The session holding the slot, or null when it is free; it is always compared by
		/// reference.
		/// </summary>
		private ISession _extSession;

		public KBaseBioDoor(Msg prms)
			: base(prms)
		{
			base.initExtentionManager();
			_extSession = null;
			_captureBioProgress = false;
		}
		
		// MAIN DOOR EVENT PROCESSING METHOD
		protected override bool preProcessActionResult(ActionServiceData serviceData, ActionFeedbackData data)
		{
			// if session does not exist we don`t need to care about any action
			if (null == _extSession)
			{
				// With no session nobody is waiting for a result, so the flag is reset and false
				// is returned without passing the result to the base handler.
				_captureBioProgress = false;
				return false;
			}

			// capturing fingerprint event
			if (data.Action == TransportAction.FingerprintCapture)
			{
				// Any finger result ends the capture in progress, so the flag is cleared before
				// the early returns below.
				_captureBioProgress = false;
				if (!GetParent<KBase>().GetTransport().Abilities.CaptureFingerprintSupported)
				{
                    sendExtentionMessage(_extSession, "SESSION_BIO_FAILED", "info", "This devices does not supported fingerprints capturing!");
					return base.preProcessActionResult(serviceData, data);
				}
                
				// Success alone is not enough: UserData must also be CapturedFingerprintData,
				// otherwise the holder gets SESSION_BIO_FAILED.
				if (data.Success && data.UserData is CapturedFingerprintData)
				{
					var fData = data.UserData as CapturedFingerprintData;
					// oops - we have received bio data which was not requested from us
					if (fData == null || !ReferenceEquals(fData.ExtSession, _extSession))
					{
						// A fingerprint whose ExtSession is not the current holder reaches base
						// handling without any message to the holder.
						return base.preProcessActionResult(serviceData, data);
					}

					var dataMessageParams = new Dictionary<string, object>();
					// Without a template, only capture_date_time and the parameters injected by
					// the device object are sent.
					if (fData.TemplateData != null)
					{
						// Template bytes go out as base64; for example, bytes 1, 2, 3 become
						// "AQID".
						dataMessageParams.Add("finger_t", Convert.ToBase64String(fData.TemplateData));
						dataMessageParams.Add("finger_q", fData.Quality);
						dataMessageParams.Add("finger_tl", fData.TemplateLength);
					}
					dataMessageParams.Add("capture_date_time", DateTime.Now.ToString());
					GetParent<HikDevBase>().InjectCaptureInfoParams(dataMessageParams);
                    sendExtentionMessage(_extSession, "SESSION_MESSAGE", "info", Resources.SessionBIODataCaptured);
					// Finger results do not return here; they fall through past the face check to
					// the base handler at the end.
					sendExtentionMessage(_extSession, "SESSION_FINGER_DATA", dataMessageParams);
				}
				else
				{
				    sendExtentionMessage(_extSession, "SESSION_BIO_FAILED", "info", Resources.SessionBIODataFailed);
				}
			}

			// capturing face event
			if (data.Action == TransportAction.FaceCapture)
			{
				// Face results clear the flag the same way; unlike finger results, handled face
				// results return true and never reach the base handler.
				_captureBioProgress = false;
				if (!GetParent<KBase>().GetTransport().Abilities.CaptureFaceSupported)
				{
                    sendExtentionMessage(_extSession, "SESSION_BIO_FAILED", "info", "This devices does not supported face capturing!");
					return base.preProcessActionResult(serviceData, data);
				}
                
				// The face action is enqueued without the session, so face data is not matched
				// against the holder the way fingerprints are.
				if (data.Success && data.UserData is CapturedFaceData)
				{
					var fData = data.UserData as CapturedFaceData;
					if (fData == null)
					{
						return base.preProcessActionResult(serviceData, data);
					}

					var dataMessageParams = new Dictionary<string, object>();
					// Each of the two templates, and the picture, is added only when present, each
					// under its own key.
					if (fData.FaceData1 != null)
					{
						dataMessageParams.Add("face_t1", Convert.ToBase64String(fData.FaceData1.TemplateData));
						dataMessageParams.Add("face_q1", fData.FaceData1.Quality.ToString());
					}
					if (fData.FaceData2 != null)
					{
						dataMessageParams.Add("face_t2", Convert.ToBase64String(fData.FaceData2.TemplateData));
						dataMessageParams.Add("face_q2", fData.FaceData2.Quality.ToString());
					}
					if (fData.PictureData != null)
					{
						dataMessageParams.Add("face_pic", Convert.ToBase64String(fData.PictureData));
					}
					dataMessageParams.Add("capture_date_time", DateTime.Now.ToString());
					GetParent<HikDevBase>().InjectCaptureInfoParams(dataMessageParams);
                    sendExtentionMessage(_extSession, "SESSION_MESSAGE", "info", Resources.SessionBIODataCaptured);
					sendExtentionMessage(_extSession, "SESSION_FACE_DATA", dataMessageParams);
					return true;
				}

			    // A failed or mistyped face result is reported to the holder and also consumed
			    // here.
			    sendExtentionMessage(_extSession, "SESSION_BIO_FAILED", "info", Resources.SessionBIODataFailed);
			    return true;
			}
            
			// others
			return base.preProcessActionResult(serviceData, data);
		}

		// virtual methods
		protected override void onExtentionSessionStarted(ISession session, Msg message)
		{
			// A session is accepted only when no session holds the slot; the newcomer is rejected
			// and the holder keeps it.
			if (null == _extSession)
			{
				// An offline device rejects the session without taking the slot, so a later
				// attempt can still succeed.
				if (!GetParent<KBase>().GetTransport().Connected)
				{
                    sendExtentionMessage(session, "SESSION_REJECTED", "reject_reason", "Device is offline!");
					return;
				}
				_extSession = session;
                sendExtentionMessage(_extSession, "SESSION_ACCEPTED");
			}
			else
			{
                sendExtentionMessage(session, "SESSION_REJECTED", "reject_reason", "Another session in progress!");
			}
		}
		
		// client requests
		protected override void onExtentionSessionMessage(ISession session, Msg message)
		{
			// The field is read once, so the checks and sends below use one reference even if the
			// session ends meanwhile.
			var tmpExtSession = _extSession;
			// Messages from any session other than the holder are ignored.
			if (null == tmpExtSession || !ReferenceEquals(tmpExtSession, session))
			{
				return;
			}
			switch (message.Action)
			{
				// =============================================================
				// request to start capture BIO
				case "START_CAPTURE_FINGER":
					byte nFinger;
					// finger_number must parse as a byte from 1 to 10; a value such as "0", "11"
					// or "abc", or a missing parameter, is dropped with no reply, as is any
					// request made while a capture is running.
					if (_captureBioProgress ||
						   !message.ContainsParam("finger_number") || 
						   !byte.TryParse(message.GetParam("finger_number"), out nFinger) ||
						   nFinger == 0 ||
						   nFinger > 10)
					{
						return;
					}

					// The flag is set before enqueueing, so a repeated request is dropped until
					// the result arrives.
					_captureBioProgress = true;
					sendExtentionMessage(tmpExtSession, "SESSION_MESSAGE", "info", Resources.SessionTouchFinger);
					GetParent<HikDevBase>().GetTransport().EnqueueAction(new CaptureFingerprintDataAction(this, tmpExtSession,
                        nFinger, Resources.ActionFingerprintCapture));
					break;
				
				// =============================================================
				// request to start capture BIO
				case "START_CAPTURE_FACE":
					if (_captureBioProgress)
					{
						return;
					}
					_captureBioProgress = true;
					
					// Trace message - Stay in front of camera to capture your information.

                    sendExtentionMessage(tmpExtSession, "SESSION_MESSAGE", "info",
                        Resources.SessionStayInFrontOfCamera);
					// Only a busy check guards face capture; no parameters are read from the
					// message.
					GetParent<HikDevBase>().GetTransport().EnqueueAction(new CaptureFaceDataAction(this, Resources.ActionFaceCapture));
					break;
			}
		}
		
		/// <summary>
		/// Always builds a SESSION_REJECTED reply with the busy reason and returns true, whatever
		/// the action.
		/// </summary>
		protected override bool onExtentionInvalidSessionMessage(string action, out Msg responseMessage)
		{
			responseMessage = new Msg(string.Empty, string.Empty, "SESSION_REJECTED");
			responseMessage.SetParam("reject_reason", "Another session in progress!");
			return true;
		}
		
		protected override void onExtentionSessionEnded(ISession session)
		{
			// The flag is cleared even when the ending session is not the holder.
			_captureBioProgress = false;
			// Only the holder's own end frees the slot; other sessions ending leave it taken.
			if (null != _extSession && ReferenceEquals(_extSession, session))
			{
				_extSession = null;
			}
		}
	}
}
