using System.Linq.Expressions;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    /// <summary>
    /// The files in this folder implement an interpreter for a subset of the
    /// programming language APL.
    /// 
    /// This class is an arbitrary singleton, representing a missing value in
    /// an array.
    /// </summary>
    class MissingValue
    {
        /// <summary>
        /// Missing values are recognised by reference to this single instance, so no other instance
        /// should be created.
        /// </summary>
        static MissingValue _Singleton = new MissingValue();

        public static MissingValue Singleton { get { return _Singleton; } }
        public override string ToString()
        {
            return "Missing value";
        }
    }
}
