/*
 * Builds the interpreter's magic functions by running an APL script, embedded as an assembly
 * resource, inside a private AplSpace, and then keeping the definitions it produces. The static
 * constructor loads the script and calls Initialise. Initialise first binds C# helpers and
 * constants into the space under the names the script can refer to, then interprets the script,
 * then reads each expected definition back out by name into a static property. Missing functions
 * fall back to a placeholder that raises a NONCE ERROR. Missing or mistyped operators raise
 * ArgumentException instead.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    /// <summary>
    /// This is a collection of utility functions that are used by the CodeGenerator when building the C# version of the APL code.
    /// 
    /// A call to "AplSharpMagic.Drop" let's the CodeGenerator know that this is a magic function and it should be compiled
    /// using the utility function availble here. 
    /// 
    /// This mechanism is used to send objects from the "runtime environment", which is already loaded, to the script compiler.
    /// </summary>
    internal static class MagicFunctions
    {
        /// <summary>
        /// Placeholder returned by GetFunction when the script has no function under a requested
        /// name, so calling that magic function raises a NONCE ERROR instead of failing on null.
        /// </summary>
        private static readonly AplFunction ThrowNonceError;

        /// <summary>
        /// The static constructor runs once, before the first use of any member, so every property
        /// is filled before the code generator reads it. An exception thrown here, such as
        /// GetMonadicOperator's ArgumentException, reaches callers wrapped in a
        /// TypeInitializationException.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static MagicFunctions()
        {
            var script = LoadAplScriptFromResource("MagicFunctions.as");

            // This must be assigned before Initialise runs, because GetFunction returns this field
            // for any missing name; otherwise those properties would be set to null.
            ThrowNonceError = new AplFunction("NonceError", _ThrowNonceError);

            MagicFunctions.Initialise(script);
        }

        /// <summary>
        /// Returns the text of the first manifest resource whose name ends with the given name,
        /// ignoring case, so a namespace-prefixed resource name still matches. Returns an empty
        /// string when no resource matches.
        /// </summary>
        private static string LoadAplScriptFromResource(string name)
        {
            var assembly = GetAssembly();

            var names = assembly.GetManifestResourceNames();
            foreach (var resource in names)
            {
                if (resource.EndsWith(name, StringComparison.OrdinalIgnoreCase))
                {
                    var stream =  assembly.GetManifestResourceStream(resource);
                    // Disposing the reader also closes the resource stream.
                    using (var sr = new StreamReader(stream))
                        return sr.ReadToEnd();
                }
            }
            return "";
        }

        /// <summary>
        /// Takes the assembly's simple name out of an assembly-qualified type name. For
        /// "Sample.Type, SampleAsm, Culture=neutral", the first comma is followed by a space, so
        /// skipping two characters leaves "SampleAsm, Culture=neutral". Cutting at the next comma
        /// and trimming then gives "SampleAsm".
        /// </summary>
        private static string GetNameOfAssemblyFromType(Type type)
        {
            string s = type.AssemblyQualifiedName;
            var t = s.Substring(2 + s.IndexOf(','));
            return t.Substring(0, t.IndexOf(',')).Trim();
        }

        private static Assembly GetAssembly()
        {
            return typeof(MagicFunctions).Assembly;
        }

        /// <summary>
        /// This function initialises the magic functions (which are APL code).
        /// 
        /// As such this method represents a subset of the interpreter itself, but functionally this
        /// method creates utilities using an older, more primitive variant - which is to say, the C# written
        /// runtime which is inside this same project.
        /// </summary>
        /// <param name="script">The APL script that defines the magic functions.</param>
        public static void Initialise(string script)
        {
            // Each call works in a new space, so definitions from an earlier script do not carry
            // over.
            var space = new AplSpace();

            // Add in some utility functions
            AddToSpace(space, "IsFunction", IsFunction);
            AddToSpace(space, "OperandToCharVec", OperandToCharVec);
            // The error types are bound as plain values, so the script can pass them as the right
            // argument of Throw.
            AddToSpace(space, "RankError", ErrorType.RankError);
            AddToSpace(space, "LengthError", ErrorType.LengthError);
            AddToSpace(space, "DomainError", ErrorType.DomainError);
            AddToSpace(space, "SyntaxError", ErrorType.SyntaxError);
            AddToSpace(space, "IndexError", ErrorType.IndexError);
            AddToSpace(space, "NonceError", ErrorType.NonceError);
            AddToSpace(space, "Throw", Throw);

            AddToSpace(space, "NumericScalarDyadic", PrimitiveFunctions.NumericScalarDyadic);
            AddToSpace(space, "NumericScalarMonadic", PrimitiveFunctions.NumericScalarMonadic);

            AddToSpace(space, "Utilities_scalar_power", MagicFunctionUtilities.ScalarPower);
            AddToSpace(space, "Utilities_Log", MagicFunctionUtilities.NaturalLog);
            AddToSpace(space, "Math_E", Math.E);
            AddToSpace(space, "Math_Sin", MagicFunctionUtilities.Sin);
            AddToSpace(space, "Math_Cos", MagicFunctionUtilities.Cos);
            AddToSpace(space, "Math_Tan", MagicFunctionUtilities.Tan);
            AddToSpace(space, "Math_Sinh", MagicFunctionUtilities.Sinh);
            AddToSpace(space, "Math_Cosh", MagicFunctionUtilities.Cosh);
            AddToSpace(space, "Math_Tanh", MagicFunctionUtilities.Tanh);
            AddToSpace(space, "Math_Asin", MagicFunctionUtilities.Asin);
            AddToSpace(space, "Math_Acos", MagicFunctionUtilities.Acos);
            AddToSpace(space, "Math_Atan", MagicFunctionUtilities.Atan);
            AddToSpace(space, "Math_Asinh", MagicFunctionUtilities.Asinh);
            AddToSpace(space, "Math_Acosh", MagicFunctionUtilities.Acosh);
            AddToSpace(space, "Math_Atanh", MagicFunctionUtilities.Atanh);

            // The script runs with the helpers above in scope, and its definitions land in the
            // same space's context, where the lookups below find them.
            AplInterpreter.Interpret(script, space);
            // Functions and operators are looked up differently here. A missing function quietly
            // becomes the NONCE ERROR placeholder. A missing operator, or a name bound to the
            // wrong kind, throws ArgumentException.
            Drop = GetFunction("Drop", space);
            Take = GetFunction("Take", space);
            Commute = GetMonadicOperator("Commute", space);
            Power = GetFunction("Power", space);
            Logarithm = GetFunction("Logarithm", space);
            Pick = GetFunction("Pick", space);
            Gcd = GetFunction("Gcd", space);
            Lcm = GetFunction("Lcm", space);
            MemberOf = GetFunction("MemberOf", space);
            Circle = GetFunction("Circle", space);
            Compose = GetDyadicOperator("Compose", space);
            IndexOf = GetFunction("IndexOf", space);
            PowerOperator = GetDyadicOperator("PowerOp", space);
            Reduce = GetMonadicOperator("Reduce", space);
            Binomial = GetFunction("Binomial", space);
            JoinFirst = GetFunction("JoinFirst", space);
            Rotate = GetFunction("Rotate", space);
            RotateFirst = GetFunction("RotateFirst", space);
            ReplicateFirst = GetFunction("ReplicateFirst", space);
            Rank = GetDyadicOperator("Rank", space);
            Transpose = GetFunction("Transpose", space);
            OuterProduct = GetMonadicOperator("OuterProduct", space);
            Replicate = GetFunction("Replicate", space);
            Scan = GetMonadicOperator("Scan", space);
            ScanFirst = GetMonadicOperator("ScanFirst", space);
            ReduceFirst = GetMonadicOperator("ReduceFirst", space);
            Expand = GetFunction("Expand", space);
            ExpandFirst = GetFunction("ExpandFirst", space);
            InnerProduct = GetDyadicOperator("InnerProduct", space);
            BaseValue = GetFunction("BaseValue", space);
            Representation = GetFunction("Representation", space);
            Partition = GetFunction("Partition", space);
            Index = GetFunction("Index", space);
            Union = GetFunction("Union", space);
            ScalarPervade = GetMonadicOperator("ScalarPervade", space);
        }

        /// <summary>
        /// Wraps a two-argument delegate as an APL function and binds it under the name, replacing
        /// any earlier binding in the context.
        /// </summary>
        private static void AddToSpace(AplSpace space, string name, Func<object, object, object> function)
        {
            space.Context.SetValue(name, new AplFunction(name, function));
        }

        private static void AddToSpace(AplSpace space, string name, Func<object, object, object, object> function)
        {
            space.Context.SetValue(name, new AplMonadicOperator(name, function));
        }

        private static void AddToSpace(AplSpace space, string name, Func<object, object, object, object, object> function)
        {
            space.Context.SetValue(name, new AplDyadicOperator(name, function));
        }

        private static void AddToSpace(AplSpace space, string name, object value)
        {
            space.Context.SetValue(name, value);
        }

        /// <summary>
        /// Loosely based on 'Throw &lt;- ⎕SIGNAL'
        /// 
        /// The left argument should either be a string for the message, or a number, with the right
        /// argument being one of the ErrorTypes
        /// </summary>
        private static dynamic Throw(dynamic leftArgument, dynamic rightArgument)
        {
            return _Throw(leftArgument, rightArgument);
        }

        /// <summary>
        /// Rudimentary primitive function to throw an exception
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "leftArgument")]
        private static dynamic _Throw(dynamic leftArgument, dynamic rightArgument)
        {
            throw new DomainErrorException("Invalid argument type for Throw - " + rightArgument.GetType().Name.ToString());
        }

        /// <summary>
        /// Rudimentary primitive function to throw an exception
        /// </summary>
        private static object _Throw(object leftArgument, ErrorType errorType)
        {
            var message = leftArgument as string;
            if (message == null)
            {
                switch (errorType)
                {
                    case ErrorType.DomainError:
                        throw new DomainErrorException();
                    case ErrorType.IndexError:
                        throw new IndexErrorException();
                    case ErrorType.LengthError:
                        throw new LengthErrorException();
                    case ErrorType.RankError:
                        throw new RankErrorException();
                    case ErrorType.SyntaxError:
                        throw new SyntaxErrorException();
                    case ErrorType.NonceError:
                        throw new NonceErrorException();
                    default:
                        // Both branches share this fallback, so an unlisted error type reports the
                        // same way with or without a message.
                        throw new DomainErrorException("Unrecognised error type - " + errorType.ToString());
                }
            }
            else
            {
                switch (errorType)
                {
                    case ErrorType.DomainError:
                        throw new DomainErrorException(message);
                    case ErrorType.IndexError:
                        throw new IndexErrorException(message);
                    case ErrorType.LengthError:
                        throw new LengthErrorException(message);
                    case ErrorType.RankError:
                        throw new RankErrorException(message);
                    case ErrorType.SyntaxError:
                        throw new SyntaxErrorException(message);
                    case ErrorType.NonceError:
                        throw new NonceErrorException(message);
                    default:
                        throw new DomainErrorException("Unrecognised error type - " + errorType.ToString());
                }
            }
        }

        /// <summary>
        /// Converts the operand (⍺⍶⍵) into a char vector
        /// </summary>
        private static dynamic OperandToCharVec(dynamic leftArgument, dynamic operand, dynamic rightArgument)
        {
            string chars = operand.ToString();
            AplArray v = new AplArray(chars.Length);
            for (int i = 0; i < chars.Length; i++)
                v.SetRavelValue(chars[i], i);

            return v;
        }

        /// <summary>
        /// Ignores both arguments and passes only the operand to PrimitiveFunctions.IsFunction.
        /// </summary>
        private static dynamic IsFunction(dynamic leftArgument, dynamic operand, dynamic rightArgument)
        {
            return PrimitiveFunctions.IsFunction(operand);
        }

        /// <summary>
        /// The result of TryGetValue is ignored on purpose. For an unknown name, value is left
        /// null, and "as" then yields null. A name bound to something that is not an AplFunction
        /// gives null the same way, so both cases return the NONCE ERROR placeholder.
        /// </summary>
        private static AplFunction GetFunction(string name, AplSpace space)
        {
            object value;
            space.Context.TryGetValue(name, out value);
            var function = value as AplFunction;
            if (function != null)
                return function;

            return ThrowNonceError;
        }

        /// <summary>
        /// Unlike GetFunction, this has no fallback. An absent name or a value of another kind
        /// throws, so the error names the missing definition.
        /// </summary>
        private static AplMonadicOperator GetMonadicOperator(string name, AplSpace space)
        {
            object value;
            if (!space.Context.TryGetValue(name, out value))
                throw new ArgumentException("Unknown magic name: " + name);

            var monadicOperator = value as AplMonadicOperator;
            if (monadicOperator != null)
                return monadicOperator;

            throw new ArgumentException("Magic name: " + name + " is not a monadic operator.");
        }

        private static AplDyadicOperator GetDyadicOperator(string name, AplSpace space)
        {
            object value;
            if (!space.Context.TryGetValue(name, out value))
                throw new ArgumentException("Unknown magic name: " + name);

            var dyadicOperator = value as AplDyadicOperator;
            if (dyadicOperator != null)
                return dyadicOperator;

            throw new ArgumentException("Magic name: " + name + " is not a dyadic operator.");
        }

        /// <summary>
        /// Backs the ThrowNonceError placeholder. Both arguments are ignored, and every call
        /// throws.
        /// </summary>
        public static dynamic _ThrowNonceError(dynamic left, dynamic right)
        {
            throw new NonceErrorException();
        }

        /// <summary>
        /// The properties below are set only by Initialise. Calling Initialise again with another
        /// script replaces all of them at once.
        /// </summary>
        public static AplFunction Drop { get; private set; }

        public static AplFunction Take { get; private set; }

        /// <summary>
        /// Holds the script's Commute definition, which must be a monadic operator or Initialise
        /// throws.
        /// </summary>
        public static AplMonadicOperator Commute { get; private set; }

        public static AplFunction Power { get; private set; }

        public static AplFunction Logarithm { get; private set; }

        public static AplFunction Pick { get; private set; }

        public static AplFunction Gcd { get; private set; }

        public static AplFunction Lcm { get; private set; }

        public static AplFunction MemberOf { get; private set; }

        public static AplFunction Circle { get; private set; }

        public static AplDyadicOperator Compose { get; private set; }

        public static AplFunction IndexOf { get; private set; }

        /// <summary>
        /// Read from the script's "PowerOp" binding, not "PowerOperator".
        /// </summary>
        public static AplDyadicOperator PowerOperator { get; private set; }

        public static AplMonadicOperator Reduce { get; private set; }

        public static AplFunction Binomial { get; private set; }

        public static AplFunction JoinFirst { get; private set; }

        public static AplFunction Rotate { get; private set; }

        public static AplFunction RotateFirst { get; private set; }

        public static AplFunction ReplicateFirst { get; private set; }

        public static AplDyadicOperator Rank { get; private set; }

        public static AplFunction Transpose { get; private set; }

        public static AplMonadicOperator OuterProduct { get; private set; }

        public static AplFunction Replicate { get; private set; }

        public static AplMonadicOperator Scan { get; private set; }

        public static AplMonadicOperator ScanFirst { get; private set; }

        public static AplMonadicOperator ReduceFirst { get; private set; }

        public static AplFunction Expand { get; private set; }

        public static AplFunction ExpandFirst { get; private set; }

        public static AplDyadicOperator InnerProduct { get; private set; }

        /// <summary>
        /// Assigned last in Initialise, after every other lookup has succeeded.
        /// </summary>
        public static AplMonadicOperator ScalarPervade { get; private set; }

        public static AplFunction BaseValue { get; private set; }

        public static AplFunction Representation { get; private set; }

        public static AplFunction Partition { get; private set; }

        public static AplFunction Index { get; private set; }

        /// <summary>
        /// If the script defines no "Union", this property holds the NONCE ERROR placeholder, like
        /// every other AplFunction property here.
        /// </summary>
        public static AplFunction Union { get; private set; }

    }
}
