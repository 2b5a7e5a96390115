/*
 * Holds the coefficients of a*x^2 + b*x + c and evaluates it. It finds a real root, or solves for
 * one coefficient when the other two and a root x are known.
 */
using UnityEngine;

namespace ZalraFen
{
    public struct QuadraticFunction
    {
        public float a, b, c;
        public QuadraticFunction(float aa, float bb, float cc)
        {
            a = aa;
            b = bb;
            c = cc;
        }

        public float Evaluate(float x)
        {
            return a * x * x + b * x + c;
        }

        /// <summary>
        /// Returns NaN for a constant function or a negative discriminant, and -c/b in the linear
        /// case; otherwise neg picks the minus root.
        /// </summary>
        public float FindX(bool neg = false)
        {
            if (a == 0 && b == 0)
            {
                return float.NaN;
            }
            else if (a == 0)
            {
                return -c / b;
            }
            else if (b * b - 4 * a * c < 0)
            {
                return float.NaN;
            }
            else
            {
                // Example: a=1, b=-3, c=2 gives discriminant 1, so the plus root is (3+1)/2 = 2
                // and the minus root is (3-1)/2 = 1.
                return (-b + (neg ? -1 : 1) * Mathf.Sqrt(b * b - 4 * a * c)) / (2 * a);
            }
        }

        public override string ToString()
        {
            return $"f(x) = {a}x^2 + {b}x + {c}";
        }

        /// <summary>
        /// Each solver sets f(x) = 0 and rearranges, e.g. FindC(1, -3, 2) = -4 + 6 = 2; FindA and
        /// FindB divide by x, so x = 0 gives NaN.
        /// </summary>
        public static float FindA(float b, float c, float x)
        {
            if (x == 0)
            {
                return float.NaN;
            }
            return -b / x - c / (x * x);
        }
        public static float FindB(float a, float c, float x)
        {
            if (x == 0)
            {
                return float.NaN;
            }
            return -a * x - c / x;
        }
        public static float FindC(float a, float b, float x)
        {
            return -a * x * x - b * x;
        }

        public static float FindX(float a, float b, float c)
        {
            return new QuadraticFunction(a, b, c).FindX(false);
        }
    }
}
