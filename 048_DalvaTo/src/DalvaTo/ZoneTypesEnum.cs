/*
 * Zone type codes stored in one byte each.
 */
namespace DalvaTo
{
    enum ZoneTypesEnum : byte
    {
        INSTANT_ZONE = 0x00,
        ZONE_24_HOUR = 0x01,
        DELAY_ZONE = 0x02,
        INTERNAL_ZONE = 0x03,
        KEY_ZONE = 0x04,
        FIRE_ALARM_ZONE = 0x05,
        PERIMETER_ZONE = 0x06,
        ZONE_24_HOUR_SILENCE = 0x07,
        ZONE_24_HOUR_AUXILIARY = 0x08,
        ZONE_24_HOUR_SHOCKING = 0x09,
        EMERGENCY_DOOR_OPEN = 0x0a,
        EMERGENCY_DOOR_CLOSED_ZONE = 0x0b,
        TIMEOUT_ZONE = 0x0c,
        /// <summary>
        /// Values 0x00 to 0x0c run without gaps, but SHIELD_ZONE jumps to 0xff, the largest byte
        /// value, apart from them.
        /// </summary>
        SHIELD_ZONE = 0xff
    };
}
