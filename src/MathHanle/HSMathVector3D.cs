/*
 * Serializable 3D vector of three doubles, used both as a point and as a direction. Every operator
 * forwards to a private static helper or builds a new instance directly, so operands are left
 * unchanged. Normalize, Reverse, Round and Clean change the vector in place. UnitVector,
 * Normalize, AngleInRad and GetDirectionCosines all go through Magnitude and handle a zero-length
 * vector without dividing by zero.
 */
using System;

namespace BelvoLio.MathHanle
{
    /// <summary>
    /// 1.该类为支持命令命令行的序列化 2.做这个类主要是为了提高代码的可读性，对底层代码有优化
    /// </summary>
    [Serializable]
    class HSMathVector3D
    {
        /// <summary>
        /// With the parameterless constructor, all three components start at 0.0, because double
        /// fields default to zero.
        /// </summary>
        private double x;
        private double y;
        private double z;

        /// <summary>
        /// 默认未赋值
        /// </summary>
        public HSMathVector3D()
        {
        }

        /// <summary>
        /// 用实例创建对象
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Z"></param>
        public HSMathVector3D(double X, double Y, double Z)
        {
            x = X;
            y = Y;
            z = Z;
        }

        /// <summary>
        /// 用实际实例初始化
        /// </summary>
        /// <param name="coordinates"></param>
        public HSMathVector3D(double[] coordinates)
        {
            // Reads only indices 0 to 2. A shorter array throws IndexOutOfRangeException, and any
            // extra entries are ignored.
            x = coordinates[0];
            y = coordinates[1];
            z = coordinates[2];
        }

        /// <summary>
        /// 用起始点构造向量
        /// </summary>
        /// <param name="startPt"></param>
        /// <param name="endPt"></param>
        public HSMathVector3D(double[] startPt, double[] endPt)
        {
            // Builds the displacement end minus start. For example, start (1,2,3) and end (4,6,3)
            // give (3,4,0).
            x = endPt[0] - startPt[0];
            y = endPt[1] - startPt[1];
            z = endPt[2] - startPt[2];
        }

        /// <summary>
        /// 向量构造
        /// </summary>
        /// <param name="vector"></param>
        public HSMathVector3D(HSMathVector3D vector)
        {
            // The values are copied, so the new vector is independent of the source; Clone relies
            // on this.
            x = vector.x;
            y = vector.y;
            z = vector.z;
        }

        /// <summary>
        /// 向量克隆
        /// </summary>
        /// <returns></returns>
        public HSMathVector3D Clone()
        {
            HSMathVector3D newVector = new HSMathVector3D(this);
            return newVector;
        }

        /// <summary>
        /// 获取X方向单位向量
        /// </summary>
        public static HSMathVector3D XAxis
        {
            get
            {
                // Each access builds a fresh vector, so a caller may modify the result without
                // affecting later reads.
                return new HSMathVector3D(1, 0, 0);
            }
        }

        /// <summary>
        /// 获取Y方向单位向量
        /// </summary>
        public static HSMathVector3D YAxis
        {
            get
            {
                return new HSMathVector3D(0, 1, 0);
            }
        }

        /// <summary>
        /// 获取Z方向单位向量
        /// </summary>
        public static HSMathVector3D ZAxis
        {
            get
            {
                return new HSMathVector3D(0, 0, 1);
            }
        }

        /// <summary>
        /// 获取(0,0,0)向量
        /// </summary>
        public static HSMathVector3D Zero
        {
            get
            {
                // UnitVector returns this value for a zero-length vector, so a fresh instance
                // keeps those results from sharing state.
                return new HSMathVector3D(0, 0, 0);
            }
        }

        public double X
        {
            get
            {
                return x;
            }

            set
            {
                x = value;
            }
        }

        public double Y
        {
            get
            {
                return y;
            }

            set
            {
                y = value;
            }
        }

        public double Z
        {
            get
            {
                return z;
            }

            set
            {
                z = value;
            }
        }

        #region 重载操作符
        /// <summary>
        /// 向量相加
        /// </summary>
        /// <param name="v"></param>
        /// <param name="w"></param>
        /// <returns></returns>
        private static HSMathVector3D Add(HSMathVector3D v, HSMathVector3D w)
        {
            return new HSMathVector3D(v.x + w.x, v.y + w.y, v.z + w.z);
        }

