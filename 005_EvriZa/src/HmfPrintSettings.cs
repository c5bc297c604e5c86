/*
 * Defines a print settings type that implements IHmfPrintSettings and adds no members.
 */
using Sage.PL.Handel.Interfaces.HmfInterop;

public class HmfPrintSettings : IHmfPrintSettings
{}
