/*
 * Implements APL scalar math primitives on boxed operands. Each public entry point casts its
 * arguments to dynamic, so the runtime picks a private overload from the operands' actual types.
 * Boolean operands are mapped to 0 or 1 and rerouted to the double overloads. Those overloads call
 * System.Math or a logarithm formula and pass the result through ValidDouble. Only ScalarPower
 * uses its left argument; the other entry points ignore it.
 */
using Telsalin.AplSharp.Interpreter.Runtime;
using System;

#pragma warning disable 1591

namespace Telsalin.AplSharp.Interpreter
{
  internal static class MagicFunctionUtilities
  {
    /// <summary>
    /// Overloads are resolved at run time. An int paired with an int or a double converts
    /// implicitly and reaches the (double, double) overload, but a bool never converts to double
    /// and needs its own overloads. An operand type with no matching overload makes the runtime
    /// binder throw.
    /// </summary>
    internal static object ScalarPower(object left, object right)
    {
      return _ScalarPower((dynamic)left, (dynamic)right);
    }

    private static double _ScalarPower(double left, double right)
    {
      return Math.Pow(left, right).ValidDouble();
    }

    /// <summary>
    /// This is the boolean power table: 0 to the power 1 gives 0, and the other three pairs give 1.
    /// That matches Math.Pow(0, 0) = 1 on the double path.
    /// </summary>
    private static double _ScalarPower(bool left, bool right)
    {
      if (!left && right)
        return 0;
      return 1;
    }

    /// <summary>
    /// Only the base is a bool here. It becomes 0d or 1d and the int exponent widens to double, so
    /// (false, 3) becomes Pow(0, 3) = 0.
    /// </summary>
    private static double _ScalarPower(bool left, int right)
    {
      if (!left)
        return _ScalarPower(0d, right);
      return _ScalarPower(1d, right);
    }

    /// <summary>
    /// This mirrors the case above with the bool as the exponent, so (5, true) yields Pow(5, 1) =
    /// 5.
    /// </summary>
    private static double _ScalarPower(int left, bool right)
    {
      if (!right)
        return _ScalarPower(left, 0d);
      return _ScalarPower(left, 1d);
    }

    private static double _ScalarPower(bool left, double right)
    {
      if (!left)
        return _ScalarPower(0d, right);
      return _ScalarPower(1d, right);
    }

    private static double _ScalarPower(double left, bool right)
    {
      if (!right)
        return _ScalarPower(left, 0d);
      return _ScalarPower(left, 1d);
    }

    /// <summary>
    /// This is monadic: left is ignored and only right selects the overload.
    /// </summary>
    internal static object NaturalLog(object left, object right)
    {
      return _NaturalLog((dynamic)right);
    }

    private static double _NaturalLog(double right)
    {
      return Math.Log(right).ValidDouble();
    }

    /// <summary>
    /// Since ln(1) is 0, true returns 0 directly. False raises DomainErrorException here instead of
    /// reaching Math.Log.
    /// </summary>
    private static double _NaturalLog(bool value)
    {
      if (value)
        return 0d;
      throw new DomainErrorException();
    }

    /// <summary>
    /// This and the other trigonometric and hyperbolic entry points below ignore left and dispatch
    /// on right. Each bool overload substitutes 0d or 1d into its double overload.
    /// </summary>
    public static object Sin(object left, object right)
    {
      return _Sin((dynamic)right);
    }

    private static double _Sin(double value)
    {
      return Math.Sin(value).ValidDouble();
    }

    private static double _Sin(bool value)
    {
      if (!value)
        return _Sin(0d);
      return _Sin(1d);
    }

    public static object Cos(object left, object right)
    {
      return _Cos((dynamic)right);
    }

    private static double _Cos(double value)
    {
      return Math.Cos(value).ValidDouble();
    }

    private static double _Cos(bool value)
    {
      if (!value)
        return _Cos(0d);
      return _Cos(1d);
    }

    public static object Tan(object left, object right)
    {
      return _Tan((dynamic)right);
    }

