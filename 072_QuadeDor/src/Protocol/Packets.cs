/*
 * Byte-valued codec identifiers and the three AVL record priority levels.
 */
namespace Protocol
{
    internal enum Codecs : byte { CODEC8 = 0x08, CODEC8Ext = 0x8E, CODEC16 = 0x10, CODEC12 = 0x0C, CODEC13 = 0x0D, CODEC14 = 0x0E }
    internal enum AVLPriority : byte { LOW, HIGH, PANIC }
}
