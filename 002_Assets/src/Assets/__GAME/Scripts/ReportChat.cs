/// <summary>
/// Holds one chat line for reporting: name, text, id, chat type and timestamp. The constructor
/// takes them in that order, and the properties only read them back, so the values are set only in
/// the constructor.
/// </summary>
public class ReportChat
{
    private string _name;
    private string _text;
    private long _id;
    private long _timestamp;
    private ChattingManager.Type _type;

    public ReportChat(string name, string text, long id, ChattingManager.Type type, long timestamp)
    {
        _name = name;
        _text = text;
        _type = type;
        _id = id;
        _timestamp = timestamp;
    }

    public string Name
    {
        get { return _name; }
    }

    public string Text
    {
        get { return _text; }
    }

    public long Id
    {
        get { return _id; }
    }

    public ChattingManager.Type type
    {
        get { return _type; }
    }

    public long Timestamp
    {
        get { return _timestamp; }
    }
}
