namespace USBLibrary
{
    /// <summary>
    /// One known transmitter product: its ID, the "vid_xxxx&amp;pid_xxxx" text found in its device
    /// path, the name shown to the user and the name of its firmware file on the update server.
    /// </summary>
    public struct USBProduct
    {
        public USBProductID ProductID;
        public string VidPid;
        public string Display;
        public string ServerFile;

        public USBProduct(USBProductID productID, string vidPid, string display, string serverFile)
        {
            ProductID = productID;
            VidPid = vidPid;
            Display = display;
            ServerFile = serverFile;
        }
    }
}
