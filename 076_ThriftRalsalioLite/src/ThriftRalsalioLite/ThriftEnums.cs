/*
 * Declares the enumerations used by the Thrift types; Keyboard_type and Generic_error_code, for
 * example, are written as i32 by casting to int and cast back on read. Members without an explicit
 * value are numbered from 0 in declaration order, so inserting or reordering them changes the
 * numbers sent and how received numbers are understood, while enums with explicit values keep
 * their numbers regardless of order.
 */
#pragma warning disable 1591

namespace ThriftRalsalioLite
{

  /// <summary>
  /// Print_no_media is 0 and Print_receipt_80 is 6.
  /// </summary>
  public enum Print_media_type
  {
    Print_no_media,
    Print_standard,
    Print_sheet_305x244,
    Print_sheet_343x279,
    Print_sheet_420x280,
    Print_receipt_57,
    Print_receipt_80,
  };

  /// <summary>
  /// With one member, Ink_ribbon_hint_param is 0, which is also the default of an unassigned value
  /// of this type.
  /// </summary>
  public enum Kpml_optional_param_keys
  {
    Ink_ribbon_hint_param,
  };

  /// <summary>
  /// Numbered 0 to 8 in order, so Portugese_keyboard is 8.
  /// </summary>
  public enum Keyboard_language
  {
    English_keyboard,
    Engish_keyboard,
    French_keyboard,
    German_keyboard,
    Italian_keyboard,
    Spanish_keyboard,
    Japanese_keyboard,
    Chinese_keyboard,
    Portugese_keyboard,
  };

  /// <summary>
  /// Enroll_ok is 0 and the last member, Enroll_err_not_available, is 13.
  /// </summary>
  public enum Enroll_oper_result
  {
    Enroll_ok,
    Enroll_err,
    Enroll_not_available,
    Enroll_err_timeout,
    Enroll_err_abort,
    Enroll_err_device_not_fount,
    Enroll_err_server_error,
    Enroll_err_missing_user_id,
    Enroll_err_cannot_download_device_list,
    Enroll_err_print_error,
    Enroll_err_timeout_fingerprint,
    Enroll_err_already_enroll,
    Enroll_err_not_enroll,
    Enroll_err_not_available,
  };

  /// <summary>
  /// Print_no_error is 0 and Print_printer_head_failure is 15.
  /// </summary>
  public enum Print_error
  {
    Print_no_error,
    Print_printer_busy,
    Print_not_enough_ink,
    Print_not_enough_media,
    Print_printer_not_ready,
    Print_printer_cover_open,
    Print_printer_ink_ribbon_not_set,
    Print_printer_check_failed,
    Print_no_data_available,
    Print_not_available,
    Print_not_enough_membrane,
    Print_cannot_get_ack,
    Print_no_compatible_ink,
    Print_printer_unknown_printer_id,
    Print_printer_unknown_ink_res,
    Print_printer_head_failure,
  };

  /// <summary>
  /// Verify_ok is 0 and Verify_not_available is 11.
  /// </summary>
  public enum Verify_oper_result
  {
    Verify_ok,
    Verify_err,
    Verify_err_timeout,
    Verify_err_abort,
    Verify_err_device_not_found,
    Verify_err_server_error,
    Verify_err_missing_user_id,
    Verify_err_cannot_download_device_list,
    Verify_err_timeout_fingerprint,
    Verify_err_already_enroll,
    Verify_err_not_enroll,
    Verify_not_available,
  };

  public enum License_type
  {
    Perpetual_license,
    Time_domain_license,
  };

  public enum Print_media_source_type
  {
    Printer_main_input_tray,
    Printer_manual_fed_input_tray,
    Printer_optional_sheet_feeder,
    Printer_roll_feeder,
    Printer_alternative_input_tray,
  };

  public enum Kpml_events_keys
  {
    Kpml_evt_scan,
    Kpml_evt_keypad,
    Kpml_evt_cartridge,
    Kpml_evt_fingerprint,
    Kpml_evt_usb_device,
    Kpml_evt_charger,
    Kpml_evt_battery,
    Kpml_evt_cancel,
    Kpml_evt_no_event,
    Kpml_evt_oper_result,
  };

  /// <summary>
  /// Explicit values pin each level's number, so reordering these lines would not change what is
  /// sent.
  /// </summary>
  public enum Totp_detail_level
  {
    Totp_ultra_light = 0,
    Totp_light = 1,
    Totp_medium = 2,
    Totp_high = 3,
  };

  /// <summary>
  /// Values are explicit and not contiguous: 4 to 6 have no member, so a received 5 matches no
  /// name.
  /// </summary>
  public enum Rfid_credential_kind
  {
    Rfid_no_credential = 0,
    Rfid_mifare = 1,
    Rfid_osdp = 2,
    Rfid_iclass = 3,
    Rfid_auto = 7,
  };

