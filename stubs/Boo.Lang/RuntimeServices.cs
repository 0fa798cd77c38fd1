// Stand-in for Boo's runtime services (Boo.Lang.Runtime.RuntimeServices), which code compiled
// from Boo calls for late-bound arithmetic. Only the two members the game calls, working on boxed
// numbers.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Applies a binary operator, named as its CLR method, to two boxed numbers,
		/// promoting both to the wider type as the language does.</summary>
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			TypeCode code = WiderType(Type.GetTypeCode(lhs.GetType()), Type.GetTypeCode(rhs.GetType()));
			if (code == TypeCode.Int32)
			{
				int a = Convert.ToInt32(lhs), b = Convert.ToInt32(rhs);
				switch (operatorName)
				{
					case "op_Addition": return a + b;
					case "op_Subtraction": return a - b;
					case "op_Multiply": return a * b;
					case "op_Division": return a / b;
				}
			}
			else
			{
				double a = Convert.ToDouble(lhs), b = Convert.ToDouble(rhs);
				double result;
				switch (operatorName)
				{
					case "op_Addition": result = a + b; break;
					case "op_Subtraction": result = a - b; break;
					case "op_Multiply": result = a * b; break;
					case "op_Division": result = a / b; break;
					default: throw new MissingMethodException(operatorName);
				}
				return code == TypeCode.Single ? (object)(float)result : result;
			}
			throw new MissingMethodException(operatorName);
		}

		public static float UnboxSingle(object value)
		{
			return Convert.ToSingle(value);
		}

		private static TypeCode WiderType(TypeCode a, TypeCode b)
		{
			if (a == TypeCode.Double || b == TypeCode.Double) return TypeCode.Double;
			if (a == TypeCode.Single || b == TypeCode.Single) return TypeCode.Single;
			return TypeCode.Int32;
		}
	}
}
