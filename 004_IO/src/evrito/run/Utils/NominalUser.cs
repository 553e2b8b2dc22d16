/*
 * Creates, updates and removes one person's access identifiers (cards, PIN code and face id) on a
 * device through the generated AccessApi client, and records the entries it creates. The
 * constructor takes the device's current identifier list and derives from the User the owner name,
 * card numbers, photo path and a map from identifier number to device uid. MakeBaseIdentifiers and
 * AddPhotoToDevice post new identifiers, and AssignLevels attaches time profiles to them.
 * RewriteUser compares an old User with the current one to decide what to delete, patch and
 * create, and DeleteUser removes everything held under an owner name. EvriToUidList, UserIdList,
 * IdList and ToReturn are changed in place as these calls run, so the instance carries state from
 * one call to the next.
 */
namespace evrito.run.Utils
{
	using Devices;
	using DRAREREX.Misc;
	using JaldeRen;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Linq;
	using System.Text;
	using IO.Swagger.Api;
	using IO.Swagger.Model;

	internal class NominalUser
	{
		/// <summary>
		/// Each user's photo is looked up in this folder as "&lt;User.Id&gt;.bmp".
		/// </summary>
		private const string IMG_ADDRESS = "C:\\Program Files (x86)\\Интеллект\\Bmp\\Person";

		/// <summary>
		/// The full name, built as name, surname and patronymic joined by spaces. Device
		/// identifiers are tied to a user only by this string, so two users with the same full name
		/// match the same entries.
		/// </summary>
		internal string Owner { get; private set; }

		internal AccessApi Access { get; private set; }

		internal AdminApi Admin { get; private set; }

		internal User User { get; private set; }

		internal string PhotoAddress { get; private set; }

		internal string PinCode { get; private set; }

		internal List<string> UserIdList { get; private set; }

		/// <summary>
		/// Maps an identifier number to its device uid. It is seeded from IdList by owner name and
		/// grows each time an identifier is posted or reused.
		/// </summary>
		internal Dictionary<string, int?> EvriToUidList { get; private set; }
		
		internal List<IdentifierEntityList> IdList { get; private set; }

		/// <summary>
		/// Entries created by this instance. MakeBaseIdentifiers returns this list itself, and
		/// RewriteUser hands out a copy of it.
		/// </summary>
		internal List<IdentifierEntityList> ToReturn { get; private set; }

		/// <summary>
		/// With a null intUser, UserIdList, Owner, PhotoAddress and EvriToUidList stay null and
		/// PinCode becomes empty.
		/// </summary>
		internal NominalUser(AccessApi accessApi, AdminApi adminApi, List<IdentifierEntityList> idList, User intUser)
		{
			User = intUser;
			IdList = idList;
			Access = accessApi;
			Admin = adminApi;
			ToReturn = new List<IdentifierEntityList>();
			if (intUser != null && intUser.PinCode != null)
			{
				PinCode = intUser.PinCode;
			}
			else
			{
				PinCode = string.Empty;
			}

			if (User != null)
			{
				UserIdList = createCardList(User);
				Owner = $"{User.Name} {User.ExtendedParams["surname"]} {User.ExtendedParams["patronymic"]}";
				PhotoAddress = $"{IMG_ADDRESS}\\{User.Id}.bmp";
				// This runs after Owner is set, because getUidList matches entries by Owner.
				EvriToUidList = getUidList();
			}
		}

		/// <summary>
		/// Leaves every property null.
		/// </summary>
		public NominalUser() { }

		private Dictionary<string, int?> getUidList()
		{
			Dictionary<string, int?> toReturn = new Dictionary<string, int?>();
			
			if (IdList == null) return toReturn;
			foreach (IdentifierEntityList idEntity in IdList)
			{
				// Dictionary.Add throws on a repeated number, and the empty catch drops that
				// entry, so the first uid wins. For example, two owned entries numbered "65537"
				// keep the uid of the earlier one.
				if (idEntity.IdOwner.name == Owner)
				{
					try
					{
						toReturn.Add(idEntity.IdNumber, (int?)idEntity.IdUid);
					}
					catch (Exception) {}
				}
			}
			return toReturn;
		}
		
