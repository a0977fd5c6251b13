using System;
using BelvoLio.MathHanle;
using Xunit;

namespace BelvoLio.Tests
{
    public class HSMathVector3DTests
    {
        [Fact]
        public void GetEulerAngles_gives_the_heading_and_the_elevation_of_the_vector()
        {
            new HSMathVector3D(0, 1, 1).GetEulerAngles(out double yaw, out double pitch, out double roll);

            Assert.Equal(Math.PI / 2, yaw, 9);
            Assert.Equal(Math.PI / 4, pitch, 9);
            Assert.Equal(0, roll);
        }
    }
}
