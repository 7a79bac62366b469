// Stand-in for the native dialog plug-in: a YES/NO dialog that stays open until the host answers it with Answer().
using System;
using System.Collections.Generic;
using System.Linq;

public enum MNDialogResult { YES, NO }

public class CEvent
{
    public MobileNativeDialog dispatcher;
    public object data;
}

public class MobileNativeDialog
{
    public static MobileNativeDialog current;
    public readonly string title, message;
    readonly List<(string name, Action<CEvent> handler)> listeners = new List<(string, Action<CEvent>)>();

    public MobileNativeDialog(string title, string message)
    {
        this.title = title;
        this.message = message;
        current = this;
    }

    public void addEventListener(string name, Action<CEvent> handler) => listeners.Add((name, handler));
    public void removeEventListener(string name, Action<CEvent> handler) => listeners.Remove((name, handler));

    // The person's answer: closes the dialog and dispatches "complete" with the result.
    public void Answer(MNDialogResult result)
    {
        current = null;
        foreach (var listener in listeners.Where(l => l.name == "complete").ToList())
            listener.handler(new CEvent { dispatcher = this, data = result });
    }
}
