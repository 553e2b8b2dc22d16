namespace DRAREREX.QuadeDor.Protocol.Consts
{

    /// <summary>
    /// Frame type bytes, which are ASCII 'M', 'C', 'R' and 'N'.
    /// </summary>
    internal enum MessageType : byte 
    {
	    Message = 0x4d,     
	    Command = 0x43,    
	    Response = 0x52,
	    Notification = 0x4e,
    }

}
