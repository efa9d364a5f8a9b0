// Stand-in for the native alert-dialog plugin F84AlertView (not available here): the alert is written to the
// log as "Alert: <title> | <message> | <yes> | <no>". No one can answer it, so the callback is not called.
using System;
using UnityEngine;

public static class F84AlertView
{
    public static void Show(string title, string message, string yes, string no, Action callback)
    {
        Debug.Log("Alert: " + title + " | " + message + " | " + yes + " | " + no);
    }
}
