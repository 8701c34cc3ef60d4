/*
 * Holds a complex number as real and imaginary doubles, with magnitude, squared magnitude, angle
 * in radians, and sum and product operators that each return a new object.
 */
using System;

namespace WiMax
{
    public class Complex
    {
        public double re, im;
        public Complex(double real, double imaginary)
        {
            re = real; im = imaginary;
        }
        public double Mag
        {
            get
            {
                return Math.Sqrt(re * re + im * im);
            }
        }
        public double MagSq
        {
            get
            {
                return re * re + im * im;
            }
        }
        public double Arg
        {
            get
            {
                return Math.Atan2(im, re);
            }
        }
        public static Complex operator +(Complex c1, Complex c2)
        {
            return new Complex(c1.re + c2.re, c1.im + c2.im);
        }
        /// <summary>
        /// (a+bi)(c+di) = (ac-bd) + (ad+bc)i; for example, (1+2i)(3+4i) gives -5 + 10i.
        /// </summary>
        public static Complex operator *(Complex c1, Complex c2)
        {
            return new Complex(c1.re * c2.re - c1.im * c2.im, c1.re * c2.im + c2.re * c1.im);
        }
        public override string ToString()
        {
            return String.Format("{0} + {1}i", this.re, this.im);
        }

    }
}
