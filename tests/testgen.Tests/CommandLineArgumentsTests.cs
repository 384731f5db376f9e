using KellermanSoftware.Common;
using Xunit;

namespace testgen.Tests
{
    public class CommandLineArgumentsTests
    {
        /// <summary>
        /// A switch starts with / or -, its name runs to the first : or =, and the rest is its value
        /// </summary>
        [Fact]
        public void ParsesSwitchesAndIgnoresOtherArguments()
        {
            var parameters = new CommandLineArguments(new[] { @"/a:C:\x\y", "-b:/tmp/a", "/c=d:e", "-flag", "loose", "" }).Parameters;

            Assert.Equal(4, parameters.Count);
            Assert.Equal(@"C:\x\y", parameters["a"]);
            Assert.Equal("/tmp/a", parameters["b"]);
            Assert.Equal("d:e", parameters["c"]);
            Assert.Equal(string.Empty, parameters["flag"]);
        }
    }
}
