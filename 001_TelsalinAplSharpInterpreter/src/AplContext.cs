/*
 * Stores named interpreter values in a chain of scopes, each optionally linked to a base context.
 * A shadowing context keeps writes in its own dictionary and answers reads from it before falling
 * back to the base. A non-shadowing one forwards SetValue to the base and skips its own dictionary
 * on reads. ReplaceValue updates the nearest context that already holds the name, and Reset clears
 * values and per-scope flags together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    class AplContext
    {
        Dictionary<string, Object> Values = new Dictionary<string, object>();
        AplContext BaseContext;
        /// <summary>
        /// When false, this context's own dictionary is bypassed by SetValue, TryGetValue and
        /// Contains.
        /// </summary>
        bool Shadow;
        public AplContext()
            : this(null, true)
        {
        }
        public AplContext(AplContext baseContext, bool shadow)
        {
            Shadow = shadow;
            BaseContext = baseContext;
            // Running Reset here starts every new context with no values and all flags false.
            Reset();
        }
        public void Reset()
        {
            Values.Clear();
            EchoToSession = false;
            BreakOutOfContext = false;
            DoTailRecursion = false;
            LastExpressionInProcedure = false;
            IsFunctionBody = false;
        }
        public bool EchoToSession
        {
            get;
            set;
        }

        public bool BreakOutOfContext
        {
            get;
            set;
        }

        public bool DoTailRecursion
        {
            get;
            set;
        }

        public bool LastExpressionInProcedure
        {
            get;
            set;
        }

        public bool IsFunctionBody
        {
            get;
            set;
        }

        public void SetValue(string name, Object value)
        {
            if (Shadow)
                Values[name] = value;
            else
                BaseContext.SetValue(name, value);
        }
        /// <summary>
        /// Unlike lookups, this checks Values whatever Shadow is, and returns false without adding
        /// anything when no context holds the name.
        /// </summary>
        internal bool ReplaceValue(string name, Object value)
        {
            if (Values.ContainsKey(name))
            {
                Values[name] = value;
                return true;
            }
            else if (BaseContext != null)
                return BaseContext.ReplaceValue(name, value);
            else
                return false;
        }

        /// <summary>
        /// Example: a shadowing child holding "x"=1 over a base holding "x"=2 yields 1; a
        /// non-shadowing child yields 2.
        /// </summary>
        public bool TryGetValue(string name, out Object result)
        {
            if (Shadow && Values.TryGetValue(name, out result))
                return true;
            else if (BaseContext != null)
                return BaseContext.TryGetValue(name, out result);
            else
            {
                result = null;
                return false;
            }
        }

        public bool Contains(string name)
        {
            if (Shadow && Values.ContainsKey(name))
                return true;
            else if (BaseContext != null)
                return BaseContext.Contains(name);
            else
                return false;
        }
        /// <summary>
        /// Throws ValueErrorException when no context in the chain holds the name.
        /// </summary>
        public Object GetValue(string name)
        {
            Object result;
            if (TryGetValue(name, out result))
                return result;
            else throw new ValueErrorException(name);
        }
    }
}
