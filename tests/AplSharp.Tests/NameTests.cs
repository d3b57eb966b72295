using Telsalin.AplSharp.Interpreter;
using Telsalin.AplSharp.Interpreter.Runtime;
using Xunit;

namespace AplSharp.Tests
{
    public class NameTests
    {
        [Fact]
        public void NamesAreBoundInTheirOwnSpace()
        {
            // Names live in the AplSpace passed in; a fresh space does not see x.
            var space = new AplSpace();
            Assert.Equal("", Session.Print("x←1 2 3", space));
            Assert.Equal("1 2 3", Session.Print("x", space));
            // Strand assignment binds each name to one item in order.
            Session.Print("(a b)←4 5", space);
            Assert.Equal(4, AplInterpreter.Interpret("a", space));
            Assert.Equal(5, AplInterpreter.Interpret("b", space));
            // Indexing is zero-origin, so x[1] replaces the second item.
            Session.Print("x[1]←9", space);
            Assert.Equal("1 9 3", Session.Print("x", space));
            Assert.Throws<ValueErrorException>(() => AplInterpreter.Interpret("x", new AplSpace()));
        }

        [Fact]
        public void AnUnassignedNameIsAValueErrorNamingIt()
        {
            var error = Assert.Throws<ValueErrorException>(() => AplInterpreter.Interpret("y", new AplSpace()));
            Assert.Equal("Value error: y", error.Message);
        }
    }
}
