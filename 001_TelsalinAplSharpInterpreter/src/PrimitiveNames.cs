/*
 * Maps APL glyphs to the objects that implement them, and maps those objects back to their glyphs,
 * so a symbol can become a callable function or operator and a callable can be shown as its symbol
 * again. The static constructor fills two dictionaries in step, one keyed by name and one keyed by
 * the wrapped object, before any lookup can run. Each registration picks its wrapper from the
 * shape of the delegate it is given. A delegate of two arguments becomes an AplFunction, three
 * becomes an AplMonadicOperator, and four becomes an AplDyadicOperator. A ready-made AplFunction
 * is stored under its own Name.
 */
using System;
using System.Collections.Generic;
using Telsalin.AplSharp.Interpreter.Runtime;
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter {

    static class PrimitiveNames {
 
        /// <summary>
        /// Glyph string to wrapper. Each AddPrimitive overload updates this and ProcedureName
        /// together, so the two tables mirror each other.
        /// </summary>
        static Dictionary<string, object> NameProcedure;
        static Dictionary<object, string> ProcedureName;

        #region Constructor

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static PrimitiveNames() {
            // The static constructor runs once, before the class is first used, so both tables are
            // complete before ProcedureFromName or NameFromProcedure is ever called.
            NameProcedure = new Dictionary<string, object>();
            ProcedureName = new Dictionary<object, string>();

            // Registration goes through Dictionary.Add. Listing the same glyph twice therefore
            // throws ArgumentException here, which surfaces as a TypeInitializationException the
            // first time the class is touched.
            AddPrimitive('+', PrimitiveFunctions.Plus);
            AddPrimitive('-', PrimitiveFunctions.Minus);
            AddPrimitive('×', PrimitiveFunctions.Multiply);
            AddPrimitive('÷', PrimitiveFunctions.Divide);
            AddPrimitive('=', PrimitiveFunctions.Equal);
            AddPrimitive('≠', PrimitiveFunctions.NotEqual);
            AddPrimitive('<', PrimitiveFunctions.LessThan);
            AddPrimitive('≤', PrimitiveFunctions.LessThanOrEqual);
            AddPrimitive('>', PrimitiveFunctions.GreaterThan);
            AddPrimitive('≥', PrimitiveFunctions.GreaterThanOrEqual);
            AddPrimitive('⊣', PrimitiveFunctions.Left);
            // This is already an AplFunction, so it is keyed by the Name it carries rather than by
            // a character given here.
            AddPrimitive(PrimitiveFunctions.DefaultLeftArgument);
            AddPrimitive('≡', PrimitiveFunctions.Match);
            AddPrimitive('≢', PrimitiveFunctions.NotMatch);
            AddPrimitive('~', PrimitiveFunctions.Without);
            AddPrimitive('⍳', PrimitiveFunctions.IndexOf);
            AddPrimitive('∧', PrimitiveFunctions.And);
            // '^' is accepted as a second spelling of And. Each call builds its own wrapper, so
            // the two glyphs resolve to separate AplFunction objects around the same delegate.
            AddPrimitive('^', PrimitiveFunctions.And);
            AddPrimitive('∨', PrimitiveFunctions.Or);
            AddPrimitive('⍲', PrimitiveFunctions.Nand);
            AddPrimitive('⍱', PrimitiveFunctions.Nor);
            AddPrimitive('⍴', PrimitiveFunctions.Reshape);
            AddPrimitive('|', PrimitiveFunctions.Residue);
            AddPrimitive('⌊', PrimitiveFunctions.Minimum);
            AddPrimitive('⌈', PrimitiveFunctions.Maximum);
            AddPrimitive('¨', PrimitiveFunctions.Each);
            AddPrimitive('↑', PrimitiveFunctions.Take);
            AddPrimitive(',', PrimitiveFunctions.Join);
            AddPrimitive('⊂', PrimitiveFunctions.Partition);
            AddPrimitive('⍉', PrimitiveFunctions.Transpose);
            // Which AddPrimitive overload runs depends on the delegate type of the Function or
            // Operator member passed, chosen at compile time, not on the member's name.
            AddPrimitive('↓', MagicFunctions.Drop.Function);
            AddPrimitive('⍨', MagicFunctions.Commute.Operator);
            AddPrimitive('*', MagicFunctions.Power.Function);
            AddPrimitive('⍟', MagicFunctions.Logarithm.Function);
            AddPrimitive('⊃', MagicFunctions.Pick.Function);
            AddPrimitive('∊', MagicFunctions.MemberOf.Function);
            AddPrimitive('○', MagicFunctions.Circle.Function);
            AddPrimitive('∘', MagicFunctions.Compose.Operator);
            AddPrimitive('⍣', MagicFunctions.PowerOperator.Operator);
            AddPrimitive('/', PrimitiveFunctions.Reduce);
            AddPrimitive('!', MagicFunctions.Binomial.Function);
            AddPrimitive('⍪', MagicFunctions.JoinFirst.Function);
            AddPrimitive('⌽', MagicFunctions.Rotate.Function);
            AddPrimitive('⊖', MagicFunctions.RotateFirst.Function);
            AddPrimitive('⍤', MagicFunctions.Rank.Operator);
            AddPrimitive('\\', MagicFunctions.Scan.Operator);
            AddPrimitive('⍀', MagicFunctions.ScanFirst.Operator);
            AddPrimitive('⌿', MagicFunctions.ReduceFirst.Operator);
            AddPrimitive('⊥', MagicFunctions.BaseValue.Function);
            AddPrimitive('⊤', MagicFunctions.Representation.Function);
            AddPrimitive('⌷', MagicFunctions.Index.Function);
            AddPrimitive('∪', MagicFunctions.Union.Function);
        }

        #endregion

        #region Add Types

        /// <summary>
        /// The character becomes a one-character string, so glyph keys share one key space with
        /// AplFunction.Name and with the strings passed to ProcedureFromName.
        /// </summary>
        static void AddPrimitive(char name, Func<object, object, object> function) {
            string nameString = name.ToString();
            AplFunction aplFunction = new AplFunction(nameString, function);
            NameProcedure.Add(nameString, aplFunction);
            ProcedureName.Add(aplFunction, nameString);
        }

        static void AddPrimitive(char name, Func<object, object, object, object> op) {
            string nameString = name.ToString();
            AplMonadicOperator aplOperator = new AplMonadicOperator(nameString, op);
            NameProcedure.Add(nameString, aplOperator);
            ProcedureName.Add(aplOperator, nameString);
        }

        static void AddPrimitive(char name, Func<object, object, object, object, object> op) {
            string nameString = name.ToString();
            AplDyadicOperator aplDyadicOperator = new AplDyadicOperator(nameString, op);
            NameProcedure.Add(nameString, aplDyadicOperator);
            ProcedureName.Add(aplDyadicOperator, nameString);
        }

        /// <summary>
        /// No character is given; the key comes from function.Name, so that name must not collide
        /// with any glyph registered above.
        /// </summary>
        static void AddPrimitive(AplFunction function) {
            NameProcedure.Add(function.Name, function);
            ProcedureName.Add(function, function.Name);
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Returns the registered wrapper for an exact string match, or null for anything unknown.
        /// Callers must check for null rather than expect an exception.
        /// </summary>
        public static object ProcedureFromName(string name) {
            object primitive;
            if (NameProcedure.TryGetValue(name, out primitive))
                return primitive;
            else
                return null;
        }

        /// <summary>
        /// Looks the object up using the dictionary's key equality. An object not found there is
        /// shown as the placeholder "{...}" instead of failing.
        /// </summary>
        public static string NameFromProcedure(object procedure) {
            string name;
            if (ProcedureName.TryGetValue(procedure, out name))
                return name;
            else
                return "{...}";
        }

        #endregion
    }

}
