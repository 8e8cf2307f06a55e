// Stand-in for the NativeShare plug-in (the device share sheet is not available here).
using System;

public class NativeShare
{
    /// <summary>
    /// Prints what would be shared instead of opening the share sheet.
    /// </summary>
    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        Console.WriteLine("[NativeShare] share text \"" + body + "\" file \"" + filePath + "\" url \"" + url
            + "\" subject \"" + subject + "\" type " + mimeType);
    }
}
