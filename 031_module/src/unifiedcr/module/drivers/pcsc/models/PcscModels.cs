namespace unifiedcr.module.drivers.pcsc.models;

/// <summary>
/// One PC/SC reader, by name: the card's UID, a memory block, the identity-card record.
/// </summary>
public interface IPcscApi : IDisposable
{
    ValueTask<byte[]> GetUid(CancellationToken token);

    /// <summary>The block read with the 12-hex-digit key A, without the status bytes.</summary>
    ValueTask<byte[]> ReadData(string key, byte block, CancellationToken token);

    ValueTask<MykadData> ReadMykadData(CancellationToken token);
}

public record PersonData(string OrgName, bool Gender, string IdNum, string Citizenship, string Race, string Religion,
    DateTime DateIssued, DateTime BirthDate, string BirthPlace);

public record LocationData(string Address1);

/// <summary>The photo as base64 JPEG.</summary>
public record VisualData(string Photo);

/// <summary>The thumbprint minutiae as base64.</summary>
public record BiometricData(string RightThumprint, string LeftThumprint);

public record MykadData(PersonData PersonData, LocationData LocationData, VisualData VisualData, BiometricData BiometricData);