		/// <summary>
		/// With InputCode, only a non-empty PIN is posted. With any other type, each number in
		/// UserIdList is posted. An exception stops the loop, and for Card or InputCode the failure
		/// text is returned together with the entries made before it.
		/// </summary>
		internal Tuple<string, List<IdentifierEntityList>> MakeBaseIdentifiers(IdentifierBaseOptions.IdentifierTypeEnum idType)
		{
			var ownerId = new IdentifierBaseOptionsIdentifierOwner(Owner, IdentifierBaseOptionsIdentifierOwner.TypeEnum.Owner);
			try
			{
				if (idType == IdentifierBaseOptions.IdentifierTypeEnum.InputCode && !string.IsNullOrEmpty(this.PinCode))
				{
					var uidPin = makeBaseIdentifier(Access, ownerId, PinCode, idType);
					// Add throws if the number is already a key, which lands in the catch below.
					EvriToUidList.Add(PinCode, uidPin);
					// The PIN joins UserIdList so that makeUpdatedIdentifier later keeps it as a
					// non-face number.
					this.UserIdList.Add(PinCode);
				}
				else if (idType != IdentifierBaseOptions.IdentifierTypeEnum.InputCode)
				{
					foreach (var idNumber in UserIdList)
					{
						var uidCard = makeBaseIdentifier(Access, ownerId, idNumber, idType);
						EvriToUidList.Add(idNumber, uidCard);
					}
				}
			}
			catch (Exception)
			{
				switch (idType)
				{
					case IdentifierBaseOptions.IdentifierTypeEnum.Card:
						return new Tuple<string, List<IdentifierEntityList>>(Properties.Resources.WriteUserFailed, this.ToReturn);
					case IdentifierBaseOptions.IdentifierTypeEnum.InputCode: 
						return new Tuple<string, List<IdentifierEntityList>>(Properties.Resources.WritePinFailed, this.ToReturn);
				}
			}
			switch (idType)
			{
				case IdentifierBaseOptions.IdentifierTypeEnum.Card:
					return new Tuple<string, List<IdentifierEntityList>>(string.Format(Properties.Resources.WriteUserComplete, this.Owner), this.ToReturn);
				case IdentifierBaseOptions.IdentifierTypeEnum.InputCode:
					// An empty PIN gives an empty message and a fresh empty list instead of
					// ToReturn.
					var toReturn =  new Tuple<string, List<IdentifierEntityList>>(string.Empty, new List<IdentifierEntityList>());
					if (!string.IsNullOrEmpty(PinCode))
						toReturn = new Tuple<string, List<IdentifierEntityList>>(string.Format(Properties.Resources.WritePinComplete, this.Owner), this.ToReturn);
					return toReturn;
			}
			// Reached by types other than Card and InputCode, such as Faceid, whether or not
			// posting failed.
			return new Tuple<string, List<IdentifierEntityList>>(string.Empty, new List<IdentifierEntityList>()); 
		}
		
