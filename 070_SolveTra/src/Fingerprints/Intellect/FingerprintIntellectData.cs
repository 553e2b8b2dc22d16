using System;
using Newtonsoft.Json;

namespace SolveTra.Fingerprints.Intellect
{
	/// <summary>
	/// Отдельный отпечаток пользователя в формате интеллекта.
	/// </summary>
	internal class FingerprintIntellectData
	{
		/// <summary>
		/// Every property is required, so a stored record lacking any field fails the whole list's
		/// parsing.
		/// </summary>
		[JsonProperty("guid", Required = Required.Always)]
		internal string Guid { get; set; }

		[JsonProperty("type", Required = Required.Always)]
		internal Int32 Type { get; set; }

		// флаг дуресса плюс задел на будущее
		[JsonProperty("flag", Required = Required.Always)]
		internal Int32 Flag { get; set; }

		[JsonProperty("template1", Required = Required.Always)]
		internal String Template1 { get; set; }

		[JsonProperty("template2", Required = Required.Always)]
		internal String Template2 { get; set; }

		[JsonProperty("is_verify", Required = Required.Always)]
		internal Boolean IsVerify { get; set; }

		[JsonProperty("has_verify_score", Required = Required.Always)]
		internal Boolean HasVerifyScore { get; set; }

		[JsonProperty("verify_score", Required = Required.Always)]
		internal Single VerifyScore { get; set; }

		/// <summary>
		/// Defaults give empty strings rather than nulls, so a blank record still serializes with
		/// every required field.
		/// </summary>
		public FingerprintIntellectData()
		{
			this.Guid = String.Empty;
			this.Type = 0;
			this.Flag = 0;
			this.Template1 = String.Empty;
			this.Template2 = String.Empty;
			this.IsVerify = false;
			this.HasVerifyScore = false;
			this.VerifyScore = 0;
		}
	}
}
