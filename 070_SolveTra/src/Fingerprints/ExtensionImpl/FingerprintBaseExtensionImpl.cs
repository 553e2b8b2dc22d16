using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;
using SolveTra.Base.Forms;
using SolveTra.Fingerprints.Data;
using SolveTra.Fingerprints.Intellect;
using SolveTra.Person;
using SolveTra.Properties;

namespace SolveTra.Fingerprints.ExtensionImpl
{
	/// <summary>
	/// Base for fingerprint extensions: loads records from the reader or from the passed
	/// parameters, lets a subclass edit them, then writes them back into the parameter dictionary.
	/// </summary>
	internal abstract class FingerprintBaseExtensionImpl : IDisposable
	{
		public abstract void Dispose();

		/// <summary>
		/// Always returns true, so the host carries on either way; on any failure updatedParams may
		/// be left as passed in.
		/// </summary>
		public bool ProcessExtention(IExtensionData extensionData, ref Dictionary<string, Object> updatedParams)
		{
			try
			{
				Msg msg;
				
				// получить параметры в виде класса Msg
				if (!getData(extensionData, updatedParams, out msg))
					throw new Exception("something's going wrong: getData(...)");

				// конвертировать данные из Msg в FingerprintData
				List<FingerprintData> fingerprintDataList = new List<FingerprintData>();
				Boolean hasImages = false;
				if (!convertData(msg, out fingerprintDataList, out hasImages))
					throw new Exception("something's going wrong: convertData(...)");

				// обработать данные
				if (!ProcessExtension(extensionData, ref fingerprintDataList))
					throw new Exception("something's going wrong: ProcessExtention(...)");

				// конвертируем данные в updatedParams для клиента
				Dictionary<string, Object> newParams = new Dictionary<string, Object>(updatedParams, updatedParams.Comparer);
				if (!convertData(fingerprintDataList, hasImages, ref newParams))
					throw new Exception("something's going wrong: ProcessExtention(...)");
				updatedParams = newParams;
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc.Message);

				// Any failure, including a cancelled dialog, lands here; true tells the host to
				// keep the unchanged parameters.
				return true; // что ж... у нас есть неизменённые данные, будет продолжать уже с ними
			}

			return true;
		}

		/// <summary>
		/// Returning false aborts the write-back, leaving the original fingerprint keys untouched.
		/// </summary>
		protected abstract Boolean ProcessExtension(IExtensionData extensionData, ref List<FingerprintData> fingerprintDataList);

		/// <summary>
		/// Without the fingerprint key the data is requested from the reader through a dialog;
		/// otherwise every existing parameter is copied into a blank Msg so the same parsing path
		/// serves both sources.
		/// </summary>
		private Boolean getData(IExtensionData extensionData, Dictionary<String, Object> updatedParams, out Msg result)
		{
			result = null;

			// проверяем наличие ключа
			if(!updatedParams.ContainsKey("torvinix_fingerprints"))
			{
				// если нет ключа - получаем с ридера
				Msg getMsg = new Msg(extensionData.CoreConnector.ReaderCoreType, extensionData.CoreConnector.ReaderCoreId, "PEXT_FINGERPRINTS_GET_DATA");
				// A fresh session guid per request lets validation ignore replies that belong to
				// another request.
				getMsg.SetParam<Guid>("operation_session_guid", Guid.NewGuid());
				getMsg.SetParam("person_id", extensionData.PersonId);
				GetPersonDataForm form = new GetPersonDataForm(extensionData, getMsg, this.validation);
				form.StartPosition = FormStartPosition.CenterParent;
				if (form.ShowDialog() != DialogResult.OK)
					return false;

				// вытаскиваем и обрабатываем данные
				result = form.GetData();
			}
			else
			{
				// если есть - берём данные из базы
				result = new Msg("");
				foreach (KeyValuePair<String, Object> kvp in updatedParams)
				{
					result.SetParam(kvp.Key, kvp.Value);
				}
			}

			return true;
		}

