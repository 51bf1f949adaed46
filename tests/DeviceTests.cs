using dorriFen;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace MyLocator3.Tests
{
    [TestClass]
    public class DeviceTests
    {
        /// <summary>
        /// The program's device portal is built in AppManager's static initialiser: with no locator
        /// on the bus it must come up detached, and a command must fail at once instead of hanging.
        /// </summary>
        [TestMethod]
        public void NoDeviceAttached_CommandFailsWithoutHanging()
        {
            Assert.IsFalse(AppManager.CallatoDeviceInstance.isDeviceAttached);
            uint reply = AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_SOFTWARE_VER"), 3000);
            Assert.AreNotEqual(cmdTable.response("REQ_SOFTWARE_VER"), reply);
            Assert.IsFalse(AppManager.CallatoDeviceInstance.HidSingleRead());
        }
    }
}
