/*
 * Positions of area flags, numbered implicitly from 0 in declaration order, 73 in all. No member
 * has an explicit value, so inserting, removing or reordering any member renumbers every one after
 * it; new flags can be added only at the end without shifting others.
 */
namespace DRAREREX.QuadeDor.Protocol.Consts
{
    internal enum AreaFlagIndex : byte
    { 
        /// <summary>
        /// Alarm is 0, CustomAlarm 53, ZoneWarning 54, FireSounder 69, PAConfirmed 70 and
        /// SeismicAlarm 72.
        /// </summary>
        Alarm,
	    GuardAlarm,    
	    GuardAccessAlarm,
	    EntryAlarm,
	    ConfirmedAlarm,
	    AudibleAlarm24h,
	    SilentAlarm24h,
	    GasAlarm24h,
	    PAAlarm,     
	    PASilentAlarm,
	    DuressAlarm,    
	    FireAlarm,     
	    MedicalAlarm,
	    AuxiliaryAlarm,    
	    TamperAlarm,   
	    Abort,  
	    Ready,  
	    Entry,  
	    SecondEntry,   
	    Exit,   
	    EntryExit,
	    Armed,  
	    FullArmed,  
	    PartArmed,  
	    PartArming,    
	    ForceArmable,
	    ForceArmed,    
	    ArmFailed,  
	    BellSAB,   
	    BellSCB,   
	    Strobe,    
	    DetectorLatch,     
	    DetectorReset,     
	    WalkTest,   
	    Omitted,   
	    Omit24h,   
	    ResetRequired,     
	    DoorStrike,    
	    ChimeMimic,    
	    ChimeEnabled,      
	    DoubleKnockActive,     
	    BeamPair,   
	    ZoneOnTest,    
	    TestFailed,    
	    InternalAlarm,     
	    AutoArming,    
	    TimeArming,    
	    Code1Entered,  
	    Code2Entered,  
	    AreaSecured,   
	    PartArm1,  
	    PartArm2,  
	    PartArm3,  
	    CustomAlarm,   
        		
	//** NOTE **
	//
	//The following flags are not supported by the Elite 12/24
	//
        
	    ZoneWarning,   
	    ArmFailWarning,
	    ForcedEntry,   
	    ZonesLockedOut,    
	    AllArmed,   
	    TimeArmDisabled,   
	    ArmedAlarm,    
	    IntruderAlarm, 
	    SpeakerMimic,  
	    FullArmedExit, 
	    DetectorFault, 
	    DetectorMasked,    
	    FaultPresent,  
	    LEDControl,    
	    FullArmedEntry,    
	    FireSounder,   
	
	//    
	//Elite 88/168 only
	//
	
	    PAConfirmed, 
	    ConfirmedIntruder, 
	    SeismicAlarm, 
    }

}
