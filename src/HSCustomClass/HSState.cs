/*
 * Five single-bit short flags (1, 2, 4, 8, 16) that combine with bitwise OR.
 */
namespace BelvoLio.HSCustomClass
{
    class HSState
    {
        public static short A = 0x1;
        public static short B = 0x2;
        public static short C = 0x4;
        public static short D = 0x8;
        public static short E = 0x10;


    }
}
