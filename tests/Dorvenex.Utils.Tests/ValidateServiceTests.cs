/*
 * Tests ValidateKey with a key file that lists no key. Both the overload that takes a file name
 * and the overload that reads k.dat under AppContext.BaseDirectory must return false, then throw
 * FileNotFoundException once the file is deleted.
 */
using System;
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
            // Empty salt and key must still be refused.
            Assert.False(service.ValidateKey("", "", filename));

            File.Delete(filename);
            Assert.Throws<FileNotFoundException>(() => service.ValidateKey("salt", "KEY-1", filename));
        }

        [Fact]
        public void ValidateKeyReadsKDatBesideAssembly()
        {
            var service = new ValidateService();
            var filename = Path.Combine(AppContext.BaseDirectory, "k.dat");
            File.WriteAllText(filename, "plain text that lists no key\r\n");

            Assert.False(service.ValidateKey("salt", "KEY-1"));

            File.Delete(filename);
            var exception = Assert.Throws<FileNotFoundException>(() => service.ValidateKey("salt", "KEY-1"));
            // The exception must carry the full k.dat path, which shows where the two-argument
            // overload looks.
            Assert.Equal(filename, exception.FileName);
        }
    }
}