    private static double _Tan(double value)
    {
      return Math.Tan(value).ValidDouble();
    }

    private static double _Tan(bool value)
    {
      if (!value)
        return _Tan(0d);
      return _Tan(1d);
    }

    public static object Sinh(object left, object right)
    {
      return _Sinh((dynamic)right);
    }

    private static double _Sinh(double value)
    {
      return Math.Sinh(value).ValidDouble();
    }

    private static double _Sinh(bool value)
    {
      if (!value)
        return _Sinh(0d);
      return _Sinh(1d);
    }

    public static object Cosh(object left, object right)
    {
      return _Cosh((dynamic)right);
    }

    private static double _Cosh(double value)
    {
      return Math.Cosh(value).ValidDouble();
    }

    private static double _Cosh(bool value)
    {
      if (!value)
        return _Cosh(0d);
      return _Cosh(1d);
    }

    public static object Tanh(object left, object right)
    {
      return _Tanh((dynamic)right);
    }

    private static double _Tanh(double value)
    {
      return Math.Tanh(value).ValidDouble();
    }

    private static double _Tanh(bool value)
    {
      if (!value)
        return _Tanh(0d);
      return _Tanh(1d);
    }

    public static object Asin(object left, object right)
    {
      return _Asin((dynamic)right);
    }

    private static double _Asin(double value)
    {
      return Math.Asin(value).ValidDouble();
    }

    private static double _Asin(bool value)
    {
      if (!value)
        return _Asin(0d);
      return _Asin(1d);
    }

    public static object Acos(object left, object right)
    {
      return _Acos((dynamic)right);
    }

    private static double _Acos(double value)
    {
      return Math.Acos(value).ValidDouble();
    }

    private static double _Acos(bool value)
    {
      if (!value)
        return _Acos(0d);
      return _Acos(1d);
    }

    public static object Atan(object left, object right)
    {
      return _Atan((dynamic)right);
    }

    private static double _Atan(double value)
    {
      return Math.Atan(value).ValidDouble();
    }

    private static double _Atan(bool value)
    {
      if (!value)
        return _Atan(0d);
      return _Atan(1d);
    }

    public static object Asinh(object left, object right)
    {
      return _Asinh((dynamic)right);
    }

    /// <summary>
    /// Computes asinh as ln(x + sqrt(1 + x²)); for example, x = 0 gives ln(1) = 0.
    /// </summary>
    private static double _Asinh(double x)
    {
      return Math.Log(x + Math.Sqrt(1 + (x * x))).ValidDouble();
    }

    private static double _Asinh(bool value)
    {
      if (!value)
        return _Asinh(0d);
      return _Asinh(1d);
    }

    public static object Acosh(object left, object right)
    {
      return _Acosh((dynamic)right);
    }

    /// <summary>
    /// Computes acosh as ln(x + sqrt(x+1)·sqrt(x-1)), so x = 1 gives ln(1) = 0. For x below 1 the
    /// second square root is NaN, so a false operand reaches ValidDouble as NaN.
    /// </summary>
    private static double _Acosh(double x)
    {
      return Math.Log(x + Math.Sqrt(x + 1) * Math.Sqrt(x - 1)).ValidDouble();
    }

    private static double _Acosh(bool value)
    {
      if (!value)
        return _Acosh(0d);
      return _Acosh(1d);
    }

    public static object Atanh(object left, object right)
    {
      return _Atanh((dynamic)right);
    }

    /// <summary>
    /// Computes atanh as half of ln(1+x) minus ln(1-x). For example, x = 0 gives 0, and x = 1 (a
    /// true operand) gives +Infinity before ValidDouble.
    /// </summary>
    private static double _Atanh(double x)
    {
      return ((Math.Log(1 + x) - Math.Log(1 - x)) / 2).ValidDouble();
    }

    private static double _Atanh(bool value)
    {
      if (!value)
        return _Atanh(0d);
      return _Atanh(1d);
    }
  }
}
