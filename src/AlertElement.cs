/*
 * Holds one alert button's title and its plain or outline type, both set by the constructor.
 */
using System;

public class AlertElement
{
    public enum AlertElementType : int
    {
        Plain = 0,
        Outline = 1
    }

    public AlertElement(string title, AlertElementType type)
    {
        Title = title;
        Type = type;
    }

    public string Title { get; internal set; }
    public AlertElementType Type { get; internal set; }
}
