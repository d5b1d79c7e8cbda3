/*
 * Checks that Checksum.SHA256CheckSum gives the expected lowercase hex digest for a small ASCII
 * file, and an empty string once that file is deleted.
 */
using System.IO;
using System.Text;
using Xunit;

namespace Launcher.Tests
{
    public class ChecksumTests
    {
        [Fact]
        public void GivesLowercaseHexSha256OrEmptyForMissingFile()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "abc", Encoding.ASCII);
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Checksum.SHA256CheckSum(path));
            File.Delete(path);
            Assert.Equal(string.Empty, Checksum.SHA256CheckSum(path));
        }
    }
}
