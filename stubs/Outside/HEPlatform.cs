// Stand-in for the platform's share sheet: it prints the text and the link.
using System;

public static class HEPlatform
{
    public static void ShareWithScreenshot(string text, string url)
    {
        Console.WriteLine("share: " + text + " " + url);
    }
}
