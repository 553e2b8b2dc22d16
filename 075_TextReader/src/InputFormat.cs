/*
 * Selectable input formats; Default is the enum's zero value.
 */
namespace TextReader {
	internal enum InputFormat {
		Default,
		Honeywell,
		ABC,
		Veldedor,
	}
}