        /// <summary>
        /// 向量与某一常数相加
        /// </summary>
        /// <param name="v"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        private static HSMathVector3D Add(HSMathVector3D v, double s)
        {
            // Adds the scalar to every component, so (1,2,3) + 2 gives (3,4,5). This shifts the
            // components rather than scaling the length.
            return new HSMathVector3D(v.x + s, v.y + s, v.z + s);
        }

        /// <summary>
        /// 向量相减
        /// </summary>
        /// <param name="v"></param>
        /// <param name="w"></param>
        /// <returns></returns>
        private static HSMathVector3D Subtract(HSMathVector3D v, HSMathVector3D w)
        {
            return new HSMathVector3D(v.x - w.x, v.y - w.y, v.z - w.z);
        }

        /// <summary>
        /// 向量减去一个常数
        /// </summary>
        /// <param name="v"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        private static HSMathVector3D Subtract(HSMathVector3D v, double s)
        {
            return new HSMathVector3D(v.x - s, v.y - s, v.z - s);
        }

        /// <summary>
        /// 一个常数减去向量
        /// </summary>
        /// <param name="s"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        private static HSMathVector3D Subtract(double s, HSMathVector3D v)
        {
            // Subtracts each component from s, so 10 - (1,2,3) gives (9,8,7).
            return new HSMathVector3D(s - v.x, s - v.y, s - v.z);
        }


        /// <summary>
        /// 两不同向量方向上相除
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        private static HSMathVector3D Divide(HSMathVector3D u, HSMathVector3D v)
        {
            return new HSMathVector3D(u.x / v.x, u.y / v.y, u.z / v.z);
        }

        /// <summary>
        /// 向量除以常数
        /// </summary>
        /// <param name="v"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        private static HSMathVector3D Divide(HSMathVector3D v, double s)
        {
            // Dividing by zero does not throw; double division gives infinities, or NaN for a zero
            // component.
            return new HSMathVector3D(v.x / s, v.y / s, v.z / s);
        }

        /// <summary>
        /// 常数除以向量
        /// </summary>
        /// <param name="s"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        private static HSMathVector3D Divide(double s, HSMathVector3D v)
        {
            // Divides s by each component, so 6 / (1,2,3) gives (6,3,2).
            return new HSMathVector3D(s / v.x, s / v.y, s / v.z);
        }

        /// <summary>
        /// 向量与常数的乘积
        /// </summary>
        /// <param name="u"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        private static HSMathVector3D Multiply(HSMathVector3D u, double s)
        {
            return new HSMathVector3D(u.x * s, u.y * s, u.z * s);

        }

        /// <summary>
        /// 向量的叉成
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        private static HSMathVector3D CrossProduct(HSMathVector3D u, HSMathVector3D v)
        {
            // Right-handed cross product: the X axis times the Y axis gives (0,0,1).
            return new HSMathVector3D(((u.Y * v.Z) - (u.Z * v.Y)), ((u.Z * v.X) - (u.X * v.Z)), ((u.X * v.Y) - (u.Y * v.X)));
        }
        #endregion

        /// <summary>
        /// 向量ToString打印
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows two decimals for display only, so (1.234, 0, -2) prints as (1.23, 0.00,
            // -2.00). The current culture decides the decimal mark.
            return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
        }

        #region 运算符重载
        /// <summary>
        /// Gives the same result as GetReverseVector().
        /// </summary>
        public static HSMathVector3D operator -(HSMathVector3D v)
        {
            return new HSMathVector3D(-v.X, -v.Y, -v.Z);
        }

        public static HSMathVector3D operator +(HSMathVector3D u, HSMathVector3D v)
        {
            return Add(u, v);
        }

        public static HSMathVector3D operator +(HSMathVector3D v, double s)
        {
            return Add(v, s);
        }

        public static HSMathVector3D operator -(HSMathVector3D u, HSMathVector3D v)
        {
            return Subtract(u, v);
        }

        public static HSMathVector3D operator -(HSMathVector3D v, double s)
        {
            return Subtract(v, s);
        }

        public static HSMathVector3D operator -(double s, HSMathVector3D v)
        {
            return Subtract(s, v);
        }

