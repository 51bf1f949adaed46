namespace dorriFen
{
    /// <summary>
    /// Security key (dongle) levels, as MainWindow.dongleLevel holds them and as the pages compare
    /// them with SecurityLevelEdit and SecurityLevelWrite. Blank is no key: the pages whose edit
    /// level is above it stay hidden.
    /// </summary>
    public enum AccessLevel
    {
        Blank = 0,
    }

    /// <summary>
    /// Supervisor lock levels of a page (TabBase.SupervisorLock, 0 to 2). UserMode is the unlocked
    /// level, which every user reaches.
    /// </summary>
    public enum SUPERVISOR_LEVEL
    {
        UserMode = 0,
    }
}
