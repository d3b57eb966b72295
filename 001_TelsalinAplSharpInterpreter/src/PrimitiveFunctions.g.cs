#pragma warning disable 1591
namespace Telsalin.AplSharp.Interpreter {
using Telsalin.AplSharp.Interpreter.Runtime;
using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

static partial class PrimitiveFunctions {
}

}
#pragma warning restore 1591
