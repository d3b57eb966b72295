using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
  // Helper methods for implementing the primitive functions
  //  of the APL language
  //
  // Many of these functions are repetitive and would be more
  //  efficient if written as one function per argument type,
  //  rather than relying on dynamic type-checking.
  //  The dynamic approach was chosen in order to quickly
  //  cover a reasonable number of the APL language primitives
  //  and to keep the code manageable.
  static partial class PrimitiveFunctions
  {

    // Monadic scalar function extension
    static private object MonadicScalarExtend(Func<object, object> scalarFunction, dynamic value)
    {
      // The function is applied directly to the value as given; no pervasion into array elements
      // happens here.
      return scalarFunction(value);
    }

    // Check whether x is a number
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "x")]
    static internal bool IsNumber(bool x)
    {
      // IsNumber relies on overload resolution: bool, int and double count as numbers, char and
      // string do not, and the object overload catches everything else.
      return true;
    }

    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "x")]
    static internal bool IsNumber(int x)
    {
      return true;
    }

    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "x")]
    static internal bool IsNumber(double x)
    {
      return true;
    }

    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "x")]
    static internal bool IsNumber(char x)
    {
      return false;
    }

    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "x")]
    static internal bool IsNumber(string x)
    {
      return false;
    }

    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "x")]
    static internal bool IsNumber(object x)
    {
      return false;
    }

    // Rank of a value, selected by dynamic dispatch
    static internal int Rank(dynamic value)
    {
      // Passing a dynamic argument makes overload selection happen at run time. Any IAplArray
      // takes the array overload; every other value, including null, falls to the object overload
      // and has rank 0. A bare null would bind to the array overload, so it is cast to object.
      if ((object)value == null)
        return _Rank((object)null);
      return _Rank(value);
    }

    // Rank of an array
    static private int _Rank(IAplArray value)
    {
      return value.Rank;
    }

    // Rank of a simple value
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static private int _Rank(object value)
    {
      return 0;
    }

    // Convert an array to an array of integers
    //  whose elements are the results of calling
    //  DynamicAsInteger on the elements of the array
    static private int[] IntegerArrayNearestToRavelOf(IAplArray array)
    {
      // The result always has one element per ravel element, so an empty array gives an empty int
      // array. Any non-number or non-integer element aborts the whole conversion with a domain
      // error.
      var data = new int[array.Count];
      for (int i = 0; i < data.Length; ++i)
        data[i] = DynamicAsInteger(array.GetRavelValue(i));
      return data;
    }

    // Convert a boolean to an array of integer
    static private int[] IntegerArrayNearestToRavelOf(bool value)
    {
      // A new int[1] holds 0, so false maps to {0} and true maps to {1}.
      return value ? new int[1] {1} : new int[1];
    }

    // Convert an integer to an array of integer
    static private int[] IntegerArrayNearestToRavelOf(int value)
    {
      return new int[1] {value};
    }

    // Convert a double to an array of integer
    static private int[] IntegerArrayNearestToRavelOf(double value)
    {
      // 4.0 gives {4}; 4.5 raises a domain error.
      return new int[1] {AsInteger(value)};
    }

    // Convert a dynamically typed value to an integer
    static private int DynamicAsInteger(dynamic value)
    {
      // value is dynamic, so the IsNumber overload is chosen from its runtime type. bool, int and
      // double pass; char, string and anything else raise a domain error before conversion is
      // tried.
      if (IsNumber(value) == false)
        throw new DomainErrorException();
      // This also dispatches on the runtime type, so a double such as 3.0000000001 takes the
      // near-integer path while an int is returned unchanged.
      return AsInteger(value);
    }

    // Convert a boolean to an integer trivially
    static private int AsInteger(bool value)
    {
      // Booleans follow the APL convention that true is 1 and false is 0.
      return AsInteger(value ? 1 : 0);
    }

    // Convert an integer value to integer trivially
    static private int AsInteger(int value)
    {
      return value;
    }

    // Convert a floating point value to integer,
    //  if it is near an integer within the range of int
    static private int AsInteger(double value)
    {
      if (AplMath.IsANearInteger(value)) 
      {
        double nearest = AplMath.IntegerNearestTo(value);
        // Both bounds are inclusive, so Int32.MaxValue and Int32.MinValue are returned.
        if (nearest <= Int32.MaxValue && nearest >= Int32.MinValue)
          return (int) nearest;
      }
      // This is reached both for values that are not near an integer, such as 2.5, and for
      // near-integers outside the int range, such as 3e10.
      throw new DomainErrorException();
    }

    // Zilde, APL's empty array
    static public AplArray Zilde {
      get { return _Zilde; }
    }

    // Check whether x is an array (always true for arrays)
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "x")]
    static private bool IsArray(IAplArray x)
    {
      return true;
    }

    // Check whether x is an array
    //  Otherwise only arrays are true
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "x")]
    static private bool IsArray(object x)
    {
      // This is the fallback for anything that does not implement IAplArray, null included, when
      // the call is made dynamically.
      return false;
    }

    // Check whether a value is a function (never true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(bool value) { return false; }

    // Check whether a value is a function (never true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(int value) { return false; }

    // Check whether a value is a function (never true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(double value) { return false; }

    // Check whether a value is a function (never true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(char value) { return false; }

    // Check whether a value is a function (never true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(string value) { return false; }

    // Check whether a value is a function (never true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(IAplArray value) { return false; }

    // Check whether a value is a function (never true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(AplNilad value) { return false; }

    // Check whether a value is a function (always true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(CurriedAplFunction value) { return true; }

    // Check whether a value is a function (always true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(AplFunction value) { return true; }

    // Check whether a value is a function (never true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(AplMonadicOperator value) { return false; }

    // Check whether a value is a function (never true).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(AplDyadicOperator value) { return false; }

    // Check whether a value is a function (default case).
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static public bool IsFunction(object value) { return false; }

    // Prototype of a value
    static public dynamic PrototypeOf(dynamic value)
    {
      // Dispatches on the runtime type: numbers and booleans give 0, a char gives a blank, a
      // string gives an empty string, an array asks for its own prototypical element, and anything
      // else gives null. A bare null would not bind to one type, so it is cast to object.
      if ((object)value == null)
        return _PrototypeOf((object)null);
      return _PrototypeOf(value);
    }

    // Prototype from type
    static public dynamic PrototypeFromType(Type type) 
    {
      // The sample values serve only to select the matching _PrototypeOf overload; the prototype
      // depends on the type, never on these particular values.
      if (typeof(bool) == type)
        return _PrototypeOf(true);
      if (typeof(int) == type)
        return _PrototypeOf(99);
      if (typeof(double) == type)
        return _PrototypeOf(1.5);
      if (typeof(char) == type)
        return _PrototypeOf('a');
      if (typeof(string) == type)
        return _PrototypeOf("hello");
      // Any type not listed above, including array types, has no prototype here.
      return null;
    }

    // default prototype of simple scalar
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static private dynamic _PrototypeOf(bool value)
    {
      return 0;
    }

    // default prototype of simple scalar
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static private dynamic _PrototypeOf(int value)
    {
      return 0;
    }

    // default prototype of simple scalar
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static private dynamic _PrototypeOf(double value)
    {
      return 0;
    }

    // default prototype of simple character scalar
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static private dynamic _PrototypeOf(char value)
    {
      return ' ';
    }

    // default prototype of simple scalar
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static private dynamic _PrototypeOf(string value)
    {
      return "";
    }

    // default prototype of simple scalar
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
    static private dynamic _PrototypeOf(object value)
    {
      return null;
    }

    // default prototype of an array
    static private dynamic _PrototypeOf(IAplArray value)
    {
      return value.PrototypicalElement();
    }

    // Helper method (not APL).
    // Convert a value of some type into an AplArray
    private static AplArray ToScalarAplArray(dynamic value)
    {
      // The array has scalar shape, so its one ravel element sits at index 0.
      var array = new AplArray(ScalarShape);
      array.SetRavelValue(value, 0);
      return array;
    }

    // Return the widest prototype
    // It implements  {w←x}/
    private static dynamic GetWidestPrototype(object left, object right)
    {
      // A null left is passed straight through, so once two prototypes have disagreed the fold
      // keeps yielding null. Equal prototypes, such as 0 and 0, give 0, while 0 and ' ' give null.
      return (left == null || left.Equals(right))
          ? left
        : null;
    }

    // Useful helper function
    private static AplArray ToAplArray<T>(T[] data)
    {
      // The result is a vector whose length equals data.Length, and its elements keep their order.
      // An empty input gives an empty vector.
      AplArray result = new AplArray(data.Length);
      for (int i = 0; i < data.Length; ++i)
        result.SetRavelValue(data[i], i);
      return result;
    }
  }
}