        public static HSMathVector3D operator *(HSMathVector3D v, double s)
        {
            return Multiply(v, s);
        }

        /// <summary>
        /// Vector times vector is the cross product, not the dot product; use DotProduct to get the
        /// scalar.
        /// </summary>
        public static HSMathVector3D operator *(HSMathVector3D u, HSMathVector3D v)
        {
            return CrossProduct(u, v);
        }

        public static HSMathVector3D operator /(HSMathVector3D v, double s)
        {
            return Divide(v, s);
        }

        public static HSMathVector3D operator /(double s, HSMathVector3D v)
        {
            return Divide(s, v);
        }

        /// <summary>
        /// 方法重载
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double this[int index]
        {
            get
            {
                // Only 0, 1 and 2 are valid. The indexer is read-only, so components are written
                // through X, Y and Z.
                switch (index)
                {
                    case 0:
                        return x;
                    case 1:
                        return y;
                    case 2:
                        return z;
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
        }
        #endregion

        /// <summary>
        /// 显式转换数组
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static explicit operator double[](HSMathVector3D v)
        {
            // A null vector converts to a null array instead of throwing, so callers must check
            // the result.
            if (v == null)
            {
                return null;
            }

            else return new double[3] { v.x, v.y, v.z };
        }

        public void Clean()
        {

        }

        /// <summary>
        /// 用grand一定的误差阈值矫正向量
        /// </summary>
        /// <param name="tolerance"></param>
        public void Clean(double tolerance)
        {
            // Snaps near-zero components to exactly zero: tolerance 1e-9 turns (1e-12, 2, -3e-10)
            // into (0, 2, 0). A tolerance of zero or less changes nothing, because Math.Abs is
            // never below it.
            if (Math.Abs(x) < tolerance)
            {
                x = 0;
            }
            if (Math.Abs(y) < tolerance)
            {
                y = 0;
            }
            if (Math.Abs(z) < tolerance)
            {
                z = 0;
            }
        }


        /// <summary>
        /// 点乘
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public double DotProduct(HSMathVector3D v)
        {
            // Zero for perpendicular vectors, and equal to SquareMagnitude when v is this vector.
            return ((x * v.x) + (y * v.y) + (z * v.z));
        }

        /// <summary>
        /// 叉乘生成垂直v1和v2两向量的新向量
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public HSMathVector3D CrossProduct(HSMathVector3D v)
        {
            // Uses the same formula as the static helper behind operator *, with this as the left
            // operand, so a.CrossProduct(b) matches a * b.
            return new HSMathVector3D(((y * v.z) - (z * v.y)), ((z * v.x) - (x * v.z)), ((x * v.y) - (y * v.x)));

        }

        /// <summary>
        /// 计算叉乘向量的模长度
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public double CrossProductMagnitude(HSMathVector3D v)
        {
            // Computed inline without building a vector. The result equals |a||b|sin(angle), so
            // (2,0,0) and (0,3,0) give 6.
            return Math.Sqrt((y * v.z - z * v.y) * (y * v.z - z * v.y) + (z * v.x - x * v.z) * (z * v.x - x * v.z) + (x * v.y - y * v.x) * (x * v.y - y * v.x));
        }

        /// <summary>
        /// 获取逆向量
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public HSMathVector3D GetReverseVector(HSMathVector3D v)
        {
            // Ignores this instance and negates the argument; the parameterless overload negates
            // this.
            return new HSMathVector3D(-v.x, -v.y, -v.z);
        }

        /// <summary>
        /// 获取逆向量
        /// </summary>
        /// <returns></returns>
        public HSMathVector3D GetReverseVector()
        {
            return new HSMathVector3D(-x, -y, -z);
        }

        /// <summary>
        /// 获取逆向量
        /// </summary>
        public void Reverse()
        {
            // Negates in place, unlike GetReverseVector, which returns a new vector.
            x *= -1.0;
            y *= -1.0;
            z *= -1.0;
        }

        public HSMathVector3D UnitVector
        {
            get
            {
                // The comparison with zero is exact. Only a true zero vector returns Zero; any
                // tiny nonzero length is still divided out.
                double m = this.Magnitude;
                if (m == 0)
                {
                    return Zero;
                }
                else
                {
                    return new HSMathVector3D(x / m, y / m, z / m);
                }
            }
        }

        public void Normalize()
        {
            double m = this.Magnitude;
            // A zero vector is left unchanged instead of becoming NaN.
            if (m != 0.0)
            {
                x /= m;
                y /= m;
                z /= m;
            }
        }

        public double Magnitude
        {
            get
            {
                return Math.Sqrt((x * x + y * y + z * z));
            }
        }

        public double SquareMagnitude
        {
            get
            {
                return (x * x + y * y + z * z);
            }
        }

        public double AngleInRad(HSMathVector3D vt)
        {
            // Takes atan2 of the sine (cross magnitude) and the cosine (dot) of the unit vectors,
            // so the result lies in [0, pi]. For example, (1,0,0) and (0,1,0) give atan2(1,0) =
            // pi/2. If either vector is zero, both terms are 0 and the angle is 0.
            HSMathVector3D v1 = this.UnitVector;
            HSMathVector3D v2 = vt.UnitVector;
            double cos = v1.DotProduct(v2);
            return System.Math.Atan2(v1.CrossProduct(v2).Magnitude, cos);
        }

        public HSMathVector3D GetDirectionCosines()
        {
            // The dot products with the axes just pick out the unit vector's components, so
            // (3,4,0) gives (0.6, 0.8, 0).
            HSMathVector3D v = this.UnitVector;
            return new HSMathVector3D(
                v.DotProduct(HSMathVector3D.XAxis),
                v.DotProduct(HSMathVector3D.YAxis),
                v.DotProduct(HSMathVector3D.ZAxis)
            );
        }

        public double AngleAboutZWithXInRad()
        {
            // Angle of the XY projection from the +X axis, between -pi and pi, with z ignored. For
            // example, (0,-1,5) gives -pi/2.
            double angle = Math.Atan2(y, x);
            return angle;
        }

        public double[] ToArraySize3()
        {
            // Holds the same values as the explicit double[] cast, but is called on an instance,
            // so there is no null case.
            return new double[] { this.x, this.y, this.z };
        }

        public static HSMathVector3D GetInterpolatedValue(HSMathVector3D start, HSMathVector3D end, double t)
        {
            // Linear interpolation: t=0 gives start, t=1 gives end and t=0.5 gives the midpoint.
            // Values of t outside 0 to 1 extrapolate along the same line.
            double x = start.X + t * (end.X - start.X);
            double y = start.Y + t * (end.Y - start.Y);
            double z = start.Z + t * (end.Z - start.Z);
            return new HSMathVector3D(x, y, z);
        }

        public void Round(int roundingDigits)
        {
            // Math.Round uses banker's rounding by default, so 0.5 at 0 digits becomes 0 and 1.5
            // becomes 2. roundingDigits must be 0 to 15, or Math.Round throws.
            x = Math.Round(x, roundingDigits);
            y = Math.Round(y, roundingDigits);
            z = Math.Round(z, roundingDigits);
        }

        public HSMathVector3D GetOrthogonal()
        {
            //获取最小的坐标分量
            double xx = Math.Abs(this.x);
            double yy = Math.Abs(this.y);
            double zz = Math.Abs(this.z);

            //fine the base smallest component
            HSMathVector3D v1 = (xx < yy) ? ((xx < zz) ? XAxis : ZAxis) : ((yy < zz) ? YAxis : ZAxis);
            HSMathVector3D v2 = this.CrossProduct(v1);
            return v2;
        }


        /// <summary>
        /// 计算yaw,pitch,roll角度
        /// </summary>
        /// <param name="yaw"></param>
        /// <param name="pitch"></param>
        /// <param name="roll"></param>
        public void GetEulerAngles(out double yaw, out double pitch, out double roll)
        {
            // Yaw is the heading in the XY plane and pitch is the elevation above it, so
            // (1,1,sqrt2) gives yaw pi/4 and pitch pi/4. Roll cannot be recovered from a single
            // direction, so it is set to 0.
            double distance = Math.Sqrt(x * x + y * y);
            // calculate yaw
            yaw = Math.Atan2(y, x);
            // calculate pitch
            pitch = Math.Atan2(z, distance);
            roll = 0.0f;

        }

    }
}
