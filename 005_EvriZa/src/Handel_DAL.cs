/*
 * Declares a fixed 36-byte sequential VAT record whose pointer helpers hand copying and row
 * destruction to HandelNative.
 */
using System.Runtime.InteropServices;

#region IBIVat
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct VatRecord
{
    public static unsafe void CopyVat(VatRecord* target, VatRecord* source)
    {
        HandelNative.CopyVatRecord(target, source);
    }

    public static unsafe void ReleaseRow(VatRecord* record)
    {
        HandelNative.DestroyRow((PRow*)record);
    }
}
#endregion
