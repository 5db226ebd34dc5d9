/*
 * Tests the calculator through its public methods: string results from Eval, real values from
 * Eval2, the convert-then-calculate path, variables and ANS, per-instance angle units, and the
 * messages thrown for bad input. SetVar is static, so a variable set in one test stays visible to
 * later tests.
 */
using System;
using System.Numerics;
using Valbefen.Math;
using Xunit;

namespace Valbefen.Math.Tests
{
 /// <summary>
 /// 变量与 ANS 是静态共享的，所以所有测试放在一个类里，不并行运行
 /// </summary>
 public class ArithmeticExpressionTests
 {
  /// <summary>
  /// Returns the message of the exception that a fresh instance throws, and fails the test if Eval
  /// returns instead.
  /// </summary>
  private static string Error(string expr)
  {
   return Assert.ThrowsAny<Exception>(() => new ArithmeticExpression().Eval(expr)).Message;
  }

  [Fact]
  public void EvalKeepsPrioritiesBracketsAndNegativeNumbers()
  {
   ArithmeticExpression a = new ArithmeticExpression();
   Assert.Equal("7", a.Eval("(1+2)*3-8/4"));
   Assert.Equal("-6", a.Eval("2*-3"));
   Assert.Equal("1", a.Eval("7%3"));
   Assert.Equal("8", a.Eval("2^3"));
   Assert.Equal("120", a.Eval("5!"));
   Assert.Equal("5", a.Eval("10-3-2"));
   Assert.Equal("-2", a.Eval("-5+3"));
   Assert.Equal("5", a.Eval(" 8 - 3 "));
   Assert.Equal("-5", a.Eval("-(2+3)"));
   Assert.Equal("4", a.Eval("2^sqrt(4)"));
  }

  [Fact]
  public void EvalShowsImaginaryNumbers()
  {
   ArithmeticExpression a = new ArithmeticExpression();
   Assert.Equal("1+2i", a.Eval("1+2i"));
   Assert.Equal("-9", a.Eval("3i*3i"));
   // A purely imaginary result keeps its leading plus sign, while a real result such as -9 shows
   // no imaginary part.
   Assert.Equal("+2i", a.Eval("2i"));
   Assert.Equal("1-2i", a.Eval("1-2i"));
  }

  [Fact]
  public void AnglesAreDegreesUntilSetToRadians()
  {
   ArithmeticExpression a = new ArithmeticExpression();
   Assert.Equal("0.5", a.Eval("sin(30)"));
   Assert.Equal("90", a.Eval("asin(1)"));
   a.JiaoDuDanWei = enumJiaoDuDanWei.HuDu;
   Assert.Equal("1", a.Eval("sin(pi/2)"));
  }

  [Fact]
  public void EachInstanceKeepsItsOwnAngleUnit()
  {
   ArithmeticExpression rad = new ArithmeticExpression();
   rad.JiaoDuDanWei = enumJiaoDuDanWei.HuDu;
   ArithmeticExpression deg = new ArithmeticExpression();
   Assert.Equal("1", rad.Eval("sin(pi/2)"));
   Assert.Equal("0.5", deg.Eval("sin(30)"));
  }

  [Fact]
  public void Eval2GivesTheRealPartOrZero()
  {
   ArithmeticExpression a = new ArithmeticExpression();
   Assert.Equal(1, a.Eval2("1+2i"));
   // Two decimal points make Eval throw, but Eval2 returns 0 instead of passing the error on.
   Assert.Equal(0, a.Eval2("1..2"));
   Assert.Equal(5, a.Eval2("8 - 3"));
  }

  [Fact]
  public void ConvertedExpressionIsCalculated()
  {
   ArithmeticExpression a = new ArithmeticExpression();
   Assert.Equal(new Complex(7, 0), a.Calc_ExprBack(a.ConvertExprBack("1+2*3")));
  }

  [Fact]
  public void VariablesAndAnsAreRead()
  {
   ArithmeticExpression a = new ArithmeticExpression();
   ArithmeticExpression.SetVar("AX", 5);
   Assert.Equal("10", a.Eval("ax*2"));
   Assert.Equal("-10", a.Eval("-ax*2"));
   Assert.Equal(new Complex(5, 0), ArithmeticExpression.getVarAndConst("ax"));
   a.Eval("6*7");
   // ANS holds the previous result, 42 from 6*7, so ans+1 gives 43.
   Assert.Equal("43", a.Eval("ans+1"));
  }

  [Fact]
  public void GammaLnIsNotReadAsGammaOfLn()
  {
   ArithmeticExpression a = new ArithmeticExpression();
   // gamma(5) is 4! = 24, so gammaln(5) must equal ln 24 to ten places.
   Assert.Equal(System.Math.Log(24), a.Eval2("gammaln(5)"), 10);
   Assert.Equal(24, a.Eval2("gamma(5)"), 10);
  }

  [Fact]
  public void CubeRootAndFactorialStayReal()
  {
   ArithmeticExpression a = new ArithmeticExpression();
   Assert.Equal("-2", a.Eval("cbrt(-8)"));
   // A factorial too large for a double gives positive infinity, and the factorial of a non-real
   // value gives NaN.
   Assert.Equal(double.PositiveInfinity, a.Eval2("10000000!"));
   Assert.Equal(double.NaN, a.Eval2("sqrt(-1)!"));
  }

  [Fact]
  public void BadExpressionsThrowTheirMessages()
  {
   Assert.Contains("出现2个小数点", Error("1..2"));
   // The position counts from 1, and the quoted text includes a trailing space.
   Assert.Equal("从1位开始的\"foo \"不能识别", Error("foo"));
   Assert.Equal(" 输入的算术表达式有误", Error("(2)(3)"));
  }

  [Fact]
  public void MissingOperandNamesTheOperator()
  {
   Assert.Equal("+找不到操作数", Error("5+"));
   Assert.Equal("sqrt找不到操作数", Error("sqrt"));
  }
 }
}