		/// <summary>
		/// The reuse lookup matches only the number and not the owner. A newly posted uid is cast
		/// to int for the entry, which throws if the response has no Uid.
		/// </summary>
		private int? makeBaseIdentifier(AccessApi access, IdentifierBaseOptionsIdentifierOwner ownerOptions, string idNumber, IdentifierBaseOptions.IdentifierTypeEnum idType)
		{
			var idOptions = new IdentifierBaseOptions(ownerOptions, idType, idNumber, IdentifierBaseOptions.LockEnum.All);
			// An identifier already on the device with this number is reused; its uid is returned
			// and nothing is posted.
			var frIds = this.IdList.FirstOrDefault(i => i.IdNumber == idNumber);
			if (frIds != null) return frIds.IdUid;
			
			var baseId = new BaseIdentifier(idOptions.IdentifierOwner, idOptions.IdentifierType, idOptions.IdentifierNumber, idOptions._Lock);
			Logging.Debug("identifier: " + baseId.IdentifierNumber + "; type: " + baseId.IdentifierType);
			var response = access.AccessIdentifierPost(baseId);
			switch (idType)
			{
				case IdentifierBaseOptions.IdentifierTypeEnum.Card:
					// With a photo present the entry for the user id is not reported here;
					// AddPhotoToDevice reports the same uid as a face_id entry instead.
					if (!File.Exists(this.PhotoAddress) || idOptions.IdentifierNumber != this.User.Id)
							this.ToReturn.Add(new IdentifierEntityList("all", idOptions.IdentifierNumber, "card", (int)response.Uid, new IdOwner(Owner, "owner"), null, null, null, null));
					break;
				case IdentifierBaseOptions.IdentifierTypeEnum.InputCode:
					this.ToReturn.Add(new IdentifierEntityList("all", idOptions.IdentifierNumber, "inputCode", (int)response.Uid, new IdOwner(Owner, "owner"), null, null, null, null));
					break;
			}
			return response.Uid;
		}
		
		/// <summary>
		/// getCards yields one string per card, so only a user with no cards falls back to a single
		/// number: the user id.
		/// </summary>
		private List<string> createCardList(User user)
		{
			if (user == null) return new List<string>();
			var cardList = new List<string>();
			if (user.Cards.Count > 0)
				cardList = getCards(user.Cards);
			if (cardList.Count == 0) cardList.Add(user.Id);
			return cardList;
		}

		private List<string> getCards(IReadOnlyList<User.Card> cards)
		{
			var toReturn = new List<string>();
			foreach (var card in cards)
			{
				// A failed parse leaves 0, and a facility above 255 fails the byte parse, so it
				// also counts as 0.
				byte.TryParse(card.Facility, out var facCode);
				int.TryParse(card.Code, out var cardCode);
				var resCard = string.Empty;
				// Facility 0 with a code above 0xFFFF keeps the full code, e.g. "70000". Otherwise
				// the facility fills the upper 16 bits over the low 16 bits of the code: facility
				// 1 with code 1 gives 65537, and facility 2 with code 70000 gives 131072 + 4464 =
				// 135536.
				if (facCode == 0 && cardCode > 0xFFFF)
					resCard = cardCode.ToString();
				else
					resCard = ((facCode << 16) | (cardCode & 0xFFFF)).ToString();
				toReturn.Add(resCard);
			}
			return toReturn;
		}

