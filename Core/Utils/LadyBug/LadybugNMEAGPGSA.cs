/*
 * Mirrors a 176-byte native GSA record, including a nested 72-byte block of 36 satellite slots, so
 * it can be read straight from unmanaged memory. ToString renders the scalar fields in order and
 * walks the satellite slots through reflection instead of naming each one.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Core.Utils.LadyBug
{
    [StructLayout(LayoutKind.Explicit, Size = 176)]
    public unsafe struct LadybugNMEAGPGSA
    {
        /// <summary>
        /// Thirty-six UInt16 slots at two-byte steps fill exactly 72 bytes. Adding or removing a
        /// slot changes this Size and every offset after wGSASatsInSolution in the outer struct.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 72)]
        public struct GSASatsInSolution
        {
            [FieldOffset(0)]
            public UInt16 usSat1;

            [FieldOffset(2)]
            public UInt16 usSat2;

            [FieldOffset(4)]
            public UInt16 usSat3;

            [FieldOffset(6)]
            public UInt16 usSat4;

            [FieldOffset(8)]
            public UInt16 usSat5;

            [FieldOffset(10)]
            public UInt16 usSat6;

            [FieldOffset(12)]
            public UInt16 usSat7;

            [FieldOffset(14)]
            public UInt16 usSat8;

            [FieldOffset(16)]
            public UInt16 usSat9;

            [FieldOffset(18)]
            public UInt16 usSat10;

            [FieldOffset(20)]
            public UInt16 usSat11;

            [FieldOffset(22)]
            public UInt16 usSat12;

            [FieldOffset(24)]
            public UInt16 usSat13;

            [FieldOffset(26)]
            public UInt16 usSat14;

            [FieldOffset(28)]
            public UInt16 usSat15;

            [FieldOffset(30)]
            public UInt16 usSat16;

            [FieldOffset(32)]
            public UInt16 usSat17;

            [FieldOffset(34)]
            public UInt16 usSat18;

            [FieldOffset(36)]
            public UInt16 usSat19;

            [FieldOffset(38)]
            public UInt16 usSat20;

            [FieldOffset(40)]
            public UInt16 usSat21;

            [FieldOffset(42)]
            public UInt16 usSat22;

            [FieldOffset(44)]
            public UInt16 usSat23;

            [FieldOffset(46)]
            public UInt16 usSat24;

            [FieldOffset(48)]
            public UInt16 usSat25;

            [FieldOffset(50)]
            public UInt16 usSat26;

            [FieldOffset(52)]
            public UInt16 usSat27;

            [FieldOffset(54)]
            public UInt16 usSat28;

            [FieldOffset(56)]
            public UInt16 usSat29;

            [FieldOffset(58)]
            public UInt16 usSat30;

            [FieldOffset(60)]
            public UInt16 usSat31;

            [FieldOffset(62)]
            public UInt16 usSat32;

            [FieldOffset(64)]
            public UInt16 usSat33;

            [FieldOffset(66)]
            public UInt16 usSat34;

            [FieldOffset(68)]
            public UInt16 usSat35;

            [FieldOffset(70)]
            public UInt16 usSat36;
        }


        /// <summary>
        /// As in the GGA record, the Boolean is marshalled as a single byte, so ucGSAMode can sit
        /// at offset 1.
        /// </summary>
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public Boolean bValidData;

        [FieldOffset(1)]
        public Byte ucGSAMode;

        [FieldOffset(2)]
        public Byte ucGSAFixMode;

        /// <summary>
        /// The nested block takes bytes 4 to 75, and dGSAPDOP starts at 80, leaving four bytes of
        /// padding so the doubles stay eight-byte aligned.
        /// </summary>
        [FieldOffset(4)]
        public GSASatsInSolution wGSASatsInSolution;

        [FieldOffset(80)]
        public Double dGSAPDOP;

        [FieldOffset(88)]
        public Double dGSAHDOP;

        [FieldOffset(96)]
        public Double dGSAVDOP;

        [FieldOffset(104)]
        public UInt32 ulCount;

        /// <summary>
        /// Sixteen UInt32 values cover bytes 108 to 171, and the declared Size of 176 adds four
        /// more bytes past them.
        /// </summary>
        [FieldOffset(108)]
        public fixed UInt32 ulReserved[16];

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("GSA:\n");
            sb.AppendFormat("\tValid data: {0}\n", this.bValidData);
            sb.AppendFormat("\tMode: {0}\n", ucGSAMode);
            sb.AppendFormat("\tFix mode: {0}\n", ucGSAFixMode);
            sb.AppendFormat("\tSats used:\n");
            // Type.GetFields with no arguments returns public fields, so any public field added to
            // GSASatsInSolution also shows up here. Each line prints the field name itself, for
            // example "Sat usSat1 : 0".
            Type type = typeof(GSASatsInSolution);
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo fi in fields)
            {
                // GetValue takes an object, so wGSASatsInSolution is boxed on every pass, 36 times
                // per call.
                sb.AppendFormat("\t  Sat {0} : {1}\n", fi.Name, fi.GetValue(wGSASatsInSolution));
            }
            sb.AppendFormat("\tPDOP: {0}\n", dGSAPDOP);
            sb.AppendFormat("\tHDOP: {0}\n", dGSAHDOP);
            sb.AppendFormat("\tVDOP: {0}\n", dGSAVDOP);
            sb.AppendFormat("\tCount: {0}\n", ulCount);
            return sb.ToString();
        }
    }
}
