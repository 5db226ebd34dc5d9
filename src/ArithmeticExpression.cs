/*
 * Evaluates a text arithmetic expression over complex numbers in two passes. ConvertExprBack scans
 * the string with a small state machine and reorders its tokens into postfix order using an
 * operator stack. Calc_ExprBack then replays that postfix stack against a value stack. Operators
 * and functions are ClsPhrase tokens from a per-instance table whose delegates read the instance's
 * angle-unit setting, while variables and constants live in one static table shared by every
 * instance. Eval runs both passes, stores the result as ANS and formats it as text; Eval2 returns
 * only the real part and yields 0 on any exception.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Numerics;
using MathNet.Numerics;


namespace Valbefen.Math
{
  /// <summary>
  /// 算式处理
  /// </summary>
  public class ArithmeticExpression
 {
  /// <summary>
  /// Backed by a static field, so the value is shared by all instances rather than held per
  /// calculator.
  /// </summary>
  public static bool isReal
  {
   get { return ArithmeticExpression._isReal; }
   set { ArithmeticExpression._isReal = value; }
  }

  /// <summary>
  /// Angle unit read by the trigonometric functions at evaluation time; an unset field holds
  /// JiaoDu, the enum's zero value, which scales angles by π/180.
  /// </summary>
  private enumJiaoDuDanWei _JiaoDuDanWei;

  private System.Random m_Random;

  public enumJiaoDuDanWei JiaoDuDanWei
  {
   get { return _JiaoDuDanWei; }
   set { _JiaoDuDanWei = value; }
  }

  public ArithmeticExpression()
  {
   // Table order matters because the tokenizer takes the first entry whose text matches at the
   // current position, so "sinh", "cosh" and "tanh" precede "sin" and "cos", and "gammaln"
   // precedes "gamma". The middle number is the priority: + and - are 1; *, / and % are 2; most
   // functions are 4; ln, lg and log are 5; sqrt, cbrt, pow, ^ and ! are 6. The last number is how
   // many operands are popped.
   arrClsPhrase = new ClsPhrase[] {
   new ClsPhrase(enumPhraseType.YunCuanFu, "+", 1, 2, null, new ClsPhrase.p_calculate(fun_plus)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "-", 1, 2, null, new ClsPhrase.p_calculate(fun_minus)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "*", 2, 2, null, new ClsPhrase.p_calculate(fun_multiply)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "/", 2, 2, null, new ClsPhrase.p_calculate(fun_divide)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "%", 2, 2, null, new ClsPhrase.p_calculate(fun_mod)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "sinh", 4, 1, null, new ClsPhrase.p_calculate(fun_sinh)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "cosh", 4, 1, null, new ClsPhrase.p_calculate(fun_cosh)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "tanh", 4, 1, null, new ClsPhrase.p_calculate(fun_tanh)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "sin", 4, 1, null, new ClsPhrase.p_calculate(fun_sin)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "cos", 4, 1, null, new ClsPhrase.p_calculate(fun_cos)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "tg", 4, 1, null, new ClsPhrase.p_calculate(fun_tan)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "ctg", 4, 1, null, new ClsPhrase.p_calculate(fun_ctg)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "asin", 4, 1, null, new ClsPhrase.p_calculate(fun_asin)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "acos", 4, 1, null, new ClsPhrase.p_calculate(fun_acos)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "atg", 4, 1, null, new ClsPhrase.p_calculate(fun_atan)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "actg", 4, 1, null, new ClsPhrase.p_calculate(fun_actg)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "arcsh", 4, 1, null, new ClsPhrase.p_calculate(fun_arcsh)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "arcch", 4, 1, null, new ClsPhrase.p_calculate(fun_arcch)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "arcth", 4, 1, null, new ClsPhrase.p_calculate(fun_arcth)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "abs", 4, 1, null, new ClsPhrase.p_calculate(fun_abs)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "gammaln", 4, 1, null, new ClsPhrase.p_calculate(fun_GammaLn)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "gamma", 4, 1, null, new ClsPhrase.p_calculate(fun_Gamma)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "factorialln", 4, 1, null, new ClsPhrase.p_calculate(fun_FactorialLn)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "ln", 5, 1, null, new ClsPhrase.p_calculate(fun_ln)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "lg", 5, 1, null, new ClsPhrase.p_calculate(fun_lg)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "log", 5, 2, null, new ClsPhrase.p_calculate(fun_log)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "sqrt", 6, 1, null, new ClsPhrase.p_calculate(fun_sqrt)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "cbrt", 6, 1, null, new ClsPhrase.p_calculate(fun_cbrt)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "pow", 6, 2, null, new ClsPhrase.p_calculate(fun_pow)),
   new ClsPhrase(enumPhraseType.YunCuanFu, "^", 6, 2, null, new ClsPhrase.p_calculate(fun_pow)), 
   new ClsPhrase(enumPhraseType.YunCuanFu, "!", 6, 1, null, new ClsPhrase.p_calculate(fun_Factorial))
   };
  }
  private static bool _isReal = true;
  

  public double Eval2(string expr)
  {
   try
   {
    // Spaces are removed before parsing, so "2 3" is read as the number 23. Any exception,
    // including one from an empty expression, is swallowed and reported as 0, and ANS is not
    // updated.
    expr = expr.ToLower().Trim().Replace(" ", string.Empty);
    Stack Stack1 = ConvertExprBack(expr);
    Complex d = Calc_ExprBack(Stack1);
    return d.Real;
   }
   catch (System.Exception)
   {
    return 0;
   }
  }

  public string Eval(string expr)
  {
    expr = expr.ToLower().Trim().Replace(" ", string.Empty);
    Stack Stack1 = ConvertExprBack(expr);
    Complex d = Calc_ExprBack(Stack1);
    // Stored before formatting so the next expression can refer to ANS; this writes the static
    // table, which every instance sees.
    SetVar("ANS", d);
    if (d.Imaginary == 0)//不含有虚数
    {
     return d.Real.ToString();
    }
    else//含有虚数
    {
     // Builds "a+bi" or "a-bi", the minus coming from the negative imaginary value's own text; a
     // zero real part is left out, so 0+2i is returned as "+2i".
     string str = "";
     if (d.Real != 0)
     {
      str += d.Real;
     }
     if (d.Imaginary != 0)
     {
      if (d.Imaginary > 0)
      {
       str = str + "+" + d.Imaginary + "i";
      }
      else
      {
       str = str + d.Imaginary + "i";
      }

     }

     if (str == "")
     {
      str = "0";
     }

     return str;
    }
  }
   /// <summary>
   /// Tokens are popped in input order because ConvertExprBack returns the postfix sequence with
   /// its first token on top. Numbers and variables push their Value, and an operator pops its
   /// operands and pushes its result. For "2-3" the postfix is 2 3 -, and the '-' pops 3 then 2 and
   /// computes 2-3 = -1. An empty input leaves nothing to pop, so the final Pop throws
   /// InvalidOperationException.
   /// </summary>
   public Complex Calc_ExprBack(Stack Stack1)
   {
    Stack st2 = new Stack();
    while (Stack1.Count > 0)
    {
     ClsPhrase p_a = (ClsPhrase)Stack1.Pop();

     if (p_a.PhraseType == enumPhraseType.number)
     {
      st2.Push(p_a.Value);
     }
     else if (p_a.PhraseType == enumPhraseType.YunCuanFu)
     {
      switch (p_a.OperandType)
      {
       case 1:
        {
         try
         {
          // A unary operator gets its single operand as c1 and zero as c2.
          st2.Push(p_a.calculate((Complex)st2.Pop(), 0));
         }
         catch (System.Exception te)
         {
          // Popping an empty Stack throws InvalidOperationException, which is turned into a
          // "missing operand" message for this operator.
          if (te is InvalidOperationException)
          {
           throw new System.Exception(p_a.StrRegex + "找不到操作数");
          }
          else
          {
           throw new System.Exception(te.Message);
          }
         }
         break;
        }
       case 2:
        {
         try
         {
          // C# evaluates arguments left to right, so c1 is the top value (the right operand) and
          // c2 the one below it (the left operand).
          st2.Push(p_a.calculate((Complex)st2.Pop(), (Complex)st2.Pop()));
         }
         catch (System.Exception te)
         {
          if (te is InvalidOperationException)
          {
           throw new System.Exception(p_a.StrRegex + "找不到操作数");
          }
          else
          {
           throw new System.Exception(te.Message);
          }
         }
         break;
        }
      }
     }
    }
    // More than one value left over means operands had no operator between them, as in "(2)(3)".
    if (st2.Count > 1)
    {
     throw new System.Exception(" 输入的算术表达式有误");
    }

    return (Complex)st2.Pop();
   }


   /// <summary>
   /// Case-insensitive test of whether any variable or constant name starts at index i. A name
   /// longer than the remaining text makes Substring throw, which is swallowed and counts as no
   /// match. Entries are tried in table order, so "ex" matches EX before the single-letter E.
   /// </summary>
   private bool checkVarAndConst(string str, int i)
   {
    for (int j = 0; j < arrVarAndConst.Length; j++)
    {
     int l = arrVarAndConst[j].StrRegex.Length;
     try
     {
      if (arrVarAndConst[j].StrRegex.ToLower() == str.Substring(i, l))
      {
       return true;
      }
     }
     catch (System.Exception) { }
    }
    return false;
   }



  /// <summary>
  /// Shunting-yard conversion: Stack1 collects output tokens and Stack2 holds pending operators and
  /// left brackets. The state in now records what was read last, which decides whether '-' is a
  /// sign or subtraction and whether a digit run is still open. A number becomes a token only when
  /// a later character ends it.
  /// </summary>
  public Stack ConvertExprBack(string expr)
  {
   expr = expr.ToLower();
   expr.Trim();
   // The trailing space acts as a terminator: it reaches the final else branch, which flushes a
   // number still being read at the end, and it gives an imaginary literal such as "2i" a
   // following character to test.
   expr += " ";

   //备用栈
   Stack Stack1 = new Stack();
   //栈
   Stack Stack2 = new Stack();

   //重要变量
   int numberStart = 0;

   //状态设置为初始态
   DFAState now = DFAState.S0;

   //处理函数中可能出现0、负数、0.5
   //与此相似情况有，x前可能+-号，0.5不能写作.5 ,函数sin(0.5*x)，被乘数，sin前面加号的处理，
   for (int i = 0; i < expr.Length; i++)
   {
    //取表达式的某一字符
    char tempchar1 = expr[i];
    // A sign '-' directly before '(' or a variable or constant has no digits to join, so it becomes
    // -1 times what follows, the '*' binding as tightly as the sign of a number ("-(2+3)" gives -5).
    if (now == DFAState.S1 && expr.Substring(numberStart, i - numberStart) == "-" && (tempchar1 == '(' || checkVarAndConst(expr, i)))
    {
     Stack1.Push(new ClsPhrase(enumPhraseType.number, "", 0, 0, new Complex(-1, 0), null));
     Stack2.Push(new ClsPhrase(enumPhraseType.YunCuanFu, "*", 6, 2, null, new ClsPhrase.p_calculate(fun_multiply)));
    }
    //如果是数字，或负号（- 可能是操作符或标识为负数），则放入token栈；
    if ((char.IsDigit(tempchar1) || tempchar1 == '@') ||
     ((tempchar1 == '-') && (now != DFAState.S5) && (now != DFAState.S1) && (now != DFAState.S2) && (now != DFAState.S3) && (now != DFAState.S7)) ||    //-作为延用于负号时
     ((tempchar1 == '-') && (i == 0)))//表达式是以-开始的
    {
     // While a number is still being read, further digits keep the start index numberStart
     // unchanged.
     if (now != DFAState.S1 && now != DFAState.S2)
     {
      // '@' counts as a digit and is replaced by '-' when the text is converted. '-' starts a
      // number only at the start, after an operator or after '(' (states S0, S4, S6). After a
      // number, variable, imaginary literal or ')' it falls through to the operator table as
      // subtraction.
      now = DFAState.S1;
      numberStart = i;
     }
    }
    //点号也允许，是由于处理0.5,.5 出现的字符
    else if (tempchar1 == '.')
    {
     if (now == DFAState.S1)
     {
      // A '.' outside a number changes nothing, so a number must start with a digit: ".5" is read
      // as 5.
      now = DFAState.S2;
     }
     else if (now == DFAState.S2)
     {
      throw new System.Exception("浮点数" + expr.Substring(numberStart) + "出现2个小数点");
     }
    }
    else if (tempchar1 == 'i')                                    //复数后处理i
    {
     // An imaginary literal is made only when the digits in progress are followed by 'i' and then
     // a character that is neither letter nor digit. For example, "3i" becomes 0+3i, and state S3
     // marks the number as consumed.
     if ((now == DFAState.S1 || now == DFAState.S2) && (i < expr.Length - 1 && !char.IsDigit(expr[i + 1]) && !char.IsLetter(expr[i + 1])))
     {
      try
      {
       double temp = System.Convert.ToDouble(expr.Substring(numberStart, i - numberStart).Replace('@', '-'));
       Stack1.Push(new ClsPhrase(enumPhraseType.number, "", 0, 0, new Complex(0, temp), null));
      }
      catch (System.Exception te)
      {
       throw new System.Exception(expr.Substring(numberStart, i - numberStart + 1) + "不能解释，" + te.Message);
      }

      now = DFAState.S3;
     }
    }
    //左定界符
    else if (tempchar1 == '(')
    {
     Stack2.Push(new ClsPhrase(enumPhraseType.leftbracket, "", 0, 0, null, null));
     now = DFAState.S6;
    }
    //右定界符
    else if (tempchar1 == ')')
    {
     // A number ending at ')' is flushed first; then operators move to the output until the
     // matching '(' is found and discarded.
     if (now == DFAState.S1 || now == DFAState.S2)
     {
      try
      {
       double temp = System.Convert.ToDouble(expr.Substring(numberStart, i - numberStart).Replace('@', '-'));
       Stack1.Push(new ClsPhrase(enumPhraseType.number, "", 0, 0, new Complex(temp, 0), null));
      }
      catch (System.Exception te)
      {
       throw new System.Exception(expr.Substring(numberStart, i - numberStart) + "不能解释，" + te.Message);
      }
     }

     while (Stack2.Count > 0)
     {
      ClsPhrase s = (ClsPhrase)Stack2.Peek();
      if (s.PhraseType == enumPhraseType.leftbracket)
      {
       Stack2.Pop();
       break;
      }

      Stack1.Push(Stack2.Pop());
     }

     now = DFAState.S7;
    }
    //读取变量或常量
    else if (checkVarAndConst(expr, i))
    {
     // Pushes a copy of the entry, so the variable's value is captured at parse time. i is set to
     // the name's last character because the loop's i++ moves past it.
     now = DFAState.S5;
     for (int j = 0; j < arrVarAndConst.Length; j++)
     {
      int len = arrVarAndConst[j].StrRegex.Length;
      try
      {
       if (arrVarAndConst[j].StrRegex.ToLower() == expr.Substring(i, len))
       {
        Stack1.Push(arrVarAndConst[j].DeepCopy());
        i += len - 1;
        break;
       }
      }
      catch (System.Exception) { }
     }
    }
    else
    {
     bool bFind = false;
     //是数字
     if (now == DFAState.S1 || now == DFAState.S2)
     {
      try
      {
       double temp = System.Convert.ToDouble(expr.Substring(numberStart, i - numberStart).Replace('@', '-'));
       Stack1.Push(new ClsPhrase(enumPhraseType.number, "", 0, 0, new Complex(temp, 0), null));
      }
      catch (System.Exception te)
      {
       throw new System.Exception(expr.Substring(numberStart, i - numberStart) + "不能解释，" + te.Message);
      }
      now = DFAState.S0;
     }

     // Operators are compared case-insensitively, and the first table entry matching at i wins.
     for (int j = 0; j < arrClsPhrase.Length; j++)
     {
      int len = arrClsPhrase[j].StrRegex.Length;
      if (i + len <= expr.Length && arrClsPhrase[j].StrRegex.ToUpper() == expr.Substring(i, len).ToUpper())
      {
       //比较运算符优先级；前缀函数的操作数还没读到，不弹出任何运算符（"!" 是后缀）
       while (Stack2.Count > 0 &&
        (arrClsPhrase[j].OperandType == 2 || arrClsPhrase[j].StrRegex == "!") &&
        ((ClsPhrase)Stack2.Peek()).PhraseType != enumPhraseType.leftbracket &&   //Stack2为左定界符
        arrClsPhrase[j].OperatorPriority <= ((ClsPhrase)Stack2.Peek()).OperatorPriority
         )
       {
        // Only binary operators and the postfix "!" pop, because a prefix function's operand has
        // not been read yet. Popping on equal priority makes operators left-associative: "2^3^2"
        // becomes 2 3 ^ 2 ^ = 64. In "sin30+1", the '+' pops sin (1 <= 4), giving sin(30)+1.
        Stack1.Push(Stack2.Pop());
       }

       Stack2.Push(arrClsPhrase[j].DeepCopy());
       // i jumps to the operator's last character; state S4 lets a following '-' start a negative
       // number, as in "2*-3".
       i += len - 1;
       now = DFAState.S4;
       bFind = true;
       break;
      }
     }

     // Whitespace that matches nothing is skipped, which is how the trailing space ends parsing
     // quietly.
     if (!bFind && !char.IsWhiteSpace(tempchar1))
     {
      throw new System.Exception("从" + (i + 1) + "位开始的\"" + expr.Substring(i) + "\"不能识别");
     }

    }
   }

   // Remaining operators go to the output; a '(' that was never closed is moved too as a
   // leftbracket token, which Calc_ExprBack passes over.
   while (Stack2.Count > 0)
   {
    Stack1.Push(Stack2.Pop());
   }

   // Reversing puts the first output token on top, which is the order Calc_ExprBack pops in.
   Stack Stack3 = new Stack();
   while (Stack1.Count > 0)
   {
    Stack3.Push(Stack1.Pop());
   }

   return Stack3;
  }

  //获得变量或常量的值
  public static Complex getVarAndConst(string strVarName)
  {
   // Case-insensitive lookup in the shared table; an unknown name yields zero instead of an error.
   for (int j = 0; j < arrVarAndConst.Length; j++)
   {
    try
    {
     if (arrVarAndConst[j].StrRegex.ToLower() == strVarName.ToLower())
     {
      return (Complex)arrVarAndConst[j].Value;
     }
    }
    catch (System.Exception) { }
   }
   return Complex.Zero;
  }
  //设置变量或常量的值
  public static void SetVar(string strVarName, Complex complex)
  {
   // Updates every entry with this name and silently ignores an unknown name. Tokens copied by an
   // earlier parse keep the old value, because each copy holds its own Value reference.
   for (int j = 0; j < arrVarAndConst.Length; j++)
   {
    try
    {
     if (arrVarAndConst[j].StrRegex.ToLower() == strVarName.ToLower())
     {
      arrVarAndConst[j].Value =  complex;
     }
    }
    catch (System.Exception) { }
   }
  }

  //采用递归求阶乘
  private double Factorial(double i)
  {
   // Works on any real number: a non-integer multiplies down in steps of one, so 3.5 gives
   // 3.5*2.5*1.5*1 = 13.125. Anything at or below 1, negatives included, gives 1.
   if (i <=1)//0! =1 
   {
    return 1;
   }
   // 171! already exceeds double, so a larger i gives Infinity (NaN stays NaN) without recursing
   // once per unit, which would overflow the stack.
   if (i > 171 || double.IsNaN(i))
   {
    return i * double.PositiveInfinity;
   }
    return i * Factorial(i - 1);
  }

  private Complex fun_plus(Complex c1, Complex c2)
  {
   return (c1 + c2);
  }

  private Complex fun_minus(Complex c1, Complex c2)
  {
   // c1 is the right operand and c2 the left, so this computes left minus right.
   return (c2 - c1);
  }

  private Complex fun_multiply(Complex c1, Complex c2)
  {
   return (c1 * c2);
  }

  private Complex fun_divide(Complex c1, Complex c2)
  {
   // Left divided by right, with the same operand order as subtraction.
   return (c2 / c1);
  }

  private Complex fun_mod(Complex c1, Complex c2)
  {
   // Uses only the real parts; C#'s % keeps the sign of the dividend, so -7 % 3 gives -1.
   return (new Complex(c2.Real%c1.Real, 0));
  }

  private Complex fun_abs(Complex c1, Complex c2)
  {
   // Returns the modulus as a real number: 3+4i gives 5.
   return (new Complex(Complex.Abs(c1),0));
  }


  private Complex fun_sqrt(Complex c1, Complex c2)
  {
   // A purely real argument uses Math.Sqrt, so a negative real gives NaN; only an argument with a
   // nonzero imaginary part goes through Complex.Sqrt.
   if (c1.Imaginary == 0)
   {
    return (new Complex(System.Math.Sqrt(c1.Real), 0));
   }
   else
   {
    return (Complex.Sqrt(c1));
   }
  }

  private Complex fun_cbrt(Complex c1, Complex c2)
  {
   if (c1.Imaginary == 0)
   {
    // Pow gives NaN for a negative base, so the root of |x| takes the sign of x: cbrt -8 is -2.
    return (new Complex(System.Math.Sign(c1.Real) * System.Math.Pow(System.Math.Abs(c1.Real),1.0/3.0), 0));
   }
   else
   {
    // Complex.Pow yields the principal cube root here.
    return (Complex.Pow(c1, 1.0 / 3.0));
   }
  }
  
  private Complex fun_pow(Complex c1, Complex c2)
  {
   // Raises the left operand to the right: "2^3" arrives as c1 = 3, c2 = 2 and gives 8.
   if (c1.Imaginary == 0 && c2.Imaginary == 0)
   {
    return (new Complex(System.Math.Pow(c2.Real, c1.Real), 0));
   }
   else
   {
    return (Complex.Pow(c2, c1));
   }
  }

  //阶乘运算
  private Complex fun_Factorial(Complex c1, Complex c2)
  {
   // Only the real part reaches Factorial, so "3!" gives 6.
   return (new Complex(Factorial(c1.Real), 0));
  }


  private Complex fun_Gamma(Complex c1, Complex c2)
  {
   // These MathNet special functions see only the real part, and FactorialLn below also truncates
   // it to an int.
   return (new Complex(MathNet.Numerics.SpecialFunctions.Gamma(c1.Real), 0));
  }

  private Complex fun_GammaLn(Complex c1, Complex c2)
  {
   return (new Complex(MathNet.Numerics.SpecialFunctions.GammaLn(c1.Real), 0));
  }

  private Complex fun_FactorialLn(Complex c1, Complex c2)
  {
   return (new Complex(MathNet.Numerics.SpecialFunctions.FactorialLn((int)c1.Real), 0));
  }

  private Complex fun_ln(Complex c1, Complex c2)
  {
   if (c1.Imaginary == 0)
   {
    // A real argument stays real, so ln of 0 is negative infinity and ln of a negative number is
    // NaN; Complex.Log is used only when the imaginary part is nonzero.
    return (new Complex(System.Math.Log(c1.Real), 0));
   }
   else
   {
    return (Complex.Log(c1));
   }
  }

  private Complex fun_lg(Complex c1, Complex c2)
  {
   if (c1.Imaginary == 0)
   {
    return (new Complex(System.Math.Log10(c1.Real), 0));
   }
   else
   {
    return (Complex.Log10(c1));
   }
  }

  private Complex fun_log(Complex c1, Complex c2)
  {
   // As an infix operator the left value is the base: "2log8" arrives as c1 = 8, c2 = 2 and gives
   // Math.Log(8, 2) = 3. The complex branch uses only the real part of the base.
   if (c2.Imaginary == 0 && c1.Imaginary == 0)
   {
    return (new Complex(System.Math.Log(c1.Real,c2.Real), 0));
   }
   else
   {
    return (Complex.Log(c1, c2.Real));
   }
  }


  private Complex fun_sin(Complex c1, Complex c2)
  {
   // HuDu passes the argument through unchanged, while JiaoDu scales it by π/180 first, so sin 30
   // gives about 0.5 in that mode. Any other unit value returns zero.
   if (JiaoDuDanWei == enumJiaoDuDanWei.HuDu)
   {
    if (c1.Imaginary == 0)
    {
     return (new Complex(System.Math.Sin(c1.Real), 0));
    }
    else
    {
     return (Complex.Sin(c1));
    }
   }
   else if (JiaoDuDanWei == enumJiaoDuDanWei.JiaoDu)
   {
    if (c1.Imaginary == 0)
    {
     return (new Complex(System.Math.Sin(c1.Real * System.Math.PI / 180), 0));
    }
    else
    {
     return (Complex.Sin(c1 * System.Math.PI / 180));
    }
   }
   else
   {
    return (new Complex(0, 0));
   }
  }

  private Complex fun_cos(Complex c1, Complex c2)
  {
   if (JiaoDuDanWei == enumJiaoDuDanWei.HuDu)
   {
    // Cosine, tangent and cotangent take the complex functions directly, even for real input.
    return (Complex.Cos(c1));
   }
   else if (JiaoDuDanWei == enumJiaoDuDanWei.JiaoDu)
   {
    return (Complex.Cos(c1 * System.Math.PI / 180));
   }
   else
   {
    return (new Complex(0, 0));
   }
  }

  private Complex fun_tan(Complex c1, Complex c2)
  {
   if (JiaoDuDanWei == enumJiaoDuDanWei.HuDu)
   {
    return (Complex.Tan(c1));
   }
   else if (JiaoDuDanWei == enumJiaoDuDanWei.JiaoDu)
   {
    return (Complex.Tan(c1 * System.Math.PI / 180));
   }
   else
   {
    return (new Complex(0, 0));
   }
  }

  private Complex fun_ctg(Complex c1, Complex c2)
  {
   if (JiaoDuDanWei == enumJiaoDuDanWei.HuDu)
   {
    // Cotangent is computed as the reciprocal of the complex tangent.
    return (1 / (Complex.Tan(c1)));
   }
   else if (JiaoDuDanWei == enumJiaoDuDanWei.JiaoDu)
   {
    return (1 / (Complex.Tan(c1 * System.Math.PI / 180)));
   }
   else
   {
    return (new Complex(0, 0));
   }
  }


  private Complex fun_asin(Complex c1, Complex c2)
  {
   if (JiaoDuDanWei == enumJiaoDuDanWei.HuDu)
   {
    // For the inverse functions the unit applies to the result: in JiaoDu mode the angle is
    // multiplied by 180/π.
    return (Complex.Asin(c1));
   }
   else if (JiaoDuDanWei == enumJiaoDuDanWei.JiaoDu)
   {
    if (c1.Imaginary == 0)
    {
     return (new Complex((System.Math.Asin(c1.Real)) / System.Math.PI * 180, 0));
    }
    else
    {
     return (Complex.Asin(c1) / System.Math.PI * 180);
    }
   }
   else
   {
    return (new Complex(0, 0));
   }
  }

  private Complex fun_acos(Complex c1, Complex c2)
  {
   if (JiaoDuDanWei == enumJiaoDuDanWei.HuDu)
   {
    return (Complex.Acos(c1));
   }
   else if (JiaoDuDanWei == enumJiaoDuDanWei.JiaoDu)
   {
    return (Complex.Acos(c1) / System.Math.PI * 180);
   }
   else
   {
    return (new Complex(0, 0));
   }
  }


  private Complex fun_atan(Complex c1, Complex c2)
  {
   if (JiaoDuDanWei == enumJiaoDuDanWei.HuDu)
   {
    return (Complex.Atan(c1));
   }
   else if (JiaoDuDanWei == enumJiaoDuDanWei.JiaoDu)
   {
    return (Complex.Atan(c1) / System.Math.PI * 180);
   }
   else
   {
    return (new Complex(0, 0));
   }
  }

  private Complex fun_actg(Complex c1, Complex c2)
  {
   if (JiaoDuDanWei == enumJiaoDuDanWei.HuDu)
   {
    // Arccotangent comes from the identity actg x = π/2 − atan x.
    return (System.Math.PI / 2 -( Complex.Atan(c1)));
   }
   else if (JiaoDuDanWei == enumJiaoDuDanWei.JiaoDu)
   {
    return ((System.Math.PI / 2 -( Complex.Atan(c1))) / System.Math.PI * 180);
   }
   else
   {
    return (new Complex(0, 0));
   }
  }

  private Complex fun_sinh(Complex c1, Complex c2)
  {
   return (Complex.Sinh(c1));
  }

  private Complex fun_cosh(Complex c1, Complex c2)
  {
   return (Complex.Cosh(c1));
  }


  private Complex fun_tanh(Complex c1, Complex c2)
  {
   return (Complex.Tanh(c1));
  }


  private Complex fun_arcsh(Complex c1, Complex c2)
  {
   // Inverse hyperbolic functions come from their logarithm identities: arsinh x = ln(x +
   // √(x²+1)), arcosh x = ln(x + √(x²−1)) and artanh x = ½ ln((1+x)/(1−x)). The angle unit does
   // not apply to them.
   return (Complex.Log(c1 + Complex.Sqrt(c1 * c1 + 1)));
  }


  private Complex fun_arcch(Complex c1, Complex c2)
  {
   return (Complex.Log(c1 + Complex.Sqrt(c1 * c1 - 1)));
  }

  private Complex fun_arcth(Complex c1, Complex c2)
  {
   return (Complex.Log((1 + c1) / (1 - c1)) / 2);
  }


  //常数与变量
  private static ClsPhrase[] arrVarAndConst = new ClsPhrase[] {
   new ClsPhrase(enumPhraseType.number, "AX", 7, 0, new Complex(0, 0), null),
   new ClsPhrase(enumPhraseType.number, "BX", 7, 0, new Complex(0, 0), null),
   new ClsPhrase(enumPhraseType.number, "CX", 7, 0, new Complex(0, 0), null),
   new ClsPhrase(enumPhraseType.number, "DX", 7, 0, new Complex(0, 0), null),
   new ClsPhrase(enumPhraseType.number, "EX", 7, 0, new Complex(0, 0), null),
   new ClsPhrase(enumPhraseType.number, "FX", 7, 0, new Complex(0, 0), null),
   new ClsPhrase(enumPhraseType.number, "ANS", 7, 0, new Complex(0, 0), null),
   new ClsPhrase(enumPhraseType.number, "PI", 7, 0, new Complex(System.Math.PI, 0), null),
   new ClsPhrase(enumPhraseType.number, "E", 7, 0, Complex.Exp(1), null)
  };

  //算术运算符数组
  private ClsPhrase[] arrClsPhrase;
 }

  /// <summary>
  /// Exception type whose Message returns the base message; the parser and evaluator above throw
  /// System.Exception instead.
  /// </summary>
  public class ExpressionException : Exception
  {
   public override string Message
   {
    get
    {
     return base.Message;
    }
   }
   public ExpressionException()
    : base()
   { }
  }

  /// <summary>
  /// 算术符码
  /// </summary>
  class ClsPhrase
  {
   /// <summary>
   /// Token kind: number for literals and variables, YunCuanFu for operators and functions, and
   /// leftbracket for '('.
   /// </summary>
   private enumPhraseType _PhraseType;

   /// <summary>
   /// Holds a boxed Complex for number tokens and null for operators.
   /// </summary>
   private object _value;



  /// <summary>
  /// A higher value binds tighter; priorities are compared only between operator tokens.
  /// </summary>
  private int _OperatorPriority;

  /// <summary>
  /// Number of values the operator pops in Calc_ExprBack, either 1 or 2.
  /// </summary>
  private int _OperandType;

  /// <summary>
  /// Literal text compared against the expression; the tokenizer does not use it as a pattern.
  /// </summary>
  private string _strRegex;

  private p_calculate _Calculate;

  /// <summary>
  /// c1 is the top of the value stack (the only or the right operand), and c2 is the value below
  /// it, or zero for unary operators.
  /// </summary>
  public delegate Complex p_calculate(Complex c1, Complex c2);

  public ClsPhrase(enumPhraseType PhraseType1, string StrRegex1, int OperatorPriority1, int OperandType1, object Value1, p_calculate Calculate1)
  {
   this.PhraseType = PhraseType1;
   this.StrRegex = StrRegex1;
   this.OperatorPriority = OperatorPriority1;
   this.OperandType = OperandType1;
   this.Value = Value1;
   this.Calculate = Calculate1;
  }


  /// <summary>
  /// Copies every field into a new token; Value still refers to the same boxed object and Calculate
  /// to the same delegate.
  /// </summary>
  public ClsPhrase DeepCopy()
  {
   return new ClsPhrase(this.PhraseType,
       this.StrRegex,
       this.OperatorPriority,
       this.OperandType,
       this.Value,
       this.Calculate);
  }
  /// <summary>
  /// 字符类型
  /// </summary>
  public enumPhraseType PhraseType
  {
   get
   {
    return _PhraseType;
   }
   set
   {
    _PhraseType = value;
   }
  }

  /// <summary>
  /// 值
  /// </summary>
  public object Value
  {
   get
   {
    return _value;
   }
   set
   {
    _value = value;
   }
  }


  /// <summary>
  /// 优先级
  /// </summary>
  public int OperatorPriority
  {
   get
   {
    return _OperatorPriority;
   }
   set
   {
    _OperatorPriority = value;
   }
  }

  /// <summary>
  /// 操作数个数
  /// </summary>
  public int OperandType
  {
   get
   {
    return _OperandType;
   }
   set
   {
    _OperandType = value;
   }
  }

  /// <summary>
  /// 解析式
  /// </summary>
  public string StrRegex
  {
   get
   {
    return _strRegex;
   }
   set
   {
    _strRegex = value;
   }
  }


  public override string ToString()
  {
   if (this.PhraseType == enumPhraseType.number)
   {
    // Number tokens print their value and operators print their text.
    return this.Value.ToString();
   }
   else
   {
    return this.StrRegex;
   }
  }

  public p_calculate Calculate
  {
   get
   {
    return _Calculate;
   }
   set
   {
    _Calculate = value;
   }
  }

  public bool isMatch(string str)
  {
   // Treats StrRegex as a regular-expression pattern, unlike the plain string comparison used
   // while tokenizing.
   System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(this.StrRegex);
   return r.IsMatch(str);
  }

  /// <summary>
  /// Runs the delegate; a token without one throws an exception that names its text.
  /// </summary>
  public Complex calculate(Complex c1, Complex c2)
  {
   if (Calculate != null)
   {
    return Calculate(c1, c2);
   }
   else
   {
    throw new System.Exception(" 没有定义这个\"" + this.StrRegex + "\"的实现代码");
   }
  }
 
 }

 public enum enumPhraseType
 {
  unknown = 0,
  number = 1,
  YunCuanFu = 2,
  leftbracket = 3
 }


 /// <summary>
 /// Tokenizer states: S0 start, S1 reading a sign or integer digits, S2 after the decimal point, S3
 /// after an imaginary literal, S4 after an operator, S5 after a variable or constant, S6 after
 /// '(', S7 after ')'.
 /// </summary>
 public enum DFAState
 {
  S0,
  S1,
  S2,
  S3,
  S4,
  S5,
  S6,
  S7
 }

 public enum OperandType
 {
  O0 = 0,
  O1 = 1,
  O2 = 2,
  Unknown = 3
 }

 public enum LetterType
 {
  Number = 0,
  SimpleOperator = 1,
  Function = 2,
  OpeningParenthesis = 3,
  ClosingParenthesis = 4
 }

 public enum PriorityCmpType
 {
  Unknown = 0,
  Higher = 1,
  Lower = 2,
  Equal = 3
 }

 /// <summary>
 /// The trigonometric functions return zero for any value outside these two.
 /// </summary>
 public enum enumJiaoDuDanWei
 {
  JiaoDu = 0,
  HuDu = 1
 }
}
