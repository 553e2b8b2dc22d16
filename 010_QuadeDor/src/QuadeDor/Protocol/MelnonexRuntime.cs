#if !MonoDevelop
using System;

namespace QuadeDor.Protocol
{
	public enum ImageFailCode
	{
		NOERROR = 0,
		UNKNOWN =1,
		INVALID_PARAM=2,
		INVALID_PASSWORD=3,
		INVALID_FP=4,
		INVALID_FACE=5,
		INVALID_CARD=6,
		INVALID_USER=7,
		FAILED_GET_SUBSERVICE=8,
		FAILED_GET_METHOD=9,
		FAILED_GET_SUBCAPS=10,
		ERROR_INSERT_LIMIT=11,
		ERROR_MAX_INSERT_RATE=12,
		FAILED_ERASE_FP=13,
		FAILED_ERASE_FACE=14,
		FAILED_ERASE_CARD=15,
		NO_RECORD=16,
		NOMORE_RECORD=17,
		RECORD_ALREADY_EXISTS=18,
		MAX_FP_PERUSER=19,
		MAX_CARD_PERUSER=20,
		EXCEED_MAX_PHOTOSIZE=21,
		INVALID_USERID=22,
		EXTRACTFEATURE_FAIL=23,
		PHOTO_EXIST=24,
		PHOTO_OVERFLOW=25,
		INVALID_PHOTO_FORMAT=26,
        EXCEED_ADMINISTRATOR_LIMIT=27,
    };
	public enum DoorOpenMethod
	{
		UNKNOWN = 0,
		PWD_ONLY = 1,
		CARD = 2,
		PWD_OR_CARD = 3,
		CARD_FIRST = 4,
		PWD_FIRST = 5,
		SECTION = 6,
		FINGERPRINTONLY = 7,
		PWD_OR_CARD_OR_FINGERPRINT = 8,
		PWD_AND_CARD_AND_FINGERPINT = 9,
		PWD_AND_FINGERPRINT = 10,
		CARD_AND_FINGERPRINT = 11,
		MULTI_PERSON = 12,
		FACEIDCARD = 13,
		FACEIDCARD_AND_IDCARD = 14,
		FACEIDCARD_OR_CARD_OR_FINGER = 15,
		FACEIPCARDANDIDCARD_OR_CARD_OR_FINGER = 16,
		USERID_AND_PWD = 17,
		FACE_ONLY = 18,
		FACE_AND_PWD = 19,
		FINGERPRINT_AND_PWD = 20,
		FINGERPRINT_AND_FACE = 21,
		CARD_AND_FACE = 22,
		FACE_OR_PWD = 23,
		FINGERPRINT_OR_PWD = 24,
		FINGERPRINT_OR_FACE = 25,
		CARD_OR_FACE = 26,
		CARD_OR_FINGERPRINT = 27,
		FINGERPRINT_AND_FACE_AND_PWD = 28,
		CARD_AND_FACE_AND_PWD = 29,
		CARD_AND_FINGERPRINT_AND_PWD = 30,
		CARD_AND_PWD_AND_FACE = 31,
		FINGERPRINT_OR_FACE_OR_PWD = 32,
		CARD_OR_FACE_OR_PWD = 33,
		CARD_OR_FINGERPRINT_OR_FACE = 34,
		CARD_AND_FINGERPRINT_AND_FACE_AND_PWD = 35,
		CARD_OR_FINGERPRINT_OR_FACE_OR_PWD = 36,
		FACEIPCARDANDIDCARD_OR_CARD_OR_FACE = 37,
		FACEIDCARD_OR_CARD_OR_FACE = 38,
		CARDANDPWD_OR_FINGERPRINTANDPWD = 39,
		PHOTO_OR_FACE = 40,
		FINGERPRINT = 41,
		PHOTO_AND_FINGERPRINT = 42,
		FACEIDCARD_OR_CARD_OR_FINGERPRINT_OR_FACE_OR_PASSWORD = 43,
		MULTI_USER_TYPE = 44,
        FACEIDCARD_OR_HEALTHCODE = 45,
	}

	[Flags]
	public enum DoorFlags
	{
		APB = 1,
		NotClosed = 2,
		Duress = 4,
		Sensor = 8,
		BreakIn = 16,
		Malicious = 32,
	}

	[Flags]
	internal enum ACFeatures
	{
		GetPhoto = 1,
		CardAuth = 2,
		FaceAuth = 4,
		AlarmRecord = 8,
		OnlySingleDoorAuth = 16,
		AsynAuth = 32,
		UserlsoLate = 64,
		SpecialDaySch = 128,
		CallLift = 256,
		MultiUserMultiTypeAuth = 512
	}

	public enum DoorAccessState
	{
		NORMAL = 0,
		CLOSEALWAYS = 1,
		OPENALWAYS = 2,
		NOPERSONNC = 3,
		NOPERSONNO = 4,
	}

	internal enum ACGen
	{
		First,
		Second
	}

    internal enum RecognitionType
    {
        WhiteLight,
        InfraRed
        
    };

    internal enum RecogintionAlgorithType
    {
        UNKNOWN,
        MELNONEX,
        SHANGTANG,
        YITU,
        HANWANG,
        FIREEYE

    };

	internal enum PassEncription
	{
		Unknown,
		PlainText,
		MD5
	}

	internal enum FPSupport
	{
		Unknown,
		No,
		Yes
	}

	internal enum MelnonexProto
	{
		SDK,
		CGI
	}
}
#endif
