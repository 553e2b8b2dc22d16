using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;
using SolveTra.Base.Forms;
using SolveTra.Faces.Forms;
using SolveTra.Faces.Intellect;
using SolveTra.Properties;

namespace SolveTra.Faces
{
	public class FaceEntryPoint
		: EntryPoint
	{
		/// <summary>
		/// Возвращает имя экстеншена с требуемым префиксом.
		/// </summary>
		protected override String getVisibleName()
		{
			return Resources.FaceEditExtension_VisibleName + " " + base.getVisibleName();
		}

		protected override Image getExtensionImage()
		{
			return Resources.face_32;
		}

		/// <summary>
		/// Always returns true; on a parse or serialization failure the face keys are cleared to
		/// empty with count 0 rather than keeping the old value.
		/// </summary>
		protected override Boolean processExtension(
			AM.Extension.Infrastructure.IExtensionData extensionData,
			ref Dictionary<String, Object> updatedParams
		)
		{
			// вытаскиваем важные параметры
			Msg msg;
			if (!this.getData(extensionData, updatedParams, out msg))
			{
				// Cancelling the reader request leaves updatedParams untouched.
				return true;
			}
			List<FaceIntellectData> input = FaceIntellectDataConverter.StringToIntellectFaceList(msg.GetParam("zalrifen_faces"));
			if (input == null)
			{
				MessageBox.Show(Resources.All_DataCorrupt, Resources.All_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				updatedParams["zalrifen_faces"] = String.Empty;
				updatedParams["zalrifen_faces_count"] = 0;
				return true;
			}

			//
			// тут начинается секция кода, специфичного для конкретного экстеншена
			//

			// создаём форму
			using (FaceEditForm form = new FaceEditForm(extensionData))
			{
				// выставляем наш набор идентификаторов
				form.SetData(input);

				// пользователь манипулирует данными
				if (form.ShowDialog() != DialogResult.OK)
				{
					// пользователь отказался от изменений, отменяем
					return true;
				}

				// пользователь одобрил - вытаскиваем данные
				input = form.GetData();
				// The service photo is written only when the operator asked for it and the form
				// produced one; otherwise any existing value stays.
				if(form.SetPhoto && form.ServicePhoto != null)
				{
					updatedParams["service_photo"] = form.ServicePhoto;
				}
			}

			//
			// конец специфичного для конкретного экстеншена кода
			//

			String outputVal = FaceIntellectDataConverter.IntellectFaceListToString(input);
			if (outputVal == null)
			{
				MessageBox.Show(Resources.All_DataCorrupt, Resources.All_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				updatedParams["zalrifen_faces"] = String.Empty;
				updatedParams["zalrifen_faces_count"] = 0;
				return true;
			}

			updatedParams["zalrifen_faces"] = outputVal;
			// The count must match the number of faces in the serialized list.
			updatedParams["zalrifen_faces_count"] = input.Count;
			return true;
		}

		/// <summary>
		/// Only readers of this type are offered for this extension.
		/// </summary>
		protected override HashSet<String> GetSuitableReaders()
		{
			return new HashSet<String>()
			{
				"ZALRIFEN_HOST"
			};
		}

		#region internal

		/// <summary>
		/// Same flow as the fingerprint base: missing key means a reader request, otherwise all
		/// parameters are copied into a blank Msg.
		/// </summary>
		private Boolean getData(IExtensionData extensionData, Dictionary<String, Object> updatedParams, out Msg result)
		{
			result = null;

			// проверяем наличие ключа
			if(!updatedParams.ContainsKey("zalrifen_faces"))
			{
				// если нет ключа - получаем с ридера
				Msg getMsg = new Msg(extensionData.CoreConnector.ReaderCoreType, extensionData.CoreConnector.ReaderCoreId, "PEXT_FACES_GET_DATA");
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
		/// A reply counts only with the same action and the same non-empty session guid as the
		/// request.
		/// </summary>
		private Boolean validation(Msg sendMsg, Msg recieveMsg)
		{
			if (recieveMsg.Action == "PEXT_FACES_GET_DATA")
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

		#endregion // internal
	}
}
