/*
 * Holds a fixed bundle version string that other code can read.
 */
using UnityEngine;

public static class CurrentBundleVersion
{
    public static readonly string version = "1.03";
}
