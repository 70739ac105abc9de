using RenroVia;
using Xunit;

namespace RenroVia.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void ExecuteCommandJoinsStdoutAndStderrWithOneNewline()
        {
            string result = new Form1().ExecuteCommand("/bin/sh", "-c \"echo out; echo err >&2\"", "/");

            Assert.Equal("out\n\nerr\n", result);
        }
    }
}
