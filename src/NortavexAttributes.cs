/*
 * Two property attributes for Unity inspector drawers; HelpBoxAttribute stores a message and a box
 * height that defaults to 60.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute { }

public class HelpBoxAttribute : PropertyAttribute
{
    public readonly string helpMessage;
    public readonly float helpHeight;

    public HelpBoxAttribute(string helpMessage, float height = 60)
    {
        this.helpMessage = helpMessage;
        this.helpHeight = height;
    }
}
