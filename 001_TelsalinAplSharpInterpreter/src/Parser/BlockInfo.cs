using System.Collections.Generic;
using Telsalin.AplSharp.Interpreter.Parser;

namespace Telsalin.AplSharp.Interpreter.Parser
{
    internal class BlockInfo
    {
        #region Statements
        /// <summary>
        /// The block's statement nodes are kept in the order they were added.
        /// </summary>
        public List<Node> Nodes { get; private set; }
        #endregion
        #region Prefix
        /// <summary>
        /// Do we have a prefix, only true if set
        /// </summary>
        public bool UsePrefix { get; private set; }
        /// <summary>
        /// Only the setter turns on UsePrefix. Assigning null still sets it to true, and nothing
        /// sets it back to false.
        /// </summary>
        private Node _Prefix;
        /// <summary>
        /// Set the prefix, setting this property causes UsePrefix to become true
        /// </summary>
        public Node Prefix
        {
            get { return _Prefix; }
            set
            {
                _Prefix = value;
                UsePrefix = true;
            }
        }
        #endregion
        public BlockInfo()
        {
            UsePrefix = false;
            Nodes = new List<Node>();
        }
    }
}
