/*
 * Evaluates each command-line argument with one shared calculator, printing the result or the
 * error message and then continuing.
 */
using System;
using Valbefen.Math;

namespace Calc
{
 /// <summary>
 /// 依次计算每个命令行参数，ANS 带到下一个算式
 /// </summary>
 class Program
 {
  static void Main(string[] args)
  {
   ArithmeticExpression calc = new ArithmeticExpression();
   foreach (string expr in args)
   {
    try
    {
     Console.WriteLine(expr + " = " + calc.Eval(expr));
    }
    catch (Exception e)
    {
     Console.WriteLine(expr + ": " + e.Message);
    }
   }
  }
 }
}
