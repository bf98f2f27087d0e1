/*
 * Defines three register-image value types with the same shape: an explicit-layout outer struct
 * exactly four bytes long, holding one int at offset 0, with four nested sequential structs that
 * each wrap one four-byte int. All are marked NativeCppClass and carry no methods, so they only
 * describe memory layout.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The explicit Size of 4 and the single field at offset 0 make the int the whole struct; a field
/// at another offset would grow it past four bytes.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 4)]
[NativeCppClass]
internal struct _AMD64_MXCSR_REG
{
    [FieldOffset(0)]
    private int AsUlongInt32;

    /// <summary>
    /// Nested types are declarations, not fields, so they add nothing to the outer layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct Flags
    {
        private int Value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct Bytes
    {
        private int Value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct Words
    {
        private int Value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct X64_MXCSR
    {
        private int Value;
    }
}

/// <summary>
/// Same layout as _AMD64_MXCSR_REG.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 4)]
[NativeCppClass]
internal struct _ARM64_FPCR_REG
{
    [FieldOffset(0)]
    private int AsUlongInt32;

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct Flags
    {
        private int Value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct Bytes
    {
        private int Value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct Words
    {
        private int Value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct ARM64_FPCR
    {
        private int Value;
    }
}

/// <summary>
/// Same layout again.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 4)]
[NativeCppClass]
// ReSharper disable once InconsistentNaming
// ReSharper disable once UnusedMember.Local
internal struct _ARM64_FPSR_REG
{
    [FieldOffset(0)]
    private int AsUlongInt32;

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct Flags
    {
        private int Value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct Bytes
    {
        private int Value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct Words
    {
        private int Value;
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct ARM64_FPSR
    {
        private int Value;
    }
}
