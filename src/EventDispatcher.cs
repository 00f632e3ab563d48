/// <summary>
/// Relays the outcome of an API call (name, success flag, result text) to every handler subscribed
/// to APIEvent through one lazily created shared instance; raising it with no subscribers does
/// nothing.
/// </summary>
public class EventDispatcher
{
    public delegate void APIEventHandler<T, S, M>(T args1, S args2, M args3);
    public event APIEventHandler<string, bool, string> APIEvent;

    private static EventDispatcher _instance = null;
    public static EventDispatcher instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EventDispatcher();
            }
            return _instance;
        }
    }

    public void OnAPIEvent(string apiName, bool bSucess, string strResult)
    {
        if (APIEvent != null)
        {
            APIEvent(apiName, bSucess, strResult);
        }
    }
}
