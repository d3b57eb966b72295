/*
 * Binding holds an immutable pairing of an integer strength with a resulting NodeType, exposed
 * through read-only properties.
 */
namespace Telsalin.AplSharp.Interpreter.Parser
{
  internal struct Binding
  {
    private int _Strength;
    private NodeType _ResultType;

    /// <summary>
    /// The fields are assigned only here, so a default Binding has strength 0.
    /// </summary>
    public Binding(int strength, NodeType resultType)
    {
      _Strength = strength;
      _ResultType = resultType;
    }

    public int Strength
    {
      get
      {
        return _Strength;
      }
    }

    public NodeType ResultType
    {
      get
      {
        return _ResultType;
      }
    }
  }
}