		/// <summary>
		/// Accepts a reply only when it has the same action and carries the same non-empty session
		/// guid as the request.
		/// </summary>
		private Boolean validation(Msg sendMsg, Msg recieveMsg)
		{
			if (recieveMsg.Action == "PEXT_FINGERPRINTS_GET_DATA")
			{
				Guid id1 = sendMsg.GetParamAsGuid("operation_session_guid");
				Guid id2 = recieveMsg.GetParamAsGuid("operation_session_guid");
				if (!id2.Equals(Guid.Empty) && id1.Equals(id2))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns false only when the stored string cannot be parsed; an empty string yields an
		/// empty list.
		/// </summary>
		private Boolean convertData(Msg msg, out List<FingerprintData> fingerprintDataList, out Boolean hasImages)
		{
			fingerprintDataList = null;
			hasImages = false;

			// вытаскиваем данные разобранные
			List<FingerprintIntellectData> input = FingerprintIntellectDataConverter.StringToFingerprintIntelelctDataList(msg.GetParam("torvinix_fingerprints"));
			if (input == null)
			{
				MessageBox.Show(Resources.All_DataCorrupt, Resources.All_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			fingerprintDataList = new List<FingerprintData>();
			for (int i = 0; i < input.Count; i++)
			{
				FingerprintData tempFingerprint = new FingerprintData();
				Guid result = Guid.Empty;
				// An unparsable guid gets a new one, so such a record can never be matched to an
				// image entry below.
				tempFingerprint.Guid = Guid.TryParse(input[i].Guid, out result) ? result : Guid.NewGuid();
				tempFingerprint.FingerType = (FingerprintIntellectFingerTypes)input[i].Type;
				tempFingerprint.IsDuress = input[i].Flag == 1;
				tempFingerprint.Template1 = Utils.StringToByteArray(input[i].Template1);
				tempFingerprint.Template2 = Utils.StringToByteArray(input[i].Template2);
				// Matching is always marked as present, since the stored format has no separate
				// flag for it.
				tempFingerprint.HasMatching = true;
				tempFingerprint.Matching = input[i].IsVerify;
				tempFingerprint.HasMatchingScore = input[i].HasVerifyScore;
				tempFingerprint.MatchingScore = input[i].VerifyScore;
				fingerprintDataList.Add(tempFingerprint);
			}

			// если есть происходим анализ на изображения
			if (msg.ContainsParam("torvinix_fingerprints_images_count"))
			{
				hasImages = true;
				int picCount = msg.GetParamAsInt32("torvinix_fingerprints_images_count");
				for (int i = 0; i < picCount; i++)
				{
					Guid tempKey = Guid.Empty;
					// Image entries are joined to records by guid, not by index; entries with a
					// bad or unknown guid are skipped.
					if (Guid.TryParse(msg.GetParam(string.Format("torvinix_fingerprints_images_guid.{0}", i)), out tempKey))
					{
						FingerprintData tempFingerprint = fingerprintDataList.Find(x => x.Guid.Equals(tempKey));
						if (tempFingerprint != null)
						{
							tempFingerprint.Image1 = Utils.StringToBitmap(msg.GetParam(string.Format("torvinix_fingerprints_images_image1.{0}", i)));
							tempFingerprint.HasQuality1 = msg.GetParamAsBool(string.Format("torvinix_fingerprints_images_has_quality1.{0}", i));
							tempFingerprint.Quality1 = msg.GetParamAsInt32(string.Format("torvinix_fingerprints_images_quality1.{0}", i));
							tempFingerprint.Image2 = Utils.StringToBitmap(msg.GetParam(string.Format("torvinix_fingerprints_images_image2.{0}", i)));
							tempFingerprint.HasQuality2 = msg.GetParamAsBool(string.Format("torvinix_fingerprints_images_has_quality2.{0}", i));
							tempFingerprint.Quality2 = msg.GetParamAsInt32(string.Format("torvinix_fingerprints_images_quality2.{0}", i));
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Rebuilds every key with the fingerprint prefix from scratch, so keys from a record
		/// removed in the editor cannot survive.
		/// </summary>
		private Boolean convertData(List<FingerprintData> fingerprintDataList, Boolean hasImages, ref Dictionary<string, Object> updatedParams)
		{
			//
			// одна очередь с нуля формируем данные
			//

			// удаляем старые ключи
			foreach(String key in updatedParams.Keys.Where(k => k.StartsWith("torvinix_fingerprints")).ToList())
			{
				updatedParams.Remove(key);
			}

			List<FingerprintIntellectData> input = new List<FingerprintIntellectData>(fingerprintDataList.Count);

			//
			// вторая очередь
			//
			foreach (FingerprintData fd in fingerprintDataList)
			{
				
				// A null record aborts after the old keys are already removed, so the passed
				// dictionary is left without fingerprint data.
				if (fd == null)
				{
					MessageBox.Show(Resources.All_DataCorrupt, Resources.All_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				FingerprintIntellectData fid = new FingerprintIntellectData();
				fid.Guid = fd.Guid.ToString();
				fid.Type = (int)fd.FingerType;
				fid.Flag = fd.IsDuress ? 1 : 0;
				fid.Template1 = Utils.ByteArrayToString(fd.Template1);
				fid.Template2 = Utils.ByteArrayToString(fd.Template2);
				fid.IsVerify = fd.Matching;
				fid.HasVerifyScore = fd.HasMatchingScore;
				fid.VerifyScore = fd.MatchingScore;

				input.Add(fid);
			}

			//
			// третья очередь
			//
			// конвертируем подготовленные данные в поток
			String fingerprintIntellectDataString = FingerprintIntellectDataConverter.FingerprintIntelelctDataListToString(input);
			if (fingerprintIntellectDataString == null)
			{
				MessageBox.Show(Resources.All_DataCorrupt, Resources.All_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			updatedParams["torvinix_fingerprints"] = fingerprintIntellectDataString;
			updatedParams["torvinix_fingerprints_count"] = input.Count;

			//
			// четвертая очередь (где дела обстоят похуже)
			//
			if (hasImages)
			{
				// picCount numbers only records that have at least one image, so indices stay
				// contiguous from 0, e.g. records with images at positions 0 and 2 are written as
				// .0 and .1.
				Int32 picCount = 0;
				foreach (FingerprintData fd in fingerprintDataList)
				{
					if (fd.Image1 == null && fd.Image2 == null)
					{
						// Records are disposed here, so the list must not be used after this
						// method with images enabled.
						fd.Dispose();
						continue;
					}
					updatedParams[string.Format("torvinix_fingerprints_images_guid.{0}", picCount)] = fd.Guid;
					updatedParams[string.Format("torvinix_fingerprints_images_image1.{0}", picCount)] = Utils.BitmapToString(fd.Image1);
					updatedParams[string.Format("torvinix_fingerprints_images_image2.{0}", picCount)] = Utils.BitmapToString(fd.Image2);
					updatedParams[string.Format("torvinix_fingerprints_images_has_quality1.{0}", picCount)] = fd.HasQuality1;
					updatedParams[string.Format("torvinix_fingerprints_images_quality1.{0}", picCount)] = fd.Quality1;
					updatedParams[string.Format("torvinix_fingerprints_images_has_quality2.{0}", picCount)] = fd.HasQuality2;
					updatedParams[string.Format("torvinix_fingerprints_images_quality2.{0}", picCount)] = fd.Quality2;
					++picCount;
					fd.Dispose();
				}
				updatedParams["torvinix_fingerprints_images_count"] = picCount;
			}

			return true;
		}
	}
}
