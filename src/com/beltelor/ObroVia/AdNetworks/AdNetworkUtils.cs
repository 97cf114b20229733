/*
 * Converts an AdNetwork to and from its two-byte ushort form, so BYTE_LENGTH matches what toBytes
 * writes and parseAdNetwork reads.
 */
using System;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks
{
  public static class AdNetworkUtils
  {
    public const int BYTE_LENGTH = 2;

    public static byte[] toBytes    (this AdNetwork network) => BitConverter.GetBytes((ushort) network);
    public static Try<AdNetwork> parseAdNetwork(this byte[] bytes, int startIndex = 0) =>
      bytes.toUShort(startIndex).map(i => (AdNetwork) i);
  }
}
