using System.IO;
using Xunit;

namespace Dorvenex.Utils.Tests
{
    public class ValidateServiceTests
    {
        [Fact]
        public void ValidateKeyWithFileRefusesUnlistedKeyAndThrowsForMissingFile()
        {
            var service = new ValidateService();
            var filename = Path.GetTempFileName();
            File.WriteAllText(filename, "plain text that lists no key\r\nsecond line\r\n");

            Assert.False(service.ValidateKey("salt", "KEY-1", filename));
            Assert.False(service.ValidateKey("", "", filename));

            File.Delete(filename);
            Assert.Throws<FileNotFoundException>(() => service.ValidateKey("salt", "KEY-1", filename));
        }
    }
}
