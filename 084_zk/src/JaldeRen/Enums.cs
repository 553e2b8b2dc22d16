using System;

namespace JaldeRen
{
    /// <summary>
    /// Values 0-9 are fixed result codes; AccessAllowed is the only success value, every other
    /// value is a reason for refusal.
    /// </summary>
    internal enum AccessState
    {
        AccessAllowed = 0,		/* Доступ разрешен					 */
        UserBlocked = 1,		/* Сотрудник заблокирован			 */
        DateHasNotCome = 2,		/* Еще не начался срок действия пропуска */
        CardExpired = 3,		/* Срок действия пропуска закончился*/
        WrongAccessPoint = 4,		/* Работа по данному АТ недопустима */
        WrongTimezone = 5,		/* Недопустимый интервал для АТ 	 */
        NeverLevel = 6,		/* Нет уровня доступа				 */
        WrongLevel = 7,		/* Неверный уровень доступа			 */
        NotActive = 8,		/* Точка доступа не активна		 */
        Antipassback = 9		/* нарушение антипассбэка			 */
    }

    [Flags]
    public enum CamShowFlags
    {
        ShowVideo = 1,
        UnpackFullSize = 2,
        /// <summary>
        /// Four bits (16+32+64+128) share one field, so read it by masking with SetFPS instead of
        /// testing for a single bit.
        /// </summary>
        SetFPS = 16 | 32 | 64 | 128     /* Управление минимальной длительностью показа кадра */
    }

    /// <summary>
    /// Each value is a separate bit, so options can be combined with bitwise OR even though the
    /// enum has no Flags attribute.
    /// </summary>
    public enum CamButtonsOptions
    {
        ArchEnabled = 0x01,
        TimeEnabled = 0x02,
        NameEnabled = 0x04,
        MenuEnabled = 0x08,
        RaysEnabled = 0x10,
        MicsEnabled = 0x20
    }

    public enum CamMenuOptions
    {
        MenuEnabled = 0x01,
        ArmEnabled = 0x02,
        RecEnabled = 0x04,
        CamsEnabled = 0x08,
        TitlesEnabled = 0x10,
        ProcessingEnabled = 0x20,
        ExportEnabled = 0x40
    }


    public enum CamCallbackOptions
    {
        /// <summary>
        /// Zero means no bits are set, so HasFlag(WithoutVideoFrame) is always true; compare
        /// against zero instead.
        /// </summary>
        WithoutVideoFrame = 0x00,
        WithVideoFrame = 0x01,
        WithExtendedParams = 0x02,
        WithInformationLayout = 0x04,
        WithCompressedData = 0x08,
        WithoutDecode = 0x10
    }
}
