namespace USBLibrary
{
    /// <summary>
    /// Success is 0. Any other value means the transfer did not complete.
    /// </summary>
    public enum USBErrorCode
    {
        Success = 0,
        WriteError,
        ReadError,
        ReceiveError,
        VerifyError,
        OperationAborted
    }

    /// <summary>
    /// UNK at -1 lies outside the real range. The rest count up from 0, so inserting an entry
    /// shifts every later ID.
    /// </summary>
    public enum USBProductID
    {
        UNK = -1,			//unknown
        TX_Gen = 0,         //generators
        TX_10W_ARMBoot,     //co10 - bootloader mode
        TX_5W_ARMBoot,      //co5 - bootloader mode
        TX_10W_ARMBootDual, //HG10 - bootloader mode
        TX_5W_ARMBootDual,   //co 5 - bootloader mode
        TX_25W_ARMBoot,		//co25 - bootloader mode
        TX_5W_ARMBootM5,	//co5M5 - bootloader mode
        TX_10W_ARMBootM5	//CO10M5 - bootloader mode
    }
}