  /// <summary>
  /// Numbering starts at 1, so the default value 0 of an unassigned Progressbar_param matches no
  /// member.
  /// </summary>
  public enum Progressbar_param
  {
    Unlimited_spinning = 1,
    Auto_increment = 2,
  };

  public enum Enroll_other_identifier
  {
    No_other_identifier,
    Username,
    St_seven_bytes_id,
    Bank_card,
  };

  /// <summary>
  /// Full_keyboard is 0, so it is the Keyboard_type of a Keypad_optional_param built with the
  /// parameterless constructor until a setter or Read changes it.
  /// </summary>
  public enum Keyboard_type
  {
    Full_keyboard,
    Numeric_keyboard,
  };

  public enum Check_connection_oper_result
  {
    Check_connection_oper_result_ok = 0,
    Check_connection_oper_result_device_not_found = 1,
    Check_connection_oper_result_device_not_responding = 2,
    Check_connection_oper_result_device_internal_firmware_error = 3,
    Check_connection_oper_result_generic_error = 4,
  };

  public enum Print_format
  {
    Print_mono_8_bit,
    Print_grey_level_8_bit,
    Print_rgb_24_bit,
    Print_bmp_raster_data,
    Print_pcl_data,
    Print_pdf_data,
  };

  public enum Charger_state
  {
    No_charger = 0,
    Charging = 1,
    Charging_finished = 2,
    Charger_anomaly = 3,
  };

  /// <summary>
  /// Left hand takes 0 to 4, right hand 5 to 9, and No_finger is 10.
  /// </summary>
  public enum Finger_position
  {
    Left_little,
    Left_ring,
    Left_middle,
    Left_index,
    Left_thumb,
    Right_thumb,
    Right_index,
    Right_middle,
    Right_ring,
    Right_little,
    No_finger,
  };

  public enum Config_file_format
  {
    Old_msc_fprintd_format,
    New_json_format,
  };

  /// <summary>
  /// Print_no_format is 0 and Print_tk80112 is 11.
  /// </summary>
  public enum Print_media_size
  {
    Print_no_format,
    Print_tk4325,
    Print_tk3326,
    Print_tk3534,
    Print_tk4334,
    Print_tk4534,
    Print_tk3544,
    Print_tk5748,
    Print_tk5758,
    Print_tk5760,
    Print_tk7858,
    Print_tk80112,
  };

  public enum Ink_ribbon
  {
    YMC,
    YMCKO,
    YMCKOK,
    YMCFK,
    YMCKOKOK,
  };

  /// <summary>
  /// Repeats the five ribbon names of Ink_ribbon with the same numbers, 0 to 4, and adds
  /// Ribbon_unknown as 5.
  /// </summary>
  public enum Ink_ribbon_hint
  {
    Ribbon_YMC,
    Ribbon_YMCKO,
    Ribbon_YMCKOK,
    Ribbon_YMCFK,
    Ribbon_YMCKOKOK,
    Ribbon_unknown,
  };

  public enum Print_from
  {
    Print_thumb,
    Print_index_and_thumb,
    Print_index,
    Print_ring_and_thumb,
    Print_ring_and_index,
    Print_big_finger,
    Print_all_fingers,
  };

  public enum Usb_status
  {
    No_usb_device,
    Unsupported_usb_device,
    Usb_device,
  };

  public enum Kpml_oper_code
  {
    Kpml_get_fmd,
    Kpml_finalize_single_fp,
  };

  /// <summary>
  /// Declared out of numeric order, but every member has an explicit value, so Totp_no_err stays 0
  /// and Totp_other_err stays 3.
  /// </summary>
  public enum Totp_error_code
  {
    Totp_other_err = 3,
    Totp_no_err = 0,
    Totp_generic_error = 1,
    Totp_hmac_seed_needed_error = 2,
  };

  public enum Specific_device_param
  {
    Max_finger_number,
  };

  public enum Generic_error_code
  {
    Genericerr_no_error,
    Genericerr_other_error,
  };

  public enum Barcode_type
  {
    Barcode_none,
    Barcode_datamatrix,
    Barcode_qrcode,
  };

  public enum Ppi_param
  {
    Plastic_option,
    Local_authentication_option,
    Event_option,
  };

  public enum Fps_device
  {
    Galvenix_sensor,
    Galvenix_multiscanner,
    Galvenix_colordual,
  };

  public enum Kpml_print_mode
  {
    Mono_mode,
    Color_mode,
    Card_mode,
  };

  /// <summary>
  /// Cancel_in_progress is 0 and Cancel_not_running is 6.
  /// </summary>
  public enum Cancel_operation_out
  {
    Cancel_in_progress,
    Cancel_enroll_started,
    Cancel_verify_started,
    Cancel_identify_started,
    Cancel_totp_started,
    Cancel_canceled,
    Cancel_not_running,
  };

  /// <summary>
  /// Battery_too_low is 0, so it is the value of an unassigned Battery_state.
  /// </summary>
  public enum Battery_state
  {
    Battery_too_low = 0,
    Battery_good = 1,
    Battery_anomaly = 2,
  };
}
