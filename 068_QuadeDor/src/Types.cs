using System;

namespace QuadeDor
{
  /// <summary>
  /// How a device decides whether an incoming packet is its own.
  /// </summary>
  internal enum SNMPFindingAlgoritm
  {
    IpAndEnterpriseOid = 0,
    OnlyEnterpriseOid,
    OnlyIP
  }

  internal enum UseModes
  {
    NotUse = 0,
    None = NotUse,
    State,
    Event,
    Both
  }

  /// <summary>
  /// These are wire version numbers, so 3 is assigned explicitly after V2 = 1; Bad marks an
  /// unparsable version.
  /// </summary>
  internal enum SNMPVersion : byte
  {
    V1 = 0,
    V2,
    V3 = 3,
    Bad = 0xFF,
    SNMPv1 = V1,
    SNMPv2 = V2,
    SNMPv3 = V3
  }

  /// <summary>
  /// Bits of the v3 msgFlags byte; test with HasFlag as more than one may be set.
  /// </summary>
  [Flags]
  internal enum SNMPMsgFlags : byte
  {
    //						    |reportable|encrypted|authenticated|
    Authenticated = 0x01,//	    |     0    |   0    |      1      |
    Encrypted = 0x02,	//     |     0    |   1    |      1      |
    Reportable = 0x04,	//     |     1    |   0    |      1      |

    // {authFlag, privFlag} = {0, 1} is an illegal combination.
  };

  /// <summary>
  /// Values are the security model numbers carried in v3 messages.
  /// </summary>
  internal enum SNMPSecurityModes : byte
  {
    V1 = 0x01,
    V2C = 0x02,
    USM = 0x03,
    UserSecurityModel = USM
  };

  /// <summary>
  /// ASN.1 and SNMP tag bytes. BITS shares the OctetString value, so switching on this enum cannot
  /// tell them apart.
  /// </summary>
  internal enum SNMPFrame : byte
  {
    Integer = 0x02,
    BitString = 0x03,     // наверно не используется
    OctetString = 0x04,
    BITS = 0x04,          // OctetString
    Null = 0x05,          // для запросов get-request, get-next-request, get-bulk-request (NULL type)
    OID = 0x06,

    Sequence = 0x30,

    IPAddress = 0x40,     // [APPLICATION 0] с библиотеки //http://www.ietf.org/rfc/rfc1442.txt
    Counter32 = 0x41,     // Counter
    Gauge32 = 0x42,       // unsigned int
    TimeTicks = 0x43,     // время работы устройства в сотых долях секунды
    Opaque = 0x44,
    NsapAddress = 0x45,   // адрес в пространстве имен
    Counter64 = 0x46,     // уже 64 бита информации
    UInteger32 = 0x47,

    Float = 0x78,         // наверно не используется
    Double = 0x79,        // наверно не используется

    GetRequest = 0xa0,
    GetNextRequest = 0xa1,
    GetResponce = 0xa2,
    SetRequest = 0xa3,
    TrapV1 = 0xa4,
    InformRequest = 0xa6,
    TrapV2 = 0xa7,

    INTEGER = Integer,
    OCTSTRING = OctetString,
    String = OctetString,
    NULL = Null,
    SEQQUENCE = Sequence,
    TrapAddress = IPAddress,   // v1 trap agent-addr (NetworkAddress)
    TrapTimeStamp = TimeTicks  // v1 trap time-stamp
  };

  /// <summary>
  /// Generic trap codes of a v1 trap; EnterpriseSpecific means the specific code and enterprise OID
  /// carry the meaning.
  /// </summary>
  internal enum TrapGeneric : byte
  {
    // V1   
    ColdStart = 0x00,         // 0x00 - холодная перезагрузка
    WarmStart = 0x01,         // 0x01 - подогрев устройства
    LinkDown = 0x02,          // 0x02 - получен статус "Линия отключена"
    LinkUp = 0x03,            // 0x03 - получен статус "Линия подключена"
    AuthenticationFailure = 0x04, // 0x04 - неавторизованный доступ
    EgpNeighborLoss = 0x05,   // 0x05 - имеется обмен по протоколу EGP
    EnterpriseSpecific = 0x06 // 0x06 - любое другое из вендорских событий
  }
}
