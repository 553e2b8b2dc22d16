using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolveTra.Faces.Intellect
{
	/// <summary>
	/// Отдельное лицо пользователя в формате интеллекта.
	/// </summary>
	internal class FaceIntellectData
	{
		[JsonProperty("flag", Required = Required.Always)]
		internal Byte Flag { get; set; }

		[JsonProperty("image_data", Required = Required.Always)]
		internal String ImageData { get; set; }

		/// <summary>
		/// Lengths and IR fields are optional on read and default to 0 or the constructor's values
		/// when absent.
		/// </summary>
		[JsonProperty("image_len", Required = Required.Default)]
		internal UInt16 ImageLen { get; set; }

		[JsonProperty("ir_image_data", Required = Required.Default)]
		internal String IRImageData { get; set; }

		[JsonProperty("ir_image_len", Required = Required.Default)]
		internal UInt16 IRImageLen { get; set; }

		/// <summary>
		/// Required, so a stored face without template data fails parsing of the whole list.
		/// </summary>
		[JsonProperty("template_data", Required = Required.Always)]
		internal List<String> TemplateData { get; private set; }

		[JsonProperty("is_template_ex", Required = Required.Default)]
		internal Boolean IsTemplateEx { get; set; }

		[JsonProperty("template_is_ir", Required = Required.Default)]
		internal List<Byte> TemplateIsIR { get; private set; }

		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public FaceIntellectData()
		{
			this.ImageData = String.Empty;
			this.IRImageData = String.Empty;
			this.TemplateData = new List<string>();
			this.TemplateIsIR = new List<byte>();
		}
	}
}
