/*
 * A chat message whose text, colour, ChattingManager.Type and sender name are set once in the
 * constructor and exposed only through getters. The name defaults to an empty string when the
 * caller omits it.
 */
using UnityEngine;

public class ChatObject
{
    private string _text;
    private Color _color;
    private ChattingManager.Type _type;
    private string _name;

    public ChatObject(string text, Color color, ChattingManager.Type type, string name = "")
    {
        this._text = text;
        this._color = color;
        this._type = type;
        this._name = name;
    }

    public string Text
    {
        get
        {
            return this._text;
        }
    }

    public UnityEngine.Color Color
    {
        get
        {
            return this._color;
        }
    }

    public ChattingManager.Type type
    {
        get
        {
            return this._type;
        }
    }

    public string Name
    {
        get
        {
            return this._name;
        }
    }
}