		/// <summary>
		/// For each uid in the map (EvriToUidList by default), it can first strip every time
		/// profile. It then walks the user's levels and, for each access point of type
		/// "EVRITO_AA14FB", links the time profile whose name is the access point's TimeZone
		/// number. Any exception ends the whole loop and appends the failure text to errMsg.
		/// </summary>
		internal string AssignLevels(Dictionary<string, int?> uids = null, bool removeOld = false)
		{
			var errMsg = string.Empty;
			if (uids == null)
				uids = this.EvriToUidList;
			
			try
			{
				foreach (var uid in uids)
				{
					if (removeOld)
						errMsg = removeUnnecessaryTimeProfiles(Access, uid.Value); 

					var levels = SprParser.Get().GetLevels(User, true);
					foreach (var level in levels)
					{
						// Entries equal to the default value are skipped.
						if (!level.Equals(default(KeyValuePair<int, Level>)))
						{
							foreach (var accessPoint in level.AccessPoints)
							{
								if (accessPoint.Type == "EVRITO_AA14FB")
								{
									var timeProfile = findTimeProfile(Access, accessPoint.TimeZone);
									if (timeProfile != null)
									{
										// Reading the identifier's current profiles first keeps an
										// existing link from being posted again. This costs one
										// GET per matching access point.
										if (!Access.AccessIdentifierItemIdentifierUidGet(uid.Value).TimeProfiles.UidItems.Contains(timeProfile.Uid))
											Access.AccessIdentifierItemIdentifierUidTimeprofileTimeProfileUidPost(uid.Value, timeProfile.Uid);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
				errMsg = string.IsNullOrEmpty(errMsg) ? Properties.Resources.AccignLevelFailed : $"{errMsg} / {Properties.Resources.AccignLevelFailed}";
			}
			return errMsg;
		}

		/// <summary>
		/// Deletes each linked time profile one by one. Links deleted before a failure stay
		/// deleted, and the failure comes back as text, not as an exception.
		/// </summary>
		private static string removeUnnecessaryTimeProfiles(AccessApi access, int? uid)
		{
			string errMsg = string.Empty;
			try
			{
				var currentIdenitifier = access.AccessIdentifierItemIdentifierUidGet(uid);
				currentIdenitifier?.TimeProfiles.UidItems.ForEach(p =>
					access.AccessIdentifierItemIdentifierUidTimeprofileTimeProfileUidDelete(uid, p));
			}
			catch (Exception)
			{
				errMsg = Properties.Resources.RemoveTimeProfileFailed;
			}
			return errMsg;
		}

		/// <summary>
		/// Searches only the items returned by this single request, matching profile names against
		/// the decimal string of the number, so 3 matches a profile named "3". Any error gives
		/// null, and AssignLevels treats null as no profile.
		/// </summary>
		private static TimeProfileListEntity findTimeProfile(AccessApi accessApi, int intellectNumber)
		{
			try
			{
				var response = accessApi.AccessTimeprofileItemsGet(100, 1, null, null, null);
				return response.ListItems.FirstOrDefault(p => p.Name == intellectNumber.ToString());
			}
			catch (Exception)
			{
				return null;
			}
		}
		
		/// <summary>
		/// Runs only when the photo file exists. It finds the uid of the identifier numbered with
		/// the user id, or creates a card identifier for that number first. It then patches that
		/// identifier to the Faceid type with validity times and uploads the image. An exception
		/// returns ImageUploadError, and no photo returns an empty message with a null entity.
		/// </summary>
		internal Tuple<string, IdentifierEntityList> AddPhotoToDevice()
		{
			IdentifierEntityList entity = null;
			if (File.Exists(this.PhotoAddress))
			{
				var idOptions = new IdentifierBaseOptionsIdentifierOwner(Owner, IdentifierBaseOptionsIdentifierOwner.TypeEnum.Owner);

				var imgFile = new Bitmap(this.PhotoAddress);
				var resImg = (Bitmap) (object) Controller.ResizeImage(imgFile, new Size(500, 500));
				int? identifierUid = default(int?);
				var uid = EvriToUidList.FirstOrDefault(u => u.Key == this.User.Id);
				if (uid.Key != null)
					identifierUid = uid.Value;
				try
				{
					using (MemoryStream ms = new MemoryStream())
					{
						// The resized image is re-encoded as JPEG at quality 100 and read back
						// from the stream, so the bytes sent come from that JPEG copy.
						var myEncoderParameters = new EncoderParameters(1);
						myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
						resImg.Save(ms, GetEncoder(ImageFormat.Jpeg), myEncoderParameters);
						var res = new Bitmap(ms);
						if (res != null)
						{
							var idNum = EvriToUidList.FirstOrDefault(u => u.Value == identifierUid);
							if (!identifierUid.HasValue)
							{
								// createUser posts the card and adds it to EvriToUidList, so the
								// lookup on the next line finds the new uid.
								this.createUser(new List<string>() { this.User.Id }, idOptions, IdentifierBaseOptions.IdentifierTypeEnum.Card);
								idNum = EvriToUidList.FirstOrDefault(u => u.Key == User.Id);
								identifierUid = idNum.Value;
							}
							if (idNum.Key != null)
							{
								GetCardExpired(out var fromTimestamp, out var toTimestamp);

								var idValidOptionsValidTime = new IdentifierValidOptionsValidTime(false, fromTimestamp, toTimestamp);
								var idValidOptionsValidPasses = new IdentifierValidOptionsValidPasses(true, null);

								var updateIdentifier = new UpdatedIdentifier(
									new IdentifierValidOptionsValid(idValidOptionsValidTime, idValidOptionsValidPasses),
									idOptions,
									IdentifierBaseOptions.IdentifierTypeEnum.Faceid, 
									idNum.Key,
									IdentifierBaseOptions.LockEnum.All);
								// The face identifier keeps the same uid and number; only its type
								// and validity change.
								Access.AccessIdentifierItemIdentifierUidPatchWithHttpInfo(updateIdentifier, identifierUid);

								var imageInBytes = ImageToByte(res);
								Access.AccessIdentifierItemFaceFileIdentifierUidPostWithHttpInfo(imageInBytes, identifierUid);

								var createdIdentifier = Access.AccessIdentifierItemIdentifierUidGetWithHttpInfo(identifierUid);
								entity = new IdentifierEntityList("all", createdIdentifier.Data.IdentifierNumber, "face_id", identifierUid.Value, new IdOwner(this.Owner, "owner"), null, null, null, null);
								this.ToReturn.Add(entity);
							}
						}
					}
				}
				catch (Exception)
				{
					return new Tuple<string, IdentifierEntityList>(Properties.Resources.ImageUploadError, null);
				}
			}
			return new Tuple<string, IdentifierEntityList>(string.Empty, entity);
		}

		/// <summary>
		/// With no Begin, validity starts now, and with no Expired it ends twenty years from now.
		/// </summary>
		private void GetCardExpired(out long fromT, out long toT)
		{
			var from = DateTime.Now;
			var to = DateTime.Now.AddYears(20);

			if (User.Begin != null) from = User.Begin.Value;
			if (User.Expired != null) to = User.Expired.Value;

			// The values are passed to TimeToTimestamp as they are, with no time zone conversion.
			fromT = TimeToTimestamp(from);
			toT = TimeToTimestamp(to);
		}

		internal static byte[] ImageToByte(Image img)
		{
			ImageConverter converter = new ImageConverter();
			return (byte[])converter.ConvertTo(img, typeof(byte[]));
		}

		/// <summary>
		/// Matches codecs by format GUID against the installed decoders and returns null when none
		/// matches.
		/// </summary>
		internal static ImageCodecInfo GetEncoder(ImageFormat format)
		{
			ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
			foreach (ImageCodecInfo codec in codecs)
			{
				if (codec.FormatID == format.Guid)
				{
					return codec;
				}
			}
			return null;
		}

		/// <summary>
		/// Compares card numbers. A number only in oldUser is deleted, a number in both is patched,
		/// and a number only in the current User is created. For example, old {A, B} and new {B, C}
		/// deletes A, patches B and creates C. Failure at any stage returns a message with the
		/// parameters filled in and an empty idList.
		/// </summary>
		internal Msg RewriteUser(User oldUser, out List<IdentifierEntityList> idList)
		{
			var toReturn = new Msg(string.Empty, string.Empty, "SYS_MSG");
			var cardsNew = this.createCardList(User);
			var cardsOld = this.createCardList(oldUser);
			cardsOld.RemoveAll(c => cardsNew.Contains(c));
			// Uids are taken from IdList by number alone, regardless of owner.
			var uidForDelete = new List<int?>(
				this.IdList.Where(id => cardsOld.Contains(id.IdNumber)).Select(id => (int?)id.IdUid));

			var faceId = this.IdList.FirstOrDefault(e => e.IdOwner.name == this.Owner && e.IdType == "face_id");
			// The owner's face entry is deleted once the photo file is gone.
			if (faceId != null && !(File.Exists(this.PhotoAddress)))
				uidForDelete.Add(faceId.IdUid);

			var inputCode = this.IdList.FirstOrDefault(e => e.IdOwner.name == this.Owner && e.IdType == "inputCode");
			// A missing old PIN is treated as empty, matching the constructor's default, so null
			// against empty does not count as a change.
			if (inputCode != null && !(this.PinCode.Equals(oldUser.PinCode ?? string.Empty)))
				uidForDelete.Add(inputCode.IdUid);

			// Recomputed because the earlier RemoveAll trimmed cardsOld.
			cardsOld = this.createCardList(oldUser);
			cardsNew.RemoveAll(c => !cardsOld.Contains(c));
			var uidForChange  = new List<KeyValuePair<string, int?>>(
				this.IdList.Where(id => cardsNew.Contains(id.IdNumber)).Select(id => new KeyValuePair<string, int?>(id.IdNumber, id.IdUid)));
			Dictionary <string, int?> uidPairForChange;
			try
			{
				// ToDictionary throws when IdList holds the same number twice. The catch reports
				// those repeated numbers in param2.
				uidPairForChange = uidForChange.ToDictionary(u => u.Key, u => u.Value);
			}
			catch (Exception e)
			{
				var brokenIdsValue = uidForChange.Select(p => p.Key)
					.GroupBy(p => p)
					.Where(g => g.Count() > 1)
					.Select(g => g.Key)
					.ToList();
				toReturn.SetParam("param0", $"{Properties.Resources.RewriteUserFailed}. Cards duplication (User id '{oldUser.Id}')");
				toReturn.SetParam("param1", oldUser.Id);
				toReturn.SetParam("param2", string.Join(", ", brokenIdsValue) ?? "");
				toReturn.SetParam("ex", e.Message);
				idList = new List<IdentifierEntityList>();
				return toReturn;
			}
			// With a photo, the face entry is patched along with the cards. Without one, it is
			// already queued for deletion, so any patch entry with its number and uid is dropped.
			if (faceId != null && File.Exists(this.PhotoAddress))
				uidPairForChange[faceId.IdNumber] = faceId.IdUid;
			else if (faceId != null && uidPairForChange.TryGetValue(faceId.IdNumber, out var faceUid) && faceUid == faceId.IdUid)
				uidPairForChange.Remove(faceId.IdNumber);

			cardsNew = this.createCardList(User);
			cardsNew.RemoveAll(c => cardsOld.Contains(c));
			try
			{
				this.deleteUser(uidForDelete);
				var idOptions = new IdentifierBaseOptionsIdentifierOwner(Owner, IdentifierBaseOptionsIdentifierOwner.TypeEnum.Owner);
				
				GetCardExpired(out var fromTimestamp, out var toTimestamp);

				var idValidOptionsValidTime = new IdentifierValidOptionsValidTime(false, fromTimestamp, toTimestamp);
				var idValidOptionsValidPasses = new IdentifierValidOptionsValidPasses(true, null);

				var ivov = new IdentifierValidOptionsValid(idValidOptionsValidTime, idValidOptionsValidPasses);
				this.updateUser(uidPairForChange, idOptions, ivov);
				this.createUser(cardsNew, idOptions, IdentifierBaseOptions.IdentifierTypeEnum.Card);
				
				// createUser ignores cardsNew for InputCode and posts nothing when PinCode is
				// empty.
				if (oldUser.PinCode != this.PinCode)
					this.createUser(cardsNew, idOptions, IdentifierBaseOptions.IdentifierTypeEnum.InputCode);
				
				// deleteUser has already removed a deleted face entry from IdList, so a user whose
				// photo is gone reaches AddPhotoToDevice, which then finds no file and does
				// nothing.
				if (!this.IdList.Any(e => e.IdOwner.name == this.Owner && e.IdType == "face_id"))
				{
					var result = this.AddPhotoToDevice();

					if (result.Item2 != null)
					{
						this.ToReturn.Add(result.Item2);
						this.UserIdList.Add(result.Item1);
					}
				}
			}
			catch (Exception e)
			{
				toReturn.SetParam("param0", Properties.Resources.RewriteUserFailed);
				toReturn.SetParam("param1", oldUser.Id);
				toReturn.SetParam("ex", e.Message);
				toReturn.SetParam("stack", Convert.ToBase64String(Encoding.Default.GetBytes(e.StackTrace)));
				idList = new List<IdentifierEntityList>();
				return toReturn;
			}
			toReturn.SetParam("param0", string.Format(Properties.Resources.RewriteUserComplete, this.Owner));
			idList = new List<IdentifierEntityList>(ToReturn);
			return toReturn;
		}
		
		/// <summary>
		/// Sends one bulk delete, then removes the first IdList entry for each uid. Removing a uid
		/// that is not in the list does nothing.
		/// </summary>
		private void deleteUser(List<int?> uidForDelete)
		{
			if (uidForDelete.Count > 0)
			{
				var uidArray = new UidReferenceArray(uidForDelete);
				Access.DeleteAccessIdentifierItems(uidArray);
				foreach (var uid in uidForDelete)
				{
					IdList.Remove(IdList.FirstOrDefault(id => id.IdUid == uid));
				}
			}
		}

		/// <summary>
		/// Patches each identifier, then reassigns levels with removeOld set so that profiles are
		/// rebuilt from scratch. Level errors come back as text, so they are turned into an
		/// exception to make RewriteUser report the failure.
		/// </summary>
		private void updateUser(Dictionary<string, int?> uidForChange, IdentifierBaseOptionsIdentifierOwner ownerId, IdentifierValidOptionsValid ivov)
		{
			try
			{
				foreach (var pair in uidForChange)
				{
					var updateIdentifier =
						this.makeUpdatedIdentifier(pair.Key, ownerId, ivov);
					Access.AccessIdentifierItemIdentifierUidPatch(updateIdentifier, pair.Value);
				}
				var levelErr = AssignLevels(uidForChange, true);
				if (!string.IsNullOrEmpty(levelErr))
					throw new InvalidOperationException(levelErr);
			}
			catch (Exception) { throw; }
		}

		private UpdatedIdentifier makeUpdatedIdentifier(string idNumber, IdentifierBaseOptionsIdentifierOwner ownerId, IdentifierValidOptionsValid ivov)
		{
			var iType = IdentifierBaseOptions.IdentifierTypeEnum.Card;
			// A number that is not one of the user's card numbers, or that belongs to the user's
			// face identifier (the user id of a user without cards), is taken to be the face
			// identifier when a photo exists.
			if ((!UserIdList.Contains(idNumber) || IdList.Any(e => e.IdNumber == idNumber && e.IdOwner.name == Owner && e.IdType == "face_id")) && File.Exists(PhotoAddress))
				iType = IdentifierBaseOptions.IdentifierTypeEnum.Faceid;
				
			var idOptions = new IdentifierBaseOptions(ownerId, iType, idNumber, IdentifierBaseOptions.LockEnum.All);
			return new UpdatedIdentifier(ivov, idOptions.IdentifierOwner, idOptions.IdentifierType, idOptions.IdentifierNumber, idOptions._Lock);
		}

		/// <summary>
		/// InputCode posts only the PIN, and other types post each number in cardsNew. Levels are
		/// then assigned only to the uids just created, without removing any.
		/// </summary>
		private void createUser(List<string> cardsNew, IdentifierBaseOptionsIdentifierOwner ownerOptions, IdentifierBaseOptions.IdentifierTypeEnum identifierType)
		{
			try
			{
				var newIdentifiers = new Dictionary<string, int?>();
				if (identifierType == IdentifierBaseOptions.IdentifierTypeEnum.InputCode && !string.IsNullOrEmpty(this.PinCode))
				{
					this.rewriteIdentifier(ownerOptions, identifierType, newIdentifiers, PinCode);
				}
				else if (identifierType != IdentifierBaseOptions.IdentifierTypeEnum.InputCode)
				{
					foreach (var card in cardsNew)
					{
						this.rewriteIdentifier(ownerOptions, identifierType, newIdentifiers, card);
					}
				}
				this.AssignLevels(newIdentifiers);
			}
			catch (Exception)	{ throw; }
		}

		/// <summary>
		/// Unlike makeBaseIdentifier, it always posts without checking IdList first and records
		/// card entries even when a photo exists.
		/// </summary>
		private void rewriteIdentifier(IdentifierBaseOptionsIdentifierOwner ownerOptions, IdentifierBaseOptions.IdentifierTypeEnum identifierType, Dictionary<string, int?> newIdentifiers, string card)
		{
			var idOptions = new IdentifierBaseOptions(ownerOptions, identifierType, card, IdentifierBaseOptions.LockEnum.All);
			var baseId = new BaseIdentifier(idOptions.IdentifierOwner, idOptions.IdentifierType, idOptions.IdentifierNumber, idOptions._Lock);
			var response = Access.AccessIdentifierPost(baseId);

			// Add throws if the number is already a key; createUser passes it on, so later cards in
			// the loop are not created and the caller reports the failure.
			newIdentifiers.Add(card, response.Uid);
			// This Add also throws if EvriToUidList already holds the number.
			this.EvriToUidList.Add(card, response.Uid);
			switch (identifierType)
			{
				case IdentifierBaseOptions.IdentifierTypeEnum.Card:
					this.ToReturn.Add(new IdentifierEntityList("all", idOptions.IdentifierNumber, "card", (int)response.Uid, new IdOwner(Owner, "owner"), null, null, null, null));
					break;
				case IdentifierBaseOptions.IdentifierTypeEnum.InputCode:
					this.ToReturn.Add(new IdentifierEntityList("all", idOptions.IdentifierNumber, "inputCode", (int)response.Uid, new IdOwner(Owner, "owner"), null, null, null, null));
					break;
			}
		}

		/// <summary>
		/// Overwrites Owner with oldUser's full name and deletes every IdList entry under that
		/// name, of any type. The deleted uids are returned on success, and an empty list on
		/// failure.
		/// </summary>
		internal Tuple<string, List<int?>> DeleteUser(User oldUser)
		{
			Owner = $"{oldUser.Name} {oldUser.ExtendedParams["surname"]} {oldUser.ExtendedParams["patronymic"]}";
			var uidForDelete = new List<int?>(IdList.Where(id => id.IdOwner.name == Owner).Select(id => new int?(id.IdUid)));
			try
			{
				this.deleteUser(uidForDelete);
			}
			catch (Exception)
			{
				return new Tuple<string, List<int?>>(string.Format(Properties.Resources.DeleteUserFailed, this.Owner), new List<int?>());
			}
			return new Tuple<string, List<int?>>(string.Format(Properties.Resources.DeleteUserComplete, this.Owner), uidForDelete);
		}
		
		/// <summary>
		/// Counts whole seconds from the Unix epoch. Math.Round uses round-half-to-even by default,
		/// so 2.5 seconds gives 2 and 3.5 gives 4.
		/// </summary>
		private static long TimeToTimestamp(DateTime dateTime)
		{
			var startTime = new DateTime(1970, 1, 1, 0, 0, 0);
			var toUnix = Math.Round(dateTime.Subtract(startTime).TotalSeconds, 0);
			return (long)toUnix;
		}
	}
}
