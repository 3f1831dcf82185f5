// Part of the Prime31 stand-in: the login dialogs. As with the SDK's dialogs, the answer comes after the
// call that opened the dialog has returned: here at the end of that frame, through the plug-in's events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    internal static class LoginDialog
    {
        static readonly List<Action> open = new List<Action>();
        static bool hooked;

        internal static void Open(Action answer)
        {
            if (!hooked)
            {
                EngineHost.FrameEnded += AnswerAll;
                hooked = true;
            }
            open.Add(answer);
        }

        // Closes the dialogs still open without an answer (a fresh start).
        internal static void Clear()
        {
            open.Clear();
        }

        static void AnswerAll()
        {
            Action[] answers = open.ToArray();
            open.Clear();
            foreach (Action answer in answers) answer();
        }
    }
}
