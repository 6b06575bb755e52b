using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void StartEndsAtEndOfInput()
        {
            var input = new System.IO.StringReader("quit\n");
            System.Console.SetIn(input);
            Assert.Equal(0, Start.Program.Main(new string[0]));
        }
    }
}
