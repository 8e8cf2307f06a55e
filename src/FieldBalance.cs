/*
 * A shared table of PlayBalance entries, keyed by integer.
 */
using System.Collections.Generic;

public static class FieldBalance
{
    public static readonly Dictionary<int, PlayBalance> playBalance = new Dictionary<int, PlayBalance>();
}
