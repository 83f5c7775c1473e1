using System;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A Text that tells its listeners (textChanged) each time its text is set to a new value, so
/// effects can follow a text that other code drives.
/// </summary>
public class TextWithNotification : Text
{
    [Serializable]
    public class TextChangedEvent : UnityEvent<string> { }

    public TextChangedEvent textChanged = new TextChangedEvent();

    public override string text
    {
        get { return base.text; }
        set
        {
            if (base.text == value)
            {
                return;
            }
            base.text = value;
            textChanged.Invoke(value);
        }
    }
}
