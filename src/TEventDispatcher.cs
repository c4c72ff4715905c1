/*
 * Base of the sprite components and the sprite's GameObject root: listeners added to
 * eventListener get every event dispatched by name, with optional data.
 */
public class XEventArgs
{
    public string name;
    public object data;

    public XEventArgs(string name, object data)
    {
        this.name = name;
        this.data = data;
    }
}

public delegate void XEventHandler(object sender, XEventArgs ea);

public class TEventDispatcher
{
    public XEventHandler eventListener;

    public void dispatchEvent(string name, object data = null)
    {
        if (eventListener != null)
        {
            eventListener(this, new XEventArgs(name, data));
        }
    }
}
