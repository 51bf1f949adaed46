/*
 * Checks that PeekLogDetails reads a survey time-date of 0 from an all-zero 2000-byte buffer, both
 * at offset 0 and at offset 64.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using dorriFen;

namespace Vloc3.Test
{
    [TestClass]
    public class DatalogTypesTest
    {
        [TestMethod]
        public void DatalogGpsV3_test()
        {
            byte[] ba = new byte[2000];
            uint dls = (uint)DatalogGpsRecordV3.PeekLogDetails(ba, 0).surveyTimeDate;
            Assert.AreEqual(0u, dls);
            dls = (uint)DatalogGpsRecordV3.PeekLogDetails(ba, 64).surveyTimeDate;
            Assert.AreEqual(0u, dls);
        }

    }
}
