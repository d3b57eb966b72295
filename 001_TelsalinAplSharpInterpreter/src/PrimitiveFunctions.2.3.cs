using System.Dynamic;
using System.Linq.Expressions;
using Microsoft.CSharp.RuntimeBinder;

namespace Telsalin.AplSharp.Interpreter
{
    static partial class PrimitiveFunctions
    {
    }
}
